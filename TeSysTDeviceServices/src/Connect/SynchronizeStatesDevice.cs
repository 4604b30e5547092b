/*
 * Declares the state synchronization service, configuring SynchronizeGroups with its own service
 * id and group name and adding no members.
 */
using ArchitectureLayer.Services;
using RENLAVO.SysDev.Architecture;
using ParametersManager.Valorizations;

using ParametersManager.Architecture;
using ParametersManager.Valorizations.Attributes;
using TeSysTDeviceServices.Common;

namespace TeSysTDeviceServices.Connect
{
    public class SynchronizeStatesDevice : SynchronizeGroups
    {
        /// <summary>
        /// A different group from the one shared by the parameter synchronization and refresh
        /// services.
        /// </summary>
        private const string TO_SYNCHRO_STATES_GROUP = "CustomStatesSynchro";
        private const string STATES_SYNCHRO_SERVICE_ID = "StatesSynchro";
        public SynchronizeStatesDevice(IDeviceBrick serviceOwner) 
            : base(SynchronizeStatesDevice.STATES_SYNCHRO_SERVICE_ID,serviceOwner,SynchronizeStatesDevice.TO_SYNCHRO_STATES_GROUP)
        {
        }
    }
}
