/*
 * Sets up the "Monitoring" service, which reads the CustomMonitoringParameterList group from the
 * device in chunks of at most 20 parameters per execution.
 */
using TeSysTCANOpenDeviceServices.Common;
using RENLAVO.SysDev.Architecture;

namespace TeSysTCANOpenDeviceServices.Connect
{
    public class MonitoreParametersDevice : SynchronizeGroups
    {
        private const string TO_MONITOR_GROUP = "CustomMonitoringParameterList";
        private const string PARAMETERS_MONITOR_SERVICE_ID = "Monitoring";

        public MonitoreParametersDevice(DeviceBrick serviceOwner)
            : base(PARAMETERS_MONITOR_SERVICE_ID, serviceOwner, TO_MONITOR_GROUP)
        {
        }
    }
}
