/*
 * Extends the parameters list panel so that tree nodes whose linked data holds nothing are hidden,
 * and so that each panel selected from a tree is asked to expand all its nodes. The hiding pass
 * runs once the base layout is built. It runs again whenever a client registers or unregisters
 * after that, with bLayoutBuilt keeping it from running before the trees exist.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using RENLAVO.ParametersList.Panel;
using ExtGUILibrary.Controls.Syncfusion.ExtPSTreeView;
using ExtGUILibrary.Panels;
using ExtGUILibrary.Panels.TreeViewScreenPanelSettings;
using GUILibraryInterfaces.BaseClassContainer;
using ParametersManager.Architecture;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Groups;
using ParametersManager.Valorizations.Model;
using ParametersManager.Valorizations.Parameters;
using Syncfusion.Windows.Forms.Tools;
namespace CustomPanel
{
	public class CustomParametersListPanel : ParametersListPanel
	{
	    /// <summary>
	    /// This stays false until BuildLayout completes. It gates HideEmptyNodes in
	    /// SetPropertyValue, which iterates the tab trees that BuildLayout creates.
	    /// </summary>
	    private bool bLayoutBuilt;

	    public CustomParametersListPanel() 
            : base()
	    {
            OnNodeSelected += TreeViewsTabs_OnNodeSelected;
	    }
	    ~CustomParametersListPanel() 
	    {
            OnNodeSelected -= TreeViewsTabs_OnNodeSelected;
        }

        #region evènements
        /// <summary>
        /// évènement selection d'un noeud de l'arbre.
        /// </summary>
        /// <param name="trView">Tree view contenant le node sélectionné</param>
        /// <param name="selectedNode">node sélectionné</param>
        /// <param name="panel">Panel associé</param>
        private void TreeViewsTabs_OnNodeSelected(ExtPSTreeView trView, TreeNodeAdv selectedNode, IPanelContainer panel)
        {
            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(delegate
                {
                    TreeViewsTabs_OnNodeSelected(trView, selectedNode, panel);
                }));
            }
            else
            {
                // Each selection sends EXPAND_ALL true to the panel of the selected node.
                UpdatePanelProperty(panel, "EXPAND_ALL", true);
            }
        }
	    #endregion

        #region IPanelContainer
        public override void SetPropertyValue(string propertyName, object propertyValue)
        {
            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(delegate
                {
                    SetPropertyValue(propertyName, propertyValue);
                }));
            }
            else
            {
                // The base applies the property first, so the hiding pass below sees the client
                // list after the registration change.
                base.SetPropertyValue(propertyName, propertyValue);
                switch (propertyName)
                {
                    case "REGISTER_CLIENT":
                    case "UNREGISTER_CLIENT":
                        if (bLayoutBuilt)
                        {
                            HideEmptyNodes();
                        }
                        break;
                    default:
                        break;
                }
            }
        }

        public override void BuildLayout(string context)
        {
            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(delegate
                {
                    BuildLayout(context);
                }));
            }
            else
            {
                // Node hiding needs the trees the base layout builds, so it follows
                // base.BuildLayout, and the flag is set only once both steps are done.
                base.BuildLayout(context);
                HideEmptyNodes();
                bLayoutBuilt = true;
            }
        }
        #endregion

        #region autres
        /// <summary>
        /// Walks every node of every tab tree and hides a node when its GridRepresentation link
        /// resolves to a DeviceParameters group or configuration that holds no sub-elements and no
        /// parameters, and the node has no child nodes.
        /// </summary>
        private void HideEmptyNodes()
        {
            foreach (string tabId in TabIdList)
            {
                ExtPSTreeView treeView = GetTabTreeView(tabId);
                foreach(TreeNodeAdv node in treeView.NodeList)
                {
                    // Tag carries the node's data source id. A non-string tag yields null, which
                    // is passed on to the link lookup.
                    string dataSourceId = node.Tag as string;
                    bool bHide = false;
                    LinkSetting linkSetting = GetNodeLink("GridRepresentation", tabId, dataSourceId);
                    if (linkSetting != null)
                    {
                        IParametersManagerPort port = GetDataSourcePMPort(linkSetting.ClientOwnerId);
                        if (port != null)
                        {
                            IModel model = port.GetModel("DeviceParameters");
                            IReadOnlyCollection<IElement> subConfigs = null;
                            IList<IParameter> parameters = null;
                            if (model != null)
                            {
                                // The id is looked up as a group first. Only when no group has it
                                // is it tried as a configuration.
                                IGroup group = model.GetGroup(linkSetting.DataSourceId);
                                if (group == null)
                                {
                                    IConfiguration config = model.GetConfiguration(linkSetting.DataSourceId);
                                    if (config != null)
                                    {
                                        // The as cast yields null if the returned collection is
                                        // not an IReadOnlyCollection of IElement, and null counts
                                        // as having no sub-elements.
                                        subConfigs = config.GetSubConfigurations() as IReadOnlyCollection<IElement>;
                                        parameters = config.GetParameters();
                                    }
                                }
                                else
                                {
                                    subConfigs = group.GetSubgroups() as IReadOnlyCollection<IElement>;
                                    parameters = group.GetParameters();
                                }
                                // Example: a group with 0 subgroups and 0 parameters, but a node
                                // with 2 children, stays visible. If neither a group nor a
                                // configuration has the id, both lists stay null, and a childless
                                // node is hidden.
                                if ((subConfigs != null && subConfigs.Count > 0) ||
                                          (parameters != null && parameters.Count > 0) ||
                                           node.Nodes.Count > 0)
                                {
                                    bHide = false;
                                }
                                else
                                {
                                    bHide = true;
                                }
                            }
                        }
                    }
                    // Called for every node, so a node hidden earlier is shown again once it gains
                    // content. Nodes whose link, port or model is missing stay visible, because
                    // bHide starts false.
                    treeView.HideNode(node, bHide);
                }
            }
        }
        #endregion
	}
}
