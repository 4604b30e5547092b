/*
 * Reads the settings of one trigger of one scope: its selected delay and filter as doubles, and up
 * to ten trigger conditions. GetAttributes descends from ScopeConfig through type plus Scope, type
 * plus Triggers, and type plus display plus Triggers, to type plus display plus Trigger plus id;
 * the constructor fixes the names and the id. Conditions Condition1 to Condition10 fill a ten-slot
 * array of TriggerConditionAttributes. Each condition holds a device name, a path, a selected
 * flag, a type, a link to the next condition, five string values and a triggered flag. The result
 * is true only when the delay, the filter and all ten complete conditions are found; otherwise
 * Debug.Fail fires and false is returned.
 */
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Parameters;
using System.Diagnostics;

namespace RENLAVO.SysDev.Scope.ScopeInterface
{
    //******************************************************************************
    /// <summary>
    /// The Scope Trigger Attributes class.
    /// </summary>
    //******************************************************************************
    public class ScopeTriggerAttributes : ScopeAttributes
    {
        /// <summary>
        /// The type name, display name and trigger id together form the configuration path. None of
        /// them is checked for null, and a null string concatenates as empty.
        /// </summary>
        private readonly string scopeTypeName = null;
        private readonly string scopeDisplayName = null;
        private readonly int scopeTriggerId = -1;

        /// <summary>
        /// Both double attributes stay null until GetAttributes reaches the trigger's own
        /// configuration; the getters return them as stored, null included.
        /// </summary>
        private DoubleAttribute selectedDelayAttr = null;
        public DoubleAttribute SelectedDelayAttr
        {
            get { return selectedDelayAttr; }
        }

        private DoubleAttribute selectedFilterAttr = null;
        public DoubleAttribute SelectedFilterAttr
        {
            get { return selectedFilterAttr; }
        }

        /// <summary>
        /// Ten slots, matching the Condition1 to Condition10 loop. Slots for missing conditions are
        /// not written, so they stay null on a first call.
        /// </summary>
        private readonly TriggerConditionAttributes[] triggerConditionsArray = new TriggerConditionAttributes[10];
        public TriggerConditionAttributes[] TriggerConditionsArray
        {
            get { return triggerConditionsArray; }
        }

        //******************************************************************************
        /// <summary>
        /// The constructor of a scope trigger attributes.
        /// </summary>
        /// <param name="scopeIntPM">the parameters manager used.</param>
        /// <param name="scTypeName">the scope type name.</param>
        /// <param name="scDisplayName">the scope dislay name.</param>
        /// <param name="scTriggerId">the scope trigger ID.</param>
        //******************************************************************************
        public ScopeTriggerAttributes(IParametersManagerPort scopeIntPM, string scTypeName, string scDisplayName, int scTriggerId)
            : base(scopeIntPM)
        {
            scopeTypeName = scTypeName;
            scopeDisplayName = scDisplayName;
            scopeTriggerId = scTriggerId;
        }

