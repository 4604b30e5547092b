/*
 * Checks register access through ModbusReadWriteUtils, which reaches the fake device through the
 * protocols manager port of a kernel started for the test. The constructor initialises the kernel
 * and selects Modbus SL as the working protocol, so utilities built on the port reach the fake
 * device's registers. The first test connects, reads the status, writes both command registers and
 * disconnects. The second test uses RegisterUtilities alone and needs no connection.
 */
using System.IO;
using ArchitectureLayer;
using CommonTools.IO;
using ProtocolsManager.Tests;
using RENLAVO.ProtMgr.Architecture;
using TeSysUUtilities;
using Xunit;

namespace TeSysU.Tests
{
    /// <summary>
    /// The TeSysU register access over Modbus SL, through the protocols manager of the ProtTest architecture, to a
    /// fake controller at address 5 with the TeSysU register map (up to 1210).
    /// </summary>
    [Collection("Kernel")]
    public class ReadWriteUtilsTests
    {
        /// <summary>
        /// The Modbus SL protocol id that the other TeSysU tests also use to pick the protocol in
        /// the protocols manager.
        /// </summary>
        public const string MODBUS_SL = "59629a40-285f-11db-a98b-0800200c9a66";

        private readonly FakeDevice device = new FakeDevice(1300);
        private readonly Kernel kernel = new Kernel();
        private readonly IProtocolsManagerPort port;

        public ReadWriteUtilsTests()
        {
            FilesManager filesManager = new FilesManager("TeSysU.Tests");
            string kernelConfig = Path.Combine(filesManager.BinFolderAbsolutePath, "data\\ProtTest\\kernel.config");
            Assert.True(kernel.Initialize(device, device, filesManager, "Tag", kernelConfig), string.Join("\n", device.Events));
            port = kernel.ElementsProvider.GetElements<ProtocolsManagerBrick>()[0].protocolsManagerPort;
            port.SetWorkingPhysicalProtocol(MODBUS_SL);
        }

        [Fact]
        public void StatusIsReadAndCommandsAreWrittenOverModbus()
        {
            // The status register read below is register 455.
            device.Registers[455] = 0x0083;
            IReadWriteUtils utils = new ModbusReadWriteUtils(port);
            try
            {
                Assert.True(utils.ConnectToDevice());
                ushort status = 0;
                Assert.True(utils.ReadStatusRegister(ref status));
                Assert.Equal(0x0083, status);

                // As the checks below show, command register 1 is register 704 and command
                // register 2 is register 705.
                Assert.True(utils.WriteCommandRegister1(4096));
                Assert.True(utils.WriteCommandRegister2(2));
                Assert.Equal(4096, device.Registers[704]);
                Assert.Equal(2, device.Registers[705]);
                Assert.True(utils.DisconnectFromDevice());
            }
            finally
            {
                kernel.PrepareToRelease();
            }
        }

        [Fact]
        public void ABitPositionPast15IsRefusedWithItsText()
        {
            // Bit positions count from 0, so 0x0080 has bit 7 set. Position 16 lies past a 16-bit
            // register and throws with the message INVALID_BITPOS.
            Assert.True(RegisterUtilities.GetBitState(0x0080, 7));
            System.Exception error = Assert.ThrowsAny<System.Exception>(() => RegisterUtilities.GetBitState(0x0080, 16));
            Assert.Equal("INVALID_BITPOS", error.Message);
        }
    }
}
