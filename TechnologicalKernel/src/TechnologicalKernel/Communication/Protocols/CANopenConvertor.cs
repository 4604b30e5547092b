/*
 * Converts CANopen communication XML between the PS3 message format and the FDT format in both
 * directions, and writes the CANopen bus information built from the current EDS file. Connect,
 * disconnect, abort and SDO transaction messages are each read from a forward-only XmlReader and
 * rewritten into a new string through the Writing helpers, mostly by copying attributes under the
 * same or a renamed name. SDO transactions are dispatched on the name of the first start element
 * through a table filled in the constructor. AppendConnectionInfo sets the node id before the PDO
 * and parameter lists are written, because EDS value lookups resolve against lastNodeId. The
 * process-channel methods share the processChannels dictionary and the parsed flag.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using CommonTools.IO;
using Tools.Xml;
using TechnologicalKernel.Shared;
using System.Diagnostics;

using O_PROTOCOL_CONVERTOR = TechnologicalKernel.Communication.Protocols.IProtocolConvertor;
using EDSFile = EDSParser.EDSFile;
using EDS = EDSParser.EDS;

namespace TechnologicalKernel.Communication.Protocols
{
	using CommonTools = TechnologicalKernel.Shared.CommonTools;

	/// <summary>
	/// The state carried from one call to the next is lastNodeId, processChannels and parsed; the
	/// protocol, files manager and system tag are set once in the constructor.
	/// </summary>
	internal class CANopenConvertor : O_PROTOCOL_CONVERTOR
	{
        #region Private members

		/// <summary>
		/// Each convertor receives the reader positioned on or before its message element and
		/// returns the converted XML text.
		/// </summary>
		private delegate string TransactionConvertor(XmlReader argument);

        /// <summary>
        /// Dictionary<string, TransactionConvertor> :
        /// KEY -> Name of the First Element of each Request to convert
        /// VALUE -> TransactionConvertor linked to the key
        /// </summary>
		private Dictionary<string, TransactionConvertor> transactionConvertors;

		/// <summary>
		/// Current CANopen protocol singleton instance.
		/// </summary>
		private CANopenProtocol protocol;

		/// <summary>
		/// Node id used to resolve node-dependent EDS values. It starts at 1 and is replaced by the
		/// nodeId read in AppendNetworkManagement, so PDO or channel output produced before any
		/// AppendConnectionInfo call resolves against node 1.
		/// </summary>
		private uint lastNodeId = 1;

        /// <summary>
        /// Returned by GetManagedProtocolId and written as the busCategory and protocolId values;
        /// the same text appears as a folder name in the connect and disconnect schema paths.
        /// </summary>
        private const string protocolId = "5acf9421-8950-4d76-845d-0dba019a4944";

        private readonly FilesManager filesManager;
        private readonly string systemTag;

		/// <summary>
		/// Root element name passed to StartBuffer for the FDT-side messages built here.
		/// </summary>
		private const string FDT_ROOT_ELT = "FDT";
        private const string _NS_FDT_PREFIX = "fdt";

        private const string _NS_FDT_DATATYPES_SCHEMA = "x-schema:FDTDataTypesSchema.xml";
		
        /// <summary>
        /// Prefix and namespace pair passed to StartBuffer for FDT roots; elements and attributes
        /// written later with _NS_FDT_DATATYPES_SCHEMA as namespace use this same URI.
        /// </summary>
        private readonly System.Collections.Generic.KeyValuePair<string, string> dataTypeSchemaNS =
            new System.Collections.Generic.KeyValuePair<string, string>(_NS_FDT_PREFIX, _NS_FDT_DATATYPES_SCHEMA);

        private const string O_CODEVICE_SCHEMA = "x-schema:FDTCANopenIdentSchema.xml";
        private const string O_DEVICE_TYPE_IDENT_NS = "x-schema:DTMDeviceTypeIdentSchema.xml";
        private const string O_CODEVICE_PREFIX = "canopenident";
        private const string O_COCOM_SCHEMA = "x-schema:FDTCANopenCommunicationSchema.xml";
        private const string O_COIDENT_PREFIX = "canopenident";
        private const string XMLNS_ATT = "xmlns";

        private const string O_CANOPEN_PARAM_PREFIX = "cop";
        private const string O_CANOPEN_PARAM_SCHEMA = "x-schema:FDTCANopenParameterSchema.xml";

        /// <summary>
        /// Keyed by channel id and filled by the EDS parser; null until the first
        /// SupportsProcessChannel or AppendChannelReference call.
        /// </summary>
        private Dictionary<string, string> processChannels;
		/// <summary>
		/// Set by SupportsProcessChannel so that the next AppendChannelReference reuses its
		/// dictionary instead of parsing again.
		/// </summary>
		private bool parsed = false;

        #endregion

		public CANopenConvertor(CANopenProtocol protocol, FilesManager filesManager, string systemTag)
		{
            this.filesManager = filesManager;
            this.systemTag = systemTag;
			this.protocol = protocol;

			// Requests are keyed by their PS3 element names and responses by their FDT element
			// names, so both transaction directions share one table; a key must match the first
			// start element the dispatchers reach.
			transactionConvertors = new Dictionary<string, TransactionConvertor>();
			transactionConvertors.Add("CANSDODownloadRequest", ToSdoDownloadReq);
			transactionConvertors.Add("SDODownloadResponse", ToSdoDownloadRes);
			transactionConvertors.Add("CANSDOUploadRequest", ToSdoUploadReq);
			transactionConvertors.Add("SDOUploadResponse", ToSdoUploadRes);
		}

		/// <summary>
		/// Pulls seven match patterns from a PS3 identification document and writes them as a
		/// CANopen FDT DeviceIdentifications document. For example, a DeviceName RegExpr with match
		/// "X.*" becomes IdDeviceName with a RegExpr child carrying the same match.
		/// </summary>
		public string FromPS3DeviceIdentificationToFdt(string fromPS3DeviceIdentificationToFdt)
		{
            KeyValuePair<string, string> identificationSchemaNS = new KeyValuePair<string, string>(O_COIDENT_PREFIX, O_CODEVICE_SCHEMA);
            KeyValuePair<string, string> identificationSchemaNS2 = new KeyValuePair<string, string>("DeviceType", "x-schema:FDTCANopenDeviceTypeIdentSchema.xml");


			StringBuilder sb = new StringBuilder();

			// Let's find information in PS3 device identification
            XmlReader lReader = CommonTools.CreateXmlReader(filesManager, fromPS3DeviceIdentificationToFdt, true, true, true, new string[0]);

            // The reader only moves forward, so the seven sections must appear in this order, each
            // followed by its RegExpr; if one is missing, ReadToFollowing runs to the end and the
            // later lookups find no value.
            lReader.ReadToFollowing("DeviceType");
            lReader.ReadToFollowing("RegExpr");
			string deviceType = lReader.GetAttribute("match");

			lReader.ReadToFollowing("DeviceName");
			lReader.ReadToFollowing("RegExpr");
			string deviceName = lReader.GetAttribute("match");

			lReader.ReadToFollowing("HardwareVersion");
			lReader.ReadToFollowing("RegExpr");
			string hardwareVersion = lReader.GetAttribute("match");

			lReader.ReadToFollowing("SoftwareVersion");
			lReader.ReadToFollowing("RegExpr");
			string softwareVersion = lReader.GetAttribute("match");

			lReader.ReadToFollowing("Manufacturer");
			lReader.ReadToFollowing("RegExpr");
			string manufacturer = lReader.GetAttribute("match");

			lReader.ReadToFollowing("ProductCode");
			lReader.ReadToFollowing("RegExpr");
			string productCode = lReader.GetAttribute("match");

			lReader.ReadToFollowing("RevisionNumber");
			lReader.ReadToFollowing("RegExpr");
			string revisionNumber = lReader.GetAttribute("match");

            XmlWriter lWriter = Writing.CreateXmlWriter(true, sb);
            Writing.StartBuffer(lWriter, FDT_ROOT_ELT, null, 
                                    dataTypeSchemaNS, identificationSchemaNS, identificationSchemaNS2);

            // The three-argument WriteAttributeString overload takes local name, namespace URI,
            // then value, so busCategory is written in the data-types namespace with the protocol
            // id as its value.
            lWriter.WriteStartElement("DeviceIdentifications", "x-schema:FDTCANopenDeviceTypeIdentSchema.xml");
			lWriter.WriteAttributeString("busCategory", _NS_FDT_DATATYPES_SCHEMA, protocolId);

			lWriter.WriteStartElement("DeviceIdentification", "x-schema:FDTCANopenDeviceTypeIdentSchema.xml");
			lWriter.WriteAttributeString("idDTMSupportLevel", O_CODEVICE_SCHEMA, "specificSupport");

			lWriter.WriteStartElement("IdBusProtocol", "x-schema:FDTCANopenDeviceTypeIdentSchema.xml");
			lWriter.WriteAttributeString("busProtocol", O_CODEVICE_SCHEMA, "protocol_CANopen");
			lWriter.WriteEndElement();

			lWriter.WriteStartElement("IdTypeID", "x-schema:FDTCANopenDeviceTypeIdentSchema.xml");
			// Unlike the other six fields, the device type match string goes into a deviceTypeId
			// attribute rather than into a RegExpr child.
			lWriter.WriteAttributeString("deviceTypeId", _NS_FDT_DATATYPES_SCHEMA, deviceType);
			lWriter.WriteEndElement();

			lWriter.WriteStartElement("IdDeviceName", "x-schema:FDTCANopenDeviceTypeIdentSchema.xml");
			WriteRegExprElement(lWriter, deviceName);
			lWriter.WriteEndElement();

			lWriter.WriteStartElement("IdHardwareVersion", "x-schema:FDTCANopenDeviceTypeIdentSchema.xml");
			WriteRegExprElement(lWriter, hardwareVersion);
			lWriter.WriteEndElement();

			lWriter.WriteStartElement("IdSoftwareVersion", "x-schema:FDTCANopenDeviceTypeIdentSchema.xml");
			WriteRegExprElement(lWriter, softwareVersion);
			lWriter.WriteEndElement();

			lWriter.WriteStartElement("IdManufacturer", "x-schema:FDTCANopenDeviceTypeIdentSchema.xml");
			WriteRegExprElement(lWriter, manufacturer);
			lWriter.WriteEndElement();

			lWriter.WriteStartElement("IdProductCode", "x-schema:FDTCANopenDeviceTypeIdentSchema.xml");
			WriteRegExprElement(lWriter, productCode);
			lWriter.WriteEndElement();

			lWriter.WriteStartElement("IdRevision", "x-schema:FDTCANopenDeviceTypeIdentSchema.xml");
			WriteRegExprElement(lWriter, revisionNumber);
			lWriter.WriteEndElement();

			// Closes DeviceIdentification; the next line closes DeviceIdentifications.
			lWriter.WriteEndElement();

			lWriter.WriteEndElement();

            Writing.CloseBuffer(lWriter);

			return sb.ToString();
		}

		/// <summary>
		/// Writes one RegExpr element in the identification namespace, with the pattern in an
		/// unqualified match attribute.
		/// </summary>
		private void WriteRegExprElement(XmlWriter outputWriter, string regExprValue)
		{
			outputWriter.WriteStartElement("RegExpr", O_CODEVICE_SCHEMA);
			outputWriter.WriteAttributeString("match", regExprValue);
			outputWriter.WriteEndElement();
		}

		public string GetManagedProtocolId()
		{
			return protocolId;
		}

        /// <summary>
        /// Builds an FDT ConnectRequest from a PS3 CANConnectRequest. nodeID is copied with
        /// CopyAnAttribute, while the three CAN identifier attributes use CopyAnAttributeIfExists.
        /// </summary>
        public string ToFdtConnectionRequest(XmlReader ps3ComRequest)
        {
           string lSchemaPath = Path.Combine(filesManager.DataFolderAbsolutePath, "./data/Schemas/DtmFmk/Interface_DD_TL/DDTechnoInt/Services/External/Comm/5acf9421-8950-4d76-845d-0dba019a4944/CANConnectRequest.xsd");
            // The schema file is registered only when the data folder is not zipped, and only when
            // the reader exposes settings.
            if (!filesManager.DataFolderZipped)
            {
                if ((ps3ComRequest.Settings) != null) { ps3ComRequest.Settings.Schemas.Add(null, lSchemaPath); }
            }

			// If the reader is not already on the request element it is moved forward to it;
			// attributes are read from the current node, so every copy below depends on this
			// positioning.
			if (ps3ComRequest.Name != "CANConnectRequest")
			{
				ps3ComRequest.ReadToFollowing("CANConnectRequest");
			}
			
			StringBuilder sb = new StringBuilder();
            XmlWriter outputWriter = Writing.CreateXmlWriter(true, true, sb);
            Writing.StartBuffer(outputWriter, FDT_ROOT_ELT, O_COCOM_SCHEMA, dataTypeSchemaNS);

			outputWriter.WriteStartElement("ConnectRequest");

			Writing.CopyAnAttribute(ps3ComRequest, outputWriter, "nodeID", "nodeID");
			Writing.CopyAnAttributeIfExists(ps3ComRequest, outputWriter, "sdoTransmitId", "sdoTransmitId");
			Writing.CopyAnAttributeIfExists(ps3ComRequest, outputWriter, "sdoReceiveId", "sdoReceiveId");
			Writing.CopyAnAttributeIfExists(ps3ComRequest, outputWriter, "emcyCANId", "emcyCANId");
            Writing.CloseBuffer(outputWriter);
			
			return sb.ToString();
		}

		/// <summary>
		/// Reads the FDT ConnectResponse and returns a bare CANConnectResponse element with the
		/// communication reference, with no StartBuffer root. Without a ConnectResponse the result
		/// is an empty string instead of XML.
		/// </summary>
		public string ToPs3ConnectionResponse(XmlReader fdtComResponse)
		{
			bool connectResponseFound = fdtComResponse.ReadToFollowing("ConnectResponse");
			if (!connectResponseFound)
			{
				return "";
			}

			string connectionReference = fdtComResponse.GetAttribute("communicationReference");

			StringBuilder sb = new StringBuilder();
			XmlWriter outputWriter = Writing.CreateXmlWriter(true, sb);

			outputWriter.WriteStartElement("CANConnectResponse");
			outputWriter.WriteAttributeString("communicationReference", connectionReference);
			outputWriter.WriteEndElement();
			outputWriter.Flush();
			outputWriter.Close();

			return sb.ToString();
		}

        /// <summary>
        /// Skips to the first start element and dispatches on its name, so the request must be
        /// CANSDODownloadRequest or CANSDOUploadRequest. Debug.Assert only acts in debug builds; in
        /// release an unknown name makes the dictionary indexer throw KeyNotFoundException.
        /// </summary>
        public string ToFdtTransactionRequest(XmlReader ps3ComRequest)
		{
			bool moveToNext = true;
			while (!ps3ComRequest.IsStartElement() && moveToNext)
			{
				moveToNext = ps3ComRequest.Read();
			}
			//End of stream reached while searching for a start element => This is a bug
			Debug.Assert(moveToNext);

			string convertorKey = ps3ComRequest.Name;
			Debug.Assert(transactionConvertors.ContainsKey(convertorKey));
			return transactionConvertors[convertorKey].Invoke(ps3ComRequest);
		}

		public string ToPs3TransactionResponse(XmlReader fdtComRequest)
		{
			bool moveToNext = true;
			// ReadStartElement consumes the outer element of the FDT response first, and throws if
			// the reader is not on a start element, so the loop lands on the child, such as
			// SDODownloadResponse, that selects the convertor.
			fdtComRequest.ReadStartElement();
			while (!fdtComRequest.IsStartElement() && moveToNext)
			{
				moveToNext = fdtComRequest.Read();
			}
			//End of stream reached while searching for a start element => This is a bug
			Debug.Assert(moveToNext);
			
			string convertorKey = fdtComRequest.Name;
			Debug.Assert(transactionConvertors.ContainsKey(convertorKey));
			return transactionConvertors[convertorKey].Invoke(fdtComRequest);
		}

		/// <summary>
		/// Builds an FDT DisconnectRequest that carries only the PS3 communicationReference; schema
		/// registration and positioning follow the same rules as ToFdtConnectionRequest.
		/// </summary>
		public string ToFdtDisconnectionRequest(XmlReader ps3DisconnectRequest)
		{
           string lSchemaPath = Path.Combine(filesManager.DataFolderAbsolutePath, "./data/Schemas/DtmFmk/Interface_DD_TL/DDTechnoInt/Services/External/Comm/5acf9421-8950-4d76-845d-0dba019a4944/CANDisconnectRequest.xsd");
            if (!filesManager.DataFolderZipped)
            {
                if ((ps3DisconnectRequest.Settings) != null) { ps3DisconnectRequest.Settings.Schemas.Add(null, lSchemaPath); }
            }

            if (ps3DisconnectRequest.Name != "CANDisconnectRequest")
			{
				ps3DisconnectRequest.ReadToFollowing("CANDisconnectRequest");
			}

			// Read before any output is written, while the reader is still on the request element.
			string communicationReference = ps3DisconnectRequest.GetAttribute("communicationReference");

			StringBuilder sb = new StringBuilder();
			XmlWriter outputWriter = Writing.CreateXmlWriter(true, true, sb);
            Writing.StartBuffer(outputWriter, FDT_ROOT_ELT, O_COCOM_SCHEMA, dataTypeSchemaNS);

			outputWriter.WriteStartElement("DisconnectRequest");
			outputWriter.WriteAttributeString("communicationReference", communicationReference);
			outputWriter.WriteEndElement();
            Writing.CloseBuffer(outputWriter);

			return sb.ToString();
		}

        /// <summary>
        /// Returns a bare CANDisconnectResponse element with the FDT communication reference and no
        /// StartBuffer root.
        /// </summary>
        public string ToPs3DisconnectionResponse(XmlReader fdtComResponse)
        {
            if (fdtComResponse.Name != "DisconnectResponse")
            {
                fdtComResponse.ReadToFollowing("DisconnectResponse");
            }

            string communicationReference = fdtComResponse.GetAttribute("communicationReference");

            StringBuilder sb = new StringBuilder();
            XmlWriter outputWriter = Writing.CreateXmlWriter(true, true, sb);

            outputWriter.WriteStartElement("CANDisconnectResponse");
            outputWriter.WriteAttributeString("communicationReference", communicationReference);
            outputWriter.WriteEndElement();
            outputWriter.Flush();
            outputWriter.Close();

            return sb.ToString();
        }
        
        /// <summary>
        /// Builds an Abort message whose only content is the copied communicationReference; here
        /// Abort itself is passed to StartBuffer as the root instead of the FDT element.
        /// </summary>
        public string ToAbortRequest(XmlReader ps3Request)
		{
			if (ps3Request.Name != "CANAbortRequest")
			{
				ps3Request.ReadToFollowing("CANAbortRequest");
			}

			StringBuilder sb = new StringBuilder();
            XmlWriter outputWriter = Writing.CreateXmlWriter(true, true, sb);
            Writing.StartBuffer(outputWriter, "Abort", O_COCOM_SCHEMA);


            Writing.CopyAnAttribute(ps3Request, outputWriter, "communicationReference", "communicationReference");
            
			outputWriter.Flush();
			outputWriter.Close();

			return sb.ToString();
		}

		/// <summary>
		/// Converts a PS3 SDO download request into an FDT SDODownloadRequest, with the payload
		/// bytes in a CommunicationData child in the data-types namespace.
		/// </summary>
		private string ToSdoDownloadReq(XmlReader ps3Request)
		{
			if (ps3Request.Name != "CANSDODownloadRequest")
			{
				ps3Request.ReadToFollowing("CANSDODownloadRequest");
			}

			StringBuilder sb = new StringBuilder();
            XmlWriter outputWriter = Writing.CreateXmlWriter(true, true, sb);
            Writing.StartBuffer(outputWriter, FDT_ROOT_ELT,
                                      O_COCOM_SCHEMA, dataTypeSchemaNS);
            
			outputWriter.WriteStartElement("SDODownloadRequest");
			
			// These copies must happen while the reader is still on the request element, before it
			// moves on to fdtCommunicationData.
			Writing.CopyAnAttribute(ps3Request, outputWriter, "communicationReference", "communicationReference");
			Writing.CopyAnAttribute(ps3Request, outputWriter, "index", "index");
			Writing.CopyAnAttributeIfExists(ps3Request, outputWriter, "subIndex", "subIndex");
			Writing.CopyAnAttributeIfExists(ps3Request, outputWriter, "transferType", "transferType");
			
			// Create CommunicationData
            outputWriter.WriteStartElement("CommunicationData", _NS_FDT_DATATYPES_SCHEMA);
			// Skip first XML tag
            ps3Request.ReadToFollowing("fdtCommunicationData");

            // byteArray is copied as text into CommunicationData; the payload is passed through,
            // not decoded.
            Writing.CopyAnAttribute(ps3Request, outputWriter, "byteArray", "byteArray");

			// Closes CommunicationData; the next line closes SDODownloadRequest.
			outputWriter.WriteEndElement();
            outputWriter.WriteEndElement();
            Writing.CloseBuffer(outputWriter);

			return sb.ToString();
		}

		/// <summary>
		/// Turns an FDT SDODownloadResponse into a CANSDODownloadResponse root that holds only the
		/// communication reference.
		/// </summary>
		private string ToSdoDownloadRes(XmlReader fdtResponse)
		{
			if (fdtResponse.Name != "SDODownloadResponse")
			{
				fdtResponse.ReadToFollowing("SDODownloadResponse");
			}
			
			StringBuilder sb = new StringBuilder();
            XmlWriter outputWriter = Writing.CreateXmlWriter(true, true, sb);
            Writing.StartBuffer(outputWriter, "CANSDODownloadResponse", null);

            Writing.CopyAnAttribute(fdtResponse, outputWriter, "communicationReference", "communicationReference");

			Writing.CloseBuffer(outputWriter);
			
			return sb.ToString();
		}
		
		/// <summary>
		/// Same shape as ToSdoDownloadReq without a payload: an upload request only names the index
		/// and optional sub-index to read.
		/// </summary>
		private string ToSdoUploadReq(XmlReader ps3Request)
		{
			if (ps3Request.Name != "CANSDOUploadRequest")
			{
				ps3Request.ReadToFollowing("CANSDOUploadRequest");
			}
			
			StringBuilder sb = new StringBuilder();
            XmlWriter outputWriter = Writing.CreateXmlWriter(true, true, sb);
            Writing.StartBuffer(outputWriter, FDT_ROOT_ELT,
                                      O_COCOM_SCHEMA, dataTypeSchemaNS);


            outputWriter.WriteStartElement("SDOUploadRequest");

            Writing.CopyAnAttribute(ps3Request, outputWriter, "communicationReference", "communicationReference");
			Writing.CopyAnAttribute(ps3Request, outputWriter, "index", "index");
			Writing.CopyAnAttributeIfExists(ps3Request, outputWriter, "subIndex", "subIndex");
			Writing.CopyAnAttributeIfExists(ps3Request, outputWriter, "transferType", "transferType");

			outputWriter.WriteEndElement();
			
			Writing.CloseBuffer(outputWriter);

			return sb.ToString();
		}

		/// <summary>
		/// Builds a CANSDOUploadResponse with the reference and the uploaded bytes in a
		/// fdtCommunicationData child, the element name ToSdoDownloadReq reads on the way in.
		/// </summary>
		private string ToSdoUploadRes(XmlReader fdtResponse)
		{
			if (fdtResponse.Name != "SDOUploadResponse")
			{
				fdtResponse.ReadToFollowing("SDOUploadResponse");
			}
			
			StringBuilder sb = new StringBuilder();
            XmlWriter outputWriter = Writing.CreateXmlWriter(true, true, sb);
            Writing.StartBuffer(outputWriter, "CANSDOUploadResponse", null);

            Writing.CopyAnAttribute(fdtResponse, outputWriter, "communicationReference", "communicationReference");

			// ReadToFollowing with one string matches the qualified name, so the response must use
			// the fdt prefix on CommunicationData; the same namespace under another prefix is not
			// found.
			bool foundNode = fdtResponse.ReadToFollowing(_NS_FDT_PREFIX + ":" + "CommunicationData");
			
			Debug.Assert(foundNode);

            outputWriter.WriteStartElement("fdtCommunicationData");
            Writing.CopyAnAttribute(fdtResponse, outputWriter, "byteArray", "byteArray");
			outputWriter.WriteEndElement();
			
			Writing.CloseBuffer(outputWriter);
			
			return sb.ToString();
		}

		/// <summary>
		/// Writes the CANopen BusInformation block: bus category, a fixed slave address of 0, then
		/// a DeviceList with network management before the device description.
		/// AppendNetworkManagement must run first because it sets lastNodeId, which the EDS lookups
		/// in AppendDeviceElement resolve against.
		/// </summary>
		public void AppendConnectionInfo(XmlWriter outputWriter, XmlReader ps3Information)
		{
			EDSFile currentEDS = protocol.GetCurrentEds();

            outputWriter.WriteStartElement("BusInformation");

			outputWriter.WriteAttributeString("busCategory", _NS_FDT_DATATYPES_SCHEMA, protocolId);
			
			outputWriter.WriteStartElement("SlaveAddress");
			outputWriter.WriteAttributeString("slaveAddress", "0");
			outputWriter.WriteEndElement();
			
			outputWriter.WriteStartElement("UserDefinedBus");
            // Four-argument overload: prefix xmlns with local name cop declares the cop prefix for
            // the parameter schema on UserDefinedBus.
            outputWriter.WriteAttributeString(XMLNS_ATT, O_CANOPEN_PARAM_PREFIX, null, O_CANOPEN_PARAM_SCHEMA);

			outputWriter.WriteStartElement("DeviceList",O_CANOPEN_PARAM_SCHEMA);

			AppendNetworkManagement(outputWriter, ps3Information, protocol.GetCurrentEds());
			AppendDeviceElement(outputWriter, protocol.GetCurrentEds());

			outputWriter.WriteEndElement();

			outputWriter.WriteEndElement();

            outputWriter.WriteEndElement(); //</BusInformation>
		}

		/// <summary>
		/// Device content order is PDO communication parameters, PDO mappings, then device
		/// parameters; each list is left out when there is nothing to write.
		/// </summary>
		private void AppendDeviceElement(XmlWriter outputWriter, EDSFile edsFile)
		{
			outputWriter.WriteStartElement("Device",O_CANOPEN_PARAM_SCHEMA);
			
			WriteParameterList(outputWriter, edsFile);
			WriteMappingList(outputWriter, edsFile);
			WriteDeviceParamList(outputWriter, edsFile);

			outputWriter.WriteEndElement();
		}

		/// <summary>
		/// Walks the sorted object dictionary once, writing indexes 0x1400 to 0x15FF and then
		/// 0x1800 to 0x19FF, the CANopen receive and transmit PDO communication parameter ranges,
		/// under one PDOParameterList. The list element is opened only on the first match, so an
		/// EDS without such indexes writes nothing.
		/// </summary>
		private void WriteParameterList(XmlWriter outputWriter, EDSFile edsFile)
		{
			bool eltsFound = false;

			SortedDictionary<uint, EDS.CANIndex> allIndexes = edsFile.ObjectsDictionary;

			SortedDictionary<uint, EDS.CANIndex>.Enumerator e = allIndexes.GetEnumerator();
			bool next = e.MoveNext();
			while (next && e.Current.Key < 0x1400)
			{
				next = e.MoveNext();
			}
			while (next && e.Current.Key <= 0x15FF)
			{
				if (!eltsFound)
				{
					outputWriter.WriteStartElement("PDOParameterList", O_CANOPEN_PARAM_SCHEMA);
					eltsFound = true;
				}

				WritePDOParameterNode(outputWriter, e.Current.Value);
				next = e.MoveNext();
			}

			// The enumerator stays where the first range ended, so skipping to 0x1800 continues
			// forward rather than restarting; sorted keys make each range one contiguous run.
			while (next && e.Current.Key < 0x1800)
			{
				next = e.MoveNext();
			}
			while (next && e.Current.Key <= 0x19FF)
			{
				if (!eltsFound)
				{
					outputWriter.WriteStartElement("PDOParameterList", O_CANOPEN_PARAM_SCHEMA);
					eltsFound = true;
				}

				WritePDOParameterNode(outputWriter, e.Current.Value);
				next = e.MoveNext();
			}

			if (eltsFound)
			{
				outputWriter.WriteEndElement();
			}	
		}

		/// <summary>
		/// Writes one PDOParameter from sub-index 1 (COB-ID) and sub-index 2 (transmission type),
		/// each as a DataObject with its value and bounds.
		/// </summary>
		private void WritePDOParameterNode(XmlWriter outputWriter, EDS.CANIndex pdoParameter)
		{
			outputWriter.WriteStartElement("PDOParameter",O_CANOPEN_PARAM_SCHEMA);
			
			string paramName = pdoParameter.GetAttribute("ParameterName", lastNodeId);
			
			outputWriter.WriteAttributeString("index", pdoParameter.Index.ToString());
			outputWriter.WriteAttributeString("name", paramName);

			EDS.CANobject cobIdEntry = pdoParameter.GetCANobject(1);
			bool dependsOnNodeId = false;
			// The out flag reports whether the default value depends on the node id and is written
			// as "1" or "0". uint.Parse below needs decimal text; hexadecimal or null text throws,
			// and the exception leaves AppendConnectionInfo.
			string cobIdDefaultValue = cobIdEntry.GetAttribute("DefaultValue",lastNodeId, out dependsOnNodeId);

			outputWriter.WriteStartElement("COBId",O_CANOPEN_PARAM_SCHEMA);
			outputWriter.WriteAttributeString("dependsOnNodeId", ToFdtBooleanString(dependsOnNodeId));
			outputWriter.WriteStartElement("DataObject",O_CANOPEN_PARAM_SCHEMA);
			uint cobId = uint.Parse(cobIdDefaultValue);
			outputWriter.WriteAttributeString("value", cobId.ToString());
			outputWriter.WriteAttributeString("minValue", ((uint)0).ToString());
			outputWriter.WriteAttributeString("maxValue", uint.MaxValue.ToString());
			outputWriter.WriteEndElement();
			outputWriter.WriteEndElement();

			outputWriter.WriteStartElement("TransmissionType",O_CANOPEN_PARAM_SCHEMA);
			EDS.CANobject transTypeEntry = pdoParameter.GetCANobject(2);
			string transmissionTypeValue = transTypeEntry.GetAttribute("DefaultValue",lastNodeId);
			outputWriter.WriteStartElement("DataObject",O_CANOPEN_PARAM_SCHEMA);
			uint transmissionType = uint.Parse(transmissionTypeValue);
			outputWriter.WriteAttributeString("value", transmissionType.ToString());
			// Transmission type bounds are written as byte limits, 0 to 255, while the COB-ID uses
			// the full uint range.
			outputWriter.WriteAttributeString("minValue", ((byte)0).ToString());
			outputWriter.WriteAttributeString("maxValue", ((byte)255).ToString());
			outputWriter.WriteEndElement();
			outputWriter.WriteEndElement();

			outputWriter.WriteEndElement();
		}

		/// <summary>
		/// Same two-range walk as WriteParameterList over 0x1600 to 0x17FF and 0x1A00 to 0x1BFF,
		/// the receive and transmit PDO mapping ranges, collected under one PDOMappingList.
		/// </summary>
		private void WriteMappingList(XmlWriter outputWriter, EDSFile edsFile)
		{
			bool eltsFound = false;

			SortedDictionary<uint, EDS.CANIndex> allIndexes = edsFile.ObjectsDictionary;

			SortedDictionary<uint, EDS.CANIndex>.Enumerator e = allIndexes.GetEnumerator();
			bool next = e.MoveNext();
			while (next && e.Current.Key < 0x1600)
			{
				next = e.MoveNext();
			}
			while (next && e.Current.Key <= 0x17FF)
			{
				if (!eltsFound)
				{
					outputWriter.WriteStartElement("PDOMappingList", O_CANOPEN_PARAM_SCHEMA);
					eltsFound = true;
				}
				
				WritePDOMapping(outputWriter, e.Current.Value, edsFile);
				next = e.MoveNext();
			}

			while (next && e.Current.Key < 0x1A00)
			{
				next = e.MoveNext();
			}
			while (next && e.Current.Key <= 0x1BFF)
			{
				if (!eltsFound)
				{
					outputWriter.WriteStartElement("PDOMappingList", O_CANOPEN_PARAM_SCHEMA);
					eltsFound = true;
				}
				
				WritePDOMapping(outputWriter, e.Current.Value, edsFile);
				next = e.MoveNext();
			}

			// If a sub element was created, close it
			if (eltsFound)
			{
				outputWriter.WriteEndElement();
			}	
		}

		/// <summary>
		/// Writes a PDOMapping whose sub-index 0 gives the number of mapped entries, then one
		/// MappingEntry for each sub-index from 1 to that number. A null, empty or zero count
		/// writes nothing except a debug trace.
		/// </summary>
		private void WritePDOMapping(XmlWriter outputWriter, EDS.CANIndex pdoMappingParameter, EDSFile edsFile)
		{
			bool pdoMappingNodeWritten = false;

			EDS.CANobject nbObjectsEntry = pdoMappingParameter.GetCANobject(0x0);
			string nbObjectsValue = nbObjectsEntry.GetAttribute("DefaultValue",lastNodeId);
			
			// Ignore pdoMapping parameters that are not defined at all
			if (!string.IsNullOrEmpty(nbObjectsValue))
			{
				uint nbObjects = uint.Parse(nbObjectsValue);

				if (nbObjects != 0)
				{
					outputWriter.WriteStartElement("PDOMapping", O_CANOPEN_PARAM_SCHEMA);
					outputWriter.WriteAttributeString("index", pdoMappingParameter.Index.ToString());
					outputWriter.WriteAttributeString("pdoMappingValueSubIndex0", nbObjects.ToString());
				
					pdoMappingNodeWritten = true;

					for (uint i=0x1;i <= nbObjects;i++)
					{
						EDS.CANobject mappingEntry = pdoMappingParameter.GetCANobject(i);
						
						string mappingParam = mappingEntry.GetAttribute("ParameterName",lastNodeId);
						string mappingEntryValue = mappingEntry.GetAttribute("DefaultValue",lastNodeId);
						uint mappingValue = uint.Parse(mappingEntryValue);
					
						outputWriter.WriteStartElement("MappingEntry",O_CANOPEN_PARAM_SCHEMA);
						outputWriter.WriteAttributeString("applicationObject", mappingValue.ToString());
						outputWriter.WriteAttributeString("name", mappingParam);

						// A mapping value packs the mapped index in bits 16 to 31 and its
						// sub-index in bits 8 to 15; the low byte is not used here. For 0x60000108
						// this gives index 0x6000 and sub-index 0x01.
						uint mappedIndex		= (mappingValue & 0xFFFF0000) >> 16;
						uint mappedSubIndex	= (mappingValue & 0x0000FF00) >>  8;
						
						// The mapped object is looked up in the same EDS, and the ids of the
						// process channels linked to it become ChannelReference entries inside
						// this MappingEntry.
						EDS.CANobject mappedObject = edsFile.GetCANobject(mappedIndex, mappedSubIndex);
						List<String> mappedChannels = mappedObject.GetLinkedProcessChannels();

						if (mappedChannels.Count != 0)
						{
							outputWriter.WriteStartElement("ChannelReferences", _NS_FDT_DATATYPES_SCHEMA);
							foreach (string channelId in mappedChannels)
							{
								outputWriter.WriteStartElement("ChannelReference", _NS_FDT_DATATYPES_SCHEMA);
								outputWriter.WriteAttributeString("idref", channelId);
								outputWriter.WriteEndElement();
							}
							outputWriter.WriteEndElement();
						}

						outputWriter.WriteEndElement();
					}

					outputWriter.WriteEndElement();
				}
			}
			
			if (!pdoMappingNodeWritten)
			{
				System.Diagnostics.Debug.WriteLine("EDS parser : skipping PDO mapping node for parameter with index='" + pdoMappingParameter.Index + "'");
			}
		}

		/// <summary>
		/// Collects each sub-object with a non-null default value from every dictionary index not
		/// below 0x1BFF, asks the protocol for their values, and copies each returned Param into a
		/// DeviceParam, renaming value to deviceParamValue; ToPs3ConnectionInfo reverses that
		/// renaming.
		/// </summary>
		private void WriteDeviceParamList(XmlWriter outputWriter, EDSFile edsFile)
		{
			SortedDictionary<uint, EDS.CANIndex> allIndexes = edsFile.ObjectsDictionary;
            SortedDictionary<uint, EDS.CANIndex>.Enumerator i = allIndexes.GetEnumerator();

			bool next = i.MoveNext();
            // Only the keys are passed on to the protocol.
            Dictionary<EDS.CANobject, int> parameters = new Dictionary<EDS.CANobject, int>();
			while (next && i.Current.Key < 0x1BFF)
			{
				next = i.MoveNext();
			}
			while (next)
			{
                SortedDictionary<uint, EDS.CANobject>.Enumerator e;
                for (e = i.Current.Value.GetEnumerator(); e.MoveNext(); )
                {
                    EDS.CANobject dataObject = e.Current.Value;
                    string defaultValue = dataObject.GetAttribute("DefaultValue", lastNodeId);
                    // Only the collected objects are used, so the default value is not parsed here.
                    // A null default is skipped, but an empty default is not.
                    if (defaultValue != null) { parameters.Add(dataObject, 0); }
                    
                }
				next = i.MoveNext();
			}

            // The protocol is asked only when at least one object was collected, and a null or
            // empty answer leaves DeviceParamList out entirely.
            if (parameters.Count != 0)
            {
                string parametersValues = protocol.GetParametersValues(parameters.Keys);

                if (!string.IsNullOrEmpty(parametersValues))
                {
                    XmlReader parametersReader = Reading.CreateXmlReader(parametersValues, true, true, true, new string[0]);

                    outputWriter.WriteStartElement("DeviceParamList", O_CANOPEN_PARAM_SCHEMA);
                    // Each Param element found anywhere in the returned document becomes one
                    // DeviceParam.
                    while (parametersReader.ReadToFollowing("Param"))
                    {
                        outputWriter.WriteStartElement("DeviceParam", O_CANOPEN_PARAM_SCHEMA);
                        Writing.CopyAnAttribute(parametersReader, outputWriter, "index", "index");
                        Writing.CopyAnAttribute(parametersReader, outputWriter, "subIndex", "subIndex");
                        Writing.CopyAnAttribute(parametersReader, outputWriter, "value", "deviceParamValue");
                        outputWriter.WriteEndElement();
                    }

                    outputWriter.WriteEndElement();
                }
            }
		}

        #region Channel management

        /// <summary>
        /// Parses the current EDS into processChannels and reports whether at least one channel was
        /// found; it also sets parsed so the next AppendChannelReference reuses this result.
        /// </summary>
        public bool SupportsProcessChannel()
        {
           
            bool result = false;
            this.ParseProcessChannel();
            if (this.processChannels != null)
            {
                result = this.processChannels.Count > 0;
            }

            return result;
        }

        /// <summary>
        /// Replaces the dictionary on every call, then lets the EDS parser fill it using
        /// lastNodeId, so the channel set follows the node id of the last AppendConnectionInfo
        /// call.
        /// </summary>
        private void ParseProcessChannel()
        {
            EDSFile edsFile = protocol.GetCurrentEds();

            this.processChannels = new Dictionary<string, string>();

            EDSParser.EDSParser parser = new EDSParser.EDSParser();
            parser.GenerateProcessChannels(edsFile, processChannels, this.lastNodeId);
            parsed = true;
        }

        /// <summary>
        /// Returns an empty string for every channel id.
        /// </summary>
        public string GetBasicChannelParameter(string channelId)
        {
            return string.Empty;
        }

        /// <summary>
        /// Writes one ChannelReference per process channel, each declaring this protocol's bus
        /// category and the processValue channel mode. If SupportsProcessChannel ran since the last
        /// call, its dictionary is reused; otherwise the EDS is parsed again here.
        /// </summary>
        public void AppendChannelReference(XmlWriter writer)
        {
            if (!parsed)
            {
                EDSFile edsFile = protocol.GetCurrentEds();

                this.processChannels = new Dictionary<string, string>();

                EDSParser.EDSParser parser = new EDSParser.EDSParser();
                parser.GenerateProcessChannels(edsFile, processChannels, this.lastNodeId);
            }
            if (processChannels.Count > 0)
            {
                foreach (string channelId in processChannels.Keys)
                {
                    writer.WriteStartElement("ChannelReference", _NS_FDT_DATATYPES_SCHEMA);
                    writer.WriteAttributeString("idref", channelId);

                    writer.WriteStartElement("ChannelInformation", _NS_FDT_DATATYPES_SCHEMA);

                    writer.WriteStartElement("BusCategories", _NS_FDT_DATATYPES_SCHEMA);
                    writer.WriteStartElement("BusCategory", _NS_FDT_DATATYPES_SCHEMA);
                    writer.WriteAttributeString("busCategory", protocolId);
                    writer.WriteEndElement();
                    writer.WriteEndElement(); // end BusCategories

                    writer.WriteStartElement("ChannelModes", _NS_FDT_DATATYPES_SCHEMA);
                    writer.WriteStartElement("ChannelMode", _NS_FDT_DATATYPES_SCHEMA);
                    writer.WriteAttributeString("channelMode", "processValue");
                    writer.WriteEndElement();
                    writer.WriteEndElement(); //end ChannelModes
                    
                    writer.WriteEndElement(); //end ChannelInformation
                    writer.WriteEndElement(); //end ChannelreferenceElement
                }
            }
            // Clearing the flag makes the next call parse again, so one parse result is reused at
            // most once.
            parsed = false;
        }

        /// <summary>
        /// Returns the shared dictionary itself; it is null until a parse has run and is replaced
        /// by each later parse.
        /// </summary>
        public Dictionary<string, string> GetChannels()
        {
            return this.processChannels;
        }
        #endregion

        /// <summary>
        /// Writes NetworkManagement from the PS3 nodeId and the EDS product flags, and records that
        /// node id in lastNodeId for the writers that follow.
        /// </summary>
        private void AppendNetworkManagement(XmlWriter outputWriter, XmlReader ps3Information, EDSFile currentEDS)
		{
            // One Read advances onto the node that must carry nodeId; uint.Parse throws if the
            // attribute is missing or not decimal.
            ps3Information.Read();
			string nodeId = ps3Information.GetAttribute("nodeId");
			this.lastNodeId = uint.Parse(nodeId);

			outputWriter.WriteStartElement("NetworkManagement", O_CANOPEN_PARAM_SCHEMA);
			outputWriter.WriteAttributeString("canNodeID", nodeId);
			outputWriter.WriteAttributeString("lssSupported", ToFdtBooleanString(currentEDS.ProductReference.LssSupported));
			outputWriter.WriteAttributeString("groupMessaging", ToFdtBooleanString(currentEDS.ProductReference.GroupMessaging));
			outputWriter.WriteAttributeString("dynamicChannels", ToFdtBooleanString(currentEDS.ProductReference.DynamicChannelsSupported));
			outputWriter.WriteAttributeString("selfStartingDevice", ToFdtBooleanString(currentEDS.ProductReference.SimpleBootUpMaster));
			outputWriter.WriteAttributeString("bootUpSlave", ToFdtBooleanString(currentEDS.ProductReference.SimpleBootUpSlave));
			outputWriter.WriteAttributeString("sdoRequestingDevice", "0");

			outputWriter.WriteStartElement("SupportedBaudRates", O_CANOPEN_PARAM_SCHEMA);
			foreach (uint baudRate in currentEDS.ProductReference.SupportedBaudrates)
			{
				outputWriter.WriteStartElement("BaudRate", O_CANOPEN_PARAM_SCHEMA);
				// Each rate is written as its number with Kbps appended; for example 125 becomes
				// "125Kbps".
				outputWriter.WriteAttributeString("baudRateValue", baudRate.ToString() + "Kbps");
				outputWriter.WriteEndElement();
			}
			outputWriter.WriteEndElement();

			outputWriter.WriteEndElement();
			
		}

		/// <summary>
		/// Converts FDT BusInformation back into a PS3 CANConnectionInfo holding the protocol id,
		/// the node id renamed from canNodeID to nodeId, and the device parameters renamed from
		/// deviceParamValue to value.
		/// </summary>
		public string ToPs3ConnectionInfo(XmlReader fdtConnectionInfo)
		{
			fdtConnectionInfo.Read();
			Debug.Assert(fdtConnectionInfo.Name == "BusInformation");
			// This overload matches local name and namespace URI, so any prefix bound to the
			// parameter schema is accepted.
			bool foundNode = fdtConnectionInfo.ReadToFollowing("NetworkManagement", O_CANOPEN_PARAM_SCHEMA);
			Debug.Assert(foundNode);
			
			StringBuilder sb = new StringBuilder();
            XmlWriter outputWriter = Writing.CreateXmlWriter(true, sb);

            Writing.StartBuffer(outputWriter, "CANConnectionInfo", null);
			outputWriter.WriteAttributeString("protocolId", protocolId);

			Writing.CopyAnAttribute(fdtConnectionInfo, outputWriter, "canNodeID", "nodeId");

			// Parameters are placed under parameter records
			foundNode = fdtConnectionInfo.ReadToFollowing("DeviceParamList", O_CANOPEN_PARAM_SCHEMA);
			// Parameters is written even when no DeviceParamList exists, giving an empty element.
			outputWriter.WriteStartElement("Parameters");
			if (foundNode)
			{
				while (fdtConnectionInfo.ReadToFollowing("DeviceParam", O_CANOPEN_PARAM_SCHEMA))
				{
					outputWriter.WriteStartElement("Param");
					Writing.CopyAnAttribute(fdtConnectionInfo, outputWriter, "index","index");
					Writing.CopyAnAttribute(fdtConnectionInfo, outputWriter, "subIndex","subIndex");
					Writing.CopyAnAttribute(fdtConnectionInfo, outputWriter, "deviceParamValue","value");
					outputWriter.WriteEndElement();
				}
			}
			outputWriter.WriteEndElement();

            Writing.CloseBuffer(outputWriter);

			return sb.ToString();
		}

		/// <summary>
		/// Returns "1" for true and "0" for false, the form used for the FDT boolean attributes
		/// written in this class.
		/// </summary>
		public static string ToFdtBooleanString(bool boolValue)
		{
			string stringValue = "0";
			if (boolValue)
			{
				stringValue = "1";
			}

			return stringValue;
		}
	}
}
