/*
 * Loads the trigger capabilities of one scope type from the "DeviceParameters" model: trigger
 * parameter infos, supported trigger types, multi-condition links and modes, the force and disable
 * flags, and the allowed delay and filter rate durations. Group names are chosen by scope type,
 * with the Slow names for SlowScope and the Fast names otherwise. Enum codes listed in model
 * attributes are matched by Id against item lists from the IScopeConfiguration service, so the
 * supported lists hold that service's objects. All lists are created empty in the constructor and
 * filled only by LoadFromModel.
 */
#region

using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Groups;
using ParametersManager.Valorizations.Parameters;
using ScopeGUI.Architecture.ScopeModel;
using ScopeGUI.Controller;
using ScopeGUI.Properties;
using ScopeGUI.Services;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Attributes.Enum;

#endregion

namespace ScopeGUI.Architecture
{
    public class TriggerSettings : IParameterModelAware
    {
        private readonly string deviceName;
        private readonly ScopeType scopeType;
        /// <summary>
        /// Holds one RateDuration per subgroup of the delay group, each built by
        /// Utility.GetRateDurationFromGroup.
        /// </summary>
        private readonly List<RateDuration> supportedDelayList;
        private readonly List<RateDuration> supportedFilters;
        private readonly IList<IParameterInfo> triggerParameters;
        private bool isForceTriggerSupported;
        private bool isTriggerDisableSupported;
        /// <summary>
        /// These lists hold items taken from the IScopeConfiguration lists whose Id matches a code
        /// listed in the model.
        /// </summary>
        private List<EnumDataObject> supportedConditions;
        private List<EnumDataObject> supportedModes;
        private List<EnumDataObject> supportedTypes;
        private bool multiConditionSupported;
        private ScopeGUI.Architecture.ScopeModel.DeviceScopeAttributeMapping scopeMapping;

        #region Parameters

        #region Model

        #region Attributes

        /// <summary>
        /// Attribute names read from the scope type's trigger group.
        /// </summary>
        private const string _AttrCondition = "SupportedTriggerMultiConditions";
        private const string _AttrForceTrigger = "ForceTriggerSupported";
        private const string _AttrMode = "SupportedTriggerMode";
        private const string _AttrTriggerDisable = "IsTriggerDisableSupported";
        private const string _AttrMultiConditionSupported = "MultiConditionSupported";
        private const string _AttrType = "SupportedTriggerType";

        #endregion

        #region Groups

        /// <summary>
        /// The Fast names apply to every scope type other than SlowScope.
        /// </summary>
        private const string _GrpFastDelay = "FastTriggerDelay";
        private const string _GrpFastFilter = "FastTriggerFilter";
        private const string _GrpFastTrigger = "FastTrigger";
        private const string _GrpFastTriggerParameters = "FastSupportedTriggerParameters";

        private const string _GrpSlowDelay = "SlowTriggerDelay";
        private const string _GrpSlowFilter = "SlowTriggerFilter";
        private const string _GrpSlowTrigger = "SlowTrigger";
        private const string _GrpSlowTriggerParameters = "SlowSupportedTriggerParameters";

        #endregion

        #endregion

        #endregion

        #region Constructor

