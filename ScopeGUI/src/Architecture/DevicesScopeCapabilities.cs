/*
 * Holds the combined capabilities of every device in the tree for one scope type, as plain
 * settable values plus lists that are exposed by reference and have no setter, so callers clear
 * and refill them in place. DeviceParameterService keeps one instance per scope type. On each
 * update it calls ResetAll and then merges in the settings of every device that supports this
 * scope type. While IsReseted is true, the first such device's values are copied in directly. Each
 * later device narrows the lists by intersection and the limits by minimum, while some trigger and
 * capture flags are ORed together.
 */
using System.Collections.Generic;
using ScopeGUI.Controller;
using ScopeGUI.Architecture.ScopeModel;

namespace ScopeGUI.Architecture
{
    public class DevicesScopeCapabilities : IDevicesScopeCapabilities
    {
        /// <summary>
        /// Set once by the constructor and never changed afterwards.
        /// </summary>
        private readonly ScopeType scopeType;

        #region Private Fields
        private bool m_scopeTypeSupported = false;
        private bool m_remainingTimeSupported = false;
        private bool m_persistTraceData = false;
        /// <summary>
        /// A null value means no shared unit. The merge also sets it to null, and clears
        /// RemainingTimeSupported, when two supporting devices report different units.
        /// </summary>
        private string m_remainingTimeUnit = null;
        /// <summary>
        /// Starts out true so that a new instance acts like a freshly reset one. The first
        /// supporting device then copies its lists in, instead of intersecting them with empty
        /// lists, which would always leave them empty.
        /// </summary>
        private bool m_isReseted = true;
        private bool m_captureDataSupported = false;
        /// <summary>
        /// Narrowed by minimum, but only against devices that report data capture support.
        /// </summary>
        private int m_maxSupportedCapturedData = 0;
        /// <summary>
        /// Narrowed by minimum across supporting devices. For example, devices with 8 and 4
        /// channels give 4.
        /// </summary>
        private int m_maxSupportedChannels = 0;
        /// <summary>
        /// Unlike the limits above, this one is summed during the merge. Devices with 3 and 5
        /// configurable parameters give 8. ResetAll does not clear it, so the first device merged
        /// after a reset overwrites it.
        /// </summary>
        private int m_maxSupportedSettings = 0;
        private bool m_forceTriggerSupported = false;
        private bool m_triggerDisableSupported = false;
        private bool m_multiTriggerSupported = false;
        /// <summary>
        /// The merge intersects this list and the others below with a nested loop. It adds an item
        /// once for every equal item in the other list, so duplicates in either list come through
        /// more than once.
        /// </summary>
        private readonly List<RateDuration> m_supportedRates = new List<RateDuration>();
        private readonly List<Preset> m_supportedPresetRates = new List<Preset>();
        private readonly List<Rdc> m_supportedRdc = new List<Rdc>();
        private readonly List<EnumDataObject> m_supportedTriggerModes = new List<EnumDataObject>();
        private readonly List<EnumDataObject> m_supportedTriggerTypes = new List<EnumDataObject>();
        private readonly List<RateDuration> m_supportedTriggerDelays = new List<RateDuration>();
        private readonly List<RateDuration> m_supportedTriggerFilters = new List<RateDuration>();
        private readonly List<RateDuration> m_supportedDurations = new List<RateDuration>();
        private readonly List<EnumDataObject> m_supportedTriggerConditions = new List<EnumDataObject>();
        #endregion

        public DevicesScopeCapabilities(ScopeType scope)
        {
            scopeType = scope;
        }
        #region Properties

        /// <summary>
        /// The merge sets this to true once any device supports the scope type.
        /// DeviceParameterService reads the fast scope's value to choose the default active scope.
        /// </summary>
        public bool ScopeTypeSupported
        {
            get { return m_scopeTypeSupported; }
            set { m_scopeTypeSupported = value; }
        }

        public bool RemainingTimeSupported
        {
            get
            {
                return m_remainingTimeSupported;
            }
            set
            {
                m_remainingTimeSupported = value;
            }
        }

