/*
 * Sets up the "ParametersSynchro" service, which reads ModbusSL_ParametersSynchro from the device
 * in chunks of at most 20 parameters per execution.
 */
using RENLAVO.SysDev.Architecture;
using TeSysTCANOpenDeviceServices.Common;

namespace TeSysTCANOpenDeviceServices.ParametersSynchro
{
    internal class ParameterSynchroService : SynchronizeGroups
    {
        private const string SERVICE_ID = "ParametersSynchro";
        private const string PARAMETERSYNCHRO_GROUP_ID = "ModbusSL_ParametersSynchro";

        public ParameterSynchroService(DeviceBrick serviceOwner)
            : base(SERVICE_ID, serviceOwner, PARAMETERSYNCHRO_GROUP_ID)
        {
        }
    }
}
