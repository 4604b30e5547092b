/*
 * Sets up a service that reads every parameter of ModbusSL_ParametersSynchro from the device in
 * one execution, because allInOneCycle is passed as true.
 */
using TeSysTCANOpenDeviceServices.Common;
using RENLAVO.SysDev.Architecture;

namespace TeSysTCANOpenDeviceServices.Connect
{
    public class RefreshConfigurationDevice : SynchronizeGroups
    {
        private const string TO_SYNCHRO_PARAMS_GROUP = "ModbusSL_ParametersSynchro";
        private const string REFRESH_CONFIG_SERVICE_ID = "RefreshConfigurationDevice";

        public RefreshConfigurationDevice(IDeviceBrick serviceOwner)
            : base(REFRESH_CONFIG_SERVICE_ID, serviceOwner, TO_SYNCHRO_PARAMS_GROUP, true)
        {
        }
    }
}
