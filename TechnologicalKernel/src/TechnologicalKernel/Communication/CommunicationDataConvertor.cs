using System;
using System.Text;
using System.Xml;

using System.Collections.Generic;
using System.Diagnostics;

using TechnologicalKernel.Shared;
using TechnologicalKernel.Communication.Protocols;
using TK_Tools = Tools;
using Tools.Xml;

namespace TechnologicalKernel.Communication
{
    /// <summary>
    /// Convertor for the FDT/PS3 communication data.
    /// </summary>		
    internal class CommunicationDataConvertor
        : FdtDtmDataConvertor
    {
        /// <summary>
        /// The convertors of the managed protocols, by protocol Id.
        /// </summary>
        private readonly Dictionary<string, IProtocolConvertor> protocolConvertors;

        /// <summary>
        /// The convertor of the current protocol.
        /// </summary>
        private IProtocolConvertor currentConvertor;

        /// <summary>
        /// The current tag.
        /// </summary>
        private string currentTag;

        /// <summary>
        /// Constructor.
        /// </summary>
        public CommunicationDataConvertor(CommonTools.IO.FilesManager filesManager, string systemTag) :
            base(filesManager, systemTag)
        {
            // The constructor registers format ids in the base dictionaries. Each Add throws if
            // the base class has already mapped the same id.
            protocolConvertors = new Dictionary<string, IProtocolConvertor>();

            // Create the FDT DataTypes
            fdtFormatsToDelegates.Add(CommunicationFormatId.GetSupportedDevicesArgs, ToGetSupportedDevicesArgs);
            fdtFormatsToDelegates.Add(CommunicationFormatId.SetSupportedProtocolsArgs, ToPS3ActiveProtocol);
            fdtFormatsToDelegates.Add(CommunicationFormatId.ReleaseCurrentProtocolArgs, ToCommunicationDtmReleasedArg);
            fdtFormatsToDelegates.Add(CommunicationFormatId.PrepareToReleaseCurrentProtocolArgs, ToPrepareToReleaseComArg);
            fdtFormatsToDelegates.Add(CommunicationFormatId.ConnectResponse, ConvertConnectionResponse);
            fdtFormatsToDelegates.Add(CommunicationFormatId.DisconnectResponse, ConvertDisconnectionResponse);
            fdtFormatsToDelegates.Add(CommunicationFormatId.TransactionResponse, ConvertTransactionResponse);
            fdtFormatsToDelegates.Add(CommunicationFormatId.UploadRequest, ConvertUploadArgs);
            fdtFormatsToDelegates.Add(CommunicationFormatId.DownloadRequest, ConvertDownloadArgs);
            fdtFormatsToDelegates.Add(CommunicationFormatId.OnAbortedConnection, ToOnAbortEventArg);


            // Create the PS3 DataTypes
            ps3FormatsToDelegates.Add(CommunicationFormatId.SupportedDevices, SupportedDevicesToPS3Format);
            ps3FormatsToDelegates.Add(CommunicationFormatId.ConnectRequest, ConvertConnectionRequest);
            ps3FormatsToDelegates.Add(CommunicationFormatId.DisconnectRequest, ConvertDisconnectionRequest);
            ps3FormatsToDelegates.Add(CommunicationFormatId.TransactionRequest, ConvertTransactionRequest);
            ps3FormatsToDelegates.Add(CommunicationFormatId.AbortRequest, ConvertAbortRequest);
            ps3FormatsToDelegates.Add(CommunicationFormatId.CompareOnline, ConvertOnlineCompareRes);
        }

        /// <summary>
        /// Attach a new convertor to the existing list.
        /// </summary>
        /// <param name="convertor">The convertor to attach.</param>
        public void AddProtocolConvertor(IProtocolConvertor convertor)
        {
            // Protocol ids must be unique. Adding a second convertor for the same id throws from
            // Dictionary.Add.
            protocolConvertors.Add(convertor.GetManagedProtocolId(), convertor);
        }

        /// <summary>
        /// Set the convertor for the current protocol.
        /// </summary>
        /// <param name="protocolId">The Id of the new current protocol.</param>
        public void SetCurrentProtocol(string protocolId)
        {
            // In release builds an unknown id is not caught by the assert, and the indexer throws
            // KeyNotFoundException instead. currentConvertor keeps its previous value when that
            // happens.
            Debug.Assert(protocolConvertors.ContainsKey(protocolId));

            currentConvertor = protocolConvertors[protocolId];
        }

        #region Private methods

        #region For PS3 agent invocation

        /// <summary>
        /// Convert to fdt the data of the GetSupportedDevicesArg.
        /// </summary>
        /// <param name="inputData">The single protocolID.</param>
        /// <returns>The data in FDT format.</returns>
        private string ToGetSupportedDevicesArgs(IList<string> inputData)
        {
            IEnumerator<string> it = inputData.GetEnumerator();
            // Only the first element is read. An empty list throws, and any elements after the
            // first are ignored without error.
            if (!it.MoveNext())
            {
                throw new ArgumentException("Input must contain only one element.");
            }

            StringBuilder outputData = new StringBuilder();
            XmlWriter w = Writing.CreateXmlWriter(true, outputData);

            w.WriteStartElement("GetSupportedDevicesArgs");
            // The protocol id is written as an attribute, so the writer escapes any special
            // characters in it.
            w.WriteAttributeString("protocolId", it.Current);
            w.WriteEndElement();

            w.Flush();
            w.Close();
            return outputData.ToString();
        }

        /// <summary>
        /// Convert the device identification given by PS3 with the convertor of the given protocol.
        /// </summary>
        /// <param name="inputData">The protocolId and the device identification given by PS3.</param>
        /// <returns>The converted device identification.</returns>
        private string SupportedDevicesToPS3Format(IList<String> inputData)
        {
            // The list must hold exactly two elements: [0] is the protocol id, used to choose the
            // convertor, and [1] is the device identification passed to it.
            if (inputData.Count != 2)
            {
                throw new ArgumentException("Input data must contain 2 elements.");
            }

            // Unlike the connection methods, this uses the named protocol's convertor, not
            // currentConvertor, so it works before SetCurrentProtocol has been called.
            if (!protocolConvertors.ContainsKey(inputData[0]))
            {
                throw new ArgumentException("The protocolId given in the first element of input data is not managed.");
            }

            IProtocolConvertor convertor = protocolConvertors[inputData[0]];
            return convertor.FromPS3DeviceIdentificationToFdt(inputData[1]);
        }

        /// <summary>
        /// Set a new tag on the converter.
        /// </summary>
        /// <param name="newTag">The new tag.</param>
        /// <returns>True if the new tag is different from the old one.</returns>
        public bool SetNewTag(string newTag)
        {
            // Returns true whenever the new tag differs from the stored one, including a change
            // from null to a value. The tag is stored in either case.
            bool couldHaveChanged = false;
            if (currentTag != newTag)
            {
                couldHaveChanged = true;
            }
            currentTag = newTag;
            return couldHaveChanged;
        }

        /// <summary>
        /// Insert the neede connection info in the xml document.
        /// This method must be called as if it was actually addind the content of the CommunicationRessource.
        /// </summary>
        /// <param name="outputWriter">A valid XmlWriter.</param>
        /// <param name="dtmName">The name of the dtm.</param>
        /// <param name="ps3ConnectionInfo">The content of the ps3 element that has all the communication info.</param>
        public void AppendNeededConnectionInfo(XmlWriter outputWriter, string dtmName, string ps3ConnectionInfo)
        {
            Debug.Assert(outputWriter != null);

            outputWriter.WriteStartElement("DtmDevice");
            // The first call with no tag set falls back to dtmName and keeps it as currentTag, so
            // later calls reuse that tag until SetNewTag replaces it.
            if (currentTag == null)
            {
                currentTag = dtmName;
            }
            outputWriter.WriteAttributeString("tag", _NS_FDT_DATATYPES_SCHEMA, currentTag);
            outputWriter.WriteAttributeString("readAccess", _NS_FDT_DATATYPES_SCHEMA, "1");
            outputWriter.WriteAttributeString("writeAccess", _NS_FDT_DATATYPES_SCHEMA, "1");

            string protocolId = null;			// A variable needed in both while loops.

            // Process only if a protocol has a ChannelReferences to add.
            XmlReader reader = TK_Tools.Xml.Reading.CreateXmlReader(ps3ConnectionInfo, true, false, true/* dtd! */);
            bool mustWrite = false;
            // First pass only decides whether a ChannelReferences element is needed at all: it is
            // written if at least one protocol in the connection info has a managed convertor that
            // supports process channels. Protocol ids with no registered convertor are skipped
            // here and in the two later passes.
            while (reader.ReadToFollowing("Protocol"))
            {
                protocolId = reader.GetAttribute("id");
                // Step off the Protocol start tag and skip whitespace and text until the first
                // child element, stopping at the Protocol end tag when there is none. The third
                // pass relies on the reader sitting on that child when it calls ReadSubtree.
                MoveToFirstChildElement(reader);
                if (protocolConvertors.ContainsKey(protocolId))
                {
                    mustWrite |= protocolConvertors[protocolId].SupportsProcessChannel();
                }
            }

            if (mustWrite)
            {
                // Only written when mustWrite is set, so an empty ChannelReferences element is
                // never produced.
                outputWriter.WriteStartElement("ChannelReferences", _NS_FDT_DATATYPES_SCHEMA);
                protocolId = null;
                // The reader is forward-only and the first pass consumed it, so the same
                // ps3ConnectionInfo string is parsed again for each pass. The three passes run in
                // this order so that ChannelReferences comes before the per-protocol connection
                // info inside DtmDevice.
                reader = TK_Tools.Xml.Reading.CreateXmlReader(ps3ConnectionInfo, true, false, true/* dtd! */);
                while (reader.ReadToFollowing("Protocol"))
                {
                    protocolId = reader.GetAttribute("id");
                    MoveToFirstChildElement(reader);
                    if (protocolConvertors.ContainsKey(protocolId))
                    {
                        protocolConvertors[protocolId].AppendChannelReference(outputWriter);
                    }
                }
                outputWriter.WriteEndElement();
            }

            // The Resource element is all optional. So there is no "if" involved.
            // The return parameter is directly a fragment.
            reader = TK_Tools.Xml.Reading.CreateXmlReader(ps3ConnectionInfo, true, false, true/* dtd! */);
            while (reader.ReadToFollowing("Protocol"))
            {
                protocolId = reader.GetAttribute("id");
                bool hasChild = MoveToFirstChildElement(reader);
                if (hasChild && protocolConvertors.ContainsKey(protocolId))
                {
                    // The convertor gets a subtree reader scoped to the first child element of
                    // this Protocol, so it cannot read past that element into the next protocol.
                    protocolConvertors[protocolId].AppendConnectionInfo(outputWriter, reader.ReadSubtree());
                }
            }

            // Closes DtmDevice. The caller's writer must be positioned where a DtmDevice element
            // is allowed, as if the CommunicationRessource content were being written.
            outputWriter.WriteEndElement();
        }

        /// <summary>
        /// Move from an element start tag to its first child element, staying inside the element.
        /// </summary>
        /// <param name="reader">A reader positioned on an element start tag.</param>
        /// <returns>True if the reader is on the first child element.</returns>
        private static bool MoveToFirstChildElement(XmlReader reader)
        {
            if (reader.IsEmptyElement)
            {
                return false;
            }
            int depth = reader.Depth;
            while (reader.Read() && reader.Depth > depth)
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    return true;
                }
            }
            return false;
        }

        #endregion

        #region For User helper invocation

        /// <summary>
        /// Convert to PS3 format the data of the ConnectRequest.
        /// </summary>
        /// <param name="arguments">One element containing an instance of data in Fdt DataTypes specification.</param>
        /// <returns>A string containing the PS3 invoke.</returns>
        private string ConvertConnectionRequest(IList<string> arguments)
        {
            Debug.Assert(arguments.Count == 1);

            XmlReader reader = Shared.CommonTools.CreateXmlReader(filesManager, arguments[0],
                true /*namespaces*/, false /*allowXmlResolve*/, true /*dtd!*/);
            // currentConvertor must have been set by SetCurrentProtocol first. Until then it is
            // null, and every connect, disconnect, transaction and abort conversion fails here.
            string convertedData = currentConvertor.ToFdtConnectionRequest(reader);
            reader.Close();
            return convertedData;
        }

        /// <summary>
        /// Convert to FDT format the data of the ConnectResponse.
        /// </summary>
        /// <param name="arguments">One element containing an instance of data in PS3 DataTypes specification.</param>
        /// <returns>A string containing the Fdt data.</returns>
        private string ConvertConnectionResponse(IList<string> arguments)
        {
            Debug.Assert(arguments.Count == 1);

            XmlReader reader = Shared.CommonTools.CreateXmlReader(filesManager, arguments[0],
                true /*namespaces*/, false /*allowXmlResolve*/, true /*dtd!*/);
            string convertedData = currentConvertor.ToPs3ConnectionResponse(reader);
            reader.Close();
            return convertedData;
        }

        /// <summary>
        /// Convert to PS3 format the data of the DisconnectRequest.
        /// </summary>
        /// <param name="arguments">One element containing an instance of data in Fdt DataTypes specification.</param>
        /// <returns>A string containing the PS3 invoke.</returns>
        private string ConvertDisconnectionRequest(IList<string> arguments)
        {
            Debug.Assert(arguments.Count == 1);

            XmlReader reader = Shared.CommonTools.CreateXmlReader(filesManager, arguments[0],
                true /*namespaces*/, false /*allowXmlResolve*/, true /*dtd!*/);
            string convertedData = currentConvertor.ToFdtDisconnectionRequest(reader);
            reader.Close();
            return convertedData;
        }

        /// <summary>
        /// Convert to FDT format the data of the DisconnectResponse.
        /// </summary>
        /// <param name="arguments">One element containing an instance of data in PS3 DataTypes specification.</param>
        /// <returns>A string containing the Fdt data.</returns>
        private string ConvertDisconnectionResponse(IList<string> arguments)
        {
            Debug.Assert(arguments.Count == 1);

            XmlReader reader = Shared.CommonTools.CreateXmlReader(filesManager, arguments[0],
                true /*namespaces*/, false /*allowXmlResolve*/, true /*dtd!*/);
            string convertedData = currentConvertor.ToPs3DisconnectionResponse(reader);
            reader.Close();
            return convertedData;
        }

        /// <summary>
        /// Convert to PS3 format the data of the TransactionRequest.
        /// </summary>
        /// <param name="arguments">One element containing an instance of data in Fdt DataTypes specification.</param>
        /// <returns>A string containing the PS3 invoke.</returns>
        private string ConvertTransactionRequest(IList<string> arguments)
        {
            Debug.Assert(arguments.Count == 1);

            XmlReader reader = Shared.CommonTools.CreateXmlReader(filesManager, arguments[0],
                true /*namespaces*/, false /*allowXmlResolve*/, true /*dtd!*/);
            // Unlike connect and disconnect, transactions advance the reader one node before
            // handing it over, so the convertor starts positioned on the first node of the
            // document.
            reader.Read();

            string convertedData = currentConvertor.ToFdtTransactionRequest(reader);
            reader.Close();
            return convertedData;
        }

        /// <summary>
        /// Convert to FDT format the data of the TransactionResponse.
        /// </summary>
        /// <param name="arguments">One element containing an instance of data in PS3 DataTypes specification.</param>
        /// <returns>A string containing the Fdt data.</returns>
        private string ConvertTransactionResponse(IList<string> arguments)
        {
            Debug.Assert(arguments.Count == 1);

            XmlReader reader = Shared.CommonTools.CreateXmlReader(filesManager, arguments[0],
                true /*namespaces*/, false /*allowXmlResolve*/, true /*dtd!*/);
            // Same one-node advance as the transaction request, for the same convertor contract.
            reader.Read();
            string convertedData = currentConvertor.ToPs3TransactionResponse(reader);
            reader.Close();
            return convertedData;
        }

        /// <summary>
        /// Convert to PS3 format the data of the AbortRequest.
        /// </summary>
        /// <param name="arguments">One element containing an instance of data in FDT DataTypes specification.</param>
        /// <returns>A string containing the PS3 invoke.</returns>
        private string ConvertAbortRequest(IList<string> arguments)
        {
            Debug.Assert(arguments.Count == 1);

            XmlReader reader = Shared.CommonTools.CreateXmlReader(filesManager, arguments[0],
                true /*namespaces*/, false /*allowXmlResolve*/, true /*dtd!*/);
            string convertedData = currentConvertor.ToAbortRequest(reader);
            reader.Close();
            return convertedData;
        }

        /// <summary>
        /// Convert to fdt the online compare response.
        /// </summary>
        /// <param name="arguments">The single string containing the result.</param>
        /// <returns>The converted response.</returns>
        private string ConvertOnlineCompareRes(IList<string> arguments)
        {
            Debug.Assert(arguments.Count == 1);

            XmlReader reader = Shared.CommonTools.CreateXmlReader(filesManager, arguments[0],
                true /*namespaces*/, false /*allowXmlResolve*/, true /*dtd!*/);

            StringBuilder buffer = new StringBuilder();
            // If no OnlineCompareResult element is found, nothing is written and an empty string
            // is returned.
            bool startDone = reader.ReadToFollowing("OnlineCompareResult");
            if (startDone)
            {
                // Moves onto the first child of OnlineCompareResult. Only that one child is
                // converted, according to its name.
                reader.ReadStartElement();
                XmlWriter writer = TK_Tools.Xml.Writing.CreateXmlWriter(true, true /*indent*/, buffer);
                KeyValuePair<string, string> fdtPair = new KeyValuePair<string, string>(_NS_FDT_PREFIX, _NS_FDT_DATATYPES_SCHEMA);
                TK_Tools.Xml.Writing.StartBuffer(writer, "FDT", "x-schema:DTMOnlineCompareSchema.xml", new KeyValuePair<string, string>[] { fdtPair });
                switch (reader.Name)
                {
                    case "CompareResult":
                        writer.WriteStartElement("CompareResult");
                        // The PS3 "result" attribute becomes the FDT "statusFlag" attribute on
                        // CompareResult.
                        TK_Tools.Xml.Writing.CopyAnAttribute(reader, writer, "result", "statusFlag");
                        writer.WriteEndElement();
                        break;
                    case "CommunicationError":
                        // Unlike CompareResult, CommunicationError is written in the FDT datatypes
                        // namespace.
                        writer.WriteStartElement("CommunicationError", _NS_FDT_DATATYPES_SCHEMA);
                        TK_Tools.Xml.Writing.CopyAnAttribute(reader, writer, "errorType", "communicationError");
                        writer.WriteEndElement();
                        break;
                    // For an unexpected child, release builds still return the FDT envelope with
                    // no result inside it.
                    default:
                        Debug.Fail("Unexpected node in the Online Compare result.");
                        break;
                }
                TK_Tools.Xml.Writing.CloseBuffer(writer);
            }

            return buffer.ToString();
        }
        #endregion

        #region For DTM events

        /// <summary>
        /// Convert the set Supported protocol argument to PS3 format.
        /// </summary>
        /// <param name="arguments">The list of arguments for the event.</param>
        /// <returns>The converted data.</returns>
        private string ToPS3ActiveProtocol(IList<string> arguments)
        {
            StringBuilder outputData = new StringBuilder();
            XmlWriter w = Writing.CreateXmlWriter(true, outputData);

            Debug.Assert(arguments.Count == 1);
            string activeProtocolId = arguments[0];
            w.WriteStartElement("SetCurrentProtocolArgs");
            w.WriteAttributeString("protocolId", activeProtocolId);
            w.WriteEndElement();

            // Closes any elements still open before the buffer is read.
            w.WriteEndDocument();
            w.Flush();
            w.Close();
            return outputData.ToString();
        }

        /// <summary>
        /// Convert to PS3 format the release arguments.
        /// </summary>
        /// <param name="arguments">The list of arguments for the event - forgotten here.</param>
        /// <returns>The converted data.</returns>
        private string ToCommunicationDtmReleasedArg(IList<string> arguments)
        {
            // Fixed payload. Any arguments passed in are ignored.
            return "<ReleaseCurrentProtocolArgs />";
        }

        /// <summary>
        /// Convert to PS3 format the release arguments.
        /// </summary>
        /// <param name="arguments">The list of arguments for the event - forgotten here.</param>
        /// <returns>The converted data.</returns>
        private string ToPrepareToReleaseComArg(IList<string> arguments)
        {
            // Fixed payload. Any arguments passed in are ignored.
            return "<PrepareToReleaseCurrentProtocol />";
        }

        /// <summary>
        /// Convert to PS3 format the OnAbort event arguments.
        /// </summary>
        /// <param name="arguments">The only argument is the connectionId.</param>
        /// <returns>The converted data.</returns>
        private string ToOnAbortEventArg(IList<string> arguments)
        {
            Debug.Assert(arguments != null);
            Debug.Assert(arguments.Count == 1);

            String connectionId = arguments[0];
            StringBuilder buffer = new StringBuilder(100);
            XmlWriter writer = TK_Tools.Xml.Writing.CreateXmlWriter(true, true /*indent*/, buffer);
            // StartBuffer opens OnConnectionAbortedArgs as the root, so the connectionId attribute
            // written next lands on that element.
            TK_Tools.Xml.Writing.StartBuffer(writer, "OnConnectionAbortedArgs", null);
            writer.WriteAttributeString("connectionId", connectionId);
            TK_Tools.Xml.Writing.CloseBuffer(writer);
            return buffer.ToString();
        }

        /// <summary>
        /// Convert the upload argument.
        /// </summary>
        /// <param name="arguments">The list of arguments for the event.</param>
        /// <returns>The converted data.</returns>
        private string ConvertUploadArgs(IList<string> arguments)
        {
            Debug.Assert(arguments.Count == 1);

            string invokeIdAttribute = "invokeId";
            StringBuilder data = new StringBuilder();
            data.Append("<UploadArgs ");
            data.Append(invokeIdAttribute);
            data.Append("=\"");
            // The invoke id is concatenated in without XML escaping, so it must not contain
            // quotes, '<' or '&', or the output will be malformed. Example: an id of 7 gives
            // <UploadArgs invokeId="7"/>.
            data.Append(arguments[0]);
            data.Append("\"/>");

            return data.ToString();
        }

        /// <summary>
        /// Convert the download argument.
        /// </summary>
        /// <param name="arguments">The list of arguments for the event.</param>
        /// <returns>The converted data.</returns>
        private string ConvertDownloadArgs(IList<string> arguments)
        {
            Debug.Assert(arguments.Count == 1);

            string invokeIdAttribute = "invokeId";
            StringBuilder data = new StringBuilder();
            data.Append("<DownloadArgs ");
            data.Append(invokeIdAttribute);
            data.Append("=\"");
            // Same unescaped concatenation as the upload case. An id of 7 gives <DownloadArgs
            // invokeId="7"/>.
            data.Append(arguments[0]);
            data.Append("\"/>");

            return data.ToString();
        }

        #endregion

        #endregion

    }
}
