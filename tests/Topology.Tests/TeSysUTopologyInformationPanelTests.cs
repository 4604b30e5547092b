/*
 * Checks the TeSysU topology information tab against two parameters managers of a kernel started
 * by StartTeSysU: the topology model and the extra data model. After SetKernel the panel fills its
 * structure grid and current range label from the loaded topology. It is expected to refresh them
 * on its own when the topology changes afterwards. Panel work runs on the UI thread, and the panel
 * is unloaded before the kernel is released.
 */
using System.Linq;
using System.Windows.Forms;
using ArchitectureLayer;
using ExtGUILibrary.Tests;
using ParametersManager.Architecture;
using Xunit;

namespace Topology.Tests
{
    public class TeSysUTopologyInformationPanelTests
    {
        [Fact]
        public void TheInformationTabShowsTheLoadedTopologyAndFollowsAnUpload()
        {
            Kernel kernel = TeSysUTopologyPanelTests.StartTeSysU();
            try
            {
                // Both models are looked up by their element ids in the TeSysU system device
                // module.
                IParametersManagerPort topology = kernel.ElementsProvider.GetElement<ParametersManagerBrick>("TeSysU#SystemDeviceModule#SystemDeviceModule.CD.ParameterModel").parameterManagerPort;
                IParametersManagerPort extraData = kernel.ElementsProvider.GetElement<ParametersManagerBrick>("TeSysU#SystemDeviceModule#SystemDeviceModule.CD.ExtraData.ParameterModel").parameterManagerPort;
                UiThread.Run(() =>
                {
                    using (var panel = new TeSysUTopologyInformationPanel.TeSysUTopologyInformationPanel())
                    {
                        panel.SetKernel(kernel);
                        try
                        {
                            // Controls are found by name anywhere in the panel; Single fails if a
                            // name is missing or appears twice.
                            var grid = (DataGridView)panel.Controls.Find("dataGridViewStructure", true).Single();
                            Label currentRange = (Label)panel.Controls.Find("labelCurrentrangeValue", true).Single();
                            // Row 1 holds the base and row 3 the control unit; column 1 holds the
                            // reference and column 2 the version.
                            Assert.Equal("LUB12", grid.Rows[1].Cells[1].Value);
                            Assert.Equal("LUCMX6BL", grid.Rows[3].Cells[1].Value);
                            Assert.Equal("V3.3", grid.Rows[3].Cells[2].Value);
                            Assert.Equal("0.15A - 0.6A", currentRange.Text);
                            // The extra data model holds the logo path for the loaded module and
                            // control unit.
                            Assert.Equal("Bitmaps\\TeSysU\\LUCM+LULC031.png", extraData.GetAttribute("MDL#LocalizableDatas|CFG#DeviceView.TabsPanel.TopologyPanel|ATB#topologyTabPage.DeviceLogo.bitmapPath").AsString());

                            // An upload brings another control unit into the loaded topology.
                            topology.GetAttribute("MDL#Topology|CFG#CONTROLUNIT_Current|PRM#CONTROLUNIT_Identification|ATB#CONTROLUNIT_CommercialReference").ChangeFrom(this, "LUCM12BL");
                            // The grid row and the range label follow the new reference with no
                            // refresh call; the range text keeps its two spaces before the dash.
                            Assert.Equal("LUCM12BL", grid.Rows[3].Cells[1].Value);
                            Assert.Equal("3.0A  - 12.0A", currentRange.Text);
                        }
                        finally
                        {
                            panel.Unload();
                        }
                    }
                });
            }
            finally
            {
                kernel.PrepareToRelease();
            }
        }
    }
}
