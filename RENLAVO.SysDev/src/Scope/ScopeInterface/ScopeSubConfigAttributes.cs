/*
 * Finds the settings of one scope type inside the "ScopeConfig" configuration, using a
 * sub-configuration named from the type name given to the constructor. The object also owns a
 * channel group and a trigger group built for the same type. GetAttributes reads three parameters
 * (Sampling, ParametersSetting and CaptureData), fetches and checks their attributes, and then
 * loads both child groups. The result is true only when this level and both children succeed.
 * ParametersSetting and CaptureData use the same three list attribute names, so the two sets are
 * told apart only by the parameter they are read from.
 */
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Parameters;

namespace RENLAVO.SysDev.Scope.ScopeInterface
{
    /// <summary>
    /// Settings of one scope type: sampling, parameters to apply, captured data, and the channel
    /// and trigger groups of that same type.
    /// </summary>
    public class ScopeSubConfigAttributes : ScopeAttributes
    {
        /// <summary>
        /// These two getters return a group object from construction onward. The group's own
        /// handles are filled only when this class's GetAttributes runs.
        /// </summary>
        public ScopeChannelsConfigAttributes ChannelsConfig { get { return channelsConfig; } }
        public ScopeTriggersConfigAttributes TriggersConfig { get { return triggersConfig; } }
        /// <summary>
        /// The three sampling handles come from the Sampling parameter of the type's
        /// sub-configuration.
        /// </summary>
        public DoubleAttribute SelectedDurationAttr { get { return selectedDurationAttr; } }
        public DoubleAttribute SelectedRateAttr { get { return selectedRateAttr; } }
        public StringAttribute SelectedPresetRateAttr { get { return selectedPresetRateAttr; } }
        /// <summary>
        /// Nothing in this class checks that the device-name, path and value lists have the same
        /// length.
        /// </summary>
        public ListOfStringsAttribute ParametersSettingsDeviceNamesAttr { get { return parametersSettingsDeviceNamesAttr; } }
        public ListOfStringsAttribute ParametersSettingsPathsAttr { get { return parametersSettingsPathsAttr; } }
        public ListOfStringsAttribute ParametersSettingsValuesAttr { get { return parametersSettingsValuesAttr; } }
        public BooleanAttribute CaptureDataEnabledAttr { get { return captureDataEnabledAttr; } }
        public ListOfStringsAttribute CaptureDataDeviceNamesAttr { get { return captureDataDeviceNamesAttr; } }
        public ListOfStringsAttribute CaptureDataPathsAttr { get { return captureDataPathsAttr; } }
        public ListOfStringsAttribute CaptureDataValuesAttr { get { return captureDataValuesAttr; } }

        /// <summary>
        /// The type name is fixed at construction. If it is null, GetAttributes fails before it
        /// looks anything up, and the child groups are never loaded.
        /// </summary>
        private readonly string scopeTypeName = null;
        private DoubleAttribute selectedDurationAttr = null;
        private DoubleAttribute selectedRateAttr = null;
        private StringAttribute selectedPresetRateAttr = null;
        private ListOfStringsAttribute parametersSettingsDeviceNamesAttr = null;
        private ListOfStringsAttribute parametersSettingsPathsAttr = null;
        private ListOfStringsAttribute parametersSettingsValuesAttr = null;
        private BooleanAttribute captureDataEnabledAttr = null;
        private ListOfStringsAttribute captureDataDeviceNamesAttr = null;
        private ListOfStringsAttribute captureDataPathsAttr = null;
        private ListOfStringsAttribute captureDataValuesAttr = null;

        private readonly ScopeChannelsConfigAttributes channelsConfig = null;
        private readonly ScopeTriggersConfigAttributes triggersConfig = null;

        /// <summary>
        /// The children receive ScopeInterfacePM from the base class, not scopeIntPM directly, so
        /// they use whatever port the base class keeps.
        /// </summary>
        public ScopeSubConfigAttributes(ParametersManager.Architecture.IParametersManagerPort scopeIntPM, string scTypeName)
            : base(scopeIntPM)
        {
            scopeTypeName = scTypeName;
            // Child groups get the same type name, so all three read the same scope variant.
            channelsConfig = new ScopeChannelsConfigAttributes(ScopeInterfacePM, scopeTypeName);
            triggersConfig = new ScopeTriggersConfigAttributes(ScopeInterfacePM, scopeTypeName);
        }

