using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Xml;
using ArchitectureLayer;
using ArchitectureLayer.Services;
using CommonTools.IO;
using RENLAVO.ProtMgr.Architecture;
using RENLAVO.SysDev.Architecture;
using TeSysTUtilities;
using Xunit;

namespace TeSysT.Tests
{
    /// <summary>
    /// The TeSysT function services as the program runs them: loaded by the system device of a TeSysT architecture
    /// (data\TeSysT) from its context's function services, started through the services manager, talking to the fake
    /// device over Modbus SL, their message boxes answered by the host.
    /// </summary>
    [Collection("Kernel")]
    public class FunctionServicesTests : IAsynchronousServiceLauncher, IDisposable
    {
        private const string SYSTEMDEVICE_PATH = "TeSysT#SystemDeviceModule#SystemDeviceModule.DD.SystemDevice";
        private readonly TestHost host = new TestHost();
        private readonly Kernel kernel = new Kernel();
        private readonly SystemDeviceBrick system;
        private readonly DeviceBrick controller;
        private readonly ManualResetEvent finished = new ManualResetEvent(false);
        private object[] result;

        public FunctionServicesTests()
        {
            FilesManager filesManager = new FilesManager("TeSysT.Tests");
            Assert.True(kernel.Initialize(host, host, filesManager, "Tag", Path.Combine(filesManager.BinFolderAbsolutePath, "data\\TeSysT\\kernel.config")), string.Join("\n", host.Device.Events));
            system = kernel.ElementsProvider.GetElement<SystemDeviceBrick>(SYSTEMDEVICE_PATH);
            host.Kernel = kernel;
            // The controller, as the system device's topology links it: its sub-device in slot "CONTROLLER".
            controller = kernel.ElementsProvider.GetElement<DeviceBrick>("TeSysT#CONTROLLER#Device");
            system.SetSubDevice("CONTROLLER", controller.DeviceId, controller);
            Assert.True(kernel.ElementsProvider.GetElements<ProtocolsManagerBrick>()[0].protocolsManagerPort.SetWorkingPhysicalProtocol(ReadWriteUtilsTests.MODBUS_SL));
        }

        public void Dispose()
        {
            kernel.PrepareToRelease();
            finished.Close();
        }

        public void NotifyAsynchronousServiceExecutionFinished(string serviceId, IServiceOwner owner, object[] result)
        {
            this.result = result;
            finished.Set();
        }

        private object[] Run(string serviceId)
        {
            Assert.True(kernel.ServicesManager.Start(serviceId, this), serviceId + " did not start");
            Assert.True(finished.WaitOne(60000), serviceId + " did not finish");
            return result;
        }

        /// <summary>
        /// The values written to one register, in order, as the device got them (hex).
        /// </summary>
        private string[] Writes(int address)
        {
            List<string> values = new List<string>();
            foreach (string request in host.Device.Requests)
            {
                XmlDocument document = new XmlDocument();
                document.LoadXml(request);
                if (document.DocumentElement.Name == "MBWriteSingleRegisterRequest" && document.DocumentElement.GetAttribute("address") == address.ToString())
                    values.Add(document.DocumentElement.GetAttribute("value"));
            }
            return values.ToArray();
        }

        private static ushort Bcd(int value)
        {
            return (ushort)Convert.ToInt32(value.ToString(), 16);
        }

        [Fact]
        public void SetDeviceDateTimeWritesTheClockAsBcdRegisters()
        {
            host.Device.Registers[655] = 0x00AB;
            DateTime before = DateTime.Now;

            Run("SetDeviceDateTime");

            Assert.Equal(0xAB, host.Device.Registers[655] & 0xFF);
            Assert.Equal(Bcd(before.Year), host.Device.Registers[658]);
            Assert.Equal((Bcd(before.Month) << 8) | Bcd(before.Day), host.Device.Registers[657]);
            Assert.Equal(2, host.Messages.Count);
        }

