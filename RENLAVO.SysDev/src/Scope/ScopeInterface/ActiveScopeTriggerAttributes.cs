/*
 * Walks a fixed chain of named configurations in the scope model to find the active trigger
 * settings: ScopeConfig, then the sub-configuration named by SelectedScopeType, then a "Slow" or
 * "Fast" prefixed Triggers configuration, then the one for the selected display, and inside it
 * Trigger1 for start and Trigger2 for stop. Each trigger's Condition parameters are copied into
 * TriggerConditionAttributes entries. GetAttributes must run before the properties hold anything
 * useful, and each call rewrites the same fields and arrays, so readers see whatever the latest
 * call left behind.
 */
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Parameters;

namespace RENLAVO.SysDev.Scope.ScopeInterface
{
    /// <summary>
    /// Resolves the trigger settings of the scope type currently selected in ScopeConfig. It holds
    /// up to ten start conditions and ten stop conditions, plus a delay and a filter for each of
    /// the two triggers.
    /// </summary>
    public class ActiveScopeTriggerAttributes : ScopeAttributes
    {
        /// <summary>
        /// These properties return the live fields. The two arrays are created once in the
        /// constructor and their slots are rewritten by every GetAttributes call, so a caller that
        /// keeps an array reference sees the contents of the next call, not a snapshot.
        /// </summary>
        public StringAttribute SelectedScopeTypeAttr { get { return selectedScopeTypeAttr; } }
        public StringAttribute SelectedDisplayModeAttr { get { return selectedDisplayModeAttr; } }
        public StringAttribute SelectedModeAttr { get { return selectedModeAttr; } }
        public DoubleAttribute StartSelectedDelayAttr { get { return startSelectedDelayAttr; } }
        public DoubleAttribute StopSelectedDelayAttr { get { return stopSelectedDelayAttr; } }
        public DoubleAttribute StartSelectedFilterAttr { get { return startSelectedFilterAttr; } }
        public DoubleAttribute StopSelectedFilterAttr { get { return stopSelectedFilterAttr; } }
        public TriggerConditionAttributes[] StopTriggerConditionsAttrs { get { return stopTriggerConditionsAttrs; } }
        public TriggerConditionAttributes[] StartTriggerConditionsAttrs { get { return startTriggerConditionsAttrs; } }

        /// <summary>
        /// All of these stay null until GetAttributes finds the matching node; the two arrays are
        /// replaced in the constructor.
        /// </summary>
        private StringAttribute selectedScopeTypeAttr = null;
        private StringAttribute selectedDisplayModeAttr = null;
        private StringAttribute selectedModeAttr = null;
        private DoubleAttribute startSelectedDelayAttr = null;
        private DoubleAttribute stopSelectedDelayAttr = null;
        private DoubleAttribute startSelectedFilterAttr = null;
        private DoubleAttribute stopSelectedFilterAttr = null;
        private TriggerConditionAttributes[] startTriggerConditionsAttrs = null;
        private TriggerConditionAttributes[] stopTriggerConditionsAttrs = null;

        /// <summary>
        /// The port goes only to the base class; this class reads the model through the inherited
        /// ScopeModel.
        /// </summary>
        public ActiveScopeTriggerAttributes(ParametersManager.Architecture.IParametersManagerPort scopeIntPM)
            : base(scopeIntPM)
        {
            // Both arrays have a fixed size of 10, which must match the loop bound in
            // GetAttributes. Slots for conditions missing from the model stay null, so callers
            // must null-check each entry.
            startTriggerConditionsAttrs = new TriggerConditionAttributes[10];
            stopTriggerConditionsAttrs = new TriggerConditionAttributes[10];
        }

