/*
 * Sets up the "StatesSynchro" service, which reads the CustomStatesSynchro group from the device
 * in chunks of at most 20 parameters per execution.
 */
using RENLAVO.SysDev.Architecture;
using TeSysTCANOpenDeviceServices.Common;

namespace TeSysTCANOpenDeviceServices.Connect
{
    public class SynchronizeStatesDevice : SynchronizeGroups
    {
        private const string TO_SYNCHRO_STATES_GROUP = "CustomStatesSynchro";
        private const string STATES_SYNCHRO_SERVICE_ID = "StatesSynchro";

        public SynchronizeStatesDevice(IDeviceBrick serviceOwner)
            : base(STATES_SYNCHRO_SERVICE_ID, serviceOwner, TO_SYNCHRO_STATES_GROUP)
        {
        }
    }
}
