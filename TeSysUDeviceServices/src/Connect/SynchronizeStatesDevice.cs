/*
 * Sets up the states synchronisation service of a device brick by passing the SynchronizeGroups
 * base a service id and a group name; the base class supplies all behaviour.
 */
using RENLAVO.SysDev.Architecture;
using ArchitectureLayer.Architecture.Attributes;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Parameters;
using ParametersManager.Valorizations.Model;
using ParametersManager.Valorizations.Groups;
using TeSysUDeviceServices.Common;
using TeSysUSystemServices.Common;

namespace TeSysUDeviceServices.Connect
{
    /// <summary>
    /// Service allowing to synchronize the states.
    /// </summary>
    public class SynchronizeStatesDevice : SynchronizeGroups
    {
        #region Constructor

        /// <summary>
        /// States group, kept apart from the parameters group used by SynchronizeParametersDevice
        /// and RefreshConfigurationDevice.
        /// </summary>
        private const string TO_SYNCHRO_STATES_GROUP = "CustomStatesSynchro";
        private const string STATES_SYNCHRO_SERVICE_ID = "StatesSynchro";

        /// <summary>
        /// The constructor.
        /// </summary>
        /// <param name="serviceOwner">service owner.</param>
        public SynchronizeStatesDevice(IDeviceBrick serviceOwner)
            : base(STATES_SYNCHRO_SERVICE_ID, serviceOwner, TO_SYNCHRO_STATES_GROUP)
        {
        }
        #endregion
    }
}
