/*
 * Converts Modbus TCP messages between PS3 XML and FDT XML, and builds FDT channel descriptions
 * from a channel list supplied by an internal service. Each conversion reads forward through an
 * XmlReader, writes a fresh XmlWriter into a StringBuilder, and returns the built string. The two
 * dispatch methods pick a transaction converter from a dictionary keyed by element name, so
 * request and response handling share one table. The channel methods share processChannels,
 * basicProcessChannels and the parsed flag. ParseProcessChannel must run, through
 * SupportsProcessChannel or AppendChannelReference, before GetChannels or GetBasicChannelParameter
 * return data. It needs the constructor that takes a CommunicationManager.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Xml;

using CommonTools.IO;
using Tools.Xml;

namespace TechnologicalKernel.Communication.Protocols
{
	using TechnologicalKernel.Shared;

	/// <summary>
	/// This class handles the transformation between PS3 and FDT.
	/// </summary>
	class ModbusTCPConvertor : IProtocolConvertor
	{
		#region private fields
		/// <summary>
		/// Maps each channel id to its full FDT channel parameter document. It stays null until a
		/// parse receives a non-empty buffer. After a failed parse it can hold only the channels
		/// read before the failure.
		/// </summary>
		private Dictionary<string, string> processChannels;
		/// <summary>
		/// Maps each channel id to its basic FDT channel document. ParseChannelInfo creates a new
		/// dictionary on every call, so it always reflects the latest non-empty buffer.
		/// </summary>
		private Dictionary<string, string> basicProcessChannels;
		/// <summary>
		/// ParseProcessChannel sets this to true and the end of AppendChannelReference sets it back
		/// to false. As a result, the next AppendChannelReference fetches the channels again.
		/// SupportsProcessChannel ignores the flag and always reparses.
		/// </summary>
		private bool parsed;
		#endregion
		#region Public constructor
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="protocol">The modbus tcp protocol descriptor</param>
		/// <param name="filesManager">The manager giving the root dir from where to find schemas</param>
		public ModbusTCPConvertor(ModbusTCPProtocol protocol, FilesManager filesManager, string systemTag)
		{
            // The three-argument form leaves communicationManager null, so the channel methods
            // only work after the four-argument constructor has run.
            this.filesManager = filesManager;
			this.systemTag = systemTag;
			this.protocol = protocol;
			//
			transactionConvertors = new Dictionary<string, TransactionConvertor>();
			// Request keys are PS3 element names with the MB prefix, and response keys are FDT
			// element names. The dispatch methods look up the reader's Name here. Dictionary.Add
			// throws on a duplicate key, so each name can be registered only once.
			transactionConvertors.Add("MBReadHoldingRegistersRequest", ToReadHoldingRegistersReq);
			transactionConvertors.Add("ReadHoldingRegistersRsp", ToReadHoldingRegistersRes);

			transactionConvertors.Add("MBWriteSingleRegisterRequest", ToWriteSingleRegisterReq);
			transactionConvertors.Add("WriteSingleRegisterRsp", ToWriteSingleRegisterRes);

			transactionConvertors.Add("MBWriteMultipleRegistersRequest", ToWriteMultipleRegistersReq);
			transactionConvertors.Add("WriteMultipleRegistersRsp", ToWriteMultipleRegistersRes);

			transactionConvertors.Add("MBReadDeviceIdentificationRequest", ToDeviceIdentificationReq);
			transactionConvertors.Add("ReadDeviceIdentificationRsp", ToDeviceIdentificationRes);

			transactionConvertors.Add("MBPrivateRequest", ToPrivateRequestReq);
			transactionConvertors.Add("PrivateModbusRsp", ToPrivateRequestRes);

			transactionConvertors.Add("MBDiagnosticsRequest", ToDiagnosticReq);
			transactionConvertors.Add("DiagnosticsRsp", ToDiagnosticRes);

			// The exception response has no request counterpart. It is reached only through
			// ToPs3TransactionResponse.
			transactionConvertors.Add("ModbusExceptionRsp", ToModbusError);
		}

		/// <summary>
		/// Adds the manager whose services provider ParseProcessChannel calls to fetch the channel
		/// list.
		/// </summary>
		public ModbusTCPConvertor(ModbusTCPProtocol protocol, FilesManager filesManager, string systemTag, CommunicationManager communicationManager)
			: this(protocol, filesManager, systemTag)
		{
			this.communicationManager = communicationManager;
		}

		#endregion

		#region PS3 to FDT
		/// <summary>
		/// PS3 to FDT Device Identification
		/// </summary>
		/// <param name="fromPS3DeviceIdentificationToFdt"></param>
		/// <returns></returns>
		public string FromPS3DeviceIdentificationToFdt(string fromPS3DeviceIdentificationToFdt)
		{
			// These two prefix and namespace pairs are declared on the root, so the elements and
			// attributes below serialize with the mbdevice and mbident prefixes.
			KeyValuePair<string, string> xmlSchemaOfDeviceIdentificationOfModbus =
				new KeyValuePair<string, string>(O_MBDEVICE_PREFIX, O_MBDEVICE_SCHEMA);

			KeyValuePair<string, string> xmlSchemaOfIdentificationOfModbus =
				new KeyValuePair<string, string>(O_MBIDENT_PREFIX, O_MBIDENT_SCHEMA);

			StringBuilder builder = new StringBuilder();
			// The reader is handed the schema file of GetSupportedDevicesByModbusRet, located
			// under the data folder.
			XmlReader reader = CommonTools.CreateXmlReader(filesManager,fromPS3DeviceIdentificationToFdt, true, true,
				true, new string[]
					{
						Path.Combine(filesManager.DataFolderAbsolutePath,
							"./data/Schemas/DtmFmk/Interface_DD_TL/DDTechnoInt/Services/Internal/App/GetSupportedDevicesByModbusRet.xsd")
					});
			XmlWriter writer = Writing.CreateXmlWriter(true, builder);

			// ReadToFollowing returns false when the element does not occur anywhere after the
			// current position. In that case the else branch throws before any output is returned.
			bool ok = reader.ReadToFollowing("GetSupportedDevicesByModbusRet");

			if (ok)
			{
				// Output shape: an FDT root with the device type ident default namespace, then
				// DeviceIdentifications and DeviceIdentification carrying a fixed support level
				// attribute.
				Writing.StartBuffer(writer, FDT_ROOT_ELT, O_DEVICE_TYPE_IDENT_NS,
					new KeyValuePair<string, string>[]
						{ dataTypeSchemaNS, 
                            xmlSchemaOfDeviceIdentificationOfModbus, 
                            xmlSchemaOfIdentificationOfModbus
						}
					);

				writer.WriteStartElement("DeviceIdentifications", O_MBDEVICE_SCHEMA);
				writer.WriteStartElement("DeviceIdentification", O_MBDEVICE_SCHEMA);
				writer.WriteAttributeString(
					"idDTMSupportLevel",
					O_MBIDENT_SCHEMA,
					"specificSupport"
					);

				// The bus protocol and version are fixed values that do not depend on the input.
				BuildBusProtocolNode(writer);
				BuildProtocolVersion(writer);

				// The three fields must appear in the order VendorName, ProductCode,
				// MajorMinorRevision, because the reader only moves forward. If one is missing,
				// the reader ends at end of file with an empty LocalName, and the matching Build
				// method throws XmlException.
				reader.ReadToFollowing("VendorName");
				BuildManufacturer(writer, reader);

				reader.ReadToFollowing("ProductCode");
				BuildProductCode(writer, reader);

				reader.ReadToFollowing("MajorMinorRevision");
				BuildSoftwareRevision(writer, reader);

				// These two calls close the elements opened above, so CloseBuffer only has the
				// root left to finish.
				writer.WriteEndElement(); // close DeviceIdentification
				writer.WriteEndElement(); // close DeviceIdentifications

			}
			else
			{
				// The output is thrown away here, because no partial document is returned.
				throw new XmlException("Cannot find the 'GetSupportedDevicesByModbusRet' element.");
			}
			Writing.CloseBuffer(writer);

			return builder.ToString();
		}

		/// <summary>
		/// Writes an empty element that carries one namespaced attribute. For example,
		/// BuildBusProtocolNode produces IdBusProtocol in the mbdevice namespace with
		/// mbident:protocolName="protocol_Modbus". The writer resolves the prefixes from those
		/// declared on the root.
		/// </summary>
		private void WriteOneElementWithOneAttribute(XmlWriter outputWriter,
			string elementName,
			string elementNs,
			string attributeName,
			string attributNs,
			string attributeValue)
		{

			outputWriter.WriteStartElement(elementName, elementNs);
			outputWriter.WriteAttributeString(
				attributeName,
				attributNs,
				attributeValue
				);
			outputWriter.WriteEndElement();

		}

		/// Build of the "BusProtocol" node in the destination buffer.
		private void BuildBusProtocolNode(XmlWriter outputWriter)
		{

			// These constants do not come from the PS3 input.
			WriteOneElementWithOneAttribute(
				outputWriter,
				"IdBusProtocol", O_MBDEVICE_SCHEMA,
				"protocolName", O_MBIDENT_SCHEMA,
				"protocol_Modbus"
				);
		}

		/// Build of the "ProtocolVersion" node in the destination buffer.
		private void BuildProtocolVersion(XmlWriter outputWriter)
		{
			WriteOneElementWithOneAttribute(
				outputWriter,
				"IdBusProtocolVersion", O_MBDEVICE_SCHEMA,
				"protocolVersion", O_MBIDENT_SCHEMA,
				"1.1a");
		}

		/// <summary>
		/// Precondition: the reader sits on VendorName. Read then moves to the next node, which
		/// must be a Value or RegExpr child. Any other node, such as whitespace kept by the reader,
		/// matches neither branch, and no IdManufacturer is written.
		/// </summary>
		private void BuildManufacturer(XmlWriter outputWriter, XmlReader inputReader)
		{
			if (inputReader.LocalName != "VendorName")
			{
				throw new XmlException("The inputReader parameter must be positionned on the 'VendorName' element.");
			}
			inputReader.Read();

			if (inputReader.Name == "Value")
			{
				// The text content of the Value element is read, which moves the reader past its
				// end tag.
				string value = inputReader.ReadElementContentAsString();
				// A Value child such as <Value>X</Value> becomes IdManufacturer with
				// mbident:vendorName="X".
				WriteOneElementWithOneAttribute(
					outputWriter,
					"IdManufacturer", O_MBDEVICE_SCHEMA,
					"vendorName", O_MBIDENT_SCHEMA,
					value);
			}
			else if (inputReader.Name == "RegExpr")
			{
				// In the RegExpr case, the element holds a copied RegExpr instead of a vendorName
				// attribute.
				outputWriter.WriteStartElement("IdManufacturer", O_MBDEVICE_SCHEMA);
				CopyMBRegExpr(inputReader, outputWriter);
				outputWriter.WriteEndElement();
			}
		}

		/// <summary>
		/// Uses the same pattern as BuildManufacturer: ProductCode becomes IdTypeID, and a literal
		/// Value is written as the productCode attribute.
		/// </summary>
		private void BuildProductCode(XmlWriter outputWriter, XmlReader inputReader)
		{
			if (inputReader.LocalName != "ProductCode")
			{
				throw new XmlException("The inputReader parameter must be positionned on the 'ProductCode' element.");
			}
			inputReader.Read();

			if (inputReader.LocalName == "Value")
			{
				string value = inputReader.ReadElementContentAsString();
				WriteOneElementWithOneAttribute(
					outputWriter,
					"IdTypeID", O_MBDEVICE_SCHEMA,
					"productCode", O_MBIDENT_SCHEMA,
					value);
			}
			else if (inputReader.LocalName == "RegExpr")
			{
				outputWriter.WriteStartElement("IdTypeID", O_MBDEVICE_SCHEMA);
				CopyMBRegExpr(inputReader, outputWriter);
				outputWriter.WriteEndElement();
			}
		}

		/// <summary>
		/// Uses the same pattern: MajorMinorRevision becomes IdSoftwareRevision, and a literal
		/// Value is written as the majorMinorRevision attribute.
		/// </summary>
		private void BuildSoftwareRevision(XmlWriter outputWriter, XmlReader inputReader)
		{
			if (inputReader.LocalName != "MajorMinorRevision")
			{
				throw new XmlException("The inputReader parameter must be positionned on the 'MajorMinorRevision' element.");
			}
			inputReader.Read();

			if (inputReader.LocalName == "Value")
			{
				string value = inputReader.ReadElementContentAsString();
				WriteOneElementWithOneAttribute(
					outputWriter,
					"IdSoftwareRevision", O_MBDEVICE_SCHEMA,
					"majorMinorRevision", O_MBIDENT_SCHEMA,
					value);
			}
			else if (inputReader.LocalName == "RegExpr")
			{
				outputWriter.WriteStartElement("IdSoftwareRevision", O_MBDEVICE_SCHEMA);
				CopyMBRegExpr(inputReader, outputWriter);
				outputWriter.WriteEndElement();
			}
		}


		/// <summary>
		/// Writes an mbident:RegExpr element carrying only the match and nomatch attributes, each
		/// copied only when the source has it. Child content of the source is not copied.
		/// </summary>
		private void CopyMBRegExpr(XmlReader source, XmlWriter destination)
		{
			if (source.Name != "RegExpr")
			{
				throw new XmlException("Source must be positionned on the 'RegExpr' element.");
			}

			destination.WriteStartElement(
		"RegExpr",
				O_MBIDENT_SCHEMA
				);
			Writing.CopyAnAttributeIfExists(source, destination, "match", "match");
			Writing.CopyAnAttributeIfExists(source, destination, "nomatch", "nomatch");
			destination.WriteEndElement();
		}
		#endregion

		#region ProtocolId

		/// <summary>
		/// Each modbus tcp transaction type has its own convertor.
		/// </summary>
		private delegate string TransactionConvertor(XmlReader argument);
		/// <summary>
		/// The key is the name of a PS3 element. 
		/// The value is a delegate designating the method of this class that 
		/// converts the given PS3 element to the corresponding string in FDT.
		/// </summary>
		private Dictionary<string, TransactionConvertor> transactionConvertors;

		/// <summary>
		/// The id of the protocol handled by this convertor.
		/// </summary>
        private const string protocolId = "59629a41-285f-11db-a98b-0800200c9a66";

		/// <summary>
		/// Return the id of the protocol handled by this convertor.
		/// </summary>
		/// <returns>The protocol id.</returns>
		public string GetManagedProtocolId()
		{
			// Connection info and the channel schema paths use this same id.
			// AppendChannelReference writes its upper-case form.
			return protocolId;
		}
		#endregion ProtocolId
		#region Connection

		/// <summary>
		/// Connection Request PS3->FDT
		/// </summary>
		/// <param name="ps3ComRequest"></param>
		/// <returns></returns>
		public string ToFdtConnectionRequest(System.Xml.XmlReader ps3ComRequest)
		{
            // The schema path includes the protocol id folder. It is added to the reader's schema
            // set only when the data folder is not zipped and the reader exposes settings.
            string xsd_service_path = Path.Combine(filesManager.DataFolderAbsolutePath,
               "./data/Schemas/DtmFmk/Interface_DD_TL/DDTechnoInt/Services/External/Comm/59629a41-285f-11db-a98b-0800200c9a66/MBConnectRequest.xsd"); ;
            if (!this.filesManager.DataFolderZipped)
            {if(ps3ComRequest.Settings != null) ps3ComRequest.Settings.Schemas.Add(null, xsd_service_path);}
			// A reader already on MBConnectRequest is used as it is. Otherwise it searches
			// forward. If the element is never found, the reader is at end of file and every
			// GetAttribute below returns null.
			if (ps3ComRequest.Name != "MBConnectRequest")
			{
				ps3ComRequest.ReadToFollowing("MBConnectRequest");
			}
			string unitId = ps3ComRequest.GetAttribute("unitid");
			string tcpAddress = ps3ComRequest.GetAttribute("ipaddress");
			string tcpPort = ps3ComRequest.GetAttribute("tcpport");
			// Debug.Assert only acts in debug builds. In release builds a null address reaches
			// WriteAttributeString, which writes an empty attribute value.
			Debug.Assert(tcpAddress != null);
			Debug.Assert(tcpAddress != "");

			StringBuilder builder = new StringBuilder();
			XmlWriter writer = Writing.CreateXmlWriter(true, builder);
			// The root uses the communication schema as default namespace and declares the fdt and
			// mb prefixes for the elements below.
			Writing.StartBuffer(writer, FDT_ROOT_ELT, O_MBCOM_SCHEMA,
				new KeyValuePair<string, string>[]
					{
						dataTypeSchemaNS,
						addressSchemaNS
					});

			// Renames the attributes: ipaddress becomes tcpAddress, tcpport becomes tcpPort, and
			// unitid becomes slaveAddress. systemTag comes from the constructor, not from the
			// request.
			writer.WriteStartElement("ConnectRequest");
			writer.WriteAttributeString("systemTag", _NS_FDT_DATATYPES_SCHEMA, systemTag);
			writer.WriteStartElement("ModbusTCP", O_MBADRESS_SCHEMA);
			writer.WriteAttributeString("tcpAddress", tcpAddress);
			writer.WriteAttributeString("tcpPort", tcpPort);
			writer.WriteAttributeString("slaveAddress", unitId);
			writer.WriteEndElement();
			writer.WriteEndElement();

			Writing.CloseBuffer(writer);
			return builder.ToString();
		}

		/// <summary>
		/// Connection response FDT->PS3
		/// </summary>
		/// <param name="fdtComResponse"></param>
		/// <returns></returns>
		public string ToPs3ConnectionResponse(System.Xml.XmlReader fdtComResponse)
		{
			// ReadToFollowing starts from the next node, so the reader must be positioned before
			// ConnectResponse. When the element is absent, an empty string is returned instead of
			// XML.
			bool connectResponseFound = fdtComResponse.ReadToFollowing("ConnectResponse");
			if (connectResponseFound == false)
			{
				return "";
			}

			// The FDT communicationReference is returned to PS3 as connectionId. Later PS3
			// requests send it back, and the request converters map it back.
			string connId = fdtComResponse.GetAttribute("communicationReference");
			StringBuilder builder = new StringBuilder();
			XmlWriter writer = Writing.CreateXmlWriter(true, builder);

			// The output is a bare MBConnectResponse with no FDT root. Flush and Close replace
			// CloseBuffer, so the builder holds the full text before ToString.
			writer.WriteStartElement("MBConnectResponse");
			writer.WriteAttributeString("connectionId", connId);
			writer.WriteEndElement();

			writer.Flush();
			writer.Close();

			return builder.ToString();
		}

		/// <summary>
		/// Disconnection Request PS3->FDT
		/// </summary>
		/// <param name="ps3DisconnectRequest"></param>
		/// <returns></returns>
		public string ToFdtDisconnectionRequest(System.Xml.XmlReader ps3DisconnectRequest)
		{
            // Uses the same conditional schema registration as ToFdtConnectionRequest, with the
            // disconnect schema.
            string xsd_service_path = Path.Combine(filesManager.DataFolderAbsolutePath,
                   "./data/Schemas/DtmFmk/Interface_DD_TL/DDTechnoInt/Services/External/Comm/59629a41-285f-11db-a98b-0800200c9a66/MBDisconnectRequest.xsd"); ;
            if (!this.filesManager.DataFolderZipped)
            {if(ps3DisconnectRequest.Settings != null) ps3DisconnectRequest.Settings.Schemas.Add(null, xsd_service_path);}
			if (ps3DisconnectRequest.Name != "MBDisconnectRequest")
			{
				ps3DisconnectRequest.ReadToFollowing("MBDisconnectRequest");
			}
			// The PS3 connectionId is sent to FDT as communicationReference. It is null when the
			// element or the attribute is missing.
			string connRef = ps3DisconnectRequest.GetAttribute("connectionId");


			StringBuilder builder = new StringBuilder();
			XmlWriter writer = Writing.CreateXmlWriter(true, builder);

			Writing.StartBuffer(writer, FDT_ROOT_ELT, O_MBCOM_SCHEMA,
				new KeyValuePair<string, string>[]
					{
						dataTypeSchemaNS,
						addressSchemaNS}
				);

			writer.WriteStartElement("DisconnectRequest");
			writer.WriteAttributeString("communicationReference", connRef);
			writer.WriteEndElement();

			Writing.CloseBuffer(writer);

			return builder.ToString();

		}

		/// <summary>
		/// Disconnection response FDT->PS3
		/// </summary>
		/// <param name="fdtComResponse"></param>
		/// <returns></returns>
		public string ToPs3DisconnectionResponse(System.Xml.XmlReader fdtComResponse)
		{

			// No check is made that DisconnectResponse was found. At end of file, connRef is null
			// and an empty connectionId is written.
			if (fdtComResponse.Name != "DisconnectResponse")
			{
				fdtComResponse.ReadToFollowing("DisconnectResponse");
			}

			string connRef = fdtComResponse.GetAttribute("communicationReference");

			StringBuilder builder = new StringBuilder();
			XmlWriter writer = Writing.CreateXmlWriter(true, builder);

			writer.WriteStartElement("MBDisconnectResponse");
			writer.WriteAttributeString("connectionId", connRef);
			writer.WriteEndElement();

			writer.Flush();
			writer.Close();
			return builder.ToString();
		}
		#endregion Connection
		#region abort
		/// <summary>
		/// Here the root itself is the Abort element in the communication schema. connectionId is
		/// copied onto it as communicationReference, and no child element is written.
		/// </summary>
		public string ToAbortRequest(XmlReader ps3Request)
		{
			if (ps3Request.Name != "MBAbortRequest")
			{
				ps3Request.ReadToFollowing("MBAbortRequest");
			}
			StringBuilder builder = new StringBuilder();
			XmlWriter writer = Writing.CreateXmlWriter(true, builder);
			Writing.StartBuffer(writer, "Abort", O_MBCOM_SCHEMA);
			Writing.CopyAnAttribute(ps3Request, writer, "connectionId", "communicationReference");
			writer.Flush();
			writer.Close();

			return builder.ToString();
		}
		#endregion abort
		#region Transaction
		/// <summary>
		/// transaction request pS3->FDT
		/// </summary>
		/// <param name="ps3ComRequest"></param>
		/// <returns></returns>
		public string ToFdtTransactionRequest(System.Xml.XmlReader ps3ComRequest)
		{
			string elementName;
			bool ok = true;
			// Reads until a start element is reached or Read returns false. The non-short-circuit
			// & evaluates IsStartElement on every pass. For input that begins with an XML
			// declaration and then MBReadHoldingRegistersRequest, the loop stops on that element.
			for (; !ps3ComRequest.IsStartElement() & ok; ok = ps3ComRequest.Read())
			{
			}
			Debug.Assert(ok);
			elementName = ps3ComRequest.Name;
			// The assert only checks in debug builds. In release builds an unknown name, or a
			// prefixed name that differs from the key, makes the indexer throw
			// KeyNotFoundException.
			Debug.Assert(transactionConvertors.ContainsKey(elementName));

			return transactionConvertors[elementName](ps3ComRequest);
		}

		/// <summary>
		/// transaction response FDT->PS3
		/// </summary>
		/// <param name="fdtComRequest"></param>
		/// <returns></returns>
		public string ToPs3TransactionResponse(System.Xml.XmlReader fdtComRequest)
		{
			string elementName;
			bool ok = true;
			// ReadStartElement consumes the outer wrapper element and throws XmlException if the
			// current content node is not an element. The loop then stops on the first child
			// element. For example, a wrapper around ReadHoldingRegistersRsp dispatches to
			// ToReadHoldingRegistersRes.
			fdtComRequest.ReadStartElement();
			// skip normal node
			for (; !fdtComRequest.IsStartElement() & ok; ok = fdtComRequest.Read())
			{
			}
			Debug.Assert(ok);

			elementName = fdtComRequest.Name;
			Debug.Assert(transactionConvertors.ContainsKey(elementName));

			return transactionConvertors[elementName](fdtComRequest);
		}
		/// <summary>
		/// CONVERSION READ HOLDING REGISTER REQUEST
		/// </summary>
		/// <param name="ps3Request"></param>
		/// <returns></returns>
		private string ToReadHoldingRegistersReq(XmlReader ps3Request)
		{
			// Every converter repeats this guard. It uses the reader as it is when already on the
			// expected element, and otherwise searches forward for it.
			if (ps3Request.Name != "MBReadHoldingRegistersRequest")
			{
				ps3Request.ReadToFollowing("MBReadHoldingRegistersRequest");
			}
			StringBuilder builder = new StringBuilder();
			XmlWriter writer = Writing.CreateXmlWriter(true, builder);

			// Attribute values are read before the output starts. Missing ones come back null and
			// are written as empty attributes.
			string startAddress = ps3Request.GetAttribute("startAddress");
			string quantity = ps3Request.GetAttribute("quantity");
			string commRef = ps3Request.GetAttribute("connectionId");

			Writing.StartBuffer(writer, FDT_ROOT_ELT, O_MBCOM_SCHEMA,
				new KeyValuePair<string, string>[]
					{dataTypeSchemaNS, addressSchemaNS}
				);

			writer.WriteStartElement("ReadHoldingRegistersReq");
			writer.WriteAttributeString("communicationReference", commRef);
			writer.WriteAttributeString("startAddress", startAddress);
			writer.WriteAttributeString("quantity", quantity);
			writer.WriteEndElement();

			Writing.CloseBuffer(writer);
			return builder.ToString();
		}

		/// <summary>
		/// CONVERSION READ HOLDING REGISTER RESPONSE
		/// </summary>
		/// <param name="fdtResponse"></param>
		/// <returns></returns>
		private string ToReadHoldingRegistersRes(XmlReader fdtResponse)
		{
			// Response converters write a bare PS3 element without the FDT root.
			if (fdtResponse.Name != "ReadHoldingRegistersRsp")
			{
				fdtResponse.ReadToFollowing("ReadHoldingRegistersRsp");
			}
			StringBuilder builder = new StringBuilder();
			XmlWriter writer = Writing.CreateXmlWriter(true, builder);

			writer.WriteStartElement("MBReadHoldingRegistersResponse");
			// communicationReference becomes connectionId, and the registerValues string becomes
			// value, unchanged.
			Writing.CopyAnAttribute(fdtResponse, writer, "communicationReference", "connectionId");
			Writing.CopyAnAttribute(fdtResponse, writer, "registerValues", "value");
			writer.WriteEndElement();
			writer.Flush();
			writer.Close();

			return builder.ToString();
		}
		/// <summary>
		///  CONVERSION WRITE SINGLE REGISTER REQUEST
		/// </summary>
		/// <param name="ps3request"></param>
		/// <returns></returns>
		private string ToWriteSingleRegisterReq(XmlReader ps3request)
		{
			// Maps communicationId to communicationReference, address to outputAddress, and value
			// to singleRegister.
			if (ps3request.Name != "MBWriteSingleRegisterRequest")
			{
				ps3request.ReadToFollowing("MBWriteSingleRegisterRequest");
			}
			StringBuilder builder = new StringBuilder();
			XmlWriter writer = Writing.CreateXmlWriter(true, builder);

			Writing.StartBuffer(writer, FDT_ROOT_ELT, O_MBCOM_SCHEMA,
				new KeyValuePair<string, string>[]
					{dataTypeSchemaNS, addressSchemaNS}
				);
			writer.WriteStartElement("WriteSingleRegisterReq");

			Writing.CopyAnAttribute(ps3request, writer, "communicationId", "communicationReference");
			Writing.CopyAnAttribute(ps3request, writer, "address", "outputAddress");
			Writing.CopyAnAttribute(ps3request, writer, "value", "singleRegister");

			writer.WriteEndElement();
			Writing.CloseBuffer(writer);
			return builder.ToString();

		}

		/// <summary>
		/// CONVERSION WRITE SINGLE REGISTER RESPONSE
		/// </summary>
		/// <param name="fdtResult"></param>
		/// <returns></returns>
		private string ToWriteSingleRegisterRes(XmlReader fdtResult)
		{
			// Only the communication reference is returned, as communicationId. The FDT response
			// carries no register data here.
			if (fdtResult.Name != "WriteSingleRegisterRsp")
			{
				fdtResult.ReadToFollowing("WriteSingleRegisterRsp");
			}
			StringBuilder builder = new StringBuilder();
			XmlWriter writer = Writing.CreateXmlWriter(true, builder);
			writer.WriteStartElement("MBWriteSingleRegisterResponse");
			Writing.CopyAnAttribute(fdtResult, writer, "communicationReference", "communicationId");
			writer.WriteEndElement();

			writer.Flush();
			writer.Close();

			return builder.ToString();
		}

		/// <summary>
		/// CONVERSION WRITE MULTIPLE REGISTERS REQUEST
		/// </summary>
		/// <param name="ps3request"></param>
		/// <returns></returns>
		private string ToWriteMultipleRegistersReq(XmlReader ps3request)
		{
			// Maps communicationId to communicationReference, startAddress to outputAddress, and
			// value to registerValues.
			if (ps3request.Name != "MBWriteMultipleRegistersRequest")
			{
				ps3request.ReadToFollowing("MBWriteMultipleRegistersRequest");
			}
			StringBuilder builder = new StringBuilder();
			XmlWriter writer = Writing.CreateXmlWriter(true, builder);
			Writing.StartBuffer(writer, FDT_ROOT_ELT, O_MBCOM_SCHEMA,
				new KeyValuePair<string, string>[]
					{dataTypeSchemaNS, addressSchemaNS});
			writer.WriteStartElement("WriteMultipleRegistersReq");
			Writing.CopyAnAttribute(ps3request, writer, "communicationId", "communicationReference");
			Writing.CopyAnAttribute(ps3request, writer, "startAddress", "outputAddress");
			Writing.CopyAnAttribute(ps3request, writer, "value", "registerValues");
			writer.WriteEndElement();

			Writing.CloseBuffer(writer);
			return builder.ToString();

		}

		/// <summary>
		/// CONVERSION WRITE MULTIPLE REGISTERS RESPONSE
		/// </summary>
		/// <param name="fdtResult"></param>
		/// <returns></returns>
		private string ToWriteMultipleRegistersRes(XmlReader fdtResult)
		{
			// Like the single-register response, only the reference is mapped back, as
			// communicationId.
			if (fdtResult.Name != "WriteMultipleRegistersRsp")
			{
				fdtResult.ReadToFollowing("WriteMultipleRegistersRsp");
			}
			StringBuilder builder = new StringBuilder();
			XmlWriter writer = Writing.CreateXmlWriter(true, builder);

			writer.WriteStartElement("MBWriteMultipleRegistersResponse");
			Writing.CopyAnAttribute(fdtResult, writer, "communicationReference", "communicationId");
			writer.WriteEndElement();

			writer.Flush();
			writer.Close();
			return builder.ToString();
		}

		/// <summary>
		/// CONVERSION DEVICE_IDENTIFICATION_REQUET
		/// </summary>
		/// <param name="ps3Request"></param>
		/// <returns></returns>
		private string ToDeviceIdentificationReq(XmlReader ps3Request)
		{
			// Maps connectionId to communicationReference, readDeviceCode to readDeviceIdCode, and
			// objectId unchanged.
			if (ps3Request.Name != "MBReadDeviceIdentificationRequest")
			{
				ps3Request.ReadToFollowing("MBReadDeviceIdentificationRequest");
			}

			StringBuilder builder = new StringBuilder();
			XmlWriter writer = Writing.CreateXmlWriter(true, builder);
			Writing.StartBuffer(writer, FDT_ROOT_ELT, O_MBCOM_SCHEMA,
				new KeyValuePair<string, string>[]
					{dataTypeSchemaNS, addressSchemaNS}
				);
			writer.WriteStartElement("ReadDeviceIdentificationReq");
			Writing.CopyAnAttribute(ps3Request, writer, "connectionId", "communicationReference");
			Writing.CopyAnAttribute(ps3Request, writer, "readDeviceCode", "readDeviceIdCode");
			Writing.CopyAnAttribute(ps3Request, writer, "objectId", "objectId");
			writer.WriteEndElement();
			Writing.CloseBuffer(writer);
			return builder.ToString();


		}

		/// <summary>
		/// CONVERSION DEVICE_IDENTIFICATION_RESPONSE
		/// </summary>
		/// <param name="fdtResponse"></param>
		/// <returns></returns>
		private string ToDeviceIdentificationRes(XmlReader fdtResponse)
		{
			// The response attributes are copied first, while the reader still sits on
			// ReadDeviceIdentificationRsp, before the loop below moves it.
			if (fdtResponse.Name != "ReadDeviceIdentificationRsp")
			{
				fdtResponse.ReadToFollowing("ReadDeviceIdentificationRsp");
			}

			StringBuilder builder = new StringBuilder();
			XmlWriter writer = Writing.CreateXmlWriter(true, builder);
			writer.WriteStartElement("MBReadDeviceIdentificationResponse");
			Writing.CopyAnAttribute(fdtResponse, writer, "communicationReference", "connectionId");
			Writing.CopyAnAttribute(fdtResponse, writer, "readDeviceIdCode", "readDeviceIdCode");
			Writing.CopyAnAttribute(fdtResponse, writer, "conformityLevel", "conformityLevel");
			Writing.CopyAnAttribute(fdtResponse, writer, "moreFollows", "moreFollows");
			Writing.CopyAnAttribute(fdtResponse, writer, "nextObjectId", "nextObjectId");
			Writing.CopyAnAttribute(fdtResponse, writer, "numberOfObjects", "numberOfObjects");
			// Reads to the end of the input, not just to the end of the response element. Each
			// start tag named IdentificationObject becomes one output child; for example, two such
			// children give two IdentificationObject elements.
			while (fdtResponse.Read())
			{
				if (fdtResponse.Name == "IdentificationObject" && fdtResponse.IsStartElement())
				{
					writer.WriteStartElement("IdentificationObject");
					Writing.CopyAnAttribute(fdtResponse, writer, "objectId", "objectId");
					Writing.CopyAnAttribute(fdtResponse, writer, "objectValue", "objectValue");
					writer.WriteEndElement();
				}
			}
			// Closes MBReadDeviceIdentificationResponse after all objects have been written inside
			// it.
			writer.WriteEndElement();

			writer.Flush();
			writer.Close();
			return builder.ToString();
		}

		/// <summary>
		/// CONVERSION PRIVATE REQUEST
		/// </summary>
		/// <param name="ps3Request"></param>
		/// <returns></returns>
		private string ToPrivateRequestReq(XmlReader ps3Request)
		{
			// privateRequest is passed through under the same name. Only connectionId is renamed,
			// to communicationReference.
			if (ps3Request.Name != "MBPrivateRequest")
			{
				ps3Request.ReadToFollowing("MBPrivateRequest");
			}

			StringBuilder builder = new StringBuilder();
			XmlWriter writer = Writing.CreateXmlWriter(true, builder);
			Writing.StartBuffer(writer, FDT_ROOT_ELT, O_MBCOM_SCHEMA,
				new KeyValuePair<string, string>[]
					{dataTypeSchemaNS, addressSchemaNS
					});
			writer.WriteStartElement("PrivateModbusReq");
			Writing.CopyAnAttribute(ps3Request, writer, "connectionId", "communicationReference");
			Writing.CopyAnAttribute(ps3Request, writer, "privateRequest", "privateRequest");
			writer.WriteEndElement();

			Writing.CloseBuffer(writer);
			return builder.ToString();


		}

		/// <summary>
		/// CONVERSION PRIVATE RESPONSE
		/// </summary>
		/// <param name="fdtResponse"></param>
		/// <returns></returns>
		private string ToPrivateRequestRes(XmlReader fdtResponse)
		{
			// privateResponse is passed back unchanged, and the reference is renamed to
			// connectionId.
			if (fdtResponse.Name != "PrivateModbusRsp")
			{
				fdtResponse.ReadToFollowing("PrivateModbusRsp");
			}

			StringBuilder builder = new StringBuilder();
			XmlWriter writer = Writing.CreateXmlWriter(true, builder);
			writer.WriteStartElement("MBPrivateResponse");
			Writing.CopyAnAttribute(fdtResponse, writer, "communicationReference", "connectionId");
			Writing.CopyAnAttribute(fdtResponse, writer, "privateResponse", "privateResponse");
			writer.WriteEndElement();

			writer.Flush();
			writer.Close();
			return builder.ToString();
		}

		/// <summary>
		/// CONVERSION DIAGNOSTICS_REQUEST
		/// </summary>
		/// <param name="ps3Request"></param>
		/// <returns></returns>
		private string ToDiagnosticReq(XmlReader ps3Request)
		{
			// Maps communicationId to communicationReference, subFunction to diagnosticsSubFct,
			// and data to diagnosticsData.
			if (ps3Request.Name != "MBDiagnosticsRequest")
			{
				ps3Request.ReadToFollowing("MBDiagnosticsRequest");
			}
			StringBuilder builder = new StringBuilder();
			XmlWriter writer = Writing.CreateXmlWriter(true, builder);
			Writing.StartBuffer(writer, FDT_ROOT_ELT, O_MBCOM_SCHEMA,
				new KeyValuePair<string, string>[]
					{dataTypeSchemaNS, addressSchemaNS}
				);
			writer.WriteStartElement("DiagnosticsReq");
			Writing.CopyAnAttribute(ps3Request, writer, "communicationId", "communicationReference");
			Writing.CopyAnAttribute(ps3Request, writer, "subFunction", "diagnosticsSubFct");
			Writing.CopyAnAttribute(ps3Request, writer, "data", "diagnosticsData");
			writer.WriteEndElement();
			Writing.CloseBuffer(writer);
			return builder.ToString();
		}

		/// <summary>
		/// CONVERSION DIAGNOSTICS_RESPONSE
		/// </summary>
		/// <param name="fdtResponse"></param>
		/// <returns></returns>
		private string ToDiagnosticRes(XmlReader fdtResponse)
		{
			if (fdtResponse.Name != "DiagnosticsRsp")
			{
				fdtResponse.ReadToFollowing("DiagnosticsRsp");
			}
			StringBuilder builder = new StringBuilder();
			XmlWriter writer = Writing.CreateXmlWriter(true, builder);
			writer.WriteStartElement("MBDiagnosticsResponse");
			Writing.CopyAnAttribute(fdtResponse, writer, "communicationReference", "communicationId");
			Writing.CopyAnAttribute(fdtResponse, writer, "diagnosticsSubFct", "subFunction");
			// diagnosticsData is copied only when present. The reference and the sub-function are
			// copied with CopyAnAttribute.
			Writing.CopyAnAttributeIfExists(fdtResponse, writer, "diagnosticsData", "data");
			writer.WriteEndElement();

			writer.Flush();
			writer.Close();
			return builder.ToString();

		}

		/// <summary>
		/// The PS3 error element carries only the exception code, with no connection reference.
		/// </summary>
		private string ToModbusError(XmlReader fdtResponse)
		{
			if (fdtResponse.Name != "ModbusExceptionRsp")
			{
				fdtResponse.ReadToFollowing("ModbusExceptionRsp");
			}
			StringBuilder builder = new StringBuilder();
			XmlWriter writer = Writing.CreateXmlWriter(true, builder);
			writer.WriteStartElement("MBErrorResponse");
			Writing.CopyAnAttribute(fdtResponse, writer, "modbusExceptionCode", "modbusExceptionCode");
			writer.WriteEndElement();

			writer.Flush();
			writer.Close();

			return builder.ToString();
		}

		#endregion Transaction
		#region Connection information

		/// <summary>
		/// Writes into the caller's writer, so the caller owns the enclosing elements and the
		/// namespace declarations. It emits BusInformation with fdt:busCategory set to protocolId,
		/// then UserDefinedBus, then mb:ModbusTCP with the address attributes renamed as in
		/// ToFdtConnectionRequest.
		/// </summary>
		public void AppendConnectionInfo(System.Xml.XmlWriter outputWriter, System.Xml.XmlReader ps3Information)
		{
			// The assert only checks in debug builds. In release builds a missing MBAddress leaves
			// every attribute null, and they are written empty.
			bool ok = ps3Information.ReadToFollowing("MBAddress");
			Debug.Assert(ok);

			string unitId = ps3Information.GetAttribute("unitid");
			string tcpAddress = ps3Information.GetAttribute("ipaddress");
			string tcpPort = ps3Information.GetAttribute("tcpport");
			Debug.Assert(tcpAddress != null);
			Debug.Assert(tcpAddress != "");

			outputWriter.WriteStartElement("BusInformation");
			outputWriter.WriteAttributeString(
				"busCategory",
				_NS_FDT_DATATYPES_SCHEMA,
				protocolId);

			outputWriter.WriteStartElement("UserDefinedBus");
			// Declares xmlns:mb on UserDefinedBus, so the ModbusTCP child is written with the mb
			// prefix.
			outputWriter.WriteAttributeString("xmlns", O_MBADRESS_PREFIX, null, O_MBADRESS_SCHEMA);

			outputWriter.WriteStartElement("ModbusTCP", O_MBADRESS_SCHEMA);
			outputWriter.WriteAttributeString("tcpAddress", tcpAddress);
			outputWriter.WriteAttributeString("tcpPort", tcpPort);
			outputWriter.WriteAttributeString("slaveAddress", unitId);
			outputWriter.WriteEndElement();

			outputWriter.WriteEndElement();

			outputWriter.WriteEndElement();
		}

		/// <summary>
		/// Connection information FDT->PS3
		/// </summary>
		/// <param name="fdtConnectionInfo"></param>
		/// <returns></returns>
		public string ToPs3ConnectionInfo(XmlReader fdtConnectionInfo)
		{
			// One Read is expected to land on BusInformation, so the reader must start just before
			// it. Both lookups match qualified names, so the input must literally use the fdt and
			// mb prefixes, as AppendConnectionInfo produces for mb.
			fdtConnectionInfo.Read();
			Debug.Assert(fdtConnectionInfo.Name == "BusInformation");
			string busCategory = fdtConnectionInfo.GetAttribute("fdt:busCategory");
			bool ok = fdtConnectionInfo.ReadToFollowing("mb:ModbusTCP");
			Debug.Assert(ok);

			StringBuilder builder = new StringBuilder();
			XmlWriter writer = Writing.CreateXmlWriter(true, builder);
			// StartBuffer gets no namespace and no prefix pairs. The attributes below go directly
			// onto the MBAddress root.
			Writing.StartBuffer(writer, "MBAddress", null, new KeyValuePair<string, string>[0]);
			// The bus category is written back as protocolId, and the three address attributes
			// reverse the renaming done in AppendConnectionInfo.
			writer.WriteAttributeString("protocolId", busCategory);
			Writing.CopyAnAttribute(fdtConnectionInfo, writer, "tcpAddress", "ipaddress");
			Writing.CopyAnAttribute(fdtConnectionInfo, writer, "tcpPort", "tcpport");
			Writing.CopyAnAttribute(fdtConnectionInfo, writer, "slaveAddress", "unitid");
			Writing.CloseBuffer(writer);

			return builder.ToString();
		}
		#endregion connection information
		#region Channels

		/// <summary>
		/// Check if the current protocol(s) contain at least one channel.
		/// </summary>
		/// <returns>True if at least one channel is available.</returns>
		public bool SupportsProcessChannel()
		{
			// Every call queries the internal service again. The result is false when the service
			// has never returned a non-empty buffer.
			bool result = false;
			ParseProcessChannel();
			if (processChannels != null)
			{
				result = processChannels.Count > 0;
			}
			return result;
		}

		/// <summary>
		/// Add the reference(s) to the artificial channel(s) to the given writer.
		/// </summary>
		/// <param name="writer">The writer.</param>
		public void AppendChannelReference(XmlWriter writer)
		{
			// After SupportsProcessChannel, this call reuses its result. Because parsed is reset
			// at the end, a second AppendChannelReference in a row fetches the channels again.
			if (!parsed)
			{
				ParseProcessChannel();
			}
			// we create a ChannelReference element for each channel in the PLC

			if (processChannels != null && processChannels.Count > 0)
			{
				foreach (string channelId in processChannels.Keys)
				{
					// Each channel becomes a ChannelReference whose idref is the channel id. It
					// carries a fixed bus category and channel mode. Dictionary enumeration order
					// is not promised to match insertion order.
					writer.WriteStartElement("ChannelReference", _NS_FDT_DATATYPES_SCHEMA);
					writer.WriteAttributeString("idref", channelId);
					writer.WriteStartElement("ChannelInformation", _NS_FDT_DATATYPES_SCHEMA);
					writer.WriteStartElement("BusCategories", _NS_FDT_DATATYPES_SCHEMA);
					writer.WriteStartElement("BusCategory", _NS_FDT_DATATYPES_SCHEMA);
					writer.WriteAttributeString("busCategory", "59629A41-285F-11DB-A98B-0800200C9A66");
					writer.WriteEndElement();
					writer.WriteEndElement();
					writer.WriteStartElement("ChannelModes", _NS_FDT_DATATYPES_SCHEMA);
					writer.WriteStartElement("ChannelMode", _NS_FDT_DATATYPES_SCHEMA);
					writer.WriteAttributeString("channelMode", "processValue");
					writer.WriteEndElement();
					writer.WriteEndElement();
					writer.WriteEndElement();
					writer.WriteEndElement();
				}
			}
			// The reset forces the next AppendChannelReference to reparse.
			parsed = false;
		}

		/// <summary>
		/// a method to parse process channel 
		/// </summary>
		private void ParseProcessChannel()
		{
			// The request to GetModbusTCPChannels is an empty string. This throws if
			// communicationManager was never set.
			string strResult = string.Empty;
			string strRequest = string.Empty;
			string globalBufferDataString = communicationManager.servicesProvider.ExecuteInternalService("GetModbusTCPChannels", strRequest);

			strResult = globalBufferDataString;
			// A null or empty result leaves both dictionaries as they were, yet parsed is still
			// set to true.
			if (!String.IsNullOrEmpty(strResult))
				processChannels = ParseChannelInfo(strResult);
			parsed = true;
		}

		/// <summary>
		/// a method to parse the global channel string
		/// </summary>
		/// <param name="channelBuffer"></param>
		/// <returns></returns>
		private Dictionary<string, string> ParseChannelInfo(string channelBuffer)
		{
			// ParseProcessChannel already filters empty input, so this guard matters only for
			// other callers.
			if (string.IsNullOrEmpty(channelBuffer))
				return null;

			Dictionary<string, string> channelInfo = null;
			// This is replaced before the try block, so a failure leaves it holding only the
			// channels parsed so far.
			basicProcessChannels = new Dictionary<string, string>();
			try
			{
				channelInfo = new Dictionary<string, string>();
				XmlDocument xmlDocument = new XmlDocument();
				// With no resolver, the document does not fetch external entities or DTDs named in
				// the buffer.
				xmlDocument.XmlResolver = null;
				xmlDocument.LoadXml(channelBuffer);
				// The path is relative to the document, so the root must be ModbusTCPChannels with
				// Channel children.
				XmlNodeList channelList = xmlDocument.SelectNodes("ModbusTCPChannels/Channel");
				foreach (XmlNode item in channelList)
				{

					// These attributes are required. A missing one makes the indexer return null,
					// and .Value throws NullReferenceException, which the catch below swallows.
					// For example, if the third channel lacks tag, only the first two channels end
					// up in both dictionaries.
					string id = item.Attributes["id"].Value;
					string tag = item.Attributes["tag"].Value;
					string quantity = item.Attributes["quantity"].Value;
					string address = item.Attributes["address"].Value;
					string signalType = item.Attributes["signalType"].Value;
					string modbusDataType = item.Attributes["modbusDataTypes"].Value;
					string dataType = item.Attributes["dataType"].Value;
					
					string protected_ByChannelAssignment = item.Attributes["protectedByChannelAssignment"].Value;
					string bitPosition = string.Empty;
					string bitOffset = string.Empty;
					string iecDataType = string.Empty;
					string descriptor = string.Empty;
					string writeAccess = string.Empty;
					string readAccess = string.Empty;
					string nodeId = string.Empty;
					// Optional attributes default to an empty string and are left out of the
					// output when empty. Attributes not listed in the switch are ignored.
					foreach (XmlAttribute attr in item.Attributes)
					{
						string name = attr.Name;
						switch (name)
						{
							case "nodeId": nodeId = attr.Value; break;
							case "bitPosition": bitPosition = attr.Value; break;
							case "bitOffset": bitOffset = attr.Value; break;
							case "iecDataType": iecDataType = attr.Value; break;
							case "descriptor": descriptor = attr.Value; break;
							case "readAccess": readAccess = attr.Value; break;
							case "writeAccess": writeAccess = attr.Value; break;
						}
					}

					StringBuilder strBldr = new StringBuilder("");
					XmlWriter xw = Writing.CreateXmlWriter(true, strBldr);
					// Each channel becomes its own FDT document, with the Modbus channel parameter
					// schema as default namespace.
					Writing.StartBuffer(xw, FDT_ROOT_ELT, "x-schema:FDTModbusChannelParameterSchema.xml",
							new KeyValuePair<string, string>[]
					{dataTypeSchemaNS}
				);
						xw.WriteStartElement("FDTChannelType");
							xw.WriteStartElement("VersionInformation", _NS_FDT_DATATYPES_SCHEMA);
							xw.WriteAttributeString("name", tag);
							xw.WriteEndElement();
						xw.WriteEndElement();

						xw.WriteStartElement("FDTChannel");

							// nodeId is always written, as an empty attribute when absent, unlike
							// the optional attributes below.
							xw.WriteAttributeString("nodeId", _NS_FDT_DATATYPES_SCHEMA, nodeId);
							xw.WriteAttributeString("tag", _NS_FDT_DATATYPES_SCHEMA, tag);
							xw.WriteAttributeString("id", _NS_FDT_DATATYPES_SCHEMA, id);
							xw.WriteAttributeString("protectedByChannelAssignment", protected_ByChannelAssignment);
							xw.WriteAttributeString("dataType", _NS_FDT_DATATYPES_SCHEMA, dataType);
							xw.WriteAttributeString("signalType", _NS_FDT_DATATYPES_SCHEMA, signalType);
							if (!string.IsNullOrEmpty(iecDataType))
								xw.WriteAttributeString("iecDataType", iecDataType);
							if (!string.IsNullOrEmpty(descriptor))
								xw.WriteAttributeString("descriptor", descriptor);
						// ModbusAccessData is a child of FDTChannel. The two end calls after it
						// close it and then FDTChannel.
						xw.WriteStartElement("ModbusAccessData");

							xw.WriteAttributeString("modbusDataTypes", modbusDataType);
							xw.WriteAttributeString("address", address);
							xw.WriteAttributeString("quantity", quantity);
							if (!string.IsNullOrEmpty(bitPosition))
								xw.WriteAttributeString("bitPosition", _NS_FDT_DATATYPES_SCHEMA, bitPosition);
							if (!string.IsNullOrEmpty(bitOffset))
								xw.WriteAttributeString("bitOffset", _NS_FDT_DATATYPES_SCHEMA, bitOffset);
							if (!string.IsNullOrEmpty(readAccess))
								xw.WriteAttributeString("readAccess", _NS_FDT_DATATYPES_SCHEMA, readAccess);
							if (!string.IsNullOrEmpty(writeAccess))
								xw.WriteAttributeString("writeAccess", _NS_FDT_DATATYPES_SCHEMA, writeAccess);
						xw.WriteEndElement();
						
						xw.WriteEndElement();

					Writing.CloseBuffer(xw);

					// Add throws ArgumentException on a duplicate id, which the catch swallows.
					// The first occurrence is kept, and parsing stops at the duplicate.
					channelInfo.Add(id, strBldr.ToString());
					//FOR BASIC CHANNEL CREATION(MODBUS TCP)

					StringBuilder basicStrBldr = new StringBuilder("");
					// The basic document keeps only nodeId, tag and id, under the basic channel
					// parameter schema namespace.
					XmlWriter basicXmlWriter = Writing.CreateXmlWriter(true, basicStrBldr);
					Writing.StartBuffer(basicXmlWriter, FDT_ROOT_ELT, "x-schema:FDTBasicChannelParameterSchema.xml",
									new KeyValuePair<string, string>[]
					{dataTypeSchemaNS}
				);
						basicXmlWriter.WriteStartElement("FDTChannelType");
							basicXmlWriter.WriteStartElement("VersionInformation", _NS_FDT_DATATYPES_SCHEMA);
							basicXmlWriter.WriteAttributeString("name", tag);
							basicXmlWriter.WriteEndElement();
						basicXmlWriter.WriteEndElement();

						basicXmlWriter.WriteStartElement("FDTBasicChannel");

							basicXmlWriter.WriteAttributeString("nodeId", _NS_FDT_DATATYPES_SCHEMA, nodeId);
							basicXmlWriter.WriteAttributeString("tag", _NS_FDT_DATATYPES_SCHEMA, tag);
							basicXmlWriter.WriteAttributeString("id", _NS_FDT_DATATYPES_SCHEMA, id);
						basicXmlWriter.WriteEndElement();

					Writing.CloseBuffer(basicXmlWriter);
					basicProcessChannels.Add(id, basicStrBldr.ToString());
				}
			}
			catch (Exception ex)
			{
				// Errors are only written to debug output. The caller receives whatever
				// channelInfo held when the exception occurred.
				Debug.WriteLine("Error in parsingthe Modbus TCP Channel xml Error=" + ex.Message);
			}
			return channelInfo;
		}

		/// <summary>
		/// This prefix pair is shared by every StartBuffer call that declares the fdt prefix.
		/// </summary>
		readonly KeyValuePair<string, string> dataTypeSchemaNS =
					new KeyValuePair<string, string>(_NS_FDT_PREFIX, _NS_FDT_DATATYPES_SCHEMA);

		readonly KeyValuePair<string, string> addressSchemaNS =
			new KeyValuePair<string, string>(O_MBADRESS_PREFIX, O_MBADRESS_SCHEMA);

		public string GetBasicChannelParameter(string channelId)
		{
			// Needs a prior parse, because the dictionary is created only in ParseChannelInfo. An
			// unknown id returns an empty string.
			if (basicProcessChannels.ContainsKey(channelId))
			{
				return basicProcessChannels[channelId];
			}
			return string.Empty;
		}

		public Dictionary<string, string> GetChannels()
		{
			// Returns the live dictionary, which may be null, and the next parse can replace it.
			return this.processChannels;
		}
		#endregion channels

		#region private consts

		/// <summary>
		/// The names of the modbus namespaces.
		/// </summary>
		private const string FDT_ROOT_ELT = "FDT";
		/// <summary>
		/// fdt is the prefix for the FDT data types namespace, used for shared attributes such as
		/// systemTag and busCategory.
		/// </summary>
		private const string _NS_FDT_PREFIX = "fdt";
		private const string _NS_FDT_DATATYPES_SCHEMA = "x-schema:FDTDataTypesSchema.xml";

		private const string O_MBDEVICE_SCHEMA = "x-schema:FDTModbusDeviceTypeIdentSchema.xml";

		private const string O_DEVICE_TYPE_IDENT_NS = "x-schema:DTMDeviceTypeIdentSchema.xml";

		private const string O_MBDEVICE_PREFIX = "mbdevice";

		private const string O_MBIDENT_SCHEMA = "x-schema:FDTModbusIdentSchema.xml";

		private const string O_MBADRESS_SCHEMA = "x-schema:FDTModbusAddressSchema.xml";

		private const string O_MBCOM_SCHEMA = "x-schema:FDTModbusCommunicationSchema.xml";

		private const string O_MBIDENT_PREFIX = "mbident";

		private const string O_MBADRESS_PREFIX = "mb";

		#endregion
		#region private fields
		private readonly FilesManager filesManager;
		/// <summary>
		/// A string that can identify a system per host.
		/// </summary>
		private readonly string systemTag;
		/// <summary>
		/// Set only by the four-argument constructor. The channel methods require it.
		/// </summary>
		private CommunicationManager communicationManager;


		/// <summary>
		/// The protocol descriptor.
		/// </summary>
		private ModbusTCPProtocol protocol;
		#endregion
	}
}
