/*
 * Starts a kernel whose device brick reaches a FakeDevice through its protocols manager. It loads
 * the generic device's services file and sets Modbus serial line as the working protocol. The
 * tests check which services each protocol registers, run Upload and Download against the fake's
 * registers, load a second manager from the system device's file, and set and get parameters over
 * CANopen. They also cover a silent device and a refused read. xUnit makes a fresh instance,
 * kernel and fake for each test and disposes it afterwards.
 */
using System.IO;
using System.Threading;
using System.Xml;
using ArchitectureLayer;
using ArchitectureLayer.Services;
using CommonTools.IO;
using DefaultServiceCANopen;
using ParametersManager.Architecture;
using ProtocolsManager.Tests;
using RENLAVO.ProtMgr.Architecture;
using RENLAVO.SysDev.Architecture;
using RENLAVO.SysDev.DeviceServices;
using Tools.Collection;
using Xunit;

namespace DeviceServices.Tests
{
    /// <summary>
    /// Starts data\DevServTest: a device brick over its parameters managers and the protocols
    /// manager, the fake device behind the host's "ComRequest". The device's services come from the
    /// generic device's services file, handed to its device services manager as the device hands
    /// it the DeviceServices node of its context, then chosen by the working physical protocol.
    /// </summary>
    public class DeviceServicesTests : System.IDisposable
    {
        /// <summary>
        /// Ids of the physical protocols that the services file is keyed by; they are passed as
        /// they stand to SetWorkingPhysicalProtocol and UpdateDeviceServices.
        /// </summary>
        private const string MODBUS_SL = "59629a40-285f-11db-a98b-0800200c9a66";
        private const string CANOPEN = "5acf9421-8950-4d76-845d-0dba019a4944";
        /// <summary>
        /// Paths of the Value attributes of Speed and Energy. The tests put Speed in register 3 and
        /// Energy in registers 4 and 5, high word first.
        /// </summary>
        private const string SPEED = "MDL#DeviceParameters|CFG#Main|PRM#Speed|ATB#Value";
        private const string ENERGY = "MDL#DeviceParameters|CFG#Main|PRM#Energy|ATB#Value";

        /// <summary>
        /// Its registers, recorded requests and events are set and read by the tests, and its
        /// Silent flag makes it answer nothing.
        /// </summary>
        private readonly FakeDevice fake = new FakeDevice();
        private readonly Kernel kernel = new Kernel();
        private readonly DeviceBrick device;
        private readonly IProtocolsManagerPort port;

        public DeviceServicesTests()
        {
            FilesManager filesManager = new FilesManager("DeviceServices.Tests");
            string kernelConfig = Path.Combine(filesManager.BinFolderAbsolutePath, "data\\DevServTest\\kernel.config");
            Assert.True(kernel.Initialize(fake, fake, filesManager, "Tag", kernelConfig), string.Join("\n", fake.Events));
            device = kernel.ElementsProvider.GetElements<DeviceBrick>()[0];
            port = device.ProtocolsManager;

            XmlDocument services = new XmlDocument();
            services.Load(Path.Combine(filesManager.BinFolderAbsolutePath, "data\\DefaultServices\\GenericDevice.DeviceServices.xml"));
            // Loading alone registers the services that belong to no protocol; the first test
            // shows that a protocol's own services wait for UpdateDeviceServices, which the other
            // tests call first.
            device.DeviceServicesManager.LoadDeviceServicesDefinition(services.DocumentElement, device.DeviceId);
            Assert.True(port.SetWorkingPhysicalProtocol(MODBUS_SL));
        }

        public void Dispose()
        {
            // Called by xUnit after each test, so every kernel the constructor started is
            // released.
            kernel.PrepareToRelease();
        }

        [Fact]
        public void TheServicesOfTheWorkingProtocolAndThoseOfNoProtocolAreRegisteredForTheDevice()
        {
            Assert.True(device.SynchronousServiceExists("ApplyFactorySettingsService"));
            Assert.True(device.SynchronousServiceExists("ApplyMacroConfigurationsService"));
            Assert.False(device.SynchronousServiceExists("UploadDevice"));

            // Updating to the working protocol adds the Modbus services but not GetParameters,
            // which only the CANopen update brings.
            Assert.True(device.UpdateDeviceServices(port.GetWorkingPhysicalProtocol()));
            Assert.True(device.SynchronousServiceExists("UploadDevice"));
            Assert.True(device.SynchronousServiceExists("DownloadDevice"));
            Assert.True(device.SynchronousServiceExists("WriteSynchronizedParameter"));
            Assert.False(device.SynchronousServiceExists("GetParameters"));

            Assert.True(device.UpdateDeviceServices(CANOPEN));
            Assert.True(device.SynchronousServiceExists("GetParameters"));

            // An unknown protocol fails the update and leaves no protocol's services, while the
            // protocol-free ones stay.
            Assert.False(device.UpdateDeviceServices("unknown protocol"));
            Assert.False(device.SynchronousServiceExists("UploadDevice"));
            Assert.True(device.SynchronousServiceExists("ApplyFactorySettingsService"));
        }

