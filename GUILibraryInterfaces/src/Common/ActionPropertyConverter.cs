/*
 * Turns an ActionProperty into the text a property grid shows for it: the ActionType name, then
 * the service id that belongs to that type, joined by the culture's list separator and a space.
 * Every other conversion goes to ExpandableObjectConverter, which also lets the grid expand the
 * object into its sub-properties.
 */
using System;
using System.ComponentModel;
using System.Globalization;


namespace GUILibraryInterfaces.Common
{
    class ActionPropertyConverter : ExpandableObjectConverter
    {
        #region TypeConverter Members

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destType)
        {
            object result = null;

            // The cast runs before the destination check, so value must be an ActionProperty
            // whatever type is requested.
            ActionProperty actionProperty = (ActionProperty)value;

            if (destType == typeof(string))
            {
                if (culture == null) culture = CultureInfo.CurrentCulture;

                string[] joinFields = new string[2];
                joinFields[0] = actionProperty.ActionType.ToString();

                switch(actionProperty.ActionType)
                {
                    case ActionType.Synchronous:

                        joinFields[1] = actionProperty.SynchronousServiceId;
                        break;
                    
                    case ActionType.Asynchronous:

                        joinFields[1] = actionProperty.AsynchronousServiceId;
                        break;

                    default:

                        // Any ActionType other than the two handled ones has no id to show and
                        // throws.
                        throw new ArgumentOutOfRangeException();
                }

                // Example: Asynchronous with AsynchronousServiceId "svc#a#b", under a culture
                // whose list separator is ",", gives "Asynchronous, svc#a#b".
                result = string.Join(culture.TextInfo.ListSeparator + " ", joinFields);
            }
            else result = base.ConvertTo(context, culture, value, destType);

            return result;
        }

        #endregion
    }
}