        /// <summary>
        /// Only stores the identifiers and creates empty lists; nothing is read from the model
        /// until LoadFromModel.
        /// </summary>
        public TriggerSettings(ScopeType scopeType, string deviceName, ScopeGUI.Architecture.ScopeModel.DeviceScopeAttributeMapping scopeMapping)
        {
            this.scopeType = scopeType;
            this.deviceName = deviceName;
            this.scopeMapping = scopeMapping;
            this.supportedConditions = new List<EnumDataObject>();
            this.supportedDelayList = new List<RateDuration>();
            this.supportedFilters = new List<RateDuration>();
            this.supportedModes = new List<EnumDataObject>();
            this.supportedTypes = new List<EnumDataObject>();
            this.triggerParameters = new List<IParameterInfo>();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Returns the live list, so a caller that changes it changes this object's state.
        /// </summary>
        public List<EnumDataObject> SupportedTypes
        {
            get { return supportedTypes; }
        }

        public List<EnumDataObject> SupportedConditions
        {
            get { return supportedConditions; }
        }

        public List<EnumDataObject> SupportedModes
        {
            get { return supportedModes; }
        }

        public List<RateDuration> SupportedDelays
        {
            get { return supportedDelayList; }
        }

        public List<RateDuration> SupportedFilters
        {
            get { return supportedFilters; }
        }

        /// <summary>
        /// Gets the list of configurable parameters.
        /// </summary>
        public IList<IParameterInfo> TriggerParameters
        {
            get { return this.triggerParameters; }
        }

        /// <summary>
        /// Gets a value indicating whether the application use the trigger force emission.
        /// </summary>
        public bool IsForceTriggerSupported
        {
            get { return this.isForceTriggerSupported; }
        }

        /// <summary>
        /// Gets a value indicating whether the trigger can be disabled.
        /// </summary>
        public bool IsTriggerDisableSupported
        {
            get { return this.isTriggerDisableSupported; }
        }


        public bool MultiConditionSupported
        {
            get { return this.multiConditionSupported; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Returns false only when the model, the "Scope" group or the scope type's subgroup is
        /// missing. Past that point, the nested groups and attributes are used without checks, so
        /// the model must contain them. On success every list and flag is filled and true is
        /// returned.
        /// </summary>
        public bool LoadFromModel(IParametersManagerPort parametersManagerPort, ServiceManager serviceManager)
        {
            var model = parametersManagerPort.GetModel("DeviceParameters");

            if (model == null)
            {
                return false;
            }

            // Supplies the enum attributes used to check codes and the item lists that matches are
            // taken from; it is required from here on.
            var scopeConfiguration = serviceManager.GetService<IScopeConfiguration>();
            Debug.Assert(scopeConfiguration != null);
            // The model's DeviceParameters always contains a group named Scope. If not, this is a malformed model
            var scopeGroup = model.GetGroup("Scope");
            if (scopeGroup == null) return false;

            var scopeSettings = model.GetGroup("Scope").GetSubgroup(scopeType.ToString());
            if (scopeSettings == null) return false;
            // Holds the trigger-parameters subgroup for the loaded scope type, whether slow or
            // fast.
            IGroup slowSettings;
            IGroup trigger;
            IGroup delayGroup;
            IGroup filterGroup;
            if (scopeType == ScopeType.SlowScope)
            {
                slowSettings = scopeSettings.GetSubgroup(_GrpSlowTriggerParameters);
                trigger = scopeSettings.GetSubgroup(_GrpSlowTrigger);
                // The delay and filter groups are nested inside the trigger group, not directly
                // under the scope type's subgroup.
                delayGroup = trigger.GetSubgroup(_GrpSlowDelay);
                filterGroup = trigger.GetSubgroup(_GrpSlowFilter);
            }
            else
            {
                slowSettings = scopeSettings.GetSubgroup(_GrpFastTriggerParameters);
                trigger = scopeSettings.GetSubgroup(_GrpFastTrigger);
                delayGroup = trigger.GetSubgroup(_GrpFastDelay);
                filterGroup = trigger.GetSubgroup(_GrpFastFilter);
            }

            // Each parameter is wrapped in a TriggerParameterInfo and run through
            // Utility._GetParameterInfoFromModel with the device name and mapping before being
            // appended.
            foreach (var param in slowSettings.GetParameters())
            {
                var paramSpecInfo = new TriggerParameterInfo(param.Id, param, scopeMapping);
                triggerParameters.Add(Utility._GetParameterInfoFromModel<TriggerParameterInfo>(paramSpecInfo,
                    deviceName, param, scopeMapping));
            }

            //The trigger type list is filled.
            IList<string> triggerTypes = (List<string>) trigger.GetAttribute(_AttrType).AsObject();
            // For each code, the display-value lookup is checked only by Debug.Assert; the item
            // actually added comes from the Id match. For example, codes "A" and "B" with only "A"
            // in the list add one item. A code with no match adds nothing.
            foreach (var triggerType in triggerTypes)
            {
                var value =
                    ((AbstractEnumAttribute) scopeConfiguration.FmkTriggerConditionType).GetDisplayedValueFromCode(
                        triggerType);
                Debug.Assert(value != null, Resources.Message_DTMTriggerTypes);
                foreach (var item in scopeConfiguration.FmkTriggerConditionTypeList)
                {
                    if (item.Id.Equals(triggerType))
                    {
                        supportedTypes.Add(item);
                    }
                }
            }

            // Conditions are read through ListOfStringsAttribute.AsList, while types and modes
            // cast AsObject to List<string>. Either cast throws InvalidCastException if the
            // attribute has another runtime type.
            IList conditions =
                ((ListOfStringsAttribute) trigger.GetAttribute(_AttrCondition)).AsList();
            // The list is non-generic, so each element is cast to string in the foreach loop.
            foreach (string condition in conditions)
            {
                var value =
                    ((AbstractEnumAttribute) scopeConfiguration.FmkTriggerMultiConditionLinks).
                        GetDisplayedValueFromCode(condition);
                Debug.Assert(value != null, Resources.Message_DTMTriggerLinks);
                foreach (var item in scopeConfiguration.FmkTriggerMultiConditionLinksList)
                {
                    if (item.Id.Equals(condition))
                    {
                        supportedConditions.Add(item);
                    }
                }
            }

            // Read without a null check, so the attribute must exist in the trigger group.
            multiConditionSupported = ((IAttribute)trigger.GetAttribute(_AttrMultiConditionSupported)).AsBoolean();


            //The trigger mode list is filled.
            IList<string> triggerModes = (List<string>) trigger.GetAttribute(_AttrMode).AsObject();
            // Uses the same code-to-item matching as the trigger types, here against
            // FmkTriggerModeList.
            foreach (var triggerMode in triggerModes)
            {
                var value =
                    ((AbstractEnumAttribute) scopeConfiguration.FmkTriggerMode).GetDisplayedValueFromCode(
                        triggerMode);
                Debug.Assert(value != null, Resources.Message_DTMTriggerModes);
                foreach (var item in scopeConfiguration.FmkTriggerModeList)
                {
                    if (item.Id.Equals(triggerMode))
                    {
                        supportedModes.Add(item);
                    }
                }
            }

            //The flag trigger force is activated. If it is supported by the device the value is true.
            isForceTriggerSupported =
                trigger.GetAttribute(_AttrForceTrigger).AsBoolean();

            // Same pattern as the force flag: the value is read directly from the trigger group's
            // attribute.
            isTriggerDisableSupported =
                trigger.GetAttribute(_AttrTriggerDisable).AsBoolean();

            //We search in model all possible value and we copy in a list.
            foreach (var rateDuration in delayGroup.GetSubgroups())
            {
                supportedDelayList.Add(Utility.GetRateDurationFromGroup(rateDuration));
            }
            // Filters are collected exactly like the delays, one RateDuration per subgroup.
            foreach (var rateDuration in filterGroup.GetSubgroups())
            {
                supportedFilters.Add(Utility.GetRateDurationFromGroup(rateDuration));
            }

            // Reached only when every group and attribute above was present.
            return true;
        }

        #endregion
    }
}
