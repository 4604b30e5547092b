/*
 * Keeps the four trace slots of one scope channel and mirrors them into a channel link parameter
 * from the parameters model. The constructor creates four null slots and reads the ActiveTrace and
 * Trace1..Trace4 attributes. After that, AddTraceData fills a slot and writes the trace id into
 * the matching TraceN attribute, RemoveTraceData and RemoveKeepTraceData mark traces Free, and the
 * ActiveTrace setter writes the active slot number back to the model. ActiveTrace and AddTraceData
 * address slots from 1, while RemoveTraceData and the Traces list address them from 0. The second
 * AddTraceData overload uses the channel parameter info stored by the first overload or by
 * ChannelParamInfo.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Parameters;

using ScopeGUI.Properties;

namespace ScopeGUI.Architecture.ScopeModel
{
    /// <summary>
    /// Rrpresents the channel parameter data linked with the scope GUI
    /// and its traces
    /// </summary>
    public class ChannelData
    {
        /// <summary>
        /// Random GUID string created per instance in the constructor; it is never read from or
        /// written to the model, so each new ChannelData gets a different Id.
        /// </summary>
        private readonly string id;
        private readonly IParameter channelLinkParameter;

        // Trace (1..4) data
        private readonly List<TraceData> traceList = new List<TraceData>(4);

        /// <summary>
        /// Cached copy of the ActiveTrace model attribute; the setter writes both together.
        /// </summary>
        private int activeTrace;
        private string channelLinkName;

        /// <summary>
        /// Joins the sampling duration and rate with a '$': a duration of 10 and a rate of 100 give
        /// "10$100".
        /// </summary>
        private const string CONFIG_DESCRIPTION_FORMAT = "{0}${1}";
        /// <summary>
        /// Read by the second AddTraceData overload; set by the first overload or the property
        /// setter, and reset to null when ActiveTrace becomes 0.
        /// </summary>
        private ChannelParameterInfo channelParamInfo;

        // active trace (1..4), 0 is none
        private Int32Attribute modelActiveTrace;

        // trace data
        private StringAttribute modelTrace1;
        private StringAttribute modelTrace2;
        private StringAttribute modelTrace3;
        private StringAttribute modelTrace4;

        /// <summary>
        /// Initializes a new instance of the <see cref="ChannelData"/> class.
        /// </summary>
        /// <param name="channelLinkParameter">The channel link parameter.</param>
        public ChannelData(IParameter channelLinkParameter)
        {
            this.id = Guid.NewGuid().ToString();
            this.channelLinkParameter = channelLinkParameter;

            // Reserve 4 space for traces
            this.traceList.Add(null);
            this.traceList.Add(null);
            this.traceList.Add(null);
            this.traceList.Add(null);

            // Runs last because it reads the channel link parameter stored above; the trace slots
            // stay null, since LoadModel restores only the active slot number and not the traces.
            LoadModel();
        }

        public string Id
        {
            get { return this.id; }
        }

        /// <summary>
        /// Gets the 4 traces.
        /// </summary>
        public List<TraceData> Traces
        {
            get { return traceList; }
        }

        /// <summary>
        /// Gets the currently active trace data (returns null if no trace is active).
        /// </summary>
        public TraceData ActiveTraceData
        {
            // Maps the 1-based ActiveTrace to its 0-based slot, so ActiveTrace 3 returns
            // traceList[2]; the result is null for 0 or for a slot that was never filled.
            get { return ActiveTrace > 0 ? traceList[ActiveTrace - 1] : null; }
        }

        public string ChannelLinkName
        {
            get { return this.channelLinkName; }
        }

        /// <summary>
        /// Indicates the currently active trace (1..4): 0 means no trace is active at the moment.
        /// </summary>
        public int ActiveTrace
        {
            get { return this.activeTrace; }
            set
            {
                // Assigning the current value returns here, so the model attribute is not written
                // again.
                if (this.activeTrace == value)
                {
                    return;
                }
                int active = value;

                // Values above 4 wrap back to slot 1 and drop the data points of the trace in slot
                // 0; setting 5 leaves ActiveTrace at 1 with traceList[0] emptied.
                if (active > 4)
                {
                    active = 1;
                    traceList[0].ClearDataPoints();
                }
                // safe since we already check value before
                this.activeTrace = active;
                // The model receives the stored value, so after a wrap it holds 1, not the
                // requested number.
                this.modelActiveTrace.Value = this.activeTrace;

                // clear trace data if channel is set to None
                if (this.activeTrace == 0)
                {
                    // Turning the channel off blanks all four model trace ids and forgets the
                    // parameter info, so the second AddTraceData overload needs ChannelParamInfo
                    // to be set again before it is called.
                    this.modelTrace1.Value = string.Empty;
                    this.modelTrace2.Value = string.Empty;
                    this.modelTrace3.Value = string.Empty;
                    this.modelTrace4.Value = string.Empty;
                    this.channelParamInfo = null;
                }
            }
        }

        /// <summary>
        /// Gets channel parameter info.
        /// </summary>
        public ChannelParameterInfo ChannelParamInfo
        {
            get { return channelParamInfo; }
            set { channelParamInfo = value; }
        }

        /// <summary>
        /// Loads this instance from the model.
        /// </summary>
        private void LoadModel()
        {
            // Reads the link name and the attribute handles once; the explicit casts throw
            // InvalidCastException if an attribute has another type. activeTrace is assigned
            // directly rather than through the setter, so loading does not write the model back.
            this.channelLinkName = this.channelLinkParameter.Id;

            // Get attributes
            this.modelActiveTrace = (Int32Attribute)this.channelLinkParameter.GetAttribute("ActiveTrace");
            this.modelTrace1 = (StringAttribute)this.channelLinkParameter.GetAttribute("Trace1");
            this.modelTrace2 = (StringAttribute)this.channelLinkParameter.GetAttribute("Trace2");
            this.modelTrace3 = (StringAttribute)this.channelLinkParameter.GetAttribute("Trace3");
            this.modelTrace4 = (StringAttribute)this.channelLinkParameter.GetAttribute("Trace4");

            // Update fields.
            this.activeTrace = this.modelActiveTrace.Value;
        }

        /// <summary>
        /// Fills the 1-based slot index with traceData. It copies the device name, path, unit and
        /// caption into the trace; the caption falls back to the parameter Id when the first
        /// caption is null or empty. It also copies the active scope's settings strings and
        /// sampling description, and keeps channelParameterInfo for later calls of the other
        /// overload.
        /// </summary>
        internal void AddTraceData(int index, ChannelParameterInfo channelParameterInfo, TraceData traceData,
                                   IScopeConfiguration iScopeConfiguration)
        {
            if (traceData == null
                || channelParameterInfo == null
                || index < 0)
            {
                throw new ArgumentNullException();
            }

            channelParamInfo = channelParameterInfo;

            // Setup parameter details to trace data
            traceData.ParameterDeviceName = channelParameterInfo.DeviceName;
            traceData.ParameterPath = channelParameterInfo.Path;

            traceData.AxisLabelX = Resources.Label_AxisXUnit;
            traceData.AxisLabelY = channelParameterInfo.Unit;

            // First check label
            traceData.Name = string.IsNullOrEmpty(channelParameterInfo.ParameterCaption(0))
                                 ? channelParameterInfo.Id
                                 : channelParameterInfo.ParameterCaption(0);

            // The trace receives the settings strings that the active scope returns at the moment
            // of this call.
            traceData.ParametersSettingsDeviceNames = iScopeConfiguration.ActiveScope.SettingsData.ModelParameterDeviceNamesList;
            traceData.ParametersSettingsPaths = iScopeConfiguration.ActiveScope.SettingsData.ModelParametersList;
            traceData.ParametersSettingsValues = iScopeConfiguration.ActiveScope.SettingsData.ModelParametersValues;

            traceData.ConfigDescription = string.Format(
                CONFIG_DESCRIPTION_FORMAT,
                iScopeConfiguration.ActiveScope.Sampling.Duration,
                iScopeConfiguration.ActiveScope.Sampling.Rate);

            // The logged index is still the caller's 1-based value.
            Debug.WriteLine(string.Format
                ("Scope::ChannelData::AddTraceData(int {0}, ChannelParameterDeviceName {1}, ChannelParameterInfo {2}, TraceData {3})",
                 index, channelParameterInfo.DeviceName, channelParameterInfo.Path, traceData.ParameterPath));

            // Converts the 1-based slot to a list index: index 1 stores into traceList[0] and
            // Trace1.
            index--;

            // Replace trace data
            traceList[index] = traceData;

            // Change Id
            switch (index)
            {
                // Each slot has its own model attribute; the list index picks which TraceN
                // attribute receives the trace id.
                case 0:
                    this.modelTrace1.Value = traceData.TraceId;
                    break;

                case 1:
                    this.modelTrace2.Value = traceData.TraceId;
                    break;

                case 2:
                    this.modelTrace3.Value = traceData.TraceId;
                    break;

                case 3:
                    this.modelTrace4.Value = traceData.TraceId;
                    break;
            }
        }

        /// <summary>
        /// Works like the overload above but takes the device name, path, unit and caption from the
        /// stored channelParamInfo, so that field must be set before this call; it checks
        /// iScopeConfiguration for null instead of the parameter info.
        /// </summary>
        internal void AddTraceData(int index, TraceData traceData, IScopeConfiguration iScopeConfiguration)
        {
            if (traceData == null
                || iScopeConfiguration == null
                || index < 0)
            {
                throw new ArgumentNullException();
            }

            // Setup parameter details to trace data
            traceData.ParameterDeviceName = this.channelParamInfo.DeviceName;
            traceData.ParameterPath = this.channelParamInfo.Path;

            traceData.AxisLabelX = Resources.Label_AxisXUnit;
            traceData.AxisLabelY = this.channelParamInfo.Unit;

            // First check label
            traceData.Name = string.IsNullOrEmpty(this.channelParamInfo.ParameterCaption(0))
                                 ? this.channelParamInfo.Id
                                 : this.channelParamInfo.ParameterCaption(0);

            traceData.ParametersSettingsDeviceNames =
                iScopeConfiguration.ActiveScope.SettingsData.ModelParameterDeviceNamesList;
            traceData.ParametersSettingsPaths = iScopeConfiguration.ActiveScope.SettingsData.ModelParametersList;
            traceData.ParametersSettingsValues = iScopeConfiguration.ActiveScope.SettingsData.ModelParametersValues;

            traceData.ConfigDescription =
                string.Format(
                    CONFIG_DESCRIPTION_FORMAT,
                    iScopeConfiguration.ActiveScope.Sampling.Duration,
                    iScopeConfiguration.ActiveScope.Sampling.Rate);

            Debug.WriteLine(string.Format
                ("Scope::ChannelData::AddTraceData(int {0}, ChannelParameterDeviceName {1}, ChannelParameterInfo {2}, TraceData {3})",
                 index, channelParamInfo.DeviceName, channelParamInfo.Path, traceData.ParameterPath));

            // Converts the 1-based slot to a list index, as in the other overload.
            index--;

            // Replace trace data
            this.traceList[index] = traceData;

            // Change Id
            switch (index)
            {
                case 0:
                    this.modelTrace1.Value = traceData.TraceId;
                    break;

                case 1:
                    this.modelTrace2.Value = traceData.TraceId;
                    break;

                case 2:
                    this.modelTrace3.Value = traceData.TraceId;
                    break;

                case 3:
                    this.modelTrace4.Value = traceData.TraceId;
                    break;
            }
        }

        /// <summary>
        /// Unlike AddTraceData, index is used directly as a 0-based list index. The slot keeps its
        /// TraceData, which is only marked Free, and the model TraceN id is left as it is; an empty
        /// slot is skipped.
        /// </summary>
        internal void RemoveTraceData(int index)
        {
            if (index < 0)
            {
                throw new ArgumentOutOfRangeException();
            }

            // Remove trace data
            if (this.traceList[index] != null)
            {
                this.traceList[index].Type = TraceType.Free;
            }
        }

        /// <summary>
        /// Keeps only the active trace. Every other filled slot is marked Free, the active trace is
        /// swapped into slot 0 with its id copied to Trace1, ActiveTrace becomes 1, and Trace2 to
        /// Trace4 are blanked. With ActiveTrace 3, the trace in slot 2 moves to slot 0 and the
        /// former slot 0 trace, now Free, moves to slot 2. With ActiveTrace 0 no slot matches, so
        /// every filled slot is freed and no swap happens.
        /// </summary>
        public void RemoveKeepTraceData()
        {
            int slotNumber = 1;
            foreach (TraceData traceData in this.traceList)
            {
                if (traceData != null)
                {
                    // slotNumber counts slots 1-based so it can be compared with ActiveTrace.
                    if (slotNumber != this.ActiveTrace)
                    {
                        traceData.Type = TraceType.Free;
                    }
                }
                slotNumber++;
            }

            // The old slot 0 trace is saved before the swap overwrites it.
            TraceData firstTrace = this.traceList[0];
            TraceData untouchedTrace = null;

            switch (this.ActiveTrace)
            {
                case 1:
                    {
                        // do nothing
                        break;
                    }
                case 2:
                    {
                        untouchedTrace = this.traceList[1];
                        this.traceList[0] = untouchedTrace;
                        this.traceList[1] = firstTrace;

                        // Trace1 must take the kept id before Trace2 to Trace4 are blanked below,
                        // or the id would be lost.
                        this.modelTrace1.Value = this.modelTrace2.Value;
                        break;
                    }
                case 3:
                    {
                        untouchedTrace = this.traceList[2];
                        this.traceList[0] = untouchedTrace;
                        this.traceList[2] = firstTrace;

                        this.modelTrace1.Value = this.modelTrace3.Value;
                        break;
                    }
                case 4:
                    {
                        untouchedTrace = this.traceList[3];
                        this.traceList[0] = untouchedTrace;
                        this.traceList[3] = firstTrace;

                        this.modelTrace1.Value = this.modelTrace4.Value;
                        break;
                    }
            }

            // When ActiveTrace was already 1 the setter returns early and writes nothing;
            // otherwise it stores 1 in the model.
            this.ActiveTrace = 1;
            this.modelTrace2.Value = string.Empty;
            this.modelTrace3.Value = string.Empty;
            this.modelTrace4.Value = string.Empty;
        }
    }
}
