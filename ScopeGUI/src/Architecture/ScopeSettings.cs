/*
 * Builds the settings for one scope type, slow or fast, from a parameter model named
 * "DeviceParameters". It reads the support flags and remaining-time attributes from the Scope
 * subgroup that matches the scope type, then collects that subgroup's configurable parameters.
 * After that it has the channel, trigger and capture settings load themselves from the same model.
 * The scope mapping service is fetched once from the ServiceManager and handed to every child
 * settings object and parameter info. When a model provider is given, the constructor loads at
 * once; otherwise nothing is loaded until LoadFromModel is called.
 */
#region

using System.Collections.Generic;
using System.Diagnostics;
using ParametersManager.Architecture;
using ScopeGUI.Properties;
using ScopeGUI.Services;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Groups;

#endregion

namespace ScopeGUI.Architecture
{
    public class ScopeSettings : IParameterModelAware
    {
        #region Constant

        /// <summary>
        /// May be null when built through the two-argument constructor; it is passed unchanged to
        /// the child settings and to the parameter info construction.
        /// </summary>
        private readonly string deviceName;

        private readonly ScopeType scopeType;
        private ChannelSettings channels;
        private IList<IParameterInfo> configurableParameters;
        private CaptureSettings dataCapture;
        private bool remainingTimeSupported;
        private string remainingTimeUnit;
        private bool scopeTypeSupported;
        private bool persistTraceData;
        private TriggerSettings triggers;
        /// <summary>
        /// Resolved from the ServiceManager in the constructor and shared with the channel, trigger
        /// and capture settings and with each SettingParameterInfo.
        /// </summary>
        private ScopeGUI.Architecture.ScopeModel.DeviceScopeAttributeMapping scopeMapping;

        #endregion

        #region Parameters

        #region Configurable Parameters

        /// <summary>
        /// Subgroup names under the scope type's group. LoadFromModel uses the Slow name for
        /// ScopeType.SlowScope and the Fast name for every other scope type.
        /// </summary>
        private const string _GrpFastSettingsParameter = "FastSupportedParametersSettings";
        private const string _GrpSlowSettingsParameter = "SlowSupportedParametersSettings";

        #endregion

        #region Remaining time

        private const string _RamainingRecordingTimeType = "RemainingRecordingTimeType";
        private const string _RemainingRecordingTimeSupported = "SupportedRemainingRecordingTime";
        private const string _ScopeTypeSupported = "ScopeTypeSupported";
        private const string _PersistTraceData = "PersistTraceData";

        #endregion

        #endregion

        #region Contructor

        /// <summary>
        /// Passes null for both the model provider and the device name, so LoadFromModel does not
        /// run and Channels, Triggers and DataCapture stay null until it is called. servicesManager
        /// is still used to resolve the mapping.
        /// </summary>
        public ScopeSettings(ScopeType scopeType, ServiceManager servicesManager)
            : this(scopeType, null, null, servicesManager)
        {
        }

