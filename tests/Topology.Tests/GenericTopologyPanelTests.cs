/*
 * Drives GenericTopologyPanel on the UI thread over the Topology model of a kernel started on
 * data\TopoTest. Answer stands in for the business side of the panel's presenter: the send handler
 * keeps the requests, and the wait handler turns each one into a reply, recording the action ids
 * it is asked to perform. A test hands the panel the kernel, the parameters manager and the
 * answered presenter, and only then builds the layout. It unloads the panel before disposing it
 * and releases the kernel last.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using ArchitectureLayer;
using CommonDomain.Tests;
using CommonTools.IO;
using ExtGUILibrary.Tests;
using GenericTopology;
using GUIDeviceLibrary.TopologyPanel;
using GUIDeviceLibrary.TopologyPanel.TopologyControl;
using GUILibrary.Controls.WindowsForms;
using KernelInterfaces.Techno;
using ParametersManager.Architecture;
using UIMessagesLibrary.UISpecificMessages;
using Xunit;

namespace Topology.Tests
{
    /// <summary>
    /// The topology dialogs over the "Topology" model of a parameters manager, handed to them as the
    /// system device hands it ("TOPOLOGY_PM"); their presenter's requests are answered as the
    /// business side answers them.
    /// </summary>
    public class GenericTopologyPanelTests
    {
        /// <summary>
        /// The same TechnoLayer is passed as both techno-layer arguments. Its Events become the
        /// failure message when the kernel does not start.
        /// </summary>
        internal static Kernel StartKernel()
        {
            var kernel = new Kernel();
            var technoLayer = new TechnoLayer();
            var filesManager = new FilesManager("Topology.Tests");
            Assert.True(kernel.Initialize(technoLayer, technoLayer, filesManager, "Tag", Path.Combine(filesManager.BinFolderAbsolutePath, "data\\TopoTest\\kernel.config")), string.Join("\n", technoLayer.Events));
            return kernel;
        }

        internal static IParametersManagerPort TopologyPM(Kernel kernel)
        {
            // The Topology model is looked up by element id: the domain id followed by
            // "#MainModule#PM".
            return kernel.ElementsProvider.GetElement<ParametersManagerBrick>(kernel.DomainId + "#MainModule#PM").parameterManagerPort;
        }

        /// <summary>Answers the topology presenter: in the FDT frame or not, in the mode given, and records the actions asked.</summary>
        internal static void Answer(TopologyHMIPresenter presenter, bool creation, List<string> actions, bool ps3fdt = false)
        {
            // Shared by the two handlers: the send handler sets it and the wait handler reads it.
            // A wait that came before any send would find it null.
            UiRequestMessage[] pending = null;
            // The requests are only kept, and the returned task is already complete. Nothing is
            // answered until the presenter waits.
            presenter.sendUIRequestHandler += (sender, requests, callback) => { pending = requests; return Task.FromResult(0); };
            // ToArray runs the Select at once, so actions are recorded while the presenter waits,
            // in the order of its requests.
            presenter.waitUIResponseHandler += (sender, result) => pending.Select(request =>
            {
                if (request is PerformActionRqst action)
                {
                    actions.Add(action.ActionId);
                    return (UiResponseMessage)new PerformActionRsp(action.PanelId) { ActionId = action.ActionId, Success = true };
                }
                // Any request that is not an action is cast as an info request; a request of
                // another type would throw InvalidCastException here.
                var info = (GetInfoRqst)request;
                // Only CreationModeActivated and IsPS3FDT get their flags; every other info is
                // false. For example, IsPS3FDT with ps3fdt left at false is false.
                return new GetInfoRsp(info.PanelId) { InfoId = info.InfoId, Value = info.InfoId == "CreationModeActivated" ? creation : info.InfoId == "IsPS3FDT" && ps3fdt };
            }).ToArray();
        }

        /// <summary>
        /// Depth first, each control comes before its own children; the parent itself is not
        /// included.
        /// </summary>
        internal static IEnumerable<Control> All(Control parent)
        {
            return parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));
        }

        [Fact]
        public void ATopologyEditAppliesTheChosenValuesToTheTemporaryConfiguration()
        {
            Kernel kernel = StartKernel();
            try
            {
                IParametersManagerPort pm = TopologyPM(kernel);
                var actions = new List<string>();
                UiThread.Run(() =>
                {
                    using (var panel = new GenericTopologyPanel())
                    {
                        panel.SetKernel(kernel);
                        panel.SetPropertyValue("TOPOLOGY_PM", pm);
                        // The presenter is answered before BuildLayout, so the requests the layout
                        // sends already have replies. Passing creation as false is what makes the
                        // mode Modification.
                        Answer((TopologyHMIPresenter)panel.CreateHMIPresenter("EditTopologyDialog"), false, actions);
                        panel.BuildLayout("");
                        try
                        {
                            Assert.Equal(TopologyEditionMode.Modification, panel.EditionMode);
                            var combos = All(panel).OfType<PSComboBoxAdv>().ToList();
                            // The combos are told apart by an item each one offers, not by name or
                            // position.
                            PSComboBoxAdv module = combos.Single(c => c.Items.Contains("LUFC00"));
                            PSComboBoxAdv baseCombo = combos.Single(c => c.Items.Contains("LUB32"));
                            Assert.Equal("LUB12", baseCombo.SelectedItem);

                            baseCombo.SelectedItem = "LUB32";
                            module.SelectedItem = "LUFC00";
                            // A selection reaches the System_Temp configuration at once, before
                            // any apply.
                            Assert.Equal("LUB32", pm.GetAttribute("MDL#Topology|CFG#System_Temp|PRM#Base|ATB#System_Base").AsString());
                            Assert.Equal("LUFC00", pm.GetAttribute("MDL#Topology|CFG#System_Temp|CFG#Slot1_Temp|PRM#Module|ATB#Slot1_Module").AsString());

                            panel.ApplyTopology(null);
                            // Applying sends exactly one action, ApplyTopology, and nothing else.
                            Assert.Equal(new[] { "ApplyTopology" }, actions);
                        }
                        finally
                        {
                            // Unload runs before the using block disposes the panel, even when an
                            // assertion fails.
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
        /// In the FDT frame's wizard, the button-pressed property holds the name of the wizard button last pressed; a
        /// layout built again after it still takes the wizard as in use, whose buttons stand for the dialog's own.
        /// </summary>
        [Fact]
        public void ALayoutBuiltAgainAfterAWizardButtonWasPressedLeavesTheActionsToTheWizard()
        {
            Kernel kernel = StartKernel();
            try
            {
                IParametersManagerPort pm = TopologyPM(kernel);
                UiThread.Run(() =>
                {
                    using (var form = new Form())
                    using (var panel = new GenericTopologyPanel())
                    {
                        panel.SetKernel(kernel);
                        panel.SetPropertyValue("TOPOLOGY_PM", pm);
                        Answer((TopologyHMIPresenter)panel.CreateHMIPresenter("CreateTopologyDialog"), true, new List<string>(), true);
                        // A child control reports Visible as false while its form is hidden, so
                        // the form is shown to make the Visible check below mean something.
                        form.Controls.Add(panel);
                        form.Show();
                        // Set before BuildLayout, so the new layout is built with a wizard button
                        // already pressed, here in creation mode inside the FDT frame.
                        panel.SetPresenterProperty("ButtonPressed", "OK");
                        panel.BuildLayout("");
                        try
                        {
                            Assert.Equal(TopologyEditionMode.Creation, panel.EditionMode);
                            Assert.False(panel.panelTopologyActions.Visible);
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
