/*
 * Plugs unsigned 16-bit comparison into the generic value command component; values run from 0 to
 * 65535 and are compared numerically after promotion to int.
 */
using ArchitectureLayer.Architecture;

namespace DeviceView.CommandPanel.Commands.Generic.InterfaceComponent
{
    /// <summary>
    /// Default unsigned short integer value command interface class.
    /// </summary>
    public class CommandValueUnsignedShortIntegerInterfaceComponentDefault : CommandValueInterfaceComponentBase<ushort>
    {
        #region Constructor.
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="kernel">Device kernel interface.</param>
        public CommandValueUnsignedShortIntegerInterfaceComponentDefault(IKernel kernel)
            : base(kernel)
        {
        }
        #endregion

        public override bool ValuesAreEquals(ushort value1, ushort value2)
        {
            return value1 == value2;
        }

        public override bool ValueIsGreater(ushort value1, ushort value2)
        {
            // Strict comparison, so (0, 0) gives false; since a ushort cannot be negative, 0 is
            // never greater than any value.
            return value1 > value2;
        }

        public override bool ValueIsLower(ushort value1, ushort value2)
        {
            return value1 < value2;
        }
    }
}