        [Fact]
        public void TheSystemDeviceUploadsEveryDeviceWithTheServicesOfItsServicesFile()
        {
            // 0x012C is 300, the Speed the system upload must read back.
            fake.Registers[3] = 0x012C;
            device.UpdateDeviceServices(port.GetWorkingPhysicalProtocol());
            XmlDocument services = new XmlDocument();
            services.Load(Path.Combine(new FilesManager("DeviceServices.Tests").BinFolderAbsolutePath, "data\\DefaultServices\\SystemDevice.DeviceServices.xml"));
            DeviceServicesManager systemServices = new DeviceServicesManager(kernel, device);
            // A second manager for the same device, keyed System, whose services are registered on
            // that device when it is updated.
            systemServices.LoadDeviceServicesDefinition(services.DocumentElement, "System");

            Assert.True(systemServices.UpdateDeviceServices(port.GetWorkingPhysicalProtocol()));
            // Every Service element under the first child of the system file must now exist on the
            // device, as a synchronous or an asynchronous service; its id is the failure message.
            foreach (XmlElement service in services.DocumentElement.FirstChild.ChildNodes)
            {
                string id = service.GetAttribute("serviceId");
                Assert.True(device.SynchronousServiceExists(id) || device.AsynchronousServiceExists(id), id);
            }
            Launcher launcher = new Launcher();
            Assert.True(device.ExecuteAsynchronousDeviceService("UploadSystem", launcher));
            // UploadSystem runs asynchronously, so the test waits up to 30 s for the launcher to
            // hear it finished, then expects a result of true.
            Assert.True(launcher.Finished.WaitOne(30000));
            Assert.Equal(new object[] { true }, launcher.Result);
            Assert.Equal("300", device.ParametersManager.GetAttribute(SPEED).AsString());
        }

        [Fact]
        public void CommentsInAServicesFileAreSkipped()
        {
            XmlDocument services = new XmlDocument();
            // Comment nodes sit beside the Service element and alone inside NotProtocol; load and
            // update must pass over them and still register UploadDevice.
            services.LoadXml("<DeviceServices><Protocol id=\"" + MODBUS_SL + "\"><!-- Modbus SL -->"
                + "<Service serviceId=\"UploadDevice\" assemblyPath=\"RENLAVO.DefaultServicesModbus.dll\" /></Protocol>"
                + "<NotProtocol><!-- none --></NotProtocol></DeviceServices>");
            DeviceServicesManager commentedServices = new DeviceServicesManager(kernel, device);
            commentedServices.LoadDeviceServicesDefinition(services.DocumentElement, device.DeviceId);

            Assert.True(commentedServices.UpdateDeviceServices(MODBUS_SL));
            Assert.True(device.SynchronousServiceExists("UploadDevice"));
        }

        private class Launcher : IAsynchronousServiceLauncher
        {
            public readonly ManualResetEvent Finished = new ManualResetEvent(false);
            public object[] Result;

            public void NotifyAsynchronousServiceExecutionFinished(string serviceId, IServiceOwner owner, object[] result)
            {
                Result = result;
                Finished.Set();
            }
        }

        [Fact]
        public void UploadDeviceFillsTheParametersFromTheDeviceRegisters()
        {
            fake.Registers[3] = 0x012C;
            fake.Registers[4] = 0x0001;
            // Registers 4 and 5 hold 0x0001 and 0x86A0, so Energy is 1 × 65536 + 34464 = 100000;
            // register 3 gives Speed 300.
            fake.Registers[5] = 0x86A0;
            device.UpdateDeviceServices(port.GetWorkingPhysicalProtocol());

            Assert.Equal(new object[] { true }, device.ExecuteSynchronousDeviceService("UploadDevice"));

            IParametersManagerPort pm = device.ParametersManager;
            Assert.Equal("300", pm.GetAttribute(SPEED).AsString());
            Assert.Equal("100000", pm.GetAttribute(ENERGY).AsString());
            // The first request is the connect and the last a disconnect, so all reads happen
            // inside one connection.
            Assert.Equal("<MBConnectRequest address=\"5\" timeOut=\"30000\" />", fake.Requests[0]);
            Assert.StartsWith("<MBDisconnectRequest", fake.Requests[fake.Requests.Count - 1]);
        }

