/*
 * Configures Modbus serial-line communication on the shared Protocol base. Timeouts are one fixed
 * value, and retry counts come from ModbusSerialTransferConfig.xml, read once at construction.
 * ExecuteComRequest hands requests to the base's DispatchComRequest with the Modbus element names,
 * and InstanciateConvertor supplies the ModbusSerialConvertor that does the format work.
 */
using KernelInterfaces.Architecture;

namespace TechnologicalKernel.Communication.Protocols
{
    /// <summary>
    /// The Modbus serial-line protocol: sends the kernel's Modbus requests through the frame's
    /// communication channel, over its convertor.
    /// </summary>
    internal class ModbusSerialProtocol : Protocol
    {
        /// <summary>
        /// Differs from the Modbus TCP id only in its eighth character, so each protocol keeps a
        /// distinct id.
        /// </summary>
        private const string PROTOCOL_ID = "59629a40-285f-11db-a98b-0800200c9a66";
        /// <summary>
        /// One value serves connect, disconnect and transaction timeouts, whatever the request.
        /// </summary>
        private const int TIME_OUT = 5000;

        /// <summary>
        /// Filled once by the constructor, so edits to the XML file reach only protocol objects
        /// created afterwards.
        /// </summary>
        private readonly TransferConfigParams transferConfig;

        public ModbusSerialProtocol(CommunicationDataConvertor convertor, IMessageExecutor akMessenger, string systemTag, CommunicationManager communicationManager)
            : base(convertor, akMessenger, systemTag, communicationManager)
        {
            transferConfig = ReadDefaultTransferConfig("ModbusSerialTransferConfig.xml");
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

        public override string ExecuteComRequest(string argument)
        {
            // The serial and TCP protocols pass the same three names, so only their convertors
            // make them behave differently.
            return DispatchComRequest(argument, "MBConnectRequest", "MBDisconnectRequest", "MBAbortRequest");
        }

        protected override IProtocolConvertor InstanciateConvertor()
        {
            // Gets only the manager's files manager, whereas the TCP convertor also gets the
            // communication manager itself.
            return new ModbusSerialConvertor(this, communicationManager.FilesManager, systemTag);
        }

        /// <summary>
        /// A serial line's slaves come from the connection, not from the topology.
        /// </summary>
        public override void OnTopologyChanged(string eventsArgs, string absolutDataPath)
        {
        }
    }
}
