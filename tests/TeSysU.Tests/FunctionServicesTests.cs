/*
 * Runs menu functions loaded from assemblies against a fake Modbus device. The test object acts as
 * the architecture's demo frame and as the launcher told when an asynchronous service ends. Start
 * boots the architecture with this object as its frame. Run then selects Modbus SL, sets the slave
 * address, registers every function service found in the assembly, starts one and blocks until the
 * finish notification sets the event. Message boxes are answered with the answer field and
 * recorded, and every other external request goes to the fake device, so tests can check both the
 * dialogs shown and the registers written.
 */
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

namespace TeSysU.Tests
{
    /// <summary>
    /// The TeSysU menu functions on the system device of the program's architecture (AKLoader's kernel.config), made
    /// from their assembly as the device brick makes them and started by the services manager. The frame answers the
    /// message boxes with the button the test gives, and hands the protocols manager's requests to the fake device.
    /// </summary>
    [Collection("Kernel")]
    public class FunctionServicesTests : AKLoaderTL.IDemoFrame, IAsynchronousServiceLauncher
    {
        /// <summary>
        /// The frame callbacks lock these lists before adding, as they may run on a thread other
        /// than the test's.
        /// </summary>
        private readonly List<string> messages = new List<string>();
        private readonly List<string> boxes = new List<string>();
        private readonly AKLoaderTL akLoaderTL = new AKLoaderTL();
        private readonly FakeDevice device = new FakeDevice(1300);
        private readonly ManualResetEventSlim finished = new ManualResetEventSlim();
        private object[] result;
        /// <summary>
        /// The button name returned for every message box; tests change it before Start to decline
        /// or acknowledge.
        /// </summary>
        private string answer = "buttonYes";

        public void LogMessage(string messageGroup, string message)
        {
            lock (messages) messages.Add(messageGroup + " " + message);
        }

        public string ExecuteExternalService(string serviceId, string arguments)
        {
            // Message boxes never reach the device: the arguments are kept and the reply carries
            // the chosen button with status OK.
            if (serviceId == "OpenScreenMessageInModalWindow")
            {
                lock (boxes) boxes.Add(arguments);
                return "<OpenScreenMessageInModalWindowRet result=\"" + answer + "\" status=\"OK\"/>";
            }
            return device.ExecuteExternalService(serviceId, arguments);
        }

        void IAsynchronousServiceLauncher.NotifyAsynchronousServiceExecutionFinished(string serviceId, IServiceOwner owner, object[] serviceResult)
        {
            // The result is stored before Set, so Run reads it only after the wait has seen the
            // signal.
            result = serviceResult;
            finished.Set();
        }

        /// <summary>
        /// Starts the architecture on Modbus SL, makes the function services of the assembly for the system device and
        /// runs the one with the given id.
        /// </summary>
        private string Run(string assembly, string serviceId)
        {
            SystemDeviceBrick systemDevice = Kernel.Instance.ElementsProvider.GetElements<SystemDeviceBrick>()[0];
            systemDevice.ProtocolsManager.SetWorkingPhysicalProtocol(ReadWriteUtilsTests.MODBUS_SL);
            // The user's connection: the fake device's slave address.
            systemDevice.ProtocolsManager.SetUserConnectionInfo("<Protocol protocolId=\"" + ReadWriteUtilsTests.MODBUS_SL + "\"><MBAddress address=\"" + FakeDevice.ADDRESS + "\"/></Protocol>");
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, assembly);
            // Every type in the assembly that implements IFunctionService is instantiated with the
            // system device as its constructor argument, then cast to AsynchronousService for
            // registration.
            foreach (IFunctionService service in Utilities._GetClassTypeInstancesFromAssembly<IFunctionService>(path, new object[] { systemDevice }))
            {
                Kernel.Instance.ServicesManager.RegisterAsynchronousService((AsynchronousService)service);
            }
            // Reset clears any earlier signal, so the wait below ends only when this run
            // completes.
            finished.Reset();
            Assert.True(Kernel.Instance.ServicesManager.Start(serviceId, this));
            // The wait is limited to twenty seconds; on timeout the logged messages become the
            // failure text.
            Assert.True(finished.Wait(20000), string.Join("\n", messages));
            // The first result element is the service's outcome as a string, compared with
            // bool.TrueString or bool.FalseString.
            return (string)result[0];
        }

        private void Start()
        {
            Assert.True(akLoaderTL.StartArchi(this, AppDomain.CurrentDomain.BaseDirectory, null), string.Join("\n", messages));
        }

        [Fact]
        public void FaultResetSetsItsBitAndReports()
        {
            // Register 704 starts at 0x0001; the expected 0x0009 afterwards means the reset added
            // bit 3 (0x0008) and kept bit 0.
            device.Registers[704] = 0x0001;
            Start();
            try
            {
                Assert.Equal(bool.TrueString, Run("ResetFunctions.dll", "FaultReset"));
                Assert.Equal(0x0009, device.Registers[704]);
                // Two boxes are shown: the confirmation answered with the chosen button, then the
                // report.
                Assert.Equal(2, boxes.Count);
                Assert.Contains("REPORT_COMMANDOK", boxes[1]);
            }
            finally
            {
                akLoaderTL.StopArchi();
            }
        }

        [Fact]
        public void ADeclinedFaultResetWritesNothing()
        {
            // Answering no to the confirmation makes the service return false with no write, so
            // register 704 stays 0 and only that one box is shown.
            answer = "buttonNo";
            Start();
            try
            {
                Assert.Equal(bool.FalseString, Run("ResetFunctions.dll", "FaultReset"));
                Assert.Equal(0, device.Registers[704]);
                Assert.Single(boxes);
            }
            finally
            {
                akLoaderTL.StopArchi();
            }
        }

        [Fact]
        public void TheShuntTestWritesItsCommandAndReports()
        {
            answer = "buttonOk";
            Start();
            try
            {
                Assert.Equal(bool.TrueString, Run("MaintenanceFunctions.dll", "Shunt test"));
                // 4096 is 0x1000, bit 12, written into register 704, which starts empty.
                Assert.Equal(4096, device.Registers[704]);
                Assert.Contains("REPORT_STATUSDEPENDENT", boxes[1]);
            }
            finally
            {
                akLoaderTL.StopArchi();
            }
        }
    }
}