        [Fact]
        public void WithoutTheProtocolConfigFileUploadDeviceReadsTheRegistersMostSignificantFirst()
        {
            fake.Registers[4] = 0x0001;
            fake.Registers[5] = 0x86A0;
            device.UpdateDeviceServices(port.GetWorkingPhysicalProtocol());
            string config = Path.Combine(new FilesManager("DeviceServices.Tests").BinFolderAbsolutePath, "protocols", "ModbusProtocol.config");
            // With ModbusProtocol.config moved aside the upload must still read Energy as 100000,
            // taking register 4 as the high word. The finally block puts the file back for the
            // other tests.
            File.Move(config, config + ".absent");
            try
            {
                Assert.Equal(new object[] { true }, device.ExecuteSynchronousDeviceService("UploadDevice"));
                Assert.Equal("100000", device.ParametersManager.GetAttribute(ENERGY).AsString());
            }
            finally
            {
                File.Move(config + ".absent", config);
            }
        }

        [Fact]
        public void DownloadDeviceWritesTheParametersIntoTheDeviceRegisters()
        {
            device.UpdateDeviceServices(port.GetWorkingPhysicalProtocol());
            IParametersManagerPort pm = device.ParametersManager;
            pm.GetAttribute(SPEED).ChangeFromString(this, "300");
            pm.GetAttribute(ENERGY).ChangeFromString(this, "100000");

            Assert.Equal(new object[] { true }, device.ExecuteSynchronousDeviceService("DownloadDevice"));

            // The inverse of the upload: 300 becomes 0x012C, and 100000 splits into 0x0001 and
            // 0x86A0.
            Assert.Equal(new ushort[] { 0x012C, 0x0001, 0x86A0 }, new ushort[] { fake.Registers[3], fake.Registers[4], fake.Registers[5] });
        }

        [Fact]
        public void DownloadDeviceWritesAnUnsignedValueAboveTheSignedMaximum()
        {
            device.UpdateDeviceServices(port.GetWorkingPhysicalProtocol());
            // 3000000000 is above the signed 32-bit maximum of 2147483647; as 0xB2D05E00 it must
            // reach the registers as 0xB2D0 and 0x5E00.
            device.ParametersManager.GetAttribute(ENERGY).ChangeFromString(this, "3000000000");

            Assert.Equal(new object[] { true }, device.ExecuteSynchronousDeviceService("DownloadDevice"));

            Assert.Equal(new ushort[] { 0xB2D0, 0x5E00 }, new ushort[] { fake.Registers[4], fake.Registers[5] });
        }

        [Fact]
        public void OverCANopenTheParametersAreSetAndGotByIndexAndSubIndex()
        {
            device.UpdateDeviceServices(CANOPEN);
            DoubleDictionnary<uint, uint, CANopenParameter> parameters = new DoubleDictionnary<uint, uint, CANopenParameter>();
            // Both parameters sit at index 0x2000, subindexes 1 and 2, and subindex 1 is the one
            // expected to land in Speed.
            parameters.Add(0x2000, 1, new CANopenParameter(0x2000, 1, "250"));
            parameters.Add(0x2000, 2, new CANopenParameter(0x2000, 2, "9"));

            device.ExecuteSynchronousDeviceService("SetParameters", parameters);
            Assert.Equal("250", device.ParametersManager.GetAttribute(SPEED).AsString());
            Assert.Contains("OnParameterChanged ", fake.Events);

            // With the value cleared, the 250 seen after GetParameters can only have come from the
            // service, not from the earlier set.
            parameters[0x2000, 1].value = null;
            device.ExecuteSynchronousDeviceService("GetParameters", parameters);
            Assert.Equal("250", parameters[0x2000, 1].value);
            Assert.Equal("9", parameters[0x2000, 2].value);
        }

        [Fact]
        public void UploadFromASilentDeviceReadsNothingAndARefusedReadFailsTheUpload()
        {
            fake.Registers[3] = 7;
            device.UpdateDeviceServices(port.GetWorkingPhysicalProtocol());
            IParametersManagerPort pm = device.ParametersManager;

            // A silent fake answers nothing: the upload still reports true, Speed keeps 0, and the
            // connect is the only request recorded.
            fake.Silent = true;
            Assert.Equal(new object[] { true }, device.ExecuteSynchronousDeviceService("UploadDevice"));
            Assert.Equal("0", pm.GetAttribute(SPEED).AsString());
            Assert.Single(fake.Requests);

            fake.Silent = false;
            // Moving Energy's Modbus address to 15 makes its read be refused. The upload then
            // reports false, with Speed already read as 7 while Energy stays 0.
            pm.GetAttribute("MDL#DeviceParameters|CFG#Main|PRM#Energy|ATB#mbAddress").ChangeFromString(this, "15");
            Assert.Equal(new object[] { false }, device.ExecuteSynchronousDeviceService("UploadDevice"));
            Assert.Equal("7", pm.GetAttribute(SPEED).AsString());
            Assert.Equal("0", pm.GetAttribute(ENERGY).AsString());
        }
    }
}
