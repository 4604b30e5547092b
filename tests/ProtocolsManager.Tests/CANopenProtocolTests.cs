/*
 * Runs the protocols manager's architecture over the CANopen chain against the FakeDevice that
 * ArchitectureTest builds, using the port, device and kernel fields it inherits. The constructor
 * switches the working physical protocol to the CANopen id. The tests then check the tunnelled
 * Modbus reads, a direct SDO upload, and failure handling, looking at both the results and the
 * request strings the device recorded.
 */
using System.Linq;
using Xunit;

namespace ProtocolsManager.Tests
{
    /// <summary>
    /// The chain of the product database that carries Modbus SL frames over CANopen: each frame
    /// goes down in an SDO download to object 0x5FFD/1 and its answer comes back by SDO upload.
    /// </summary>
    public class CANopenProtocolTests : ArchitectureTest
    {
        private const string CANOPEN = "5acf9421-8950-4d76-845d-0dba019a4944";

        public CANopenProtocolTests() : base(new FakeDevice())
        {
            // Every test needs this chain, so the switch is made here and asserted once.
            Assert.True(port.SetWorkingPhysicalProtocol(CANOPEN));
        }

        [Fact]
        public void ModbusReadIsTunnelledThroughSdoToTheDefaultNode()
        {
            device.Registers[3] = 0x1234;
            // The user connection info holds a single byte, 1, the node that is used when none is
            // given; the first recorded request carries nodeID="1".
            Assert.Equal(new object[] { (byte)1 }, port.GetUserConnectionInfoAsObjects());

            string connectionId = (string)port.Connect(FakeDevice.ADDRESS, 1000)[0];
            object[] read = port.ExecuteCommunicationService("READ_PARAMETER", connectionId, 3, 1, 1000);

            Assert.Equal(new object[] { connectionId, "1234" }, read);
            Assert.Contains("nodeID=\"1\"", device.Requests[0]);
            string download = device.Requests.Last(r => r.StartsWith("<CANSDODownloadRequest"));
            // The index 24573 is 0x5FFD in decimal, so the tunnel frame is written to subindex 1
            // of that object in segmented transfer.
            Assert.Contains("index=\"24573\" subIndex=\"1\" transferType=\"segment\"", download);
            Assert.Contains("byteArray=\"00050300030001\"", download);
            kernel.PrepareToRelease();
        }

        [Fact]
        public void SdoUploadReadsAnObjectOfTheConnectedNode()
        {
            device.Registers[2] = 0x0BCD;
            // This overload connects to node 4 directly; the reference it returns is what the
            // physical request below is addressed by.
            string reference = (string)port.Connect(true, (byte)4, null, null, null, 1000)[0];

            object[] upload = port.ExecutePhysicalRequest("CAN_SDO_UPLOAD", reference, 0x2000, 2, null, 1000);

            Assert.Equal(new object[] { "r4", "1", "0BCD" }, upload);
            kernel.PrepareToRelease();
        }

        [Fact]
        public void ModbusExceptionAndAnAnswerNeverReadyGiveNoResult()
        {
            string connectionId = (string)port.Connect(FakeDevice.ADDRESS, 1000)[0];

            // The device answers with a Modbus exception, so the service returns null and its
            // code, 2, is kept as the last error.
            Assert.Null(port.ExecuteCommunicationService("READ_PARAMETER", connectionId, 15, 2, 1000));
            Assert.Equal("2", port.GetLastErrorCode());

            device.TunnelNeverReady = true;
            int sent = device.Requests.Count;
            Assert.Null(port.ExecuteCommunicationService("READ_PARAMETER", connectionId, 0, 1, 1000));
            // With the answer never ready, the chain keeps polling with SDO uploads and gives up
            // after exactly ten of them.
            Assert.Equal(10, device.Requests.Skip(sent).Count(r => r.StartsWith("<CANSDOUploadRequest")));
            kernel.PrepareToRelease();
        }
    }
}