        public string RemainingTimeUnit
        {
            get
            {
                return m_remainingTimeUnit;
            }
            set
            {
                m_remainingTimeUnit = value;
            }
        }

        public bool PersistTraceData
        {
            get
            {
                return m_persistTraceData;
            }
            set
            {
                m_persistTraceData = value;
            }
        }

        /// <summary>
        /// Tells the merge whether to copy the next device's values or intersect with them. The
        /// merge sets it back to false after the first copy.
        /// </summary>
        public bool IsReseted
        {
            get
            {
                return m_isReseted;
            }
            set
            {
                m_isReseted = value;
            }
        }

        public bool CaptureDataSupported
        {
            get
            {
                return m_captureDataSupported;
            }
            set
            {
                m_captureDataSupported = value;
            }
        }

        public int MaxSupportedCapturedData
        {
            get
            {
                return m_maxSupportedCapturedData;
            }
            set
            {
                m_maxSupportedCapturedData = value;
            }
        }

        public int MaxSupportedChannels
        {
            get
            {
                return m_maxSupportedChannels;
            }
            set
            {
                m_maxSupportedChannels = value;
            }
        }

        public int MaxSupportedSettings
        {
            get
            {
                return m_maxSupportedSettings;
            }
            set
            {
                m_maxSupportedSettings = value;
            }
        }

        public bool ForceTriggerSupported
        {
            get
            {
                return m_forceTriggerSupported;
            }
            set
            {
                m_forceTriggerSupported = value;
            }
        }

        public bool TriggerDisableSupported
        {
            get
            {
                return m_triggerDisableSupported;
            }
            set
            {
                m_triggerDisableSupported = value;
            }
        }

        public bool MultiTriggerSupported
        {
            get
            {
                return m_multiTriggerSupported;
            }
            set
            {
                m_multiTriggerSupported = value;
            }
        }

        public List<RateDuration> SupportedRates
        {
            get
            {
                return m_supportedRates;
            }
        }

        public List<Preset> SupportedPresetRates
        {
            get
            {
                return m_supportedPresetRates;
            }
        }

        public List<Rdc> SupportedRdc
        {
            get
            {
                return m_supportedRdc;
            }
        }

        public List<EnumDataObject> SupportedTriggerModes
        {
            get
            {
                return m_supportedTriggerModes;
            }
        }

        public List<EnumDataObject> SupportedTriggerTypes
        {
            get
            {
                return m_supportedTriggerTypes;
            }
        }

        public List<RateDuration> SupportedTriggerDelays
        {
            get
            {
                return m_supportedTriggerDelays;
            }
        }

        public List<RateDuration> SupportedTriggerFilters
        {
            get
            {
                return m_supportedTriggerFilters;
            }
        }

        public List<RateDuration> SupportedDurations
        {
            get
            {
                return m_supportedDurations;
            }
        }

        public List<EnumDataObject> SupportedTriggerConditions
        {
            get
            {
                return m_supportedTriggerConditions;
            }
        }

        public ScopeType ScopeType
        {
            get
            {
                return scopeType;
            }
        }
        #endregion

        /// <summary>
        /// Must run before a full merge pass. Otherwise the intersections and minimums would still
        /// include devices that have since been removed. PersistTraceData and MaxSupportedSettings
        /// are left as they are. Setting IsReseted to true makes the next merged device overwrite
        /// them.
        /// </summary>
        public void ResetAll()
        {
            m_scopeTypeSupported = false;
            m_remainingTimeSupported = false;
            m_remainingTimeUnit = null;
            m_captureDataSupported = false;
            m_maxSupportedCapturedData = 0;
            m_maxSupportedChannels = 0;
            m_forceTriggerSupported = false;
            m_triggerDisableSupported = false;
            m_multiTriggerSupported = false;
            m_supportedRates.Clear();
            m_supportedPresetRates.Clear();
            m_supportedRdc.Clear();
            m_supportedTriggerModes.Clear();
            m_supportedTriggerTypes.Clear();
            m_supportedTriggerDelays.Clear();
            m_supportedTriggerFilters.Clear();
            m_supportedDurations.Clear();
            m_supportedTriggerConditions.Clear();
            m_isReseted = true;
        }
    }
}
