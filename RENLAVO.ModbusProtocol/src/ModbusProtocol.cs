/*
 * Implements a Modbus physical protocol that registers its request handlers with the base
 * PhysicalProtocol and carries an inner "IOC" system protocol inside Modbus private requests.
 * Three delegates serve that inner protocol. EncapsulateFrameSystemProto adds a 5-byte header with
 * 7-bit sequence and acknowledgment counters. SendAndReceiveSystemProto sends the frame as an XML
 * private request and rejects error or exception replies. DecapsulateFrameSystemProto checks the
 * echoed sequence number and strips the header. The default slave address and timeout come from
 * PS3DB, user XML or saved data and drive ConnectDefault, DisconnectDefault and AbortDefault. A
 * map of connection ids to Modbus addresses decides whether requests are accepted and whether
 * closure is reported to the parent.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.Diagnostics;
using ArchitectureLayer.Architecture;
using RENLAVO.ProtMgr.Communication;
using RENLAVO.ProtMgr.Architecture;
using Tools.Xml;


namespace RENLAVO.ModbusProtocol
{
    public class ModbusProtocol : PhysicalProtocol  
    {
        #region Frame constants

        /// <summary>
        /// Layout of an outgoing frame as built below: byte 0 is the request code, byte 1 the
        /// sub-function, byte 2 the sequence byte, byte 3 the acknowledgment byte, byte 4 the
        /// payload length, and the payload starts at byte 5.
        /// </summary>
        private const byte MODBUS_REQUEST_CODE = 0x42;

        private const int MODBUS_REQUEST_CRC_SIZE = 2;

        /// <summary>
        /// Header length, equal to MODBUS_REQUEST_INDEX_SYS_FRAME_DATA, so the payload follows the
        /// header directly and a frame is 5 plus payload length bytes.
        /// </summary>
        private const int MODBUS_REQUEST_HEADER_SIZE = 5;

        /// <summary>
        /// Outgoing frames carry the acknowledgment here; for incoming frames
        /// DecapsulateFrameSystemProto compares this byte with currentSeqToSend.
        /// </summary>
        private const int MODBUS_REQUEST_INDEX_CKECK_ACK = 3;

        /// <summary>
        /// Outgoing frames carry the sequence number here; for incoming frames the low 7 bits of
        /// this byte become the next ackNumberToSend.
        /// </summary>
        private const int MODBUS_REQUEST_INDEX_CKECK_SEQ = 2;

        private const int MODBUS_REQUEST_INDEX_REQ_COD = 0;

        private const int MODBUS_REQUEST_INDEX_SUB_FUNC = 1;

        private const int MODBUS_REQUEST_INDEX_SYS_FRAME_DATA = 5;

        private const int MODBUS_REQUEST_INDEX_SYS_FRAME_SIZE = 4;

        private const byte MODBUS_REQUEST_SUB_FUNC = 0x01;

        #endregion Frame constants

        #region Constants

        /// <summary>
        /// Identifier passed to the base class; the same value names a folder in
        /// PS3DB_MONO_POINT_ADD and in the schema paths of XmlConstant.
        /// </summary>
        private const string MODBUS_SL_ID = "59629a40-285f-11db-a98b-0800200c9a66";

        /// <summary>
        /// PS3DB key holding the default slave address, read at construction and again when the
        /// user selects address 248.
        /// </summary>
        private const string PS3DB_MONO_POINT_ADD = "Protocols\\Configuration\\59629a40-285f-11db-a98b-0800200c9a66\\monoPointAddress";

        /// <summary>
        /// Key under which the encapsulated system protocol and its three frame delegates are
        /// registered.
        /// </summary>
        private const string SYSTEM_PROTO_ID = "IOC";

        #endregion Constants

        #region Members

        /// <summary>
        /// Maps each open connection id to its Modbus address. AddConnectionId fills it and
        /// RemoveConnectionId empties it, for example from AbortRequest. Its count gates
        /// CanAcceptRequest and OnDisconnectedWhenEncapsulated.
        /// </summary>
        private readonly Dictionary<string, byte> connectionIdAdd;

        /// <summary>
        /// Low 7 bits of byte 2 of the last decapsulated frame, echoed in byte 3 of the next
        /// outgoing frame.
        /// </summary>
        private byte ackNumberToSend;

        /// <summary>
        /// 7-bit sequence number written into outgoing frames; advanced only when a reply carries
        /// the same value back.
        /// </summary>
        private byte currentSeqToSend;

        /// <summary>
        /// Id returned by the last successful ConnectDefault; cleared by a disconnect that returns
        /// an id and by AbortDefault.
        /// </summary>
        private string defaultConnectionId;

        private byte defaultSlaveAddress;

        /// <summary>
        /// Timeout passed with default connect and disconnect; starts at 10000 and can be replaced
        /// by the timeOut attribute read in SetUserConnectionInfo.
        /// </summary>
        private int defaultTimeOut;

        /// <summary>
        /// Serializes SendAndReceiveSystemProto so this instance sends one private request at a
        /// time.
        /// </summary>
        private object newActionLocker = new object();

        /// <summary>
        /// Starts at 0x80 and is OR'ed into the acknowledgment byte of the first encapsulated
        /// frame, then cleared, so only that frame has the high bit set.
        /// </summary>
        private byte resetAck;

        /// <summary>
        /// Same scheme as resetAck, applied to the sequence byte of the first encapsulated frame.
        /// </summary>
        private byte resetSeqNumber;

        #endregion Members

        #region Constructors

        /// <summary>
        /// A non-numeric or out-of-range PS3DB address makes construction throw, because
        /// ReadDefaultModbusAddress runs inside the constructor. The connection map is assigned
        /// only on the last line.
        /// </summary>
        public ModbusProtocol(IKernel kernel, ProtocolsManagerBrick protocolManager)
            : base(MODBUS_SL_ID, kernel, protocolManager)
        {
            this.defaultConnectionId = null;
            this.defaultTimeOut = 10000;
            this.ackNumberToSend = 0;
            this.currentSeqToSend = 0;
            this.resetAck = 0x80;
            this.resetSeqNumber = 0x80;
            // The "IOC" inner protocol goes through the three delegates below, which send and
            // receive, decapsulate, and encapsulate its frames.
            this.RegisterProtocolEncapsulation(SYSTEM_PROTO_ID, new SendAndReceiveDelegate(this.SendAndReceiveSystemProto), new
            PhysicalProtocol.DecapsulateFrameDelegate(this.DecapsulateFrameSystemProto), new PhysicalProtocol.EncapsulateFrameDelegate
            (this.EncapsulateFrameSystemProto));
            Request connectRequest = new Requests.ConnectRequest(kernel, this);
            Request disconnectRequest = new Requests.DisconnectRequest(this, kernel);
            Request abortRequest = new Requests.AbortRequest(kernel, this);
            Request readParameterRequest = new Requests.ReadParameter(kernel, this);
            Request writeParameterRequest = new Requests.WriteParameter(kernel, this);
            Request writeMultipleParametersRequest = new Requests.WriteMultipleParameters(kernel, this);
            Request lockDeviceRequest = new Requests.LockDevice(kernel, this);
            Request readFamilyRequest = new Requests.ReadFamily(kernel, this);
            Request readFunctionRequest = new Requests.ReadFunction(kernel, this);
            Request zallanexIdentificationRequest = new Requests.ZallanexIdentification(kernel, this);
            Request stieIdentificationRequest = new Requests.StieIdentification(kernel, this);
            Request writeFamilyRequest = new Requests.WriteFamily(kernel, this);
            Request writeFunctionRequest = new Requests.WriteFunction(kernel, this);
            Request umasUploadRequest = new Requests.UMAS.UmasUpload(kernel, this);
            Request umasDownloadRequest = new Requests.UMAS.UmasDownload(kernel, this);
            Request diagnosticsRequest = new Requests.Diagnostics(kernel, this);
            // Ordinary requests go through RegisterRequest; connect, disconnect and abort use the
            // dedicated base registrations that follow.
            this.RegisterRequest(readParameterRequest);
            this.RegisterRequest(writeParameterRequest);
            this.RegisterRequest(writeMultipleParametersRequest);
            this.RegisterRequest(lockDeviceRequest);
            this.RegisterRequest(readFamilyRequest);
            this.RegisterRequest(zallanexIdentificationRequest);
            this.RegisterRequest(stieIdentificationRequest);
            this.RegisterRequest(readFunctionRequest);
            this.RegisterRequest(writeFamilyRequest);
            this.RegisterRequest(writeFunctionRequest);
            this.RegisterRequest(umasUploadRequest);
            this.RegisterRequest(umasDownloadRequest);
            this.RegisterRequest(diagnosticsRequest);
            base.RegisterConnectRequest(connectRequest);
            base.RegisterDisconnectRequest(disconnectRequest);
            base.RegisterAbortRequest(abortRequest);
            this.ReadDefaultModbusAddress();
            this.connectionIdAdd = new Dictionary<string, byte>();
        }

        #endregion Constructors

        #region Instance methods

        /// <summary>
        /// Dictionary.Add throws ArgumentException for an id already present, so each connection id
        /// can be added only once until it is removed.
        /// </summary>
        public void AddConnectionId(string connectionId, byte mbAddress)
        {
            this.connectionIdAdd.Add(connectionId, mbAddress);
        }

        /// <summary>
        /// Unknown ids are ignored, so removing the same id twice has no further effect.
        /// </summary>
        public void RemoveConnectionId(string connectionId)
        {
            if (this.connectionIdAdd.ContainsKey(connectionId))
            {
                this.connectionIdAdd.Remove(connectionId);
            }
        }

        /// <summary>
        /// Only a Debug assertion checks the key; in release builds an unknown id throws
        /// KeyNotFoundException from the indexer.
        /// </summary>
        public byte GetMbAddress(string connectionId)
        {
            Debug.Assert(this.connectionIdAdd.ContainsKey(connectionId));
            return this.connectionIdAdd[connectionId];
        }

        /// <summary>
        /// Builds an MBPrivateRequest element with connectionId, privateRequest and timeOut
        /// attributes, with the bytes written as uppercase hex; for example, bytes {0x42, 0x01}
        /// give privateRequest="4201".
        /// </summary>
        public static string EncodePrivateRequest(string connectionId, byte[] privateRequest, int timeOut)
        {
            XmlElement rootNode = Utilities.CreateRootXmlElement("MBPrivateRequest");
            string str = Utilities.ConvertBytesTabToStringHex(privateRequest);
            rootNode.SetAttribute("connectionId", connectionId);
            rootNode.SetAttribute("privateRequest", str);
            rootNode.SetAttribute("timeOut", timeOut.ToString());
            return rootNode.OwnerDocument.InnerXml;
        }

        /// <summary>
        /// Null or empty input yields an empty array. Otherwise the privateResponse attribute of
        /// the first MBPrivateResponse element is hex-decoded, and GetBytes returns an empty array
        /// when that attribute is absent.
        /// </summary>
        public static byte[] DecodePrivateRequest(string response)
        {
            if ((response == null) || (response == ""))
            {
                return new byte[0];
            }
            CustomNodeReader reader = new CustomNodeReader("toto");
            XmlReader privateResponseReader = Reading.CreateXmlReader(response, true, true, true, new string[0]);
            privateResponseReader.ReadToFollowing("MBPrivateResponse");
            string str = privateResponseReader.GetAttribute("privateResponse");
            return Utilities.GetBytes(str);
        }

        /// <summary>
        /// Wraps within 0..127 so the counter never reaches the high bit used by the reset flags;
        /// 0x7E becomes 0x7F, and 0x7F becomes 0.
        /// </summary>
        private byte Increment7Bits(byte toIncrement)
        {
            if (toIncrement < 0x7f)
            {
                toIncrement = (byte)(toIncrement + 1);
                return toIncrement;
            }
            toIncrement = 0;
            return toIncrement;
        }

        /// <summary>
        /// Connects with the default slave address and timeout. It succeeds only when the first
        /// result is a non-empty connection id, which is kept for later disconnect and abort.
        /// </summary>
        protected override bool ConnectDefault()
        {
            bool flag = false;
            Debug.Assert(this.defaultSlaveAddress != 0);
            Debug.Assert(this.defaultTimeOut != 0);
            object[] arguments = new object[] { this.defaultSlaveAddress, this.defaultTimeOut };
            object[] results = base.Connect(arguments);
            if ((results != null) && (results.Length != 0))
            {
                this.defaultConnectionId = (string)results[0];
                if (!string.IsNullOrEmpty(this.defaultConnectionId))
                {
                    flag = true;
                }
            }
            return flag;
        }

        /// <summary>
        /// A null or empty result array counts as success and leaves defaultConnectionId unchanged.
        /// A non-empty returned id counts as success and clears it, while an empty or null returned
        /// id counts as failure.
        /// </summary>
        protected override bool DisconnectDefault()
        {
            Debug.Assert(this.defaultConnectionId != null);
            Debug.Assert(this.defaultConnectionId != "");
            Debug.Assert(this.defaultTimeOut != 0);
            bool flag = false;
            object[] arguments = new object[] { this.defaultConnectionId, this.defaultTimeOut };
            object[] results = base.Disconnect(arguments);
            if ((results != null) && (results.Length != 0))
            {
                string connectionId = (string)results[0];
                if ((connectionId != null) && (connectionId != ""))
                {
                    flag = true;
                    this.defaultConnectionId = null;
                }
            }
            else
            {
                flag = true;
            }
            return flag;
        }

        /// <summary>
        /// The parent is notified only when connectionIdAdd holds no connection ids.
        /// </summary>
        public void OnDisconnectedWhenEncapsulated()
        {
            Debug.WriteLine("On disconnected called.");
            if (this.connectionIdAdd.Count == 0)
            {
                base.subProtocol.NotifyParentConnectionClosed();
            }
        }

        protected override void AbortDefault()
        {
            this.Abort(this.defaultConnectionId);
            this.defaultConnectionId = null;
        }

        /// <summary>
        /// The first argument is the Modbus address; the resulting MBConnectionParams compare equal
        /// by that address alone.
        /// </summary>
        protected override ConnectionParams CreateConnectionParams(params object[] arguments)
        {
            return new MBConnectionParams(Utilities.ConvertIntoByte(arguments[0]));
        }

        /// <summary>
        /// Disconnect and abort both take the connection id as their first argument.
        /// </summary>
        protected override string GetConnectionIdFromDisconnect(params object[] arguments)
        {
            return Utilities.ConvertIntoString(arguments[0]);
        }

        protected override string GetConnectionIdFromAbort(params object[] arguments)
        {
            return Utilities.ConvertIntoString(arguments[0]);
        }

        /// <summary>
        /// Convert.ToByte throws for non-numeric text or values above 255.
        /// </summary>
        private void ReadDefaultModbusAddress()
        {
            string val = base.kernel.ReadPS3DBValue(PS3DB_MONO_POINT_ADD);
            Debug.Assert(val != null);
            this.defaultSlaveAddress = Convert.ToByte(val);
        }

        /// <summary>
        /// Moves to the MBAddress element if the reader is not already on it, then reads the
        /// decimal address. Address 248 means reuse the address stored in PS3DB, and any other
        /// value is taken as given. The optional timeOut attribute replaces defaultTimeOut.
        /// OnParameterChanged is raised once if either value changed; for example, address 17 over
        /// a current 17 with no timeOut raises nothing.
        /// </summary>
        public override void SetUserConnectionInfo(XmlReader inputReader)
        {
            bool changed = false;
            if (inputReader.Name != "MBAddress")
            {
                inputReader.ReadToFollowing("MBAddress");
            }
            string str = inputReader.GetAttribute("address");
            byte address = Convert.ToByte(str, 10);
            if (address == 0xf8)
            {
                string storedAddress = base.kernel.ReadPS3DBValue(PS3DB_MONO_POINT_ADD);
                Debug.Assert(storedAddress != null);
                byte storedSlaveAddress = Convert.ToByte(storedAddress);
                if (this.defaultSlaveAddress != storedSlaveAddress)
                {
                    changed = true;
                }
                this.defaultSlaveAddress = storedSlaveAddress;
            }
            else
            {
                if (this.defaultSlaveAddress != address)
                {
                    changed = true;
                }
                this.defaultSlaveAddress = address;
            }
            string s = inputReader.GetAttribute("timeOut");
            if (s != null)
            {
                int timeOut = Convert.ToInt32(s, 10);
                if (this.defaultTimeOut != timeOut)
                {
                    changed = true;
                }
                this.defaultTimeOut = timeOut;
            }
            if (changed)
            {
                base.kernel.ServicesManager.NotifyEvent("OnParameterChanged", "<OnParameterChanged/>");
            }
        }

        /// <summary>
        /// Writes only the slave address, as an MBAddress element with an address attribute; the
        /// timeout is not written.
        /// </summary>
        public override string GetUserConnectionInfoAsXml()
        {
            StringBuilder sb = new StringBuilder();
            XmlWriter xmlWriter = Writing.CreateXmlWriter(true, true, sb);
            Writing.StartBuffer(xmlWriter, "MBAddress", null, new KeyValuePair<string, string>[0]);
            xmlWriter.WriteAttributeString("address", this.defaultSlaveAddress.ToString());
            Writing.CloseBuffer(xmlWriter);
            return sb.ToString();
        }

        public override object[] GetUserConnectionInfoAsObjects()
        {
            return new object[] { this.defaultSlaveAddress };
        }

        /// <summary>
        /// Requests are accepted only while at least one connection id is registered.
        /// </summary>
        protected override bool CanAcceptRequest()
        {
            return (this.connectionIdAdd.Count > 0);
        }

        /// <summary>
        /// Sends the framed bytes as a private request on the default connection, using a fixed
        /// timeout constant rather than defaultTimeOut. It returns null when the response is an
        /// error or a Modbus exception; for an exception, IsModbusException has already recorded
        /// the error text and code.
        /// </summary>
        private byte[] SendAndReceiveSystemProto(byte[] encapsulatedFrame)
        {
            lock (this.newActionLocker)
            {
                Debug.Assert(this.defaultConnectionId != null);
                Debug.Assert(this.defaultTimeOut != 0);
                // Frames must stay under 249 bytes, which with the 5-byte header limits payloads
                // to 243 bytes.
                Debug.Assert(encapsulatedFrame.Length < 249);
                string str = EncodePrivateRequest(this.defaultConnectionId, encapsulatedFrame, 0x7530);
                string response = base.SendComRequestToTK(str);
                byte[] buffer = null;
                if (!base.ResponseIsError(response) && !this.IsModbusException(response))
                {
                    buffer = DecodePrivateRequest(response);
                }
                return buffer;
            }
        }

        /// <summary>
        /// Null, empty or shorter-than-header input returns null before any counter changes.
        /// </summary>
        private byte[] DecapsulateFrameSystemProto(byte[] frameToDecapsulate)
        {
            byte[] buffer = null;
            if ((frameToDecapsulate == null) || (frameToDecapsulate.Length == 0))
            {
                return null;
            }
            bool flag = true;
            if (frameToDecapsulate.Length < MODBUS_REQUEST_HEADER_SIZE)
            {
                return null;
            }
            // ackNumberToSend is updated before the sequence check, so even a frame rejected below
            // changes the next acknowledgment.
            byte ackToCheck = frameToDecapsulate[MODBUS_REQUEST_INDEX_CKECK_SEQ];
            this.ackNumberToSend = (byte)(ackToCheck & 0x7f);
            byte seqToCheck = frameToDecapsulate[MODBUS_REQUEST_INDEX_CKECK_ACK];
            Debug.Assert(seqToCheck < 0x80);
            // On a mismatched sequence, currentSeqToSend stays unchanged and the method returns
            // null.
            if (this.currentSeqToSend != seqToCheck)
            {
                flag = false;
            }
            if (flag)
            {
                this.currentSeqToSend = this.Increment7Bits(this.currentSeqToSend);
                // Example: with currentSeqToSend at 0, frame 42 01 05 00 02 AA BB matches, moves
                // the sequence to 1, sets ackNumberToSend to 5 and returns {AA, BB}. A header-only
                // frame returns an empty array, and a zero or oversized length byte returns null.
                if (frameToDecapsulate.Length > MODBUS_REQUEST_HEADER_SIZE)
                {
                    byte nbByte = frameToDecapsulate[MODBUS_REQUEST_INDEX_SYS_FRAME_SIZE];
                    if ((nbByte != 0) && ((MODBUS_REQUEST_HEADER_SIZE + nbByte) <= frameToDecapsulate.Length))
                    {
                        buffer = new byte[nbByte];
                        int j = 0;
                        int i = MODBUS_REQUEST_INDEX_SYS_FRAME_DATA;
                        while (j < nbByte)
                        {
                            buffer[j] = frameToDecapsulate[i];
                            j++;
                            i++;
                        }
                    }
                    else
                    {
                        Debug.WriteLine("Modbus response does not have a consistent size.");
                    }
                }
                else
                {
                    buffer = new byte[0];
                }
            }
            return buffer;
        }

        /// <summary>
        /// Convert.ToByte throws OverflowException for payloads longer than 255 bytes. Example: the
        /// first call with payload {0x10} gives 42 01 80 80 01 10 because both reset flags are
        /// still 0x80; later frames carry the plain 7-bit counters.
        /// </summary>
        private byte[] EncapsulateFrameSystemProto(object[] connectionInfo, byte[] frameToEncapsulate)
        {
            byte nbByte = Convert.ToByte(frameToEncapsulate.Length);
            byte[] buffer = new byte[MODBUS_REQUEST_HEADER_SIZE + nbByte];
            buffer[MODBUS_REQUEST_INDEX_REQ_COD] = MODBUS_REQUEST_CODE;
            buffer[MODBUS_REQUEST_INDEX_SUB_FUNC] = MODBUS_REQUEST_SUB_FUNC;
            buffer[MODBUS_REQUEST_INDEX_CKECK_SEQ] = (byte)(this.currentSeqToSend | this.resetSeqNumber);
            buffer[MODBUS_REQUEST_INDEX_CKECK_ACK] = (byte)(this.ackNumberToSend | this.resetAck);
            // Clearing the flags here limits the set high bits to the first frame built by this
            // instance.
            this.resetSeqNumber = 0;
            this.resetAck = 0;
            buffer[MODBUS_REQUEST_INDEX_SYS_FRAME_SIZE] = nbByte;
            frameToEncapsulate.CopyTo(buffer, MODBUS_REQUEST_INDEX_SYS_FRAME_DATA);
            return buffer;
        }

        /// <summary>
        /// Only the first element of the response is examined. If it is MBErrorResponse, its
        /// modbusExceptionCode is parsed, and int.Parse throws when that attribute is missing or
        /// non-numeric. The parsed code is then recorded through SetCurrentError.
        /// </summary>
        public bool IsModbusException(string ps3Response)
        {
            bool flag = false;
            XmlReader privateResponseReader = Reading.CreateXmlReader(ps3Response, true, true, true, new string[0]);
            // Skips declarations and whitespace up to the first element. A response with no
            // element is not treated as an exception.
            do
            {
                if (!privateResponseReader.Read())
                {
                    return flag;
                }
            }
            while (privateResponseReader.NodeType != XmlNodeType.Element);
            if (privateResponseReader.Name == "MBErrorResponse")
            {
                string s = privateResponseReader.GetAttribute("modbusExceptionCode");
                int errorCode = int.Parse(s);
                flag = true;
                this.SetCurrentError(errorCode);
            }
            return flag;
        }

        /// <summary>
        /// Maps Modbus exception codes to text, and codes without a case, such as 7 or 9, get the
        /// unknown-error text. Both the description and the numeric code are stored on the
        /// protocols manager.
        /// </summary>
        public void SetCurrentError(int errorCode)
        {
            string str = string.Empty;
            switch (errorCode)
            {
                case 1:
                    str = "MODBUS ILLEGAL FUNCTION";
                    break;

                case 2:
                    str = "MODBUS ILLEGAL DATA ADDRESS";
                    break;

                case 3:
                    str = "MODBUS ILLEGAL DATA VALUE";
                    break;

                case 4:
                    str = "MODBUS SLAVE DEVICE FAILURE";
                    break;

                case 5:
                    str = "MODBUS ACKNOWLEDGE";
                    break;

                case 6:
                    str = "MODBUS SLAVE DEVICE BUSY";
                    break;

                case 8:
                    str = "MODBUS MEMORY PARITY ERROR";
                    break;

                case 10:
                    str = "MODBUS GATEWAY PATH UNAVAILABLE";
                    break;

                case 11:
                    str = "MODBUS GATEWAY TARGET FAILED TO RESPONDE";
                    break;

                default:
                    str = "MODBUS UNKNOWN ERROR.";
                    break;
            }
            base.ProtocolsManager.LastErrorDescription = str;
            base.ProtocolsManager.LastErrorCode = errorCode.ToString();
        }

        /// <summary>
        /// This call back will be called by the protocol manager in order to have a presistency of useful datas.
        /// </summary>
        /// <returns></returns>
        public override string GetDataToSave()
        {
            // Only the slave address is persisted, as a decimal string; for example, 17 is saved
            // as "17" and LoadSavedData restores 17.
            return defaultSlaveAddress.ToString();
        }

        /// <summary>
        /// This call back will be called by the protocol manager in order to load previously saved datas.
        /// </summary>
        /// <param name="dataToLoad"></param>
        public override void LoadSavedData(string dataToLoad)
        {
            // Byte.Parse throws for null, non-numeric text or values above 255; the timeout is not
            // part of the saved data.
            defaultSlaveAddress = Byte.Parse(dataToLoad);
        }
        #endregion
    }

    /// <summary>
    /// Connection parameters identified only by the Modbus slave address, so two connections to the
    /// same address compare equal.
    /// </summary>
    internal class MBConnectionParams : ConnectionParams
    {
        #region Instance fields

        private byte mbAddress;

        #endregion Instance fields

        #region Constructors

        public MBConnectionParams(byte address)
        {
            this.mbAddress = address;
        }

        #endregion Constructors

        #region Overriden instance methods

        /// <summary>
        /// Overriden Equals method for class MBConnectionParams.
        /// </summary>
        /// <param name="obj"> Object to compare</param>
        /// <returns> True if the Modbus addresses are equal.</returns>
        public override bool Equals(object obj)
        {
            // Null and other types are not equal.
            MBConnectionParams param = obj as MBConnectionParams;
            return (param != null && param.mbAddress.Equals(this.mbAddress));
        }

        /// <summary>
        /// Overriden GetHasCode method.
        /// </summary>
        /// <returns> HashCode of the object.</returns>
        public override int GetHashCode()
        {
            // Matches Equals: equal addresses give equal hash codes.
            return this.mbAddress.GetHashCode();
        }

        #endregion Overriden instance methods
    }
}
