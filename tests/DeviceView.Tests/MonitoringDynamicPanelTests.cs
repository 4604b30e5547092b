using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ArchitectureLayer;
using DeviceView.TabsPanel.MonitoringPanel.SubPanels;
using ExtGUILibrary.Tests;
using GUILibrary.Controls.Monitoring;
using ParametersManager.Architecture;
using Xunit;

namespace DeviceView.Tests
{
    /// <summary>
    /// The monitoring board places, on a click, a child for the selected parameter whose widget
    /// follows the parameter's value, and keeps the parameter in the active monitoring group
    /// while a child shows it.
    /// </summary>
    public class MonitoringDynamicPanelTests
    {
        private readonly Kernel kernel = DeviceViewKernel.Start();

        [Fact]
        public void PlacedChildShowsTheParameterValueUntilItIsClosed()
        {
            IParametersManagerPort pm = kernel.ElementsProvider.GetElement<ParametersManagerBrick>(kernel.DomainId + "#MainModule#PM").parameterManagerPort;
            // The values pass through the parameters manager's formatting service, as the system
            // device brick registers it.
            kernel.ServicesManager.RegisterSynchronousService(new ParametersManager.Services.ParametersManagerServices(kernel.ElementsProvider.GetElements<ParametersManagerBrick>()[0]));
            UiThread.Run(() =>
            {
                var board = new Board();
                // The hint shows in the form that holds the board.
                var form = new Form();
                form.Controls.Add(board);
                form.Show();
                board.SetKernel(kernel);
                board.ApplyProperty("KERNEL", kernel);
                board.ApplyProperty("DATA_SOURCE_PMPORT_MODELID", new KeyValuePair<IParametersManagerPort, string>(pm, "Monitor"));
                board.ApplyProperty("DATA_SOURCE_DATASET", "SpeedView");
                board.ApplyProperty("SHOW_DYNAMIC_PANEL", true);
                                board.Click(20, 30);

                var child = board.Controls.OfType<MonitoringDynamicPanelChild>().Single();
                Assert.Equal(new System.Drawing.Point(20, 30), child.Location);
                Assert.Equal("Speed > Motor speed", child.CaptionTitle);
                var gauge = child.Controls[0].Controls.OfType<PSLinearGauge>().Single();
                Assert.Equal(1500.0, gauge.GetPropertyValue("PSValue"));
                Assert.True(pm.GetAttribute("MDL#Monitor|CFG#Main|PRM#Speed|ATB#value").ChangeFromString(this, "1200"));
                Assert.Equal(1200.0, gauge.GetPropertyValue("PSValue"));
                Assert.NotNull(pm.GetModel("Monitor").GetGroup("ActiveMonitoringParameterList").GetParameter("Speed"));

                // A click without a new selection places nothing more.
                board.Click(100, 30);
                Assert.Single(board.Controls);

                child.Controls.Find("btnClose", true).OfType<Button>().Single().PerformClick();
                Assert.Empty(board.Controls);
                Assert.Null(pm.GetModel("Monitor").GetGroup("ActiveMonitoringParameterList").GetParameter("Speed"));
                form.Dispose();
            });
            kernel.PrepareToRelease();
        }

        private class Board : MonitoringDynamicPanel
        {
            public void Click(int x, int y)
            {
                OnMouseClick(new MouseEventArgs(MouseButtons.Left, 1, x, y, 0));
            }
        }
    }
}
