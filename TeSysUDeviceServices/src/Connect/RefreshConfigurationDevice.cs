/*
 * Sets up the configuration refresh service of a device brick by passing the SynchronizeGroups
 * base a service id, a group name and an extra true argument. Among the Connect services shown, it
 * is the one that supplies that fourth argument, and it adds no members of its own.
 */
using RENLAVO.SysDev.Architecture;
using ArchitectureLayer.Architecture.Attributes;
using TeSysUDeviceServices.Common;
using ParametersManager.Valorizations.Groups;
using ParametersManager.Valorizations.Parameters;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Descriptors.DataTypes;
using ParametersManager.Valorizations.Model;

namespace TeSysUDeviceServices.Connect
{
    /// <summary>
    /// Service allowing to refresh the device configuration.
    /// </summary>
    public class RefreshConfigurationDevice : SynchronizeGroups
    {
        #region Constructor
        
        /// <summary>
        /// Same group name that SynchronizeParametersDevice uses, so both services work on one
        /// group.
        /// </summary>
        private const string TO_SYNCHRO_PARAMS_GROUP = "ModbusSL_ParametersSynchro";
        private const string REFRESH_CONFIG_SERVICE_ID = "RefreshConfigurationDevice";

        /// <summary>
        /// The constructor.
        /// </summary>
        /// <param name="serviceOwner">service owner.</param>
        public RefreshConfigurationDevice(IDeviceBrick serviceOwner)
            : base(REFRESH_CONFIG_SERVICE_ID, serviceOwner, TO_SYNCHRO_PARAMS_GROUP, true)
        {
        }
        #endregion
    }
}
