/*
 * These tests cover the parameters-list and fault tabs. Each selected node's panel is a GridPanel
 * configured the way Grid builds it. The constructor loads the motor model under the id
 * "DeviceParameters" and keeps the grid model text for those configurations. Find reaches a
 * control by name. Click raises a bar button's protected OnClick through reflection. The tests
 * register a device, select a node, search, click the collapsing bar, and read the grid's
 * properties back. One theory only shows each tab in a form and compares the bounds of its
 * tool-bar controls.
 */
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
using RENLAVO.ParametersList.Panel;
using Xunit;

namespace DeviceView.Tests
{
    /// <summary>
    /// The parameters-list and fault tabs show the grid of a selected node with their tool bars,
    /// over the device's parameters ("DeviceParameters") and extra data model.
    /// </summary>
    public class ParametersListPanelTests
    {
        /// <summary>
        /// A new kernel for each test instance, started and released as in the monitoring tests.
        /// </summary>
        private readonly Kernel kernel = DeviceViewKernel.Start();
        private readonly IParametersManagerPort pm;
        private readonly string gridModel;

        public ParametersListPanelTests()
        {
            pm = kernel.ElementsProvider.GetElement<ParametersManagerBrick>(kernel.DomainId + "#MainModule#PM").parameterManagerPort;
            string folder = Path.Combine(new FilesManager("DeviceView.Tests").BinFolderAbsolutePath, "data", "GridTest");
            // Only the exact text id="Motor" is rewritten, so the model is loaded under
            // "DeviceParameters" and every other occurrence of Motor is left as it was.
            pm.LoadModelFromResource(File.ReadAllText(Path.Combine(folder, "Motor.PM.xml")).Replace("id=\"Motor\"", "id=\"DeviceParameters\""), null);
            gridModel = File.ReadAllText(Path.Combine(folder, "Grid.PM.xml"));
        }

        /// <summary>A grid panel configured as the GUI manager configures it from its views file.</summary>
        private GridPanel Grid()
        {
            var grid = new GridPanel();
            grid.SetKernel(kernel);
            // The configuration is a ParameterManagerPortId element holding pm.PMId, followed by
            // the grid model text from its first "<Model" on, with "GridPM" renamed "PanelGrid".
            // If the text had no "<Model", IndexOf would return -1 and Substring would throw.
            grid.SetConfiguration("<Configuration><ParameterManagerPortId value=\"" + pm.PMId + "\" />"
                + gridModel.Substring(gridModel.IndexOf("<Model")).Replace("GridPM", "PanelGrid") + "</Configuration>");
            return grid;
        }

        private static T Find<T>(Control panel, string name) where T : Control
        {
            // The search is recursive, and Single throws unless exactly one control carries the
            // name.
            return (T)panel.Controls.Find(name, true).Single();
        }

        /// <summary>Clicks the expand (0) or collapse (1) button of a collapsing bar.</summary>
        private static void Click(Control bar, int button)
        {
            // OnClick is protected on Button, so it is called through reflection to raise Click
            // without a mouse. The button is the child at index button of the bar's first child;
            // for example, 1 reaches bar.Controls[0].Controls[1].
            typeof(Button).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(bar.Controls[0].Controls[button], new object[] { System.EventArgs.Empty });
        }