        public ScopeSettings(ScopeType scopeType, IParametersManagerPort modelProvider, string deviceName,
            ServiceManager servicesManager)
        {
            this.scopeType = scopeType;
            // Starts empty; LoadFromModel appends the parameters it finds to this list.
            this.configurableParameters = new List<IParameterInfo>();
            this.deviceName = deviceName;
            this.scopeMapping = servicesManager.GetService<ScopeGUI.Architecture.ScopeModel.DeviceScopeAttributeMapping>();

            // The load result is ignored here. A missing group or an unsupported scope type leaves
            // the flags at false.
            if (modelProvider != null)
            {
                LoadFromModel(modelProvider, servicesManager);
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets a value indicating whether the application show the "remainingTime" value and update it in Recording.
        /// </summary>
        public bool RemainingTimeSupported
        {
            get { return this.remainingTimeSupported; }
            set { remainingTimeSupported = value; }
        }

        /// <summary>
        /// Gets or sets the remaining time unit.
        /// </summary>
        public string RemainingTimeUnit
        {
            get { return this.remainingTimeUnit; }
            set { remainingTimeUnit = value; }
        }

        /// <summary>
        /// Gets or sets the list of configurable parameters.
        /// </summary>
        public IList<IParameterInfo> ConfigurableParameters
        {
            get { return this.configurableParameters; }
            set { configurableParameters = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the device support the scope.
        /// </summary>
        public bool ScopeTypeSupported
        {
            get { return this.scopeTypeSupported; }
            set { scopeTypeSupported = value; }
        }

        public ChannelSettings Channels
        {
            get { return this.channels; }
            set { this.channels = value; }
        }

        public CaptureSettings DataCapture
        {
            get { return this.dataCapture; }
            set { this.dataCapture = value; }
        }

        public TriggerSettings Triggers
        {
            get { return this.triggers; }
            set { this.triggers = value; }
        }

        public bool PersistTraceData
        {
            get { return persistTraceData; }
            set { persistTraceData = value; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Returns false when the model, the "Scope" group or the scope type's subgroup is missing,
        /// or when the scope type is unsupported. It returns true only after all three child loads.
        /// The child settings are recreated before any check, so even on a false return Channels,
        /// Triggers and DataCapture are new, unloaded instances.
        /// </summary>
        public bool LoadFromModel(IParametersManagerPort parametersManagerPort, ServiceManager servicesManager)
        {
            Channels = new ChannelSettings(scopeType, deviceName, scopeMapping);
            Triggers = new TriggerSettings(scopeType, deviceName, scopeMapping);
            DataCapture = new CaptureSettings(scopeType, deviceName, scopeMapping);

            var model = parametersManagerPort.GetModel("DeviceParameters");
            if (model == null) return false;

            var scopeGroup = model.GetGroup("Scope");
            if (scopeGroup == null) return false;

            // The subgroup name is the enum name; for example, ScopeType.SlowScope looks up the
            // subgroup "SlowScope".
            var scopeSettings = model.GetGroup("Scope").GetSubgroup(scopeType.ToString());
            if (scopeSettings == null) return false;
            ScopeTypeSupported = scopeSettings.GetAttribute(_ScopeTypeSupported).AsBoolean();
            Debug.WriteLine("Scope::ScopeSettings::" + scopeType + " ScopeTypeSupported=" + ScopeTypeSupported);
            // Returns before the remaining-time values, the parameters and the child settings are
            // read; those keep their current values.
            if(!ScopeTypeSupported) return false;
			
            RemainingTimeSupported = scopeSettings.GetAttribute(_RemainingRecordingTimeSupported).AsBoolean();
            RemainingTimeUnit = scopeSettings.GetAttribute(_RamainingRecordingTimeType).AsString();
            // Unlike the remaining-time attributes, PersistTraceData may be absent from the model.
            // In that case the property keeps its current value, which is false on a new instance.
            IAttribute persistAttribute = scopeSettings.GetAttribute(_PersistTraceData);
            if(persistAttribute != null)
                PersistTraceData = persistAttribute.AsBoolean();

            var settingsParameterGroup =
                scopeType == ScopeType.SlowScope
                    ? scopeSettings.GetSubgroup(_GrpSlowSettingsParameter)
                    : scopeSettings.GetSubgroup(_GrpFastSettingsParameter);
            // Each model parameter is wrapped in a SettingParameterInfo and passed through
            // Utility._GetParameterInfoFromModel with the device name and mapping; the result is
            // appended.
            foreach (var param in settingsParameterGroup.GetParameters())
            {
                var paramSpecInfo = new SettingParameterInfo(param.Id, param, scopeMapping);
                configurableParameters.Add(Utility._GetParameterInfoFromModel<SettingParameterInfo>(paramSpecInfo,
                    deviceName, param, scopeMapping));
            }

            // The children load last, and their return values are not checked, so this method
            // returns true whatever they report.
            Channels.LoadFromModel(parametersManagerPort, servicesManager);
            Triggers.LoadFromModel(parametersManagerPort, servicesManager);
            DataCapture.LoadFromModel(parametersManagerPort, servicesManager);

            return true;
        }

        #endregion
    }
}
