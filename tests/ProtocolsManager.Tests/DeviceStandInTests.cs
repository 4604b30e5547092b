/*
 * Starts the protocols manager in a kernel whose techno layer is ChannelHost, so every
 * "ComRequest" reaches a SimulatedDevice. It goes through the same protocol convertor the techno
 * layer would use. Each request is turned into an FDT document, and the device answers through the
 * IFdtCommunicationEvents callbacks. The answer is then turned back into the kernel's own format.
 * The tests cover Modbus serial reads, writes, errors, identification and diagnostics, an IOC
 * chain over Modbus serial, and CANopen SDO with tunnelled Modbus after host.Use switches the
 * device and convertor.
 */
using System;
using System.IO;
using System.Reflection;
using System.Xml;
using ArchitectureLayer;
using CommonTools.IO;
using DeviceSimulator;
using Jigfdt.Fdt100;
using KernelInterfaces.Techno;
using RENLAVO.ProtMgr.Architecture;
using TechnologicalKernel.Communication.Protocols;
using Xunit;

namespace ProtocolsManager.Tests
{
    /// <summary>
    /// The device stand-in behind the FDT channel, reached as the DTM reaches it: the plug-ins'
    /// requests leave through the host's "ComRequest" service, which the techno layer's protocol
    /// convertor turns into the FDT documents the channel takes, and the channel's answers back.
    /// </summary>
    public class DeviceStandInTests
    {
        /// <summary>
        /// The host's Use method matches this id to choose the CANopen map and convertor.
        /// </summary>
        private const string CANOPEN = "5acf9421-8950-4d76-845d-0dba019a4944";

        private readonly ChannelHost host = new ChannelHost();
        private readonly Kernel kernel = new Kernel();
        private readonly IProtocolsManagerPort port;

        public DeviceStandInTests()
        {
            FilesManager filesManager = new FilesManager("ProtocolsManager.Tests");
            string kernelConfig = Path.Combine(filesManager.BinFolderAbsolutePath, "data\\ProtTest\\kernel.config");
            Assert.True(kernel.Initialize(host, host, filesManager, "Tag", kernelConfig));
            // The configuration declares the protocols manager brick, and the first brick found is
            // used.
            port = kernel.ElementsProvider.GetElements<ProtocolsManagerBrick>()[0].protocolsManagerPort;
        }

        [Fact]
        public void ConnectThenReadReturnsTheMapsValueAndAWriteChangesIt()
        {
            port.SetWorkingPhysicalProtocol(ArchitectureTest.MODBUS_SL);
            string connectionId = (string)port.Connect(FakeDevice.ADDRESS, 1000)[0];

            // Reading two registers from 3 returns both values joined as hex, register 3 first and
            // then register 4.
            Assert.Equal(new object[] { connectionId, "04D2ABCD" }, port.ExecuteCommunicationService("READ_PARAMETER", connectionId, 3, 2, 1000));
            Assert.NotNull(port.ExecuteCommunicationService("WRITE_PARAMETER", connectionId, (ushort)4, "0042", 1000));
            // The write is checked on the device's map itself before it is read back through the
            // port.
            Assert.Equal(0x42, host.Device.Map.Registers[4]);
            Assert.Equal(new object[] { connectionId, "0042" }, port.ExecuteCommunicationService("READ_PARAMETER", connectionId, 4, 1, 1000));
            kernel.PrepareToRelease();
        }

        [Fact]
        public void UnmappedReadGetsTheModbusException()
        {
            port.SetWorkingPhysicalProtocol(ArchitectureTest.MODBUS_SL);
            string connectionId = (string)port.Connect(FakeDevice.ADDRESS, 1000)[0];

            // Register 1999 is not in the map, so the device raises a Modbus exception: the result
            // is null and the last error code is "2".
            Assert.Null(port.ExecuteCommunicationService("READ_PARAMETER", connectionId, 1999, 2, 1000));
            Assert.Equal("2", port.GetLastErrorCode());
            kernel.PrepareToRelease();
        }