        [Fact]
        public void SearchFindsAParameterOfTheSelectedGridAndTheBarExpandsIt()
        {
            UiThread.Run(() =>
            {
                // Passing Grid as the factory gives every requested panel id its own configured
                // grid.
                var panels = new Panels(Grid);
                var list = new RENLAVO.ParametersList.Panel.ParametersListPanel();
                list.SetGUITool(panels);
                list.SetPropertyValue("KERNEL", kernel);
                list.BuildLayout("");
                list.SetPropertyValue("REGISTER_CLIENT", new object[] { "Dev", pm, pm });
                var tree = list.TreeViewList.Single();
                tree.SelectedNode = tree.Nodes[0];
                // "SettingsPanel" is the id the tab requests when its first node is selected.
                FunctionalPanel grid = panels.Made["SettingsPanel"];
                Assert.Same(grid, list.CurrentSelectedPanel);
                Assert.Equal(Color.FromArgb(0, 153, 203), ((Color[])grid.GetPropertyValue("COLORS"))[1]);

                var search = Find<RENLAVO.ParametersList.Panel.SearchPanel>(list, "searchPanel");
                Assert.True(search.Enabled);
                var text = Find<TextBox>(search, "textBoxExtSearch");
                text.Text = "Motor current";
                // Search is called directly, with the search panel as sender and null event
                // arguments.
                search.Search(search, null);
                // A match sets LAST_SEARCH_SUCCESSFULL on the selected grid and leaves the text
                // black; a miss turns the text red.
                Assert.Equal(true, grid.GetPropertyValue("LAST_SEARCH_SUCCESSFULL"));
                Assert.Equal(Color.Black, text.ForeColor);
                text.Text = "No such parameter";
                search.Search(search, null);
                Assert.Equal(Color.Red, text.ForeColor);

                // Button 0 sets EXPAND_ALL to true on the selected grid, and button 1 sets it back
                // to false.
                Click(Find<CollapsingPanel>(list, "collapsingPanel"), 0);
                Assert.Equal(true, grid.GetPropertyValue("EXPAND_ALL"));
                Click(Find<CollapsingPanel>(list, "collapsingPanel"), 1);
                Assert.Equal(false, grid.GetPropertyValue("EXPAND_ALL"));

                list.SetPropertyValue("UNREGISTER_CLIENT", new object[] { "Dev" });
                list.SetPropertyValue("KERNEL", null);
                list.DestroyLayout();
                // Unload runs between DestroyLayout and Dispose, and the GUI tool is unloaded
                // last.
                list.Unload();
                list.Dispose();
                list.GUITool.Unload();
            });
            kernel.PrepareToRelease();
        }

        [Fact]
        public void FaultPanelPersistBoxShowsAndWritesItsAttribute()
        {
            // The persist attribute of the extra data model that the fault panel's check box is
            // bound to.
            const string persist = "MDL#ExtraDataPM|CFG#ErrorStaus|ATB#Persist";
            UiThread.Run(() =>
            {
                var fault = new RENLAVO.Fault.Panel.FaultPanel();
                // No device is registered in this test. The box reflects the attribute as it
                // stands when the layout is built.
                fault.SetGUITool(new Panels(Grid));
                Assert.True(pm.GetAttribute(persist).ChangeFrom(this, true));
                fault.SetPropertyValue("KERNEL", kernel);
                fault.BuildLayout("");
                var box = Find<CheckBox>(fault, "chkPersist");
                Assert.True(box.Checked);
                Assert.True(pm.GetAttribute(persist).ChangeFrom(this, false));
                // Calling BuildLayout a second time on a tab that is already laid out reads the
                // attribute again and unticks the box.
                fault.BuildLayout("");
                Assert.False(box.Checked);

                // Ticking the box writes true back into the attribute.
                box.Checked = true;
                Assert.True(pm.GetAttribute(persist).AsBoolean());

                fault.SetPropertyValue("KERNEL", null);
                fault.DestroyLayout();
                fault.Unload();
                fault.Dispose();
                fault.GUITool.Unload();
            });
            kernel.PrepareToRelease();
        }

        /// <summary>
        /// Each yielded array is the one argument of a theory case: the tab type to create.
        /// </summary>
        public static IEnumerable<object[]> TreeTabs()
        {
            yield return new object[] { typeof(CustomPanel.CustomParametersListPanel) };
            yield return new object[] { typeof(CustomPanel.DiagnosticsListPanel) };
            yield return new object[] { typeof(TeSysTDiagnosticsPanel.DiagnosticsListPanel) };
            yield return new object[] { typeof(TeSysTCustomPanel.TeSysTCustomParameterListPanel) };
        }

