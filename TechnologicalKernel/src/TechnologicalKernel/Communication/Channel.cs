/*
 * Represents one communication channel as an FDT channel object. It is built from a channel id,
 * its parameters, a basic parameter, a system tag and the protocol id. The channel path is the
 * system tag and the channel id joined by a slash. Which parameter set a caller gets depends on
 * whether it asks for the channel's own protocol.
 */
using System;

using Jigfdt.Fdt100;

namespace TechnologicalKernel.Communication
{
    internal class Channel
        : IFdtChannel
    {
        private readonly string channelId;
        private readonly string channelParameters;
        private readonly string systemTag;
        private readonly string protocolId;
        private string basicChannelParameter;


        public Channel(string channelId, string channelParameters, string systemTag,
            string protocolId, string basicChannelParameter)
        {
            this.channelId = channelId;
            this.channelParameters = channelParameters;
            this.systemTag = systemTag;
            this.protocolId = protocolId;
            this.basicChannelParameter = basicChannelParameter;
        }
        #region IFdtChannelItf Membres
        public string GetChannelParameters(string parameterPath, string protocolId)
        {
            // The protocol id is compared ignoring case, so a lower-cased id from the caller still
            // gets channelParameters. Any other protocol id gets the basic parameter.
            // parameterPath plays no part in the choice.
            if (string.Equals(this.protocolId, protocolId, StringComparison.InvariantCultureIgnoreCase))
            {
                return channelParameters;//PROBLEM :  Parameters in memory follow the 
                //state of the device, here we would like to get back static parameters.
            }
            else
                return basicChannelParameter;

        }


        public string GetChannelPath()
        {
            System.Diagnostics.Debug.WriteLine("IFdtChannel.GetChannelPath called.");
            // For example, system tag "SYS1" and channel id "ch0" give "SYS1/ch0".
            return systemTag+"/"+channelId;
        }


        public bool SetChannelParameters(string parameterPath, string protocolId, string XmlDocument)
        {
            System.Diagnostics.Debug.WriteLine("SetChannelParameters called : parameterPath = '" + parameterPath +
                "', protocolId = '" + protocolId + "' doc = " +XmlDocument+ "'.");
            return true;
        }
        #endregion
    }
}