        /// <summary>
        /// Returns true only when all ten sampling, parameter-setting and capture attributes are
        /// present and both child groups succeed. A missing Sampling, ParametersSetting or
        /// CaptureData parameter leaves its fields null, which fails the check.
        /// </summary>
        public override bool GetAttributes()
        {
            // ret starts false, so any lookup that fails before the check below reports failure.
            bool ret = false;
            if (ScopeModel != null)
            {
                // The settings for each type are read from "ScopeConfig", not from the acquisition
                // configuration.
                IConfiguration scopeConfig = ScopeModel.GetConfiguration("ScopeConfig");
                if (scopeConfig != null && scopeTypeName != null)
                {
                    // For example, a type name of "Slow" looks up "SlowScope".
                    IConfiguration scopeT1Config = scopeConfig.GetSubConfiguration(scopeTypeName + "Scope");
                    // If the sub-configuration is missing, the method returns false without
                    // loading the channel or trigger groups.
                    if (scopeT1Config != null)
                    {
                        // Each parameter is handled on its own, so one missing parameter skips
                        // only its own attributes. Its fields then keep whatever an earlier call
                        // stored in them.
                        IParameter samplingParameter = scopeT1Config.GetParameter("Sampling");
                        if (samplingParameter != null)
                        {
                            selectedDurationAttr = samplingParameter.GetAttribute("SelectedDuration") as DoubleAttribute;
                            selectedRateAttr = samplingParameter.GetAttribute("SelectedRate") as DoubleAttribute;
                            selectedPresetRateAttr = samplingParameter.GetAttribute("SelectedPresetRate") as StringAttribute;
                        }
                        // The attribute names are the same as those read from CaptureData below.
                        // Only the parameter they come from keeps the two sets apart.
                        IParameter parameterSettingParameter = scopeT1Config.GetParameter("ParametersSetting");
                        if (parameterSettingParameter != null)
                        {
                            parametersSettingsDeviceNamesAttr = parameterSettingParameter.GetAttribute("ParameterDeviceNamesList") as ListOfStringsAttribute;
                            parametersSettingsPathsAttr = parameterSettingParameter.GetAttribute("ParametersList") as ListOfStringsAttribute;
                            parametersSettingsValuesAttr = parameterSettingParameter.GetAttribute("ParametersValues") as ListOfStringsAttribute;
                        }
                        IParameter captureDataParameter = scopeT1Config.GetParameter("CaptureData");
                        if (captureDataParameter != null)
                        {
                            // The enable flag is only checked for presence here. Its value is
                            // never read.
                            captureDataEnabledAttr = captureDataParameter.GetAttribute("CaptureDataEnable") as BooleanAttribute;
                            captureDataDeviceNamesAttr = captureDataParameter.GetAttribute("ParameterDeviceNamesList") as ListOfStringsAttribute;
                            captureDataPathsAttr = captureDataParameter.GetAttribute("ParametersList") as ListOfStringsAttribute;
                            captureDataValuesAttr = captureDataParameter.GetAttribute("ParametersValues") as ListOfStringsAttribute;
                        }

                        // The properties return the same fields that were just assigned, so this
                        // check tests the handles fetched above, or values kept from an earlier
                        // call where a parameter was missing.
                        if (SelectedDurationAttr != null &&
                            SelectedRateAttr != null &&
                            SelectedPresetRateAttr != null &&
                            ParametersSettingsDeviceNamesAttr != null &&
                            ParametersSettingsPathsAttr != null &&
                            ParametersSettingsValuesAttr != null &&
                            CaptureDataEnabledAttr != null &&
                            CaptureDataDeviceNamesAttr != null &&
                            CaptureDataPathsAttr != null &&
                            CaptureDataValuesAttr != null)
                            ret = true;

                        // The non-short-circuit &= still runs both child loads when ret is already
                        // false, so each child refreshes its handles and reports its own failure.
                        ret &= channelsConfig.GetAttributes();
                        // For example, if this level passes and the channel group fails, ret
                        // becomes false, yet the trigger group is still loaded.
                        ret &= triggersConfig.GetAttributes();
                    }
                }
            }
            // The failure assert fires when any step fails, including a failure that comes only
            // from a child group.
            if (!ret)
                global::System.Diagnostics.Debug.Fail("ScopeSubConfigAttributes: Scope Interface incorrect");
            // When the result is false, some handles at this level or in the children may still be
            // valid.
            return ret;
        }
    }
}
