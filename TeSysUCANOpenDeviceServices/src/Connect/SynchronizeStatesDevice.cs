/*
 * States service that uploads the CustomStatesSynchro group in chunks of up to 20 parameters per
 * execution, going back to the first parameter after the last.
 */
using RENLAVO.SysDev.Architecture;
using ParametersManager.Valorizations.Parameters;
using TeSysUCANOpenDeviceServices.Common;
using ParametersManager.Valorizations.Groups;

namespace TeSysUCANOpenDeviceServices.Connect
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