        [Fact]
        public void IdentificationAndDiagnosticsAreAnsweredFromTheMap()
        {
            port.SetWorkingPhysicalProtocol(ArchitectureTest.MODBUS_SL);
            string connectionId = (string)port.Connect(FakeDevice.ADDRESS, 1000)[0];

            object[] identification = port.ExecuteCommunicationService("ZALLANEX_IDENTIFICATION", connectionId, (byte)1, 1000);
            // Sub-function 0 of Modbus diagnostics echoes its data, so "A537" comes back
            // unchanged.
            object[] diagnostics = port.ExecuteCommunicationService("DIAGNOSTICS", connectionId, (ushort)0, "A537", 1000);

            Assert.Equal(new[] { "00", "Stand-in vendor" }, ((System.Collections.Generic.List<string[]>)identification[6])[0]);
            Assert.Equal(3, (byte)identification[5]);
            Assert.Equal("A537", diagnostics[2]);
            kernel.PrepareToRelease();
        }

        [Fact]
        public void SdoUploadReturnsTheObjectAndTunnelledModbusReadsTheRegisters()
        {
            host.Use(CANOPEN);
            Assert.True(port.SetWorkingPhysicalProtocol(CANOPEN));
            string reference = (string)port.Connect(true, (byte)4, null, null, null, 1000)[0];

            object[] upload = port.ExecutePhysicalRequest("CAN_SDO_UPLOAD", reference, 0x2000, 2, null, 1000);

            Assert.Equal("0BCD", upload[2]);
            // Subindex 9 is not in the map, so the upload returns null.
            Assert.Null(port.ExecutePhysicalRequest("CAN_SDO_UPLOAD", reference, 0x2000, 9, null, 1000));
            string connectionId = (string)port.Connect(FakeDevice.ADDRESS, 1000)[0];
            // Over CANopen, register 3 still reads 04D2, the same value as on the Modbus serial
            // chain.
            Assert.Equal(new object[] { connectionId, "04D2" }, port.ExecuteCommunicationService("READ_PARAMETER", connectionId, 3, 1, 1000));
            kernel.PrepareToRelease();
        }

        [Fact]
        public void IocObjectIsReadThroughThePrivateFrames()
        {
            // The direct Modbus serial chain is removed and replaced by one with IOC on top of
            // Modbus serial, so the IOC service has a chain to run on.
            port.RemoveProtocolChains("<ChainsToRemove><Chain physProtocolId=\"" + ArchitectureTest.MODBUS_SL + "\" /></ChainsToRemove>");
            port.AddProtocolChains("<Chains><Chain><Protocol id=\"IOC\" /><Protocol id=\"" + ArchitectureTest.MODBUS_SL + "\" /></Chain></Chains>");
            port.SetWorkingPhysicalProtocol(ArchitectureTest.MODBUS_SL);

            Assert.Equal(new object[] { true, (byte)0x10 }, port.Connect());
            object[] read = port.ExecuteCommunicationService("IocReadObject", (uint)0x01020304, (byte)1, (byte)2, (byte)0, (byte)0, "Test");

            Assert.Equal(new object[] { true, new byte[] { 0x12, 0x34 } }, read);
            port.Disconnect();
            kernel.PrepareToRelease();
        }

        /// <summary>
        /// The host's side of "ComRequest": the techno layer's convertor of the active bus, and the
        /// frame's channel with the stand-in device behind it.
        /// </summary>
        private class ChannelHost : ITechnoLayer, IRemoteInformationProvider, IFdtCommunicationEvents
        {
            /// <summary>
            /// Replaced by each Use call, along with the convertor; the tests read its map to check
            /// writes.
            /// </summary>
            public SimulatedDevice Device;
            private IProtocolConvertor convertor;
            private readonly FilesManager filesManager = new FilesManager("ProtocolsManager.Tests");
            /// <summary>
            /// The channel answers on the requesting thread, and RENLAVO.SystemProtocol's polling thread sends too.
            /// </summary>
            [ThreadStatic]
            private static string response;

            public ChannelHost()
            {
                Use(ArchitectureTest.MODBUS_SL);
            }

            public void Use(string protocolId)
            {
                DeviceMap map = DeviceMap.Load();
                map.Protocol = protocolId == CANOPEN ? "CANopen" : "ModbusSerial";
                Device = new SimulatedDevice(map);
                string convertorName = protocolId == CANOPEN ? "CANopenConvertor" : "ModbusSerialConvertor";
                Type type = typeof(IProtocolConvertor).Assembly.GetType("TechnologicalKernel.Communication.Protocols." + convertorName);
                // The convertor is built with null as its first argument, the files manager and
                // the tag, and its constructor need not be public.
                convertor = (IProtocolConvertor)Activator.CreateInstance(type, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new object[] { null, filesManager, "Tag" }, null);
            }

