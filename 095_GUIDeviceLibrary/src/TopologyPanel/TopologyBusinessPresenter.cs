using GUILibraryInterfaces.UIPresenter;
using KernelInterfaces.Techno;
using RENLAVO.SysDev.Architecture;
using UIMessagesLibrary.UISpecificMessages;

namespace GUIDeviceLibrary.TopologyPanel
{
    /// <summary>
    /// The business side of the topology dialogs: answers their presenter (TopologyHMIPresenter) from the
    /// properties the system device hands the dialog ("MODE", "SYSTEM_DEVICE"), and applies the topology.
    /// </summary>
    public class TopologyBusinessPresenter : BusinessPresenterGeneric
    {
        public override UiResponseMessage TreatCurrentRequest(UiRequestMessage request)
        {
            object systemDevice, mode;
            GetFunctionnalProperties().TryGetValue("SYSTEM_DEVICE", out systemDevice);
            GetFunctionnalProperties().TryGetValue("MODE", out mode);
            if (request is PerformActionRqst action && action.ActionId == "ApplyTopology")
            {
                ((SystemDeviceBrick)systemDevice).ApplyTopology(true);
                return new PerformActionRsp(action.PanelId) { ActionId = action.ActionId, Success = true };
            }
            var info = (GetInfoRqst)request;
            bool value = info.InfoId == "CreationModeActivated" ? "Create".Equals(mode) : ((SystemDeviceBrick)systemDevice).IsPS3FDT();
            return new GetInfoRsp(info.PanelId) { InfoId = info.InfoId, Value = value };
        }
    }
}
