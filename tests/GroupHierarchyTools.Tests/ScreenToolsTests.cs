/*
 * Builds a tree of nodes from a device group hierarchy and writes it back to XML, either whole or
 * with only the selected branches. Each node's Tag holds IHierarchyNodeData, and its IsSelected
 * drives the check state of that node and of its parents.
 */
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using GroupHierarchyTools.Screen;
using GroupHierarchyTools.Tools;
using Xunit;

namespace GroupHierarchyTools.Tests
{
    public class ScreenToolsTests
    {
        /// <summary>
        /// A root device with a two-level group branch and a nested device that holds one group,
        /// all selected.
        /// </summary>
        private const string Hierarchy =
            "<DeviceGroupHierarchy label=\"Drive\" selected=\"true\" deviceId=\"D1\" version=\"1.0.0.0\">" +
              "<Group label=\"Motor\" selected=\"true\" groupId=\"G1\">" +
                "<Group label=\"Limits\" selected=\"true\" groupId=\"G2\"/>" +
              "</Group>" +
              "<DeviceGroupHierarchy label=\"Option\" selected=\"true\" deviceId=\"D2\" version=\"1.0.0.0\">" +
                "<Group label=\"IO\" selected=\"true\" groupId=\"G3\"/>" +
              "</DeviceGroupHierarchy>" +
            "</DeviceGroupHierarchy>";

        [Fact]
        public void HierarchyXmlRoundTripsThroughTheTree()
        {
            ScreenTools tools = new ScreenTools();

            TreeNode root = tools.BuildHierarchyTreeNode(Hierarchy);

            Assert.Equal("Drive", root.Text);
            Assert.Equal(new[] { "Motor", "Option" }, new[] { root.Nodes[0].Text, root.Nodes[1].Text });
            Assert.Equal("Limits", root.Nodes[0].Nodes[0].Text);
            // With every node selected, the selected-only XML equals the input.
            Assert.True(XNode.DeepEquals(XElement.Parse(Hierarchy), XElement.Parse(tools.GetHierarchyXml(root, true))));
        }
        [Fact]
        public void UnselectedBranchesLeaveTheSelectedOnlyXml()
        {
            ScreenTools tools = new ScreenTools();
            TreeNode root = tools.BuildHierarchyTreeNode(Hierarchy);

            ((IHierarchyNodeData)root.Nodes[0].Tag).IsSelected = false;
            // Unselecting Motor drops it and its Limits child from the selected-only XML, while
            // the full XML keeps both children.
            Assert.Equal(new[] { "Option" }, XElement.Parse(tools.GetHierarchyXml(root, true)).Elements().Select(e => (string)e.Attribute("label")));
            Assert.Equal(2, XElement.Parse(tools.GetHierarchyXml(root, false)).Elements().Count());

            // Unselecting the last selected child unselects its device, then the root.
            ((IHierarchyNodeData)root.Nodes[1].Nodes[0].Tag).IsSelected = false;
            Assert.False(root.Checked);
            // With nothing selected, the selected-only XML is null rather than an empty root.
            Assert.Null(tools.GetHierarchyXml(root, true));
        }
    }
}
