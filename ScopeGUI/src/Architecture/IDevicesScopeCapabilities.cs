/*
 * Holds the limits and option lists that one scope type advertises. These are flags for optional
 * features, maximum counts of channels, settings and captured data, and lists of allowed rates,
 * durations, presets, trigger delays, filters, modes, types and conditions. ScopeType is read-only
 * while the other values are settable, so an instance stays tied to one scope type.
 */
using System.Collections.Generic;
using ScopeGUI.Architecture.ScopeModel;
using ScopeGUI.Controller;

namespace ScopeGUI.Architecture
{
    /// <summary>
    /// What the devices' scope of one type (fast or slow) supports.
    /// </summary>
    public interface IDevicesScopeCapabilities
    {
        bool CaptureDataSupported { get; set; }
        bool ForceTriggerSupported { get; set; }
        bool IsReseted { get; set; }
        int MaxSupportedCapturedData { get; set; }
        int MaxSupportedChannels { get; set; }
        int MaxSupportedSettings { get; set; }
        bool MultiTriggerSupported { get; set; }
        bool PersistTraceData { get; set; }
        bool RemainingTimeSupported { get; set; }
        string RemainingTimeUnit { get; set; }
        void ResetAll();
        ScopeType ScopeType { get; }
        bool ScopeTypeSupported { get; set; }
        /// <summary>
        /// The list properties have only getters, so through this interface their contents are
        /// changed in place rather than reassigned.
        /// </summary>
        List<RateDuration> SupportedDurations { get; }
        List<Preset> SupportedPresetRates { get; }
        List<RateDuration> SupportedRates { get; }
        List<Rdc> SupportedRdc { get; }
        List<EnumDataObject> SupportedTriggerConditions { get; }
        List<RateDuration> SupportedTriggerDelays { get; }
        List<RateDuration> SupportedTriggerFilters { get; }
        List<EnumDataObject> SupportedTriggerModes { get; }
        List<EnumDataObject> SupportedTriggerTypes { get; }
        bool TriggerDisableSupported { get; set; }
    }
}
