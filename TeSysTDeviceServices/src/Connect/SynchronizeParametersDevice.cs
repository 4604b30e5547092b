/*
 * Declares the parameter synchronization service as a SynchronizeGroups subclass with a fixed
 * service id and group name and no logic of its own.
 */
using ArchitectureLayer.Services;
using RENLAVO.SysDev.Architecture;
using ParametersManager.Valorizations;

using ParametersManager.Architecture;
using ParametersManager.Valorizations.Attributes;
using TeSysTDeviceServices.Common;

namespace TeSysTDeviceServices.Connect
{
    public class SynchronizeParametersDevice : SynchronizeGroups
    {
        /// <summary>
        /// Same group name as RefreshConfigurationDevice; the two differ in service id and in the
        /// extra true the refresh service passes.
        /// </summary>
        private const string TO_SYNCHRO_PARAMS_GROUP = "ModbusSL_ParametersSynchro";
        private const string PARAMETERS_SYNCHRO_SERVICE_ID = "ParametersSynchro";
        public SynchronizeParametersDevice(IDeviceBrick serviceOwner)
            : base(SynchronizeParametersDevice.PARAMETERS_SYNCHRO_SERVICE_ID, serviceOwner, SynchronizeParametersDevice.TO_SYNCHRO_PARAMS_GROUP)
        {
        }
    }
}
