/*
 * These tests drive the program's architecture through AKLoaderTL, with the test class acting as
 * the frame. The loader is started with StartArchi from a base directory and optional saved
 * project text. The tests call the internal and asynchronous services a frame calls, passing XML
 * argument strings, and StopArchi runs in finally blocks so the architecture stops even after a
 * failed assertion. LogMessage gathers what the loader reports; these messages serve as assertion
 * text and as proof that an error was reported. Some tests start from the bin folder's
 * configuration, others from data\SystemDeviceTest. Topology tests place a generic device in slot
 * 1 through the static Kernel.Instance, and one test parses a loader file without starting
 * anything.
 */
using System;
using System.Collections.Generic;
using System.IO;
using AKLoaderTechnoLayer;
using ArchitectureLayer;
using RENLAVO.SysDev.Architecture;
using Xunit;

namespace SystemDevice.Tests
{
    /// <summary>
    /// The system device in the program's architecture (AKLoader's kernel.config), started as the frame starts it.
    /// </summary>
    [Collection("Frame")]
    public class SystemDeviceTests : AKLoaderTL.IDemoFrame
    {
        /// <summary>
        /// Holds "&lt;group&gt; &lt;message&gt;" entries passed in by the loader.
        /// </summary>
        private readonly List<string> messages = new List<string>();
        private readonly AKLoaderTL akLoaderTL = new AKLoaderTL();

        public void LogMessage(string messageGroup, string message)
        {
            // The lock keeps calls that arrive on several threads from corrupting the list.
            lock (messages)
            {
                messages.Add(messageGroup + " " + message);
            }
        }

        public string ExecuteExternalService(string serviceId, string arguments)
        {
            // Every external service request gets null, because this frame offers no external
            // services.
            return null;
        }

        private void Start()
        {
            // Starts from the bin folder with no project text, so the architecture comes up from
            // its own configuration.
            Assert.True(akLoaderTL.StartArchi(this, AppDomain.CurrentDomain.BaseDirectory, null), string.Join("\n", messages));
        }

        [Fact]
        public void GetUIMessengerAnswersTheBusinessMessenger()
        {
            Start();
            try
            {
                object[] answer = akLoaderTL.ExecuteInternalService("GetUIMessenger");
                // The answer must be a two-element array whose first element is the true success
                // flag.
                Assert.True(answer.Length == 2 && (bool)answer[0], string.Join("\n", messages));
                Assert.NotNull(answer[1]);
                // The messenger handed out must be the very object the system device's GUI manager
                // uses for business messages.
                Assert.Same(Kernel.Instance.ElementsProvider.GetElements<SystemDeviceBrick>()[0].guiManager.GetBusinessUiMessaging(), answer[1]);
            }
            finally
            {
                akLoaderTL.StopArchi();
            }
        }

        [Fact]
        public void FunctionIdsAreAnsweredThroughTheSystemDevice()
        {
            Start();
            try
            {
                // Function id 0 maps to the safety popup service.
                Assert.Equal("<GetServiceIdRet serviceId=\"SafetyPopup.GenericSafetyDialogBox\"/>", akLoaderTL.ExecuteInternalService("GetServiceId", "<GetServiceIdArgs functionId=\"0\"/>"));
                Assert.Contains("<Function", akLoaderTL.ExecuteInternalService("GetFunctions", "<GetFunctionsArgs operationPhase=\"online\"/>"));

                // An unknown function id: no service id, the error is reported, nothing starts.
                Assert.Equal("", akLoaderTL.ExecuteInternalService("GetServiceId", "<GetServiceIdArgs functionId=\"99\"/>"));
                // The failed lookup is reported through the frame's log under the Error group.
                Assert.Contains(messages, m => m.StartsWith("Error KI_ErrorOccured") && m.Contains("ExecuteInternalService failed"));
                // Invoking the same unknown id starts nothing and answers started="false".
                Assert.Equal("<InvokeFunctionRequestRet started=\"false\"/>", akLoaderTL.ExecuteInternalService("InvokeFunctionRequest", "<InvokeFunctionRequestArgs functionId=\"99\" operationPhase=\"online\"/>"));
            }
            finally
            {
                akLoaderTL.StopArchi();
            }
        }

        /// <summary>
        /// Protocol id the frame sets as its current protocol in the protocol tests.
        /// </summary>
        private const string ModbusSerialLine = "59629a40-285f-11db-a98b-0800200c9a66";

