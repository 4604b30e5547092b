/*
 * Channels widget contract with a ChannelController presenter; besides LoadData, it can highlight
 * one trace, identified by path, device name and trace id, or clear the channel selection.
 */
using System.Collections.Generic;
using System.Drawing;
using ScopeGUI.Architecture;
using ScopeGUI.Architecture.ScopeModel;
using ScopeGUI.Controller;

namespace ScopeGUI.IView
{
    /// <summary>
    /// The channels widget.
    /// </summary>
    public interface IChannelView
    {
        ChannelController Presenter { get; set; }
        bool IsVisible { get; }
        void LoadData(ScopeData.ChannelData channelData, IScopeConfiguration iScopeConfiguration);
        void SelectTrace(string path, string deviceName, string traceId);
        void UnSelectChannels();
    }
}
