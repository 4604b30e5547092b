using System.Collections.Generic;
using System.Linq;
using System.Xml;
using KernelInterfaces.Techno;

namespace ProtocolsManager.Tests
{
    /// <summary>
    /// The host's communication channel and, behind it, one Modbus slave at address 5 with 16
    /// holding registers, reached over Modbus SL or CANopen (tunnelled through SDO 0x5FFD). It
    /// answers the "ComRequest" service the way the host does: a response
    /// element, an MBErrorResponse for a Modbus exception, or a ComError when the slave is silent.
    /// </summary>
    public class FakeDevice : ITechnoLayer, IRemoteInformationProvider
    {
        public const byte ADDRESS = 5;
        public readonly ushort[] Registers;
        public readonly List<string> Requests = new List<string>();
        public readonly List<string> Events = new List<string>();
        public bool Silent;
        /// <summary>
        /// Told of each write (first register, count) once its registers hold the values: a device's logic behind them.
        /// </summary>
        public System.Action<int, int> Written;
        /// <summary>
        /// The CANopen side never gets the tunnelled Modbus answer ready.
        /// </summary>
        public bool TunnelNeverReady;
        private byte[] tunnelAnswer = new byte[0];

        public FakeDevice() : this(16) { }

        /// <summary>
        /// A slave with the given number of holding registers (a device's register map).
        /// </summary>
        public FakeDevice(int registerCount)
        {
            Registers = new ushort[registerCount];
        }

        public string ExecuteExternalService(string serviceId, string serviceArguments)
        {
            if (serviceId != "ComRequest") return null;
            lock (Requests) Requests.Add(serviceArguments);
            XmlDocument request = new XmlDocument();
            request.LoadXml(serviceArguments);
            XmlElement root = request.DocumentElement;
            if (Silent) return "<ComError errorType=\"timeout\" description=\"No answer from the device\" />";
            switch (root.Name)
            {
                case "MBConnectRequest":
                    return root.GetAttribute("address") == ADDRESS.ToString() ? "<MBConnectResponse connectionId=\"c5\" />" : "<ComError errorType=\"timeout\" />";
                case "MBDisconnectRequest":
                    return "<MBDisconnectResponse connectionId=\"" + root.GetAttribute("connectionId") + "\" />";
                case "MBReadHoldingRegistersRequest":
                    int start = int.Parse(root.GetAttribute("startAddress"));
                    int quantity = int.Parse(root.GetAttribute("quantity"));
                    if (start + quantity > Registers.Length) return "<MBErrorResponse modbusExceptionCode=\"2\" />";
                    string value = "";
                    for (int i = start; i < start + quantity; i++) value += Registers[i].ToString("X4");
                    return "<MBReadHoldingRegistersResponse connectionId=\"" + root.GetAttribute("connectionId") + "\" value=\"" + value + "\" />";
                case "MBWriteSingleRegisterRequest":
                    int address = int.Parse(root.GetAttribute("address"));
                    if (address >= Registers.Length) return "<MBErrorResponse modbusExceptionCode=\"2\" />";
                    Registers[address] = System.Convert.ToUInt16(root.GetAttribute("value"), 16);
                    Written?.Invoke(address, 1);
                    return "<MBWriteSingleRegisterResponse communicationId=\"" + root.GetAttribute("communicationId") + "\" />";
                case "MBWriteMultipleRegistersRequest":
                    int first = int.Parse(root.GetAttribute("startAddress"));
                    string values = root.GetAttribute("value");
                    if (first + values.Length / 4 > Registers.Length) return "<MBErrorResponse modbusExceptionCode=\"2\" />";
                    for (int i = 0; i < values.Length / 4; i++) Registers[first + i] = System.Convert.ToUInt16(values.Substring(4 * i, 4), 16);
                    Written?.Invoke(first, values.Length / 4);
                    return "<MBWriteMultipleRegistersResponse communicationId=\"" + root.GetAttribute("communicationId") + "\" />";
                case "CANConnectRequest":
                case "CANDisconnectRequest":
                    string reference = root.Name == "CANConnectRequest" ? "r" + root.GetAttribute("nodeID") : root.GetAttribute("communicationReference");
                    return "<" + root.Name.Replace("Request", "Response") + " communicationReference=\"" + reference + "\" />";
                case "CANSDODownloadRequest":
                    byte[] frame = Hex(((XmlElement)root.FirstChild).GetAttribute("byteArray"));
                    tunnelAnswer = new byte[] { 0 }.Concat(Modbus(frame.Skip(1).ToArray())).ToArray();
                    return "<CANSDODownloadResponse communicationReference=\"" + root.GetAttribute("communicationReference") + "\" />";
                case "CANSDOUploadRequest":
                    string data = root.GetAttribute("index") != "24573" ? Registers[int.Parse(root.GetAttribute("subIndex"))].ToString("X4") : TunnelNeverReady ? "" : Hex(tunnelAnswer);
                    return "<CANSDOUploadResponse communicationReference=\"" + root.GetAttribute("communicationReference") + "\"><fdtCommunicationData nodeId=\"1\" byteArray=\"" + data + "\" /></CANSDOUploadResponse>";
                case "MBPrivateRequest":
                    byte[] answer = Private(Hex(root.GetAttribute("privateRequest")));
                    return answer == null ? "<MBErrorResponse modbusExceptionCode=\"1\" />" : "<MBPrivateResponse connectionId=\"" + root.GetAttribute("connectionId") + "\" privateResponse=\"" + Hex(answer) + "\" />";
            }
            return "<MBErrorResponse modbusExceptionCode=\"1\" />";
        }

        /// <summary>
        /// Answers a Modbus frame tunnelled through CANopen (slave address, function, data):
        /// function 3 reads registers, any other gets exception 1, a range past the registers 2.
        /// </summary>
        private byte[] Modbus(byte[] frame)
        {
            int start = (frame[2] << 8) | frame[3], quantity = (frame[4] << 8) | frame[5];
            if (frame[1] != 0x03 || start + quantity > Registers.Length)
            {
                return new byte[] { frame[0], (byte)(frame[1] | 0x80), (byte)(frame[1] != 0x03 ? 1 : 2) };
            }
            return new byte[] { frame[0], 0x03, (byte)(2 * quantity) }.Concat(Registers.Skip(start).Take(quantity).SelectMany(r => new byte[] { (byte)(r >> 8), (byte)r })).ToArray();
        }

        /// <summary>
        /// Answers a private request (the bytes after the slave address); null for a function the
        /// device does not serve.
        /// </summary>
        protected virtual byte[] Private(byte[] request)
        {
            return null;
        }

        private static string Hex(byte[] bytes)
        {
            return System.BitConverter.ToString(bytes).Replace("-", "");
        }

        private static byte[] Hex(string hex)
        {
            byte[] bytes = new byte[hex.Length / 2];
            for (int i = 0; i < bytes.Length; i++) bytes[i] = System.Convert.ToByte(hex.Substring(2 * i, 2), 16);
            return bytes;
        }

        public void OnEvent(string eventId, string eventArguments) { Events.Add(eventId + " " + eventArguments); }
        public string GetDtmID() { return "Dtm"; }
        public string GetRemoteInformation(string domainId, string infoId) { return null; }
        public string GetRemoteInformationList(string domainId) { return null; }
        public void NotifyInformationChanged(string infoId, string newValue) { }
        public void NotifyInformationListChanged(string newValue) { }
        public bool SubscribeToRemoteInformationChange(string domainId, string infoId) { return false; }
        public bool UnsubscribeToRemoteInformationChange(string domainId, string infoId) { return false; }
    }
}