        /// <summary>
        /// TeSysTDeviceServices's upload reads the controller's settings from the device into its model (the model the TeSysT DTM ships),
        /// and its download writes the model's values back, a changed one included.
        /// </summary>
        [Fact]
        public void UploadThenDownloadMovesTheSettingsThroughTheControllersModel()
        {
            const string SETTING = "MDL#DeviceParameters|CFG#conf1|PRM#00620|ATB#Value";
            host.Device.Registers[620] = 123;
            host.Device.Registers[621] = 50;
            RegisterTheTransferServices();

            Assert.True((bool)controller.ExecuteSynchronousDeviceService("UploadDevice", null)[0]);
            Assert.Equal("123", controller.ParametersManager.GetAttribute(SETTING).AsString());
            Assert.Equal("50", controller.ParametersManager.GetAttribute("MDL#DeviceParameters|CFG#conf1|PRM#00621|ATB#Value").AsString());

            Assert.True(controller.ParametersManager.GetAttribute(SETTING).ChangeFromString(this, "77"));
            Assert.True((bool)controller.ExecuteSynchronousDeviceService("DownloadDevice", null)[0]);
            Assert.Equal(77, host.Device.Registers[620]);
            Assert.Equal(50, host.Device.Registers[621]);
        }

        /// <summary>
        /// A setting that the device refuses (its register lies past the device's map) makes TeSysTDeviceServices's download report
        /// failure, not success.
        /// </summary>
        [Fact]
        public void DownloadReportsASettingTheDeviceRefused()
        {
            RegisterTheTransferServices();
            Assert.True((bool)controller.ExecuteSynchronousDeviceService("UploadDevice", null)[0]);
            Assert.True(controller.ParametersManager.GetAttribute("MDL#DeviceParameters|CFG#conf1|PRM#00621|ATB#mbAddress").ChangeFromString(this, "1400"));

            Assert.False((bool)controller.ExecuteSynchronousDeviceService("DownloadDevice", null)[0]);
        }

        /// <summary>
        /// A setting that the device cannot read (its register lies past the device's map) makes TeSysTDeviceServices's upload
        /// report failure, not success.
        /// </summary>
        [Fact]
        public void UploadReportsASettingTheDeviceCouldNotRead()
        {
            RegisterTheTransferServices();
            Assert.True(controller.ParametersManager.GetAttribute("MDL#DeviceParameters|CFG#conf1|PRM#00621|ATB#mbAddress").ChangeFromString(this, "1400"));

            Assert.False((bool)controller.ExecuteSynchronousDeviceService("UploadDevice", null)[0]);
        }

        /// <summary>
        /// An upload while the channel is being released (the protocol lock refused) reads nothing: the controller keeps its
        /// settings and the upload reports failure.
        /// </summary>
        [Fact]
        public void AnUploadThatCannotTakeTheProtocolKeepsTheSettings()
        {
            host.Device.Registers[620] = 123;
            RegisterTheTransferServices();
            Assert.True(controller.ParametersManager.GetAttribute("MDL#DeviceParameters|CFG#conf1|PRM#00620|ATB#Value").ChangeFromString(this, "77"));
            Assert.True(controller.ProtocolsManager.RequestToReleaseProtocol());

            Assert.False((bool)controller.ExecuteSynchronousDeviceService("UploadDevice", null)[0]);
            Assert.Equal("77", controller.ParametersManager.GetAttribute("MDL#DeviceParameters|CFG#conf1|PRM#00620|ATB#Value").AsString());
        }

        /// <summary>
        /// A calibration choice with no register of its own (03100, 03096) goes to the device as its pair of registers: the
        /// choice 1 as 30 and 33920 (2000000), the pair that the system services take for 1.
        /// </summary>
        [Fact]
        public void WritingACalibrationChoiceWritesThePairItSelects()
        {
            controller.ParametersManager.LoadModelFromResource(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "TeSysT", "Calibration.PM.xml")), null);
            RegisterTheDeviceServices("WriteSynchronizedParameter");

            foreach (string id in new[] { "03100", "03096" })
            {
                Assert.True(controller.ParametersManager.GetAttribute("MDL#Calibration|CFG#conf1|PRM#" + id + "|ATB#Value").ChangeFromString(this, "1"));
                controller.ExecuteSynchronousDeviceService("WriteSynchronizedParameter", controller.ParametersManager.GetElement("MDL#Calibration|CFG#conf1|PRM#" + id));
            }