        /// <summary>
        /// Returns true only when the first start condition exists and every condition found, start
        /// or stop, has all eleven attributes. Delay, filter and SelectedMode are read but never
        /// checked, so they may be null even on success. When an early lookup fails, fields from an
        /// earlier call keep their old values.
        /// </summary>
        public override bool GetAttributes()
        {
            // Only one assignment can make this true, so every path that skips the start trigger's
            // first condition ends in false.
            bool ret = false;
            // With no model, nothing is read, no field changes, and the method goes straight to
            // the failure report at the end.
            if (ScopeModel != null)
            {
                // "ScopeConfig" is the root of the whole lookup chain; every other name below is
                // built from values read under it.
                IConfiguration configurationsConfig = ScopeModel.GetConfiguration("ScopeConfig");
                if (configurationsConfig != null)
                {
                    // Each field is assigned the lookup result, null included, before its null
                    // check, so a failed lookup at this level clears the field while deeper fields
                    // keep their earlier values.
                    selectedScopeTypeAttr = configurationsConfig.GetAttribute("SelectedScopeType") as StringAttribute;
                    if (selectedScopeTypeAttr != null)
                    {
                        // The selected type's value is used directly as the sub-configuration
                        // name, for example "SlowScope".
                        IConfiguration actScopeConfig = configurationsConfig.GetSubConfiguration(selectedScopeTypeAttr.AsString());
                        // A type value with no sub-configuration of the same name stops the walk
                        // here with false.
                        if (actScopeConfig != null)
                        {
                            // Any type other than exactly "SlowScope" (ordinal, case-sensitive)
                            // falls back to the "Fast" prefix. An unknown type therefore looks for
                            // Fast names.
                            string pref = null;
                            // Equals is an ordinal, case-sensitive string comparison, so
                            // "slowscope" gives the "Fast" prefix.
                            if (selectedScopeTypeAttr.AsString().Equals("SlowScope"))
                                pref = "Slow";
                            else
                                pref = "Fast";

                            // Gives "SlowTriggers" or "FastTriggers".
                            IConfiguration triggersConfig = actScopeConfig.GetSubConfiguration(pref + "Triggers");
                            if (triggersConfig != null)
                            {
                                selectedDisplayModeAttr = triggersConfig.GetAttribute("SelectedDisplay") as StringAttribute;
                                // The display value is needed both to name the next configuration
                                // and to name the two trigger configurations below it.
                                if (selectedDisplayModeAttr != null)
                                {
                                    // For example, prefix "Slow" with display "X" looks up
                                    // "SlowXTriggers".
                                    IConfiguration dispModeConfig = triggersConfig.GetSubConfiguration(pref + selectedDisplayModeAttr.AsString() + "Triggers");
                                    if (dispModeConfig != null)
                                    {
                                        // This mode comes from the display-mode configuration, not
                                        // from either trigger, so the start and stop triggers
                                        // share one mode value.
                                        selectedModeAttr = dispModeConfig.GetAttribute("SelectedMode") as StringAttribute;

                                        // The int is concatenated as text, giving for example
                                        // "SlowXTrigger1" for start and "SlowXTrigger2" for stop.
                                        IConfiguration startTriggerConfig = dispModeConfig.GetSubConfiguration(pref + selectedDisplayModeAttr.AsString() + "Trigger" + 1);
                                        // Both triggers are looked up before either is checked,
                                        // and each is handled on its own, so a missing start
                                        // trigger does not stop the stop trigger's arrays from
                                        // being filled.
                                        IConfiguration stopTriggerConfig = dispModeConfig.GetSubConfiguration(pref + selectedDisplayModeAttr.AsString() + "Trigger" + 2);

                                        // The start array is only reset inside this block, so when
                                        // Trigger1 is missing its slots, delay and filter keep
                                        // whatever an earlier call stored.
                                        if (startTriggerConfig != null)
                                        {
                                            // Delay and filter belong to each trigger separately.
                                            // The "as" cast yields null for an attribute of
                                            // another type instead of throwing.
                                            startSelectedDelayAttr = startTriggerConfig.GetAttribute("SelectedDelay") as DoubleAttribute;
                                            startSelectedFilterAttr = startTriggerConfig.GetAttribute("SelectedFilter") as DoubleAttribute;

                                            // Conditions are named "Condition1" to "Condition10".
                                            // Gaps are allowed: a missing condition is skipped,
                                            // and its slot is set to null.
                                            for (int conditionCount = 0; conditionCount < 10; conditionCount++)
                                            {
                                                // Conditions are parameters of the trigger
                                                // configuration, not sub-configurations, and their
                                                // settings are read as attributes of that parameter.
                                                IParameter condition = startTriggerConfig.GetParameter("Condition" + (conditionCount + 1));
                                                // Clearing the slot first means a condition that
                                                // disappeared since the last call leaves null, not
                                                // the old entry.
                                                startTriggerConditionsAttrs[conditionCount] = null;
                                                if (condition != null)
                                                {
                                                    // Only the start trigger's first condition can make
                                                    // the result true. Without "Condition1" here, the
                                                    // whole group reports failure even if every other
                                                    // part is complete.
                                                    if (conditionCount == 0)
                                                        ret = true;
                                                    // at the end of the loop return if there are Attribute in the cycles are NULL or not
                                                    startTriggerConditionsAttrs[conditionCount] = new TriggerConditionAttributes();
                                                    // Every lookup uses "as", so an attribute that
                                                    // exists under the right name but with another type
                                                    // counts as missing in the check below; for example
                                                    // a "Selected" held as a string gives a null
                                                    // SelectedAttr and makes the result false.
                                                    startTriggerConditionsAttrs[conditionCount].ParameterDeviceName = condition.GetAttribute("ParameterDeviceName") as StringAttribute;
                                                    startTriggerConditionsAttrs[conditionCount].ParameterPath = condition.GetAttribute("ParameterPath") as StringAttribute;
                                                    startTriggerConditionsAttrs[conditionCount].SelectedAttr = condition.GetAttribute("Selected") as BooleanAttribute;
                                                    startTriggerConditionsAttrs[conditionCount].TypeAttr = condition.GetAttribute("Type") as StringAttribute;
                                                    startTriggerConditionsAttrs[conditionCount].LinkWithNextConditionAttr = condition.GetAttribute("LinkWithNextCondition") as StringAttribute;
                                                    startTriggerConditionsAttrs[conditionCount].Value1Attr = condition.GetAttribute("Value1") as StringAttribute;
                                                    startTriggerConditionsAttrs[conditionCount].Value2Attr = condition.GetAttribute("Value2") as StringAttribute;
                                                    startTriggerConditionsAttrs[conditionCount].Value3Attr = condition.GetAttribute("Value3") as StringAttribute;
                                                    startTriggerConditionsAttrs[conditionCount].Value4Attr = condition.GetAttribute("Value4") as StringAttribute;
                                                    startTriggerConditionsAttrs[conditionCount].Value5Attr = condition.GetAttribute("Value5") as StringAttribute;
                                                    // Selected and Triggered are the only Boolean
                                                    // attributes; the other nine are strings.
                                                    startTriggerConditionsAttrs[conditionCount].TriggeredAttr = condition.GetAttribute("Triggered") as BooleanAttribute;

                                                    // Trace: Condition1 complete sets ret true,
                                                    // Condition2 complete keeps it, Condition3 without
                                                    // Value5 sets it false, and a complete Condition4
                                                    // cannot bring it back. An incomplete Condition1 is
                                                    // set true just above and false here in the same
                                                    // pass.
                                                    if (startTriggerConditionsAttrs[conditionCount].ParameterDeviceName != null &&
                                                        startTriggerConditionsAttrs[conditionCount].ParameterPath != null &&
                                                        startTriggerConditionsAttrs[conditionCount].SelectedAttr != null &&
                                                        startTriggerConditionsAttrs[conditionCount].TypeAttr != null &&
                                                        startTriggerConditionsAttrs[conditionCount].LinkWithNextConditionAttr != null &&
                                                        startTriggerConditionsAttrs[conditionCount].Value1Attr != null &&
                                                        startTriggerConditionsAttrs[conditionCount].Value2Attr != null &&
                                                        startTriggerConditionsAttrs[conditionCount].Value3Attr != null &&
                                                        startTriggerConditionsAttrs[conditionCount].Value4Attr != null &&
                                                        startTriggerConditionsAttrs[conditionCount].Value5Attr != null &&
                                                        startTriggerConditionsAttrs[conditionCount].TriggeredAttr != null)
                                                    {
                                                        // Leaves ret unchanged. A complete condition cannot
                                                        // undo an earlier failure, and an incomplete one
                                                        // sets it to false.
                                                        ret = ret && true;
                                                    }
                                                    else
                                                        ret = false;
                                                }
                                            }
                                        }
                                        // Runs even when the start trigger failed, so the stop
                                        // array can be filled by a call that returns false.
                                        if (stopTriggerConfig != null)
                                        {
                                            // Read and stored without any check, like the start
                                            // trigger's delay and filter.
                                            stopSelectedDelayAttr = stopTriggerConfig.GetAttribute("SelectedDelay") as DoubleAttribute;
                                            stopSelectedFilterAttr = stopTriggerConfig.GetAttribute("SelectedFilter") as DoubleAttribute;

                                            // This loop can only clear ret, never set it. A stop
                                            // trigger alone therefore never makes the group
                                            // succeed.
                                            for (int conditionCount = 0; conditionCount < 10; conditionCount++)
                                            {
                                                // The stop trigger numbers its conditions from
                                                // "Condition1" too; the names are scoped to each
                                                // trigger configuration.
                                                IParameter condition = stopTriggerConfig.GetParameter("Condition" + (conditionCount + 1));
                                                // Same reset as for the start slots: only indexes
                                                // with a condition present get an entry.
                                                stopTriggerConditionsAttrs[conditionCount] = null;
                                                if (condition != null)
                                                {
                                                    // A new entry object is made on every call, so a
                                                    // TriggerConditionAttributes taken from an earlier
                                                    // call is not updated by this one.
                                                    stopTriggerConditionsAttrs[conditionCount] = new TriggerConditionAttributes();
                                                    stopTriggerConditionsAttrs[conditionCount].ParameterDeviceName = condition.GetAttribute("ParameterDeviceName") as StringAttribute;
                                                    stopTriggerConditionsAttrs[conditionCount].ParameterPath = condition.GetAttribute("ParameterPath") as StringAttribute;
                                                    stopTriggerConditionsAttrs[conditionCount].SelectedAttr = condition.GetAttribute("Selected") as BooleanAttribute;
                                                    stopTriggerConditionsAttrs[conditionCount].TypeAttr = condition.GetAttribute("Type") as StringAttribute;
                                                    stopTriggerConditionsAttrs[conditionCount].LinkWithNextConditionAttr = condition.GetAttribute("LinkWithNextCondition") as StringAttribute;
                                                    stopTriggerConditionsAttrs[conditionCount].Value1Attr = condition.GetAttribute("Value1") as StringAttribute;
                                                    stopTriggerConditionsAttrs[conditionCount].Value2Attr = condition.GetAttribute("Value2") as StringAttribute;
                                                    stopTriggerConditionsAttrs[conditionCount].Value3Attr = condition.GetAttribute("Value3") as StringAttribute;
                                                    stopTriggerConditionsAttrs[conditionCount].Value4Attr = condition.GetAttribute("Value4") as StringAttribute;
                                                    stopTriggerConditionsAttrs[conditionCount].Value5Attr = condition.GetAttribute("Value5") as StringAttribute;
                                                    stopTriggerConditionsAttrs[conditionCount].TriggeredAttr = condition.GetAttribute("Triggered") as BooleanAttribute;

                                                    // The same eleven-attribute rule as the start
                                                    // conditions; && stops at the first null.
                                                    if (
                                                        stopTriggerConditionsAttrs[conditionCount].ParameterDeviceName != null &&
                                                        stopTriggerConditionsAttrs[conditionCount].ParameterPath != null &&
                                                        stopTriggerConditionsAttrs[conditionCount].SelectedAttr != null &&
                                                        stopTriggerConditionsAttrs[conditionCount].TypeAttr != null &&
                                                        stopTriggerConditionsAttrs[conditionCount].LinkWithNextConditionAttr != null &&
                                                        stopTriggerConditionsAttrs[conditionCount].Value1Attr != null &&
                                                        stopTriggerConditionsAttrs[conditionCount].Value2Attr != null &&
                                                        stopTriggerConditionsAttrs[conditionCount].Value3Attr != null &&
                                                        stopTriggerConditionsAttrs[conditionCount].Value4Attr != null &&
                                                        stopTriggerConditionsAttrs[conditionCount].Value5Attr != null &&
                                                        stopTriggerConditionsAttrs[conditionCount].TriggeredAttr != null)
                                                    {
                                                        // As in the start loop, this keeps ret as it was; a
                                                        // complete stop condition only counts when
                                                        // everything before it already succeeded.
                                                        ret = ret && true;
                                                    }
                                                    else
                                                        ret = false;
                                                }
                                            }
                                        }

                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Debug.Fail only asserts in builds where DEBUG is defined. In release builds the
            // failure is reported through the return value alone.
            if (!ret)
                global::System.Diagnostics.Debug.Fail("ScopeTriggerAttributes: Scope Interface incorrect");
            // A false result can still leave fields and array slots set from this call, for
            // example start conditions filled before a stop condition failed, so callers should
            // test the result before reading the properties.
            return ret;
        }
    }
}
