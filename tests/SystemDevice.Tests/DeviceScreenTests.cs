/*
 * The test class stands in for the program's frame: AKLoaderTL calls it back for log messages and
 * external services. It answers modal-window requests itself and sends every other service to a
 * fake device. OnDeviceScreen starts the architecture on the UI thread, loads a generic device
 * into slot 1 through the system device's topology, and finds a function id by name in the
 * GetFunctions XML. It then opens that function's screen through an HMI manager and runs a check;
 * OnDeviceViewTab builds on it for the device view's tabs. A test sets answerDialog before
 * triggering a dialog, and every run stops the architecture before releasing its HMI manager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using AKLoaderTechnoLayer;
using ArchitectureLayer;
using ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping;
using ExtGUILibrary.Tests;
using KernelInterfaces.Architecture;
using RENLAVO.ParametersList.Panel;
using RENLAVO.SysDev.Architecture;
using KernelInterfaces.Techno;
using Syncfusion.Windows.Forms.Grid.Grouping;
using ScopeGUI;
using ScopeGUI.Architecture;
using ScopeGUI.Architecture.ScopeModel;
using ScopeGUI.IView;
using ScopePanel;
using DeviceView.TabsPanel.MonitoringPanel.SubPanels;
using ExtGUILibrary.Panels;
using Xunit;

namespace SystemDevice.Tests
{
    /// <summary>
    /// The generic device's function opens its screen as the frame's Launch HMI does: the HMI manager over the
    /// "GetUIMessenger" messenger, for the function id of the system device's function list.
    /// </summary>
    [Collection("Frame")]
    public class DeviceScreenTests : AKLoaderTL.IDemoFrame
    {
        /// <summary>The frame's place for a screen.</summary>
        private class Container : IScreenContainer
        {
            public void OnReadyToRelease() { }

            /// <summary>
            /// Always agrees, so releasing a screen never waits on the container.
            /// </summary>
            public bool RequestToReleaseScreen() { return true; }
        }

        /// <summary>
        /// Path of the device's Speed parameter: appending |ATB#Value gives its value attribute,
        /// and grid rows are matched to it by RowId.
        /// </summary>
        private const string Speed = "MDL#DeviceParameters|CFG#Settings|PRM#Speed";
        /// <summary>
        /// Log lines from the architecture, joined into failure messages; every write to it takes
        /// its lock.
        /// </summary>
        private readonly List<string> messages = new List<string>();
        /// <summary>
        /// One loader serves the whole instance; the save test starts it a second time after
        /// StopArchi.
        /// </summary>
        private readonly AKLoaderTL akLoaderTL = new AKLoaderTL();

        /// <summary>
        /// Each line is the group, a space, then the message.
        /// </summary>
        public void LogMessage(string messageGroup, string message) { lock (messages) messages.Add(messageGroup + " " + message); }

        /// <summary>The device behind the host's communication channel ("ComRequest").</summary>
        private readonly ProtocolsManager.Tests.FakeDevice device = new ProtocolsManager.Tests.FakeDevice();

        /// <summary>The user's part in a dialog box that the frame opens (true: closed by OK).</summary>
        private Func<Control, bool> answerDialog;
        /// <summary>
        /// Set from GetUIMessenger once the architecture is up; ExecuteExternalService builds each
        /// dialog's HMI manager over it.
        /// </summary>
        private IAKUIMessaging messenger;

        /// <summary>
        /// The frame opens a dialog box's screen as the program's frame does (its own HMI manager over the messenger,
        /// for the function id asked); the user answers it; the channel takes the rest to the device.
        /// </summary>
        public string ExecuteExternalService(string serviceId, string arguments)
        {
            // Every service except OpenScreenInModalWindow goes to the fake device, which stands
            // behind the communication channel.
            if (serviceId != "OpenScreenInModalWindow") return device.ExecuteExternalService(serviceId, arguments);
            var hmi = new HMIManager.Manager.HMIManager(messenger);
            // The function id is the run of digits in functionId="..." of the arguments; without a
            // match the request carries an empty id.
            IScreen screen = hmi.RetreiveUseOfScreen("<FDTFunctionCall xmlns:fc=\"x-schema:DTMFunctionsSchema.xml\" fc:functionId=\"" + System.Text.RegularExpressions.Regex.Match(arguments, "functionId=\"(\\d+)\"").Groups[1].Value + "\"/>");
            screen.Display(new Container(), "");
            // answerDialog drives the dialog's controls and returns true for OK; a test must set
            // it before anything opens a dialog.
            bool ok = answerDialog((Control)screen);
            // Each dialog gets its own HMI manager, which is dropped before the reply is returned.
            hmi.Release();
            // bool's ToString gives True or False, so the reply reads success="True" or
            // success="False".
            return "<OpenScreenInModalWindowRet success=\"" + ok + "\"/>";
        }

        private DeviceBrick Device()
        {
            // Single throws unless exactly one device brick has id DEV#Slot1, which holds only
            // after the topology has been applied.
            return Kernel.Instance.ElementsProvider.GetElements<DeviceBrick>().Single(d => d.DeviceId == "DEV#Slot1");
        }

        /// <summary>
        /// Starts the program's architecture, puts the generic device in slot 1 and opens the screen of its function
        /// of that name as Launch HMI does; then checks it and releases all.
        /// </summary>
        private void OnDeviceScreen(string functionName, Action<IScreen, string> check, int timeoutSeconds = System.Threading.Timeout.Infinite)
        {
            // The GUI manager appends a panel's assembly to the bin folder, which ends with a separator in the
            // program but not in the test host.
            var setup = (AppDomainSetup)typeof(AppDomain).GetProperty("SetupInformationNoCopy", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(AppDomain.CurrentDomain);
            // Any trailing '/' is trimmed before one is appended, so the base ends in exactly one.
            setup.ApplicationBase = AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/') + "/";
            // All the architecture's work runs inside UiThread.Run, which waits for the given
            // timeout, infinite by default.
            UiThread.Run(() =>
            {
                // A null project starts without saved data; the save test passes the string Save
                // returned instead.
                Assert.True(akLoaderTL.StartArchi(this, AppDomain.CurrentDomain.BaseDirectory, null), string.Join("\n", messages));
                // Element 1 of the service's result is the messenger; it is kept in a field for
                // dialogs opened later.
                messenger = (IAKUIMessaging)akLoaderTL.ExecuteInternalService("GetUIMessenger")[1];
                var hmi = new HMIManager.Manager.HMIManager(messenger);
                try
                {
                    SystemDeviceBrick system = Kernel.Instance.ElementsProvider.GetElements<SystemDeviceBrick>()[0];
                    // The slot-1 module is set in the temporary topology, then
                    // PrepareForEditTopology and ApplyTopology load it as DEV#Slot1.
                    system.ParametersManager.GetAttribute("MDL#Topology|CFG#System_Temp|CFG#Slot1_Temp|ATB#DeviceModuleToLoad").ChangeFromString(this, "{data\\GenericDevice}");
                    system.PrepareForEditTopology(true);
                    system.ApplyTopology(true);
                    string functions = akLoaderTL.ExecuteInternalService("GetFunctions", "<GetFunctionsArgs operationPhase=\"online\"/>");
                    // The pattern needs name, hasGUI="true" and functionId in this order; a
                    // missing function leaves the id empty, and the null check below prints the
                    // list and the log.
                    string functionId = System.Text.RegularExpressions.Regex.Match(functions, "<Function name=\"" + functionName + "\" hasGUI=\"true\" functionId=\"(\\d+)\"").Groups[1].Value;

                    IScreen screen = hmi.RetreiveUseOfScreen("<FDTFunctionCall xmlns:fc=\"x-schema:DTMFunctionsSchema.xml\" fc:functionId=\"" + functionId + "\"/>");
                    Assert.True(screen != null, functions + "\n" + string.Join("\n", messages));
                    check(screen, functions);
                }
                finally
                {
                    // The architecture goes first: its release reaches the command panel's commands through the
                    // messenger while the screen stands; their finalizers would call the UI thread once it is gone.
                    akLoaderTL.StopArchi();
                    // Released only after StopArchi, so the architecture's release still finds the
                    // screen.
                    hmi.Release();
                }
            }, timeoutSeconds);
        }

        [Fact]
        public void TheFaultFunctionOpensTheFaultTreeWhoseNodeShowsTheFaultParameters()
        {
            OnDeviceScreen("DeviceFault", (screen, functions) =>
            {
                // The screen holds a single FaultPanel; it is created and displayed before its
                // tree is used, so its panels exist.
                var fault = Assert.IsType<RENLAVO.Fault.Panel.FaultPanel>(Assert.Single(((Control)screen).Controls));
                fault.CreateControl();
                screen.Display(new Container(), "");
                var tree = fault.TreeViewList.Single();
                // Selecting the first node shows that node's panel, whose grid psGrid1 lists its
                // parameters.
                tree.SelectedNode = tree.Nodes[0];
                var grid = (ExtPSGridGrouping)((Control)fault.CurrentSelectedPanel).Controls.Find("psGrid1", true).Single();
                Assert.Equal(new[] { "Fault" }, grid.Table.FilteredRecords.Select(r => r.GetValue("ExtPSGridGrouping_Name") as string));
                // Releasing must succeed; the container always agrees to it.
                Assert.True(screen.Releasing());
            });
        }

        [Fact]
        public void TheDeviceFunctionOpensItsParametersWhoseGridEditsThemAndSaveDataHoldsTheEdit()
        {
            // Holds the project Save returns while the architecture runs, so the second start can
            // load it.
            string project = null;
            OnDeviceScreen("DeviceParameters", (screen, functions) =>
            {
                var list = Assert.IsType<ParametersListPanel>(Assert.Single(((Control)screen).Controls));
                list.CreateControl();
                screen.Display(new Container(), "");
                var tree = list.TreeViewList.Single();
                tree.SelectedNode = tree.Nodes[0];
                var grid = (ExtPSGridGrouping)((Control)list.CurrentSelectedPanel).Controls.Find("psGrid1", true).Single();
                Assert.Equal(new[] { "Speed", "Acceleration" }, grid.Table.FilteredRecords.Select(r => r.GetValue("ExtPSGridGrouping_Name") as string));
                // Grid values come as strings: 1500 and 30 are Speed and Acceleration before the
                // edit.
                Assert.Equal(new[] { "1500", "30" }, grid.Table.FilteredRecords.Select(r => r.GetValue("Value") as string));

                GridTableControl table = grid.TableControl;
                // The search starts at row 1; the column 2 cell whose RowId is the Speed path
                // gives the row, and First throws if none has it.
                int row = Enumerable.Range(1, table.Model.RowCount - 1).First(r => grid.GetCell(table.Model[r, 2].TableCellIdentity)?.RowId == Speed);
                Assert.True(table.CurrentCell.MoveTo(row, 2));
                // BeginEdit, setting the renderer's text and EndEdit act as typing into the cell;
                // the device's model must hold 2000 right after EndEdit.
                table.CurrentCell.BeginEdit();
                table.CurrentCell.Renderer.ControlText = "2000";
                table.CurrentCell.EndEdit();
                Assert.Equal("2000", Device().ParametersManager.GetAttribute(Speed + "|ATB#Value").AsString());
                // Saved while the edited architecture still runs, before the screen is released
                // and the architecture stopped.
                project = akLoaderTL.Save();
                Assert.True(screen.Releasing());
            });

            // The second start loads that project; the finally block stops it even when the assert
            // fails.
            Assert.True(akLoaderTL.StartArchi(this, AppDomain.CurrentDomain.BaseDirectory, project), string.Join("\n", messages));
            try
            {
                // 2000 after the restart comes only from the saved project.
                Assert.Equal("2000", Device().ParametersManager.GetAttribute(Speed + "|ATB#Value").AsString());
            }
            finally
            {
                akLoaderTL.StopArchi();
            }
        }
        [Fact]
        public void TheDeviceScopeFunctionOpensTheScopeScreen()
        {
            OnDeviceScreen("Scope", (screen, functions) =>
            {
                var panel = Assert.IsType<ScopePanelContainer>(Assert.Single(((Control)screen).Controls));
                // A non-null ScopeController shows that the panel was given its controller.
                Assert.NotNull(panel.GetPropertyValue("ScopeController"));

                // The scope reads the device's capabilities from its model: its current can be a channel.
                ScopeGUIBrick scope = Kernel.Instance.ElementsProvider.GetElements<ScopeGUIBrick>()[0];
                // Single: the scope sees exactly one device model, the one in slot 1.
                IDeviceModel device = scope.ServicesManager.GetService<IDeviceParameterService>().RootDeviceModel.DeviceModels.Single();
                panel.CreateControl();
                screen.Display(new Container(), "");
                // The fast scope's channel whose path ends in Current; Single throws if there is
                // none or more than one.
                ChannelParameterInfo current = device.FastScopeSettings.Channels.ChannelParameters.OfType<ChannelParameterInfo>().Single(p => p.Path.EndsWith("Current"));
                // AddParameter returns true once the parameter is taken as a channel.
                Assert.True(panel.GetWidget<IChannelView>(WidgetType.Channel).Presenter.AddParameter(current));

                // The scope's menu functions are served by its function services: the fast scope's id answers its service.
                string fastId = System.Text.RegularExpressions.Regex.Match(functions, "<Function name=\"ScopeFastService\"[^>]* functionId=\"(\\d+)\"").Groups[1].Value;
                // GetServiceId maps the function id back to its service, and the reply must name
                // ScopeFastService.
                Assert.Contains("ScopeFastService", akLoaderTL.ExecuteInternalService("GetServiceId", "<GetServiceIdArgs functionId=\"" + fastId + "\"/>"));
                Assert.True(screen.Releasing());
            });
        }

        [Fact]
        public void TheChannelDialogAddsTheParametersChosenInItsTreeAsTheScopesChannels()
        {
            OnDeviceScreen("Scope", (screen, functions) =>
            {
                var panel = (ScopePanelContainer)((Control)screen).Controls[0];
                ScopeGUIBrick scope = Kernel.Instance.ElementsProvider.GetElements<ScopeGUIBrick>()[0];
                panel.CreateControl();
                screen.Display(new Container(), "");
                scope.Controller.SelectSlowScope();
                foreach (string parameter in new[] { "Current", "Speed" })
                {
                    // Set anew for each parameter before AddItem opens the dialog, so the lambda
                    // picks that pass's name.
                    answerDialog = dialog =>
                    {
                        var tree = (Syncfusion.Windows.Forms.Tools.TreeViewAdv)dialog.Controls.Find("tVParameter", true).Single();
                        // Nodes flattens the whole tree; tags that are not ChannelParameterInfo
                        // give null and never match.
                        tree.SelectedNode = Nodes(tree.Nodes).Single(n => (n.Tag as ChannelParameterInfo)?.Path.EndsWith(parameter) == true);
                        ((Button)dialog.Controls.Find("btnAddOrSelect", true).Single()).PerformClick();
                        return true;
                    };
                    ((ScopePanel.Widgets.Channels.ChannelWidget)panel.GetWidget<IChannelView>(WidgetType.Channel)).AddItem();
                }
                // Channels without a ChannelParamInfo are left out; the two added appear in order,
                // Current before Speed.
                Assert.Equal(new[] { "MDL#DeviceParameters|CFG#Monitoring|PRM#Current", Speed },
                             scope.ScopeConfiguration.ActiveScope.Channels.Where(c => c.ChannelParamInfo != null).Select(c => c.ParameterPath));
                Assert.True(screen.Releasing());
            });
        }

        private static IEnumerable<Syncfusion.Windows.Forms.Tools.TreeNodeAdv> Nodes(Syncfusion.Windows.Forms.Tools.TreeNodeAdvCollection nodes)
        {
            // Depth-first with each node before its children: A with child B and sibling C gives
            // A, B, C.
            return nodes.Cast<Syncfusion.Windows.Forms.Tools.TreeNodeAdv>().SelectMany(n => new[] { n }.Concat(Nodes(n.Nodes)));
        }

        /// <summary>
        /// Receives the notice that an asynchronous service has finished and ignores it.
        /// </summary>
        private class Launcher : ArchitectureLayer.Services.IAsynchronousServiceLauncher
        {
            public void NotifyAsynchronousServiceExecutionFinished(string serviceId, ArchitectureLayer.Services.IServiceOwner owner, object[] result) { }
        }

        private static void WaitFor(Func<bool> done)
        {
            // Pumps the message queue every 20 ms until done holds or 20 seconds pass; it returns
            // in both cases, so callers assert afterwards.
            for (DateTime end = DateTime.Now.AddSeconds(20); !done() && DateTime.Now < end; System.Threading.Thread.Sleep(20)) Application.DoEvents();
        }

        [Fact]
        public void AStartedSlowCaptureDrawsTheValuesReadFromTheDeviceOverItsProtocol()
        {
            OnDeviceScreen("Scope", (screen, functions) =>
            {
                var panel = (ScopePanelContainer)((Control)screen).Controls[0];
                ScopeGUIBrick scope = Kernel.Instance.ElementsProvider.GetElements<ScopeGUIBrick>()[0];
                SystemDeviceBrick system = Kernel.Instance.ElementsProvider.GetElements<SystemDeviceBrick>()[0];
                panel.CreateControl();
                screen.Display(new Container(), "");
                scope.Controller.SelectSlowScope();
                IDeviceModel model = scope.ServicesManager.GetService<IDeviceParameterService>().RootDeviceModel.DeviceModels.Single();
                ChannelParameterInfo current = model.SlowScopeSettings.Channels.ChannelParameters.OfType<ChannelParameterInfo>().Single(p => p.Path.EndsWith("Current"));
                Assert.True(panel.GetWidget<IChannelView>(WidgetType.Channel).Presenter.AddParameter(current));

                // The device's services of the working protocol, the scope's loop as the connect starts it.
                Assert.True(Device().ProtocolsManager.SetWorkingPhysicalProtocol("59629a40-285f-11db-a98b-0800200c9a66"));
                // Connection info for that protocol with address 5; the device's services are then
                // rebuilt for the working protocol just set.
                Device().ProtocolsManager.SetUserConnectionInfo("<MBAddress protocolId=\"59629a40-285f-11db-a98b-0800200c9a66\" address=\"5\" />");
                Assert.True(Device().UpdateDeviceServices(Device().ProtocolsManager.GetWorkingPhysicalProtocol()));
                // Starts ScopeSynchroService asynchronously; the finally block stops it and waits
                // for it to end.
                Assert.True(system.ExecuteAsynchronousDeviceService("ScopeSynchroService", new Launcher(), 2));
                try
                {
                    // The fake device's register 5 holds 42 before the capture starts, so the
                    // first point must read 42.
                    device.Registers[5] = 42;
                    panel.TraceWidget.Presenter.PrepareStartDataAcquisition();
                    WaitFor(() => scope.ScopeConfiguration.Acquisition.Run);
                    panel.TraceWidget.Presenter.ForceTrigger();
                    TraceData trace = scope.ScopeConfiguration.TraceDataList.Single(t => t.ParameterPath == current.Path);
                    // At least two points are awaited before the register changes to 57, which a
                    // later point must then show.
                    WaitFor(() => trace.Data.Count() >= 2);
                    device.Registers[5] = 57;
                    WaitFor(() => trace.Data.Any(p => p.Value == 57));
                    Assert.Equal(42d, trace.Data.First().Value);
                    Assert.Contains(57d, trace.Data.Select(p => p.Value));
                    Assert.True(panel.TraceWidget.ScopeControl.GetChannelAndTraceByTraceId(out var graphTrace, out var channel, trace.Id));
                    // The chart series of that trace must hold 57 too, so the value reached the
                    // drawing and not just the trace data.
                    Assert.Contains(57d, graphTrace.Series.Points.Cast<Syncfusion.Windows.Forms.Chart.ChartPoint>().Select(p => p.YValues[0]));

                    panel.TraceWidget.Presenter.StopDataAcquisition();
                    // Stopping is asynchronous, so Run is polled until it clears.
                    WaitFor(() => !scope.ScopeConfiguration.Acquisition.Run);
                    Assert.False(scope.ScopeConfiguration.Acquisition.Run);
                }
                finally
                {
                    // Set once the service has stopped; WaitOne(0) polls it while WaitFor keeps
                    // pumping messages, for at most 20 seconds.
                    var stopped = new System.Threading.ManualResetEvent(false);
                    system.StopAsynchronousDeviceService("ScopeSynchroService", stopped);
                    WaitFor(() => stopped.WaitOne(0));
                }
                Assert.True(screen.Releasing());
            });
        }

        private static IEnumerable<Control> All(Control control)
        {
            // All descendants depth-first, without the control itself.
            return control.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));
        }

        private static T Find<T>(Control parent, string name) where T : Control
        {
            // First throws if no descendant of that name has type T.
            return parent.Controls.Find(name, true).OfType<T>().First();
        }

        /// <summary>
        /// Opens the device view as Launch HMI does, in a shown window: the topology dialog comes first, its OK
        /// shows the sections; then checks the tab of that title, selected, and releases all.
        /// </summary>
        private void OnDeviceViewTab(string tabTitle, Action<Control, TreeViewScreenPanel> check, int timeoutSeconds = System.Threading.Timeout.Infinite)
        {
            OnDeviceScreen("DeviceView", (screen, functions) =>
            {
                // A shown form gives the device view real window handles and a size of 1100 by
                // 800.
                var form = new Form { Size = new System.Drawing.Size(1100, 800) };
                form.Controls.Add((Control)screen);
                form.Show();
                screen.Display(new Container(), "");
                try
                {
                    var view = Assert.IsType<DeviceView.DeviceViewPanel>(Assert.Single(((Control)screen).Controls));
                    var table = Find<TableLayoutPanel>(view, "mainTableLayoutPanel");
                    // The sections stay hidden while the topology dialog shows, until its OK is
                    // clicked.
                    Assert.False(table.Visible);
                    Assert.IsType<GenericTopology.GenericTopologyPanel>(Find<Control>(view, "topologyPanelContainer").Controls[0]);
                    Find<Button>(view, "psButtonOK").PerformClick();
                    Assert.True(table.Visible);
                    // The sections' panels come as the GUI manager hands them in, the tabs among them.
                    WaitFor(() => view.Controls.Find("tabControl", true).Length > 0);

                    var tabs = Find<TabControl>(view, "tabControl");
                    TabPage page = tabs.TabPages.Cast<TabPage>().Single(p => p.Text == tabTitle);
                    tabs.SelectedTab = page;
                    // The tabs panel loads a page's panel once the selection's message is handled.
                    Application.DoEvents();
                    // A page counts as loaded once its host control has a child; that child is the
                    // tab's panel.
                    WaitFor(() => page.Controls.Count > 0 && page.Controls[0].Controls.Count > 0);
                    // Null for a panel that is not a TreeViewScreenPanel, such as the control
                    // panel's, and check then receives null.
                    var tab = page.Controls[0].Controls[0] as TreeViewScreenPanel;
                    var tree = tab?.TreeViewList.Single();
                    if (tree != null) tree.SelectedNode = tree.Nodes[0];
                    check(view, tab);
                }
                finally
                {
                    // Released in finally, then the form is disposed, so a failed check still
                    // frees the screen.
                    Assert.True(screen.Releasing());
                    form.Dispose();
                }
            }, timeoutSeconds);
        }

        [Fact]
        public void TheDeviceViewShowsItsSectionsOnceTheTopologyIsConfirmedAndTheDevicesTabs()
        {
            OnDeviceViewTab("Faults", (view, fault) =>
            {
                // Each section container holds exactly one panel of the expected type.
                Assert.IsType<DeviceView.IdentificationPanel>(Assert.Single(Find<Control>(view, "identificationPanelContainer").Controls));
                Assert.IsType<DeviceView.CommandPanel.Panels.Stie.CommandPanelStie>(Assert.Single(Find<Control>(view, "commandPanelContainer").Controls));
                Assert.IsType<DeviceViewSynchronizationStatusPanel.SynchronizationStatusPanel>(Assert.Single(Find<Control>(view, "statusBarPanelContainer").Controls));
                var titles = Find<TabControl>(view, "tabControl").TabPages.Cast<TabPage>().Select(p => p.Text).ToList();
                // The Simulator tab is filtered out, so the check holds with or without it; the
                // others must appear in this order.
                Assert.Equal(new[] { "Control panel", "Monitoring", "Parameters list", "Faults", "Diagnostics" }, titles.Where(t => t != "Simulator"));

                Assert.IsType<CustomPanel.CustomFaultPanel>(fault);
                var grid = (ExtPSGridGrouping)((Control)fault.CurrentSelectedPanel).Controls.Find("psGrid1", true).Single();
                Assert.Equal(new[] { "Fault" }, grid.Table.FilteredRecords.Select(r => r.GetValue("ExtPSGridGrouping_Name") as string));
            });
        }

        [Fact]
        public void ACommandOfTheDeviceViewsCommandPanelWritesItsCommandAttribute()
        {
            OnDeviceViewTab("Faults", (view, fault) =>
            {
                const string commands = "MDL#DeviceParameters|CFG#Commands|PRM#";
                Control panel = Find<Control>(view, "commandPanelContainer").Controls[0];
                // The system function that shows the command panel is checked, as its menu item does; the device makes it active.
                Device().FunctionManager.ChangeFunctionState("SystemFunctions", "CommandPanelDisplay", "Status.checked", "True");
                // Setting Active on the device shows the command panel's commands.
                Assert.True(Device().ParametersManager.GetAttribute(commands + "CommandPanel|ATB#Active").ChangeFromString(this, "true"));
                // The reset command comes last in the panel.
                Control command = ((TableLayoutPanel)panel.Controls[0]).Controls.Cast<Control>().Last();
                // The one shaded button in the last command is clicked as a user would.
                All(command).OfType<DeviceView.CommandPanel.Commands.Generic.Controls.RectangularShadedButton>().Single().PerformClick();
                // The click writes both attributes: Command becomes True and Request becomes 1.
                Assert.Equal("True", Device().ParametersManager.GetAttribute(commands + "Reset|ATB#Command").AsString());
                Assert.Equal("1", Device().ParametersManager.GetAttribute(commands + "Reset|ATB#Request").AsString());
            });
        }

        /// <summary>
        /// The command panel shown by the host's function, whose service runs on its own thread, is activated by
        /// its activation command through the danger screen (its panel's windows on a thread without a message
        /// loop waited for ever in Invoke: hence the timeout).
        /// </summary>
        [Fact]
        public void TheCommandPanelShownByItsFunctionIsActivatedByItsCommandThroughTheDangerScreen()
        {
            OnDeviceViewTab("Faults", (view, fault) =>
            {
                const string commands = "MDL#DeviceParameters|CFG#Commands|PRM#";
                Control panel = Find<Control>(view, "commandPanelContainer");
                // The host's function CommandPanelDisplay, which its service runs on its own thread.
                string functions = akLoaderTL.ExecuteInternalService("GetFunctions", "<GetFunctionsArgs operationPhase=\"online\"/>");
                string id = System.Text.RegularExpressions.Regex.Match(functions, "<Function name=\"CommandPanelDisplay\"[^>]* functionId=\"(\\d+)\"").Groups[1].Value;
                // The reply says started="true" once the function has begun; the panel shows
                // later, so its visibility is awaited.
                Assert.Contains("started=\"true\"", akLoaderTL.ExecuteInternalService("InvokeFunctionRequest", "<InvokeFunctionRequestArgs functionId=\"" + id + "\" operationPhase=\"online\"/>"));
                WaitFor(() => panel.Visible);
                // The activation command comes first, the fault reset last.
                var activate = All(panel).OfType<DeviceView.CommandPanel.Commands.Generic.Commutator.GraphicalInterface.CommutatorCommandGraphicalInterface>().First();
                // The first commutator is the activation command: its title and two state buttons
                // carry these texts.
                Assert.Equal(new[] { "Command panel", "Active", "Inactive" }, new[] { "titleLabel", "firstStateButton", "secondStateButton" }.Select(n => Find<Control>(activate, n).Text));
                string text = null;
                // The user answers the danger screen with Escape (Cancel), then Enter (OK).
                foreach (Keys key in new[] { Keys.Escape, Keys.Return })
                {
                    // The reply is always OK; the key pressed on the command bar decides how the
                    // danger screen closes.
                    answerDialog = dialog =>
                    {
                        text = Find<Label>(dialog, "warningTextRichTextBox").Text;
                        var bar = All(dialog).OfType<GUILibraryInterfaces.DialogBox.CommandBar>().Single();
                        bar.OnKeyDown(bar, new KeyEventArgs(key));
                        return true;
                    };
                    // Clicking Active opens the danger screen through ExecuteExternalService.
                    Find<Button>(activate, "firstStateButton").PerformClick();
                    // Escape leaves Active at False, and Return turns it True.
                    Assert.Equal(key == Keys.Return ? "True" : "False", Device().ParametersManager.GetAttribute(commands + "CommandPanel|ATB#Active").AsString());
                }
                // The text kept is the warning from the last dialog.
                Assert.StartsWith("Activating the command panel", text);
                var reset = All(panel).OfType<DeviceView.CommandPanel.Commands.Generic.Controls.RectangularShadedButton>().Last();
                // The last shaded button is the fault reset.
                Assert.Equal("Reset", reset.Text);
                reset.PerformClick();
                Assert.Equal("True", Device().ParametersManager.GetAttribute(commands + "Reset|ATB#Command").AsString());
            }, 30);
        }

        [Fact]
        public void TheParametersListTabFindsAParameterAndItsGridEditsIt()
        {
            OnDeviceViewTab("Parameters list", (view, list) =>
            {
                var grid = (ExtPSGridGrouping)((Control)list.CurrentSelectedPanel).Controls.Find("psGrid1", true).Single();
                Assert.Equal(new[] { "Speed", "Acceleration" }, grid.Table.FilteredRecords.Select(r => r.GetValue("ExtPSGridGrouping_Name") as string));
                var search = Find<SearchPanel>(list, "searchPanel");
                Find<TextBox>(search, "textBoxExtSearch").Text = "Acceleration time";
                search.Search(search, null);
                // LAST_SEARCH_SUCCESSFULL on the selected panel reports whether the search for
                // "Acceleration time" found a parameter.
                Assert.Equal(true, ((GUILibraryInterfaces.FunctionalPanel.FunctionalPanel)list.CurrentSelectedPanel).GetPropertyValue("LAST_SEARCH_SUCCESSFULL"));

                GridTableControl table = grid.TableControl;
                // The Speed row is found by RowId and edited as in the function screen's test.
                int row = Enumerable.Range(1, table.Model.RowCount - 1).First(r => grid.GetCell(table.Model[r, 2].TableCellIdentity)?.RowId == Speed);
                Assert.True(table.CurrentCell.MoveTo(row, 2));
                table.CurrentCell.BeginEdit();
                table.CurrentCell.Renderer.ControlText = "2000";
                table.CurrentCell.EndEdit();
                Assert.Equal("2000", Device().ParametersManager.GetAttribute(Speed + "|ATB#Value").AsString());
            });
        }

        [Fact]
        public void TheMonitoringTabPlacesAWidgetThatShowsTheCurrent()
        {
            OnDeviceViewTab("Monitoring", (view, monitoring) =>
            {
                var board = Assert.IsType<MonitoringDynamicPanel>(monitoring.CurrentSelectedPanel);
                // OnMouseClick is protected, so it is invoked by reflection with a left click at
                // (20, 30); the board then holds exactly one widget.
                typeof(Control).GetMethod("OnMouseClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                    .Invoke(board, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 20, 30, 0) });
                var child = board.Controls.OfType<MonitoringDynamicPanelChild>().Single();
                // The caption reads the parameter name, then the text after the > sign.
                Assert.Equal("Current > Motor current", child.CaptionTitle);
                var gauge = child.Controls[0].Controls.OfType<GUILibrary.Controls.Monitoring.PSLinearGauge>().Single();
                Assert.True(Device().ParametersManager.GetAttribute("MDL#DeviceParameters|CFG#Monitoring|PRM#Current|ATB#Value").ChangeFromString(this, "12"));
                // Writing 12 to Current's value reaches the gauge as the double 12.0.
                Assert.Equal(12.0, gauge.GetPropertyValue("PSValue"));
            });
        }

        [Fact]
        public void TheControlPanelsZoneFollowsTheFaultStateOfTheEnvironment()
        {
            OnDeviceViewTab("Control panel", (view, none) =>
            {
                const string states = "MDL#Environment|CFG#ATVCommandState|PRM#";
                var zone = All(view).OfType<DeviceView.ControlPanel.ATVZones.ATVFaultZone>().Single();
                Label text = Find<Label>(zone, "textLabel");
                // The system device's ExtraDataParametersManager holds the Environment model whose
                // states the zone shows.
                var environment = Kernel.Instance.ElementsProvider.GetElements<SystemDeviceBrick>()[0].ExtraDataParametersManager;
                Assert.True(environment.GetAttribute(states + "State_FaultLabel|ATB#command.label").ChangeFromString(this, "Overcurrent"));
                Assert.True(environment.GetAttribute(states + "State_CurrentFaultLabel|ATB#command.label").ChangeFromString(this, "Motor"));
                // The control panel's service polls the states and the zone shows them on its next step.
                WaitFor(() => text.Text == "Overcurrent : Motor");
                // WaitFor returns after 20 seconds even without a match, so this assert reports
                // the text actually shown.
                Assert.Equal("Overcurrent : Motor", text.Text);
                // Its text lies in the zone, under its title.
                Assert.True(zone.ClientRectangle.Contains(zone.RectangleToClient(text.RectangleToScreen(text.ClientRectangle))));
            });
        }
    }
}
