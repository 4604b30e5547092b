/*
 * These tests start a kernel from a configuration under data\SimTest and build the simulator's
 * functional panel the way a frame does. The constructor starts the kernel and keeps the GUI
 * manager port, so each test body begins with a running architecture. Tests that need another
 * configuration release that kernel first and start a second one. Panel work runs inside
 * UiThread.Run, which both builds and disposes the WinForms controls. The checks cover the model
 * tree the panel lists, what Unload and kernel release remove, and that the architecture still
 * starts and stops without a functions manager or a GUI manager.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ArchitectureLayer;
using CommonTools.IO;
using ExtGUILibrary.Tests;
using GUILibraryInterfaces.FunctionalPanel;
using GUIManager.Architecture;
using KernelInterfaces.Techno;
using ParametersManager.Architecture;
using UIMessagesLibrary.UISpecificMessages;
using CommonDomain.Tests;
using Xunit;

// The tests start kernels, and one kernel runs at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Simulator.Tests
{
    /// <summary>
    /// Starts the architecture of data\SimTest: a parameters manager with the example and environment
    /// models, the GUI manager, the functions manager's module and the simulator brick.
    /// </summary>
    public class SimulatorTests
    {
        /// <summary>
        /// The simulator panel's id in the GUI manager, used to register the view, to read its
        /// functional properties and to look up its panel data.
        /// </summary>
        private const string PanelId = "DeviceView.TabsPanel.SimulatorPanel";

        private readonly TechnoLayer technoLayer = new TechnoLayer();
        private readonly Kernel kernel = new Kernel();
        private readonly FilesManager filesManager = new FilesManager("Simulator.Tests");
        /// <summary>
        /// Read from the started kernel in the constructor, so it is available to every test.
        /// </summary>
        private readonly IGUIManagerPort guiPort;

        /// <summary>
        /// xUnit uses this constructor for each test, starting the default SimTest architecture.
        /// </summary>
        public SimulatorTests() : this("data\\SimTest\\kernel.config")
        {
        }

        /// <summary>
        /// The kernel must be initialized before the GUI manager brick can be fetched from its
        /// elements. The private overload lets a test build a second instance over another
        /// configuration.
        /// </summary>
        private SimulatorTests(string kernelConfig)
        {
            Start(kernelConfig);
            guiPort = kernel.ElementsProvider.GetElements<GUIManagerBrick>()[0].guiManagerPort;
        }

        private void Start(string kernelConfig)
        {
            // The config path is resolved under the bin folder. On failure, the assertion message
            // lists the techno layer's events.
            Assert.True(kernel.Initialize(technoLayer, technoLayer, filesManager, "Tag", Path.Combine(filesManager.BinFolderAbsolutePath, kernelConfig)), string.Join("\n", technoLayer.Events));
        }

        private IParametersManagerPort FunctionsPM()
        {
            // The functions manager's parameters manager is found by an element id built from the
            // kernel's DomainId and a fixed suffix.
            return kernel.ElementsProvider.GetElement<ParametersManagerBrick>(kernel.DomainId + "#FunctionModule#FunctionModule.CD.ParameterModel").parameterManagerPort;
        }

        /// <summary>
        /// Builds the panel as the frame does: the view's assembly and class from the GUI manager,
        /// then the kernel and the functional properties stored for the panel.
        /// </summary>
        private FunctionalPanel ShowPanel()
        {
            // Each request is sent as a one-element array through a Begin/End pair, and [0] takes
            // its single response. The view response names the panel's assembly and type.
            IAKUIMessaging messaging = guiPort.GetBusinessUiMessaging();
            RegisterViewRsp view = (RegisterViewRsp)messaging.EndSendMessages(messaging.BeginSendMessages(new[] { new RegisterViewRqst(PanelId, -1) }, null, null))[0];
            // The same messaging object is cast to the no-com interface to ask for the functional
            // properties stored for the panel.
            INoComUIMessaging noCom = (INoComUIMessaging)messaging;
            var properties = ((GetListFunctionnalPropertiesRsp)noCom.EndSendNoComMessages(noCom.BeginSendNoComMessages(new[] { new GetListFunctionnalPropertiesRqst(PanelId) }))[0]).FunctionalPropertiesDico;

            // The assembly path from the GUI manager is made absolute through the kernel before
            // loading.
            Type panelType = Assembly.LoadFrom(kernel.GetFullAbsoluteBinPath(view.AssemblyPath)).GetType(view.PanelFullNameType);
            var panel = (FunctionalPanel)Activator.CreateInstance(panelType);
            // The order matters: the kernel first, then every stored property, then the layout, so
            // BuildLayout sees the applied properties.
            panel.SetKernel(kernel);
            foreach (KeyValuePair<string, object> property in properties)
                panel.ApplyProperty(property.Key, property.Value);
            panel.BuildLayout(null);
            return panel;
        }

        private static List<string> ModelNodes(Control panel)
        {
            // Takes the first TreeView found in depth-first order; First throws if the panel holds
            // none.
            TreeView tree = AllControls(panel).OfType<TreeView>().First();
            // Only top-level node texts are returned, one per model.
            return tree.Nodes.Cast<TreeNode>().Select(n => n.Text).ToList();
        }

        /// <summary>
        /// Walks the control tree depth-first, yielding each child before its descendants.
        /// </summary>
        private static IEnumerable<Control> AllControls(Control parent)
        {
            foreach (Control child in parent.Controls)
            {
                yield return child;
                foreach (Control grandChild in AllControls(child))
                    yield return grandChild;
            }
        }

        [Fact]
        public void PanelShowsTheModelsOfEveryParametersManagerAndReleaseUnloadsTheDebugFunctions()
        {
            // The example models' parameters manager is found by its element id, and its PMId
            // prefixes the node texts.
            string examplePMId = kernel.ElementsProvider.GetElement<ParametersManagerBrick>(kernel.DomainId + "#MainModule#PM").parameterManagerPort.PMId;
            IParametersManagerPort functionsPM = FunctionsPM();
            // The DebugFunctions model must exist before the panel is shown, so its later absence
            // can only come from the release.
            Assert.NotNull(functionsPM.GetModel("DebugFunctions"));

            UiThread.Run(() =>
            {
                FunctionalPanel panel = ShowPanel();
                List<string> nodes = ModelNodes(panel);
                // Node texts read "<PMId> : <model name>", one node per model of every parameters
                // manager.
                Assert.Contains(examplePMId + " : Example", nodes);
                Assert.Contains(examplePMId + " : Environment", nodes);
                Assert.Contains(functionsPM.PMId + " : DebugFunctions", nodes);
                // Unload must empty the tree while the panel still exists.
                panel.Unload();
                Assert.Empty(ModelNodes(panel));
                panel.Dispose();
            });
            // The panel data stays in the GUI manager after the panel itself is unloaded and
            // disposed.
            Assert.NotNull(guiPort.GetPanelData(PanelId));

            kernel.PrepareToRelease();
            // After release, the functions parameters manager, still reachable through its port,
            // no longer holds DebugFunctions.
            Assert.Null(functionsPM.GetModel("DebugFunctions"));
        }

        /// <summary>
        /// Without a functions manager in the architecture the simulator declares no panel, and
        /// the architecture still starts and stops.
        /// </summary>
        [Fact]
        public void WithoutFunctionsManagerNoPanelIsDeclared()
        {
            // The constructor already started the default architecture, so it is released before
            // the second kernel starts.
            kernel.PrepareToRelease();
            var other = new SimulatorTests("data\\SimTest\\NoFunctions.kernel.config");
            // With no functions manager, the GUI manager holds no data for the simulator panel.
            Assert.Null(other.guiPort.GetPanelData(PanelId));
            // The second instance has its own techno layer, so only events of the NoFunctions
            // start are checked.
            Assert.DoesNotContain(other.technoLayer.Events, e => e.StartsWith("KI_ErrorOccured"));
            other.kernel.PrepareToRelease();
        }

        /// <summary>
        /// Without a GUI manager the simulator has no panel to update or remove, and the
        /// architecture still updates and stops.
        /// </summary>
        [Fact]
        public void WithoutGuiManagerTheArchitectureUpdatesAndStops()
        {
            // A bare Kernel is started here because the constructor needs a GUI manager brick at
            // index 0.
            kernel.PrepareToRelease();
            var other = new Kernel();
            Assert.True(other.Initialize(technoLayer, technoLayer, filesManager, "Tag", Path.Combine(filesManager.BinFolderAbsolutePath, "data\\SimTest\\NoGui.kernel.config")), string.Join("\n", technoLayer.Events));
            // The test passes only if the update notification and the release complete without
            // throwing.
            other.NotifyArchitectureUpdated();
            other.PrepareToRelease();
        }
    }
}
