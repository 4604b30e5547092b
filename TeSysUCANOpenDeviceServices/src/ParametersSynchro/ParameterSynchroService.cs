/*
 * Parameter synchronization service that uploads the ModbusSL_ParametersSynchro group, the same
 * group RefreshConfigurationDevice uses, but without the all-in-one flag. Each execution therefore
 * uploads at most 20 parameters and carries on from where the previous one stopped, going back to
 * the start after the last. The class has no access modifier, so it is internal to its assembly.
 */
using ArchitectureLayer.Architecture.Attributes;

using RENLAVO.SysDev.Architecture;
using ArchitectureLayer.Services;

using ParametersManager.Valorizations.Parameters;
using ParametersManager.Architecture;

using ParametersManager.Valorizations.Attributes;

using TeSysUCANOpenDeviceServices.Properties;
using TeSysUUtilities;
using RENLAVO.ProtMgr.Architecture;
using ParametersManager.Valorizations.Model;
using ParametersManager;
using ParametersManager.Valorizations.Groups;
using TeSysUCANOpenDeviceServices.Common;

namespace TeSysUCANOpenDeviceServices.ParametersSynchro
{
    class ParameterSynchroService : SynchronizeGroups
    {
        private const string SERVICE_ID = "ParametersSynchro";
        private const string PARAMETERSYNCHRO_GROUP_ID = "ModbusSL_ParametersSynchro";

        /// <summary>
        /// Creates a new instance of the ParameterSynchroService
        /// </summary>
        /// <param name="serviceOwner">The Device brick that will own this service</param>
        public ParameterSynchroService(DeviceBrick serviceOwner)
            : base( SERVICE_ID,
                    serviceOwner,
                    PARAMETERSYNCHRO_GROUP_ID)
        {
        }
    }
}
