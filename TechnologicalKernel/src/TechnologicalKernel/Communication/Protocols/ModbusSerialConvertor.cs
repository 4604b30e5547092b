/*
 * Translates Modbus serial communication messages in both directions between two XML forms. The
 * PS3 form uses MB-prefixed elements and identifies a link by connectionId. The FDT form wraps
 * most requests in an FDT root with namespace declarations and identifies a link by
 * communicationReference. Connection, disconnection, abort and address messages each have their
 * own method; transaction requests and responses go through two dispatch methods that pick a
 * converter by element name from a table filled by the constructor. Each conversion reads a
 * forward-only XmlReader, writes through an XmlWriter into a fresh StringBuilder and returns the
 * text, so where one step leaves the reader decides what the next step can find.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Schema;
using CommonTools;
using Tools.Xml;

namespace TechnologicalKernel.Communication.Protocols
{
    using TechnologicalKernel.Shared;

    /// <summary>
    /// Implements IProtocolConvertor for Modbus serial links; besides the interface members it also
    /// converts a PS3 device identification into an FDT device type identification.
    /// </summary>
    internal class ModbusSerialConvertor : IProtocolConvertor
    {

        /// <summary>
        /// Shape of every transaction converter: it receives the reader at or before the element to
        /// convert and returns the converted XML as a string.
        /// </summary>
        private delegate string TransactionConvertor( XmlReader argument );

        // Protocole associé au convertisseur
        private ModbusSerialProtocol protocol;

        // Convertisseurs d'opérations de transactions (requetes et réponses) PS vers FDT
        private Dictionary<string, TransactionConvertor> transactionConvertors;

        // Constantes
        private const string protocolId = "59629a40-285f-11db-a98b-0800200c9a66";
        /// <summary>
        /// Name of the root element that most PS3-to-FDT requests are wrapped in.
        /// </summary>
        private const string FDT_ROOT_ELT = "FDT";
        private const string _NS_FDT_PREFIX = "fdt";
        /// <summary>
        /// Namespace bound to the fdt prefix; the systemTag and busCategory attributes are written
        /// in it.
        /// </summary>
        private const string _NS_FDT_DATATYPES_SCHEMA =
            "x-schema:FDTDataTypesSchema.xml";

        /// <summary>
        /// Namespace of the device identification elements written by
        /// FromPS3DeviceIdentificationToFdt, bound there to the mbdevice prefix.
        /// </summary>
        private const string O_MBDEVICE_SCHEMA = "x-schema:FDTModbusDeviceTypeIdentSchema.xml";
        /// <summary>
        /// Default namespace of the device identification document.
        /// </summary>
        private const string O_DEVICE_TYPE_IDENT_NS = "x-schema:DTMDeviceTypeIdentSchema.xml";
        private const string O_MBDEVICE_PREFIX = "mbdevice";
        /// <summary>
        /// Namespace of the identification attributes and of the RegExpr elements, bound to the
        /// mbident prefix.
        /// </summary>
        private const string O_MBIDENT_SCHEMA = "x-schema:FDTModbusIdentSchema.xml";
        /// <summary>
        /// Namespace of the ModbusSerial address element, bound to the mb prefix.
        /// </summary>
        private const string O_MBADRESS_SCHEMA = "x-schema:FDTModbusAddressSchema.xml";
        /// <summary>
        /// Default namespace passed to StartBuffer for the FDT connection, disconnection, abort and
        /// transaction requests.
        /// </summary>
        private const string O_MBCOM_SCHEMA = "x-schema:FDTModbusCommunicationSchema.xml";
        private const string O_MBIDENT_PREFIX = "mbident";
        private const string O_MBADRESS_PREFIX = "mb";
        /// <summary>
        /// Les namespaces FDT à déclarer en plus du default namespace
        /// </summary>
        private readonly KeyValuePair<string, string> dataTypeSchemaNS =
            new KeyValuePair<string, string>(_NS_FDT_PREFIX, _NS_FDT_DATATYPES_SCHEMA);

        /// <summary>
        /// Declared next to dataTypeSchemaNS on every FDT communication request root, so that
        /// ModbusSerial can be written with the mb prefix.
        /// </summary>
        private readonly KeyValuePair<string, string> addressSchemaNS =
            new KeyValuePair<string, string>(O_MBADRESS_PREFIX, O_MBADRESS_SCHEMA);

        /// <summary>
        /// Gives the absolute data folder used to build schema paths and tells whether that folder
        /// is zipped.
        /// </summary>
        private readonly global::CommonTools.IO.FilesManager filesManager;

        /// <summary>
        /// Tag associé à la voie de communication respecte le format 
        /// suivant : EC_<ES>_V1-<template name>. Voir le document : 
        /// FDT_Interface_P014_Addressing Rules in Technological Links -V1.2.doc
        /// </summary>
        private readonly string systemTag;


        /// <summary>
        /// The three arguments are stored as given and none is checked for null, so a null
        /// filesManager only fails once a schema path is built.
        /// </summary>
        public ModbusSerialConvertor( ModbusSerialProtocol protocol, global::CommonTools.IO.FilesManager filesManager, string systemTag )
        {
            this.filesManager = filesManager;
            this.systemTag = systemTag;
            this.protocol = protocol;
            // Keys are PS3 request names, which carry the MB prefix, and FDT response names. Add
            // throws on a duplicate key, so each name may appear only once. Both directions share
            // this one table of 13 entries, because the dispatch methods look only at the element
            // name.
            transactionConvertors = new Dictionary<string, TransactionConvertor>();
            transactionConvertors.Add( "MBReadHoldingRegistersRequest", ToReadHoldingRegistersReq );
            transactionConvertors.Add( "ReadHoldingRegistersRsp", ToReadHoldingRegistersRes );
            transactionConvertors.Add( "MBWriteSingleRegisterRequest", ToWriteSingleRegisterReq );
            transactionConvertors.Add( "WriteSingleRegisterRsp", ToWriteSingleRegisterRes );
            transactionConvertors.Add( "MBWriteMultipleRegistersRequest", ToWriteMultipleRegistersReq );
            transactionConvertors.Add( "WriteMultipleRegistersRsp", ToWriteMultipleRegistersRes );
            transactionConvertors.Add( "MBReadDeviceIdentificationRequest", ToDeviceIdentificationReq );
            transactionConvertors.Add( "ReadDeviceIdentificationRsp", ToDeviceIdentificationRes );
            transactionConvertors.Add( "MBPrivateRequest", ToPrivateRequestReq );
            transactionConvertors.Add( "PrivateModbusRsp", ToPrivateRequestRes );
            transactionConvertors.Add( "MBDiagnosticsRequest", ToDiagnosticReq );
            transactionConvertors.Add( "DiagnosticsRsp", ToDiagnosticRes );
            // The FDT exception response is mapped like any other response, so a
            // ModbusExceptionRsp element reaches PS3 as an MBErrorResponse through
            // ToPs3TransactionResponse.
            transactionConvertors.Add( "ModbusExceptionRsp", ToModbusError );
        }

        /// <summary>
        /// Builds one FDT DeviceIdentification from a GetSupportedDevicesByModbusRet document. The
        /// input string is handed to CreateXmlReader together with the schema path below.
        /// </summary>
        public string FromPS3DeviceIdentificationToFdt( string fromPS3DeviceIdentificationToFdt )
        {
            // These two pairs are local because only the device identification document declares
            // the mbdevice and mbident prefixes.
            var mbDdeviceNS = new KeyValuePair<string, string>( O_MBDEVICE_PREFIX, O_MBDEVICE_SCHEMA );
            var mbIdentNS = new KeyValuePair<string, string>( O_MBIDENT_PREFIX, O_MBIDENT_SCHEMA );

            var buf = new StringBuilder();
            // The last argument points to the schema of the expected PS3 document inside the data
            // folder.
            var inputReader = CommonTools.CreateXmlReader( filesManager, fromPS3DeviceIdentificationToFdt, true, true, true,
                Path.Combine( filesManager.DataFolderAbsolutePath, "./data/Schemas/DtmFmk/Interface_DD_TL/DDTechnoInt/Services/Internal/App/GetSupportedDevicesByModbusRet.xsd" ) );
            var outputWriter = Writing.CreateXmlWriter( true, buf );

            // If the root element is absent, the method throws before anything is written and buf
            // stays empty.
            var found = inputReader.ReadToFollowing( "GetSupportedDevicesByModbusRet" );
            if( found )
            {
                // Declares the fdt, mbdevice and mbident prefixes on the FDT root so that the
                // elements and attributes below can use them.
                Writing.StartBuffer( outputWriter, FDT_ROOT_ELT, O_DEVICE_TYPE_IDENT_NS, dataTypeSchemaNS, mbDdeviceNS, mbIdentNS );
                outputWriter.WriteStartElement( "DeviceIdentifications", O_MBDEVICE_SCHEMA );
                outputWriter.WriteStartElement( "DeviceIdentification", O_MBDEVICE_SCHEMA );
                // The support level is always specificSupport, whatever the input holds.
                outputWriter.WriteAttributeString( "idDTMSupportLevel", O_MBIDENT_SCHEMA, "specificSupport" );
                // Protocol name and version are constants and come first; the three identifiers
                // after them are copied from the input.
                BuildBusProtocolNode( outputWriter );
                BuildProtocolVersion( outputWriter );
                // The reader is forward-only, so VendorName, ProductCode and MajorMinorRevision
                // must appear in this order. If one is missing or comes earlier, the reader ends
                // at end of file with an empty LocalName, and the matching Build method throws an
                // XmlException.
                inputReader.ReadToFollowing( "VendorName" );
                BuildManufacturer( outputWriter, inputReader );
                inputReader.ReadToFollowing( "ProductCode" );
                BuildProductCode( outputWriter, inputReader );
                inputReader.ReadToFollowing( "MajorMinorRevision" );
                BuildSoftwareRevision( outputWriter, inputReader );
                // These two end elements close DeviceIdentification and DeviceIdentifications
                // only; the FDT root opened by StartBuffer is handed to CloseBuffer below.
                outputWriter.WriteEndElement(); //DeviceIdentification
                outputWriter.WriteEndElement(); //DeviceIdentifications
            }
            else
                throw new XmlException( "Cannot find the 'GetSupportedDevicesByModbusRet' element." );

            // Reached only on the found branch, since the else branch throws.
            Writing.CloseBuffer( outputWriter );
            return buf.ToString();
        }

        /// <summary>
        /// Writes an empty element holding one attribute, e.g. IdBusProtocol with
        /// mbident:protocolName="protocol_Modbus". Each call leaves the writer at the depth it had
        /// before.
        /// </summary>
        private void WriteOneElementWithOneAttribute( XmlWriter outputWriter,
            string elementName, string elementNs,
            string attributeName, string attributNs, string attributeValue )
        {
            outputWriter.WriteStartElement( elementName, elementNs );
            outputWriter.WriteAttributeString( attributeName, attributNs, attributeValue );
            outputWriter.WriteEndElement();
        }

        private void BuildBusProtocolNode( XmlWriter outputWriter )
        {
            WriteOneElementWithOneAttribute( outputWriter,
                "IdBusProtocol", O_MBDEVICE_SCHEMA,
                "protocolName", O_MBIDENT_SCHEMA, "protocol_Modbus"
            );
        }

        private void BuildProtocolVersion( XmlWriter outputWriter )
        {
            WriteOneElementWithOneAttribute( outputWriter, "IdBusProtocolVersion", O_MBDEVICE_SCHEMA,
                "protocolVersion", O_MBIDENT_SCHEMA, "1.1a" );
        }

        /// <summary>
        /// Expects the reader on the VendorName start element. A Value child becomes IdManufacturer
        /// with a vendorName attribute, e.g. &lt;Value&gt;X&lt;/Value&gt; gives vendorName="X". A
        /// RegExpr child becomes IdManufacturer wrapping a copied RegExpr. Any other child writes
        /// nothing, so IdManufacturer is then missing from the output.
        /// </summary>
        private void BuildManufacturer( XmlWriter outputWriter, XmlReader inputReader )
        {
            if( inputReader.LocalName != "VendorName" )
                throw new XmlException( "The inputReader parameter must be positionned on the 'VendorName' element." );

            // Read moves onto the first node after the VendorName start tag; the tests below
            // succeed only if that node is the Value or RegExpr element itself.
            inputReader.Read();
            if( inputReader.Name == "Value" )
            {
                // Reads the text and moves the reader past the Value end tag, ready for the next
                // ReadToFollowing in the caller.
                var vendor = inputReader.ReadElementContentAsString();
                WriteOneElementWithOneAttribute( outputWriter, "IdManufacturer", O_MBDEVICE_SCHEMA, "vendorName", O_MBIDENT_SCHEMA, vendor );
            }
            else if( inputReader.Name == "RegExpr" )
            {
                outputWriter.WriteStartElement( "IdManufacturer", O_MBDEVICE_SCHEMA );
                CopyMBRegExpr( inputReader, outputWriter );
                outputWriter.WriteEndElement();
            }
        }

        /// <summary>
        /// Same pattern as BuildManufacturer for ProductCode: a Value child gives IdTypeID with a
        /// productCode attribute, a RegExpr child gives IdTypeID around a copied RegExpr, and
        /// anything else writes nothing.
        /// </summary>
        private void BuildProductCode( XmlWriter outputWriter, XmlReader inputReader )
        {
            if( inputReader.LocalName != "ProductCode" )
                throw new XmlException( "The inputReader parameter must be positionned on the 'ProductCode' element." );

            inputReader.Read();
            if( inputReader.LocalName == "Value" )
            {
                var productCode = inputReader.ReadElementContentAsString();
                WriteOneElementWithOneAttribute( outputWriter, "IdTypeID", O_MBDEVICE_SCHEMA, "productCode", O_MBIDENT_SCHEMA, productCode );
            }
            else if( inputReader.LocalName == "RegExpr" )
            {
                outputWriter.WriteStartElement( "IdTypeID", O_MBDEVICE_SCHEMA );
                CopyMBRegExpr( inputReader, outputWriter );
                outputWriter.WriteEndElement();
            }
        }

        /// <summary>
        /// Same pattern for MajorMinorRevision: a Value child gives IdSoftwareRevision with a
        /// majorMinorRevision attribute, and a RegExpr child gives IdSoftwareRevision around a
        /// copied RegExpr.
        /// </summary>
        private void BuildSoftwareRevision( XmlWriter outputWriter, XmlReader inputReader )
        {
            if( inputReader.LocalName != "MajorMinorRevision" )
                throw new XmlException( "The inputReader parameter must be positionned on the 'MajorMinorRevision' element." );

            inputReader.Read();
            if( inputReader.LocalName == "Value" )
            {
                var majorMinor = inputReader.ReadElementContentAsString();
                WriteOneElementWithOneAttribute( outputWriter, "IdSoftwareRevision",
                    O_MBDEVICE_SCHEMA, "majorMinorRevision", O_MBIDENT_SCHEMA, majorMinor );
            }
            else if( inputReader.LocalName == "RegExpr" )
            {
                outputWriter.WriteStartElement( "IdSoftwareRevision", O_MBDEVICE_SCHEMA );
                CopyMBRegExpr( inputReader, outputWriter );
                outputWriter.WriteEndElement();
            }
        }

        /// <summary>
        /// Rewrites a PS3 RegExpr element as an empty RegExpr in the mbident namespace and carries
        /// over its match and nomatch attributes when present. Child nodes of the source are not
        /// copied, and the reader is not moved past the element.
        /// </summary>
        private void CopyMBRegExpr( XmlReader source, XmlWriter destination )
        {
            if( source.Name != "RegExpr" )
                throw new XmlException( "Source must be positionned on the 'RegExpr' element." );

            destination.WriteStartElement( "RegExpr", O_MBIDENT_SCHEMA );
            Writing.CopyAnAttributeIfExists( source, destination, "match", "match" );
            Writing.CopyAnAttributeIfExists( source, destination, "nomatch", "nomatch" );
            destination.WriteEndElement();

        }


        #region Implémentation de IProtocolConvertor

        /// <summary>
        /// Returns the constant identifier that AppendConnectionInfo also writes as the busCategory
        /// of a connection.
        /// </summary>
        public string GetManagedProtocolId()
        {
            return protocolId;
        }

        /// <summary>
        /// Turns a PS3 MBConnectRequest into an FDT ConnectRequest whose ModbusSerial child carries
        /// the requested slave address, e.g. address="5" becomes slaveAddress="5".
        /// </summary>
        public string ToFdtConnectionRequest( XmlReader ps3ComRequest )
        {
            string schemaName = Path.Combine( filesManager.DataFolderAbsolutePath, 
                "./data/Schemas/DtmFmk/Interface_DD_TL/DDTechnoInt/Services/External/Comm/59629a40-285f-11db-a98b-0800200c9a66/MBConnectRequest.xsd" );
            // The schema is registered on the reader settings only when the data folder is a plain
            // folder and the reader exposes settings; otherwise the request is read without it.
            if( !filesManager.DataFolderZipped )
            {
                if( ps3ComRequest.Settings != null )
                    ps3ComRequest.Settings.Schemas.Add( null, schemaName );
            }
            
            // The reader may already be on the request element or before it. ReadToFollowing is
            // skipped in the first case because it would search past the current element.
            if ( ps3ComRequest.Name != "MBConnectRequest" ) ps3ComRequest.ReadToFollowing("MBConnectRequest");
            // GetAttribute returns null when the attribute is absent or when the element was not
            // found.
            string address = ps3ComRequest.GetAttribute( "address" );

            StringBuilder buffer = new StringBuilder();
            XmlWriter outputWriter = Writing.CreateXmlWriter( true, buffer );

            // Declares the fdt and mb prefixes on the FDT root, with the communication schema as
            // default namespace for ConnectRequest below.
            Writing.StartBuffer( outputWriter, FDT_ROOT_ELT, O_MBCOM_SCHEMA, dataTypeSchemaNS, addressSchemaNS );
            outputWriter.WriteStartElement( "ConnectRequest" );
            // systemTag is qualified with the FDT datatypes namespace, the one declared with the
            // fdt prefix on the root.
            outputWriter.WriteAttributeString( "systemTag", _NS_FDT_DATATYPES_SCHEMA, systemTag );
            outputWriter.WriteStartElement( "ModbusSerial", O_MBADRESS_SCHEMA );
            // Written without a namespace on the ModbusSerial element.
            outputWriter.WriteAttributeString( "slaveAddress", address );
            outputWriter.WriteEndElement();
            outputWriter.WriteEndElement();
            // Called after both inner end elements are written, before the builder is read.
            Writing.CloseBuffer( outputWriter );

            return buffer.ToString();
        }

        /// <summary>
        /// Maps an FDT ConnectResponse to a bare MBConnectResponse and renames
        /// communicationReference to connectionId.
        /// </summary>
        public string ToPs3ConnectionResponse( XmlReader fdtComResponse )
        {
            bool found = fdtComResponse.ReadToFollowing( "ConnectResponse" );
            // An input without ConnectResponse yields an empty string rather than an exception.
            if( !found ) return "";

            string id = fdtComResponse.GetAttribute( "communicationReference" );


            StringBuilder buffer = new StringBuilder();
            XmlWriter outputWriter = Writing.CreateXmlWriter( true, buffer );
            // The PS3 side gets no FDT root and no namespaces: the response is a single element in
            // no namespace.
            outputWriter.WriteStartElement( "MBConnectResponse" );
            outputWriter.WriteAttributeString( "connectionId", id );
            outputWriter.WriteEndElement();
            // Flush and Close push the element into buffer before it is read.
            outputWriter.Flush();
            outputWriter.Close();
            return buffer.ToString();
        }

        /// <summary>
        /// Dispatches a PS3 transaction request to its converter by the name of the first start
        /// element.
        /// </summary>
        public string ToFdtTransactionRequest( XmlReader ps3ComRequest )
        {
            bool read = true;
            // IsStartElement moves past whitespace, comments and declarations, and Read steps over
            // other nodes. The single & evaluates both sides on each test. The loop stops on a
            // start element or when Read returns false at end of input.
            while ( !ps3ComRequest.IsStartElement() & read ) { read = ps3ComRequest.Read(); }
            // Debug.Assert only acts in debug builds; in a release build an input with no element
            // carries on with an empty name.
            System.Diagnostics.Debug.Assert( read );

            TransactionConvertor convert;
            string requestName = ps3ComRequest.Name;
            System.Diagnostics.Debug.Assert( transactionConvertors.ContainsKey( requestName ) );
            // The indexer throws KeyNotFoundException for any name outside the 13 registered ones,
            // whatever the assertion above does.
            convert = transactionConvertors[requestName];
            return convert.Invoke( ps3ComRequest );
        }

        /// <summary>
        /// Same dispatch for FDT responses, but only after stepping into the wrapper element.
        /// </summary>
        public string ToPs3TransactionResponse( XmlReader fdtComRequest )
        {
            bool read = true;
            // ReadStartElement requires a start element after moving to content and consumes it,
            // so the outer element of the FDT response is skipped and the search starts among its
            // children. If no start element comes first, it throws an XmlException.
            fdtComRequest.ReadStartElement();
            while ( !fdtComRequest.IsStartElement() & read ) { read = fdtComRequest.Read(); }
            System.Diagnostics.Debug.Assert( read );

            TransactionConvertor convert;
            string responseName = fdtComRequest.Name;
            System.Diagnostics.Debug.Assert( transactionConvertors.ContainsKey( responseName ) );
            // The converter receives the reader already on the response element, e.g.
            // ReadHoldingRegistersRsp, so its own Name test skips the ReadToFollowing.
            convert = transactionConvertors[responseName];
            return convert.Invoke( fdtComRequest );
        }

        /// <summary>
        /// Convertit l'donnée PS représentant de l'adresse du noeud cible du réseau
        /// en l'information associée à l'élément BusInformation du schéma ConnectRequest utilisé
        /// par la méthode IDtm.Connect
        /// </summary>
        /// <param name="outputWriter">Un xmlWriter déjà positionné sur l'élément BusInformation</param>
        /// <param name="ps3Information">Un xmlReader positionné l'élément Identifier du schéma ps3Information</param>
        public void AppendConnectionInfo( XmlWriter outputWriter, XmlReader ps3Information )
        {
            // Searches forward from the reader position for the PS3 MBAddress element and takes
            // its address attribute; the assertions only check in debug builds.
            bool read = ps3Information.ReadToFollowing("MBAddress");
            System.Diagnostics.Debug.Assert(read);
            string address = ps3Information.GetAttribute( "address" );
            System.Diagnostics.Debug.Assert( address != null && address!="");
            outputWriter.WriteStartElement("BusInformation");
            // The fixed protocol identifier tags the bus category and is qualified with the FDT
            // datatypes namespace.
            outputWriter.WriteAttributeString("busCategory",_NS_FDT_DATATYPES_SCHEMA,protocolId);
            outputWriter.WriteStartElement("SlaveAddress");
            // The same slave address is written twice: once in SlaveAddress and once inside
            // UserDefinedBus. ToPs3ConnectionInfo reads it back from the second one.
            outputWriter.WriteAttributeString("slaveAddress",address);
            outputWriter.WriteEndElement();
            outputWriter.WriteStartElement("UserDefinedBus");
            // Declares the mb prefix on UserDefinedBus, so the element below is written as
            // mb:ModbusSerial, the qualified name that ToPs3ConnectionInfo searches for.
            outputWriter.WriteAttributeString("xmlns", O_MBADRESS_PREFIX, null, O_MBADRESS_SCHEMA);
            outputWriter.WriteStartElement("ModbusSerial",O_MBADRESS_SCHEMA);
            outputWriter.WriteAttributeString("slaveAddress", address );
            outputWriter.WriteEndElement();
            outputWriter.WriteEndElement();
            // Closes BusInformation, which leaves the caller's writer at the depth it had before
            // the call.
            outputWriter.WriteEndElement();
        }

        /// <summary>
        /// Le protocole Modbus ne supporte pas les voies de processus.
        /// Il n'y a donc pas d'élément à ajouter au build d'une interface PS3 qui repère le process channel.
        /// </summary>
        public bool SupportsProcessChannel()
        {
            // Because this returns false, the PS3 interface build adds no channel reference, which
            // matches the empty AppendChannelReference below.
            return false;
        }

        /// <summary>
        /// Le protocole Modbus ne supporte pas les voies de processus.
        /// Il n'y a donc pas d'élément à  ajouter au build d'une interface PS3 qui reference le process channel.
        /// </summary>
        public void AppendChannelReference( XmlWriter writer )
        {
        }

        /// <summary>
        /// Le device lié à la voie ne supporte pas les canaux de process, il n'y a
        /// donc pas de channel a retourner.
        /// </summary>
        public Dictionary<string, string> GetChannels()
        {
            // A new empty dictionary on each call, so a caller may change it without affecting
            // later calls.
            return new Dictionary<string, string>();
        }

        /// <summary>
        /// Le device lié à la voie ne supporte pas les canaux de process, il n'y a
        /// donc pas de channel a retourner.
        /// </summary>
        public string GetBasicChannelParameter( string channelId )
        {
            // Returns an empty string rather than null, for any channelId.
            return string.Empty;
        }

        #region Conversions des informations de connexion et décnnexion

        /// <summary>
        /// Inverse of AppendConnectionInfo: turns the FDT BusInformation back into a PS3 MBAddress
        /// that carries the bus category and the slave address.
        /// </summary>
        public string ToPs3ConnectionInfo( XmlReader fdtConnectionInfo )
        {
            // Moves one node forward so that the reader sits on BusInformation, as the assertion
            // expects.
            fdtConnectionInfo.Read(); //Pour passer en dehors de l'attribut
            System.Diagnostics.Debug.Assert( fdtConnectionInfo.Name == "BusInformation" );
            // The local protocolId hides the constant field, so the value written below is the one
            // found in the input. The lookup uses the qualified name, so the input must use the
            // fdt prefix, as AppendConnectionInfo writes it.
            string protocolId = fdtConnectionInfo.GetAttribute( "fdt:busCategory" );
            // Also matched by qualified name, so the element must appear as mb:ModbusSerial. The
            // reader then sits on it for the attribute copy below.
            bool found = fdtConnectionInfo.ReadToFollowing( "mb:ModbusSerial" );
            System.Diagnostics.Debug.Assert( found );

            StringBuilder outputBuffer = new StringBuilder();
            XmlWriter outputWriter = Writing.CreateXmlWriter( true, outputBuffer );

            // MBAddress is itself the root and gets no namespace.
            Writing.StartBuffer( outputWriter, "MBAddress", null );

            outputWriter.WriteAttributeString( "protocolId", protocolId );
            // Renames slaveAddress to address, e.g. slaveAddress="12" becomes address="12".
            Tools.Xml.Writing.CopyAnAttribute( fdtConnectionInfo, outputWriter, "slaveAddress", "address" );

            Writing.CloseBuffer( outputWriter );
            return outputBuffer.ToString();
        }

        /// <summary>
        /// Turns a PS3 MBDisconnectRequest into an FDT DisconnectRequest and carries connectionId
        /// over as communicationReference.
        /// </summary>
        public string ToFdtDisconnectionRequest( XmlReader ps3DisconnectRequest )
        {
            string schemaName = Path.Combine( filesManager.DataFolderAbsolutePath, "./data/Schemas/DtmFmk/Interface_DD_TL/DDTechnoInt/Services/External/Comm/59629a40-285f-11db-a98b-0800200c9a66/MBDisconnectRequest.xsd" );
            // As in ToFdtConnectionRequest, the schema is added only for an unzipped data folder
            // and a reader with settings.
            if( !filesManager.DataFolderZipped )
            {
                if( ps3DisconnectRequest.Settings != null )
                    ps3DisconnectRequest.Settings.Schemas.Add( null, schemaName );
            }
           
            if ( ps3DisconnectRequest.Name != "MBDisconnectRequest" )
                ps3DisconnectRequest.ReadToFollowing("MBDisconnectRequest");
            // Null when the attribute or the element is missing.
            string id = ps3DisconnectRequest.GetAttribute("connectionId");

            StringBuilder buffer = new StringBuilder();
            XmlWriter outputWriter = Writing.CreateXmlWriter( true, buffer );

            Writing.StartBuffer( outputWriter, FDT_ROOT_ELT, O_MBCOM_SCHEMA, dataTypeSchemaNS, addressSchemaNS );
            outputWriter.WriteStartElement( "DisconnectRequest" );
            outputWriter.WriteAttributeString( "communicationReference", id );
            outputWriter.WriteEndElement();
            Writing.CloseBuffer( outputWriter );

            return buffer.ToString();
        }

        /// <summary>
        /// Maps an FDT DisconnectResponse to a bare MBDisconnectResponse and renames
        /// communicationReference to connectionId. Unlike ToPs3ConnectionResponse, it does not
        /// return early when the element is missing.
        /// </summary>
        public string ToPs3DisconnectionResponse( XmlReader fdtComResponse )
        {
            if ( fdtComResponse.Name != "DisconnectResponse" )
                fdtComResponse.ReadToFollowing( "DisconnectResponse" );
            string id = fdtComResponse.GetAttribute( "communicationReference" );

            StringBuilder buffer = new StringBuilder();
            XmlWriter outputWriter = Writing.CreateXmlWriter( true, buffer );
            outputWriter.WriteStartElement( "MBDisconnectResponse" );
            outputWriter.WriteAttributeString( "connectionId", id );
            outputWriter.WriteEndElement();
            outputWriter.Flush();
            outputWriter.Close();
            return buffer.ToString();
        }

        /// <summary>
        /// Builds an Abort root in the FDT communication namespace whose only content is a
        /// communicationReference taken from the request's connectionId.
        /// </summary>
        public string ToAbortRequest( XmlReader ps3Request )
        {
            if( ps3Request.Name != "MBAbortRequest" )
                ps3Request.ReadToFollowing( "MBAbortRequest" );

            StringBuilder buffer = new StringBuilder();
            XmlWriter outputWriter = Writing.CreateXmlWriter( true, buffer );
            Writing.StartBuffer( outputWriter, "Abort", O_MBCOM_SCHEMA );
            // The attribute goes straight onto the Abort root opened by StartBuffer, with no inner
            // element.
            Writing.CopyAnAttribute( ps3Request, outputWriter, "connectionId", "communicationReference" );
            outputWriter.Flush();
            // Close is used here instead of CloseBuffer; closing an XmlWriter also ends the open
            // Abort element before buffer is read.
            outputWriter.Close();
            return buffer.ToString();
        }
        #endregion

        #region Transaction
        /// <summary>
        /// Converts MBReadHoldingRegistersRequest to ReadHoldingRegistersReq. Only connectionId is
        /// renamed, to communicationReference; e.g. startAddress="100" and quantity="2" are written
        /// unchanged.
        /// </summary>
        private string ToReadHoldingRegistersReq( XmlReader ps3Request )
        {
            if ( ps3Request.Name != "MBReadHoldingRegistersRequest" )
                ps3Request.ReadToFollowing( "MBReadHoldingRegistersRequest" );

            StringBuilder buffer = new StringBuilder();
            XmlWriter outputWriter = Writing.CreateXmlWriter( true, buffer );

            // The attributes are read before any output is written, while the reader is still on
            // the request element.
            string startAddress = ps3Request.GetAttribute( "startAddress" ); //fdt:unsignedShort
            string quantity = ps3Request.GetAttribute( "quantity" );
            string id = ps3Request.GetAttribute( "connectionId" );

            // Same FDT root with the fdt and mb prefixes as the other FDT transaction requests.
            Writing.StartBuffer( outputWriter, FDT_ROOT_ELT, O_MBCOM_SCHEMA, dataTypeSchemaNS, addressSchemaNS );
            outputWriter.WriteStartElement( "ReadHoldingRegistersReq" );
            outputWriter.WriteAttributeString( "communicationReference", id );
            outputWriter.WriteAttributeString( "startAddress", startAddress );
            outputWriter.WriteAttributeString( "quantity", quantity );
            outputWriter.WriteEndElement();

            Writing.CloseBuffer( outputWriter );

            return buffer.ToString();
        }



        /// <summary>
        /// Converts ReadHoldingRegistersRsp to MBReadHoldingRegistersResponse, renaming
        /// communicationReference to connectionId and registerValues to value.
        /// </summary>
        private string ToReadHoldingRegistersRes( XmlReader fdtResponse )
        {
            // fdtResponse est postionné sur l'élément ReadHoldingRegistersRsp
            if ( fdtResponse.Name != "ReadHoldingRegistersRsp" )
                fdtResponse.ReadToFollowing( "ReadHoldingRegistersRsp" );

            StringBuilder buffer = new StringBuilder();
            XmlWriter outputWriter = Writing.CreateXmlWriter( true, buffer );

            outputWriter.WriteStartElement( "MBReadHoldingRegistersResponse" );
            Writing.CopyAnAttribute( fdtResponse, outputWriter, "communicationReference", "connectionId" );
            Writing.CopyAnAttribute( fdtResponse, outputWriter, "registerValues", "value" );
            outputWriter.WriteEndElement();

            outputWriter.Flush();
            outputWriter.Close();

            return buffer.ToString();
        }

        /// <summary>
        /// Converts MBWriteSingleRegisterRequest to WriteSingleRegisterReq; the register address
        /// becomes outputAddress and the value becomes singleRegister.
        /// </summary>
        private string ToWriteSingleRegisterReq( XmlReader ps3request )
        {
            if ( ps3request.Name != "MBWriteSingleRegisterRequest" )
                ps3request.ReadToFollowing( "MBWriteSingleRegisterRequest" );

            StringBuilder buffer = new StringBuilder();
            XmlWriter outputWriter = Writing.CreateXmlWriter( true, buffer );

            Writing.StartBuffer( outputWriter, FDT_ROOT_ELT, O_MBCOM_SCHEMA, dataTypeSchemaNS, addressSchemaNS );

            outputWriter.WriteStartElement( "WriteSingleRegisterReq" );

            // This request takes the link identifier from communicationId, not from connectionId.
            Writing.CopyAnAttribute( ps3request, outputWriter, "communicationId", "communicationReference" );

            Writing.CopyAnAttribute( ps3request, outputWriter, "address", "outputAddress" );

            Writing.CopyAnAttribute( ps3request, outputWriter, "value", "singleRegister" );

            outputWriter.WriteEndElement();

            Writing.CloseBuffer( outputWriter );

            return buffer.ToString();
        }

        /// <summary>
        /// Converts WriteSingleRegisterRsp to MBWriteSingleRegisterResponse. Only the link
        /// identifier is carried back, under the name communicationId.
        /// </summary>
        private string ToWriteSingleRegisterRes( XmlReader fdtResult )
        {
            if ( fdtResult.Name != "WriteSingleRegisterRsp" )
                fdtResult.ReadToFollowing( "WriteSingleRegisterRsp" );

            StringBuilder buffer = new StringBuilder();
            XmlWriter outputWriter = Writing.CreateXmlWriter( true, buffer );

            outputWriter.WriteStartElement( "MBWriteSingleRegisterResponse" );

            Writing.CopyAnAttribute( fdtResult, outputWriter, "communicationReference", "communicationId" );

            outputWriter.WriteEndElement();
            outputWriter.Flush();
            outputWriter.Close();

            return buffer.ToString();
        }

        /// <summary>
        /// Converts MBWriteMultipleRegistersRequest to WriteMultipleRegistersReq; startAddress
        /// becomes outputAddress and value becomes registerValues, the reverse of the renaming in
        /// ToReadHoldingRegistersRes.
        /// </summary>
        private string ToWriteMultipleRegistersReq( XmlReader ps3request )
        {
            if ( ps3request.Name != "MBWriteMultipleRegistersRequest" )
                ps3request.ReadToFollowing( "MBWriteMultipleRegistersRequest" );

            StringBuilder buffer = new StringBuilder();
            XmlWriter outputWriter = Writing.CreateXmlWriter( true, buffer );

            Writing.StartBuffer( outputWriter, FDT_ROOT_ELT, O_MBCOM_SCHEMA, dataTypeSchemaNS, addressSchemaNS );
            outputWriter.WriteStartElement( "WriteMultipleRegistersReq" );

            Writing.CopyAnAttribute( ps3request, outputWriter, "communicationId", "communicationReference" );

            Writing.CopyAnAttribute( ps3request, outputWriter, "startAddress", "outputAddress" );

            Writing.CopyAnAttribute( ps3request, outputWriter, "value", "registerValues" );

            outputWriter.WriteEndElement();
            Writing.CloseBuffer( outputWriter );

            return buffer.ToString();
        }

        /// <summary>
        /// Converts WriteMultipleRegistersRsp to MBWriteMultipleRegistersResponse and returns just
        /// the link identifier, as communicationId.
        /// </summary>
        private string ToWriteMultipleRegistersRes( XmlReader fdtResult )
        {
            if ( fdtResult.Name != "WriteMultipleRegistersRsp" )
                fdtResult.ReadToFollowing( "WriteMultipleRegistersRsp" );

            StringBuilder buffer = new StringBuilder();
            XmlWriter outputWriter = Writing.CreateXmlWriter( true, buffer );

            outputWriter.WriteStartElement( "MBWriteMultipleRegistersResponse" );

            Writing.CopyAnAttribute( fdtResult, outputWriter, "communicationReference", "communicationId" );

            outputWriter.WriteEndElement();
            outputWriter.Flush();
            outputWriter.Close();

            return buffer.ToString();
        }

        /// <summary>
        /// Converts MBReadDeviceIdentificationRequest to ReadDeviceIdentificationReq;
        /// readDeviceCode becomes readDeviceIdCode and objectId keeps its name.
        /// </summary>
        private string ToDeviceIdentificationReq( XmlReader ps3Request )
        {
            if( ps3Request.Name != "MBReadDeviceIdentificationRequest" )
                ps3Request.ReadToFollowing( "MBReadDeviceIdentificationRequest" );

            StringBuilder buffer = new StringBuilder();
            XmlWriter outputWriter = Writing.CreateXmlWriter( true, buffer );
            Writing.StartBuffer( outputWriter, FDT_ROOT_ELT, O_MBCOM_SCHEMA, dataTypeSchemaNS, addressSchemaNS );
            outputWriter.WriteStartElement( "ReadDeviceIdentificationReq" );

            Writing.CopyAnAttribute( ps3Request, outputWriter, "connectionId", "communicationReference" );
            Writing.CopyAnAttribute( ps3Request, outputWriter, "readDeviceCode", "readDeviceIdCode" );
            Writing.CopyAnAttribute( ps3Request, outputWriter, "objectId", "objectId" );

            outputWriter.WriteEndElement();
            Writing.CloseBuffer( outputWriter );
            return buffer.ToString();
        }

        /// <summary>
        /// Converts ReadDeviceIdentificationRsp to MBReadDeviceIdentificationResponse. The header
        /// attributes are copied first, then each identification object is appended as a child
        /// element.
        /// </summary>
        private string ToDeviceIdentificationRes( XmlReader fdtResponse )
        {
            if( fdtResponse.Name != "ReadDeviceIdentificationRsp" )
                fdtResponse.ReadToFollowing( "ReadDeviceIdentificationRsp" );

            StringBuilder buffer = new StringBuilder();
            XmlWriter outputWriter = Writing.CreateXmlWriter( true, buffer );
            outputWriter.WriteStartElement( "MBReadDeviceIdentificationResponse" );

            // The six header attributes are copied while the reader is still on the response
            // element, before the loop below moves it.
            Writing.CopyAnAttribute( fdtResponse, outputWriter, "communicationReference", "connectionId" );
            Writing.CopyAnAttribute( fdtResponse, outputWriter, "readDeviceIdCode", "readDeviceIdCode" );
            Writing.CopyAnAttribute( fdtResponse, outputWriter, "conformityLevel", "conformityLevel" );
            Writing.CopyAnAttribute( fdtResponse, outputWriter, "moreFollows", "moreFollows" );
            Writing.CopyAnAttribute( fdtResponse, outputWriter, "nextObjectId", "nextObjectId" );
            Writing.CopyAnAttribute( fdtResponse, outputWriter, "numberOfObjects", "numberOfObjects" );

            // The loop reads until end of input rather than until the response end tag, so every
            // IdentificationObject start element met afterwards becomes a child. For example, two
            // objects with objectId 0 and 1 give two IdentificationObject children in that order.
            while( fdtResponse.Read() )
            {
                // The IsStartElement test leaves out end tags named IdentificationObject, so each
                // object is copied once.
                if( fdtResponse.Name == "IdentificationObject" && fdtResponse.IsStartElement() )
                {
                    outputWriter.WriteStartElement( "IdentificationObject" );
                    Writing.CopyAnAttribute( fdtResponse, outputWriter, "objectId", "objectId" );
                    Writing.CopyAnAttribute( fdtResponse, outputWriter, "objectValue", "objectValue" );
                    outputWriter.WriteEndElement();
                }
            }

            // Closes MBReadDeviceIdentificationResponse after all objects.
            outputWriter.WriteEndElement();
            outputWriter.Flush();
            outputWriter.Close();

            return buffer.ToString();
        }

        /// <summary>
        /// Converts MBPrivateRequest to PrivateModbusReq; privateRequest passes through unchanged
        /// beside the renamed link identifier.
        /// </summary>
        private string ToPrivateRequestReq( XmlReader ps3Request )
        {
            if( ps3Request.Name != "MBPrivateRequest" )
                ps3Request.ReadToFollowing( "MBPrivateRequest" );

            StringBuilder buffer = new StringBuilder();
            XmlWriter outputWriter = Writing.CreateXmlWriter( true, buffer );
            Writing.StartBuffer( outputWriter, FDT_ROOT_ELT, O_MBCOM_SCHEMA, dataTypeSchemaNS, addressSchemaNS );
            outputWriter.WriteStartElement( "PrivateModbusReq" );

            Writing.CopyAnAttribute( ps3Request, outputWriter, "connectionId", "communicationReference" );
            Writing.CopyAnAttribute( ps3Request, outputWriter, "privateRequest", "privateRequest" );
            outputWriter.WriteEndElement();

            Writing.CloseBuffer( outputWriter );
            return buffer.ToString();
        }

        /// <summary>
        /// Converts PrivateModbusRsp to MBPrivateResponse; privateResponse passes through
        /// unchanged.
        /// </summary>
        private string ToPrivateRequestRes( XmlReader fdtResponse )
        {
            if( fdtResponse.Name != "PrivateModbusRsp" )
                fdtResponse.ReadToFollowing( "PrivateModbusRsp" );

            StringBuilder buffer = new StringBuilder();
            XmlWriter outputWriter = Writing.CreateXmlWriter( true, buffer );
            outputWriter.WriteStartElement( "MBPrivateResponse" );

            Writing.CopyAnAttribute( fdtResponse, outputWriter, "communicationReference", "connectionId" );
            Writing.CopyAnAttribute( fdtResponse, outputWriter, "privateResponse", "privateResponse" );

            outputWriter.WriteEndElement();
            outputWriter.Flush();
            outputWriter.Close();

            return buffer.ToString();
        }

        /// <summary>
        /// Converts MBDiagnosticsRequest to DiagnosticsReq; subFunction becomes diagnosticsSubFct
        /// and data becomes diagnosticsData.
        /// </summary>
        private string ToDiagnosticReq( XmlReader ps3Request )
        {
            if( ps3Request.Name != "MBDiagnosticsRequest" )
                ps3Request.ReadToFollowing( "MBDiagnosticsRequest" );

            StringBuilder buffer = new StringBuilder();
            XmlWriter outputWriter = Writing.CreateXmlWriter( true, buffer );
            Writing.StartBuffer( outputWriter, FDT_ROOT_ELT, O_MBCOM_SCHEMA, dataTypeSchemaNS, addressSchemaNS );
            outputWriter.WriteStartElement( "DiagnosticsReq" );

            Writing.CopyAnAttribute( ps3Request, outputWriter, "communicationId", "communicationReference" );
            Writing.CopyAnAttribute( ps3Request, outputWriter, "subFunction", "diagnosticsSubFct" );
            Writing.CopyAnAttribute( ps3Request, outputWriter, "data", "diagnosticsData" );

            outputWriter.WriteEndElement();
            Writing.CloseBuffer( outputWriter );
            return buffer.ToString();
        }

        /// <summary>
        /// Converts DiagnosticsRsp to MBDiagnosticsResponse, applying the reverse of the renaming
        /// in ToDiagnosticReq.
        /// </summary>
        private string ToDiagnosticRes( XmlReader fdtResponse )
        {
            if( fdtResponse.Name != "DiagnosticsRsp" )
                fdtResponse.ReadToFollowing( "DiagnosticsRsp" );

            StringBuilder buffer = new StringBuilder();
            XmlWriter outputWriter = Writing.CreateXmlWriter( true, buffer );
            outputWriter.WriteStartElement( "MBDiagnosticsResponse" );

            Writing.CopyAnAttribute( fdtResponse, outputWriter, "communicationReference", "communicationId" );
            Writing.CopyAnAttribute( fdtResponse, outputWriter, "diagnosticsSubFct", "subFunction" );
            // Diagnostics data is copied only when present, so a response without it still
            // converts. The identifier and sub-function go through CopyAnAttribute instead.
            Writing.CopyAnAttributeIfExists( fdtResponse, outputWriter, "diagnosticsData", "data" );

            outputWriter.WriteEndElement();
            outputWriter.Flush();
            outputWriter.Close();

            return buffer.ToString();
        }

        /// <summary>
        /// Converts an FDT ModbusExceptionRsp into an MBErrorResponse that carries only the
        /// exception code, with no link identifier.
        /// </summary>
        private string ToModbusError( XmlReader fdtResponse )
        {
            if( fdtResponse.Name != "ModbusExceptionRsp" )
                fdtResponse.ReadToFollowing( "ModbusExceptionRsp" );

            StringBuilder buffer = new StringBuilder();
            XmlWriter outputWriter = Writing.CreateXmlWriter( true, buffer );
            outputWriter.WriteStartElement( "MBErrorResponse" );

            // The code keeps both its attribute name and its value.
            Writing.CopyAnAttribute( fdtResponse, outputWriter, "modbusExceptionCode", "modbusExceptionCode" );

            outputWriter.WriteEndElement();
            outputWriter.Flush();
            outputWriter.Close();

            return buffer.ToString();
        }
        #endregion
        #endregion

    }
}
