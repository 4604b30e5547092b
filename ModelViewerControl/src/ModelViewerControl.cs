using System.Collections.Generic;
using System.Windows.Forms;
using ModelViewerControl.Dialog;
using ParametersManager.Architecture;

namespace ModelViewerControl
{
    /// <summary>
    /// Shows the models of parameters managers: a tree of their configurations on the left, and on
    /// the right the attributes of the configuration selected in the tree, one row per set.
    /// </summary>
    public class ModelViewerControl : UserControl
    {
        private readonly TreeView modelsTree = new TreeView { Dock = DockStyle.Fill, HideSelection = false };

        private readonly AttributesList attributesList = new AttributesList { Dock = DockStyle.Fill };

        public ModelViewerControl()
        {
            var splitContainer = new SplitContainer { Dock = DockStyle.Fill };
            splitContainer.Panel1.Controls.Add(modelsTree);
            splitContainer.Panel2.Controls.Add(attributesList);
            Controls.Add(splitContainer);
            modelsTree.AfterSelect += modelsTree_AfterSelect;
        }

        /// <summary>
        /// The handler, which may be null, gets the attribute of each cell clicked in the list.
        /// </summary>
        public void Initialize(AttributeSelected attributeSelected)
        {
            attributesList.AttributeSelectedEvent = attributeSelected;
        }

        /// <summary>
        /// Replaces the tree with one node per model of the given parameters managers, and under it
        /// the model's root configurations with their sub-configurations.
        /// </summary>
        public void LoadAllPM(List<IParametersManagerPort> parametersManagerPorts)
        {
            ReleaseAllPM();
            modelsTree.BeginUpdate();
            foreach (var port in parametersManagerPorts)
                foreach (var model in port.GetModels())
                {
                    var modelNode = modelsTree.Nodes.Add(port.PMId + " : " + model.Id);
                    foreach (var configuration in model.GetRootConfigurations())
                    {
                        var configurationNode = new CFGNode(configuration);
                        configurationNode.BuildChildNodes();
                        AddTreeNode(modelNode.Nodes, configurationNode);
                    }
                }
            modelsTree.EndUpdate();
        }

        public void ReleaseAllPM()
        {
            foreach (TreeNode node in modelsTree.Nodes)
                foreach (TreeNode dataTreeNode in node.Nodes)
                    ((DataNode)dataTreeNode.Tag).Clear();
            modelsTree.Nodes.Clear();
            attributesList.Clear();
        }

        private static void AddTreeNode(TreeNodeCollection nodes, DataNode dataNode)
        {
            var treeNode = nodes.Add(dataNode.Name);
            treeNode.Tag = dataNode;
            foreach (var childNode in dataNode.ChildNodes)
                AddTreeNode(treeNode.Nodes, childNode);
        }

        private void modelsTree_AfterSelect(object sender, TreeViewEventArgs e)
        {
            var dataNode = e.Node.Tag as DataNode;
            if (dataNode != null)
                attributesList.FillAttributesGrid(dataNode.AttributesList);
            else
                attributesList.Clear();
        }
    }
}
