/*
 * Runs the scope screen end to end. Each test starts a kernel from a configuration file in the bin
 * folder, takes the first scope brick it loads, and builds the panel from that brick's controller.
 * The tests then drive widget presenters, the controller's save and open, trace export and import,
 * or the devices tree. Panel work runs inside UiThread.Run, while changes to the tree and the
 * capture thread run outside it. Every test ends with kernel.PrepareToRelease. Tests that build a
 * panel unload and dispose it first, so some tests also check that a released screen ignores later
 * changes. Helpers read channels, trigger conditions and capture data back out of the active scope
 * so they can be compared.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using ArchitectureLayer;
using CommonDomain.Tests;
using CommonTools.IO;
using ExtGUILibrary.Tests;
using ScopeGUI;
using ScopeGUI.Architecture;
using ScopeGUI.Architecture.ScopeModel;
using ScopeGUI.IView;
using ScopePanel;
using Xunit;

namespace Scope.Tests
{
    /// <summary>
    /// The scope screen on the scope brick of data\ScopeTest with a functions manager, built as the GUI manager builds
    /// it: kernel, the controller that the brick hands to the panel, then the layout.
    /// </summary>
    public class ScopePanelTests
    {
        /// <summary>
        /// The same techno layer object is passed as both layer arguments to Initialize, and its
        /// Events list becomes the failure message when initialization fails.
        /// </summary>
        private readonly TechnoLayer technoLayer = new TechnoLayer();
        private readonly Kernel kernel = new Kernel();
        /// <summary>
        /// The folder name given here sets BinFolderAbsolutePath, which locates both the kernel
        /// configuration and every file the tests save or export.
        /// </summary>
        private readonly FilesManager filesManager = new FilesManager("Scope.Tests");

        /// <summary>
        /// Fails the test with the techno layer's collected events as the message if the kernel
        /// does not initialize. Otherwise it returns the first ScopeGUIBrick the elements provider
        /// finds, and indexing throws if the configuration loads none.
        /// </summary>
        private ScopeGUIBrick StartScope()
        {
            Assert.True(kernel.Initialize(technoLayer, technoLayer, filesManager, "Tag",
                                          Path.Combine(filesManager.BinFolderAbsolutePath, "data\\ScopeTest\\Panel.kernel.config")),
                        string.Join("\n", technoLayer.Events));
            return kernel.ElementsProvider.GetElements<ScopeGUIBrick>()[0];
        }

        /// <summary>
        /// The caller owns the returned panel; every test unloads and disposes it inside the same
        /// UiThread.Run delegate that built it.
        /// </summary>
        private static ScopePanelContainer BuildPanel(ScopeGUIBrick scope)
        {
            ScopePanelContainer panel = new ScopePanelContainer();
            panel.SetKernel(scope.Kernel);
            panel.SetPropertyValue("ScopeController", scope.Controller);
            panel.BuildLayout("");
            return panel;
        }

        /// <summary>
        /// The panel shown in a form of its own, as the frame shows the scope's window.
        /// </summary>
        private static System.Windows.Forms.Form InForm(ScopePanelContainer panel)
        {
            // The fixed 1000 by 800 size gives the docked panel real bounds for the layout and
            // repaint tests to measure. Show makes the form live, so DoEvents processes its layout
            // and paint messages.
            var form = new System.Windows.Forms.Form { Size = new System.Drawing.Size(1000, 800) };
            panel.Dock = System.Windows.Forms.DockStyle.Fill;
            form.Controls.Add(panel);
            form.Show();
            return form;
        }

        /// <summary>
        /// Looks only at the first device model under the root. It searches the channel parameters,
        /// then the trigger parameters, keeps those of type T, and returns the first whose path
        /// ends with id. First throws when nothing matches, and because the match is by suffix, any
        /// longer path ending in the same text would also match.
        /// </summary>
        private static T DeviceParameter<T>(ScopeGUIBrick scope, string id) where T : class, IParameterInfo
        {
            ScopeSettings settings = scope.ServicesManager.GetService<IDeviceParameterService>().RootDeviceModel.DeviceModels[0].FastScopeSettings;
            return settings.Channels.ChannelParameters.Concat(settings.Triggers.TriggerParameters)
                           .OfType<T>().First(p => p.Path.EndsWith(id));
        }

        /// <summary>
        /// Slots with no parameter are skipped, so an emptied slot drops out of the result instead
        /// of showing as null.
        /// </summary>
        private static string[] Channels(ScopeGUIBrick scope)
        {
            return scope.ScopeConfiguration.ActiveScope.Channels.Where(c => c.ChannelParamInfo != null).Select(c => c.ParameterPath).ToArray();
        }

        /// <summary>
        /// Reads only the first trigger of the active trigger, and drops conditions whose path is
        /// null or empty.
        /// </summary>
        private static string[] StartConditions(ScopeGUIBrick scope)
        {
            return scope.ScopeConfiguration.ActiveScope.Triggers.ActiveTrigger.TriggerList[0].Conditions
                        .Where(c => !string.IsNullOrEmpty(c.ParameterPath)).Select(c => c.ParameterPath).ToArray();
        }

        /// <summary>
        /// Puts a module with the device's parameters under the device, as a topology with a module does, and gives both
        /// device models.
        /// </summary>
        private static IDeviceModel[] DeviceAndModule(ScopeGUIBrick scope)
        {
            // Takes the Device child of the scope's devices tree and gives the new Module node
            // that same parameters element. Device and module therefore carry identical parameter
            // paths and differ only by device name.
            var device = (ScopeGUI.tools.TreeElement)((ScopeGUI.tools.TreeElement)scope.devicesTreeParametersManagerPort).GetChild("Device");
            var module = new ScopeGUI.tools.TreeElement();
            module.SetElement("Module", device.Element);
            device.AddChild("Module", module);
            // The device model is read after the child is added. The array holds the device at
            // index 0 and the module at index 1, the order the capture helpers rely on.
            IDeviceModel deviceModel = scope.ServicesManager.GetService<IDeviceParameterService>().RootDeviceModel.DeviceModels[0];
            return new[] { deviceModel, deviceModel.DeviceModels[0] };
        }

        /// <summary>
        /// Uses the same suffix match as DeviceParameter, but over the given model's capture
        /// parameters, so the model passed in decides whether the device's or the module's entry is
        /// returned.
        /// </summary>
        private static CaptureDataParameterInfo Captured(IDeviceModel device, string id)
        {
            return device.FastScopeSettings.DataCapture.CaptureDataParameters.OfType<CaptureDataParameterInfo>().First(p => p.Path.EndsWith(id));
        }

        private static string[] CaptureData(ScopeGUIBrick scope)
        {
            // Each entry is the device name, a space, then the path, so the same path captured on
            // device and module gives two different strings.
            return scope.ScopeConfiguration.ActiveScope.Capture.ParametersList.Select(p => p.DeviceName + " " + p.Path).ToArray();
        }

        /// <summary>
        /// Adds the device's current, the module's voltage and the device's voltage to the capture data, in that order.
        /// </summary>
        private static ScopeGUI.Controller.CaptureDataController CaptureCurrentAndBothVoltages(ScopePanelContainer panel, IDeviceModel[] devices)
        {
            // Each add must return true. The resulting positions are device current first, module
            // voltage second and device voltage third, and the removal and change tests count on
            // these positions.
            var capture = panel.GetWidget<ICaptureView>(WidgetType.CaptureData).Presenter;
            Assert.True(capture.AddParameter(Captured(devices[0], "Current")));
            Assert.True(capture.AddParameter(Captured(devices[1], "Voltage")));
            Assert.True(capture.AddParameter(Captured(devices[0], "Voltage")));
            return capture;
        }

        /// <summary>
        /// The capture data is the expected one, and comes back the same from the configuration saved and opened again.
        /// </summary>
        private static void AssertCaptureDataSavedAndOpened(ScopeGUIBrick scope, string file, string[] expected)
        {
            // The list is taken before saving so the check covers both what the presenter built
            // and what the file restores. The second argument to save and open is true in both
            // calls.
            string[] kept = CaptureData(scope);
            Assert.True(scope.Controller.SaveConfig(file, true));
            Assert.True(scope.Controller.OpenConfig(file, true));
            // Expected is compared with the list from before the save, then that list with the one
            // after the open, so a failure points at the step where the data went wrong.
            Assert.Equal(expected, kept);
            Assert.Equal(kept, CaptureData(scope));
        }

        [Fact]
        public void SavedConfigurationOpensWithTheSameChannelsAndTrigger()
        {
            ScopeGUIBrick scope = StartScope();
            string file = Path.Combine(filesManager.BinFolderAbsolutePath, "Panel.ps3sconfig");
            // The panel, its presenters and the controller calls all run inside UiThread.Run; the
            // kernel is released outside it once Run returns.
            UiThread.Run(() =>
            {
                ScopePanelContainer panel = BuildPanel(scope);
                var channels = panel.GetWidget<IChannelView>(WidgetType.Channel).Presenter;
                var trigger = panel.GetWidget<ITriggerView>(WidgetType.Trigger).Presenter;
                Assert.True(channels.AddParameter(DeviceParameter<ChannelParameterInfo>(scope, "Current")));
                Assert.True(channels.AddParameter(DeviceParameter<ChannelParameterInfo>(scope, "Voltage")));
                Assert.True(trigger.AddParameter(DeviceParameter<TriggerParameterInfo>(scope, "Voltage")));
                // Captured before the save: two channel paths and one start condition, which the
                // reopened file must yield again in the same order.
                string[] savedChannels = Channels(scope);
                string[] savedTrigger = StartConditions(scope);
                Assert.Equal(2, savedChannels.Length);
                Assert.Single(savedTrigger);

                Assert.True(scope.Controller.SaveConfig(file, true));
                // Removing the first channel and every trigger condition after the save makes the
                // open restore something. The single remaining channel confirms the removal took
                // effect first.
                channels.RemoveParameter(channels.GetParameter(savedChannels[0], "Device"));
                trigger.RemoveAllParameters();
                Assert.Single(Channels(scope));

                Assert.True(scope.Controller.OpenConfig(file, true));
                Assert.Equal(savedChannels, Channels(scope));
                Assert.Equal(savedTrigger, StartConditions(scope));
                panel.Unload();
                panel.Dispose();
            });
            kernel.PrepareToRelease();
        }

        [Fact]
        public void AConfigurationSavedWithAnEmptyFirstChannelOpensWithItsChannelInTheSameSlot()
        {
            ScopeGUIBrick scope = StartScope();
            string file = Path.Combine(filesManager.BinFolderAbsolutePath, "EmptyFirst.ps3sconfig");
            UiThread.Run(() =>
            {
                ScopePanelContainer panel = BuildPanel(scope);
                var channels = panel.GetWidget<IChannelView>(WidgetType.Channel).Presenter;
                ChannelParameterInfo current = DeviceParameter<ChannelParameterInfo>(scope, "Current");
                ChannelParameterInfo voltage = DeviceParameter<ChannelParameterInfo>(scope, "Voltage");
                Assert.True(channels.AddParameter(current));
                Assert.True(channels.AddParameter(voltage));
                // Removing current leaves the first slot empty. The check after reopening expects
                // slot 0 still empty and voltage still in slot 1, not moved up.
                channels.RemoveParameter(current);

                Assert.True(scope.Controller.SaveConfig(file, true));
                Assert.True(scope.Controller.OpenConfig(file, true));
                // Take(2) includes empty slots, so the empty slot 0 is compared as a null path.
                Assert.Equal(new[] { null, voltage.Path },
                             scope.ScopeConfiguration.ActiveScope.Channels.Take(2).Select(c => c.ChannelParamInfo?.Path));
                panel.Unload();
                panel.Dispose();
            });
            kernel.PrepareToRelease();
        }

        /// <summary>
        /// After a configuration is opened again (its rows made anew), unchecking both channels leaves the last one enabled.
        /// </summary>
        [Fact]
        public void AfterAConfigurationOpenedAgainTheLastEnabledChannelStaysEnabled()
        {
            ScopeGUIBrick scope = StartScope();
            string file = Path.Combine(filesManager.BinFolderAbsolutePath, "Enabled.ps3sconfig");
            UiThread.Run(() =>
            {
                ScopePanelContainer panel = BuildPanel(scope);
                var channels = panel.GetWidget<IChannelView>(WidgetType.Channel).Presenter;
                Assert.True(channels.AddParameter(DeviceParameter<ChannelParameterInfo>(scope, "Current")));
                Assert.True(channels.AddParameter(DeviceParameter<ChannelParameterInfo>(scope, "Voltage")));
                Assert.True(scope.Controller.SaveConfig(file, true));
                // Opened twice in a row. The search below must still find exactly two rows, so
                // rows made by an earlier open must not remain in the panel.
                Assert.True(scope.Controller.OpenConfig(file, true));
                Assert.True(scope.Controller.OpenConfig(file, true));

                var rows = panel.Controls.Find("ChannelRowControl", true).Cast<ScopePanel.Widgets.Channels.ChannelRowControl>().ToArray();
                Assert.Equal(2, rows.Length);
                // The second row is unchecked before the first, so the last attempt targets the
                // only channel still enabled. The model must keep it on, which gives true for the
                // first channel and false for the second.
                rows[1].ChannelEnabled = false;
                rows[0].ChannelEnabled = false;
                Assert.Equal(new[] { true, false },
                             scope.ScopeConfiguration.ActiveScope.Channels.Where(c => c.ChannelParamInfo != null).Select(c => c.ChannelParamInfo.ChannelEnabled));
                panel.Unload();
                panel.Dispose();
            });
            kernel.PrepareToRelease();
        }

        [Fact]
        public void AnOpenedConfigurationShowsItsTriggersConditionInTheTriggerWidget()
        {
            ScopeGUIBrick scope = StartScope();
            string file = Path.Combine(filesManager.BinFolderAbsolutePath, "Trigger.ps3sconfig");
            UiThread.Run(() =>
            {
                ScopePanelContainer panel = BuildPanel(scope);
                var form = InForm(panel);
                Assert.True(panel.GetWidget<ITriggerView>(WidgetType.Trigger).Presenter.AddParameter(DeviceParameter<TriggerParameterInfo>(scope, "Voltage")));
                Assert.True(scope.Controller.SaveConfig(file, true));
                Assert.True(scope.Controller.OpenConfig(file, true));
                // DoEvents lets the form lay out the reopened trigger widget before any bounds are
                // read.
                System.Windows.Forms.Application.DoEvents();

                // The condition's type box lies inside each of its parents up to the console, so it is seen.
                var console = panel.Controls.Find("TriggerControl", true).Single(c => c.Visible);
                // Single requires exactly one type box inside the visible console. The loop stops
                // at the console itself, whose own placement is not checked.
                var type = console.Controls.Find("cmbTriggerType", true).Single();
                for (var control = type; control != console; control = control.Parent)
                {
                    Assert.True(control.Parent.ClientRectangle.Contains(control.Bounds), control.Name + " " + control.Bounds + " in " + control.Parent.Name + " " + control.Parent.ClientRectangle);
                }
                form.Close();
                panel.Unload();
                panel.Dispose();
                form.Dispose();
            });
            kernel.PrepareToRelease();
        }

        [Fact]
        public void StartedCaptureDrawsTheValuesReadFromTheDevice()
        {
            ScopeGUIBrick scope = StartScope();
            UiThread.Run(() =>
            {
                ScopePanelContainer panel = BuildPanel(scope);
                ChannelParameterInfo current = DeviceParameter<ChannelParameterInfo>(scope, "Current");
                Assert.True(panel.GetWidget<IChannelView>(WidgetType.Channel).Presenter.AddParameter(current));
                // Each PrepareStartDataAcquisition takes one sample of the parameter's current
                // value. Setting 4.5, sampling, setting 7.25 and sampling again should give points
                // at x 0 and x 1 holding those values.
                current.Parameter.GetAttribute("Value").ChangeFromString(this, "4.5");

                panel.TraceWidget.Presenter.PrepareStartDataAcquisition();
                current.Parameter.GetAttribute("Value").ChangeFromString(this, "7.25");
                panel.TraceWidget.Presenter.PrepareStartDataAcquisition();

                // The trace is found by the channel's path, and its chart series through the trace
                // id. The points are compared as x:y strings, such as 0:4.5.
                TraceData trace = scope.ScopeConfiguration.TraceDataList.Single(t => t.ParameterPath == current.Path);
                Assert.True(panel.TraceWidget.ScopeControl.GetChannelAndTraceByTraceId(out var graphTrace, out var channel, trace.Id));
                Assert.Equal(new[] { "0:4.5", "1:7.25" },
                             graphTrace.Series.Points.Cast<Syncfusion.Windows.Forms.Chart.ChartPoint>().Select(p => p.X + ":" + p.YValues[0]));
                panel.Unload();
                panel.Dispose();
            });
            kernel.PrepareToRelease();
        }

        [Fact]
        public void AReleasedScreenReceivesNoChangeOfTheCaptureThatGoesOn()
        {
            ScopeGUIBrick scope = StartScope();
            UiThread.Run(() =>
            {
                ScopePanelContainer panel = BuildPanel(scope);
                var form = InForm(panel);
                Assert.True(panel.GetWidget<IChannelView>(WidgetType.Channel).Presenter.AddParameter(DeviceParameter<ChannelParameterInfo>(scope, "Current")));
                // The panel is unloaded and disposed before any capture runs, so the thread below
                // touches only a released screen.
                panel.Unload();
                panel.Dispose();
                form.Close();
                form.Dispose();
            });
            // The device's scope thread goes on with the capture: it runs, its state changes and its trace grows.
            Exception raised = null;
            // Runs on a new thread rather than the UI thread. An exception there would not fail
            // the test by itself, so it is kept in raised and asserted null after Join.
            var capture = new Thread(() =>
            {
                try
                {
                    // Sets Run, then the current state, in the ExtraDataPM model's
                    // ScopeAcquisition configuration, and then asks the scope services to start
                    // acquiring. Each of these is a change a live panel would react to.
                    var acquisition = scope.scopeParametersManagerPort.GetModel("ExtraDataPM").GetConfiguration("ScopeAcquisition");
                    acquisition.GetAttribute("Run").ChangeFromString(this, "true");
                    acquisition.GetAttribute("ScopeStateCurrent").ChangeFromString(this, "TRIGGERING");
                    scope.ServicesManager.GetService<IScopeServices>().StartAcquisition();
                }
                catch (Exception e) { raised = e; }
            });
            capture.Start();
            capture.Join();
            Assert.Null(raised);
            kernel.PrepareToRelease();
        }

        /// <summary>
        /// A screen released, a device then leaving the scope's devices tree (a topology applied) reaches it no more
        /// through the controller, and the change raises nothing.
        /// </summary>
        [Fact]
        public void AReleasedScreenHearsNoChangeOfTheDevicesTree()
        {
            ScopeGUIBrick scope = StartScope();
            UiThread.Run(() =>
            {
                ScopePanelContainer panel = BuildPanel(scope);
                panel.Unload();
                panel.Dispose();
            });
            ((ScopeGUI.tools.TreeElement)scope.devicesTreeParametersManagerPort).RemoveChild("Device");
            kernel.PrepareToRelease();
        }

        /// <summary>
        /// A device and the module under it leave the scope's devices tree and come back (a topology applied again).
        /// </summary>
        [Fact]
        public void ADeviceRemovedWithItsSubDeviceComesBackWithIt()
        {
            ScopeGUIBrick scope = StartScope();
            var system = (ScopeGUI.tools.TreeElement)scope.devicesTreeParametersManagerPort;
            // The Device node's parameters element is kept so a device with the same parameters
            // can be put back after the removal.
            object parameters = system.GetChild("Device").Element;
            var module = new ScopeGUI.tools.TreeElement();
            module.SetElement("Module", parameters);
            ((ScopeGUI.tools.TreeElement)system.GetChild("Device")).AddChild("Module", module);
            // Removes the device with its module child still attached.
            system.RemoveChild("Device");

            // Rebuilt as fresh nodes. The device joins the system tree before the module is added
            // under it, so the module arrives beneath a device that is already in the tree.
            var device = new ScopeGUI.tools.TreeElement();
            device.SetElement("Device", parameters);
            system.AddChild("Device", device);
            module = new ScopeGUI.tools.TreeElement();
            module.SetElement("Module", parameters);
            device.AddChild("Module", module);

            // Single at both levels requires exactly one device with exactly one sub-device after
            // the round trip, and that sub-device's id must be Module.
            Assert.Equal("Module", scope.ServicesManager.GetService<IDeviceParameterService>().RootDeviceModel.DeviceModels.Single().DeviceModels.Single().Id);
            kernel.PrepareToRelease();
        }

        [Fact]
        public void ExportedCaptureImportsBackAsATraceOfTheSameSamples()
        {
            ScopeGUIBrick scope = StartScope();
            string file = Path.Combine(filesManager.BinFolderAbsolutePath, "Capture.ps3trace");
            UiThread.Run(() =>
            {
                ScopePanelContainer panel = BuildPanel(scope);
                ChannelParameterInfo current = DeviceParameter<ChannelParameterInfo>(scope, "Current");
                Assert.True(panel.GetWidget<IChannelView>(WidgetType.Channel).Presenter.AddParameter(current));
                current.Parameter.GetAttribute("Value").ChangeFromString(this, "3");
                panel.TraceWidget.Presenter.PrepareStartDataAcquisition();
                current.Parameter.GetAttribute("Value").ChangeFromString(this, "5");
                panel.TraceWidget.Presenter.PrepareStartDataAcquisition();

                // Deleted first so that File.Exists below proves the export wrote the file.
                File.Delete(file);
                // Exported under the kernel's domain id, then imported back as a separate trace of
                // type Imported, whose keys and values must match the two samples, 0:3 and 1:5.
                scope.Controller.ExportTrace(kernel.DomainId, file);
                Assert.True(File.Exists(file));
                Assert.True(scope.Controller.ImportTrace(file));

                TraceData imported = scope.ScopeConfiguration.TraceDataList.Single(t => t.Type == TraceType.Imported);
                Assert.Equal(new[] { "0:3", "1:5" }, imported.Data.Select(p => p.Key + ":" + p.Value));
                panel.Unload();
                panel.Dispose();
            });
            kernel.PrepareToRelease();
        }

        /// <summary>
        /// Device and module capture the same voltage; the device's voltage removed, the saved capture data keeps each
        /// other parameter on its own device.
        /// </summary>
        [Fact]
        public void RemovedCaptureDataLeavesTheOthersOnTheirDevices()
        {
            ScopeGUIBrick scope = StartScope();
            IDeviceModel[] devices = DeviceAndModule(scope);
            string file = Path.Combine(filesManager.BinFolderAbsolutePath, "Capture.ps3sconfig");
            UiThread.Run(() =>
            {
                ScopePanelContainer panel = BuildPanel(scope);
                var capture = CaptureCurrentAndBothVoltages(panel, devices);
                // Removes the device's voltage, which sits third. The module's voltage has the
                // same path but must stay listed under Module.
                Assert.True(capture.RemoveParameter(Captured(devices[0], "Voltage")));

                // The expected order follows the adds with the third entry gone: device current,
                // then module voltage.
                AssertCaptureDataSavedAndOpened(scope, file, new[] { "Device " + Captured(devices[0], "Current").Path, "Module " + Captured(devices[1], "Voltage").Path });
                panel.Unload();
                panel.Dispose();
            });
            kernel.PrepareToRelease();
        }

        /// <summary>
        /// The device's voltage changed for the module's current, the saved capture data keeps the other parameters on
        /// their devices and the new one in its place.
        /// </summary>
        [Fact]
        public void ChangedCaptureDataLeavesTheOthersOnTheirDevices()
        {
            ScopeGUIBrick scope = StartScope();
            IDeviceModel[] devices = DeviceAndModule(scope);
            string file = Path.Combine(filesManager.BinFolderAbsolutePath, "Changed.ps3sconfig");
            UiThread.Run(() =>
            {
                ScopePanelContainer panel = BuildPanel(scope);
                var capture = CaptureCurrentAndBothVoltages(panel, devices);
                // Replaces the device's voltage, the third entry, with the module's current. The
                // expected list keeps the first two entries and puts module current in the third
                // place.
                Assert.True(capture.ModifyParameter(Captured(devices[0], "Voltage"), Captured(devices[1], "Current")));

                AssertCaptureDataSavedAndOpened(scope, file, new[] { "Device " + Captured(devices[0], "Current").Path, "Module " + Captured(devices[1], "Voltage").Path,
                                                                     "Module " + Captured(devices[1], "Current").Path });
                panel.Unload();
                panel.Dispose();
            });
            kernel.PrepareToRelease();
        }

        private static ParametersManager.Valorizations.Attributes.ListOfStringsAttribute CaptureDataList(ScopeGUIBrick scope, string id)
        {
            // Reads a list-of-strings attribute of the CaptureData parameter in the ExtraDataPM
            // model's FastScope configuration; the cast throws if the attribute has another type.
            return (ParametersManager.Valorizations.Attributes.ListOfStringsAttribute)scope.scopeParametersManagerPort.GetModel("ExtraDataPM")
                       .GetConfiguration("FastScope").GetParameter("CaptureData").GetAttribute(id);
        }

        /// <summary>
        /// The capture data's device names and paths as the scope's model keeps them, resolved or not.
        /// </summary>
        private static string[] ModelCaptureData(ScopeGUIBrick scope)
        {
            var paths = CaptureDataList(scope, "ParametersList");
            // Pairs each device name with the path at the same index, so both lists are expected
            // to have the same length.
            return CaptureDataList(scope, "ParameterDeviceNamesList").Value.Select((name, i) => name + " " + paths.GetItem(i)).ToArray();
        }

        /// <summary>
        /// Removes only the Module child and leaves the device node in the tree.
        /// </summary>
        private static void RemoveModule(ScopeGUIBrick scope)
        {
            ((ScopeGUI.tools.TreeElement)((ScopeGUI.tools.TreeElement)scope.devicesTreeParametersManagerPort).GetChild("Device")).RemoveChild("Module");
        }

        /// <summary>
        /// The module gone from the devices tree, its captured voltage is no longer resolved; the values then written to
        /// the model by the device's scope stay with the device's own parameters.
        /// </summary>
        [Fact]
        public void CapturedValuesStayWithTheirParametersWhenOneIsNoLongerResolved()
        {
            ScopeGUIBrick scope = StartScope();
            IDeviceModel[] devices = DeviceAndModule(scope);
            UiThread.Run(() =>
            {
                ScopePanelContainer panel = BuildPanel(scope);
                CaptureCurrentAndBothVoltages(panel, devices);
                // The module is removed after all three captures are added. The model still lists
                // three entries, while the scope resolves only the two device entries.
                RemoveModule(scope);
                var values = CaptureDataList(scope, "ParametersValues");
                // Values are written into the model's list by index, as the device's scope would
                // write them. Index 1 belongs to the unresolved module voltage, so the active
                // capture must show 1 and 3 and skip 2.
                values.SetItem(0, "1");
                values.SetItem(1, "2");
                values.SetItem(2, "3");

                Assert.Equal(new[] { "Device " + Captured(devices[0], "Current").Path, "Device " + Captured(devices[0], "Voltage").Path }, CaptureData(scope));
                Assert.Equal(new[] { "1", "3" }, scope.ScopeConfiguration.ActiveScope.Capture.ParametersValues);
                panel.Unload();
                panel.Dispose();
            });
            kernel.PrepareToRelease();
        }

        /// <summary>
        /// The module gone from the devices tree, the device's current changed for its voltage and then removed leaves the
        /// module's voltage in the model.
        /// </summary>
        [Fact]
        public void ChangedAndRemovedCaptureDataLeaveTheUnresolvedOneInTheModel()
        {
            ScopeGUIBrick scope = StartScope();
            IDeviceModel[] devices = DeviceAndModule(scope);
            UiThread.Run(() =>
            {
                ScopePanelContainer panel = BuildPanel(scope);
                var capture = panel.GetWidget<ICaptureView>(WidgetType.CaptureData).Presenter;
                // Module voltage goes first and device current second, so after the module is
                // removed the unresolved entry sits at index 0, ahead of the resolved one.
                Assert.True(capture.AddParameter(Captured(devices[1], "Voltage")));
                Assert.True(capture.AddParameter(Captured(devices[0], "Current")));
                RemoveModule(scope);
                string moduleVoltage = "Module " + Captured(devices[1], "Voltage").Path;

                // Changing the resolved entry must put device voltage at index 1 and leave the
                // unresolved module voltage at index 0. The removal that follows leaves only the
                // module entry.
                Assert.True(capture.ModifyParameter(Captured(devices[0], "Current"), Captured(devices[0], "Voltage")));
                Assert.Equal(new[] { moduleVoltage, "Device " + Captured(devices[0], "Voltage").Path }, ModelCaptureData(scope));
                Assert.True(capture.RemoveParameter(Captured(devices[0], "Voltage")));
                Assert.Equal(new[] { moduleVoltage }, ModelCaptureData(scope));
                panel.Unload();
                panel.Dispose();
            });
            kernel.PrepareToRelease();
        }

        [Fact]
        public void ASettingSetByItsPathShowsTheValueGiven()
        {
            ScopeGUIBrick scope = StartScope();
            UiThread.Run(() =>
            {
                ScopePanelContainer panel = BuildPanel(scope);
                var settings = panel.GetWidget<ISettingsView>(WidgetType.Settings).Presenter;
                // Single requires the device model to expose exactly one configurable setting
                // parameter.
                SettingParameterInfo current = scope.ServicesManager.GetService<IDeviceParameterService>().RootDeviceModel.DeviceModels[0]
                                                    .FastScopeSettings.ConfigurableParameters.OfType<SettingParameterInfo>().Single();
                Assert.True(settings.AddParameter(current));

                // Set by path and device name, with the value given as a string; the active
                // scope's settings data must then return 7 for that parameter.
                settings.SetParameter(current.Path, "Device", "7");
                Assert.Equal("7", scope.ScopeConfiguration.ActiveScope.SettingsData.ParameterValue(current));
                panel.Unload();
                panel.Dispose();
            });
            kernel.PrepareToRelease();
        }

        [Fact]
        public void AChannelAddedAfterItsUnitChangedShowsTheNewUnit()
        {
            ScopeGUIBrick scope = StartScope();
            UiThread.Run(() =>
            {
                ScopePanelContainer panel = BuildPanel(scope);
                ChannelParameterInfo voltage = DeviceParameter<ChannelParameterInfo>(scope, "Voltage");
                // The unit changes before the channel is added, so the trace created on adding
                // must carry kV as its y axis label.
                voltage.Parameter.GetAttribute("Unit").ChangeFromString(this, "kV");

                Assert.True(panel.GetWidget<IChannelView>(WidgetType.Channel).Presenter.AddParameter(voltage));
                Assert.Equal("kV", scope.ScopeConfiguration.TraceDataList.Single(t => t.ParameterPath == voltage.Path).AxisLabelY);
                panel.Unload();
                panel.Dispose();
            });
            kernel.PrepareToRelease();
        }

        /// <summary>
        /// The second channel's row lies below the first in the channels widget; its border colour changed, the whole row is
        /// painted again.
        /// </summary>
        [Fact]
        public void ASecondChannelRowIsRepaintedWhenItsBorderColorChanges()
        {
            ScopeGUIBrick scope = StartScope();
            UiThread.Run(() =>
            {
                ScopePanelContainer panel = BuildPanel(scope);
                var form = InForm(panel);
                var channels = panel.GetWidget<IChannelView>(WidgetType.Channel).Presenter;
                Assert.True(channels.AddParameter(DeviceParameter<ChannelParameterInfo>(scope, "Current")));
                Assert.True(channels.AddParameter(DeviceParameter<ChannelParameterInfo>(scope, "Voltage")));
                // ReloadData and DoEvents let the rows be laid out and painted once before the
                // paint handler is attached, so only painting after the colour change is recorded.
                channels.ReloadData();
                System.Windows.Forms.Application.DoEvents();
                var row = panel.Controls.Find("ChannelRowControl", true).Cast<ScopePanel.Widgets.Channels.ChannelRowControl>().Last();
                var repainted = System.Drawing.Rectangle.Empty;
                // Every clip rectangle painted is unioned, so the check passes whether the repaint
                // arrives in one piece or several.
                row.Paint += (s, e) => repainted = System.Drawing.Rectangle.Union(repainted, e.ClipRectangle);

                row.BorderColor = System.Drawing.Color.Red;
                System.Windows.Forms.Application.DoEvents();
                // A Top above zero confirms this is the lower row. The union must then cover its
                // whole client rectangle, not just a strip of it.
                Assert.True(row.Top > 0);
                Assert.True(repainted.Contains(row.ClientRectangle), repainted + " in " + row.ClientRectangle);
                form.Close();
                panel.Unload();
                panel.Dispose();
                form.Dispose();
            });
            kernel.PrepareToRelease();
        }
    }
}
