using RENLAVO.ParametersList.Panel;
using ExtGUILibrary.Panels;
using System;
using System.Windows.Forms;
using Syncfusion.Windows.Forms.Tools;
using GUILibraryInterfaces.BaseClassContainer;
using GUILibraryInterfaces.FunctionalPanel;
using ExtGUILibrary.Controls.Syncfusion.ExtPSTreeView;

namespace CustomPanel
{
	/// <summary>
	/// Parameters list panel restricted to configurations under the "Diagnostics." root.
	/// </summary>
	public class DiagnosticsListPanel : ParametersListPanel
	{
        #region Variables
	    private bool bInitialized = false;
	    #endregion

        #region Constructeurs et Destructeurs
		public DiagnosticsListPanel() : base()
		{
            this.RootConfigName = "Diagnostics.";
		    bInitialized = true;            

            // evenements
		    OnNodeSelected += new TreeViewScreenPanel.OnNodeSelectedEventHandler(DiagnosticsListPanel_OnNodeSelected);

            // fin d'initialisation
		    bInitialized = false;
		}
        #endregion

        #region Evènements
        /// <summary>
        /// Expands every row of the panel linked to the selected node.
        /// </summary>
        void DiagnosticsListPanel_OnNodeSelected(ExtPSTreeView trView, TreeNodeAdv selectedNode, IPanelContainer panel)
        {
            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(
                    delegate
                    {
                        DiagnosticsListPanel_OnNodeSelected(trView, selectedNode, panel);
                    }));
            }
            else
            {
                // Failures are swallowed so that a failed expand does not break node selection.
                try
                {
                    UpdatePanelProperty(panel, "EXPAND_ALL", true);
                }
                catch (Exception) 
                {   // In the context of an on line tool, this can fail, but the tool still works correctly
                    // This is a rough but simple way of hanling this exception, but it will avoid having to rebuild all the diagnostics pages
                }
            }
        }
        #endregion
	}
}
