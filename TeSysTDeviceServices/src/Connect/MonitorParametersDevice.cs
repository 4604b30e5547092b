/*
 * Declares the monitoring service as a SynchronizeGroups subclass that passes its service id and a
 * parameter group name to the base, with no logic of its own.
 */
using ArchitectureLayer.Services;
using RENLAVO.SysDev.Architecture;
using ParametersManager.Valorizations;

using ParametersManager.Architecture;
using ParametersManager.Valorizations.Attributes;
using TeSysTDeviceServices.Common;

namespace TeSysTDeviceServices.Connect
{
    public class MonitorParametersDevice : SynchronizeGroups
    {
         /// <summary>
         /// Group name passed to the base constructor together with the service id.
         /// </summary>
         private const string TO_MONITOR_GROUP = "CustomMonitoringParameterList";
         private const string PARAMETERS_MONITOR_SERVICE_ID = "Monitoring";

         public MonitorParametersDevice(IDeviceBrick serviceOwner)
            : base(MonitorParametersDevice.PARAMETERS_MONITOR_SERVICE_ID, serviceOwner, MonitorParametersDevice.TO_MONITOR_GROUP)
        {
        }
    }
}
