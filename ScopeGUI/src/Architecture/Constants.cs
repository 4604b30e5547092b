namespace ScopeGUI.Architecture
{
    using System;

    /// <summary>
    /// Constantes utilisés par l'architecture
    /// </summary>    
    [CLSCompliant(true)]
    public static class Constants
    {
        /// <summary>
        /// Constant Interface Platform
        /// </summary>
        public const string ActiveTrace = "ActiveTrace";

        /// <summary>
        /// Constant pour le string "Auto"
        /// </summary>
        public const string Auto = "Auto";

        /// <summary>
        /// Constant Interface Platform
        /// </summary>
        public const string Capture = "Capture";

        /// <summary>
        /// Constant
        /// </summary>
        public const string CaptureData = "CaptureData";

        /// <summary>
        /// Constant Interface Platform
        /// </summary>
        public const string CaptureDataEnable = "CaptureDataEnable";

        /// <summary>
        /// Constant Interface Platform
        /// </summary>
        public const string Channels = "Channels";

        /// <summary>
        /// Constant pour le string "Color"
        /// </summary>
        public const string Color = "Color";

        /// <summary>
        /// Constant pour le string "Comment"
        /// </summary>
        public const string Comment = "Comment";

        /// <summary>
        /// Constant Interface Platform
        /// </summary>
        public const string ConfigDescription = "ConfigDescription";

        /// <summary>
        /// Constant Interface Platform
        /// </summary>
        public const string DeviceModelName = "DeviceParameters";

        /// <summary>
        /// Constant Interface Platform
        /// </summary>
        public const string DialogPanelAddComment = "AddTraceComment";

        /// <summary>
        /// Constant Interface Platform
        /// </summary>
        public const string DialogPanelFftConfiguration = "FftConfiguration";

        /// <summary>
        /// Constant Interface Platform
        /// </summary>
        public const string DialogPanelSelectParameter = "SelectScopeParameter";

        /// <summary>
        /// Constant Interface Platform
        /// </summary>
        public const string DtmId = "DtmId";

        /// <summary>
        /// Constant pour le string "Enabled"
        /// </summary>
        public const string Enabled = "Enabled";

        /// <summary>
        /// Constant Interface Platform
        /// </summary>
        public const string Expert = "Expert";

        /// <summary>
        /// Constant Interface Platform
        /// </summary>
        public const string Fast = "Fast";

        /// <summary>
        /// Constant Interface Platform
        /// </summary>
        public const string FastChannels = "FastChannels";

        /// <summary>
        /// Constant Interface Platform
        /// </summary>
        public const string FastExpertTrigger1 = "FastExpertTrigger1";

        /// <summary>
        /// Constant Interface Platform
        /// </summary>
        public const string FastExpertTrigger2 = "FastExpertTrigger2";

        /// <summary>
        /// Constant Interface Platform
        /// </summary>
        public const string FastExpertTriggers = "FastExpertTriggers";

        /// <summary>
        /// Constant Interface Platform
        /// </summary>
        public const string FastScope = "FastScope";

        /// <summary>
        /// Constant Interface Platform
        /// </summary>
        public const string FastStandardTrigger1 = "FastStandardTrigger1";

        /// <summary>
        /// Constant Interface Platform
        /// </summary>
        public const string FastStandardTrigger2 = "FastStandardTrigger2";

        /// <summary>
        /// Constant Interface Platform
        /// </summary>
        public const string FastStandardTriggers = "FastStandardTriggers";

        /// <summary>
        /// Constant Interface Platform
        /// </summary>
        public const string FastTriggers = "FastTriggers";

        /// <summary>
        /// Fft number of point to calculate fft
        /// </summary>
        public const int FFT_NUMBER_POINT = 128;

        /// <summary>
        /// Fft Starting Point
        /// </summary>
        public const int FFT_STARTING_POINT = 0;

        /// <summary>
        /// Constant Interface Platform
        /// </summary>
        public const string KeepTraceActivated = "KeepTraceActivated";

        /// <summary>
        /// Constant Interface Platform
        /// </summary>
        public const string LastErrorMessage = "LastErrorMessage";

        /// <summary>
        /// Constant Interface Platform
        /// </summary>
        public const string LastErrorService = "LastErrorService";

        /// <summary>
        /// Constant Interface Platform
        /// </summary>
        public const string LinkedWithCondition = "LinkedWithCondition";

        /// <summary>
        /// Constant Interface Platform
        /// </summary>
        public const string LinkWithNextCondition = "LinkWithNextCondition";

        /// <summary>
        /// Constant Kernel
        /// </summary>
        public const string ParameterDeviceName = "ParameterDeviceName";

        /// <summary>
        /// Constant Interface Platform
        /// </summary>
        public const string ParameterDeviceNamesList = "ParameterDeviceNamesList";

        /// <summary>
        /// Constant Interface Platform
        /// </summary>
        public const string ParameterPath = "ParameterPath";

        /// <summary>
        /// Flag de persistence de la trace.
        /// </summary>
        public const string IS_PERSISTENT = "isPersistent";

        /// <summary>
        /// Constant Interface Platform
        /// </summary>
        public const string TraceDataName = "Name";

        /// <summary>
        /// Constant Interface Platform
        /// </summary>
        public const string ParameterSettings = "ParametersSetting";

        /// <summary>
        /// Constant Interface Platform
        /// </summary>
        public const string ParametersList = "ParametersList";

        /// <summary>
        /// Constant Interface Platform
        /// </summary>
        public const string ParametersSetting = "ParametersSetting";

        /// <summary>
        /// Constant Interface Platform
        /// </summary>
        public const string ParametersSettingsDeviceNames = "ParametersSettingsDeviceNames";

        /// <summary>
        /// Constant Interface Platform
        /// </summary>
        public const string ParametersSettingsPath = "ParametersSettingsPath";

        /// <summary>
        /// Constant Interface Platform
        /// </summary>
        public const string ParametersSettingsValues = "ParametersSettingsValues";

        /// <summary>
        /// Constant Interface Platform
        /// </summary>
        public const string ParametersValues = "ParametersValues";

        /// <summary>
        /// Constant Interface Platform
        /// </summary>
        public const string RemainingRecordingTime = "RemainingRecordingTime";

        /// <summary>
        /// Constant Interface Platform
        /// </summary>
        public const string WindowPoints = "WindowPoints";

        /// <summary>
        /// Constant Interface Platform
        /// </summary>
        public const string Run = "Run";

        /// <summary>
        /// Constant Interface Platform
        /// </summary>
        public const string Sampling = "Sampling";

        /// <summary>
        /// Constant Interface Platform
        /// </summary>
        public const string Scope = "Scope";

        /// <summary>
        /// Constant Interface Platform
        /// </summary>
        public const string ScopeAcquisition = "ScopeAcquisition";

        /// <summary>
        /// Constant Interface Platform
        /// </summary>
        public const string ScopeConfig = "ScopeConfig";

        /// <summary>
        /// Constant Interface Platform
        /// </summary>
        public const string ScopeModelName = "ExtraDataPM";

        /// <summary>
        /// Constant Interface Platform
        /// </summary>
        public const string ScopeTraceChannelLinks = "ScopeTraceChannelLinks";

        /// <summary>
        /// Constant Interface Platform
        /// </summary>
        public const string ScopeTraces = "ScopeTraces";

        /// <summary>
        /// Constant pour le string "Selected"
        /// </summary>
        public const string Selected = "Selected";

        /// <summary>
        /// Constant Interface Platform
        /// </summary>
        public const string SelectedDelay = "SelectedDelay";

        /// <summary>
        /// Constant Interface Platform
        /// </summary>
        public const string SelectedDisplay = "SelectedDisplay";

        /// <summary>
        /// Constant Interface Platform
        /// </summary>
        public const string SelectedDuration = "SelectedDuration";

        /// <summary>
        /// Constant Interface Platform
        /// </summary>
        public const string SelectedFilter = "SelectedFilter";

        /// <summary>
        /// Constant Interface Platform
        /// </summary>
        public const string SelectedMode = "SelectedMode";

        /// <summary>
        /// Constant Interface Platform
        /// </summary>
        public const string SelectedPresetRate = "SelectedPresetRate";

        /// <summary>
        /// Constant Interface Platform
        /// </summary>
        public const string SelectedRate = "SelectedRate";

        /// <summary>
        /// Constant Interface Platform
        /// </summary>
        public const string SelectedScopeType = "SelectedScopeType";

        /// <summary>
        /// Constant Interface Platform
        /// </summary>
        public const string SettingPanel = "SettingPanel";

        /// <summary>
        /// Constant Interface Platform
        /// </summary>
        public const string Single = "Single";

        /// <summary>
        /// Constant Interface Platform
        /// </summary>
        public const string Slow = "Slow";

        /// <summary>
        /// Constant Interface Platform
        /// </summary>
        public const string SlowChannels = "SlowChannels";

        /// <summary>
        /// Constant Interface Platform
        /// </summary>
        public const string SlowExpertTrigger1 = "SlowExpertTrigger1";

        /// <summary>
        /// Constant Interface Platform
        /// </summary>
        public const string SlowExpertTrigger2 = "SlowExpertTrigger2";

        /// <summary>
        /// Constant Interface Platform
        /// </summary>
        public const string SlowExpertTriggers = "SlowExpertTriggers";

        /// <summary>
        /// Constant Interface Platform
        /// </summary>
        public const string SlowScope = "SlowScope";

        /// <summary>
        /// Constant Interface Platform
        /// </summary>
        public const string SlowStandardTrigger1 = "SlowStandardTrigger1";

        /// <summary>
        /// Constant Interface Platform
        /// </summary>
        public const string SlowStandardTrigger2 = "SlowStandardTrigger2";

        /// <summary>
        /// Constant Interface Platform
        /// </summary>
        public const string SlowStandardTriggers = "SlowStandardTriggers";

        /// <summary>
        /// Constant Interface Platform
        /// </summary>
        public const string SlowTriggers = "SlowTriggers";

        /// <summary>
        /// Constant Interface Platform
        /// </summary>
        public const string Standard = "Standard";

        /// <summary>
        /// Constant Interface Platform
        /// </summary>
        public const string StartEnable = "StartEnable";

        /// <summary>
        /// Constant Interface Platform
        /// </summary>
        public const string StartStop = "StartStop";

        /// <summary>
        /// Constant Interface Platform
        /// </summary>
        public const string Status = "Status";

        /// <summary>
        /// Constant Interface Platform
        /// </summary>
        public const string StopEnable = "StopEnable";

        /// <summary>
        /// Constant Interface Platform
        /// </summary>
        public const string Trace = "Trace";

        /// <summary>
        /// Extension de fichier ascii
        /// </summary>
        public const string TRACE_FILE_EXT_ASCII = ".ascii";

        /// <summary>
        /// Extension de fichier csv
        /// </summary>
        public const string TRACE_FILE_EXT_CSV = ".csv";

        /// <summary>
        /// Extension de fichier ps3trace
        /// </summary>
        public const string TRACE_FILE_EXT_PS3TRACE = ".ps3trace";

        /// <summary>
        /// Extension de fichier txt
        /// </summary>
        public const string TRACE_FILE_EXT_TXT = ".txt";

        /// <summary>
        /// Extension de fichier xls
        /// </summary>
        public const string TRACE_FILE_EXT_XLS = ".xls";

        /// <summary>
        /// Constant Interface Platform
        /// </summary>
        public const string Trace1 = "Trace1";

        /// <summary>
        /// Constant Interface Platform
        /// </summary>
        public const string Trace2 = "Trace2";

        /// <summary>
        /// Constant Interface Platform
        /// </summary>
        public const string Trace3 = "Trace3";

        /// <summary>
        /// Constant Interface Platform
        /// </summary>
        public const string Trace4 = "Trace4";

        /// <summary>
        /// Constant Interface Platform
        /// </summary>
        public const string TraceType = "TraceType";

        /// <summary>
        /// Constant Interface Platform
        /// </summary>
        public const string Trigger = "Trigger";

        /// <summary>
        /// Constant Interface Platform
        /// </summary>
        public const string Trigger1 = "Trigger1";

        /// <summary>
        /// Constant Interface Platform
        /// </summary>
        public const string Trigger2 = "Trigger2";

        /// <summary>
        /// Constant Interface Platform
        /// </summary>
        public const string Triggers = "Triggers";

        /// <summary>
        /// Constant pour le string "Type"
        /// </summary>
        public const string Type = "Type";

        /// <summary>
        /// Constant Interface Platform
        /// </summary>
        public const string UnitXLabel = "UnitXLabel";

        /// <summary>
        /// Constant Interface Platform
        /// </summary>
        public const string UnitYLabel = "UnitYLabel";

        /// <summary>
        /// Constant Interface Platform
        /// </summary>
        public const string UsedDevices = "UsedDevices";

        /// <summary>
        /// Constant Interface Platform
        /// </summary>
        public const string UserPreference = "UserPreference";

        /// <summary>
        /// Constant pour le string "value"
        /// </summary>
        public const string value = "value";

        /// <summary>
        /// Constant pour le string "Value1"
        /// </summary>
        public const string Value1 = "Value1";

        /// <summary>
        /// Constant pour le string "Value2"
        /// </summary>
        public const string Value2 = "Value2";

        /// <summary>
        /// Constant pour le string "Value3"
        /// </summary>
        public const string Value3 = "Value3";

        /// <summary>
        /// Constant pour le string "Value4"
        /// </summary>
        public const string Value4 = "Value4";

        /// <summary>
        /// Constant pour le string "Value5"
        /// </summary>
        public const string Value5 = "Value5";

        /// <summary>
        /// Constant pour le string "Visible"
        /// </summary>
        public const string Visible = "Visible";

        /// <summary>
        /// Constant pour le string "Width"
        /// </summary>
        public const string Width = "Width";

        /// <summary>
        /// XmlUtility
        /// </summary>
        public const string XML_ENCODING = "utf-8";

        /// <summary>
        /// XmlUtility
        /// </summary>
        public const string XML_VERSION = "1.0";

        /// <summary>
        /// The number four
        /// </summary>
        public const int NUMBER_FOUR = 4;

        /// <summary>
        /// The number integer
        /// </summary>
        public const int NUMBER_ONE = 1;

        /// <summary>
        /// The number three 
        /// </summary>
        public const int NUMBER_THREE = 3;

        /// <summary>
        /// The number two 
        /// </summary>
        public const int NUMBER_TWO = 2;

        /// <summary>
        /// The number zero 
        /// </summary>
        public const int NUMBER_ZERO = 0;

        /// <summary>
        /// Temps d'attente au trigger mode en espèces : Auto
        /// </summary>
        public const string TRIGGER_MODE_AUTO = "Auto";

        /// <summary>
        /// Temps d'attente au trigger mode en espèces : Single
        /// </summary>
        public const string TRIGGER_MODE_SINGLE = "Single";

        /// <summary>
        /// Temps d'attente au trigger mode en espèces : StartStop
        /// </summary>
        public const string TRIGGER_MODE_START_STOP = "StartStop";

        /// <summary>
        /// Support parameter TriggerSpecifications group
        /// </summary>
        public const string GRP_TRIGGER_SPECIFICATION = "TriggerSpecifications";

        /// <summary>
        /// Support parameter TriggerSpecifications.TriggerViews atribute
        /// </summary>
        public const string ATTR_TRIGGERVIEWS = "TriggerViews";

        /// <summary>
        /// Support parameter TriggerSpecifications.TriggerConditionType atribute
        /// </summary>
        public const string ATTR_TRIGGERCONDITIONTYPE = "TriggerConditionType";

        /// <summary>
        /// Support parameter TriggerSpecifications.LinkWithNextCondition atribute
        /// </summary>
        public const string ATTR_MULTICONDITIONLINKS = "MultiConditionLinks";

        /// <summary>
        /// Support parameter TriggerSpecifications.TriggerMode atribute
        /// </summary>
        public const string ATTR_TRIGGERMODE = "TriggerMode";

        /// <summary>
        /// Support parameter TriggerConditionType specification
        /// </summary>
        public const string TRIGGERS_TYPE_GROWING_EDGE = "GrowingEdge";

        /// <summary>
        /// Support parameter TriggerConditionType specification
        /// </summary>
        public const string TRIGGERS_TYPE_FALLING_EDGE = "FallingEdge";

        /// <summary>
        /// Support parameter TriggerConditionType specification
        /// </summary>
        public const string TRIGGERS_TYPE_FALLING_GROWING_EDGE = "FallingGrowingEdge";

        /// <summary>
        /// Support parameter TriggerConditionType specification
        /// </summary>
        public const string TRIGGERS_TYPE_WINDOWS_OUT = "WindowsOut";

        /// <summary>
        /// Support parameter TriggerConditionType specification
        /// </summary>
        public const string TRIGGERS_TYPE_WINDOWS_IN = "WindowsIn";

        /// <summary>
        /// Support parameter TriggerConditionType 
        /// </summary>
        public const string TRIGGERS_TYPE_BINART_AND = "BinaryAnd";

        /// <summary>
        /// Support parameter TriggerConditionType specification
        /// </summary>
        public const string TRIGGERS_TYPE_BINART_OR = "BinaryOr";

        /// <summary>
        /// Support parameter MultiConditionLinks.LinkWithNextCondition atribute
        /// </summary>
        public const string TRIGGER_CONDITION_AND = "And";

        /// <summary>
        /// Support parameter MultiConditionLinks specification
        /// </summary>
        public const string TRIGGER_CONDITION_OR = "Or";
    }
}
