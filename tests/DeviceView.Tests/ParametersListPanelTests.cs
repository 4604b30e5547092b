using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ArchitectureLayer;
using CommonTools.IO;
using ExtGUILibrary.Panels;
using ExtGUILibrary.Tests;
using GUILibraryInterfaces.FunctionalPanel;
using ParametersManager.Architecture;
using Xunit;

namespace DeviceView.Tests
{
    /// <summary>
    /// The parameters-list and fault tabs show the grid of a selected node with their tool bars,
    /// over the device's parameters ("DeviceParameters") and extra data model.
    /// </summary>
    public class ParametersListPanelTests
    {
        private readonly Kernel kernel = DeviceViewKernel.Start();
        private readonly IParametersManagerPort pm;
        private readonly string gridModel;

        public ParametersListPanelTests()
        {
            pm = kernel.ElementsProvider.GetElement<ParametersManagerBrick>(kernel.DomainId + "#MainModule#PM").parameterManagerPort;
            string folder = Path.Combine(new FilesManager("DeviceView.Tests").BinFolderAbsolutePath, "data", "GridTest");
            pm.LoadModelFromResource(File.ReadAllText(Path.Combine(folder, "Motor.PM.xml")).Replace("id=\"Motor\"", "id=\"DeviceParameters\""), null);
            gridModel = File.ReadAllText(Path.Combine(folder, "Grid.PM.xml"));
        }

        /// <summary>A grid panel configured as the GUI manager configures it from its views file.</summary>
        private GridPanel Grid()
        {
            var grid = new GridPanel();
            grid.SetKernel(kernel);
            grid.SetConfiguration("<Configuration><ParameterManagerPortId value=\"" + pm.PMId + "\" />"
                + gridModel.Substring(gridModel.IndexOf("<Model")).Replace("GridPM", "PanelGrid") + "</Configuration>");
            return grid;
        }

        private static T Find<T>(Control panel, string name) where T : Control
        {
            return (T)panel.Controls.Find(name, true).Single();
        }

        private static void Click(LinkLabel link)
        {
            typeof(LinkLabel).GetMethod("OnLinkClicked", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(link, new object[] { new LinkLabelLinkClickedEventArgs(link.Links[0]) });
        }

        [Fact]
        public void SearchFindsAParameterOfTheSelectedGridAndTheBarExpandsIt()
        {
            UiThread.Run(() =>
            {
                var panels = new Panels(Grid);
                var list = new RENLAVO.ParametersList.Panel.ParametersListPanel();
                list.SetGUITool(panels);
                list.SetPropertyValue("KERNEL", kernel);
                list.BuildLayout("");
                list.SetPropertyValue("REGISTER_CLIENT", new object[] { "Dev", pm, pm });
                var tree = list.TreeViewList.Single();
                tree.SelectedNode = tree.Nodes[0];
                FunctionalPanel grid = panels.Made["SettingsPanel"];
                Assert.Same(grid, list.CurrentSelectedPanel);
                Assert.Equal(Color.FromArgb(0, 153, 203), ((Color[])grid.GetPropertyValue("COLORS"))[1]);

                var search = Find<RENLAVO.ParametersList.Panel.SearchPanel>(list, "searchPanel");
                Assert.True(search.Enabled);
                var text = Find<TextBox>(search, "textBoxExtSearch");
                text.Text = "Motor current";
                search.Search(search, null);
                Assert.Equal(true, grid.GetPropertyValue("LAST_SEARCH_SUCCESSFULL"));
                Assert.Equal(Color.Black, text.ForeColor);
                text.Text = "No such parameter";
                search.Search(search, null);
                Assert.Equal(Color.Red, text.ForeColor);

                Click(Find<LinkLabel>(list, "linkLabelExpand"));
                Assert.Equal(true, grid.GetPropertyValue("EXPAND_ALL"));
                Click(Find<LinkLabel>(list, "linkLabelCollapse"));
                Assert.Equal(false, grid.GetPropertyValue("EXPAND_ALL"));

                list.SetPropertyValue("UNREGISTER_CLIENT", new object[] { "Dev" });
                list.SetPropertyValue("KERNEL", null);
                list.DestroyLayout();
                list.Unload();
                list.Dispose();
            });
            kernel.PrepareToRelease();
        }

        [Fact]
        public void FaultPanelPersistBoxShowsAndWritesItsAttribute()
        {
            const string persist = "MDL#ExtraDataPM|CFG#ErrorStaus|ATB#Persist";
            UiThread.Run(() =>
            {
                var fault = new RENLAVO.Fault.Panel.FaultPanel();
                fault.SetGUITool(new Panels(Grid));
                Assert.True(pm.GetAttribute(persist).ChangeFrom(this, true));
                fault.SetPropertyValue("KERNEL", kernel);
                fault.BuildLayout("");
                var box = Find<CheckBox>(fault, "chkPersist");
                Assert.True(box.Checked);
                Assert.True(pm.GetAttribute(persist).ChangeFrom(this, false));
                fault.BuildLayout("");
                Assert.False(box.Checked);

                box.Checked = true;
                Assert.True(pm.GetAttribute(persist).AsBoolean());

                fault.SetPropertyValue("KERNEL", null);
                fault.DestroyLayout();
                fault.Unload();
                fault.Dispose();
            });
            kernel.PrepareToRelease();
        }
    }
}