            public string ExecuteExternalService(string serviceId, string serviceArguments)
            {
                // Only communication requests are served; every other external service gets null.
                if (serviceId != "ComRequest") return null;
                string request = RootName(serviceArguments);
                // Each request gets a new invoke id; answers are matched through the shared
                // response field, not through this id.
                string invokeId = Guid.NewGuid().ToString();
                // Cleared so that an answer left over from an earlier request on this thread is
                // never converted again.
                response = null;
                // DisconnectRequest also ends with "ConnectRequest", so it has to be excluded here
                // and handled by the branch below.
                if (request.EndsWith("ConnectRequest") && !request.EndsWith("DisconnectRequest"))
                {
                    // The device answers through OnConnectResponse before this call returns, which
                    // is why response can be read on the next line.
                    Device.ConnectRequest(this, invokeId, convertor.GetManagedProtocolId(), convertor.ToFdtConnectionRequest(Reader(serviceArguments)));
                    return convertor.ToPs3ConnectionResponse(Reader(response));
                }
                if (request.EndsWith("DisconnectRequest"))
                {
                    Device.DisconnectRequest(invokeId, convertor.ToFdtDisconnectionRequest(Reader(serviceArguments)));
                    return convertor.ToPs3DisconnectionResponse(Reader(response));
                }
                XmlReader reader = Reader(serviceArguments);
                // The reader is moved onto its first node before the convertor takes it.
                reader.Read();
                Device.TransactionRequest(invokeId, convertor.ToFdtTransactionRequest(reader));
                XmlReader answer = Reader(response);
                // ReadToFollowing moves the reader forward, so when no error is found a new reader
                // is opened on the same answer for the normal conversion.
                if (answer.ReadToFollowing("fdt:CommunicationError"))
                {
                    // A channel error becomes a ComError that carries the FDT error type and
                    // descriptor as attributes.
                    return "<ComError errorType=\"" + answer.GetAttribute("communicationError") + "\" description=\"" + answer.GetAttribute("descriptor") + "\" />";
                }
                answer = Reader(response);
                answer.Read();
                return convertor.ToPs3TransactionResponse(answer);
            }

            /// <summary>
            /// A reader without settings: the convertors attach no request schema to it, as for the
            /// DTM, whose data folder is an archive.
            /// </summary>
            private static XmlReader Reader(string xml)
            {
                // XmlTextReader takes the string as it is, without validation or whitespace
                // settings.
                return new XmlTextReader(new StringReader(xml));
            }

            private static string RootName(string xml)
            {
                XmlDocument document = new XmlDocument();
                document.LoadXml(xml);
                // Only the root element's name is used, and it decides which request path is taken
                // above.
                return document.DocumentElement.Name;
            }

            /// <summary>
            /// All three answers go to the same thread-static field that ExecuteExternalService
            /// reads right after its device call.
            /// </summary>
            public void OnConnectResponse(string invokeId, string response) { ChannelHost.response = response; }
            public void OnDisconnectResponse(string invokeId, string response) { ChannelHost.response = response; }
            public void OnTransactionResponse(string invokeId, string response) { ChannelHost.response = response; }
            /// <summary>
            /// The remaining members of the techno layer are not used by the tests: events are
            /// dropped, and remote information is empty.
            /// </summary>
            public void OnAbort(string communicationReference) { }

            public void OnEvent(string eventId, string eventArguments) { }
            public string GetDtmID() { return "Dtm"; }
            public string GetRemoteInformation(string domainId, string infoId) { return null; }
            public string GetRemoteInformationList(string domainId) { return null; }
            public void NotifyInformationChanged(string infoId, string newValue) { }
            public void NotifyInformationListChanged(string newValue) { }
            public bool SubscribeToRemoteInformationChange(string domainId, string infoId) { return false; }
            public bool UnsubscribeToRemoteInformationChange(string domainId, string infoId) { return false; }
        }
    }
}
