/*
 * Runs TeSysU upload and download through a device brick of a real kernel, with `fake` both as the
 * host channel and as the register map the services read and write. Each test gets a fresh kernel
 * from the constructor and releases it in Dispose. Register 3 holds Speed; registers 4 and 5 hold
 * Energy as one 32-bit value, high word first. One test loads a States model and runs a step of
 * the states synchronization service against `fake`.
 */
using System.IO;
using System.Xml;
using ArchitectureLayer;
using CommonTools.IO;
using ParametersManager.Architecture;
using ProtocolsManager.Tests;
using RENLAVO.SysDev.Architecture;
using Xunit;

namespace TeSysU.Tests
{
    /// <summary>
    /// TeSysUDeviceServices's services of a TeSysU sub-device over Modbus SL, on the device tests' device (data\DevServTest, its
    /// registers 3 and 4-5 in its upload and download groups), chosen by its device services manager from the
    /// DeviceServices node a device's context hands it; the fake device stands behind the host's "ComRequest".
    /// </summary>
    [Collection("Kernel")]
    public class DeviceServicesTests : System.IDisposable
    {
        /// <summary>
        /// Full attribute paths in the parameters manager of the device. The tests assert on them
        /// after an upload or set them before a download.
        /// </summary>
        private const string SPEED = "MDL#DeviceParameters|CFG#Main|PRM#Speed|ATB#Value";
        private const string ENERGY = "MDL#DeviceParameters|CFG#Main|PRM#Energy|ATB#Value";

        /// <summary>
        /// Passed to Initialize as both techno-layer arguments, so the device's requests reach its
        /// registers and its Events explain a failed start.
        /// </summary>
        private readonly FakeDevice fake = new FakeDevice();
        private readonly Kernel kernel = new Kernel();
        private readonly DeviceBrick device;

        /// <summary>
        /// xUnit builds a new instance for each test, so every test starts from its own kernel and
        /// register map.
        /// </summary>
        public DeviceServicesTests()
        {
            FilesManager filesManager = new FilesManager("TeSysU.Tests");
            string kernelConfig = Path.Combine(filesManager.BinFolderAbsolutePath, "data\\DevServTest\\kernel.config");
            Assert.True(kernel.Initialize(fake, fake, filesManager, "Tag", kernelConfig), string.Join("\n", fake.Events));
            device = kernel.ElementsProvider.GetElements<DeviceBrick>()[0];

            // The definition lists the two services only under the Modbus SL protocol. The
            // services in it are taken for a protocol only when UpdateDeviceServices names that
            // protocol.
            XmlDocument services = new XmlDocument();
            services.LoadXml("<DeviceServices><Protocol id=\"" + ReadWriteUtilsTests.MODBUS_SL + "\">"
                + "<Service serviceId=\"UploadDevice\" assemblyPath=\"TeSysUDeviceServices.dll\" />"
                + "<Service serviceId=\"DownloadDevice\" assemblyPath=\"TeSysUDeviceServices.dll\" />"
                + "</Protocol><NotProtocol /></DeviceServices>");
            // This must come before UpdateDeviceServices, which selects from this definition the
            // services of the protocol it is given.
            device.DeviceServicesManager.LoadDeviceServicesDefinition(services.DocumentElement, device.DeviceId);
            Assert.True(device.ProtocolsManager.SetWorkingPhysicalProtocol(ReadWriteUtilsTests.MODBUS_SL));
            Assert.True(device.UpdateDeviceServices(ReadWriteUtilsTests.MODBUS_SL));
        }

        /// <summary>
        /// xUnit calls this after each test, so the kernel is released even when an assertion
        /// failed.
        /// </summary>
        public void Dispose()
        {
            kernel.PrepareToRelease();
        }

        [Fact]
        public void UploadFillsTheModelFromTheRegisters()
        {
            // 0x012C is 300. The pair 0x0001, 0x86A0 makes 0x000186A0, which is 100000, the high
            // word being in register 4.
            fake.Registers[3] = 0x012C;
            fake.Registers[4] = 0x0001;
            fake.Registers[5] = 0x86A0;

            Assert.Equal(new object[] { true }, device.ExecuteSynchronousDeviceService("UploadDevice"));

            IParametersManagerPort pm = device.ParametersManager;
            Assert.Equal("300", pm.GetAttribute(SPEED).AsString());
            Assert.Equal("100000", pm.GetAttribute(ENERGY).AsString());
            // The upload ends by disconnecting, so the last request sent to `fake` is the
            // disconnect.
            Assert.StartsWith("<MBDisconnectRequest", fake.Requests[fake.Requests.Count - 1]);
        }