        [Fact]
        public void TheProtocolOfTheFrameBringsTheDeviceServicesOfItsServicesFile()
        {
            // This configuration names ReadDeviceName among the device services of this protocol.
            Assert.True(akLoaderTL.StartArchi(this, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "SystemDeviceTest"), null), string.Join("\n", messages));
            try
            {
                SystemDeviceBrick system = Kernel.Instance.ElementsProvider.GetElements<SystemDeviceBrick>()[0];
                // Until a protocol is set, the protocol's device services are absent.
                Assert.False(system.SynchronousServiceExists("ReadDeviceName"));

                Assert.Equal("<SetCurrentProtocolRet accepted=\"true\"/>", akLoaderTL.ExecuteInternalService("SetCurrentProtocol", "<SetCurrentProtocolArgs protocolId=\"" + ModbusSerialLine + "\"/>"));
                // The service answers "<DeviceId>@<working protocol>": the system device "System"
                // on the protocol just set.
                Assert.Equal(new object[] { "System@" + ModbusSerialLine }, system.ExecuteSynchronousDeviceService("ReadDeviceName"));

                // The frame takes its channel back: the protocol's services go with it.
                Assert.Equal("<ReleaseCurrentProtocolRet released=\"true\"/>", akLoaderTL.ExecuteInternalService("ReleaseCurrentProtocol", "<ReleaseCurrentProtocolArgs/>"));
                // Releasing the protocol removes the service again.
                Assert.False(system.SynchronousServiceExists("ReadDeviceName"));
            }
            finally
            {
                akLoaderTL.StopArchi();
            }
        }

