// Stand-in for the device that an FDT frame's communication channel reaches: the channel itself
// (IFdtCommunication, the object a frame hands to a DTM's SetCommunication) with one device
// behind it. It answers the FDT connect, disconnect and transaction documents that a DTM's
// protocol convertors send for Modbus serial, Modbus TCP and CANopen from its DeviceMap, through
// the callback given at connect. It listens nowhere: it lives in the frame's process.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using Jigfdt.Fdt100;

namespace DeviceSimulator
{
    /// <summary>
    /// Connect stores the caller's callback under a fresh reference ("device1", "device2", …), and
    /// transactions and disconnects find their caller by that reference; the shared table is locked
    /// because calls may come from several threads. Each response goes to the callback on the
    /// calling thread, before the request method returns true. A transaction's element name picks
    /// its path: Modbus requests become a PDU for the shared ModbusSlave, whose exception replies
    /// become a ModbusExceptionRsp, while SDO requests read or write the map's objects under a lock
    /// on the map. For index 0x5FFD, a download runs the tunnelled Modbus request and keeps its
    /// answer, which the next upload returns, so the download must come first. Every answer is
    /// wrapped in an FDT root whose namespace follows the map's protocol, CANopen or Modbus.
    /// </summary>
    public class SimulatedDevice : IFdtCommunication
    {
        public const string MODBUS_SERIAL = "59629a40-285f-11db-a98b-0800200c9a66";
        public const string MODBUS_TCP = "59629a41-285f-11db-a98b-0800200c9a66";
        public const string CANOPEN = "5acf9421-8950-4d76-845d-0dba019a4944";

        private const string FDT_TYPES = "x-schema:FDTDataTypesSchema.xml";
        private const string MODBUS_COMMUNICATION = "x-schema:FDTModbusCommunicationSchema.xml";
        private const string CANOPEN_COMMUNICATION = "x-schema:FDTCANopenCommunicationSchema.xml";

        /// <summary>
        /// The CANopen object through which Modbus requests are tunnelled.
        /// </summary>
        private const int MODBUS_TUNNEL_INDEX = 0x5FFD;

        /// <summary>
        /// The SDO abort code of an object the device does not have.
        /// </summary>
        private const string NO_OBJECT = "SDO abort 06020000: the object does not exist";

        public readonly DeviceMap Map;
        private readonly ModbusSlave slave;
        private readonly string protocolId;
        private readonly Dictionary<string, IFdtCommunicationEvents> connections = new Dictionary<string, IFdtCommunicationEvents>();
        private byte[] tunnelAnswer = new byte[0];
        private int lastReference;

        /// <summary>
        /// The device of DeviceMap.xml beside this assembly.
        /// </summary>
        public SimulatedDevice()
            : this(DeviceMap.Load())
        {
        }

        /// <summary>
        /// The device of DeviceMap.xml beside this assembly, with its section for that device (the DTM's name).
        /// </summary>
        public SimulatedDevice(string device)
            : this(DeviceMap.ForDevice(device))
        {
        }

        public SimulatedDevice(DeviceMap map)
        {
            Map = map;
            slave = new ModbusSlave(map);
            switch (map.Protocol)
            {
                case "ModbusTCP": protocolId = MODBUS_TCP; break;
                case "CANopen": protocolId = CANOPEN; break;
                default: protocolId = MODBUS_SERIAL; break;
            }
        }

        private string Namespace
        {
            get { return protocolId == CANOPEN ? CANOPEN_COMMUNICATION : MODBUS_COMMUNICATION; }
        }

        #region IFdtCommunication

        public string GetSupportedProtocols()
        {
            return "<FDT xmlns=\"x-schema:DTMProtocolsSchema.xml\" xmlns:fdt=\"" + FDT_TYPES + "\"><Protocols><fdt:BusCategory busCategory=\"" + protocolId + "\" /></Protocols></FDT>";
        }

        /// <summary>
        /// Opens a connection to the device for a request of its bus, whatever the address asked.
        /// </summary>
        public bool ConnectRequest(IFdtCommunicationEvents callback, string invokeId, string protocolId, string fdtXmlDocument)
        {
            if (callback == null || !string.Equals(protocolId, this.protocolId, StringComparison.OrdinalIgnoreCase)) return false;
            Element(fdtXmlDocument, "ConnectRequest");
            string reference;
            lock (connections)
            {
                reference = "device" + ++lastReference;
                connections[reference] = callback;
            }
            callback.OnConnectResponse(invokeId, Fdt("<ConnectResponse communicationReference=\"" + reference + "\" />"));
            return true;
        }

