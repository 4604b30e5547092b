/*
 * Runs the print manager's module inside a real kernel started from the PrintTest configuration,
 * and checks what it prints and shows. Each test registers the device's printable data model
 * through the port and switches contexts there. It then reads the result through the
 * "GetDocumentation" internal service, through asynchronous services or through the dialog the GUI
 * manager describes. The test class itself is the data provider the model is registered with, and
 * it is also the launcher that asynchronous services report back to. The nested techno layer
 * records every event and external service the kernel sends out. Every test ends with
 * PrepareToRelease on the kernel.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using ArchitectureLayer;
using ArchitectureLayer.Services;
using CommonTools.IO;
using ExtGUILibrary.Tests;
using GUILibraryInterfaces.DialogBox;
using GUIManager.Architecture;
using KernelInterfaces.Techno;
using RENLAVO.FM.Architecture;
using SYSATIX.PrintManager.Architecture;
using SYSATIX.PrintManager.Services;
using SYSATIX.PrintManager.Tools;
using UIMessagesLibrary.UISpecificMessages;
using Xunit;

namespace PrintManager.Tests
{
    /// <summary>
    /// Starts the architecture of data\PrintTest: the GUI manager, the functions manager's module and
    /// the print manager's module. A device model is registered through the port "PrintManager" as
    /// the device bricks do, and the data to print is asked of the service "GetDocumentation" as the
    /// technological kernel does. Like a device brick, the test provides the data and titles.
    /// </summary>
    public class PrintManagerTests : IDataToPrintProvider, IAsynchronousServiceLauncher
    {
        /// <summary>
        /// Passed twice to Initialize, once as techno layer and once as remote information
        /// provider; its Events list is what failure messages and the modal window test read.
        /// </summary>
        private readonly TechnoLayer technoLayer = new TechnoLayer();
        private readonly Kernel kernel = new Kernel();
        /// <summary>
        /// Found by its full element id, which is the domain id joined by '#' to the module and
        /// element names of the configuration.
        /// </summary>
        private readonly PrintManagerBrick brick;
        private readonly IPrintManagerPort port;
        /// <summary>
        /// Builds the XML for each printable data kind; only "Parameters" is registered, in the
        /// constructor.
        /// </summary>
        private readonly DataToPrintProvider provider = new DataToPrintProvider();
        /// <summary>
        /// Set by the asynchronous service callback and reset before each start, so that a wait
        /// cannot be satisfied by an earlier run.
        /// </summary>
        private readonly ManualResetEventSlim serviceFinished = new ManualResetEventSlim();
        /// <summary>
        /// Written by the callback before the event is set, so it is complete once the wait
        /// returns.
        /// </summary>
        private object[] serviceResult;

        public PrintManagerTests()
        {
            FilesManager filesManager = new FilesManager("PrintManager.Tests");
            string kernelConfig = Path.Combine(filesManager.BinFolderAbsolutePath, "data\\PrintTest\\kernel.config");
            // If initialization fails, the recorded techno events become the assertion message so
            // the cause shows up in the test output.
            Assert.True(kernel.Initialize(technoLayer, technoLayer, filesManager, "Tag", kernelConfig), string.Join("\n", technoLayer.Events));
            brick = kernel.ElementsProvider.GetElement<PrintManagerBrick>(kernel.DomainId + "#PrintManagerModule#PrintManagerModule.CD.PrintManager");
            port = brick.printManagerPort;
            // For example, source "Settings" with the filter group "Motor" gives <Parameters
            // source="Settings" group="Motor" />, which is the text the first test expects;
            // without a group filter the attribute is left empty.
            provider.RegisterProvider("Parameters", (title, source, representation, filters) => "<Parameters source=\"" + source + "\" group=\"" + (filters.ContainsKey("group") ? filters["group"] : "") + "\" />");
        }

        private string DataPath(string relativePath)
        {
            // Turns a path relative to the kernel's data folder into an absolute one; every model,
            // hierarchy and function file in the tests is loaded through it.
            return kernel.GetFullAbsoluteDataPath(null, relativePath);
        }

        public string GetDataToPrint(IDictionary<string, PrintableData> dataIds)
        {
            // The print manager calls back here, and the call is handed to the registered
            // builders, one piece for each selected data id.
            return provider.GetDataToPrint(dataIds);
        }

        public string GetDataToPrintTitle(string titleId)
        {
            // Titles are returned as their ids unchanged, so no lookup table is needed.
            return titleId;
        }

        private void RegisterDeviceModel()
        {
            // This test object is passed as the provider, so the data of this model is built by
            // GetDataToPrint above.
            port.RegisterPrintableDataModelFromBuffer("PrintManagerModule", "Device", this, DataPath("data\\PrintTest\\Device.Print.xml"), "Device");
        }

        private string GetDocumentation()
        {
            // Asks for the documentation the way the kernel does, with empty arguments; the answer
            // is a GetDatasToPrintRet document.
            return kernel.GetServiceProvider().ExecuteInternalService("GetDocumentation", string.Empty);
        }

        private object[] RunAsynchronousService(string serviceId)
        {
            // The reset has to come before Start, because the service may finish and set the event
            // before Wait is reached.
            serviceFinished.Reset();
            // The test object is passed as the launcher, so the service reports its end through
            // NotifyAsynchronousServiceExecutionFinished.
            Assert.True(kernel.ServicesManager.Start(serviceId, this));
            // Waits at most ten seconds; a service that never reports back fails the test rather
            // than hanging it. Only one service can be waited on at a time, because the event and
            // the result are shared.
            Assert.True(serviceFinished.Wait(10000));
            return serviceResult;
        }

        void IAsynchronousServiceLauncher.NotifyAsynchronousServiceExecutionFinished(string serviceId, IServiceOwner owner, object[] result)
        {
            // The result is stored before the event is set, so the waiting thread never reads a
            // stale array.
            serviceResult = result;
            serviceFinished.Set();
        }

        /// <summary>
        /// As the frame does before it shows the dialog: registers its view and asks for its
        /// functional properties.
        /// </summary>
        private Dictionary<string, object> DialogProperties(out RegisterViewRsp view)
        {
            IAKUIMessaging messaging = brick.guiManagerPort.GetBusinessUiMessaging();
            // The begin and end calls are paired right away, which makes the send synchronous; the
            // single request gives a single response at index 0.
            view = (RegisterViewRsp)messaging.EndSendMessages(messaging.BeginSendMessages(new[] { new RegisterViewRqst("PrintManagerScreen", -1) }, null, null))[0];
            // The same messaging object also carries the no-communication messages that return the
            // functional properties.
            INoComUIMessaging noComMessaging = (INoComUIMessaging)messaging;
            return ((GetListFunctionnalPropertiesRsp)noComMessaging.EndSendNoComMessages(noComMessaging.BeginSendNoComMessages(new[] { new GetListFunctionnalPropertiesRqst("PrintManagerScreen") }))[0]).FunctionalPropertiesDico;
        }

        [Fact]
        public void DataToPrintOfTheActiveContextHoldsItsSelectedDataThenTheStyle()
        {
            // The model has to be registered before its context can be activated.
            RegisterDeviceModel();
            port.ActivateContext("Device");

            string documentation = GetDocumentation();

            // The data selected in the active context comes first (Settings with group Motor) and
            // the style sheet follows it; Faults is in the model but not selected, so it must not
            // appear.
            Assert.StartsWith("<GetDatasToPrintRet><DataToPrint><Parameters source=\"Settings\" group=\"Motor\" /></DataToPrint><DataToPrint><xsl:stylesheet", documentation);
            Assert.DoesNotContain("Faults", documentation);

            // Going back leaves only the default context, whose documentation starts straight with
            // the style sheet.
            port.RestorePreviousContext();
            Assert.StartsWith("<GetDatasToPrintRet><DataToPrint><xsl:stylesheet", GetDocumentation());
            kernel.PrepareToRelease();
        }

        [Fact]
        public void ContextMadeAfterTheHierarchyTakesItAndTellsWhetherItHasPrintableData()
        {
            // The hierarchy is set before the model is registered and before the context is made,
            // so the context built afterwards is placed under it.
            port.SetPrintableDataHierarchy(DataPath("data\\PrintTest\\Hierarchy.Print.xml"));
            RegisterDeviceModel();
            // The model alone does not count as printable data; the answer turns true only once
            // its context is active.
            Assert.Equal("<HasPrintableDatasRet hasPrintableDatas=\"False\"/>", RunAsynchronousService("HasPrintableDataAsynchronousService")[0]);

            port.ActivateContext("Device");

            Assert.Equal("<HasPrintableDatasRet hasPrintableDatas=\"True\"/>", RunAsynchronousService("HasPrintableDataAsynchronousService")[0]);
            RegisterViewRsp view;
            // The context manager is one of the functional properties the dialog would be given,
            // under its own type name as key.
            PrintableDataSetContextManager contexts = (PrintableDataSetContextManager)DialogProperties(out view)["PrintableDataSetContextManager"];
            // Assert.Single both checks the count and returns the element: the hierarchy's System
            // set is the only root, and Device is its only child.
            PrintableDataSet system = Assert.Single(contexts.ActivatedContext.RootPrintableDataSetList);
            Assert.Equal("System", system.Id);
            Assert.Equal("Device", Assert.Single(system.RootPrintableDataElement.Childs).Id);
            Assert.Contains("<DataToPrint><Parameters source=\"Settings\"", GetDocumentation());
            kernel.PrepareToRelease();
        }

        [Fact]
        public void DisabledModelLeavesTheDocumentationAlsoWhenRegisteredAgain()
        {
            RegisterDeviceModel();
            port.ActivateContext("Device");
            // The restriction properties are added after activation and drop the Parameters data
            // from the documentation.
            port.AddPrintableDataPropertiesFromFile(DataPath("data\\PrintTest\\Restriction.Print.xml"));
            Assert.DoesNotContain("<Parameters", GetDocumentation());

            // The properties outlive the model: once it is unregistered and registered again,
            // Parameters is still left out.
            port.UnregisterPrintableDataModel("Device");
            RegisterDeviceModel();

            Assert.DoesNotContain("<Parameters", GetDocumentation());
            kernel.PrepareToRelease();
        }

        [Fact]
        public void SelectPrintableDataAsksTheFrameToShowTheDialogOfItsFunction()
        {
            IFunctionsProvider functions = kernel.ElementsProvider.GetElement<FunctionsManagerBrick>(kernel.DomainId + "#FunctionModule#FunctionModule.DD.UserFunctions").functionsProvider;
            // The functions model of the print manager's module is loaded into the functions
            // manager, and the SelectPrintableData service is looked up there.
            functions.LoadFunctionsModelBuffer("PrintFunctions", "PrintManagerModule", DataPath("data\\PrintTest\\Print.Functions.PM.xml"), null);

            RunAsynchronousService("SelectPrintableData");

            // The service leaves through the external OpenScreenInModalWindow service, which the
            // techno layer records and answers with success.
            Assert.Contains(technoLayer.Events, e => e.StartsWith("OpenScreenInModalWindow <OpenScreenInModalWindowArgs"));
            kernel.PrepareToRelease();
        }

        [Fact]
        public void ModelFileNotValidAgainstItsSchemaIsNotRegistered()
        {
            // Unlike RegisterDeviceModel, this loads from a file, and this file does not match the
            // schema, so nothing is registered and activating its context adds no data.
            port.RegisterPrintableDataModelFromFile("Device", this, DataPath("data\\PrintTest\\Invalid.Print.xml"), "Device");
            port.ActivateContext("Device");

            Assert.DoesNotContain("<Parameters", GetDocumentation());
            kernel.PrepareToRelease();
        }

        [Fact]
        public void UnknownContextLeavesTheActiveOneAndTheDefaultOneIsNeverRestoredAway()
        {
            RegisterDeviceModel();
            port.ActivateContext("Device");
            // An unknown context id is ignored, and Device stays active.
            port.ActivateContext("Unknown");
            Assert.Contains("<Parameters source=\"Settings\"", GetDocumentation());

            // The first restore goes back to the default context; the second finds nothing before
            // it and leaves the default one in place.
            port.RestorePreviousContext();
            port.RestorePreviousContext();

            Assert.StartsWith("<GetDatasToPrintRet><DataToPrint><xsl:stylesheet", GetDocumentation());
            kernel.PrepareToRelease();
        }

        /// <summary>
        /// The frame's way to a dialog: it registers the view, takes its functional properties from
        /// the GUI manager and creates the panel that the views file names.
        /// </summary>
        [Fact]
        public void DialogShowsTheActiveContextAndItsChecksFollowTheSelectionBothWays()
        {
            RegisterDeviceModel();
            port.ActivateContext("Device");
            RegisterViewRsp view;
            Dictionary<string, object> properties = DialogProperties(out view);
            // Only a view flagged as a dialog box is created as a PSDialogBoxStandard below.
            Assert.True(view.IsDialogBox);

            // All of the WinForms work, including the documentation reads done while the screen is
            // alive, runs inside UiThread.Run.
            UiThread.Run(() =>
            {
                // The view gives the assembly's path relative to the bin folder and the panel's
                // full type name, and the panel type is loaded from that assembly by name.
                Type screenType = Assembly.LoadFrom(kernel.GetFullAbsoluteBinPath(view.AssemblyPath)).GetType(view.PanelFullNameType);
                PSDialogBoxStandard screen = (PSDialogBoxStandard)Activator.CreateInstance(screenType);
                // Every functional property is set before BuildLayout, because the layout is built
                // from them, and the tree among others.
                foreach (KeyValuePair<string, object> property in properties)
                {
                    screen.SetPropertyValue(property.Key, property.Value);
                }
                screen.BuildLayout(string.Empty);
                TreeView tree = (TreeView)screen.Controls.Find("PrintableDatasTreeView", true)[0];
                // The tree's layout is fixed: the device is the root, Settings is its first child,
                // and Faults is the first child of its second child.
                TreeNode device = tree.Nodes[0];
                TreeNode settings = device.Nodes[0];
                TreeNode faults = device.Nodes[1].Nodes[0];
                Assert.Equal(new[] { "Device", "Settings", "Faults" }, new[] { device.Text, settings.Text, faults.Text });
                // The checks copy the active context's selection, in which Settings is selected
                // and Faults is not.
                Assert.True(device.Checked && settings.Checked && !faults.Checked);

                // Checking Faults as a user would adds it to the selection, so a Parameters entry
                // with source Faults appears.
                CheckByUser(tree, faults, true);
                Assert.Contains("<Parameters source=\"Faults\"", GetDocumentation());

                // Unchecking the parent clears both children and empties the selection.
                CheckByUser(tree, device, false);
                Assert.False(settings.Checked || faults.Checked);
                Assert.DoesNotContain("<Parameters", GetDocumentation());
                screen.DestroyLayout();
                // DestroyLayout clears the tree before the screen is disposed.
                Assert.Empty(tree.Nodes);
                screen.Dispose();
            });
            kernel.PrepareToRelease();
        }

        /// <summary>
        /// A click on a check box: the node changes, then the tree tells of it as done by the mouse.
        /// </summary>
        private static void CheckByUser(TreeView tree, TreeNode node, bool isChecked)
        {
            // Setting Checked alone changes the node, but it does not report the change as a mouse
            // action.
            node.Checked = isChecked;
            // OnAfterCheck is protected, so it is called through reflection with
            // TreeViewAction.ByMouse; the tree's AfterCheck handlers then see the change as a real
            // click.
            typeof(TreeView).GetMethod("OnAfterCheck", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(tree, new object[] { new TreeViewEventArgs(node, TreeViewAction.ByMouse) });
        }

        /// <summary>
        /// Techno layer that keeps the events and external services the kernel sends it.
        /// </summary>
        private class TechnoLayer : ITechnoLayer, IRemoteInformationProvider
        {
            /// <summary>
            /// Each entry is the id, a space, and the arguments, so tests can match a service by
            /// its leading text.
            /// </summary>
            public readonly List<string> Events = new List<string>();

            /// <summary>
            /// Stands for the frame: a dialog shown in a modal window is closed with OK.
            /// </summary>
            public string ExecuteExternalService(string serviceId, string serviceArguments)
            {
                Events.Add(serviceId + " " + serviceArguments);
                // Every other external service gets null.
                return serviceId == "OpenScreenInModalWindow" ? "<OpenScreenInModalWindowRet success=\"true\" />" : null;
            }
            public void OnEvent(string eventId, string eventArguments) { Events.Add(eventId + " " + eventArguments); }
            /// <summary>
            /// The DTM id is a fixed value; the remote information members below return nothing and
            /// accept no subscription.
            /// </summary>
            public string GetDtmID() { return "Dtm"; }
            public string GetRemoteInformation(string domainId, string infoId) { return null; }
            public string GetRemoteInformationList(string domainId) { return null; }
            public void NotifyInformationChanged(string infoId, string newValue) { }
            public void NotifyInformationListChanged(string newValue) { }
            public bool SubscribeToRemoteInformationChange(string domainId, string infoId) { return false; }
            public bool UnsubscribeToRemoteInformationChange(string domainId, string infoId) { return false; }
        }
    }
}