        /// <summary>The parameters-list and diagnostics tabs expand the grid of a selected node.</summary>
        [Theory]
        [MemberData(nameof(TreeTabs))]
        public void TabExpandsTheGridOfASelectedNode(System.Type tab)
        {
            UiThread.Run(() =>
            {
                // Activator needs a public parameterless constructor, and the cast requires every
                // listed type to derive from ParametersListPanel.
                var list = (ParametersListPanel)System.Activator.CreateInstance(tab);
                list.SetGUITool(new Panels(() => new GridPanel()));
                list.SetPropertyValue("KERNEL", kernel);
                list.BuildLayout("");
                list.SetPropertyValue("REGISTER_CLIENT", new object[] { "Dev", pm, pm });
                var tree = list.TreeViewList.Single();
                tree.SelectedNode = tree.Nodes[0];
                // For every listed tab, selecting the first node is enough to set EXPAND_ALL on
                // its grid.
                Assert.Equal(true, ((FunctionalPanel)list.CurrentSelectedPanel).GetPropertyValue("EXPAND_ALL"));
                list.SetPropertyValue("UNREGISTER_CLIENT", new object[] { "Dev" });
                list.SetPropertyValue("KERNEL", null);
                list.DestroyLayout();
                list.Unload();
                list.Dispose();
                list.GUITool.Unload();
            });
            kernel.PrepareToRelease();
        }

        /// <summary>A shown tool bar's mode panel takes the room its search panel and collapsing bar leave, over neither.</summary>
        [Theory]
        [InlineData(typeof(CustomPanel.CustomFaultPanel))]
        [InlineData(typeof(TeSysTCustomPanel.TeSysTCustomFaultPanel))]
        [InlineData(typeof(RENLAVO.ParametersList.Panel.ParametersListPanel))]
        public void TheToolBarsModePanelLiesOverNeitherItsSearchPanelNorItsCollapsingBar(System.Type tab)
        {
            UiThread.Run(() =>
            {
                // No kernel or device is needed here. The form is shown so that docking lays out
                // the tool bar before the bounds are compared.
                var panel = (Control)System.Activator.CreateInstance(tab);
                var form = new Form { Size = new Size(1200, 600) };
                panel.Dock = DockStyle.Fill;
                form.Controls.Add(panel);
                form.Show();
                Control search = Find<Control>(panel, "searchPanel");
                Control mode = Find<Control>(panel, "representationModePanel");
                Control bar = Find<Control>(panel, "collapsingPanel");
                // On failure, the message prints both rectangles.
                Assert.False(mode.Bounds.IntersectsWith(search.Bounds), mode.Bounds + " over " + search.Bounds);
                Assert.False(mode.Bounds.IntersectsWith(bar.Bounds), mode.Bounds + " over " + bar.Bounds);
                // Disposing the form also disposes the tab, which is its child control.
                form.Dispose();
            });
        }

        /// <summary>The fault tabs' own tool bar searches the grid of the selected fault node.</summary>
        [Theory]
        [InlineData(typeof(CustomPanel.CustomFaultPanel))]
        [InlineData(typeof(TeSysTCustomPanel.TeSysTCustomFaultPanel))]
        public void FaultTabToolBarSearchesTheSelectedGrid(System.Type tab)
        {
            UiThread.Run(() =>
            {
                var panels = new Panels(Grid);
                // Every listed type must derive from FaultPanel for this cast.
                var fault = (RENLAVO.Fault.Panel.FaultPanel)System.Activator.CreateInstance(tab);
                fault.SetGUITool(panels);
                fault.SetPropertyValue("KERNEL", kernel);
                fault.BuildLayout("");
                fault.SetPropertyValue("REGISTER_CLIENT", new object[] { "Dev", pm, pm });
                var tree = fault.TreeViewList.Single();
                tree.SelectedNode = tree.Nodes[0];
                FunctionalPanel grid = panels.Made["SettingsPanel"];
                Assert.Same(grid, fault.CurrentSelectedPanel);

                var search = Find<RENLAVO.ParametersList.Panel.SearchPanel>(fault, "searchPanel");
                var text = Find<TextBox>(search, "textBoxExtSearch");
                // The fault tabs reach the selected grid through the same search panel as the
                // parameters list.
                text.Text = "Start delay";
                search.Search(search, null);
                Assert.Equal(true, grid.GetPropertyValue("LAST_SEARCH_SUCCESSFULL"));
                Click(Find<CollapsingPanel>(fault, "collapsingPanel"), 0);
                Assert.Equal(true, grid.GetPropertyValue("EXPAND_ALL"));

                fault.SetPropertyValue("UNREGISTER_CLIENT", new object[] { "Dev" });
                fault.SetPropertyValue("KERNEL", null);
                fault.DestroyLayout();
                fault.Unload();
                fault.Dispose();
                fault.GUITool.Unload();
            });
            kernel.PrepareToRelease();
        }
    }
}