        public bool DisconnectRequest(string invokeId, string fdtXmlDocument)
        {
            string reference = Element(fdtXmlDocument, "DisconnectRequest").GetAttribute("communicationReference");
            IFdtCommunicationEvents callback = Release(reference);
            if (callback == null) return false;
            callback.OnDisconnectResponse(invokeId, Fdt("<DisconnectResponse communicationReference=\"" + reference + "\" />"));
            return true;
        }

        public bool TransactionRequest(string invokeId, string fdtXmlDocument)
        {
            XmlElement request = Element(fdtXmlDocument, null);
            IFdtCommunicationEvents callback;
            lock (connections)
            {
                if (!connections.TryGetValue(request.GetAttribute("communicationReference"), out callback)) return false;
            }
            callback.OnTransactionResponse(invokeId, Fdt(Answer(request)));
            return true;
        }

        /// <summary>
        /// Drops the connection named in an Abort document, or by its reference alone.
        /// </summary>
        public bool Abort(string communicationReference)
        {
            if (communicationReference != null && communicationReference.TrimStart().StartsWith("<"))
            {
                XmlDocument document = new XmlDocument();
                document.LoadXml(communicationReference);
                communicationReference = document.DocumentElement.GetAttribute("communicationReference");
            }
            return Release(communicationReference) != null;
        }

        #endregion

        private IFdtCommunicationEvents Release(string reference)
        {
            lock (connections)
            {
                IFdtCommunicationEvents callback;
                if (reference == null || !connections.TryGetValue(reference, out callback)) return null;
                connections.Remove(reference);
                return callback;
            }
        }

        /// <summary>
        /// The request element of an FDT document: the first element in its FDT root.
        /// </summary>
        private static XmlElement Element(string fdtXmlDocument, string expectedName)
        {
            XmlDocument document = new XmlDocument();
            document.LoadXml(fdtXmlDocument);
            XmlElement request = document.DocumentElement.ChildNodes.OfType<XmlElement>().FirstOrDefault();
            if (request == null || (expectedName != null && request.LocalName != expectedName))
            {
                throw new ArgumentException("Not an FDT " + (expectedName ?? "transaction") + " document.", "fdtXmlDocument");
            }
            return request;
        }

        private string Fdt(string body)
        {
            return "<FDT xmlns=\"" + Namespace + "\" xmlns:fdt=\"" + FDT_TYPES + "\">" + body + "</FDT>";
        }

        private static string Error(string description)
        {
            return "<fdt:CommunicationError communicationError=\"other\" descriptor=\"" + description + "\" />";
        }

        private string Answer(XmlElement request)
        {
            string reference = " communicationReference=\"" + request.GetAttribute("communicationReference") + "\"";
            List<byte> pdu = new List<byte>();
            switch (request.LocalName)
            {
                case "ReadHoldingRegistersReq":
                    pdu.Add(0x03);
                    AddWord(pdu, request.GetAttribute("startAddress"));
                    AddWord(pdu, request.GetAttribute("quantity"));
                    return Modbus(pdu, reply => "<ReadHoldingRegistersRsp" + reference + " registerValues=\"" + Hex.Text(reply.Skip(2).ToArray()) + "\" />");
                case "WriteSingleRegisterReq":
                    pdu.Add(0x06);
                    AddWord(pdu, request.GetAttribute("outputAddress"));
                    pdu.AddRange(Hex.Bytes(request.GetAttribute("singleRegister").PadLeft(4, '0')));
                    return Modbus(pdu, reply => "<WriteSingleRegisterRsp" + reference + " />");
                case "WriteMultipleRegistersReq":
                    byte[] values = Hex.Bytes(request.GetAttribute("registerValues"));
                    pdu.Add(0x10);
                    AddWord(pdu, request.GetAttribute("outputAddress"));
                    AddWord(pdu, (values.Length / 2).ToString());
                    pdu.Add((byte)values.Length);
                    pdu.AddRange(values);
                    return Modbus(pdu, reply => "<WriteMultipleRegistersRsp" + reference + " />");
                case "ReadDeviceIdentificationReq":
                    pdu.AddRange(new byte[] { 0x2B, 0x0E, (byte)DeviceMap.Number(request.GetAttribute("readDeviceIdCode")), Hex.Bytes(request.GetAttribute("objectId").PadLeft(2, '0'))[0] });
                    return Modbus(pdu, reply => Identification(reference, reply));
                case "PrivateModbusReq":
                    pdu.AddRange(Hex.Bytes(request.GetAttribute("privateRequest")));
                    return Modbus(pdu, reply => "<PrivateModbusRsp" + reference + " privateResponse=\"" + Hex.Text(reply) + "\" />");
                case "DiagnosticsReq":
                    pdu.Add(0x08);
                    pdu.AddRange(Hex.Bytes(request.GetAttribute("diagnosticsSubFct").PadLeft(4, '0')));
                    pdu.AddRange(Hex.Bytes(request.GetAttribute("diagnosticsData")));
                    return Modbus(pdu, reply => "<DiagnosticsRsp" + reference + " diagnosticsSubFct=\"" + Hex.Text(reply.Skip(1).Take(2).ToArray())
                        + "\" diagnosticsData=\"" + Hex.Text(reply.Skip(3).ToArray()) + "\" />");
                case "SDOUploadRequest":
                    byte[] data = Upload(ObjectKey(request));
                    return data == null ? Error(NO_OBJECT)
                        : "<SDOUploadResponse" + reference + "><fdt:CommunicationData byteArray=\"" + Hex.Text(data) + "\" /></SDOUploadResponse>";
                case "SDODownloadRequest":
                    XmlElement communicationData = request.ChildNodes.OfType<XmlElement>().FirstOrDefault(e => e.LocalName == "CommunicationData");
                    bool written = Download(ObjectKey(request), Hex.Bytes(communicationData == null ? null : communicationData.GetAttribute("byteArray")));
                    return written ? "<SDODownloadResponse" + reference + " />" : Error(NO_OBJECT);
            }
            return Error("The device does not serve " + request.LocalName);
        }

