/*
 * Refresh service for the ModbusSL_ParametersSynchro group. Passing true for allInOneCycle sets
 * the chunk to the group's full parameter count, so each execution uploads every parameter once.
 */
using RENLAVO.SysDev.Architecture;
using ParametersManager.Valorizations.Parameters;
using TeSysUCANOpenDeviceServices.Common;
using ParametersManager.Valorizations.Groups;

namespace TeSysUCANOpenDeviceServices.Connect
{
    public class RefreshConfigurationDevice : SynchronizeGroups
    {
        private const string TO_SYNCHRO_PARAMS_GROUP = "ModbusSL_ParametersSynchro";
        private const string REFRESH_CONFIG_SERVICE_ID = "RefreshConfigurationDevice";

        public RefreshConfigurationDevice(IDeviceBrick serviceOwner)
            : base(REFRESH_CONFIG_SERVICE_ID, serviceOwner, TO_SYNCHRO_PARAMS_GROUP, true /* we want to call it one time */)
        {
        }
    }
}
