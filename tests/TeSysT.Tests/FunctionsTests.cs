/*
 * Checks two function services built on a system device created with new, outside any
 * architecture. The password manager must refuse bad input before any Modbus request, and the
 * firmware updater must answer failure.
 */
using System.IO;
using ArchitectureLayer;
using CommonTools.IO;
using ProtocolsManager.Tests;
using RENLAVO.ProtMgr.Architecture;
using RENLAVO.SysDev.Architecture;
using TesysTPassword;
using TeSysTUtilities;
using Xunit;

namespace TeSysT.Tests
{
    /// <summary>
    /// The TeSysT function services' own rules, on a system device.
    /// </summary>
    [Collection("Kernel")]
    public class FunctionsTests
    {
        [Fact]
        public void APasswordThatIsNotOneToFourDigitsIsRefusedAndNothingIsSentToTheDevice()
        {
            FakeDevice device = new FakeDevice(1300);
            device.Registers[600] = 1234;
            Kernel kernel = new Kernel();
            FilesManager filesManager = new FilesManager("TeSysT.Tests");
            Assert.True(kernel.Initialize(device, device, filesManager, "Tag", Path.Combine(filesManager.BinFolderAbsolutePath, "data\\ProtTest\\kernel.config")));
            try
            {
                IProtocolsManagerPort port = kernel.ElementsProvider.GetElements<ProtocolsManagerBrick>()[0].protocolsManagerPort;
                port.SetWorkingPhysicalProtocol(ReadWriteUtilsTests.MODBUS_SL);
                TesysTPasswordManager manager = new TesysTPasswordManager(new SystemDeviceBrick());
                IReadWriteUtils utils = new ModbusReadWriteUtils(port);

                // A five-digit string, one with a letter and an empty string are all refused.
                Assert.False(manager.WritePassword(utils, "12345"));
                Assert.False(manager.WritePassword(utils, "12a4"));
                Assert.False(manager.WritePassword(utils, ""));
                // No request reached the device and register 600 still holds 1234, so the check
                // happens before anything is sent.
                Assert.Empty(device.Requests);
                Assert.Equal(1234, device.Registers[600]);
            }
            finally
            {
                kernel.PrepareToRelease();
            }
        }

        [Fact]
        public void WithoutTheFirmwareProgrammerTheUpdaterFunctionReportsFailure()
        {
            LaunchFirmwareUpdater.LaunchFirmwareUpdater function = new LaunchFirmwareUpdater.LaunchFirmwareUpdater(new SystemDeviceBrick());

            function.Run();

            // After Run, OnFinished(false) answers a single element, bool.FalseString, which is
            // "False".
            Assert.Equal(new object[] { bool.FalseString }, function.OnFinished(false));
            function.Dispose();
        }
    }
}
