using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using AKLoaderTechnoLayer;
using ArchitectureLayer;
using ArchitectureLayer.Services;
using ProtocolsManager.Tests;
using RENLAVO.SysDev;
using RENLAVO.SysDev.Architecture;
using RENLAVO.SysDev.Device;
using Xunit;

namespace TeSysT.Tests
{
    /// <summary>
    /// FileTransferFunctions's parameter-server functions on the system device of the program's architecture (AKLoader's kernel.config),
    /// made from their assembly as the device brick makes them and started by the services manager. The frame answers
    /// the message boxes with the button the test gives, and hands the protocols manager's requests to the fake device.
    /// </summary>
    [Collection("Kernel")]
    public class FileTransferTests : AKLoaderTL.IDemoFrame, IAsynchronousServiceLauncher
    {
        private readonly List<string> messages = new List<string>();
        private readonly List<string> boxes = new List<string>();
        private readonly AKLoaderTL akLoaderTL = new AKLoaderTL();
        private readonly FakeDevice device = new FakeDevice(1300);
        private readonly ManualResetEventSlim finished = new ManualResetEventSlim();
        private object[] result;
        private string answer = "buttonYes";

        public void LogMessage(string messageGroup, string message)
        {
            lock (messages) messages.Add(messageGroup + " " + message);
        }

        public string ExecuteExternalService(string serviceId, string arguments)
        {
            if (serviceId == "OpenScreenMessageInModalWindow")
            {
                lock (boxes) boxes.Add(arguments);
                return "<OpenScreenMessageInModalWindowRet result=\"" + answer + "\" status=\"OK\"/>";
            }
            return device.ExecuteExternalService(serviceId, arguments);
        }

        void IAsynchronousServiceLauncher.NotifyAsynchronousServiceExecutionFinished(string serviceId, IServiceOwner owner, object[] serviceResult)
        {
            result = serviceResult;
            finished.Set();
        }

        /// <summary>
        /// Starts the architecture on Modbus SL with the system device also at the TeSysT path that the functions read
        /// (the TeSysT device's own architecture has no system device module yet), and runs the function.
        /// </summary>
        private string Run(string serviceId)
        {
            Assert.True(akLoaderTL.StartArchi(this, AppDomain.CurrentDomain.BaseDirectory, null), string.Join("\n", messages));
            SystemDeviceBrick systemDevice = Kernel.Instance.ElementsProvider.GetElements<SystemDeviceBrick>()[0];
            Kernel.Instance.ElementsProvider.RegisterElement("TeSysT#SystemDeviceModule#SystemDeviceModule.DD.SystemDevice", systemDevice);
            systemDevice.ProtocolsManager.SetWorkingPhysicalProtocol(ReadWriteUtilsTests.MODBUS_SL);
            systemDevice.ProtocolsManager.SetUserConnectionInfo("<Protocol protocolId=\"" + ReadWriteUtilsTests.MODBUS_SL + "\"><MBAddress address=\"" + FakeDevice.ADDRESS + "\"/></Protocol>");
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "FileTransferFunctions.dll");
            foreach (IFunctionService service in Utilities._GetClassTypeInstancesFromAssembly<IFunctionService>(path, new object[] { systemDevice }))
            {
                Kernel.Instance.ServicesManager.RegisterAsynchronousService((AsynchronousService)service);
            }
            Assert.True(Kernel.Instance.ServicesManager.Start(serviceId, this));
            Assert.True(finished.Wait(20000), string.Join("\n", messages));
            return (string)result[0];
        }

        [Fact]
        public void TheBackupToTheParameterServerWritesItsCommandAndReports()
        {
            try
            {
                Assert.Equal(bool.TrueString, Run("TransferDeviceToParamServer"));
                Assert.Equal(0x0020, device.Registers[705]);
                Assert.Equal(2, boxes.Count);
                Assert.Contains("FDR_BACKUP_COMMANDOK", boxes[1]);
            }
            finally
            {
                akLoaderTL.StopArchi();
            }
        }

        [Fact]
        public void ADeclinedRestoreFromTheParameterServerWritesNothing()
        {
            answer = "buttonNo";
            try
            {
                Assert.Equal(bool.FalseString, Run("TransferParamServerToDevice"));
                Assert.Equal(0, device.Registers[705]);
                Assert.Single(boxes);
            }
            finally
            {
                akLoaderTL.StopArchi();
            }
        }
    }
}
