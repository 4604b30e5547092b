/*
 * Monitoring service that uploads the CustomMonitoringParameterList group using the default chunk
 * of 20 parameters per execution, or the whole group when it holds fewer than 20.
 */
using RENLAVO.SysDev.Architecture;
using ParametersManager.Valorizations.Parameters;
using TeSysUCANOpenDeviceServices.Common;
using ParametersManager.Valorizations.Groups;

namespace TeSysUCANOpenDeviceServices.Connect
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