            Assert.Equal(new[] { "001E" }, Writes(3100));
            Assert.Equal(new[] { "8480" }, Writes(3101));
            Assert.Equal(new[] { "001E" }, Writes(3096));
            Assert.Equal(new[] { "8480" }, Writes(3097));
        }

        /// <summary>
        /// A state that the device cannot read makes a step of TeSysTDeviceServices's states synchronization report failure
        /// (the system's loop then stops), not success.
        /// </summary>
        [Fact]
        public void AStatesSynchronizationStepReportsAStateTheDeviceCouldNotRead()
        {
            controller.ParametersManager.LoadModelFromResource(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "TeSysT", "States.PM.xml")), null);
            RegisterTheDeviceServices("StatesSynchro");

            Assert.True(controller.InitSynchronousDeviceService("StatesSynchro"));
            object[] step = controller.ExecuteSynchronousDeviceService("StatesSynchro");
            controller.EndSynchronousDeviceService("StatesSynchro");

            Assert.Equal(new object[] { false }, step);
        }

        /// <summary>
        /// A states synchronization step while the channel is being released (the protocol lock refused) reads nothing: the
        /// state keeps its value and the step reports failure.
        /// </summary>
        [Fact]
        public void AStatesSynchronizationStepThatCannotTakeTheProtocolKeepsTheState()
        {
            host.Device.Registers[620] = 123;
            controller.ParametersManager.LoadModelFromResource(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "TeSysT", "States.PM.xml")), null);
            Assert.True(controller.ParametersManager.GetAttribute("MDL#States|CFG#conf1|PRM#01400|ATB#mbAddress").ChangeFromString(this, "620"));
            Assert.True(controller.ParametersManager.GetAttribute("MDL#States|CFG#conf1|PRM#01400|ATB#Value").ChangeFromString(this, "77"));
            RegisterTheDeviceServices("StatesSynchro");

            Assert.True(controller.InitSynchronousDeviceService("StatesSynchro"));
            Assert.True(controller.ProtocolsManager.RequestToReleaseProtocol());
            object[] step = controller.ExecuteSynchronousDeviceService("StatesSynchro");
            controller.EndSynchronousDeviceService("StatesSynchro");

            Assert.Equal(new object[] { false }, step);
            Assert.Equal("77", controller.ParametersManager.GetAttribute("MDL#States|CFG#conf1|PRM#01400|ATB#Value").AsString());
        }

        /// <summary>TeSysTDeviceServices's upload and download, made for the controller as its device services manager makes them.</summary>
        private void RegisterTheTransferServices()
        {
            // The system device that the device services read, as the system device's services manager makes it.
            new TeSysTSystemServices.Common.TeSysTParametersManagerServices(system);
            RegisterTheDeviceServices("UploadDevice", "DownloadDevice");
        }

        /// <summary>TeSysTDeviceServices's services, made from their assembly for the controller; those named are registered.</summary>
        private void RegisterTheDeviceServices(params string[] serviceIds)
        {
            foreach (SynchronousService service in Utilities._GetClassTypeInstancesFromAssembly<SynchronousService>(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TeSysTDeviceServices.dll"), new object[] { controller }))
            {
                if (Array.IndexOf(serviceIds, service.Id) >= 0) kernel.ServicesManager.RegisterSynchronousService(service);
            }
        }

        private void Synchronized()
        {
            Assert.True(system.ExtraDataParametersManager.GetAttribute("MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#Synchronized|ATB#value").ChangeFromString(this, "YES"));
        }

        private string LastMessage()
        {
            return host.Messages[host.Messages.Count - 1];
        }

        /// <summary>
        /// Create password writes the device and its controller's setting; a change then asks for it: a wrong old
        /// password is refused with nothing written, the right one lets the new password through.
        /// </summary>
        [Fact]
        public void ACreatedPasswordIsAskedForAndAWrongOneIsRefused()
        {
            Synchronized();
            host.DialogId = "CreateProtectionServiceId";
            host.Typed["passwordTextBox"] = "4321";
            host.Typed["txtConfirmPassword"] = "4321";

            Run("CreatePassword");

            Assert.Equal(4321, host.Device.Registers[600]);
            Assert.Equal("4321", controller.ParametersManager.GetAttribute("MDL#DeviceParameters|CFG#conf1|PRM#00600|ATB#Value").AsString());
            Assert.Contains("REPORT_PASSNEWOK", LastMessage());

            host.DialogId = "ModifyProtectionServiceId";
            host.Typed.Clear();
            host.Typed["passwordTextBox"] = "1111";
            host.Typed["txtNewPassword"] = "5678";
            host.Typed["txtConfirmPswd"] = "5678";
            finished.Reset();
            Run("ModifyPassword");

            Assert.Single(Writes(600));
            Assert.Equal(4321, host.Device.Registers[600]);
            Assert.Contains("REPORT_PASSCHGNOK", LastMessage());

            host.Typed["passwordTextBox"] = "4321";
            finished.Reset();
            Run("ModifyPassword");

            Assert.Equal(5678, host.Device.Registers[600]);
            Assert.Contains("REPORT_PASSCHGOK", LastMessage());
        }

        [Fact]
        public void EnterConfigModeSetsTheConfigurationBitOnce()
        {
            Synchronized();
            host.Device.Registers[601] = 0x0010;

            Run("Enter Config Mode");
            finished.Reset();
            Run("Enter Config Mode");

            Assert.Equal(new[] { "0011" }, Writes(601));
            Assert.Equal(0x0011, host.Device.Registers[601]);
        }

        /// <summary>
        /// TeSysTDeviceServices's functions to hide in the working context of a PS3 frame: a command channel (HMI) hides Command,
        /// another channel does not.
        /// </summary>
        [Fact]
        public void InTheWorkingContextACommandChannelHidesTheCommandFunction()
        {
            Assert.True(system.ExtraDataParametersManager.GetAttribute("MDL#Environment|CFG#States|CFG#ApplicativeStates|ATB#IsPS3Fdt").ChangeFromString(this, "true"));
            host.Device.Registers[510] = 2;
            // The controller's services file for Modbus SL, handed to its device services manager as the device does
            // when the topology initializes it.
            XmlDocument services = new XmlDocument();
            services.LoadXml("<DeviceServices><Protocol id=\"" + ReadWriteUtilsTests.MODBUS_SL + "\"><Service serviceId=\"GetFunctionsIdToHideOrShow\" assemblyPath=\"TeSysTDeviceServices.dll\" /></Protocol></DeviceServices>");
            controller.DeviceServicesManager.LoadDeviceServicesDefinition(services.DocumentElement, controller.DeviceId);
            Assert.True(system.UpdateDeviceServices(ReadWriteUtilsTests.MODBUS_SL));

            object[] lists = controller.ExecuteSynchronousDeviceService("GetFunctionsIdToHideOrShow", FdtDtmContextPhase.WorkingContext);

            Assert.Equal(new[] { TeSysTFunctionIds.FUNCTION_CONNECTTODEVICE, TeSysTFunctionIds.FUNCTION_LAUNCH_FIRMWAREUPDATER }, (string[])lists[0]);
            Assert.Contains(TeSysTFunctionIds.FUNCTION_COMMAND, (string[])lists[1]);

            host.Device.Registers[510] = 0;
            lists = controller.ExecuteSynchronousDeviceService("GetFunctionsIdToHideOrShow", FdtDtmContextPhase.WorkingContext);

            Assert.DoesNotContain(TeSysTFunctionIds.FUNCTION_COMMAND, (string[])lists[1]);
        }

        [Fact]
        public void SetDeviceDateTimeCancelledWritesNothing()
        {
            host.Button = "buttonCancel";

            Run("SetDeviceDateTime");

            Assert.Empty(host.Device.Requests);
            Assert.Single(host.Messages);
        }

        [Fact]
        public void RunOnePulsesTheCommandRegister()
        {
            Synchronized();
            host.Device.Registers[1199] = 1;

            Run("Run1");

            Assert.Equal(new[] { "1000", "0000" }, Writes(1100));
        }

        /// <summary>
        /// Stop on a device whose Magelis register is not in command mode sends nothing and reports the failure.
        /// </summary>
        [Fact]
        public void StopThatTheDeviceDoesNotTakeReportsFailure()
        {
            Synchronized();
            host.Device.Registers[1199] = 0;

            object[] stopped = Run("Stop");

            Assert.Empty(Writes(1100));
            Assert.Equal(bool.FalseString, stopped[0]);
        }
    }
}
