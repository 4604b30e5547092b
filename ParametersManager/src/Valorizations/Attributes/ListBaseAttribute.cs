/*
 * Abstract base for attributes whose value is a list: derived classes supply the item count,
 * positional text access, search by string, an IList view and removal by position. The string
 * constants give default delimiters for a list's text form.
 */
using System;
using System.Collections;
using Tools;

namespace ParametersManager.Valorizations.Attributes
{
    public class ListBaseAttributeConstants{
        public const String _ListAppendFormatDefault = "+";
        public const String _ListEndFormatDefault = "}";
        public const String _ListItemSeparatorDefault = "§";
        public const String _ListStartFormatDefault = "{";
    }
    public abstract class ListBaseAttribute 
        : Attribute
    {
        #region Constantes
        /// <summary>
        /// Value -1, available to derived classes as the not-found result of the IndexOfAsString
        /// overloads.
        /// </summary>
        protected const Int32 _ReturnCodeItemNotFound = -1;
        #endregion

        #region ctors
        protected ListBaseAttribute(ParametersManager.Descriptors.DataTypes.IDataType type, String myId, Boolean asConstant, String initialValue) : base(type, myId, asConstant, initialValue) { }
        #endregion

        #region public abstract property
        public abstract Int32 Count { get; }
		#endregion

        #region public abtract methods
        public abstract String GetItemAsString(Int32 position);
        public abstract Boolean ContainsAsString(String value);
        public abstract Int32 IndexOfAsString(String value);
        public abstract Int32 IndexOfAsString(String value, Int32 startIndex);
        public abstract IList AsList();
        public abstract void RemoveAt(Int32 position);
        #endregion
    }
}
