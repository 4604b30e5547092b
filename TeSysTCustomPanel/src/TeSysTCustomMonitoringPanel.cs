using System.Windows.Forms;
using System.Reflection;
using System.Resources;
using ExtGUILibrary.Panels;
using GUILibraryInterfaces.BaseClassContainer;
using GUILibraryInterfaces.FunctionalPanel;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Model;
using ParametersManager.Valorizations.Parameters;
using ParametersManager.Valorizations.Groups;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Architecture;
using Syncfusion.Windows.Forms.Tools;
using Syncfusion.Windows.Forms;
using ExtGUILibrary.Controls.Syncfusion.ExtPSTreeView;
using ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping;
using ExtGUILibrary.Controls.Syncfusion;
using DeviceView.TabsPanel.MonitoringPanel;

namespace TeSysTCustomPanel
{
	/// <summary>
	/// Monitoring view that fully expands grid panels whenever their tree node is selected.
	/// </summary>
	public class TeSysTCustomMonitoringPanel : MonitoringPanel
	{
		#region Constants

		private const string _EXPAND_ALL = "EXPAND_ALL";
		private const string _EXPAND_SUPPORTED = "EXPAND_SUPPORTED";
		private const string _SEARCH = "SEARCH";
		private const string _LAST_SEARCH_SUCCESSFULL = "LAST_SEARCH_SUCCESSFULL";
		private const string _VISIBLE_COLUMNS_ORDER = "VISIBLE_COLUMNS_ORDER";
		#endregion


		#region Constructor

		public TeSysTCustomMonitoringPanel()
			: base()
		{
			InitializeAdditionalComponent();
			OnNodeSelected += new OnNodeSelectedEventHandler(CustomMonitoringPanel_OnNodeSelected);
		}

		#endregion


		#region Events and Delegates Management

		/// <summary>
		/// Called on each tree selection. panel is null when the node has no attached panel.
		/// </summary>
		private void CustomMonitoringPanel_OnNodeSelected(ExtGUILibrary.Controls.Syncfusion.ExtPSTreeView.ExtPSTreeView trView, TreeNodeAdv selectedNode, IPanelContainer panel)
		{
			if (this.InvokeRequired == true)
			{
				//  The called method cannot be executed using a thread which is not the thread that created 
				// the main Form, so jump back to the caller's thread.
				this.Invoke((MethodInvoker)delegate
				{
					CustomMonitoringPanel_OnNodeSelected(trView, selectedNode, panel);
				});
				return;
			}

			// Only GridPanel instances are forced to expand all rows. Other panel types keep their
			// own state.
			if (panel != null && panel is ExtGUILibrary.Panels.GridPanel)
			{
				UpdatePanelProperty(panel, _EXPAND_ALL, true);
			}

			// Read the collapsing/expanding support of the panel
			if (panel != null && panel.GetType().IsSubclassOf(typeof(FunctionalPanel)) == true)
			{
				FunctionalPanel funcPanel = (FunctionalPanel)panel;
				if (funcPanel.GetPropertiesValues().ContainsKey(_EXPAND_SUPPORTED) == true)
				{
					bool bExpandSupported = (bool)funcPanel.GetPropertyValue(_EXPAND_SUPPORTED);
				}
			}
		}

		#endregion


		#region Private metods

		/// <summary>
		/// Marshals to the UI thread before touching any controls.
		/// </summary>
		private void InitializeAdditionalComponent()
		{
			if (InvokeRequired == true)
			{
				//  The called method cannot be executed using a thread which is not the thread that created 
				// the main Form, so jump back to the caller's thread.
				Invoke((MethodInvoker)delegate
				{
					this.InitializeAdditionalComponent();
				});
				return;
			}
		}

		#endregion
	}
}
