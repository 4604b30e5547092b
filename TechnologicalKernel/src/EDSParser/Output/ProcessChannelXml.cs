/*
 * Turns the PDO mapping entries of a parsed EDSFile into one XML text per mapped object and stores
 * each text in a caller's dictionary under a generated channel id. GetProcessChannels walks the
 * sorted object dictionary. It passes each index from 0x1600 to 0x17FF as output and each from
 * 0x1A00 to 0x1BFF as input to GenerateOneChannelFile, which decodes each mapping entry and calls
 * GenerateXMLBuffer. Two fields carry state across those calls: pdoBitOffset, the running position
 * inside the current PDO, and mappedParameters, the per-name counter behind unique ids, which is
 * cleared at the end of GetProcessChannels.
 */
using System;
using System.Collections.Generic;
using System.Text;
using EDSParser.EDS;
using Tools.Xml;
using System.Xml;

namespace EDSParser.Output
{
    /// <summary>
    /// Exports from a process channel.
    /// </summary>
   internal class ProcessChannelXml
    {
      #region Namespace declarations

		 private const string _NS_FDT_PREFIX = "fdt";
		 private const string _NS_FDT_DATATYPES_SCHEMA = "x-schema:FDTDataTypesSchema.xml";
		 /// <summary>
		 /// Built from the same text as _NS_FDT_DATATYPES_SCHEMA, so the fdt prefix and the
		 /// namespace used by the attribute writes below refer to the same URI.
		 /// </summary>
		 private readonly KeyValuePair<string, string> fdtDataTypeSchemaNS = new KeyValuePair<string, string>(_NS_FDT_PREFIX, "x-schema:FDTDataTypesSchema.xml");

		 private const string NS_APPID_PREFIX = "appId";
		 private const string NS_APPID_SCHEMA = 			"x-schema:FDTApplicationIdSchema.xml";
		 private readonly KeyValuePair<string, string> appIdSchemaNS = new KeyValuePair<string, string>(NS_APPID_PREFIX, NS_APPID_SCHEMA);

		 private const string NS_XDR_PREFIX = "xdr";
		 private const string NS_XDR_SCHEMA = 				"urn:schemas-microsoft-com:xml-data";
		 private readonly KeyValuePair<string, string> xdrSchemaNS = new KeyValuePair<string, string>(NS_XDR_PREFIX, NS_XDR_SCHEMA);

		 /// <summary>
		 /// Both tables are indexed by the decimal DataType attribute of the mapped object, so
		 /// DataType must lie between 0 and 10; a value of 7 writes unsigned and UDINT.
		 /// </summary>
		 private readonly string[] fdtDataType = new string[] { "", "byte", "byte" , "int", "double", "unsigned", "unsigned", "unsigned", "double", "ascii", "hexString" };
		 private readonly string[] iecDataType = new string[] { "", "BOOL", "SINT", "INT", "DINT", "USINT", "UINT", "UDINT", "REAL", "STRING", "STRING" };

		 private const string NS_DT_PREFIX = "dt";
		 private const string NS_DT_SCHEMA = "urn:schemas-microsoft-com:datatypes";
		 private readonly KeyValuePair<string, string> dtSchemaNS = new KeyValuePair<string, string>(NS_DT_PREFIX, NS_DT_SCHEMA);
     #endregion

        /// <summary>
        /// Keep track on encountered mapped parameters, in order to give unique ids on process channels. 
        /// </summary>
        Dictionary<string, int> mappedParameters;

        /// <summary>
        /// Bit offset, within the PDO being processed, of the next mapped object.
        /// </summary>
        private uint pdoBitOffset;

		public ProcessChannelXml()
        {
            mappedParameters = new Dictionary<string, int>();
        }

        /// <summary>
        /// Relies on the ascending key order of ObjectsDictionary. The enumerator skips keys below
        /// 0x1600, handles the output range, skips on to 0x1A00, then handles the input range and
        /// stops, so keys above 0x1BFF are never visited. Each channel found is added to
        /// processChannels with Add, so an id already present from an earlier call makes it throw.
        /// </summary>
        public void GetProcessChannels(EDSFile edsFile, Dictionary<string, string> processChannels, uint nodeId)
        {
            // Create the Process Channel Xml objects in memory 
            
            // For each PDO mapping parameter (Outputs)
            SortedDictionary<uint, CANIndex> objects = edsFile.ObjectsDictionary;

            SortedDictionary<uint, CANIndex>.Enumerator e = objects.GetEnumerator();

            bool hasMore = e.MoveNext();
            
            // Find the PDO Output mappings
            while (hasMore && e.Current.Key < 0x1600)
            {
                hasMore = e.MoveNext();
            }

            // Generate all the buffers of the output mapped objects
            while (hasMore && e.Current.Key <= 0x17FF) 
            {
                CANIndex pdoMappingParameter = e.Current.Value;
                this.GenerateOneChannelFile(pdoMappingParameter, edsFile, SignalType.Output, processChannels, nodeId);

                hasMore = e.MoveNext();
            }

            // Find the PDO Input mappings
            while (hasMore && e.Current.Key < 0x1A00)
            {
                hasMore = e.MoveNext();
            }

            // Generate all the buffers of the input mapped objects
            while (hasMore && e.Current.Key <= 0x1BFF)
            {
                CANIndex pdoMappingParameter = e.Current.Value;
                this.GenerateOneChannelFile(pdoMappingParameter, edsFile, SignalType.Input, processChannels, nodeId);

                hasMore = e.MoveNext();
            }
        
            // Clear dictionary
            mappedParameters.Clear();
        }

