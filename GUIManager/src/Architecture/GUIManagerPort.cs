/*
 * Exposes GUIManagerBrick through IGUIManagerPort. Each call is forwarded with its arguments
 * unchanged, and the brick's result is returned as is, so every rule about views, panels and
 * dialog boxes lives in the brick. The owner given to the constructor is both the base port's
 * owner and the brick that receives the calls. The port keeps no state of its own.
 */
using System.Collections.Generic;
using ArchitectureLayer.Architecture;
using CommonDomain.HelpManager.Architecture;
using GUIManager.Common;
using KernelInterfaces.Techno;
using ParametersManager.Architecture;

namespace GUIManager.Architecture
{
    /// <summary>
    /// Provided port that forwards every call to its owning brick.
    /// </summary>
    public class GUIManagerPort : FunctionalPort, IGUIManagerPort
    {
        private readonly GUIManagerBrick guiManagerBrick;

        public GUIManagerPort(GUIManagerBrick owner)
            : base(owner)
        {
            // Kept with its concrete type so the forwarded members can be called on it.
            guiManagerBrick = owner;
        }

        public bool LoadGraphicalViews(OwnerUI uiOwner, string xmlViewsBuffer)
        {
            return guiManagerBrick.LoadGraphicalViews(uiOwner, xmlViewsBuffer);
        }

        /// <summary>
        /// Overload taking a module id and a file path instead of the XML buffer itself; the brick
        /// decides how the path is read.
        /// </summary>
        public bool LoadGraphicalViews(string moduleId, OwnerUI uiOwner, string xmlViewsBufferFilePath)
        {
            return guiManagerBrick.LoadGraphicalViews(moduleId, uiOwner, xmlViewsBufferFilePath);
        }

        public bool UnLoadGraphicalViews(OwnerUI uiOwner)
        {
            return guiManagerBrick.UnLoadGraphicalViews(uiOwner);
        }

        public void DisablePanelsLoading()
        {
            guiManagerBrick.DisablePanelsLoading();
        }

        public PanelData GetPanelData(string panelId)
        {
            return guiManagerBrick.GetPanelData(panelId);
        }

        public void SetFunctionalProperty(string panelId, string propertyName, object propertyValue)
        {
            guiManagerBrick.SetFunctionalProperty(panelId, propertyName, propertyValue);
        }

        /// <summary>
        /// Overload without a panel id; which panels it reaches is decided by the brick.
        /// </summary>
        public void SetFunctionalProperty(string propertyName, object propertyValue)
        {
            guiManagerBrick.SetFunctionalProperty(propertyName, propertyValue);
        }

        /// <summary>
        /// Overload that also names the UI owner of the panel.
        /// </summary>
        public void SetFunctionalProperty(OwnerUI ownerUI, string panelId, string propertyName, object propertyValue)
        {
            guiManagerBrick.SetFunctionalProperty(ownerUI, panelId, propertyName, propertyValue);
        }

        public void ChangePanelEnableState(string panelId, bool enable)
        {
            guiManagerBrick.ChangePanelEnableState(panelId, enable);
        }

        public bool IsDialogBox(string panelId)
        {
            return guiManagerBrick.IsDialogBox(panelId);
        }

        public void SetUserDataToDialogBox(string dialogBoxId, object[] userData)
        {
            guiManagerBrick.SetUserDataToDialogBox(dialogBoxId, userData);
        }

        public object[] GetDialogBoxResult(string panelId)
        {
            return guiManagerBrick.GetDialogBoxResult(panelId);
        }

        public string GetDialogBoxTitle(string panelId)
        {
            return guiManagerBrick.GetDialogBoxTitle(panelId);
        }

        public List<string> GetDialogBoxList(OwnerUI uiOwner)
        {
            return guiManagerBrick.GetDialogBoxList(uiOwner);
        }

        /// <summary>
        /// Hands the help manager port to the brick; this port keeps no reference to it.
        /// </summary>
        public void SetHelpManagerPort(IHelpManagerPort helpManagerPort)
        {
            guiManagerBrick.SetHelpManagerPort(helpManagerPort);
        }

        /// <summary>
        /// Hands the parameters manager used for extra data to the brick; nothing is kept here.
        /// </summary>
        public void SetExtraDataParametersManager(IParametersManagerPort extraDataPM)
        {
            guiManagerBrick.SetExtraDataParametersManager(extraDataPM);
        }

        public IAKUIMessaging GetBusinessUiMessaging()
        {
            return guiManagerBrick.GetBusinessUiMessaging();
        }

        /// <summary>
        /// Releasing the port frees nothing, because it holds only the brick, and the brick is left
        /// alone.
        /// </summary>
        protected override void DoRelease()
        {
        }
    }
}
