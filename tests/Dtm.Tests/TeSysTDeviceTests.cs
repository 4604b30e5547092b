using System.Linq;
using System.Windows.Forms;
using ArchitectureLayer;
using DeviceSimulator;
using ExtGUILibrary.Tests;
using RENLAVO.SysDev.Architecture;
using TeSysTDtm.Kernel;
using TeSysTUtilities.FirmwareConfigurationCompatibility;
using Xunit;

namespace Dtm.Tests
{
    /// <summary>
    /// The TeSysT DTM with its topology (a LTMR08MBD controller and a LTMEV40BD expansion, standard mode) applied as
    /// the topology dialog's OK applies it, against the device stand-in behind the frame's channel.
    /// </summary>
    [Collection("Dtm")]
    public class TeSysTDeviceTests
    {
        private const string FUNCTIONS_REQUEST = "<FDT operationPhase=\"engineering\"/>";
        private const string IDENTIFICATION = "MDL#Topology|CFG#System_Temp|CFG#{0}_Temp|PRM#{0}_Identification|ATB#{0}_IsStandardMode";
        private const string CONTROLLER_FIRMWARE = "MDL#Topology|CFG#CONTROLLER_Temp|PRM#CONTROLLER_Identification|ATB#CONTROLLER_FirmwareVersion";
        private const string CONTROLLER_MODULE = "MDL#Topology|CFG#System_Current|CFG#CONTROLLER_Current|ATB#DeviceModuleToLoad";
        private const string SETTING = "MDL#DeviceParameters|CFG#conf1|PRM#00620|ATB#Value";
        private const string EXPANSION = "MDL#Topology|CFG#EXPANSION_Temp|PRM#EXPANSION_Identification|ATB#EXPANSION_";

        /// <summary>
        /// Change mode, with Expert chosen in its dialog, writes "NO" in the controller's and the expansion's
        /// standard-mode flags and applies the topology again.
        /// </summary>
        [Fact]
        public void ChangeModeToExpertWritesTheStandardModeFlags()
        {
            FrameDouble frame = new FrameDouble();
            TeSysTDtmKernel dtm = DtmTests.StartWithTopology(new TeSysTDtmKernel(), "TeSysT", frame, new SimulatedDevice("TeSysT"), out SystemDeviceBrick system);
            try
            {
                Assert.Equal("YES", system.ParametersManager.GetAttribute(string.Format(IDENTIFICATION, "CONTROLLER")).AsString());

                frame.DialogChoice = "radioBtnExpert";
                Assert.True(TeSysUDeviceTests.Invoke(dtm, frame, "ChangeModeTypeService"));
                Assert.Equal("NO", system.ParametersManager.GetAttribute(string.Format(IDENTIFICATION, "CONTROLLER")).AsString());
                Assert.Equal("NO", system.ParametersManager.GetAttribute(string.Format(IDENTIFICATION, "EXPANSION")).AsString());
                Assert.True(system.IsTopologyInitialized);
            }
            finally
            {
                DtmTests.ReleaseAsTheFrame(dtm);
            }
        }

        /// <summary>
        /// Mode changes to expert and standard in turn, the functions listed again on each functions-changed event as the
        /// frame lists them (while the change releases and loads the modules): the last list of each holds the controller's
        /// functions, and no error reaches the frame.
        /// </summary>
        [Fact]
        public void ModeChangesListedOnEachFunctionsChangeEndWithTheModesFunctions()
        {
            FrameDouble frame = new FrameDouble { Lists = new System.Collections.Generic.List<string>() };
            TeSysTDtmKernel dtm = DtmTests.StartWithTopology(new TeSysTDtmKernel(), "TeSysT", frame, new SimulatedDevice("TeSysT"), out SystemDeviceBrick system);
            try
            {
                // Ten in a row, as a user tries them: a list meets a change's release of the modules in some.
                for (int change = 0; change < 10; change++)
                {
                    frame.DialogChoice = change % 2 == 0 ? "radioBtnExpert" : "radioBtnStandard";
                    frame.Lists.Clear();
                    Assert.True(TeSysUDeviceTests.Invoke(dtm, frame, "ChangeModeTypeService"));
                    for (int i = 0; i < 50 && frame.Lists.Count < frame.Events.Count(e => e == "OnFunctionChanged"); i++) System.Threading.Thread.Sleep(100);
                    Assert.DoesNotContain(frame.Events, e => e.StartsWith("OnErrorMessage"));
                    Assert.Contains("label=\"Controller parameters\"", frame.Lists.Last());
                }
            }
            finally
            {
                DtmTests.ReleaseAsTheFrame(dtm);
            }
        }

