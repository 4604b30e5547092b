/*
 * Adapts the generic value command component to bool values. For the comparison overrides, true
 * counts as greater than false. Writes to the attribute can be blocked separately for true and
 * false values. An optional inversion flips the value in both conversion directions, so reading
 * and writing stay symmetric.
 */
using System;
using ArchitectureLayer.Architecture;
using ParametersManager.Valorizations.Attributes;
using DeviceView.CommandPanel.Commands.Generic.GraphicalInterface;
using DeviceView.CommandPanel.Commands.Generic.Switch.GraphicalInterface;

namespace DeviceView.CommandPanel.Commands.Generic.InterfaceComponent
{
    /// <summary>
    /// Boolean command interface class.
    /// </summary>
    public class CommandBooleanInterfaceComponentBase : CommandValueInterfaceComponentBase<bool>
    {
        /// <summary>
        /// When true, both conversions negate the value: an attribute holding true shows as false
        /// in the command, and a command value of false is written back as true.
        /// </summary>
        private bool reverseAttributeValue = false;
        /// <summary>
        /// Gates UpdateValueAttribute: while this is false, a true command value is never passed on
        /// to the base update.
        /// </summary>
        private bool updateAttributeOnSetAllowed = true;
        /// <summary>
        /// Same gate for false command values; clearing both flags stops every UpdateValueAttribute
        /// call from reaching the base.
        /// </summary>
        private bool updateAttributeOnResetAllowed = true;

        #region Constructor.

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="kernel">Device kernel interface.</param>
        public CommandBooleanInterfaceComponentBase(IKernel kernel)
            : base(kernel)
        {
        }
        #endregion

        #region Properties.
        public bool ReverseAttributeValue
        {
            get { return reverseAttributeValue; }
            set { reverseAttributeValue = value; }
        }

        public bool UpdateAttributeOnSetAllowed
        {
            get { return updateAttributeOnSetAllowed; }
            set { updateAttributeOnSetAllowed = value; }
        }

        public bool UpdateAttributeOnResetAllowed
        {
            get { return updateAttributeOnResetAllowed; }
            set { updateAttributeOnResetAllowed = value; }
        }
        #endregion

        public override bool ValuesAreEquals(bool value1, bool value2)
        {
            return value1 == value2;
        }

        public override bool ValueIsGreater(bool value1, bool value2)
        {
            // Orders false below true: equal values give false, otherwise value1 is greater
            // exactly when it is true, e.g. (true, false) gives true and (false, true) gives
            // false.
            return value1 == value2 ? false : value1;
        }

        public override bool ValueIsLower(bool value1, bool value2)
        {
            // Mirror of ValueIsGreater: when the values differ the result is value2, so value1 is
            // lower only when it is false and value2 is true.
            return value1 == value2 ? false : value2;
        }

        protected override void UpdateValueAttribute(object sender, bool newValue)
        {
            if ((UpdateAttributeOnSetAllowed && newValue) || (UpdateAttributeOnResetAllowed && !newValue))
            {
                base.UpdateValueAttribute(sender, newValue);
            }
        }

        protected override bool ConvertValueFromAttributeValue(object attributeValue)
        {
            bool reply = base.ConvertValueFromAttributeValue(attributeValue);

            if (reverseAttributeValue)
            {
                reply = !reply;
            }

            return reply;
        }

        protected override object ConvertValueToAttributeValue(bool value)
        {
            if (reverseAttributeValue)
            {
                value = !value;
            }

            return base.ConvertValueToAttributeValue(value);
        }
    }
}
