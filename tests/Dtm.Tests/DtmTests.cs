using ArchitectureLayer;
using DeviceSimulator;
using RENLAVO.ProtMgr.Architecture;
using TeSysUDtm.Kernel;
using System.Linq;
using Xunit;

namespace Dtm.Tests
{
    /// <summary>
    /// The TeSysU DTM driven through the calls an FDT frame makes.
    /// </summary>
    [Collection("Dtm")]
    public class DtmTests
    {
        private const string DEVICE_TYPE = "<FDT xmlns:fdt=\"x-schema:FDTDataTypesSchema.xml\"><DtmInit><fdt:VersionInformation name=\"TeSysU\" version=\"1.0\"/></DtmInit></FDT>";
        private const string USER_INFO = "<FDT><FDTUserInformation projectName=\"P\" userName=\"U\" userLevel=\"planningEngineer\"/></FDT>";
        private const string FUNCTIONS_REQUEST = "<FDT operationPhase=\"engineering\"/>";
        private const string MODBUS_SL = "59629a40-285f-11db-a98b-0800200c9a66";

        internal static TeSysUDtmKernel StartNew(FrameDouble frame)
        {
            return Start(new TeSysUDtmKernel(), "TeSysU", frame);
        }

        /// <summary>
        /// A new DTM of that name, started as a frame starts it (Environment, InitNew, Config).
        /// </summary>
        internal static T Start<T>(T dtm, string name, FrameDouble frame) where T : TechnologicalKernel.DtmCore.DtmWrapper
        {
            dtm.InitNew();
            Assert.True(dtm.Environment(name + "_1", frame));
            Assert.True(dtm.InitNew(DEVICE_TYPE.Replace("TeSysU", name)));
            Assert.True(dtm.Config(USER_INFO));
            return dtm;
        }

        /// <summary>
        /// A new DTM of that name started by Start, on the device behind its channel, with its topology applied as
        /// the topology dialog's OK applies it.
        /// </summary>
        internal static T StartWithTopology<T>(T dtm, string name, FrameDouble frame, SimulatedDevice device, out RENLAVO.SysDev.Architecture.SystemDeviceBrick system) where T : TechnologicalKernel.DtmCore.DtmWrapper
        {
            Start(dtm, name, frame);
            frame.Dtm = dtm;
            Assert.True(dtm.SetCommunication(device));
            system = Kernel.Instance.ElementsProvider.GetElements<RENLAVO.SysDev.Architecture.SystemDeviceBrick>()[0];
            system.PrepareForEditTopology(true);
            system.ApplyTopology(true);
            return dtm;
        }

        /// <summary>
        /// Releases the DTM as the frame does: its channel first, then the DTM (and its system device, which lets go of
        /// the mode change's temp file for the next DTM).
        /// </summary>
        internal static void ReleaseAsTheFrame(TechnologicalKernel.DtmCore.DtmWrapper dtm)
        {
            dtm.PrepareToReleaseCommunication();
            dtm.ReleaseCommunication();
            dtm.PrepareToRelease();
        }

        [Fact]
        public void NewDtmIsEnabledByEnvironmentThenLoadedOneRunsWithItsData()
        {
            FrameDouble frame = new FrameDouble();
            TeSysUDtmKernel newDtm = new TeSysUDtmKernel();
            Assert.False(newDtm.Environment("TeSysU_1", frame));
            newDtm.InitNew();
            Assert.True(newDtm.Environment("TeSysU_1", frame));
            Assert.Equal("TeSysU", Kernel.Instance.DomainId);
            // Enabled: a second Environment is refused; the device type makes it run.
            Assert.False(newDtm.Environment("TeSysU_1", frame));
            Assert.True(newDtm.InitNew(DEVICE_TYPE));
            Assert.True(newDtm.Config(USER_INFO));
            Assert.Contains("label=\"Connect\"", newDtm.GetFunctions(FUNCTIONS_REQUEST));
            string savedData = Kernel.Instance.GetDataToSave();
            Assert.True(newDtm.PrepareToRelease());
            Assert.False(newDtm.PrepareToRelease());

            frame.Bag["DtmConfiguration"] = savedData;
            TeSysUDtmKernel loadedDtm = new TeSysUDtmKernel();
            loadedDtm.Load(frame, null);
            Assert.True(loadedDtm.Environment("TeSysU_2", frame));
            loadedDtm.Config(USER_INFO);
            Assert.Contains("label=\"Main settings\"", loadedDtm.GetFunctions(FUNCTIONS_REQUEST));
            frame.Bag.Clear();
            loadedDtm.Save(frame, true, true);
            // The same models with the same values; a model's configurations may come back in another order, and the
            // topology's loaded configurations, copied from the asked-for ones as the project opens, now hold their values.
            string resaved = Unzipped((string)frame.Bag["DtmConfiguration"]);
            foreach (System.Text.RegularExpressions.Match value in System.Text.RegularExpressions.Regex.Matches(Unzipped(savedData), "<Att [^>]*>")) Assert.Contains(value.Value, resaved);
            Assert.True(loadedDtm.PrepareToRelease());
        }