        //******************************************************************************
        /// <summary>
        /// Gets the Scope Trigger attributes from the SI.
        /// </summary>
        /// <returns>the flag that indicates if all the attributes have been got from the scope interface.</returns>
        //******************************************************************************
        public override bool GetAttributes()
        {
            // Starts false, so a break anywhere in the chain of sub-configurations ends in the
            // failure report.
            bool result = false;

            //////////////////////////////////////////////////////////
            // We get the attributes from the Scope Model

            if (ScopeModel != null)
            {
                //Scope Configuration
                IConfiguration scopeConfig = ScopeModel.GetConfiguration("ScopeConfig");
                if (scopeConfig != null)
                {
                    // Example with type name Main, display name Left and id 2: the path runs
                    // MainScope, then MainTriggers, MainLeftTriggers and MainLeftTrigger2.
                    IConfiguration scopeTypeConfig = scopeConfig.GetSubConfiguration(scopeTypeName + "Scope");
                    if (scopeTypeConfig != null)
                    {
                        //Scope Triggers Config
                        IConfiguration scopeTriggersConfig = scopeTypeConfig.GetSubConfiguration(scopeTypeName + "Triggers");
                        if (scopeTriggersConfig != null)
                        {
                            // ************//////////////////////////////////////////////////////////////////////////////////////
                            //             *** You may valorize your attribute here ***
                            // ************//////////////////////////////////////////////////////////////////////////////////////
                            IConfiguration scopeTriggerConfig = scopeTriggersConfig.GetSubConfiguration(scopeTypeName + scopeDisplayName + "Triggers");
                            if (scopeTriggerConfig != null)
                            {
                                // The int id is appended in its decimal form, so id 2 gives the
                                // suffix Trigger2.
                                IConfiguration scopeTriggerXConfig = scopeTriggerConfig.GetSubConfiguration(scopeTypeName + scopeDisplayName + "Trigger" + scopeTriggerId);
                                if (scopeTriggerXConfig != null)
                                {
                                    // ************//////////////////////////////////////////////////////////////////////////////////////
                                    //             ***You may valorize your attribute here***
                                    // ************//////////////////////////////////////////////////////////////////////////////////////
                                    selectedDelayAttr = scopeTriggerXConfig.GetAttribute("SelectedDelay") as DoubleAttribute;
                                    selectedFilterAttr = scopeTriggerXConfig.GetAttribute("SelectedFilter") as DoubleAttribute;
                                    // Only this check can set the result to true. If the delay or
                                    // the filter is missing, the result stays false even when
                                    // every condition loads, yet the conditions are still read
                                    // into the array.
                                    if ((selectedDelayAttr != null)
                                        && (selectedFilterAttr != null))
                                    {
                                        result = true;
                                    }

                                    // After the true above, each missing or incomplete condition
                                    // sets the result to false and nothing sets it back, so one
                                    // bad condition out of ten fails the whole trigger.
                                    for (int i = 0; i < 10; i++)
                                    {
                                        // Slot i holds Condition(i+1), so slot 0 is Condition1 and
                                        // slot 9 is Condition10.
                                        IParameter param = scopeTriggerXConfig.GetParameter("Condition" + (i + 1).ToString()); //+1 because the config begin with 1
                                        if (param != null)
                                        {
                                            // A new holder replaces any earlier one in this slot,
                                            // and it stays in the array even if some of its
                                            // attributes turn out null.
                                            triggerConditionsArray[i] = new TriggerConditionAttributes();

                                            triggerConditionsArray[i].ParameterDeviceName = param.GetAttribute("ParameterDeviceName") as StringAttribute;
                                            triggerConditionsArray[i].ParameterPath = param.GetAttribute("ParameterPath") as StringAttribute;
                                            triggerConditionsArray[i].SelectedAttr = param.GetAttribute("Selected") as BooleanAttribute;
                                            triggerConditionsArray[i].TypeAttr = param.GetAttribute("Type") as StringAttribute;
                                            triggerConditionsArray[i].LinkWithNextConditionAttr = param.GetAttribute("LinkWithNextCondition") as StringAttribute;
                                            triggerConditionsArray[i].Value1Attr = param.GetAttribute("Value1") as StringAttribute;
                                            triggerConditionsArray[i].Value2Attr = param.GetAttribute("Value2") as StringAttribute;
                                            triggerConditionsArray[i].Value3Attr = param.GetAttribute("Value3") as StringAttribute;
                                            triggerConditionsArray[i].Value4Attr = param.GetAttribute("Value4") as StringAttribute;
                                            triggerConditionsArray[i].Value5Attr = param.GetAttribute("Value5") as StringAttribute;
                                            triggerConditionsArray[i].TriggeredAttr = param.GetAttribute("Triggered") as BooleanAttribute;
                                            // All eleven condition attributes must be non-null.
                                            // Because of the as casts, Selected and Triggered must
                                            // be BooleanAttribute and the rest StringAttribute;
                                            // any other type counts as missing.
                                            if ((triggerConditionsArray[i].ParameterDeviceName != null)
                                                && (triggerConditionsArray[i].ParameterPath != null)
                                                && (triggerConditionsArray[i].SelectedAttr != null)
                                                && (triggerConditionsArray[i].TypeAttr != null)
                                                && (triggerConditionsArray[i].LinkWithNextConditionAttr != null)
                                                && (triggerConditionsArray[i].Value1Attr != null)
                                                && (triggerConditionsArray[i].Value2Attr != null)
                                                && (triggerConditionsArray[i].Value3Attr != null)
                                                && (triggerConditionsArray[i].Value4Attr != null)
                                                && (triggerConditionsArray[i].Value5Attr != null)
                                                && (triggerConditionsArray[i].TriggeredAttr != null))
                                            {
                                                //Nothing
                                            }
                                            else
                                            { result = false; }
                                        }
                                        else
                                        { result = false; }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // Debug.Fail reports only in DEBUG builds; the returned flag is all that callers get
            // in other builds.
            if (result == false)
            {
                Debug.Fail("ScopeTriggerAttributes: Scope Interface incorrect");
            }

            // Example: delay and filter found and Condition1 to Condition9 complete, but
            // Condition10 absent, returns false with slots 0 to 8 filled.
            return result;
        }

    }
}
