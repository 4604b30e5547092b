/*
 * Builds a kernel from the ProtTest configuration with a fake device as host and selects Modbus SL
 * on the protocols manager's port. It then exercises ModbusReadWriteUtils' register helpers
 * against the fake device's register array. Each test connects first, then reads or writes, and
 * releases the kernel in finally. xUnit creates a new instance per test, so each test gets a fresh
 * device and kernel.
 */
using System.IO;
using ArchitectureLayer;
using CommonTools.IO;
using ProtocolsManager.Tests;
using RENLAVO.ProtMgr.Architecture;
using TeSysTUtilities;
using Xunit;

namespace TeSysT.Tests
{
    /// <summary>
    /// The TeSysT register access over Modbus SL, through the protocols manager of the ProtTest architecture, to a
    /// fake controller at address 5 with the TeSysT register map (up to 1210).
    /// </summary>
    [Collection("Kernel")]
    public class ReadWriteUtilsTests
    {
        /// <summary>
        /// Public so that the other test classes select the same protocol.
        /// </summary>
        public const string MODBUS_SL = "59629a40-285f-11db-a98b-0800200c9a66";

        private readonly FakeDevice device = new FakeDevice(1300);
        private readonly Kernel kernel = new Kernel();
        private readonly IProtocolsManagerPort port;

        public ReadWriteUtilsTests()
        {
            FilesManager filesManager = new FilesManager("TeSysT.Tests");
            string kernelConfig = Path.Combine(filesManager.BinFolderAbsolutePath, "data\\ProtTest\\kernel.config");
            // The fake device serves as both of Initialize's first two arguments, and its events
            // become the failure text.
            Assert.True(kernel.Initialize(device, device, filesManager, "Tag", kernelConfig), string.Join("\n", device.Events));
            port = kernel.ElementsProvider.GetElements<ProtocolsManagerBrick>()[0].protocolsManagerPort;
            port.SetWorkingPhysicalProtocol(MODBUS_SL);
        }

        [Fact]
        public void PasswordAndCommandRegistersAreWrittenAndReadOverModbus()
        {
            device.Registers[600] = 1234;
            IReadWriteUtils utils = new ModbusReadWriteUtils(port);
            try
            {
                Assert.True(utils.ConnectToDevice());
                ushort password = 0;
                Assert.True(utils.ReadPasswordRegister(ref password));
                Assert.Equal(1234, password);

                Assert.True(utils.WritePasswordRegister(42));
                Assert.True(utils.WriteCommandRegister3(1024));
                // The written values land in the fake registers: the password register is 600 and
                // command register 3 is 1100.
                Assert.Equal(42, device.Registers[600]);
                Assert.Equal(1024, device.Registers[1100]);
                Assert.True(utils.DisconnectFromDevice());
            }
            finally
            {
                kernel.PrepareToRelease();
            }
        }

        [Fact]
        public void ASilentDeviceGivesAFailedReadAndZero()
        {
            device.Registers[655] = 0x1234;
            IReadWriteUtils utils = new ModbusReadWriteUtils(port);
            try
            {
                Assert.True(utils.ConnectToDevice());
                // Silenced only after the connection succeeds, so just the read and write below go
                // unanswered.
                device.Silent = true;
                ushort value = 7;
                Assert.False(utils.ReadDateRegister1(ref value));
                // The read starts from 7, so a 0 shows that a failed read clears its output
                // instead of leaving it unchanged.
                Assert.Equal(0, value);
                Assert.False(utils.WriteDateRegister1(1));
            }
            finally
            {
                kernel.PrepareToRelease();
            }
        }

        /// <summary>
        /// A program block read gives the protocol back: a release of the protocol asked for afterwards is granted.
        /// </summary>
        [Fact]
        public void AProgramBlockReadLeavesTheProtocolFreeToRelease()
        {
            IReadWriteUtils utils = new ModbusReadWriteUtils(port);
            try
            {
                Assert.True(utils.ConnectToDevice());
                // ReadProgramBlock answers non-null, and the release requested right after it must
                // be granted.
                Assert.NotNull(utils.ReadProgramBlock());
                Assert.True(port.RequestToReleaseProtocol());
            }
            finally
            {
                kernel.PrepareToRelease();
            }
        }
    }
}
