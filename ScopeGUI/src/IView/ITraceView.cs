/*
 * Graph widget contract. Channels are added, updated and removed either by ChannelData or by trace
 * id, and data points arrive per trace as dictionaries of double pairs. The view can be recolored,
 * shown or hidden per channel, rescaled, and given a sampling duration or window.
 */
using System.Collections.Generic;
using System.Drawing;
using ScopeGUI.Architecture;
using ScopeGUI.Architecture.ScopeModel;
using ScopeGUI.Controller;

namespace ScopeGUI.IView
{
    /// <summary>
    /// The trace (graph) widget.
    /// </summary>
    public interface ITraceView
    {
        TraceController Presenter { get; set; }
        /// <summary>
        /// Uses the same TraceDisplayType as IScopeConfiguration.ActiveDisplayType.
        /// </summary>
        TraceDisplayType DisplayType { get; set; }
        bool FirstRun { get; set; }
        void LoadData(IScopeConfiguration iScopeConfiguration);
        void AddChannel(ChannelData channelData);
        void AddChannel(TraceData traceData);
        void RemoveChannel(ChannelData channelData);
        void RemoveChannel(string traceId);
        void UpdateChannel(ChannelData channelData, bool keepTraceActive);
        void UpdateTrace(string traceId, Dictionary<double, double> data);
        void UpdateTraceData(string traceId, Dictionary<double, double> data);
        /// <summary>
        /// ClearDataPoints has a form for all traces and a form for one trace id.
        /// </summary>
        void ClearDataPoints();
        void ClearDataPoints(string traceId);
        void ChangeTraceSelection(string channelId, bool isSelected);
        void ChangeTraceColor(string channelId, Color channelColor);
        void ShowTrace(string channelId, bool showTrace);
        void SetTraceSampling(double samplingDuration);
        void SetTraceSamplingWindow(double windowSize, double duration);
        void ResetTraceAge(ChannelData channelData);
        void BeginUpdate();
        void EndUpdate();
        void AutoScale();
    }
}
