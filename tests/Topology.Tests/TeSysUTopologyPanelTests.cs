/*
 * Drives the TeSysU topology dialog over a kernel started from the TeSysUTopo configuration, whose
 * system device has a topology model and an extra data model holding the environment. WithPanel
 * starts the kernel and builds the panel on the UI thread with the topology model and a presenter
 * answered by GenericTopologyPanelTests.Answer. It then runs the test body, unloads the panel and
 * releases the kernel even when the body fails. The tests check that combo choices land in the
 * _Temp configurations, that ApplyTopology sends the apply action, and that a connected state in
 * the environment disables the combos.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ArchitectureLayer;
using CommonDomain.Tests;
using CommonTools.IO;
using ExtGUILibrary.Tests;
using GUIDeviceLibrary.TopologyPanel;
using GUILibrary.Controls.WindowsForms;
using ParametersManager.Architecture;
using Xunit;

namespace Topology.Tests
{
    /// <summary>
    /// The TeSysU topology dialog over the TeSysU system device's topology and environment models.
    /// </summary>
    public class TeSysUTopologyPanelTests
    {
        /// <summary>
        /// The prefix for topology attribute paths; the configuration name and the rest of the path
        /// are appended to it.
        /// </summary>
        private const string Topology = "MDL#Topology|CFG#";

        /// <summary>A TeSysU domain with the system device's module and its two parameters managers.</summary>
        internal static Kernel StartTeSysU()
        {
            var kernel = new Kernel();
            var technoLayer = new TechnoLayer();
            var filesManager = new FilesManager("Topology.Tests");
            Assert.True(kernel.Initialize(technoLayer, technoLayer, filesManager, "Tag", Path.Combine(filesManager.BinFolderAbsolutePath, "data\\TeSysUTopo\\kernel.config")), string.Join("\n", technoLayer.Events));
            return kernel;
        }

        /// <summary>
        /// The body receives the kernel, the topology model, the panel and the list of actions the
        /// presenter sent.
        /// </summary>
        private static void WithPanel(System.Action<Kernel, IParametersManagerPort, TeSysUTopologyPanel.TeSysUTopologyPanel, List<string>> test)
        {
            Kernel kernel = StartTeSysU();
            try
            {
                // The same model is handed to the panel as TOPOLOGY_PM below, so choices made
                // through the panel show up in it.
                IParametersManagerPort pm = kernel.ElementsProvider.GetElement<ParametersManagerBrick>("TeSysU#SystemDeviceModule#SystemDeviceModule.CD.ParameterModel").parameterManagerPort;
                var actions = new List<string>();
                UiThread.Run(() =>
                {
                    using (var panel = new TeSysUTopologyPanel.TeSysUTopologyPanel())
                    {
                        panel.SetKernel(kernel);
                        panel.SetPropertyValue("TOPOLOGY_PM", pm);
                        GenericTopologyPanelTests.Answer((TopologyHMIPresenter)panel.CreateHMIPresenter("EditTopologyDialog"), false, actions);
                        // BuildLayout comes last, after the kernel, the model and the answered
                        // presenter are in place.
                        panel.BuildLayout("");
                        try
                        {
                            test(kernel, pm, panel, actions);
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

        /// <summary>
        /// Finds a control by name in the whole tree and fails if it is missing or duplicated.
        /// </summary>
        private static PSComboBoxAdv Combo(Control panel, string name)
        {
            return (PSComboBoxAdv)panel.Controls.Find(name, true).Single();
        }

        [Fact]
        public void ATopologyEditKeepsTheAllowedCombinationsAndApplies()
        {
            WithPanel((kernel, pm, panel, actions) =>
            {
                // The dialog opens on the topology being edited.
                Assert.Equal("LUB12", Combo(panel, "cmbBaseReference").SelectedItem);
                Assert.Equal("LULC031", Combo(panel, "cmbModuleReference").SelectedItem);
                // The module combo mirrors MODULE_Temp, the configuration being edited.
                Assert.Equal("LULC031", pm.GetAttribute(Topology + "MODULE_Temp|PRM#MODULE_Identification|ATB#MODULE_CommercialReference").AsString());

                // A 32 A base allows the larger control units; the control unit starts again at the first one.
                Combo(panel, "cmbBaseReference").SelectedItem = "LUB32";
                Assert.Contains("LUCM32BL", Combo(panel, "cmbControUnitlReference").Items.Cast<object>());
                // The control unit is chosen after the base, since the base change resets it to
                // the first one in its new list.
                Combo(panel, "cmbControUnitlReference").SelectedItem = "LUCM32BL";
                Combo(panel, "cmbModuleReference").SelectedItem = "LULC08";

                // Each choice is already written to its own _Temp configuration: base, control
                // unit and module.
                Assert.Equal("LUB32", pm.GetAttribute(Topology + "BASE_Temp|PRM#BASE_Identification|ATB#BASE_CommercialReference").AsString());
                Assert.Equal("LUCM32BL", pm.GetAttribute(Topology + "CONTROLUNIT_Temp|PRM#CONTROLUNIT_Identification|ATB#CONTROLUNIT_CommercialReference").AsString());
                Assert.Equal("LULC08", pm.GetAttribute(Topology + "MODULE_Temp|PRM#MODULE_Identification|ATB#MODULE_CommercialReference").AsString());

                panel.ApplyTopology(null);
                // The apply reaches the presenter as one ApplyTopology action.
                Assert.Equal(new[] { "ApplyTopology" }, actions);
            });
        }

        [Fact]
        public void TheTopologyIsLockedWhileTheDeviceIsConnected()
        {
            WithPanel((kernel, pm, panel, actions) =>
            {
                // The combos start enabled while the device is disconnected.
                Assert.True(Combo(panel, "cmbBaseReference").Enabled);
                IParametersManagerPort environment = kernel.ElementsProvider.GetElement<ParametersManagerBrick>("TeSysU#SystemDeviceModule#SystemDeviceModule.CD.ExtraData.ParameterModel").parameterManagerPort;
                // A ConnexionStatus of 1 in the environment model counts as connected; the value
                // is passed as a uint.
                environment.GetAttribute("MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#ConnexionStatus|ATB#value").ChangeFrom(this, 1u);
                // The panel reacts to the change without any call and disables both the base and
                // module choices.
                Assert.False(Combo(panel, "cmbBaseReference").Enabled);
                Assert.False(Combo(panel, "cmbModuleReference").Enabled);
            });
        }
    }
}
