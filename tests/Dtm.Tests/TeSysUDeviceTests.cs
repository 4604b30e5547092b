using ArchitectureLayer;
using DeviceSimulator;
using RENLAVO.SysDev.Architecture;
using TeSysUDtm.Kernel;
using Xunit;

namespace Dtm.Tests
{
    /// <summary>
    /// The TeSysU DTM with a topology: its base, control unit and module loaded from the DTM's data, against the
    /// device stand-in behind the frame's channel.
    /// </summary>
    [Collection("Dtm")]
    public class TeSysUDeviceTests
    {
        private const string FUNCTIONS_REQUEST = "<FDT operationPhase=\"engineering\"/>";
        private const string FLC = "MDL#DeviceParameters|CFG#conf1|PRM#00096|ATB#Value";
        private const string LANGUAGE = "MDL#DeviceParameters|CFG#conf1|PRM#00650|ATB#Value";
        private const string STATUS = "MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#ConnexionStatus|ATB#value";

        /// <summary>
        /// Runs the DTM's function of that label as the frame's menu does, and waits for the end it tells the frame.
        /// </summary>
        internal static bool Invoke(TechnologicalKernel.DtmCore.DtmWrapper dtm, FrameDouble frame, string label)
        {
            string call = Call(dtm, label);
            frame.Events.Clear();
            if (!dtm.InvokeFunctionRequest(label, call)) return false;
            for (int i = 0; i < 300 && !frame.Events.Exists(e => e.StartsWith("OnInvokedFunctionFinished")); i++) System.Threading.Thread.Sleep(100);
            return frame.Events.Contains("OnInvokedFunctionFinished True");
        }

        /// <summary>
        /// The frame's call of the DTM's function of that label (or name).
        /// </summary>
        internal static string Call(TechnologicalKernel.DtmCore.DtmWrapper dtm, string label)
        {
            var match = System.Text.RegularExpressions.Regex.Match(dtm.GetFunctions(FUNCTIONS_REQUEST), "<Function [^>]*label=\"" + label + "\"[^>]*functionId=\"(\\d+)\"|<Function [^>]*functionId=\"(\\d+)\" fdt:name=\"" + label + "\"");
            string id = match.Groups[1].Value + match.Groups[2].Value;
            return "<FDT xmlns:func=\"x-schema:DTMFunctionsSchema.xml\" xmlns:ops=\"x-schema:FDTOperationPhaseSchema.xml\"><FDTFunctionCall func:functionId=\"" + id + "\" ops:operationPhase=\"engineering\"/></FDT>";
        }

        /// <summary>
        /// A new TeSysU DTM on the stand-in whose topology (the model's: a LUB32 base, a LUCM32BL V3.3 control unit, a
        /// LULC031 module, the stand-in's own) is applied as the topology dialog's OK applies it.
        /// </summary>
        private static TeSysUDtmKernel StartWithTopology(FrameDouble frame, SimulatedDevice device, out SystemDeviceBrick system)
        {
            return DtmTests.StartWithTopology(new TeSysUDtmKernel(), "TeSysU", frame, device, out system);
        }

