/*
 * Sets up the monitoring service of a device brick. The constructor passes the SynchronizeGroups
 * base a service id and a group name, and the base class does all the work, since this class
 * declares nothing else.
 */
using RENLAVO.SysDev.Architecture;
using ArchitectureLayer.Architecture.Attributes;
using ParametersManager.Valorizations.Parameters;
using ParametersManager.Valorizations.Groups;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Model;
using TeSysUDeviceServices.Common;

namespace TeSysUDeviceServices.Connect
{
    /// <summary>
    /// Service allowing to monitor the parameters.
    /// </summary>
    public class MonitorParametersDevice : SynchronizeGroups
    {
        #region Constructor

        /// <summary>
        /// Group argument for the base; changing it changes the group this service works on.
        /// </summary>
        private const string TO_MONITOR_GROUP = "CustomMonitoringParameterList";

        private const string PARAMETERS_MONITOR_SERVICE_ID = "Monitoring";

        /// <summary>
        /// The constructor.
        /// </summary>
        /// <param name="serviceOwner">service owner.</param>
        public MonitorParametersDevice(IDeviceBrick serviceOwner)
            : base(PARAMETERS_MONITOR_SERVICE_ID, serviceOwner, TO_MONITOR_GROUP)
        {
        }

        #endregion
    }
}
