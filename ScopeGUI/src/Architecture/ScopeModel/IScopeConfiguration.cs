/*
 * Models the scope's whole configuration: the slow and fast scope information with one of them
 * active, trigger enumerations with their option lists, channel links, and trace data reached by
 * id, name or index. Changes to traces are announced through events for updates, cleared points,
 * imports, removals and the keep-trace flag. Utility.SaveScopeConfiguration reads DtmId,
 * UsedDevices, ActiveScopeType, both scope informations and the active scope's channels to write
 * the configuration file.
 */
using System;
using System.Collections.Generic;
using ParametersManager.Valorizations.Attributes.Enum;

namespace ScopeGUI.Architecture.ScopeModel
{
    /// <summary>
    /// The scope's configuration model, as the brick registers it in its service manager.
    /// </summary>
    public interface IScopeConfiguration
    {
        ScopeAcquisition Acquisition { get; }
        TraceDisplayType ActiveDisplayType { get; set; }
        ScopeInformation ActiveScope { get; }
        ScopeType ActiveScopeType { get; set; }
        /// <summary>
        /// UsedDevices is a single string, while devices are added and removed one name at a time
        /// through these methods.
        /// </summary>
        void AddToUsedDevices(string deviceName);
        List<ChannelData> ChannelLinkList { get; set; }
        string DtmId { get; set; }
        ScopeInformation FastScope { get; set; }
        FftSettings FftSetting { get; set; }
        UInt32EnumAttribute FmkTriggerConditionType { get; }
        List<EnumDataObject> FmkTriggerConditionTypeList { get; }
        UInt32EnumAttribute FmkTriggerMode { get; }
        List<EnumDataObject> FmkTriggerModeList { get; }
        UInt32EnumAttribute FmkTriggerMultiConditionLinks { get; }
        List<EnumDataObject> FmkTriggerMultiConditionLinksList { get; }
        /// <summary>
        /// GetFreeTrace, GetTraceData and GetUsedTrace reach trace data by availability, by id or
        /// by index among the used traces.
        /// </summary>
        TraceData GetFreeTrace();
        TraceData GetTraceData(string traceId);
        TraceData GetUsedTrace(int index);
        bool ImportTrace(string fileName);
        bool IsModelReloadedFromfile { get; }
        bool KeepTrace { get; set; }
        event EventHandler<KeepTraceChangedEventArgs> KeepTraceChanged;
        void LoadModel();
        void ReInitializeChannelProperties(ScopeType scopeType);
        void ReLoadModel(bool complete);
        void ReLoadModel();
        void ReconfigureKeepTrace();
        void RemovedFromUsedDevices(string deviceName);
        void SetFreeTraceById(string traceId);
        void SetFreeTraceByName(string traceName);
        void SetTraceDataPersistanceSate(bool state);
        ScopeInformation SlowScope { get; set; }
        List<TraceData> TraceDataList { get; set; }
        event EventHandler TraceDataPointsCleared;
        event EventHandler<TraceDataUpdateEventArgs> TraceDataUpdated;
        event EventHandler TraceImported;
        event EventHandler<TraceRemovedEventArgs> TraceRemoved;
        void UpdateTraceDataParameterSettings();
        string UsedDevices { get; set; }
        // Read by the scope panel's widgets.
        List<EnumDataObject> FmkTriggerViewsList { get; }
        bool IsTraceDataPersisted { get; }
        void InitializeTraceDataPersistedState();
        void IncrementNextActiveTrace();
        void ResetNextActiveTrace();
    }
}
