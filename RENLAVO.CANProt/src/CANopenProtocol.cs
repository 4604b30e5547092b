/*
 * Runs CANopen as a physical protocol: it registers connect, disconnect, abort and SDO
 * download/upload requests, and keeps a map from each communication reference returned by a
 * connect to its node ID. Modbus frames are tunnelled by writing them as hex into an SDO download
 * and then polling SDO uploads until the reply arrives. The default node ID and timeout come from
 * an XML file at construction and can be replaced through user connection info or saved data.
 * ConnectDefault stores the communication reference that the tunnel needs. EncapsulateFrameModBus
 * records the header length that DecapsulateFrameModBus later strips, so each frame must be
 * encapsulated before its reply is decapsulated.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Diagnostics;
using System.Text;

using ArchitectureLayer.Architecture;

using Tools.Xml;

using RENLAVO.CANProt.Requests;
using RENLAVO.ProtMgr.Architecture;
using RENLAVO.ProtMgr.Communication;
using System.Threading;

namespace RENLAVO.CANProt
{
    /// <summary>
    /// Can protocol class.
    /// </summary>
    public class CANopenProtocol : PhysicalProtocol
    {
        #region PRIVATE_FIELDS

        /// <summary>
        /// Timeout passed to the default connect and disconnect and to every tunnelled SDO request;
        /// it is 30000 unless the connection info file or user info supplies a timeOut attribute.
        /// </summary>
        private int defaultTimeOut;
        /// <summary>
        /// Communication reference of the default connection. ConnectDefault sets it, AbortDefault
        /// clears it to null, and SendAndReceiveModBus asserts it is set before tunnelling.
        /// </summary>
        private string defaultCommunicationReference;
        /// <summary>
        /// Node ID used by ConnectDefault and reported by the user-info and save methods; it starts
        /// at 1.
        /// </summary>
        private byte defaultNodeID;

        /// <summary>
        /// Guid of the architecture element.
        /// </summary>
        private const string CANOPEN_ID = "5acf9421-8950-4d76-845d-0dba019a4944";

        /// <summary>
        /// modbus slave protocol ID
        /// </summary>
        private const string MODBUS_SL_ID = "59629a40-285f-11db-a98b-0800200c9a66";
        /// <summary>
        /// Maps each open communication reference to its node ID. ConnectRequest.DecodePS3Format
        /// adds entries and AbortRequest.EncodeInPS3Format removes them; CanAcceptRequest reads the
        /// count.
        /// </summary>
        Dictionary<string, byte> communicationReferenceNodeID;

        /// <summary>
        /// Held for the whole tunnelled exchange, so the download and its upload polling from one
        /// caller cannot interleave with those of another thread.
        /// </summary>
        private object newActionLocker = new object();
        /// <summary>
        /// Number of header bytes that the last EncapsulateFrameModBus put in front of the Modbus
        /// frame: 1 for the zero byte alone, 2 when the node ID follows it. DecapsulateFrameModBus
        /// strips this many bytes.
        /// </summary>
        private byte numberOfElementAdded = 1;

        #endregion PRIVATE_FIELDS

        #region CONSTRUCTORS

        /// <summary>
        /// Initializes a new instance of the <see cref="CANopenProtocol"/> class.
        /// </summary>
        /// <param name="kernel">Kernel.</param>
        /// <param name="protocolManager">Protocols manager brick.</param>
        public CANopenProtocol(IKernel kernel, ProtocolsManagerBrick protocolManager)
            : base(CANOPEN_ID, kernel, protocolManager)
        {
            // These defaults stand only until ReadDefaultConnectionInfo, the last step of the
            // constructor, reads the file.
            this.defaultCommunicationReference = null;
            defaultTimeOut = 30000;
            defaultNodeID = 1;
            communicationReferenceNodeID = new Dictionary<string, byte>();

            // Register encapsulated protocol used
            RegisterProtocolEncapsulation(MODBUS_SL_ID,
                                       SendAndReceiveModBus,
                                       DecapsulateFrameModBus,
                                       EncapsulateFrameModBus);

            //Initializes requests
            Request connectRequest = new ConnectRequest(kernel, this);
            Request disconnectRequest = new DisconnectRequest(this, kernel);
            Request abortRequest = new AbortRequest(kernel, this);
            Request sdoDownloadRequest = new SDODownloadRequest(kernel, this);
            Request sdoUploadRequest = new SDOUploadRequest(kernel, this);
            // Connect, disconnect and abort go through dedicated registrations, while the two SDO
            // requests are registered as ordinary requests.
            RegisterConnectRequest(connectRequest);
            RegisterDisconnectRequest(disconnectRequest);
            RegisterAbortRequest(abortRequest);
            this.RegisterRequest(sdoDownloadRequest);
            this.RegisterRequest(sdoUploadRequest);
            // Runs after the fields are initialised, so attributes found in the file override the
            // timeout of 30000 and node ID 1.
            ReadDefaultConnectionInfo();
        }
        #endregion CONSTRUCTORS

        #region PUBLIC_METHODS
        /// <summary>
        /// Dictionary.Add throws ArgumentException when the reference is already present and
        /// ArgumentNullException when it is null.
        /// </summary>
        public void AddCommunicationReference(string communicationReference, byte nodeID)
        { communicationReferenceNodeID.Add(communicationReference, nodeID);}
        public void RemoveCommunicationReference(string communicationReference)
        {
            // The assert acts only in debug builds; in release builds removing an unknown
            // reference does nothing.
            Debug.Assert(communicationReferenceNodeID.ContainsKey(communicationReference));
            communicationReferenceNodeID.Remove(communicationReference);
        }

        public byte GetNodeID(string communicationReference)
        {
            // In release builds an unknown reference makes the indexer throw KeyNotFoundException.
            Debug.Assert(communicationReferenceNodeID.ContainsKey(communicationReference));
            return communicationReferenceNodeID[communicationReference];
        }
        protected override bool ConnectDefault()
        {
            // Both defaults are expected to be non-zero here: the constructor sets them so, and a
            // file value of 0 would break the assertion.
            Debug.Assert(defaultNodeID != 0);
            Debug.Assert(defaultTimeOut != 0);

            bool result = false;
            // The argument positions match ConnectRequest.EncodeInPS3Format: node ID, then nulls
            // that leave out the optional SDO transmit, SDO receive and EMCY IDs, then the
            // timeout.
            object[] defaultConnect = this.Connect(defaultNodeID, null, null, null, defaultTimeOut);
            // Success requires a first element that is a non-empty string; any other result leaves
            // false and a null reference stays null.
            if (defaultConnect != null && defaultConnect[0] is string)
            {
                defaultCommunicationReference = (string)defaultConnect[0];
                if (!string.IsNullOrEmpty(defaultCommunicationReference))
                {
                    result = true;
                }
            }
            return result;
        }

        protected override bool DisconnectDefault()
        {
            bool result = false;

            //If a communication reference is avilable
            if (defaultCommunicationReference != null && defaultCommunicationReference != string.Empty)
            {
                // The first element of a disconnect result, when it is a string, overwrites the
                // stored reference.
                object[] disconnectResult = this.Disconnect(defaultCommunicationReference, defaultTimeOut);
                if (disconnectResult != null && disconnectResult[0] is string)
                {
                    defaultCommunicationReference = (string)disconnectResult[0];
                }
                // The result is true when the stored reference is non-empty after the disconnect;
                // with no reference beforehand nothing is sent and false is returned.
                if (!string.IsNullOrEmpty(defaultCommunicationReference))
                {
                    result = true;
                }
            }

            return result;
        }

        protected override void AbortDefault()
        {
            Debug.Assert(defaultCommunicationReference != null);
            // The reference is cleared after the abort, so a later SendAndReceiveModBus fails its
            // reference assertion until ConnectDefault runs again.
            Abort(defaultCommunicationReference);
            defaultCommunicationReference = null;
        }



        protected override ConnectionParams CreateConnectionParams(params object[] arguments)
        {
            // Only the first argument, the node ID, is used; with CANConnectionParams.Equals this
            // makes two connect calls with the same node ID count as the same connection.
            byte nodeID = Utilities.ConvertIntoByte(arguments[0]);
            return new CANConnectionParams(nodeID);
        }

        protected override string GetConnectionIdFromDisconnect(params object[] arguments)
        {
            // For disconnect and abort the first argument is the communication reference,
            // converted with the en-US culture.
            return Utilities.ConvertIntoString(arguments[0]);
        }

        protected override string GetConnectionIdFromAbort(params object[] arguments)
        {
            return Utilities.ConvertIntoString(arguments[0]);
        }
        /// <summary>
        /// Updates the connection info.
        /// </summary>
        /// <param name="inputReader">Input XML reader.</param>
        public override void SetUserConnectionInfo(System.Xml.XmlReader inputReader)
        {
            bool defaultConnectionInfoChanged = false;

            // When the reader is not already on a CANConnectionInfo element, it moves forward to
            // the next one.
            if (inputReader.Name != "CANConnectionInfo")
            {
                inputReader.ReadToFollowing("CANConnectionInfo");
            }

            string nodeId = inputReader.GetAttribute("nodeId");
            // The nodeId attribute is parsed as decimal: "5" gives 5, while "300" throws
            // OverflowException because it does not fit in a byte.
            byte newNodeID = Convert.ToByte(nodeId, 10);

            // Only a change of node ID marks the info as changed; a different timeout is stored
            // without any notification.
            if (defaultNodeID != newNodeID)
            {
                defaultNodeID = Convert.ToByte(nodeId, 10);
                defaultConnectionInfoChanged = true;
            }

            // The timeout is optional; without the attribute the previous value is kept.
            string timeOut = inputReader.GetAttribute(XmlConstant._ATTRIBUTE_XML_TIMEOUT);
            if (timeOut != null)
            {
                defaultTimeOut = Convert.ToInt32(timeOut, 10);
            }

            if (defaultConnectionInfoChanged)
            {
                // Raised at most once per call, and only when the node ID actually changed.
                kernel.ServicesManager.NotifyEvent("OnParameterChanged", "<OnParameterChanged/>");
            }
        }
        /// <summary>
        /// Reads the default connection info.
        /// </summary>
        private void ReadDefaultConnectionInfo()
        {
            //1. Get data XML file
            string dataPath = protocolsManager.LoadProtocolsFolder + "/CANopenConnectionInfoFile.xml";
            // The reader is closed right after SetDefaultConnectionInfo has read from it.
            XmlReader dataReader = Reading.CreateXmlReaderFromFile(dataPath, true, true, new string[0]);

            //2. Set the default connection info
            SetDefaultConnectionInfo(dataReader);
            dataReader.Close();
        }
        private void SetDefaultConnectionInfo(XmlReader inputReader)
        {
            
            // Attributes are read only in the branch that first moves the reader to the mandatory
            // CANConnectionInfo element; each attribute is optional, and an empty or missing one
            // keeps the current default.
            if (inputReader.Name != "CANConnectionInfo") // level 0 : CANConnectionInfo 
            {
                Reading.ReadToMandatoryElement(inputReader, "CANConnectionInfo");
                string nodeId = inputReader.GetAttribute("nodeId");
                if (!string.IsNullOrEmpty(nodeId))
                {
                    defaultNodeID = byte.Parse(nodeId);
                }
                string timeOut = inputReader.GetAttribute(XmlConstant._ATTRIBUTE_XML_TIMEOUT);
                if (!string.IsNullOrEmpty(timeOut))
                {
                    defaultTimeOut = Convert.ToInt32(timeOut, 10);
                }
            }
        }
        public override string GetUserConnectionInfoAsXml()
        {
            StringBuilder sb = new StringBuilder();
            XmlWriter xmlWriter = Writing.CreateXmlWriter(true, true, sb);
            Writing.StartBuffer(xmlWriter, "CANConnectionInfo", null, new KeyValuePair<string, string>[0]);
            // Only the node ID is written, so feeding this XML back through SetUserConnectionInfo
            // keeps whatever timeout is already set.
            xmlWriter.WriteAttributeString("nodeId", defaultNodeID.ToString());
            Writing.CloseBuffer(xmlWriter);
            return sb.ToString();
        }
        public override object[] GetUserConnectionInfoAsObjects()
        {
            // The node ID is returned as a boxed byte.
            return new object[] { defaultNodeID };
        }
        /// <summary>
        /// Sends the and receive mod bus.
        /// </summary>
        /// <param name="encapsulatedFrame">The encapsulated frame.</param>
        /// <returns></returns>
        protected byte[] SendAndReceiveModBus(byte[] encapsulatedFrame)
        {
            // The lock covers encoding, sending, polling and decoding, so one tunnelled exchange
            // completes before the next begins.
            lock (newActionLocker)
            {
                byte[] receivedFrame = null;

                Debug.Assert(defaultCommunicationReference != null);
                Debug.Assert(defaultTimeOut != 0);
                Debug.Assert(encapsulatedFrame != null && encapsulatedFrame.Length != 0);

                //Perform SDOUpload until the Tunneling Data are Ready to be Read
                SDOUploadRequest sdoUploadRequest = new SDOUploadRequest(kernel, this);
                SDODownloadRequest sdoDownloadRequest = new SDODownloadRequest(kernel, this);
                // The download and the upload polling use the same object index and sub-index with
                // segmented transfer.
                ushort index = 0x5FFD;
                byte subIndex = 1;
                string transferType = "segment";
                string nodeIDStr = null;
                // The frame is sent as uppercase hex with two characters per byte, for example
                // {0x00, 0x03, 0x10} becomes "000310".
                string bytesTabStr = Utilities.ConvertBytesTabToStringHex(encapsulatedFrame);

                // Positions match SDODownloadRequest.EncodeInPS3Format: 0 reference, 1 index, 2
                // sub-index, 3 transfer type, 4 node ID, whose null leaves out the nodeId
                // attribute, 5 hex data, 6 timeout.
                object[] downloadArguments = new object[] { defaultCommunicationReference, index, subIndex, transferType, nodeIDStr, bytesTabStr, defaultTimeOut };
                System.Diagnostics.Debug.WriteLine("KTR : encode in ps3 format encapsulated can download");
                string strRequest = sdoDownloadRequest.EncodeInPS3Format(downloadArguments);
                string returnedStrResponse = null;

                try
                {
                    System.Diagnostics.Debug.WriteLine("KTR : send encapsulated can download");
                    // An exception while sending is logged and swallowed; the response then stays
                    // null and the ResponseIsError check below decides whether to go on.
                    returnedStrResponse = SendComRequestToTK(strRequest);

                }
                catch (Exception ex)
                {
                    // Exceptions are catched to let managers in a stable state.
                    Debug.WriteLine("CANopenProtocol:SendAndReceiveModBus - " + ex.Message);
                }

                // When the download response is an error, no upload is attempted and null is
                // returned.
                if (!ResponseIsError(returnedStrResponse))
                {
                    System.Diagnostics.Debug.WriteLine("KTR : decode ps3 format encapsulated can download");
                    object[] downloadResponse = sdoDownloadRequest.DecodePS3Format(returnedStrResponse);
                    // The download counts as accepted only when the decoded response carries a
                    // non-empty communication reference.
                    if ((downloadResponse != null) && (downloadResponse[0] != null) && ((string)downloadResponse[0] != ""))
                    {
                        // The upload takes five arguments with the timeout at index 4, in contrast
                        // with index 6 for the download.
                        object[] uploadArguments = new object[] { defaultCommunicationReference, index, subIndex, transferType, defaultTimeOut };
                        System.Diagnostics.Debug.WriteLine("KTR : encode in ps3 format encapsulated can upload");
                        strRequest = sdoUploadRequest.EncodeInPS3Format(uploadArguments);

                        // Counts polling attempts; the loop gives up after 10, sleeping 1 ms after
                        // each attempt that does not end the loop.
                        int nbLoopMax = 0;

                        try
                        {
                            do
                            {
                                System.Diagnostics.Debug.WriteLine("KTR : send encapsulated can upload");
                                returnedStrResponse = SendComRequestToTK(strRequest);

                                // A null or empty response is not an error here; it counts as one
                                // attempt and polling continues.
                                if (returnedStrResponse != null)
                                {
                                    //Check additional data in request to ensure correct format
                                    if (returnedStrResponse.Length != 0)
                                    {
                                        if (!ResponseIsError(returnedStrResponse))
                                        {
                                            System.Diagnostics.Debug.WriteLine("KTR : decode ps3 format encapsulated can upload");
                                            object[] uploadResponse = sdoUploadRequest.DecodePS3Format(returnedStrResponse);
                                            string strResponse = uploadResponse[2] as string;
                                            // A payload of two hex characters or fewer, such as
                                            // "00" for a single byte, counts as data not yet
                                            // ready, and polling continues.
                                            if (strResponse != null && strResponse.Length > 2)
                                            {
                                                // uploadResponse = 0 : communication reference
                                                // uploadResponse = 1 : segment payload
                                                // uploadResponse = 2 : bytes get back from device
                                                // uploadResponse = 3 : data size

                                                // Convert Response to byte[]
                                                receivedFrame = Utilities.ConvertStringHexToBytesTab((string)uploadResponse[2]);
                                                break;
                                            }
                                            else
                                            {
                                                System.Diagnostics.Debug.WriteLine("CANopenProtocol:SendAndReceiveModBus waiting for Preperation of Tunneling Data ...");
                                            }
                                        }
                                        else
                                        {
                                            // An error response ends polling at once and leaves
                                            // the received frame null.
                                            break;
                                        }
                                    }
                                }
                                Thread.Sleep(1);
                                nbLoopMax++;
                            } while (nbLoopMax < 10);
                        }
                        catch (Exception ex)
                        {
                            // Exceptions are catched to let managers in a stable state.
                            Debug.WriteLine("CANopenProtocol:SendAndReceiveModBus - " + ex.Message);
                        }

                        // A break leaves the counter below 10, so this message is logged only when
                        // every attempt has been used up.
                        if (nbLoopMax >= 10)
                        {
                            System.Diagnostics.Debug.WriteLine("CANopenProtocol:SendAndReceiveModBus - EncapsulateAndSend: Number of Polling requests exceeded");
                        }
                    }
                    else
                    {
                        System.Diagnostics.Debug.WriteLine("CANopenProtocol:SendAndReceiveModBus - EncapsulateAndSend: Download request failed");
                    }
                }

                // The result is null after a failed download, an error upload, an exception or
                // exhausted polling.
                return receivedFrame;
            }
        } 


        protected byte[] DecapsulateFrameModBus(byte[] frameToDecapsulate)
        {
            Debug.Assert(frameToDecapsulate != null && frameToDecapsulate.Length != 0);

            // For example, with 2 header bytes a 6-byte reply gives 4 bytes. A reply shorter than
            // the header gives a negative length and throws OverflowException.
            byte[] decapsulatedFrame = new byte[frameToDecapsulate.Length - numberOfElementAdded];
            for (int i = 0; i < decapsulatedFrame.Length; i++)
            {
                decapsulatedFrame[i] = frameToDecapsulate[i + numberOfElementAdded];
            }
            return decapsulatedFrame;
        }

        protected byte[] EncapsulateFrameModBus(object[] connectionInfo, byte[] frameToEncapsulate)
        {
            Debug.Assert(frameToEncapsulate != null && frameToEncapsulate.Length != 0);

            byte[] encapsulatedFrame;
            // With no connection info, the header is a single zero byte, for example {0x03, 0x00}
            // becomes {0x00, 0x03, 0x00}.
            if (connectionInfo == null) //Use default node ID
            {
                // This updates the field that DecapsulateFrameModBus relies on for the reply to
                // this frame.
                numberOfElementAdded = 1;
                encapsulatedFrame = new byte[numberOfElementAdded + frameToEncapsulate.Length];
                encapsulatedFrame[0] = 0;
                frameToEncapsulate.CopyTo(encapsulatedFrame, (int) numberOfElementAdded);
            }
            else
            {
                numberOfElementAdded = 2;
                encapsulatedFrame = new byte[numberOfElementAdded + frameToEncapsulate.Length];
                encapsulatedFrame[0] = 0;
                // The first element must be a boxed byte; a boxed int or any other type throws
                // InvalidCastException. With node ID 5, {0x03} becomes {0x00, 0x05, 0x03}.
                byte nodeID = (byte)connectionInfo[0];
                encapsulatedFrame[1] = nodeID;
                frameToEncapsulate.CopyTo(encapsulatedFrame, (int)numberOfElementAdded);
            }
            return encapsulatedFrame;
        }

        protected override bool CanAcceptRequest()
        {
            // Requests are accepted only while at least one connect has registered a communication
            // reference.
            return communicationReferenceNodeID.Count > 0;
        }
        #endregion PUBLIC_METHODS
        public override string GetDataToSave()
        {
            // Only the node ID is saved, as a decimal string; the timeout is not part of the saved
            // data.
            return defaultNodeID.ToString();
        }

        public override void LoadSavedData(string dataToLoad)
        {
            // byte.Parse throws FormatException on non-numeric text and OverflowException above
            // 255.
            defaultNodeID = byte.Parse(dataToLoad);
        }
    }
}
