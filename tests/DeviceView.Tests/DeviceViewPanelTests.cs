/*
 * Starts a kernel through DeviceViewKernel and puts a panel in each section the view names. The
 * view is then driven through the topology panel's LastSelectedButton, the function module's
 * attributes and a presenter property. After each step the test checks which sections are visible
 * and the heights of the main table's rows. Built records each section whose layout gets built, so
 * the test can count them.
 */
using System.Linq;
using System.Windows.Forms;
using ArchitectureLayer;
using DeviceView;
using ExtGUILibrary.Tests;
using GUILibraryInterfaces.BaseClassContainer;
using GUILibraryInterfaces.FunctionalPanel;
using ParametersManager.Architecture;
using Xunit;

namespace DeviceView.Tests
{
    /// <summary>
    /// The device screen shows its five sections once the topology dialog is confirmed, lays them
    /// out in the rows its layout gives, and shows or hides the command panel and the
    /// identification and status areas as it is told.
    /// </summary>
    public class DeviceViewPanelTests
    {
        /// <summary>
        /// The path ends at "ATB#" so that "checked" or "hidden" can be appended to it.
        /// </summary>
        private const string CommandPanelDisplay = "MDL#SystemFunctions|CFG#SystemFunctions|CFG#SystemDeviceFunctions|CFG#CommandPanelDisplay|PRM#Status|ATB#";
        private readonly Kernel kernel = DeviceViewKernel.Start();

        private static ReferencedPanelContainer Section(Control view, string name)
        {
            return (ReferencedPanelContainer)view.Controls.Find(name, true).Single();
        }

        [Fact]
        public void SectionsShowAfterTheTopologyIsConfirmedAndFollowTheirSettings()
        {
            // The function module's parameters manager, whose attributes switch the command panel
            // below.
            IParametersManagerPort functions = kernel.ElementsProvider.GetElement<ParametersManagerBrick>(kernel.DomainId + "#FunctionModule#FunctionModule.CD.ParameterModel").parameterManagerPort;
            UiThread.Run(() =>
            {
                var form = new Form { Size = new System.Drawing.Size(1100, 700) };
                var view = new DeviceViewPanel();
                form.Controls.Add(view);
                view.SetKernel(kernel);
                view.ApplyProperty("KERNEL", kernel);
                // The screen host puts a panel in each section, as the views file names them.
                var built = new System.Collections.Generic.List<FunctionalPanel>();
                // The identification section gets a real IdentificationPanel rather than a Built,
                // so only the other four sections are counted.
                Section(view, "identificationPanelContainer").Controls.Add(new IdentificationPanel());
                foreach (string name in new[] { "toolbarsPanelContainer", "tabsPanelContainer", "commandPanelContainer", "statusBarPanelContainer" })
                {
                    var section = new Built(built);
                    Section(view, name).Controls.Add(section);
                }
                var topology = new FunctionalPanel();
                Section(view, "topologyPanelContainer").Controls.Add(topology);
                form.Show();
                var table = (TableLayoutPanel)view.Controls.Find("mainTableLayoutPanel", false).Single();
                // Before the topology is confirmed, the table is hidden and no section has been
                // built.
                Assert.False(table.Visible);
                Assert.Empty(built);

                // Choosing OK and then hiding the topology panel shows the table and builds the
                // four counted sections.
                topology.SetPropertyValue("LastSelectedButton", "OK");
                topology.Visible = false;
                Assert.True(table.Visible);
                Assert.Equal(4, built.Count);
                // Row 0, identification, is 100 high while shown, and row 2 is sized by percent.
                Assert.Equal(100f, table.RowStyles[0].Height);
                Assert.Equal(SizeType.Percent, table.RowStyles[2].SizeType);

                // The command panel shows when its function is checked and not hidden.
                Assert.True(functions.GetAttribute(CommandPanelDisplay + "checked").ChangeFromString(this, "true"));
                Assert.True(Section(view, "commandPanelContainer").Visible);
                Assert.Equal(110f, table.RowStyles[3].Height);
                Assert.True(functions.GetAttribute(CommandPanelDisplay + "hidden").ChangeFromString(this, "true"));
                Assert.False(Section(view, "commandPanelContainer").Visible);
                Assert.Equal(0f, table.RowStyles[3].Height);

                // The ShowArea XML hides identification, which takes row 0 to 0, and keeps the
                // status bar shown.
                view.OnPresenterPropertyChanged("ShowArea", "<ShowArea><Identification value=\"false\" /><Status value=\"true\" /></ShowArea>");
                Assert.False(Section(view, "identificationPanelContainer").Visible);
                Assert.Equal(0f, table.RowStyles[0].Height);
                Assert.True(Section(view, "statusBarPanelContainer").Visible);

                // The layout is torn down before the form is disposed.
                view.DestroyLayout();
                form.Dispose();
            });
            // The kernel is released after the UI work ends.
            kernel.PrepareToRelease();
        }

        /// <summary>A section panel that tells when it is built.</summary>
        private class Built : FunctionalPanel
        {
            private readonly System.Collections.Generic.List<FunctionalPanel> built;
            public Built(System.Collections.Generic.List<FunctionalPanel> built) { this.built = built; }
            /// <summary>
            /// Records itself, then builds as the base panel does.
            /// </summary>
            public override void BuildLayout(string context) { built.Add(this); base.BuildLayout(context); }
        }
    }
}