        /// <summary>
        /// The controller's Device view, opened in the DTM's ActiveX as the frame opens it: the topology dialog first,
        /// whose OK shows the identification and the controller's four tabs, each on its TeSysT panel; after a change
        /// to expert mode (its module loaded in place of the standard one) too.
        /// </summary>
        [Fact]
        public void TheControllersDeviceViewOpensItsFourTabs()
        {
            TeSysUDeviceTests.EndBinFolderWithASeparator();
            FrameDouble frame = new FrameDouble();
            TeSysTDtmKernel dtm = DtmTests.StartWithTopology(new TeSysTDtmKernel(), "TeSysT", frame, new SimulatedDevice("TeSysT"), out SystemDeviceBrick system);
            try
            {
                frame.DialogChoice = "radioBtnExpert";
                Assert.True(TeSysUDeviceTests.Invoke(dtm, frame, "ChangeModeTypeService"));
                string call = TeSysUDeviceTests.Call(dtm, "DeviceView");
                Assert.Equal("TeSysT.ActiveX", dtm.GetActiveXProgId(call));
                UiThread.Run(() => InActiveX(dtm, call, activeX =>
                {
                    ((Button)activeX.Controls.Find("psButtonOK", true)[0]).PerformClick();
                    Assert.IsType<DeviceView.IdentificationPanel>(activeX.Controls.Find("identificationPanelContainer", true)[0].Controls[0]);
                    var tabs = (TabControl)activeX.Controls.Find("tabControl", true)[0];
                    Assert.Equal(new[] { "Monitoring", "Parameters list", "Faults", "Diagnostics" }, tabs.TabPages.Cast<TabPage>().Select(p => p.Text));
                    var panels = tabs.TabPages.Cast<TabPage>().Select(page =>
                    {
                        // The tabs panel loads a page's panel once the selection's message is handled.
                        tabs.SelectedTab = page;
                        Application.DoEvents();
                        return page.Controls[0].Controls[0].GetType();
                    }).ToArray();
                    Assert.Equal(new[] { typeof(TeSysTCustomPanel.TeSysTCustomMonitoringPanel), typeof(TeSysTCustomPanel.TeSysTCustomParameterListPanel), typeof(TeSysTCustomPanel.TeSysTCustomFaultPanel), typeof(TeSysTDiagnosticsPanel.DiagnosticsListPanel) }, panels);
                }, new System.Drawing.Size(1100, 800)));
            }
            finally
            {
                DtmTests.ReleaseAsTheFrame(dtm);
            }
        }

        /// <summary>
        /// The custom-logic editor opened in the DTM's ActiveX as the frame opens it, given New, released as the frame
        /// releases its window, then opened again: the second editor runs no earlier request (it shows no tab).
        /// </summary>
        [Fact]
        public void TheCustomLogicEditorOpenedAgainRunsNoEarlierRequest()
        {
            Assert.Equal(new[] { 1, 0 }, OpenTwice("Custom logic editor", "Custom logic: New", activeX => ((TabControl)activeX.Controls.Find("tcLogicEditor", true)[0]).TabCount));
        }

        /// <summary>
        /// The function-block editor, the same way: the second editor runs no earlier request (its text is not cleared
        /// by New again, and no message box tells of a diagram not yet made).
        /// </summary>
        [Fact]
        public void TheFunctionBlockEditorOpenedAgainRunsNoEarlierRequest()
        {
            Assert.Equal(new[] { "", "Create Diagram and Hit Compile !!" }, OpenTwice("Function block editor", "FB: New", activeX => activeX.Controls.Find("richTextBox1", true)[0].Text));
        }

