/*
 * Plugs plain int comparison into the generic value command component, so equality and ordering
 * follow the numeric operators with no conversion overrides.
 */
using ArchitectureLayer.Architecture;

namespace DeviceView.CommandPanel.Commands.Generic.InterfaceComponent
{
    /// <summary>
    /// Default integer value command interface class.
    /// </summary>
    public class CommandValueIntegerInterfaceComponentDefault : CommandValueInterfaceComponentBase<int>
    {
        #region Constructor.
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="kernel">Device kernel interface.</param>
        public CommandValueIntegerInterfaceComponentDefault(IKernel kernel)
            : base(kernel)
        {
        }
        #endregion

        public override bool ValuesAreEquals(int value1, int value2)
        {
            return value1 == value2;
        }

        public override bool ValueIsGreater(int value1, int value2)
        {
            // Strict comparison: equal values are neither greater nor lower, e.g. (5, 5) gives
            // false here and in ValueIsLower.
            return value1 > value2;
        }

        public override bool ValueIsLower(int value1, int value2)
        {
            return value1 < value2;
        }
    }
}
