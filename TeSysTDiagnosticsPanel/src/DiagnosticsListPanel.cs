/*
 * Shows a diagnostics parameter tree panel whose configuration root is "Diagnostics.", and asks
 * the panel of each selected node to expand all of its entries. Property updates and selection
 * handling are moved onto the control's UI thread before they run.
 */
using System;
using System.Windows.Forms;
using ExtGUILibrary.Controls.Syncfusion.ExtPSTreeView;
using ExtGUILibrary.Panels;
using Syncfusion.Windows.Forms.Tools;
using RENLAVO.ParametersList.Panel;
using GUILibraryInterfaces.BaseClassContainer;

namespace TeSysTDiagnosticsPanel
{
    public class DiagnosticsListPanel : ParametersListPanel
    {
        public DiagnosticsListPanel()
        {
            RootConfigName = "Diagnostics.";
            // Subscribed once per instance, so every node selection goes through the handler
            // below.
            OnNodeSelected += DiagnosticsListPanel_OnNodeSelected;
        }

        public override void SetPropertyValue(string propertyName, object propertyValue)
        {
            // Check for InvokeRequired in SetPropertyValue to ensure thread safety
            if (InvokeRequired)
            {
                // Invoke blocks the caller until the UI thread runs this same method, where
                // InvokeRequired is false and the else branch runs.
                Invoke((MethodInvoker)(() => SetPropertyValue(propertyName, propertyValue)));
            }
            else
            {
                base.SetPropertyValue(propertyName, propertyValue);
            }
        }

        private void DiagnosticsListPanel_OnNodeSelected(ExtPSTreeView trView, TreeNodeAdv selectedNode, IPanelContainer panel)
        {
            // Check for InvokeRequired in event handlers
            if (InvokeRequired)
            {
                // Re-enters on the UI thread with the same arguments, just as SetPropertyValue
                // does.
                Invoke((MethodInvoker)(() => DiagnosticsListPanel_OnNodeSelected(trView, selectedNode, panel)));
            }
            else
            {
                // Any exception from the update is swallowed, so a failed EXPAND_ALL leaves the
                // selection handled with no error raised.
                try
                {
                    UpdatePanelProperty(panel, "EXPAND_ALL", true);
                }
                catch (Exception)
                {
                }
            }
        }
    }
}