        [Fact]
        public void FunctionWithScreenGivesTheActiveXThatShowsIt()
        {
            FrameDouble frame = new FrameDouble();
            TeSysUDtmKernel dtm = StartNew(frame);
            try
            {
                string mainSettings = "<FDT xmlns:func=\"x-schema:DTMFunctionsSchema.xml\" xmlns:ops=\"x-schema:FDTOperationPhaseSchema.xml\"><FDTFunctionCall func:functionId=\"1\" ops:operationPhase=\"engineering\"/></FDT>";
                Assert.Equal("TeSysU.ActiveX", dtm.GetActiveXProgId(mainSettings));
                Assert.Equal("", dtm.GetActiveXProgId(mainSettings.Replace("\"1\"", "\"2\"")));
            }
            finally
            {
                dtm.PrepareToRelease();
            }
        }

        /// <summary>
        /// An ActiveX's messenger, as the DTM calls it back with the screens' events.
        /// </summary>
        private class ActiveXMessenger : IDTMUIMessaging.IDtmUICallbackMessaging
        {
            public readonly System.Collections.Generic.List<IDTMUIMessaging.IUIComMessage> Events = new System.Collections.Generic.List<IDTMUIMessaging.IUIComMessage>();
            public string Id { get { return "ActiveX"; } }
            public void DtmEventOccured(IDTMUIMessaging.IUIComMessage[] eventComMessages) { Events.AddRange(eventComMessages); }
            public void DtmAsynchronousResponseOccured(IDTMUIMessaging.IUIComMessage eventComMessages) { }
        }

        [Fact]
        public void ScreensEventsOfTheSystemDevicesMessengerReachTheActiveXs()
        {
            FrameDouble frame = new FrameDouble();
            TeSysUDtmKernel dtm = StartNew(frame);
            try
            {
                ActiveXMessenger activeX = new ActiveXMessenger();
                ((IDTMUIMessaging.IDtmUiMessaging)dtm).RegisterUICallbackMessaging(activeX);
                // What the GUI manager sends when a command sets a property on an open panel.
                object[] messenger = Kernel.Instance.ServicesManager.ExecuteInternalService("GetUIMessenger");
                ((GUIManager.UIMessenger.BusinessUIMessaging)messenger[1]).NotifyDtmEventOccured(new UIMessagesLibrary.UISpecificMessages.HMIEventMessage("CustomLogicPanel", "NewFile", 1));
                Assert.Single(activeX.Events);
            }
            finally
            {
                dtm.PrepareToRelease();
            }
        }

        [Fact]
        public void ConnectThenReadGoesThroughTheFramesChannelToTheDevice()
        {
            FrameDouble frame = new FrameDouble();
            TeSysUDtmKernel dtm = StartNew(frame);
            try
            {
                SimulatedDevice device = new SimulatedDevice();
                Assert.True(dtm.SetCommunication(device));
                IProtocolsManagerPort port = Kernel.Instance.ElementsProvider.GetElements<ProtocolsManagerBrick>()[0].protocolsManagerPort;
                port.SetWorkingPhysicalProtocol(MODBUS_SL);
                string connectionId = (string)port.Connect((byte)5, 1000)[0];
                Assert.Equal(new object[] { connectionId, "04D2ABCD" }, port.ExecuteCommunicationService("READ_PARAMETER", connectionId, 3, 2, 1000));
                port.Disconnect(connectionId, 1000);
            }
            finally
            {
                dtm.PrepareToRelease();
            }
        }

