/*
 * Declares the refresh-configuration service on SynchronizeGroups, passing its own service id, the
 * same parameter group as SynchronizeParametersDevice, and an extra true argument.
 */
using ArchitectureLayer.Services;
using RENLAVO.SysDev.Architecture;
using ParametersManager.Valorizations;

using ParametersManager.Architecture;
using ParametersManager.Valorizations.Attributes;
using TeSysTDeviceServices.Common;

namespace TeSysTDeviceServices.Connect
{
    public class RefreshConfigurationDevice : SynchronizeGroups
    {
         private const string TO_SYNCHRO_PARAMS_GROUP = "ModbusSL_ParametersSynchro";
         private const string REFRESH_CONFIG_SERVICE_ID = "RefreshConfigurationDevice";

         /// <summary>
         /// The trailing true is the only argument here that differs from the three-argument form
         /// the other services shown use.
         /// </summary>
         public RefreshConfigurationDevice(IDeviceBrick serviceOwner)
            : base(RefreshConfigurationDevice.REFRESH_CONFIG_SERVICE_ID, serviceOwner, RefreshConfigurationDevice.TO_SYNCHRO_PARAMS_GROUP,true)
        {
        }
     }
}