        /// <summary>
        /// The GUI manager appends a dialog's presenter assembly to the bin folder, which ends with a separator in the
        /// program but not in the test host.
        /// </summary>
        internal static void EndBinFolderWithASeparator()
        {
            var setup = (System.AppDomainSetup)typeof(System.AppDomain).GetProperty("SetupInformationNoCopy", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(System.AppDomain.CurrentDomain);
            setup.ApplicationBase = System.AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/') + "/";
        }

        [Fact]
        public void AppliedTopologyLoadsItsDevicesWhichTransferAndAreSavedAndOpened()
        {
            FrameDouble frame = new FrameDouble();
            SimulatedDevice device = new SimulatedDevice();
            TeSysUDtmKernel dtm = StartWithTopology(frame, device, out SystemDeviceBrick system);
            try
            {
                Assert.Equal(new[] { "BASE", "CONTROLUNIT", "MODULE" }, new System.Collections.Generic.List<string>(system.SubDevices.Keys).ToArray());
                Assert.Contains("label=\"Fault reset\"", dtm.GetFunctions(FUNCTIONS_REQUEST));

                // Uploaded, the control unit's settings are the stand-in's registers; a changed one, downloaded, is its register.
                Assert.True(Invoke(dtm, frame, "Transfer device to PC"));
                ParametersManager.Architecture.IParametersManagerPort controlUnit = system.SubDevices["CONTROLUNIT"].ParametersManager;
                Assert.Equal("120", controlUnit.GetAttribute(FLC).AsString());
                Assert.Equal("2", controlUnit.GetAttribute(LANGUAGE).AsString());
                controlUnit.GetAttribute(LANGUAGE).ChangeFromString(this, "5");
                Assert.True(Invoke(dtm, frame, "Transfer PC to device"));
                Assert.Equal(5, device.Map.Registers[650]);

                // Saved, then opened in a new DTM: the same topology and values.
                frame.Bag.Clear();
                dtm.Save(frame, true, true);
            }
            finally
            {
                dtm.PrepareToRelease();
            }
            TeSysUDtmKernel opened = new TeSysUDtmKernel();
            opened.Load(frame, null);
            try
            {
                Assert.True(opened.Environment("TeSysU_2", frame));
                system = Kernel.Instance.ElementsProvider.GetElements<SystemDeviceBrick>()[0];
                Assert.Equal(new[] { "BASE", "CONTROLUNIT", "MODULE" }, new System.Collections.Generic.List<string>(system.SubDevices.Keys).ToArray());
                Assert.Equal("5", system.SubDevices["CONTROLUNIT"].ParametersManager.GetAttribute(LANGUAGE).AsString());
                Assert.Equal("LUCM32BL", system.ParametersManager.GetAttribute("MDL#Topology|CFG#CONTROLUNIT_Current|PRM#CONTROLUNIT_Identification|ATB#CONTROLUNIT_CommercialReference").AsString());
            }
            finally
            {
                opened.PrepareToRelease();
            }
        }
    
        /// <summary>
        /// The control unit's Scope function has the scope screen, which the frame opens in the DTM's ActiveX.
        /// </summary>
        [Fact]
        public void ControlUnitsScopeFunctionGivesTheScopeScreen()
        {
            FrameDouble frame = new FrameDouble();
            TeSysUDtmKernel dtm = StartWithTopology(frame, new SimulatedDevice(), out SystemDeviceBrick system);
            try
            {
                Assert.Equal("TeSysU.ActiveX", dtm.GetActiveXProgId(Call(dtm, "Scope")));
            }
            finally
            {
                dtm.PrepareToRelease();
            }
        }

        /// <summary>
        /// Connected, the topology being the stand-in's, the system device goes online and its synchronization loops
        /// keep the connection (no connection lost); then it disconnects.
        /// </summary>
        [Fact]
        public void ConnectGoesOnlineAndSynchronizesUntilDisconnect()
        {
            FrameDouble frame = new FrameDouble();
            TeSysUDtmKernel dtm = StartWithTopology(frame, new SimulatedDevice(), out SystemDeviceBrick system);
            try
            {
                Assert.True(dtm.InvokeFunctionRequest("connect", Call(dtm, "Connect")));
                for (int i = 0; i < 100 && system.ExtraDataParametersManager.GetAttribute(STATUS).AsString() != "ONLINE"; i++) System.Threading.Thread.Sleep(100);
                System.Threading.Thread.Sleep(3000);
                Assert.Equal("ONLINE", system.ExtraDataParametersManager.GetAttribute(STATUS).AsString());
                Assert.Equal("YES", system.ExtraDataParametersManager.GetAttribute("MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#Synchronized|ATB#value").AsString());
                Assert.DoesNotContain(frame.Events, e => e.StartsWith("OnErrorMessage"));
                Assert.True(Invoke(dtm, frame, "Disconnect"));
            }
            finally
            {
                dtm.PrepareToRelease();
            }
        }

        /// <summary>
        /// Connected and disconnected, then going online (which runs the connect and answers its result) on a stand-in
        /// whose control unit is no longer the topology's (a LUCM12BL): the reference check refuses that connect.
        /// </summary>
        [Fact]
        public void AConnectRefusedAfterAnEarlierOneAnswersFalse()
        {
            FrameDouble frame = new FrameDouble();
            SimulatedDevice device = new SimulatedDevice();
            TeSysUDtmKernel dtm = StartWithTopology(frame, device, out SystemDeviceBrick system);
            try
            {
                Assert.True(Invoke(dtm, frame, "Connect"));
                Assert.True(Invoke(dtm, frame, "Disconnect"));
                device.Map.Registers[66] = 0x3132;
                Assert.Equal(new object[] { false }, Kernel.Instance.ServicesManager.ExecuteInternalService("GoOnlineService"));
                Assert.Equal("OFFLINE", system.ExtraDataParametersManager.GetAttribute(STATUS).AsString());
            }
            finally
            {
                dtm.PrepareToRelease();
            }
        }

        /// <summary>
        /// Disconnected, then released at once as the frame's Exit releases it, while the connection's last loop still
        /// tells the connect service of its end (held here past the disconnect's return): that end meets the released
        /// system device with no exception.
        /// </summary>
        [Fact]
        public void ADtmReleasedRightAfterItsDisconnectLetsTheConnectionsLastEndFinish()
        {
            FrameDouble frame = new FrameDouble();
            TeSysUDtmKernel dtm = StartWithTopology(frame, new SimulatedDevice(), out SystemDeviceBrick system);
            var released = new System.Threading.ManualResetEvent(false);
            try
            {
                Assert.True(Invoke(dtm, frame, "Connect"));
                system.ExtraDataParametersManager.GetAttribute("MDL#Environment|CFG#States|CFG#ApplicativeStates|ATB#DTMSynchronizedMode").ValueChanged += (sender, attribute) => released.WaitOne(10000);
                Assert.True(Invoke(dtm, frame, "Disconnect"));
            }
            finally
            {
                DtmTests.ReleaseAsTheFrame(dtm);
                released.Set();
            }
            System.Threading.Thread.Sleep(1000);
            Assert.DoesNotContain(frame.Events, e => e.StartsWith("OnErrorMessage"));
        }

        /// <summary>
        /// Connected, Transfer PC to device locks the keypad, writes a changed full load current and unlocks it, the
        /// device staying connected; Transfer device to PC gives the device's value back after a local change.
        /// </summary>
        [Fact]
        public void ConnectedTransfersWriteAndReadTheDeviceAndStayConnected()
        {
            FrameDouble frame = new FrameDouble();
            SimulatedDevice device = new SimulatedDevice();
            TeSysUDtmKernel dtm = StartWithTopology(frame, device, out SystemDeviceBrick system);
            try
            {
                // Connected: the device's settings read, the synchronization running.
                Assert.True(Invoke(dtm, frame, "Connect"));
                ParametersManager.Architecture.IParametersManagerPort controlUnit = system.SubDevices["CONTROLUNIT"].ParametersManager;
                Assert.Equal("120", controlUnit.GetAttribute(FLC).AsString());
                controlUnit.GetAttribute(FLC).ChangeFromString(this, "100");
                Assert.True(Invoke(dtm, frame, "Transfer PC to device"));
                Assert.Equal(100, device.Map.Registers[96]);
                Assert.Equal(0, device.Map.Registers[601] & 1);
                controlUnit.GetAttribute(FLC).ChangeFromString(this, "110");
                Assert.True(Invoke(dtm, frame, "Transfer device to PC"));
                Assert.Equal("100", controlUnit.GetAttribute(FLC).AsString());
                Assert.DoesNotContain(frame.Events, e => e.StartsWith("OnErrorMessage"));
                Assert.Equal("ONLINE", system.ExtraDataParametersManager.GetAttribute(STATUS).AsString());
                Assert.True(Invoke(dtm, frame, "Disconnect"));
            }
            finally
            {
                dtm.PrepareToRelease();
            }
        }

        /// <summary>
        /// Downloaded from the frame's Device menu, then refused by the device (its fault register set, the tool's box
        /// that says so answered): the refused download ends failed, not with the success of the one before.
        /// </summary>
        [Fact]
        public void ADownloadRefusedAfterOneThatWentThroughEndsFailed()
        {
            FrameDouble frame = new FrameDouble();
            SimulatedDevice device = new SimulatedDevice();
            TeSysUDtmKernel dtm = StartWithTopology(frame, device, out SystemDeviceBrick system);
            try
            {
                Assert.Equal("OnDownloadFinished True", Transfer(dtm, frame));
                device.Map.Registers[452] = 1;
                Assert.Equal("OnDownloadFinished False", Transfer(dtm, frame));
            }
            finally
            {
                dtm.PrepareToRelease();
            }
        }

        /// <summary>
        /// The frame's Device > Download (or Upload), waited for until the DTM tells its end (a message box it shows
        /// meanwhile closed).
        /// </summary>
        internal static string Transfer(TechnologicalKernel.DtmCore.DtmWrapper dtm, FrameDouble frame, string transfer = "Download")
        {
            frame.Events.Clear();
            var online = (Jigfdt.Fdt100.IDtmOnlineParameter)dtm;
            Assert.True(transfer == "Upload" ? online.UploadRequest(System.Guid.NewGuid().ToString(), "") : online.DownloadRequest(System.Guid.NewGuid().ToString(), ""));
            for (int i = 0; i < 300 && !frame.Events.Exists(e => e.StartsWith("On" + transfer + "Finished")); i++)
            {
                foreach (System.Windows.Forms.Form box in System.Linq.Enumerable.ToList(System.Linq.Enumerable.Cast<System.Windows.Forms.Form>(System.Windows.Forms.Application.OpenForms)))
                {
                    if (box.GetType().Name == "MessageBoxForm") box.BeginInvoke(new System.Action(box.Close));
                }
                System.Threading.Thread.Sleep(100);
            }
            return System.Linq.Enumerable.FirstOrDefault(frame.Events, e => e.StartsWith("On" + transfer + "Finished"));
        }

        /// <summary>
        /// Closed while connected, as the frame closes it (its channel released, then the DTM), the DTM ends its
        /// connection first; a new DTM then starts.
        /// </summary>
        [Fact]
        public void ClosingAConnectedDtmDisconnectsBeforeItsChannelIsReleased()
        {
            FrameDouble frame = new FrameDouble();
            TeSysUDtmKernel dtm = StartWithTopology(frame, new SimulatedDevice(), out SystemDeviceBrick system);
            try
            {
                Assert.True(Invoke(dtm, frame, "Connect"));
                Assert.Equal("ONLINE", system.ExtraDataParametersManager.GetAttribute(STATUS).AsString());
                // The frame's order: the channel's release asked for (nothing to prepare: the connection is the DTM's own),
                // the channel released, then the DTM.
                dtm.PrepareToReleaseCommunication();
                Assert.True(dtm.ReleaseCommunication());
                Assert.Equal("OFFLINE", system.ExtraDataParametersManager.GetAttribute(STATUS).AsString());
            }
            finally
            {
                dtm.PrepareToRelease();
            }
            DtmTests.StartNew(frame).PrepareToRelease();
        }

        /// <summary>
        /// Connected, a slow capture leaves the screens' editing mode as it is (the scope's Stop stays enabled) while
        /// the synchronization keeps the values; Stop ends it.
        /// </summary>
        [Fact]
        public void ConnectedSlowCaptureKeepsTheEditingModeAndStops()
        {
            FrameDouble frame = new FrameDouble();
            TeSysUDtmKernel dtm = StartWithTopology(frame, new SimulatedDevice(), out SystemDeviceBrick system);
            try
            {
                Assert.True(dtm.InvokeFunctionRequest("connect", Call(dtm, "Connect")));
                for (int i = 0; i < 100 && system.ScopeInterface == null; i++) System.Threading.Thread.Sleep(100);
                ScopeGUI.ScopeGUIBrick scope = Kernel.Instance.ElementsProvider.GetElements<ScopeGUI.ScopeGUIBrick>()[0];
                system.ScopeInterface.ScopeConfig.SelectedScopeAttr.ChangeFromString(this, "SlowScope");
                var editingModeChanges = new System.Collections.Generic.List<string>();
                system.ExtraDataParametersManager.GetAttribute("MDL#Environment|CFG#States|CFG#ApplicativeStates|ATB#EditingMode")
                      .ValueChanged += (sender, attribute) => { lock (editingModeChanges) editingModeChanges.Add(attribute.AsString()); };

                scope.ServicesManager.GetService<ScopeGUI.Architecture.IScopeServices>().StartAcquisition();
                for (int i = 0; i < 100 && !scope.ScopeConfiguration.Acquisition.Run; i++) System.Threading.Thread.Sleep(100);
                System.Threading.Thread.Sleep(2000);
                Assert.Equal(ScopeGUI.ScopeStates.WAITING, scope.ScopeConfiguration.Acquisition.ScopeStateCurrent);
                lock (editingModeChanges) Assert.Empty(editingModeChanges);

                scope.ServicesManager.GetService<ScopeGUI.Architecture.IScopeServices>().StopAcquisition();
                for (int i = 0; i < 100 && scope.ScopeConfiguration.Acquisition.Run; i++) System.Threading.Thread.Sleep(100);
                Assert.Equal(ScopeGUI.ScopeStates.STOPPED, scope.ScopeConfiguration.Acquisition.ScopeStateCurrent);
                Assert.True(Invoke(dtm, frame, "Disconnect"));
            }
            finally
            {
                dtm.PrepareToRelease();
            }
        }

        /// <summary>
        /// Closed as the frame closes it while a capture runs, the DTM refuses (its disconnect refused until the capture
        /// stops): it keeps its channel and its connection, and is not released under its synchronization.
        /// </summary>
        [Fact]
        public void ClosingADtmDuringACaptureIsRefusedAndLeavesItConnected()
        {
            FrameDouble frame = new FrameDouble();
            TeSysUDtmKernel dtm = StartWithTopology(frame, new SimulatedDevice(), out SystemDeviceBrick system);
            ScopeGUI.ScopeGUIBrick scope = null;
            try
            {
                Assert.True(Invoke(dtm, frame, "Connect"));
                scope = Kernel.Instance.ElementsProvider.GetElements<ScopeGUI.ScopeGUIBrick>()[0];
                scope.ServicesManager.GetService<ScopeGUI.Architecture.IScopeServices>().StartAcquisition();
                scope.ServicesManager.GetService<ScopeGUI.Architecture.IScopeServices>().ForceTriggerStart();
                for (int i = 0; i < 100 && scope.ScopeConfiguration.Acquisition.ScopeStateCurrent != ScopeGUI.ScopeStates.TRIGGERING; i++) System.Threading.Thread.Sleep(100);
                Assert.Equal(ScopeGUI.ScopeStates.TRIGGERING, scope.ScopeConfiguration.Acquisition.ScopeStateCurrent);

                dtm.PrepareToReleaseCommunication();
                Assert.False(dtm.ReleaseCommunication());
                Assert.False(dtm.PrepareToRelease());
                Assert.Contains(frame.Events, e => e.Contains("DISCONNECT_REFUSED_DURING_SCOPE_ACQUISITION"));
                Assert.Equal("ONLINE", system.ExtraDataParametersManager.GetAttribute(STATUS).AsString());
            }
            finally
            {
                scope?.ServicesManager.GetService<ScopeGUI.Architecture.IScopeServices>().StopAcquisition();
                for (int i = 0; i < 100 && scope != null && scope.ScopeConfiguration.Acquisition.Run; i++) System.Threading.Thread.Sleep(100);
                Invoke(dtm, frame, "Disconnect");
                dtm.ReleaseCommunication();
                dtm.PrepareToRelease();
            }
        }

        /// <summary>
        /// Edit topology runs the system device's edit service, which asks the frame for the topology dialog box;
        /// cancelled, the topology stays as it was.
        /// </summary>
        [Fact]
        public void EditTopologyOpensTheTopologyDialogBox()
        {
            EndBinFolderWithASeparator();
            FrameDouble frame = new FrameDouble { DialogAnswer = "BUTTON_CANCEL" };
            TeSysUDtmKernel dtm = StartWithTopology(frame, new SimulatedDevice(), out SystemDeviceBrick system);
            try
            {
                Assert.True(Invoke(dtm, frame, "Edit topology"), string.Join("|", frame.Events));
                Assert.Contains("OpenDialogActiveXControlRequest", frame.Events);
                Assert.Equal(new[] { "BASE", "CONTROLUNIT", "MODULE" }, new System.Collections.Generic.List<string>(system.SubDevices.Keys).ToArray());
            }
            finally
            {
                dtm.PrepareToRelease();
            }
        }

        /// <summary>
        /// Edit topology opens its dialog on the topology in force, which OK keeps; each control unit firmware and
        /// module reference that the dialog offers then loads a module, in standard mode and in expert mode.
        /// </summary>
        [Fact]
        public void EditTopologyOpensOnTheTopologyInForceAndEachChoiceItOffersLoads()
        {
            EndBinFolderWithASeparator();
            FrameDouble frame = new FrameDouble { DialogAnswer = "BUTTON_OK" };
            TeSysUDtmKernel dtm = StartWithTopology(frame, new SimulatedDevice(), out SystemDeviceBrick system);
            try
            {
                Assert.True(Invoke(dtm, frame, "Edit topology"), string.Join("|", frame.Events));
                Assert.Equal("LUCM32BL", system.ParametersManager.GetAttribute("MDL#Topology|CFG#CONTROLUNIT_Current|PRM#CONTROLUNIT_Identification|ATB#CONTROLUNIT_CommercialReference").AsString());
                Assert.Contains("LULC031Standard", system.ParametersManager.GetAttribute("MDL#Topology|CFG#System_Current|CFG#MODULE_Current|ATB#DeviceModuleToLoad").AsString());
                // Expert mode (IsStandardMode "NO") is the one that a SoMachine or PS3 frame sets.
                foreach (string mode in new[] { "YES", "NO" })
                {
                    foreach (string choice in new[] { "BASE_CommercialReference LUB12 LUB", "CONTROLUNIT_FirmwareVersion V3.2 LUCMX_V32", "CONTROLUNIT_FirmwareVersion V3.3 LUCMX_V33", "MODULE_CommercialReference LULC033 LULC033", "MODULE_CommercialReference LULC08 LULC08", "MODULE_CommercialReference LULC09 LULC09", "MODULE_CommercialReference LULC07 LULC07", "MODULE_CommercialReference LULC15 LULC15", "MODULE_CommercialReference LULC031 LULC031" })
                    {
                        string[] c = choice.Split(' ');
                        string slot = c[0].Split('_')[0];
                        string identification = "MDL#Topology|CFG#" + slot + "_Temp|PRM#" + slot + "_Identification|ATB#";
                        system.PrepareForEditTopology(false);
                        system.ParametersManager.GetAttribute(identification + slot + "_IsStandardMode").ChangeFromString(this, mode);
                        Assert.True(system.ParametersManager.GetAttribute(identification + c[0]).ChangeFromString(this, c[1]));
                        system.ApplyTopology(true);
                        Assert.EndsWith(c[2] + (mode == "YES" ? "Standard}" : "}"), system.ParametersManager.GetAttribute("MDL#Topology|CFG#System_Current|CFG#" + slot + "_Current|ATB#DeviceModuleToLoad").AsString());
                    }
                }
            }
            finally
            {
                dtm.PrepareToRelease();
            }
        }

        /// <summary>
        /// The scope open, the topology applied from the frame's UI thread (the topology dialog's OK, another control
        /// unit firmware) returns: the scope's reload, which the released control unit's leaving the devices tree runs
        /// on the DTM's thread through Invoke, gets to that thread while it waits for the apply's answer.
        /// </summary>
        [Fact]
        public void ATopologyAppliedFromTheUiThreadWithTheScopeOpenReturns()
        {
            EndBinFolderWithASeparator();
            FrameDouble frame = new FrameDouble();
            TeSysUDtmKernel dtm = StartWithTopology(frame, new SimulatedDevice(), out SystemDeviceBrick system);
            try
            {
                ExtGUILibrary.Tests.UiThread.Run(() => ApplyV32WithTheScopeOpen(dtm, system), 60);
                Assert.Contains("LUCMX_V32", system.ParametersManager.GetAttribute("MDL#Topology|CFG#System_Current|CFG#CONTROLUNIT_Current|ATB#DeviceModuleToLoad").AsString());
            }
            finally
            {
                // What the DTM still has for the screens' thread (a hung apply's) is run there before the release.
                ExtGUILibrary.Tests.UiThread.Run(() => { var queued = dtm.BeginSendNoComMessages(new KernelInterfaces.Techno.UiRequestMessage[0]); while (!queued.IsCompleted) System.Windows.Forms.Application.DoEvents(); }, 60);
                DtmTests.ReleaseAsTheFrame(dtm);
            }
        }

        /// <summary>
        /// The same with the thread's queue never empty, a control on it repainting itself without pause (the
        /// function-block editor's canvas in Mono's drag loop): the apply returns while the control still repaints.
        /// </summary>
        [Fact]
        public void ATopologyAppliedFromAUiThreadWhoseQueueIsNeverEmptyReturns()
        {
            EndBinFolderWithASeparator();
            FrameDouble frame = new FrameDouble();
            TeSysUDtmKernel dtm = StartWithTopology(frame, new SimulatedDevice(), out SystemDeviceBrick system);
            try
            {
                ExtGUILibrary.Tests.UiThread.Run(() =>
                {
                    using (var window = new System.Windows.Forms.Form())
                    {
                        var canvas = new Repainting { Until = System.DateTime.Now.AddSeconds(20) };
                        window.Controls.Add(canvas);
                        window.Show();
                        ApplyV32WithTheScopeOpen(dtm, system);
                        Assert.True(System.DateTime.Now < canvas.Until, "The apply returned only once the control stopped repainting");
                        canvas.Until = System.DateTime.MinValue;
                    }
                }, 60);
                Assert.Contains("LUCMX_V32", system.ParametersManager.GetAttribute("MDL#Topology|CFG#System_Current|CFG#CONTROLUNIT_Current|ATB#DeviceModuleToLoad").AsString());
            }
            finally
            {
                DtmTests.ReleaseAsTheFrame(dtm);
            }
        }

        /// <summary>
        /// The scope open, the topology dialog's OK with control unit firmware V3.2, on the calling thread.
        /// </summary>
        private void ApplyV32WithTheScopeOpen(TeSysUDtmKernel dtm, SystemDeviceBrick system)
        {
            TeSysTDeviceTests.InActiveX(dtm, Call(dtm, "Scope"), scope =>
                TeSysTDeviceTests.InActiveX(dtm, Call(dtm, "Create topology"), topology =>
                {
                    Assert.True(system.ParametersManager.GetAttribute("MDL#Topology|CFG#CONTROLUNIT_Temp|PRM#CONTROLUNIT_Identification|ATB#CONTROLUNIT_FirmwareVersion").ChangeFromString(this, "V3.2"));
                    ((System.Windows.Forms.Button)topology.Controls.Find("psButtonOK", true)[0]).PerformClick();
                }));
        }

        /// <summary>
        /// A control that repaints itself without pause until then.
        /// </summary>
        private class Repainting : System.Windows.Forms.Control
        {
            public System.DateTime Until;

            protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
            {
                if (System.DateTime.Now < Until) Invalidate();
            }
        }

        /// <summary>
        /// The TeSysU menu commands, each confirmed with its default button: the fault reset sets bit 3 of command
        /// register 1 (704), clear statistics writes its command (2) to command register 2 (705), the shunt test its
        /// command (4096) to command register 1; each reports the command done.
        /// </summary>
        [Fact]
        public void MenuCommandsWriteTheirCommandRegistersAndReport()
        {
            FrameDouble frame = new FrameDouble();
            SimulatedDevice device = new SimulatedDevice();
            TeSysUDtmKernel dtm = StartWithTopology(frame, device, out SystemDeviceBrick system);
            try
            {
                Assert.True(Invoke(dtm, frame, "Fault reset"));
                Assert.Equal(8, device.Map.Registers[704]);
                Assert.Contains(frame.Events, e => e.Contains("REPORT_COMMANDOK"));
                Assert.True(Invoke(dtm, frame, "Clear statistics"));
                Assert.Equal(2, device.Map.Registers[705]);
                Assert.Contains(frame.Events, e => e.Contains("REPORT_COMMANDOK"));
                Assert.True(Invoke(dtm, frame, "Shunt test"));
                Assert.Equal(4096, device.Map.Registers[704]);
            }
            finally
            {
                dtm.PrepareToRelease();
            }
        }
    }
}
