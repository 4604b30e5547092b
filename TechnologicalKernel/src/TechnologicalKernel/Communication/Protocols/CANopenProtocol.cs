using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using EDSParser;
using EDSParser.EDS;
using KernelInterfaces.Architecture;
using Tools.Xml;

namespace TechnologicalKernel.Communication.Protocols
{
    /// <summary>
    /// The CANopen protocol: sends the kernel's CANopen requests through the frame's communication
    /// channel, over its convertor, and gives the convertor the device's EDS and configured values.
    /// </summary>
    internal class CANopenProtocol : Protocol
    {
        private const string PROTOCOL_ID = "5acf9421-8950-4d76-845d-0dba019a4944";
        private const string CONNECT_REQUEST = "CANConnectRequest";
        private const int TIME_OUT = 5000;

        private readonly TransferConfigParams transferConfig;
        private string edsFilePath;
        private EDSFile currentEds;
        private uint nodeId;

        public CANopenProtocol(CommunicationDataConvertor convertor, IMessageExecutor akMessenger, string systemTag, CommunicationManager communicationManager)
            : base(convertor, akMessenger, systemTag, communicationManager)
        {
            transferConfig = ReadDefaultTransferConfig("CANopenTransferConfig.xml");
        }

        protected override string ProtocolId
        {
            get { return PROTOCOL_ID; }
        }

        public override int GetConnectTimeOut(string connectArgs) { return TIME_OUT; }
        public override int GetDisconnectTimeOut(string disconnectArgs) { return TIME_OUT; }
        public override int GetTransactionTimeOut(string transactionRequest) { return TIME_OUT; }
        public override int GetRetryNumber(string transactionRequest) { return transferConfig.defaultRetryNumber; }
        public override int GetConnectRetryNumber(string transactionRequest) { return transferConfig.defaultConnectRetryNumber; }
        public override int GetDisonnectRetryNumber(string transactionRequest) { return transferConfig.defaultDisconnectRetryNumber; }

        /// <summary>
        /// Keeps the node id of the last connect, which the EDS values depend on.
        /// </summary>
        public override string ExecuteComRequest(string argument)
        {
            XmlReader reader = Reading.CreateXmlReader(argument, true, true, true);
            reader.MoveToContent();
            if (reader.LocalName == CONNECT_REQUEST && reader.GetAttribute("nodeID") != null)
            {
                nodeId = uint.Parse(reader.GetAttribute("nodeID"));
            }
            reader.Close();
            return DispatchComRequest(argument, CONNECT_REQUEST, "CANDisconnectRequest", "CANAbortRequest");
        }

        protected override IProtocolConvertor InstanciateConvertor()
        {
            return new CANopenConvertor(this, communicationManager.FilesManager, systemTag);
        }

        /// <summary>
        /// The topology names the device's EDS (or DCF) file, relative to the data folder; it is
        /// parsed again on its next use.
        /// </summary>
        public override void OnTopologyChanged(string eventsArgs, string absolutDataPath)
        {
            edsFilePath = string.IsNullOrEmpty(eventsArgs) ? null : Path.Combine(absolutDataPath, eventsArgs);
            currentEds = null;
        }

        /// <summary>
        /// The EDS of the device that the topology names, or null before any.
        /// </summary>
        public EDSFile GetCurrentEds()
        {
            if (currentEds == null && edsFilePath != null)
            {
                currentEds = new EDSParser.EDSParser().Parse(edsFilePath, communicationManager.FilesManager);
            }
            return currentEds;
        }

        /// <summary>
        /// The configured values (ParameterValue) of the objects that have one, for the connected
        /// node, as Param records.
        /// </summary>
        public string GetParametersValues(IEnumerable<CANobject> objects)
        {
            StringBuilder buffer = new StringBuilder();
            XmlWriter writer = Writing.CreateXmlWriter(true, buffer);
            writer.WriteStartElement("Params");
            foreach (CANobject canObject in objects)
            {
                string value = canObject.GetAttribute("ParameterValue", nodeId);
                if (value != null)
                {
                    writer.WriteStartElement("Param");
                    writer.WriteAttributeString("index", canObject.Index.ToString());
                    writer.WriteAttributeString("subIndex", canObject.SubIndex.ToString());
                    writer.WriteAttributeString("value", value);
                    writer.WriteEndElement();
                }
            }
            writer.WriteEndElement();
            writer.Close();
            return buffer.ToString();
        }
    }
}