        [Fact]
        public void ConnectIsRefusedUntilTheFirstActivationDangerScreenIsAccepted()
        {
            Assert.True(akLoaderTL.StartArchi(this, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "SystemDeviceTest"), null), string.Join("\n", messages));
            try
            {
                // A protocol is set first so that Connect fails on the danger screen rather than
                // for lack of a channel.
                Assert.Equal("<SetCurrentProtocolRet accepted=\"true\"/>", akLoaderTL.ExecuteInternalService("SetCurrentProtocol", "<SetCurrentProtocolArgs protocolId=\"" + ModbusSerialLine + "\"/>"));

                // The system device's authorization shows the danger screen before the first
                // connection; the frame shows none here, so the user accepted nothing.
                Assert.Equal("False", akLoaderTL.ExecuteAsynchronousService("Connect", "<Connect/>"));
                SystemDeviceBrick system = Kernel.Instance.ElementsProvider.GetElements<SystemDeviceBrick>()[0];
                // The Synchronized state stays "NO", read through its full attribute path in the
                // extra-data parameters manager.
                Assert.Equal("NO", system.ExtraDataParametersManager.GetAttribute("MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#Synchronized|ATB#value").AsString());
                // A refused Connect leaves no running service behind.
                Assert.False(system.IsServiceRunning("Connect"));
            }
            finally
            {
                akLoaderTL.StopArchi();
            }
        }

        [Fact]
        public void GoingOnlineWithoutATopologyReturnsWhenNoIdentificationStarts()
        {
            Start();
            try
            {
                // No topology: going online asks for the DeepIdentify function, which no functions model holds, so
                // nothing starts and nothing will call back.
                System.Threading.Tasks.Task<object[]> goOnline = System.Threading.Tasks.Task.Run(() => akLoaderTL.ExecuteInternalService("GoOnlineService"));
                // The call runs on a task with a 30-second limit, so a call that never returns
                // fails the test instead of blocking the run.
                Assert.True(goOnline.Wait(30000), "GoOnlineService still waits");
                // Going online with no identification started answers a single false.
                Assert.Equal(new object[] { false }, goOnline.Result);
            }
            finally
            {
                akLoaderTL.StopArchi();
            }
        }

        /// <summary>
        /// The topology edit as the topology dialog does it: the generic device in slot 1, then applied.
        /// </summary>
        private void ApplyGenericDeviceInSlot1(SystemDeviceBrick system)
        {
            // The module path goes into the Slot1 temporary attribute. Preparing the edit and
            // applying it follow in this order, both with true.
            system.ParametersManager.GetAttribute("MDL#Topology|CFG#System_Temp|CFG#Slot1_Temp|ATB#DeviceModuleToLoad").ChangeFromString(this, "{data\\GenericDevice}");
            system.PrepareForEditTopology(true);
            system.ApplyTopology(true);
        }

        [Fact]
        public void ADeviceAppliedToTheTopologyGetsTheServicesOfItsServicesFile()
        {
            Start();
            try
            {
                SystemDeviceBrick system = Kernel.Instance.ElementsProvider.GetElements<SystemDeviceBrick>()[0];
                ApplyGenericDeviceInSlot1(system);

                // Slot 1 of the topology yields exactly one device brick, whose id is DEV#Slot1.
                DeviceBrick device = Assert.Single(Kernel.Instance.ElementsProvider.GetElements<DeviceBrick>(), d => d.DeviceId == "DEV#Slot1");
                // mbAddress 3 comes from the generic device's own parameter model.
                Assert.Equal("3", device.ParametersManager.GetAttribute("MDL#DeviceParameters|CFG#Settings|PRM#Speed|ATB#mbAddress").AsString());
                // As with the system device, a device's protocol services appear only once a
                // protocol is set.
                Assert.False(device.SynchronousServiceExists("UploadDevice"));

                Assert.Equal("<SetCurrentProtocolRet accepted=\"true\"/>", akLoaderTL.ExecuteInternalService("SetCurrentProtocol", "<SetCurrentProtocolArgs protocolId=\"" + ModbusSerialLine + "\"/>"));
                Assert.True(device.SynchronousServiceExists("UploadDevice"), string.Join("\n", messages));
                Assert.True(device.SynchronousServiceExists("ApplyFactorySettingsService"));
                // Only the services of the device's services file are added; GetParameters is not
                // among them.
                Assert.False(device.SynchronousServiceExists("GetParameters"));
            }
            finally
            {
                akLoaderTL.StopArchi();
            }
        }

        [Fact]
        public void ALoaderFileGivesEachSubDeviceItsOwnSlotIdAndConfigurations()
        {
            // Builds the importer alone, with no architecture started.
            RENLAVO.SysDev.System.ImportLoaderData import = new RENLAVO.SysDev.System.ImportLoaderData(null);
            // Base (slot 0) holds Module (slot 1), with configuration M, and then its own
            // configuration B.
            System.Xml.XmlReader reader = System.Xml.XmlReader.Create(new StringReader(
                "<n1:SystemConfigurationFile xmlns:n1=\"http://schemas.vendor.example/ML/configuration/1.0\">"
                + "<n1:Device DeviceID=\"Base\" DeviceSlot=\"0\">"
                + "<n1:Device DeviceID=\"Module\" DeviceSlot=\"1\"><n1:ConfigurationSlot ConfigurationSlotID=\"M\" /></n1:Device>"
                + "<n1:ConfigurationSlot ConfigurationSlotID=\"B\" />"
                + "</n1:Device></n1:SystemConfigurationFile>"));

            // C# evaluates arguments left to right, so the version is read from the reader before
            // the configuration data is parsed from it.
            RENLAVO.SysDev.System.DeviceStructure device = import.GetConfigDataFromLoaderFile(reader, import.GetLoaderConfigFileVersion(reader));

            Assert.Equal("Base", device.DeviceID);
            // Base keeps only B; the sub-device's M stays with the sub-device.
            Assert.Equal("B", Assert.Single(device.Configuration).ConfigName);
            RENLAVO.SysDev.System.DeviceStructure subDevice = Assert.Single(device.SubDevices);
            Assert.Equal("Module", subDevice.DeviceID);
            Assert.Equal("1", subDevice.Slot);
            Assert.Equal("M", Assert.Single(subDevice.Configuration).ConfigName);
        }

        [Fact]
        public void TheFunctionIdOfADeviceScreenAnswersItsView()
        {
            Start();
            try
            {
                SystemDeviceBrick system = Kernel.Instance.ElementsProvider.GetElements<SystemDeviceBrick>()[0];
                ApplyGenericDeviceInSlot1(system);

                // The device's functions join the list, each with the id the frame invokes it by.
                string functions = akLoaderTL.ExecuteInternalService("GetFunctions", "<GetFunctionsArgs operationPhase=\"online\"/>");
                // Takes the digits of the functionId attribute. The attributes must appear in
                // exactly this order, and Groups[1].Value is empty when nothing matches, which the
                // next assertion catches.
                string functionId = System.Text.RegularExpressions.Regex.Match(functions, "<Function name=\"DeviceParameters\" hasGUI=\"true\" functionId=\"(\\d+)\"").Groups[1].Value;
                Assert.NotEqual("", functionId);
                // The device's function id maps to the device's parameters list panel.
                Assert.Equal("<GetServiceIdRet serviceId=\"DEV#Slot1.ParametersListPanel\"/>", akLoaderTL.ExecuteInternalService("GetServiceId", "<GetServiceIdArgs functionId=\"" + functionId + "\"/>"));
                // The screen of that id is the device's panel, as the system's main settings is the system's.
                Assert.True(Kernel.Instance.ServicesManager.GraphicalServiceRegistered("DEV#Slot1.DeviceParameters"));
            }
            finally
            {
                akLoaderTL.StopArchi();
            }
        }

        [Fact]
        public void AProjectSavedWithTheDeviceOpensWithIt()
        {
            Start();
            string project;
            try
            {
                ApplyGenericDeviceInSlot1(Kernel.Instance.ElementsProvider.GetElements<SystemDeviceBrick>()[0]);
                // The project text is taken while the architecture still runs, before StopArchi.
                project = akLoaderTL.Save();
            }
            finally
            {
                akLoaderTL.StopArchi();
            }

            // Restarting with that text instead of null must bring the device back.
            Assert.True(akLoaderTL.StartArchi(this, AppDomain.CurrentDomain.BaseDirectory, project), string.Join("\n", messages));
            try
            {
                Assert.Single(Kernel.Instance.ElementsProvider.GetElements<DeviceBrick>(), d => d.DeviceId == "DEV#Slot1");
                // The restored device's functions are offered again.
                Assert.Contains("<Function name=\"DeviceParameters\"", akLoaderTL.ExecuteInternalService("GetFunctions", "<GetFunctionsArgs operationPhase=\"online\"/>"));
            }
            finally
            {
                akLoaderTL.StopArchi();
            }
        }
    }
}
