/*
 * Event data carrying a ChannelData and a boolean keep-trace flag, both fixed in the constructor.
 */
using System;

namespace ScopeGUI.Architecture.ScopeModel
{
    public class KeepTraceChangedEventArgs : EventArgs
    {
        private readonly ChannelData channelInfoData;
        private readonly bool keepTraceActive;

        public KeepTraceChangedEventArgs(ChannelData channelData, bool keepTrace)
        {
            channelInfoData = channelData;
            keepTraceActive = keepTrace;
        }

        public ChannelData ChannelInfoData
        {
            get { return channelInfoData; }
        }

        public bool KeepTraceActive
        {
            get { return keepTraceActive; }
        }
    }
}
