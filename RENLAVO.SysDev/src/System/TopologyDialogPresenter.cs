using GUILibraryInterfaces.UIPresenter;
using KernelInterfaces.Techno;
using RENLAVO.SysDev.Architecture;
using UIMessagesLibrary.UISpecificMessages;

namespace RENLAVO.SysDev.System
{
    /// <summary>
    /// Business presenter of the topology dialogs ("CreateTopologyDialog", "EditTopologyDialog"): answers the
    /// topology panel's requests (GUIDeviceLibrary's TopologyHMIPresenter) from the system device and the MODE that the
    /// system device gives the dialog ("Create" or "Update"), prepares the topology to edit (a Cancel's choice is not kept)
    /// and applies it.
    /// </summary>
    public class TopologyDialogPresenter : PSDialogBoxGenericPresenter
    {
        public override UiResponseMessage TreatCurrentExternalRequest(UiRequestMessage request)
        {
            SystemDeviceBrick systemDevice = (SystemDeviceBrick)GetFunctionnalProperties()["SYSTEM_DEVICE"];
            if (request is GetInfoRqst info)
            {
                bool creation = "Create".Equals(GetFunctionnalProperties()["MODE"]);
                // The panel asks its mode as it opens: the topology being edited starts as the one in force.
                if (info.InfoId == "CreationModeActivated") systemDevice.PrepareForEditTopology(creation);
                object value = info.InfoId == "IsPS3FDT" ? systemDevice.IsPS3FDT() : (object)creation;
                return new GetInfoRsp(request.PanelId) { InfoId = info.InfoId, Value = value };
            }
            PerformActionRqst action = (PerformActionRqst)request;
            systemDevice.ApplyTopology(true);
            return new PerformActionRsp(request.PanelId) { ActionId = action.ActionId, Success = true };
        }
    }
}