        /// <summary>
        /// Emits one channel per non-zero mapping entry, in subindex order. pdoBitOffset restarts
        /// at 0 so that offsets count from the start of this PDO. For entries sized 8 and then 16,
        /// the channels get bitOffset 0 and 8, and the offset ends at 24.
        /// </summary>
        internal void GenerateOneChannelFile(EDS.CANIndex pdoMappingParameter, EDSFile edsFile, SignalType signalType, Dictionary<string, string> processChannelDictionnary, uint nodeId)
        {
            SortedDictionary<uint, EDS.CANobject>.Enumerator mappedObjectEnumeartor = pdoMappingParameter.GetEnumerator();

            mappedObjectEnumeartor.MoveNext(); // In order to skip the first object in the index (which contains how many PDO mapped objects there are)
            // If the index has no entries at all, both MoveNext calls return false and no channel
            // is produced.
            bool hasMore = mappedObjectEnumeartor.MoveNext();
            this.pdoBitOffset = 0;

            while (hasMore)
            {
                EDS.CANobject pdoObject = mappedObjectEnumeartor.Current.Value;
                
                // GetAttribute returns base-10 text with any $NodeID term already added, which is
                // why a plain ToUInt32 can read it below.
                string defaultValueString = pdoObject.GetAttribute("DefaultValue", nodeId);

                // If there is a DefaultValue attribute
                if (defaultValueString != null)
                {
                    uint defaultValue = System.Convert.ToUInt32(defaultValueString);

                    // Unless there is no mapping (0) :
                    // the default value of a PDO mapped parameter is the concatenation of :
                    // - index on the two most significant bytes
                    // - subindex
                    // - object size in bits at LSB

                    if (defaultValue != 0)
                    {
                        // Example: 0x60000108 gives index 0x6000, subindex 1 and a size of 8 bits.
                        uint referencedObjectIndex = (defaultValue & 0xFFFF0000) >> 16;
                        uint referencedObjectSubIndex = (defaultValue & 0x0000FF00) >> 8;
                        uint objectSize = defaultValue & 0x000000FF;
                        // Throws KeyNotFoundException when the referenced index has no section; a
                        // referenced subindex 0 on a plain index resolves to the CANIndex itself.
                        EDS.CANobject mappedObject = edsFile.GetCANobject(referencedObjectIndex, referencedObjectSubIndex);

                        this.GenerateXMLBuffer(edsFile, pdoObject, mappedObject, signalType, objectSize, processChannelDictionnary, nodeId);
                        // The offset is advanced only after the XML is built, so each channel
                        // records where its own bits begin.
                        this.pdoBitOffset += objectSize;
                    }
                }
                else
                {
                    System.Diagnostics.Debug.WriteLine("EDS parsing : No DefaultValue attribute for parameter with index='" + pdoObject.Index + "' and subIndex='" + pdoObject.SubIndex + "'");
                }

                hasMore = mappedObjectEnumeartor.MoveNext();
            }
        }

        /// <summary>
        /// Finds the COB-ID for the PDO by stepping 0x200 down from the mapping index, e.g. from
        /// 0x1A00 to 0x1800, and reading DefaultValue of subindex 1 there. Through ParseValue, a
        /// text such as $NODEID+0x200 with node 3 becomes 515. A missing communication index makes
        /// GetCANobject throw.
        /// </summary>
        private void WriteAssociatedCOBId(CANobject pdoObject, EDSFile edsFile, XmlWriter outputWriter, uint nodeId)
        {
            // Mapping index 0x1600 -> communication index 0x1400, 0x1601 -> 0x1401 etc
            uint associatedComIndex = pdoObject.Index - 0x200;
            CANobject correspondingObject = edsFile.GetCANobject(associatedComIndex, 1); // ComIndex subindex 1 provides the COB-Id

            string cobIdString = correspondingObject.GetAttribute("DefaultValue", nodeId);
            uint cobId = System.Convert.ToUInt32(cobIdString);
            outputWriter.WriteAttributeString("cobId", cobId.ToString());
        }