        private static void AddWord(List<byte> pdu, string number)
        {
            long value = DeviceMap.Number(number);
            pdu.Add((byte)(value >> 8));
            pdu.Add((byte)value);
        }

        /// <summary>
        /// Sends a PDU to the Modbus slave; an exception reply becomes the FDT exception response.
        /// </summary>
        private string Modbus(List<byte> pdu, Func<byte[], string> response)
        {
            byte[] reply = slave.Answer(pdu.ToArray());
            return (reply[0] & 0x80) != 0
                ? "<ModbusExceptionRsp modbusExceptionCode=\"" + reply[1] + "\" />"
                : response(reply);
        }

        private static string Identification(string reference, byte[] reply)
        {
            StringBuilder response = new StringBuilder("<ReadDeviceIdentificationRsp" + reference);
            response.Append(" readDeviceIdCode=\"" + reply[2] + "\" conformityLevel=\"" + reply[3] + "\" moreFollows=\"" + reply[4]
                + "\" nextObjectId=\"" + reply[5].ToString("X2") + "\" numberOfObjects=\"" + reply[6] + "\">");
            for (int i = 7, n = 0; n < reply[6]; n++, i += 2 + reply[i + 1])
            {
                response.Append("<IdentificationObject objectId=\"" + reply[i].ToString("X2") + "\" objectValue=\""
                    + Hex.Text(reply.Skip(i + 2).Take(reply[i + 1]).ToArray()) + "\" />");
            }
            return response.Append("</ReadDeviceIdentificationRsp>").ToString();
        }

        private static int ObjectKey(XmlElement request)
        {
            string subIndex = request.GetAttribute("subIndex");
            return DeviceMap.ObjectKey(DeviceMap.Number(request.GetAttribute("index")), subIndex == "" ? 0 : DeviceMap.Number(subIndex));
        }

        /// <summary>
        /// An object's bytes, or the answer to the last Modbus request tunnelled through 0x5FFD;
        /// null for an object the device lacks.
        /// </summary>
        private byte[] Upload(int key)
        {
            lock (Map)
            {
                if (key >> 8 == MODBUS_TUNNEL_INDEX) return tunnelAnswer;
                byte[] value;
                return Map.Objects.TryGetValue(key, out value) ? value : null;
            }
        }

        /// <summary>
        /// Writes an object, or sends the Modbus request tunnelled through 0x5FFD (a header byte,
        /// the slave address, then the PDU) and keeps its answer for the next upload.
        /// </summary>
        private bool Download(int key, byte[] data)
        {
            if (key >> 8 == MODBUS_TUNNEL_INDEX)
            {
                if (data.Length < 3) return false;
                byte[] reply = slave.Answer(data.Skip(2).ToArray());
                lock (Map) tunnelAnswer = data.Take(2).Concat(reply).ToArray();
                return true;
            }
            lock (Map)
            {
                if (!Map.Objects.ContainsKey(key)) return false;
                Map.Objects[key] = data;
                return true;
            }
        }
    }
}
