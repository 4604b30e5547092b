/*
 * Declares what a protocol's convertor must do. For each connect, disconnect and transaction step,
 * one method turns the kernel's PS3 XML into an FDT string and another turns the FDT reply back;
 * each reads an XmlReader and returns the converted text, with channel queries alongside.
 */
using System.Collections.Generic;
using System.Xml;

namespace TechnologicalKernel.Communication.Protocols
{
    /// <summary>
    /// Turns one protocol's buffers between the kernel's format and the FDT communication format.
    /// </summary>
    public interface IProtocolConvertor
    {
        string GetManagedProtocolId();

        string FromPS3DeviceIdentificationToFdt(string fromPS3DeviceIdentificationToFdt);

        string ToFdtConnectionRequest(XmlReader ps3ComRequest);

        string ToPs3ConnectionResponse(XmlReader fdtComResponse);

        string ToFdtDisconnectionRequest(XmlReader ps3DisconnectRequest);

        string ToPs3DisconnectionResponse(XmlReader fdtComResponse);

        string ToFdtTransactionRequest(XmlReader ps3ComRequest);

        string ToPs3TransactionResponse(XmlReader fdtComRequest);

        string ToAbortRequest(XmlReader ps3Request);

        string ToPs3ConnectionInfo(XmlReader fdtConnectionInfo);

        /// <summary>
        /// Unlike the other conversions, this one writes into a writer that the caller supplies and
        /// returns nothing.
        /// </summary>
        void AppendConnectionInfo(XmlWriter outputWriter, XmlReader ps3Information);

        bool SupportsProcessChannel();

        void AppendChannelReference(XmlWriter writer);

        Dictionary<string, string> GetChannels();

        string GetBasicChannelParameter(string channelId);
    }
}
