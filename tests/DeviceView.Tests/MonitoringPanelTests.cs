/*
 * These tests drive the monitoring tab through its string-keyed properties on a UI thread. Each
 * test sets the kernel, registers a device whose parameters manager port is passed twice, builds
 * the layout, and selects tree nodes by setting SelectedNode. A Panels host makes one panel per
 * requested id and keeps it in Made, so the tests can fetch the panels the tab asked for and read
 * back the properties it set on them. Teardown runs in a fixed order: unregister, clear the
 * kernel, destroy the layout, dispose the tab, unload the panels. The kernel is released only
 * after the UI-thread work returns.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ArchitectureLayer;
using DeviceView.TabsPanel.MonitoringPanel;
using ExtGUILibrary.Panels;
using GUILibraryInterfaces.BaseClassContainer;
using GUILibraryInterfaces.FunctionalPanel;
using ExtGUILibrary.Tests;
using ParametersManager.Architecture;
using Syncfusion.Windows.Forms.Tools;
using Xunit;

namespace DeviceView.Tests
{
    /// <summary>
    /// The "Monitoring" tab shows the tree of a registered device's extra data model, and a
    /// selected node's panel in its display area, coloured after the synchronization state.
    /// </summary>
    public class MonitoringPanelTests
    {
        /// <summary>
        /// xUnit builds a new class instance for every test, so each test starts its own kernel and
        /// releases it at its end.
        /// </summary>
        private readonly Kernel kernel = DeviceViewKernel.Start();

        [Fact]
        public void SelectedNodeShowsItsPanelInTheSynchronizationColours()
        {
            // The parameters manager is found by the kernel's domain id followed by
            // "#MainModule#PM"; its port serves as both port entries of the REGISTER_CLIENT array
            // below.
            IParametersManagerPort pm = kernel.ElementsProvider.GetElement<ParametersManagerBrick>(kernel.DomainId + "#MainModule#PM").parameterManagerPort;
            UiThread.Run(() =>
            {
                // Each panel id the tab requests gets a new ShownPanel, stored in panels.Made
                // under that id.
                var panels = new Panels(() => new ShownPanel());
                var monitoring = new MonitoringPanel();
                monitoring.SetGUITool(panels);
                monitoring.SetPropertyValue("KERNEL", kernel);
                // Registered before it is shown: the tree is built when it is laid out.
                monitoring.SetPropertyValue("REGISTER_CLIENT", new object[] { "Dev", pm, pm });
                // A client has been registered, but no tree exists until BuildLayout runs.
                Assert.Empty(monitoring.TreeViewList);
                monitoring.BuildLayout("");

                // Single also fails if the layout built more than one tree for the one registered
                // device.
                var tree = monitoring.TreeViewList.Single();
                Assert.Equal(new[] { "Motor", "Drive" }, tree.Nodes.Cast<TreeNodeAdv>().Select(n => n.Text));
                tree.SelectedNode = tree.Nodes[0];
                // Selecting the first node makes the tab request "MotorPanel"; the dictionary
                // lookup throws if the tab never asked for it.
                FunctionalPanel motor = panels.Made["MotorPanel"];
                Assert.Same(motor, monitoring.CurrentSelectedPanel);
                Assert.Equal(true, motor.GetPropertyValue("SHOW_DYNAMIC_PANEL"));
                // This is the second COLORS entry before the Synchronized parameter is written;
                // the next step shows that it changes.
                Assert.Equal(Color.FromArgb(0, 153, 203), ((Color[])motor.GetPropertyValue("COLORS"))[1]);

                // ChangeFromString returns true when the value is accepted, and the shown panel is
                // recoloured without being selected again.
                Assert.True(pm.GetAttribute("MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#Synchronized|ATB#value").ChangeFromString(this, "Synchronized"));
                Assert.Equal(Color.FromArgb(254, 159, 65), ((Color[])motor.GetPropertyValue("COLORS"))[1]);

                // Another node hides the panel before and shows its own.
                tree.SelectedNode = tree.Nodes[1];
                // Selecting the second node clears the first panel's SHOW_DYNAMIC_PANEL flag and
                // hides it before the new panel is shown.
                Assert.Equal(false, motor.GetPropertyValue("SHOW_DYNAMIC_PANEL"));
                Assert.False(motor.Visible);
                Assert.Equal(true, panels.Made["DrivePanel"].GetPropertyValue("SHOW_DYNAMIC_PANEL"));

                monitoring.SetPropertyValue("UNREGISTER_CLIENT", new object[] { "Dev" });
                // Unregistering empties the tree's nodes, but the tree object itself stays in
                // TreeViewList.
                Assert.Empty(tree.Nodes);
                monitoring.SetPropertyValue("KERNEL", null);
                monitoring.DestroyLayout();
                monitoring.Dispose();
                // The host's panels are disposed only after the tab that showed them has been
                // disposed.
                panels.Unload();
            });
            kernel.PrepareToRelease();
        }

        [Fact]
        public void RefreshedTabBuildsAHiddenPanelOnceWhenItIsShownAgain()
        {
            IParametersManagerPort pm = kernel.ElementsProvider.GetElement<ParametersManagerBrick>(kernel.DomainId + "#MainModule#PM").parameterManagerPort;
            UiThread.Run(() =>
            {
                // LaidOutPanel counts layouts, so the test can see whether a panel was built twice
                // or left destroyed.
                var panels = new Panels(() => new LaidOutPanel());
                var monitoring = new MonitoringPanel();
                monitoring.SetGUITool(panels);
                monitoring.SetPropertyValue("KERNEL", kernel);
                monitoring.BuildLayout("");
                // Here the device is registered after BuildLayout, so its tree joins a tab that is
                // already laid out.
                monitoring.SetPropertyValue("REGISTER_CLIENT", new object[] { "Dev", pm, pm });
                var tree = monitoring.TreeViewList.Single();
                tree.SelectedNode = tree.Nodes[0];
                tree.SelectedNode = tree.Nodes[1];

                // The tab shown again refreshes the current panel; the hidden one comes back later.
                monitoring.SetPropertyValue("UPDATE_CURRENT_SELECTED_PANEL", null);
                tree.SelectedNode = tree.Nodes[0];
                // Motor was hidden while the tab refreshed Drive and was then selected again. A
                // count of 1 for each panel means each has exactly one live layout: it was neither
                // built twice nor left destroyed.
                Assert.Equal(1, ((LaidOutPanel)panels.Made["MotorPanel"]).Layouts);
                Assert.Equal(1, ((LaidOutPanel)panels.Made["DrivePanel"]).Layouts);
                monitoring.DestroyLayout();
                monitoring.Dispose();
                panels.Unload();
            });
            kernel.PrepareToRelease();
        }

        [Fact]
        public void DeviceFamilyMonitoringTabExpandsTheGridOfASelectedNode()
        {
            IParametersManagerPort pm = kernel.ElementsProvider.GetElement<ParametersManagerBrick>(kernel.DomainId + "#MainModule#PM").parameterManagerPort;
            UiThread.Run(() =>
            {
                var panels = new Panels(() => new GridPanel());
                // This device-family subclass of the monitoring tab is checked for its own
                // behaviour: the selected node's grid is expanded.
                var monitoring = new TeSysTCustomPanel.TeSysTCustomMonitoringPanel();
                monitoring.SetGUITool(panels);
                monitoring.SetPropertyValue("KERNEL", kernel);
                monitoring.BuildLayout("");
                monitoring.SetPropertyValue("REGISTER_CLIENT", new object[] { "Dev", pm, pm });
                var tree = monitoring.TreeViewList.Single();
                tree.SelectedNode = tree.Nodes[1];
                Assert.Equal(true, panels.Made["DrivePanel"].GetPropertyValue("EXPAND_ALL"));
                monitoring.DestroyLayout();
                monitoring.Dispose();
                panels.Unload();
            });
            kernel.PrepareToRelease();
        }
    }

    /// <summary>A grid-like panel: it takes the colours and keeps what it is told.</summary>
    internal class ShownPanel : FunctionalPanel
    {
        /// <summary>
        /// COLORS starts out null. The tests cast it to Color[] only after the tab has set it.
        /// </summary>
        public ShownPanel() { SetPropertyValue("COLORS", null); }
    }

    /// <summary>A shown panel that counts its layouts built and not yet destroyed.</summary>
    internal class LaidOutPanel : ShownPanel
    {
        /// <summary>
        /// BuildLayout adds one and DestroyLayout subtracts one, each after the base call, so the
        /// value is the number of layouts still standing.
        /// </summary>
        public int Layouts;
        public override void BuildLayout(string context) { base.BuildLayout(context); Layouts++; }
        public override void DestroyLayout() { base.DestroyLayout(); Layouts--; }
    }

    /// <summary>Hands each panel id one panel, as the screen host does.</summary>
    internal class Panels : FunctionalPanel.IGUITool
    {
        /// <summary>
        /// The key is the panel id the tab requested, for example "MotorPanel" or "SettingsPanel".
        /// </summary>
        public readonly Dictionary<string, FunctionalPanel> Made = new Dictionary<string, FunctionalPanel>();
        private readonly System.Func<FunctionalPanel> make;
        public Panels(System.Func<FunctionalPanel> make) { this.make = make; }
        /// <summary>
        /// A panel is made only on the first request for an id. Later requests return the same
        /// instance, which is why Assert.Same can compare it with CurrentSelectedPanel.
        /// </summary>
        public IPanelContainer GetPanel(string id) { if (!Made.ContainsKey(id)) Made[id] = make(); return Made[id]; }
        /// <summary>
        /// Requests for referenced panels and visibility changes are accepted here and have no
        /// effect.
        /// </summary>
        public void GetReferencedPanel(string uiOwner, ReferencedPanelContainer container) { }
        public void ReleaseReferencedPanel(string uiOwner, ReferencedPanelContainer container) { }
        public void ChangePanelVisibility(string panelId, bool visible) { }
        /// <summary>Disposes the panels it made, as the host does when it unloads its screens.</summary>
        public void Unload() { foreach (FunctionalPanel panel in Made.Values) panel.Dispose(); }
    }
}
