/*
 * Carries a channel id and a trace id as event arguments, both fixed at construction.
 */
using System;

namespace Oscilloscope.Graph
{
    public class TraceEventArgs : EventArgs
    {
        private readonly string channelId;
        private readonly string traceId;

        public string TraceId
        {
            get { return this.traceId; }
        }

        public string ChannelId
        {
            get
            {
                return this.channelId;
            }
        }

        /// <summary>
        /// Neither id is checked, so null values pass through unchanged.
        /// </summary>
        public TraceEventArgs(string channelId,  string traceId)
        {
            this.channelId = channelId;
            this.traceId = traceId;
        }
    }
}
