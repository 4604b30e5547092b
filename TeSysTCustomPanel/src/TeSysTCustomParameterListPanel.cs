using System.Collections.Generic;
using System.Windows.Forms;
using ExtGUILibrary;
using ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping;
using ExtGUILibrary.Controls.Syncfusion.ExtPSTreeView;
using ExtGUILibrary.Controls.Syncfusion;
using GUILibraryInterfaces;
using GUILibraryInterfaces.BaseClassContainer;
using GUILibraryInterfaces.FunctionalPanel;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Model;
using ParametersManager.Valorizations.Groups;
using ParametersManager.Valorizations.Parameters;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Configurations;
using Syncfusion.Windows.Forms.Tools;
using Syncfusion.Windows.Forms;
using Syncfusion.Windows.Forms.Grid;
using Syncfusion.Windows.Forms.Grid.Grouping;
using RENLAVO.ParametersList.Panel;

namespace TeSysTCustomPanel
{
	/// <summary>
	/// Parameter list whose root tree nodes are shown or hidden depending on whether their data
	/// source has content.
	/// </summary>
	public class TeSysTCustomParameterListPanel : ParametersListPanel
	{
		#region Member Variables

		/// <summary>
		/// Set only after the first BuildLayout. Until then the tab tree views do not exist, and
		/// HideEmptyNodes must not run.
		/// </summary>
		private bool bLayoutBuilt = false;

		#endregion


		#region Constructor

		// Create a default ParametersListPanel
		public TeSysTCustomParameterListPanel()
			: base()
		{
			// Initialize the OnNodeSelected event
			base.OnNodeSelected += new OnNodeSelectedEventHandler(TreeViewsTabs_OnNodeSelected);
		}

		#endregion


		#region Finalization

		/// <summary>
		/// The base unload runs first; the selection handler is detached afterwards.
		/// </summary>
		public override void Unload()
		{
			if (InvokeRequired == true)
			{
				//  The called method cannot be executed using a thread which is not the thread that created 
				// the main Form, so jump back to the caller's thread.
				Invoke((MethodInvoker)delegate
				{
					Unload();
				});
				return;
			}
			base.Unload();

			// Clear the handler
			base.OnNodeSelected -= new OnNodeSelectedEventHandler(TreeViewsTabs_OnNodeSelected);

		}

		#endregion


		#region Events and Delegates Management

		/// <summary>
		/// Every selection asks the selected panel to expand all. panel is passed through as
		/// received.
		/// </summary>
		private void TreeViewsTabs_OnNodeSelected(ExtPSTreeView trView, TreeNodeAdv selectedNode, IPanelContainer panel)
		{
			if (this.InvokeRequired == true)
			{
				//  The called method cannot be executed using a thread which is not the thread that created 
				// the main Form, so jump back to the caller's thread.
				this.Invoke((MethodInvoker)delegate
				{
					this.TreeViewsTabs_OnNodeSelected(trView, selectedNode, panel);
				});
				return;
			}
			// Update the 'expand all' for the selected panel
			UpdatePanelProperty(panel, "EXPAND_ALL", true);
		}

		#endregion


		#region SetPropertyValue

		/// <summary>
		/// The base class stores the value before the view reacts to it.
		/// </summary>
		public override void SetPropertyValue(string propertyName, object propertyValue)
		{
			if (this.InvokeRequired == true)
			{
				//  The called method cannot be executed using a thread which is not the thread that created 
				// the main Form, so jump back to the caller's thread.
				this.Invoke((MethodInvoker)delegate
				{
					SetPropertyValue(propertyName, propertyValue);
				});
				return;
			}

			// Set the property value
			base.SetPropertyValue(propertyName, propertyValue);

			// Update the view
			switch (propertyName)
			{
				// Registering or unregistering a client changes which data-source ports are
				// available, so node visibility is recomputed. This happens only once the layout
				// exists.
				case "REGISTER_CLIENT":
				case "UNREGISTER_CLIENT":
					// Update the tabs
					if (bLayoutBuilt == true)
					{
						HideEmptyNodes();
					}
					break;
			}
		}

		#endregion
		#region BuildLayout

		/// <summary>
		/// Base layout first, because HideEmptyNodes walks the tree views it creates.
		/// </summary>
		public override void BuildLayout(string context)
		{
			if (this.InvokeRequired == true)
			{
				//  The called method cannot be executed using a thread which is not the thread that created 
				// the main Form, so jump back to the caller's thread.
				this.Invoke((MethodInvoker)delegate
				{
					BuildLayout(context);
				});
				return;
			}

			// Build Layout 
			base.BuildLayout(context);

			// Hide nodes base on configuration topology
			HideEmptyNodes();

			// Set last, so that REGISTER_CLIENT/UNREGISTER_CLIENT only trigger HideEmptyNodes once
			// a full layout has been built.
			bLayoutBuilt = true;
		}

		#endregion


		#region Private methods
		// Hide or show tree node whether theire are sub_parameters groups or not
		private void HideEmptyNodes()
		{
			// For each root node of each tab, counts the sub-elements of the group or
			// configuration linked to it. For example, 2 subgroups plus 3 parameters gives nbParam
			// = 5.
			foreach (string tabId in TabIdList)
			{
				ExtPSTreeView tabTrv = GetTabTreeView(tabId);

				// Get the root nodes
				foreach (TreeNodeAdv rNode in tabTrv.NodeList)
				{
					// Get the associate grid id
					string gridId = rNode.Tag as string;
					bool bHideNode = false;
					// The root node's Tag carries the grid id used to find its
					// "GridRepresentation" link. A node without a link keeps bHideNode at its
					// initial value.
					ExtGUILibrary.Panels.TreeViewScreenPanelSettings.LinkSetting node = GetNodeLink("GridRepresentation", tabId, gridId);
					if (node != null)
					{
						// Get PM port
						IParametersManagerPort pmPort = GetDataSourcePMPort(node.ClientOwnerId);

						// Get model
						if (pmPort != null)
						{
							IModel model = pmPort.GetModel("DeviceParameters");

							// Get group or configuration
							IList<IElement> subConfigurations = null;
							IList<IParameter> subParameters = null;
							if (model != null)
							{
								// The data source id is looked up as a group first, and as a
								// configuration only when no group matches.
								IGroup group = model.GetGroup(node.DataSourceId);
								if (group == null)
								{
									IConfiguration conf = model.GetConfiguration(node.DataSourceId);
									if (conf != null)
									{
										// The "as" cast yields null when the returned list is not
										// an IList<IElement>. Its count is then taken as 0.
										subConfigurations = conf.GetSubConfigurations() as IList<IElement>;
										subParameters = conf.GetParameters();
									}
								}
								else
								{
									subConfigurations = group.GetSubgroups() as IList<IElement>;
									subParameters = group.GetParameters();
								}
								int nbParam = 0;
								if (subConfigurations != null)
								{
									nbParam = subConfigurations.Count;
								}
								if (subParameters != null)
								{
									nbParam = nbParam + subParameters.Count;
								}

								if (nbParam > 0 || rNode.Nodes.Count > 0)
								{
									bHideNode = false;
								}
								else
								{
									bHideNode = true;
								}

							}
						}
					}
					// Hide or Show the node
					tabTrv.HideNode(rNode, bHideNode);
				}
			}
		}

		#endregion
	}
}
