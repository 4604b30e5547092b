/*
 * Each test starts a kernel from data\ProtTest\kernel.config over a FakeDevice and works on the
 * protocols manager only through the port of the first ProtocolsManagerBrick. ArchitectureTest
 * does this start-up in its constructor, so every test begins with its plug-ins and chains already
 * loaded. xUnit makes a new class instance for each test, so no two tests share a kernel. Each
 * test ends with PrepareToRelease. The device keeps the requests it receives, and the tests
 * compare them with the frames they expect from the Modbus plug-in.
 */
using System.IO;
using ArchitectureLayer;
using CommonTools.IO;
using RENLAVO.ProtMgr.Architecture;
using Xunit;

namespace ProtocolsManager.Tests
{
    /// <summary>
    /// Starts the architecture of data\ProtTest: one module holding the protocols manager brick,
    /// which loads the plug-ins of the protocols folder and the chains of the product database.
    /// </summary>
    public abstract class ArchitectureTest
    {
        /// <summary>
        /// The protocol id the tests expect in the physical protocols list. Comparisons are made
        /// against this exact lower-case text.
        /// </summary>
        public const string MODBUS_SL = "59629a40-285f-11db-a98b-0800200c9a66";

        protected readonly FakeDevice device;
        protected readonly Kernel kernel = new Kernel();
        protected readonly IProtocolsManagerPort port;

        protected ArchitectureTest(FakeDevice device)
        {
            this.device = device;
            FilesManager filesManager = new FilesManager("ProtocolsManager.Tests");
            string kernelConfig = Path.Combine(filesManager.BinFolderAbsolutePath, "data\\ProtTest\\kernel.config");
            // Initialize returns false when it fails, and the device's event log then becomes the
            // assertion message.
            Assert.True(kernel.Initialize(device, device, filesManager, "Tag", kernelConfig), string.Join("\n", device.Events));
            // Only the first brick found is used, and the tests work only through its port.
            port = kernel.ElementsProvider.GetElements<ProtocolsManagerBrick>()[0].protocolsManagerPort;
        }
    }

    public class ProtocolsManagerTests : ArchitectureTest
    {
        public ProtocolsManagerTests() : base(new FakeDevice()) { }

        [Fact]
        public void PluginAndChainLoadAndTheProtocolStateIsSavedAndRestored()
        {
            Assert.Contains(MODBUS_SL, port.GetPhysicalProtocolsList());
            // The id is passed in upper case, yet the next line expects the lower-case constant
            // back. The test therefore expects the selection to ignore case.
            Assert.True(port.SetWorkingPhysicalProtocol(MODBUS_SL.ToUpper()));
            Assert.Equal(MODBUS_SL, port.GetActiveProtocol());
            // Taken before the connection info changes. Loading it again must bring back the
            // address held then (5), not the 7 set afterwards.
            string saved = kernel.GetDataToSave();

            port.SetUserConnectionInfo("<MBAddress protocolId=\"" + MODBUS_SL + "\" address=\"7\" />");
            Assert.Equal(new object[] { (byte)7 }, port.GetUserConnectionInfoAsObjects());

            Assert.True(kernel.SetDataToLoad(saved));
            Assert.Equal(new object[] { (byte)5 }, port.GetUserConnectionInfoAsObjects());
            kernel.PrepareToRelease();
        }

        [Fact]
        public void RegistersAreReadThroughTheModbusPlugin()
        {
            device.Registers[3] = 0x1234;
            device.Registers[4] = 0xABCD;
            port.SetWorkingPhysicalProtocol(MODBUS_SL);

            // Connect returns an array, and its first item is the connection id that the service
            // calls take.
            string connectionId = (string)port.Connect(FakeDevice.ADDRESS, 1000)[0];
            object[] read = port.ExecuteCommunicationService("READ_PARAMETER", connectionId, 3, 2, 1000);

            // The second request recorded by the device is expected to be the holding-registers
            // read, with start 3, quantity 2 and the timeout passed in.
            Assert.Equal("<MBReadHoldingRegistersRequest connectionId=\"c5\" startAddress=\"3\" quantity=\"2\" timeOut=\"1000\" />", device.Requests[1]);
            // Registers 3 and 4 (0x1234 and 0xABCD) come back as one hex string, "1234ABCD", after
            // the connection id.
            Assert.Equal(new object[] { "c5", "1234ABCD" }, read);
            kernel.PrepareToRelease();
        }

        [Fact]
        public void ModbusExceptionAndSilentDeviceGiveNoResultAndTheirError()
        {
            port.SetWorkingPhysicalProtocol(MODBUS_SL);
            string connectionId = (string)port.Connect(FakeDevice.ADDRESS, 1000)[0];

            // Reading 2 registers from address 15 is expected to draw a Modbus exception. The call
            // returns null, and the code and text are read afterwards.
            Assert.Null(port.ExecuteCommunicationService("READ_PARAMETER", connectionId, 15, 2, 1000));
            Assert.Equal("2", port.GetLastErrorCode());
            Assert.Equal("MODBUS ILLEGAL DATA ADDRESS", port.GetLastErrorDescription());

            device.Silent = true;
            Assert.Null(port.ExecuteCommunicationService("READ_PARAMETER", connectionId, 0, 1, 1000));
            Assert.Equal("timeout", port.GetLastErrorCode());
            Assert.Equal("No answer from the device", port.GetLastErrorDescription());

            port.SetTimeoutFlag(true);
            int sent = device.Requests.Count;
            // With the timeout flag set, Connect returns null without sending anything. The
            // unchanged request count shows that nothing was sent.
            Assert.Null(port.Connect(FakeDevice.ADDRESS, 1000));
            Assert.Equal(sent, device.Requests.Count);
            kernel.PrepareToRelease();
        }
    }
}
