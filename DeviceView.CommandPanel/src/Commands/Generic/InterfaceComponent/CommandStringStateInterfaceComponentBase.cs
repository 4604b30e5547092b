using System;
using ArchitectureLayer.Architecture;
using ParametersManager.Valorizations.Attributes;

namespace DeviceView.CommandPanel.Commands.Generic.InterfaceComponent
{
    /// <summary>
    /// String value command interface class.
    /// </summary>
    public class CommandStringStateInterfaceComponentBase : CommandStringInterfaceComponentBase
    {
        #region Constructor.
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="kernel">Device kernel interface.</param>
        public CommandStringStateInterfaceComponentBase(IKernel kernel)
            : base(kernel)
        {
        }
        #endregion
    }
}
