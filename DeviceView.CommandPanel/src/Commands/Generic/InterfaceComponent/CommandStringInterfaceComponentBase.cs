/*
 * Adapts the generic value command component to string values. Equality is ordinal, ordering uses
 * culture-sensitive CompareTo, and an attribute is read as its ToString text.
 */
using System;
using ArchitectureLayer.Architecture;
using ParametersManager.Valorizations.Attributes;

namespace DeviceView.CommandPanel.Commands.Generic.InterfaceComponent
{
    /// <summary>
    /// String value command interface class.
    /// </summary>
    public class CommandStringInterfaceComponentBase : CommandValueInterfaceComponentBase<String>
    {
        #region Constructor.
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="kernel">Device kernel interface.</param>
        public CommandStringInterfaceComponentBase(IKernel kernel)
            : base(kernel)
        {
        }
        #endregion

        public override bool ValuesAreEquals(string value1, string value2)
        {
            bool reply = false;
            // A null first value matches a null or empty second value; otherwise string.Equals
            // compares ordinally, so an empty first value does not match null.
            if (value1 != null)
            {
                reply = value1.Equals(value2);
            }
            else
            {
                reply = string.IsNullOrEmpty(value2);
            }
            return reply;
        }

        public override bool ValueIsGreater(string value1, string value2)
        {
            bool reply = false;

            // A null value1 is never greater, while a non-null value1 is greater than null because
            // CompareTo(null) returns a positive number, e.g. ("b", null) gives true.
            if (value1 != null)
            {
                int result = value1.CompareTo(value2);
                if (result > 0)
                {
                    reply = true;
                }
            }

            return reply;
        }

        public override bool ValueIsLower(string value1, string value2)
        {
            bool reply = false;

            // Operands are swapped so value1 is lower when value2 sorts after it; a null value2
            // gives false, and (null, "a") gives true.
            if (value2 != null)
            {
                int result = value2.CompareTo(value1);
                if (result > 0)
                {
                    reply = true;
                }
            }

            return reply;
        }

        protected override string ConvertValueFromAttributeValue(object attributeValue)
        {
            return attributeValue.ToString();
        }

        protected override object ConvertValueToAttributeValue(String value)
        {
            return null;
        }
    }
}
