/*
 * Sets up the parameters synchronisation service of a device brick. The constructor passes the
 * SynchronizeGroups base a service id and a group name, without the fourth true argument that
 * RefreshConfigurationDevice adds.
 */
using RENLAVO.SysDev.Architecture;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Groups;
using ParametersManager.Valorizations.Model;
using ParametersManager.Valorizations.Parameters;
using ArchitectureLayer.Architecture.Attributes;
using TeSysUDeviceServices.Common;
using TeSysUSystemServices.Common;

namespace TeSysUDeviceServices.Connect
{
    /// <summary>
    /// Service allowing to synchronize the parameters.
    /// </summary>
    public class SynchronizeParametersDevice : SynchronizeGroups
    {
        #region Constructor

        /// <summary>
        /// Shared with RefreshConfigurationDevice; the two services differ only in service id and
        /// that extra base argument.
        /// </summary>
        private const string TO_SYNCHRO_PARAMS_GROUP = "ModbusSL_ParametersSynchro";
        private const string PARAMETERS_SYNCHRO_SERVICE_ID = "ParametersSynchro";

        /// <summary>
        /// The constructor.
        /// </summary>
        /// <param name="serviceOwner">service owner.</param>
        public SynchronizeParametersDevice(IDeviceBrick serviceOwner)
            : base(PARAMETERS_SYNCHRO_SERVICE_ID, serviceOwner, TO_SYNCHRO_PARAMS_GROUP)
        {
        }

        #endregion
    }
}
