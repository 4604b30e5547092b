/*
 * Configures Modbus TCP communication on the shared Protocol base, matching the serial protocol
 * except for its id, its config file and its convertor. Timeouts are a fixed 5000 for every
 * request, retries come from ModbusTCPTransferConfig.xml, and requests go through the base's
 * DispatchComRequest.
 */
using KernelInterfaces.Architecture;

namespace TechnologicalKernel.Communication.Protocols
{
    /// <summary>
    /// The Modbus TCP protocol: sends the kernel's Modbus requests through the frame's
    /// communication channel, over its convertor.
    /// </summary>
    internal class ModbusTCPProtocol : Protocol
    {
        /// <summary>
        /// Must stay distinct from the serial protocol's id, which differs from this one only in
        /// its eighth character.
        /// </summary>
        private const string PROTOCOL_ID = "59629a41-285f-11db-a98b-0800200c9a66";
        private const int TIME_OUT = 5000;

        /// <summary>
        /// Read from the XML file once per instance, so changing the file has no effect on
        /// protocols already built.
        /// </summary>
        private readonly TransferConfigParams transferConfig;

        public ModbusTCPProtocol(CommunicationDataConvertor convertor, IMessageExecutor akMessenger, string systemTag, CommunicationManager communicationManager)
            : base(convertor, akMessenger, systemTag, communicationManager)
        {
            transferConfig = ReadDefaultTransferConfig("ModbusTCPTransferConfig.xml");
        }

        protected override string ProtocolId
        {
            get { return PROTOCOL_ID; }
        }

        public override int GetConnectTimeOut(string connectArgs) { return TIME_OUT; }
        public override int GetDisconnectTimeOut(string disconnectArgs) { return TIME_OUT; }
        public override int GetTransactionTimeOut(string transactionRequest) { return TIME_OUT; }
        /// <summary>
        /// All three retry getters return the same counts for every request, namely those fixed
        /// when the config was read.
        /// </summary>
        public override int GetRetryNumber(string transactionRequest) { return transferConfig.defaultRetryNumber; }
        public override int GetConnectRetryNumber(string transactionRequest) { return transferConfig.defaultConnectRetryNumber; }
        public override int GetDisonnectRetryNumber(string transactionRequest) { return transferConfig.defaultDisconnectRetryNumber; }

        public override string ExecuteComRequest(string argument)
        {
            return DispatchComRequest(argument, "MBConnectRequest", "MBDisconnectRequest", "MBAbortRequest");
        }

        protected override IProtocolConvertor InstanciateConvertor()
        {
            // Also receives the communication manager, which the serial convertor does not.
            return new ModbusTCPConvertor(this, communicationManager.FilesManager, systemTag, communicationManager);
        }

        /// <summary>
        /// A TCP device's address comes from the connection, not from the topology.
        /// </summary>
        public override void OnTopologyChanged(string eventsArgs, string absolutDataPath)
        {
        }
    }
}
