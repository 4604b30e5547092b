/*
 * Handles the abort request for a Modbus connection. Both the native and the PS3 encoders take the
 * connection id from the first argument and remove it from the owning protocol's connection map.
 * After that, CanAcceptRequest and OnDisconnectedWhenEncapsulated no longer count the id.
 */
using System;
using System.Xml;
using System.Diagnostics;
using ArchitectureLayer.Architecture;
using RENLAVO.ModbusProtocol;

namespace RENLAVO.ModbusProtocol.Requests
{
    /// <summary>
    /// This Class performes the abortion's treatment relatively to the Modbus protocol.
    /// <para>Request's id added at instantiation.</para>
    /// </summary>
    class AbortRequest : SimpleRequestFoMB
    {
        #region Constants

        const string REQUEST_ID = "AbortRequest";

        #endregion "Constants"

        #region Constructor

        public AbortRequest(IKernel kernel, ModbusProtocol protocolOwner)
            : base(REQUEST_ID, kernel, protocolOwner)
        { }

        #endregion "Constructor"

        #region Request native format abstract methods overloaded

        /// <summary>
        /// Produces no native frame; removing the connection id is the only effect.
        /// </summary>
        public override byte[] EncodeInNativeFormat(params object[] arguments)
        {
            string connectionId = Utilities.ConvertIntoString(arguments[0]);
            this.mbProtocol.RemoveConnectionId(connectionId);
            return null;
        }

        public override object[] DecodeNativeFormat(byte[] response)
        {
            return null;
        }

        #endregion "Request native format abstract methods overloaded"

        #region Request PS3 format abstract methods overloaded

        /// <summary>
        /// Builds an MBAbortRequest element with the connectionId attribute. Encoding also removes
        /// the id from the protocol's map as a side effect.
        /// </summary>
        public override string EncodeInPS3Format(object[] arguments)
        {
            XmlElement rootNode = Utilities.CreateRootXmlElement(XmlConstant._ROOT_XML_MB_ABORT_REQUEST);
            string connectionId = Utilities.ConvertIntoString(arguments[0]);
            rootNode.SetAttribute(XmlConstant._ATTRIBUTE_XML_CONNECTION_ID, connectionId);
            Debug.Assert(connectionId != null);
            Debug.Assert(connectionId != string.Empty);
            this.mbProtocol.RemoveConnectionId(connectionId);
            return rootNode.OwnerDocument.InnerXml;
        }

        public override object[] DecodeFromPS3Format(string response)
        {
            // Abort Request Protocol does nothing
            // It's just a message transfer
            throw new NotImplementedException();
        }
        #endregion

    }
}