        /// <summary>
        /// The DTM's Connect function: the system device asks the frame for its danger dialog,
        /// the user answers; OK lets the connect run to the end, Cancel refuses it.
        /// </summary>
        [Theory]
        [InlineData("OK", true)]
        [InlineData("Cancel", false)]
        public void ConnectFunctionRunsOnceTheDangerDialogIsAnsweredOk(string answer, bool connected)
        {
            FrameDouble frame = new FrameDouble { DialogAnswer = answer };
            TeSysUDtmKernel dtm = StartNew(frame);
            frame.Dtm = dtm;
            try
            {
                Assert.True(dtm.SetCommunication(new SimulatedDevice()));
                string connect = System.Text.RegularExpressions.Regex.Match(dtm.GetFunctions(FUNCTIONS_REQUEST), "<Function [^>]*functionId=\"(\\d+)\"[^>]*label=\"Connect\"|<Function [^>]*label=\"Connect\"[^>]*functionId=\"(\\d+)\"").Groups.Cast<System.Text.RegularExpressions.Group>().Skip(1).First(g => g.Success).Value;
                string call = "<FDT xmlns:func=\"x-schema:DTMFunctionsSchema.xml\" xmlns:ops=\"x-schema:FDTOperationPhaseSchema.xml\"><FDTFunctionCall func:functionId=\"" + connect + "\" ops:operationPhase=\"engineering\"/></FDT>";
                Assert.Equal(connected, dtm.InvokeFunctionRequest("connect", call));
                Assert.Contains("OpenDialogActiveXControlRequest", frame.Events);
                // Accepted, the connect runs on the system device's service thread and tells the frame its end.
                for (int i = 0; connected && i < 100 && !frame.Events.Contains("OnInvokedFunctionFinished True"); i++) System.Threading.Thread.Sleep(100);
                Assert.Equal(connected, frame.Events.Contains("OnInvokedFunctionFinished True"));
                // Where it ends: the topology holds no device yet, so the connect synchronizes none.
                Assert.Equal("NO", Kernel.Instance.ElementsProvider.GetElements<RENLAVO.SysDev.Architecture.SystemDeviceBrick>()[0].ExtraDataParametersManager.GetAttribute("MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#Synchronized|ATB#value").AsString());
            }
            finally
            {
                dtm.PrepareToRelease();
            }
        }

        /// <summary>
        /// A function hidden from another thread (as the DTM's thread hides some while it applies a topology) while the
        /// functions are listed: a functions-changed event follows the list, and the list built on it shows the function
        /// hidden.
        /// </summary>
        [Fact]
        public void FunctionHiddenFromAnotherThreadWhileListedIsFollowedByAFunctionsChange()
        {
            FrameDouble frame = new FrameDouble { Lists = new System.Collections.Generic.List<string>() };
            TeSysUDtmKernel dtm = StartNew(frame);
            frame.Dtm = dtm;
            try
            {
                RENLAVO.FM.Architecture.FunctionsManagerBrick functions = Kernel.Instance.ElementsProvider.GetElements<RENLAVO.FM.Architecture.FunctionsManagerBrick>()[0];
                // The list sets its operation phase first: there, once, another thread hides Connect.
                ParametersManager.Valorizations.Attributes.IAttribute phase = functions.parametersManager.GetAttribute("MDL#RENLAVO.FM.DatasModel|CFG#Datas|PRM#OperationPhase|ATB#value");
                ParametersManager.Valorizations.Attributes.IAttributeValueChangedHandler hide = null;
                hide = (sender, attribute) =>
                {
                    phase.ValueChanged -= hide;
                    System.Threading.Thread other = new System.Threading.Thread(() => functions.functionsProvider.HideFunctions(new[] { "Connect" }));
                    other.Start();
                    other.Join();
                };
                phase.ValueChanged += hide;
                dtm.GetFunctions("<FDT operationPhase=\"commissioning\"/>");
                for (int i = 0; i < 50 && frame.Lists.Count == 0; i++) System.Threading.Thread.Sleep(100);
                Assert.Matches("label=\"Connect\"[^<]*<Status [^>]*hidden=\"1\"", Assert.Single(frame.Lists));
            }
            finally
            {
                dtm.PrepareToRelease();
            }
        }

        /// <summary>
        /// The saved data's text with every zipped part (a 4-byte length, then gzip, in base64) opened in place and the
        /// configurations of each model sorted.
        /// </summary>
        private static string Unzipped(string data)
        {
            return System.Text.RegularExpressions.Regex.Replace(data, ">([A-Za-z0-9+/=]{16,})<", match =>
            {
                byte[] zipped = System.Convert.FromBase64String(match.Groups[1].Value);
                using (var gzip = new System.IO.Compression.GZipStream(new System.IO.MemoryStream(zipped, 4, zipped.Length - 4), System.IO.Compression.CompressionMode.Decompress))
                using (var reader = new System.IO.StreamReader(gzip))
                {
                    string text = Unzipped(reader.ReadToEnd());
                    var configs = System.Text.RegularExpressions.Regex.Matches(text, "<Config [^>]*/>|<Config [^>]*>.*?</Config>");
                    var sorted = new System.Collections.Generic.List<string>();
                    foreach (System.Text.RegularExpressions.Match config in configs) sorted.Add(config.Value);
                    sorted.Sort(System.StringComparer.Ordinal);
                    return ">" + (sorted.Count > 0 && sorted.Count == configs.Count && string.Concat(sorted).Length == text.Length ? string.Concat(sorted) : text) + "<";
                }
            });
        }
    }
}