        /// <summary>
        /// Generates a Process Channel from the given parameters.
        /// </summary>
        /// <param name="pdoObject"></param>
        /// <param name="mappedObject"></param>
        /// <param name="signalType"></param>
        /// <param name="edsFile"></param>
        /// <param name="objectSize"></param>
        /// <param name="processChannelsBuffers"></param>
        /// <param name="nodeID"></param>
        private void GenerateXMLBuffer(EDSFile edsFile, CANobject pdoObject, CANobject mappedObject, SignalType signalType, uint objectSize, Dictionary<string, string> processChannelsBuffers, uint nodeID)
        {
            // Name and type are read from the mapped object, not from the mapping entry; a
            // DataType of 0x0007, for example, arrives here as 7.
            String parameterName = mappedObject.GetAttribute("ParameterName", nodeID);

            String dataTypeString = mappedObject.GetAttribute("DataType", nodeID);
            int dataType = Convert.ToInt32(dataTypeString);

            // Counts each parameter name so that repeats get distinct ids: the first Status
            // channel is Status_ID_1 and the next is Status_ID_2. The count lasts until
            // GetProcessChannels clears it.
            if (mappedParameters.ContainsKey(parameterName))
            {
                mappedParameters[parameterName]++;
            }
            else
            {
                mappedParameters.Add(parameterName, 1);
            }

            string channelId = parameterName + "_ID_" + mappedParameters[parameterName];

            // Records the id on the mapped object, so readers of GetLinkedProcessChannels can tell
            // which channels use it; a repeated id is stored once.
            mappedObject.AddLinkedProcessChannel(channelId);

            System.Diagnostics.Debug.Assert(!string.IsNullOrEmpty(parameterName), "Parameter at index '" + mappedObject.Index + "' and sub index '" + mappedObject.SubIndex + " does not have any parameter name.'");

            StringBuilder buffer = new StringBuilder();

            // Create a XmlWriter that will add its content to the buffers
            XmlWriter outputWriter = Writing.CreateXmlWriter(true, true, buffer);

            // The fdt pair here carries the same namespace URI that the namespaced attribute
            // writes below use.
            Writing.StartBuffer(outputWriter, 
                                "FDT", 
                                "FDTCANopenChannelParameterSchema",
                                new KeyValuePair<string, string>[] { fdtDataTypeSchemaNS, appIdSchemaNS, xdrSchemaNS, dtSchemaNS });

	        // FDTChannelType only names the parameter through VersionInformation and is closed
	        // before FDTChannel starts.
	        outputWriter.WriteStartElement("FDTChannelType");
			outputWriter.WriteStartElement("VersionInformation", _NS_FDT_DATATYPES_SCHEMA);
	        outputWriter.WriteAttributeString("name", parameterName);
			outputWriter.WriteEndElement();
	        outputWriter.WriteEndElement();

            outputWriter.WriteStartElement("FDTChannel");

            outputWriter.WriteAttributeString("tag", _NS_FDT_DATATYPES_SCHEMA, parameterName);
            outputWriter.WriteAttributeString("id", _NS_FDT_DATATYPES_SCHEMA, channelId);
            outputWriter.WriteAttributeString("protectedByChannelAssignment","0");
            outputWriter.WriteAttributeString("dataType", _NS_FDT_DATATYPES_SCHEMA, fdtDataType[dataType]);

            string signalTypeString;
            if (signalType == SignalType.Input)
            {
                signalTypeString = "input";
            }
            else
            {
                signalTypeString = "output";
            }
            outputWriter.WriteAttributeString("signalType", _NS_FDT_DATATYPES_SCHEMA, signalTypeString);
            
            // bitLength is the size taken from the mapping entry, not one derived from DataType.
            outputWriter.WriteAttributeString("bitLength", objectSize.ToString());
            outputWriter.WriteAttributeString("iecDataType", iecDataType[dataType]);

            // PDOAddress
            outputWriter.WriteStartElement("PDOAddress");
            // PDOAddress holds the COB-ID and the running pdoBitOffset, which
            // GenerateOneChannelFile has not yet advanced for this object.
            WriteAssociatedCOBId(pdoObject, edsFile, outputWriter, nodeID);
            outputWriter.WriteAttributeString("bitOffset", (this.pdoBitOffset).ToString());
            outputWriter.WriteEndElement();

            // SDOAddress
            outputWriter.WriteStartElement("SDOAddress");

            outputWriter.WriteAttributeString("index", mappedObject.Index.ToString());
            outputWriter.WriteAttributeString("subIndex", mappedObject.SubIndex.ToString());
            outputWriter.WriteAttributeString("bitOffset", objectSize.ToString());

            outputWriter.WriteEndElement();

            // Closes FDTChannel, which was opened above the channel attributes.
            outputWriter.WriteEndElement();

            // Close the buffer and write it to the outputStream
            Writing.CloseBuffer(outputWriter);

            // The buffer is read after CloseBuffer so it holds everything written through
            // outputWriter; Add throws if channelId is already a key.
            processChannelsBuffers.Add(channelId, buffer.ToString());
        }
	}
}