        [Fact]
        public void DownloadWritesTheModelIntoTheRegisters()
        {
            IParametersManagerPort pm = device.ParametersManager;
            // The model is changed first, and the download then writes those values into registers
            // 3 to 5, which are the same words the upload test reads.
            pm.GetAttribute(SPEED).ChangeFromString(this, "300");
            pm.GetAttribute(ENERGY).ChangeFromString(this, "100000");

            Assert.Equal(new object[] { true }, device.ExecuteSynchronousDeviceService("DownloadDevice"));

            Assert.Equal(new ushort[] { 0x012C, 0x0001, 0x86A0 }, new ushort[] { fake.Registers[3], fake.Registers[4], fake.Registers[5] });
        }

        [Fact]
        public void AnUploadThatCannotTakeTheProtocolKeepsTheValues()
        {
            fake.Registers[3] = 0x012C;
            IParametersManagerPort pm = device.ParametersManager;
            pm.GetAttribute(SPEED).ChangeFromString(this, "250");
            // The protocol is released before the upload, so the upload cannot take it and must
            // leave the model alone.
            Assert.True(device.ProtocolsManager.RequestToReleaseProtocol());

            object[] result = device.ExecuteSynchronousDeviceService("UploadDevice");

            // Register 3 holds 300, but Speed keeps the 250 set above: nothing was read into the
            // model.
            Assert.Equal("250", pm.GetAttribute(SPEED).AsString());
            Assert.Equal(new object[] { false }, result);
        }

        [Fact]
        public void ADownloadToADeviceThatDoesNotAnswerFails()
        {
            fake.Silent = true;

            Assert.Equal(new object[] { false }, device.ExecuteSynchronousDeviceService("DownloadDevice"));
        }

        [Fact]
        public void ADownloadFailsWhenTheDeviceStopsAnsweringAfterTheFirstWrite()
        {
            IParametersManagerPort pm = device.ParametersManager;
            pm.GetAttribute(SPEED).ChangeFromString(this, "300");
            pm.GetAttribute(ENERGY).ChangeFromString(this, "100000");
            // The callback fires on the first write request of any size and makes `fake` stop
            // answering for every later request.
            fake.Written = (first, count) => fake.Silent = true;

            Assert.Equal(new object[] { false }, device.ExecuteSynchronousDeviceService("DownloadDevice"));

            // Register 4 is still 0, so the Energy write came after the Speed write and never
            // reached `fake`.
            Assert.Equal(0, fake.Registers[4]);
        }

        /// <summary>
        /// A state that the device cannot read (its register lies past the device's map) makes a step of the states
        /// synchronization report failure (the system's loop then stops), not success.
        /// </summary>
        [Fact]
        public void AStatesSynchronizationStepReportsAStateTheDeviceCouldNotRead()
        {
            // The single state is read from register 20, which the class comment says lies past
            // the map of `fake`. It is listed in the CustomStatesSynchro group.
            device.ParametersManager.LoadModelFromResource("<Model id=\"States\"><Attributes><Attribute id=\"Value\" dataTypeId=\"UInt16\" defaultValue=\"0\" />"
                + "<Attribute id=\"mbAddress\" dataTypeId=\"String\" defaultValue=\"0\" /></Attributes>"
                + "<Parameters><Parameter id=\"State\"><Attribute attributeId=\"Value\" /><Attribute attributeId=\"mbAddress\" defaultValue=\"20\" /></Parameter></Parameters>"
                + "<Configurations><Configuration id=\"Main\"><Parameter parameterId=\"State\" /></Configuration></Configurations>"
                + "<Groups><Group id=\"CustomStatesSynchro\"><Parameter localId=\"State\" fullPath=\"CFG#Main|PRM#State\" /></Group></Groups></Model>", null);
            kernel.ServicesManager.RegisterSynchronousService(new TeSysUDeviceServices.Connect.SynchronizeStatesDevice(device));

            Assert.True(device.InitSynchronousDeviceService("StatesSynchro"));
            object[] step = device.ExecuteSynchronousDeviceService("StatesSynchro");
            // The service is ended before the assertion, so it is closed whatever the step
            // returned.
            device.EndSynchronousDeviceService("StatesSynchro");

            Assert.Equal(new object[] { false }, step);
        }
    }
}
