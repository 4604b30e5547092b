/*
 * Contract that other bricks use to load and unload an owner's panel views, set functional
 * properties on panels, drive dialog boxes, and inject the help and extra-data ports.
 * GUIManagerPort implements it by forwarding every member to GUIManagerBrick.
 */
using System.Collections.Generic;
using CommonDomain.HelpManager.Architecture;
using GUIManager.Common;
using KernelInterfaces.Techno;
using ParametersManager.Architecture;

namespace GUIManager.Architecture
{
    /// <summary>
    /// Port "GUIManagerPort": loads the panels and views of an owner, and lets the bricks set the
    /// functional properties of the panels and drive the dialog boxes.
    /// </summary>
    public interface IGUIManagerPort
    {
        bool LoadGraphicalViews(OwnerUI uiOwner, string xmlViewsBuffer);

        /// <summary>
        /// Variant that names the views by a module id and a file path instead of passing the XML
        /// buffer.
        /// </summary>
        bool LoadGraphicalViews(string moduleId, OwnerUI uiOwner, string xmlViewsBufferFilePath);

        bool UnLoadGraphicalViews(OwnerUI uiOwner);

        void DisablePanelsLoading();

        PanelData GetPanelData(string panelId);

        /// <summary>
        /// Three overloads: one by panel id, one without a panel id, and one by UI owner with a
        /// panel id.
        /// </summary>
        void SetFunctionalProperty(string panelId, string propertyName, object propertyValue);

        void SetFunctionalProperty(string propertyName, object propertyValue);

        void SetFunctionalProperty(OwnerUI ownerUI, string panelId, string propertyName, object propertyValue);

        void ChangePanelEnableState(string panelId, bool enable);

        bool IsDialogBox(string panelId);

        void SetUserDataToDialogBox(string dialogBoxId, object[] userData);

        object[] GetDialogBoxResult(string panelId);

        string GetDialogBoxTitle(string panelId);

        List<string> GetDialogBoxList(OwnerUI uiOwner);

        void SetHelpManagerPort(IHelpManagerPort helpManagerPort);

        void SetExtraDataParametersManager(IParametersManagerPort extraDataPM);

        IAKUIMessaging GetBusinessUiMessaging();
    }
}