        /// <summary>
        /// The custom-logic editor's Save as, its file dialog given a name: the tab takes the file's name, and a later
        /// Save writes to that file.
        /// </summary>
        [Fact]
        public void SaveAsGivesTheTabTheFileThatALaterSaveWrites()
        {
            TeSysUDeviceTests.EndBinFolderWithASeparator();
            string path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), System.IO.Path.GetRandomFileName() + ".lf");
            FrameDouble frame = new FrameDouble { DialogFileName = path, DialogAnswer = "FILE_DIALOG_SAVE_BUTTON" };
            TeSysTDtmKernel dtm = DtmTests.StartWithTopology(new TeSysTDtmKernel(), "TeSysT", frame, new SimulatedDevice("TeSysT"), out _);
            try
            {
                string call = TeSysUDeviceTests.Call(dtm, "Custom logic editor");
                UiThread.Run(() => InActiveX(dtm, call, activeX =>
                {
                    // A command reaches the editor once its message is handled.
                    void Run(string label) { Assert.True(TeSysUDeviceTests.Invoke(dtm, frame, label)); Application.DoEvents(); }
                    Run("Custom logic: New");
                    var page = (TeSysTCustomLogic.LogicFunctions.LogicEditorTabPage)((TabControl)activeX.Controls.Find("tcLogicEditor", true)[0]).SelectedTab;
                    page.TextualEditor.AppendText("LOGIC_ID 256");
                    Run("Custom logic: Save as...");
                    Assert.Equal(System.IO.Path.GetFileName(path), page.Title);
                    page.TextualEditor.AppendText("\nLOAD_K_REG 5");
                    Run("Custom logic: Save");
                    Assert.Contains("LOAD_K_REG", System.IO.File.ReadAllText(path));
                }), 120);
            }
            finally
            {
                System.IO.File.Delete(path);
                DtmTests.ReleaseAsTheFrame(dtm);
            }
        }

        /// <summary>
        /// The function-block editor given New while it is closed, then opened: it runs New once its diagram is made
        /// (its text is cleared, with no message box), and the editor opened again runs it no more.
        /// </summary>
        [Fact]
        public void TheFunctionBlockEditorOpenedAfterARequestRunsIt()
        {
            Assert.Equal(new[] { "", "Create Diagram and Hit Compile !!" }, OpenTwice("Function block editor", "FB: New", activeX => activeX.Controls.Find("richTextBox1", true)[0].Text, true));
        }

        /// <summary>
        /// Controller parameters open, the topology applied from the frame's UI thread (the device view's topology
        /// panel's OK, with another controller firmware) returns: the DTM's events for the screens of that thread,
        /// raised while it waits for the apply's answer, are taken in there.
        /// </summary>
        [Fact]
        public void ATopologyAppliedFromTheUiThreadWithAParametersScreenOpenReturns()
        {
            TeSysUDeviceTests.EndBinFolderWithASeparator();
            FrameDouble frame = new FrameDouble();
            TeSysTDtmKernel dtm = DtmTests.StartWithTopology(new TeSysTDtmKernel(), "TeSysT", frame, new SimulatedDevice("TeSysT"), out SystemDeviceBrick system);
            try
            {
                UiThread.Run(() => InActiveX(dtm, TeSysUDeviceTests.Call(dtm, "Controller parameters"), parameters =>
                    InActiveX(dtm, TeSysUDeviceTests.Call(dtm, "DeviceView"), view =>
                    {
                        Assert.True(system.ParametersManager.GetAttribute(CONTROLLER_FIRMWARE).ChangeFromString(this, "v1.8"));
                        ((Button)view.Controls.Find("psButtonOK", true)[0]).PerformClick();
                    })), 60);
                Assert.Contains("LTMRMB_V18Standard", system.ParametersManager.GetAttribute(CONTROLLER_MODULE).AsString());
            }
            finally
            {
                // What the DTM still has for the screens' thread (a hung apply's) is run there before the release.
                UiThread.Run(() => { var queued = dtm.BeginSendNoComMessages(new KernelInterfaces.Techno.UiRequestMessage[0]); while (!queued.IsCompleted) Application.DoEvents(); }, 60);
                DtmTests.ReleaseAsTheFrame(dtm);
            }
        }

        /// <summary>
        /// The device view open (its topology panel, TeSysTTopologyPanel's, left on the same topology once its OK shows the device)
        /// and disabled while Edit topology's dialog is shown, as the frame's modal dialog disables it: the controller
        /// firmware v1.8 chosen there keeps the expansion's v1.9, Convert converts the pair ("No differences Found"),
        /// and Edit topology opened again loads its panel on the converted pair.
        /// </summary>
        [Fact]
        public void WithTheDeviceViewOpenAControllerFirmwareChangeKeepsTheExpansionFirmware()
        {
            TeSysUDeviceTests.EndBinFolderWithASeparator();
            string[] seen = null;
            FrameDouble frame = new FrameDouble { DialogAnswer = "BUTTON_CONVERT" };
            frame.DialogUse = dialog =>
            {
                var controller = (ComboBox)dialog.Controls.Find("cmbControllerVersion", true)[0];
                if (frame.DialogAnswer == "BUTTON_CONVERT") controller.SelectedItem = "v1.8";
                seen = new[] { controller.SelectedItem as string, ((ComboBox)dialog.Controls.Find("cmbExpansionVersion", true)[0]).SelectedItem as string };
            };
            TeSysTDtmKernel dtm = DtmTests.StartWithTopology(new TeSysTDtmKernel(), "TeSysT", frame, new SimulatedDevice("TeSysT"), out _);
            var activeX = new TeSysTHMIActiveX();
            Form window = null;
            Timer answer = null;
            try
            {
                UiThread.Run(() =>
                {
                    window = new Form { Size = new System.Drawing.Size(1100, 800) };
                    Assert.True(activeX.Init(System.Guid.NewGuid().ToString(), TeSysUDeviceTests.Call(dtm, "DeviceView"), dtm));
                    window.Controls.Add(activeX);
                    window.Show();
                    ((Button)activeX.Controls.Find("psButtonOK", true)[0]).PerformClick();
                    // Edit topology's dialog, modal in the frame, disables the other windows.
                    window.Enabled = false;
                    // The conversion's message box is answered (its message loop runs the timer).
                    answer = new Timer { Interval = 100 };
                    answer.Tick += delegate { Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "MessageBoxForm")?.Close(); };
                    answer.Start();
                }, 60);
                Assert.True(TeSysUDeviceTests.Invoke(dtm, frame, "Edit topology"));
                Assert.Equal(new[] { "v1.8", "v1.9" }, seen);
                frame.DialogAnswer = "BUTTON_CANCEL";
                seen = null;
                Assert.True(TeSysUDeviceTests.Invoke(dtm, frame, "Edit topology"));
                Assert.Equal(new[] { "v1.8", "v1.9" }, seen);
            }
            finally
            {
                UiThread.Run(() => { answer?.Dispose(); activeX.PrepareToRelease(); activeX.OnReadyToRelease(); window?.Dispose(); }, 60);
                DtmTests.ReleaseAsTheFrame(dtm);
            }
        }

        /// <summary>
        /// Downloaded from the frame's Device menu, then, the device given a password since and uploaded, refused (the
        /// password's dialog cancelled): the refused download ends failed, not with the success of the one before.
        /// </summary>
        [Fact]
        public void ADownloadWhosePasswordIsCancelledAfterOneThatWentThroughEndsFailed()
        {
            FrameDouble frame = new FrameDouble();
            SimulatedDevice device = new SimulatedDevice("TeSysT");
            TeSysTDtmKernel dtm = DtmTests.StartWithTopology(new TeSysTDtmKernel(), "TeSysT", frame, device, out SystemDeviceBrick system);
            try
            {
                // The stand-in's expansion, as the topology dialog gives it.
                system.PrepareForEditTopology(false);
                Assert.True(system.ParametersManager.GetAttribute(EXPANSION + "CommercialReference").ChangeFromString(this, "LTMEV40BD"));
                Assert.True(system.ParametersManager.GetAttribute(EXPANSION + "FirmwareVersion").ChangeFromString(this, "v1.9"));
                system.ApplyTopology(true);
                Assert.Equal("OnDownloadFinished True", TeSysUDeviceTests.Transfer(dtm, frame));
                device.Map.Registers[600] = 4321;
                Assert.Equal("OnUploadFinished True", TeSysUDeviceTests.Transfer(dtm, frame, "Upload"));
                frame.DialogAnswer = "Cancel";
                Assert.Equal("OnDownloadFinished False", TeSysUDeviceTests.Transfer(dtm, frame));
                Assert.Contains("OpenDialogActiveXControlRequest", frame.Events);
            }
            finally
            {
                DtmTests.ReleaseAsTheFrame(dtm);
            }
        }

        /// <summary>
        /// Edit topology with controller firmware v1.7 chosen (Convert enabled) and Cancel pressed: Edit topology opened
        /// again shows the firmwares in force, v2.5 and the empty expansion's, Convert disabled.
        /// </summary>
        [Fact]
        public void EditTopologyCancelledReopensOnTheFirmwaresInForce()
        {
            TeSysUDeviceTests.EndBinFolderWithASeparator();
            var seen = new System.Collections.Generic.List<string>();
            FrameDouble frame = new FrameDouble { DialogAnswer = "BUTTON_CANCEL" };
            frame.DialogUse = dialog =>
            {
                var controller = (ComboBox)dialog.Controls.Find("cmbControllerVersion", true)[0];
                void See() => seen.Add(controller.SelectedItem + " " + ((ComboBox)dialog.Controls.Find("cmbExpansionVersion", true)[0]).SelectedItem + " " + dialog.Controls.Find("psButtonOK", true)[0].Enabled);
                See();
                controller.SelectedItem = "v1.7";
                See();
            };
            TeSysTDtmKernel dtm = DtmTests.StartWithTopology(new TeSysTDtmKernel(), "TeSysT", frame, new SimulatedDevice("TeSysT"), out _);
            try
            {
                Assert.True(TeSysUDeviceTests.Invoke(dtm, frame, "Edit topology"));
                Assert.True(TeSysUDeviceTests.Invoke(dtm, frame, "Edit topology"));
                Assert.Equal(new[] { "v2.5 empty False", "v1.7 empty True", "v2.5 empty False", "v1.7 empty True" }, seen);
            }
            finally
            {
                DtmTests.ReleaseAsTheFrame(dtm);
            }
        }

        /// <summary>
        /// The DTM's ActiveX for the function call, in a window shown as the frame shows it (of the size given, if
        /// any), used, then released as the frame releases it.
        /// </summary>
        internal static void InActiveX(TechnologicalKernel.DtmCore.DtmWrapper dtm, string call, System.Action<Control> use, System.Drawing.Size? size = null)
        {
            var activeX = dtm is TeSysTDtmKernel ? new TeSysTHMIActiveX() : (TechnologicalKernel.Functions.HMIActiveX)new TeSysUDtm.Kernel.TeSysUHMIActiveX();
            using (var window = new Form())
            {
                window.Size = size ?? window.Size;
                Assert.True(activeX.Init(System.Guid.NewGuid().ToString(), call, dtm));
                window.Controls.Add(activeX);
                window.Show();
                use(activeX);
                Assert.True(activeX.PrepareToRelease());
                activeX.OnReadyToRelease();
            }
        }

        /// <summary>
        /// The editor opened in the DTM's ActiveX as the frame opens it, given the request (or sent it before), released
        /// as the frame releases its window, then opened again with no request: what is read of each, with no message
        /// box shown.
        /// </summary>
        private static T[] OpenTwice<T>(string editor, string request, System.Func<Control, T> read, bool sentBefore = false)
        {
            FrameDouble frame = new FrameDouble();
            TeSysTDtmKernel dtm = DtmTests.StartWithTopology(new TeSysTDtmKernel(), "TeSysT", frame, new SimulatedDevice("TeSysT"), out _);
            try
            {
                string call = TeSysUDeviceTests.Call(dtm, editor);
                T[] seen = new T[2];
                var boxes = new System.Collections.Generic.List<string>();
                UiThread.Run(() =>
                {
                    T Open(System.Action use)
                    {
                        T value = default(T);
                        InActiveX(dtm, call, activeX =>
                        {
                            use();
                            // The editor runs a request that reaches its window once its message is handled.
                            Application.DoEvents();
                            value = read(activeX);
                        });
                        return value;
                    }
                    // A message box is closed, and what it said kept.
                    using (var answer = new Timer { Interval = 100 })
                    {
                        answer.Tick += delegate
                        {
                            foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToList())
                            {
                                boxes.Add(box.GetType().GetField("msgbox_text", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)?.GetValue(box) as string);
                                box.Close();
                            }
                        };
                        answer.Start();
                        if (sentBefore) Assert.True(TeSysUDeviceTests.Invoke(dtm, frame, request));
                        seen[0] = Open(() => Assert.True(sentBefore || TeSysUDeviceTests.Invoke(dtm, frame, request)));
                        seen[1] = Open(() => { });
                    }
                }, 120);
                Assert.Empty(boxes);
                return seen;
            }
            finally
            {
                DtmTests.ReleaseAsTheFrame(dtm);
            }
        }

        /// <summary>
        /// The controller's Operate screen, opened in the DTM's ActiveX before a change to expert mode (which releases
        /// the controller's module, its panels with it), then released as the frame closes its window: the window's
        /// close (which validates the screen's setting) and the ActiveX's release raise no error.
        /// </summary>
        [Fact]
        public void AScreenOpenedBeforeAModeChangeIsReleasedAsTheFrameClosesIt()
        {
            TeSysUDeviceTests.EndBinFolderWithASeparator();
            FrameDouble frame = new FrameDouble();
            TeSysTDtmKernel dtm = DtmTests.StartWithTopology(new TeSysTDtmKernel(), "TeSysT", frame, new SimulatedDevice("TeSysT"), out SystemDeviceBrick system);
            Form window = null;
            try
            {
                string call = TeSysUDeviceTests.Call(dtm, "Operate");
                UiThread.Run(() =>
                {
                    var activeX = new TeSysTHMIActiveX();
                    window = new Form { Size = new System.Drawing.Size(800, 500) };
                    Assert.True(activeX.Init(System.Guid.NewGuid().ToString(), call, dtm));
                    window.Controls.Add(activeX);
                    // As the frame's window: the ActiveX is asked on closing, and released once closed.
                    window.FormClosing += (sender, e) => e.Cancel = !activeX.PrepareToRelease();
                    window.FormClosed += (sender, e) => activeX.OnReadyToRelease();
                    window.Show();
                });
                frame.DialogChoice = "radioBtnExpert";
                Assert.True(TeSysUDeviceTests.Invoke(dtm, frame, "ChangeModeTypeService"));
                UiThread.Run(() =>
                {
                    // An exception in the window's messages reaches the frame's loop.
                    System.Exception error = null;
                    System.Threading.ThreadExceptionEventHandler toTheFrame = (sender, e) => error = e.Exception;
                    Application.ThreadException += toTheFrame;
                    try
                    {
                        Application.DoEvents();
                        window.Close();
                    }
                    finally
                    {
                        Application.ThreadException -= toTheFrame;
                    }
                    Assert.Null(error);
                }, 60);
                Assert.DoesNotContain(frame.Events, e => e.StartsWith("OnErrorMessage"));
            }
            finally
            {
                UiThread.Run(() => window?.Dispose(), 60);
                DtmTests.ReleaseAsTheFrame(dtm);
            }
        }

        /// <summary>
        /// Edit topology's firmware change, as TeSysTTopologyPanel's dialog makes it (the source configuration saved, another
        /// firmware chosen for the controller, the topology applied): the controller's module of that firmware
        /// loads, with the setting changed before. Edit topology then reopens the dialog on the topology in force,
        /// among the firmwares it offers, and each other firmware chosen there (the expansion following) loads.
        /// </summary>
        [Fact]
        public void AFirmwareChangeLoadsTheControllersModuleOfThatFirmwareWithItsSettings()
        {
            FrameDouble frame = new FrameDouble();
            TeSysTDtmKernel dtm = DtmTests.StartWithTopology(new TeSysTDtmKernel(), "TeSysT", frame, new SimulatedDevice("TeSysT"), out SystemDeviceBrick system);
            try
            {
                Assert.True(system.SubDevices["CONTROLLER"].ParametersManager.GetAttribute(SETTING).ChangeFromString(this, "77"));

                system.PrepareForEditTopology(false);
                Assert.True(FirmwareConfigurationConversionManager.SaveSourceConfiguration(system, "v2.5", "v1.9"));
                Assert.True(system.ParametersManager.GetAttribute(CONTROLLER_FIRMWARE).ChangeFromString(this, "v1.8"));
                Assert.True(system.ParametersManager.GetAttribute(EXPANSION + "CommercialReference").ChangeFromString(this, "LTMEV40BD"));
                Assert.True(system.ParametersManager.GetAttribute(EXPANSION + "FirmwareVersion").ChangeFromString(this, "v1.9"));
                system.ApplyTopology(true);

                Assert.Contains("LTMRMB_V18Standard", system.ParametersManager.GetAttribute(CONTROLLER_MODULE).AsString());
                Assert.Equal("77", system.SubDevices["CONTROLLER"].ParametersManager.GetAttribute(SETTING).AsString());

                // The dialog selects the firmwares in force in the lists of their supported values.
                foreach (string[] c in new[] { new[] { "v1.8", "v1.9", "v2.5", "v1.9", "LTMRMB_V25Standard" }, new[] { "v2.5", "v1.9", "v1.7", "v1.3", "LTMRMB_V1Standard" }, new[] { "v1.7", "v1.3", "v1.8", "v1.9", "LTMRMB_V18Standard" } })
                {
                    system.PrepareForEditTopology(false);
                    Assert.Equal(c[0], system.ParametersManager.GetAttribute(CONTROLLER_FIRMWARE).AsString());
                    Assert.Contains(c[0], (System.Collections.Generic.List<string>)system.ParametersManager.GetAttribute(CONTROLLER_FIRMWARE + "|PPT#SupportedValues").AsObject());
                    Assert.Equal(c[1], system.ParametersManager.GetAttribute(EXPANSION + "FirmwareVersion").AsString());
                    Assert.Contains(c[1], (System.Collections.Generic.List<string>)system.ParametersManager.GetAttribute(EXPANSION + "FirmwareVersion|PPT#SupportedValues").AsObject());
                    Assert.True(system.ParametersManager.GetAttribute(CONTROLLER_FIRMWARE).ChangeFromString(this, c[2]));
                    Assert.True(system.ParametersManager.GetAttribute(EXPANSION + "FirmwareVersion").ChangeFromString(this, c[3]));
                    system.ApplyTopology(true);
                    Assert.Contains(c[4], system.ParametersManager.GetAttribute(CONTROLLER_MODULE).AsString());
                }
            }
            finally
            {
                DtmTests.ReleaseAsTheFrame(dtm);
            }
        }

        /// <summary>
        /// Connected, to expert mode and back: the system services' handlers of the controller's status and
        /// configuration registers run to their end (the device status is shown, no error reaches the frame), and
        /// the controller keeps its parameters and Operate functions in expert mode.
        /// </summary>
        [Fact]
        public void ModeChangesKeepTheControllersFunctionsAndItsStatus()
        {
            FrameDouble frame = new FrameDouble();
            TeSysTDtmKernel dtm = DtmTests.StartWithTopology(new TeSysTDtmKernel(), "TeSysT", frame, new SimulatedDevice("TeSysT"), out SystemDeviceBrick system);
            try
            {
                void Run(string label, string choice = null)
                {
                    frame.DialogChoice = choice;
                    Assert.True(TeSysUDeviceTests.Invoke(dtm, frame, label), label);
                    Assert.DoesNotContain(frame.Events, e => e.StartsWith("OnErrorMessage"));
                }
                // The stand-in's expansion, as the topology dialog gives it.
                system.PrepareForEditTopology(false);
                Assert.True(system.ParametersManager.GetAttribute(EXPANSION + "CommercialReference").ChangeFromString(this, "LTMEV40BD"));
                Assert.True(system.ParametersManager.GetAttribute(EXPANSION + "FirmwareVersion").ChangeFromString(this, "v1.9"));
                system.ApplyTopology(true);
                Run("Connect");
                Assert.Equal("STATUS_CONF", system.ExtraDataParametersManager.GetAttribute("MDL#Environment|CFG#DTMStatusBar|PRM#DeviceStatus_Area|ATB#label.Text").AsString());
                Run("ChangeModeTypeService", "radioBtnExpert");
                Assert.Contains("label=\"Controller parameters\"", dtm.GetFunctions(FUNCTIONS_REQUEST));
                Assert.Contains("label=\"Operate\"", dtm.GetFunctions(FUNCTIONS_REQUEST));
                Run("ChangeModeTypeService", "radioBtnStandard");
                Run("Disconnect");
            }
            finally
            {
                DtmTests.ReleaseAsTheFrame(dtm);
            }
        }
    }
}
