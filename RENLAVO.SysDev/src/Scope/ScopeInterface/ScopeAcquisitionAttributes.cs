/*
 * Finds the attributes of the "ScopeAcquisition" configuration by name, checks their types and
 * keeps them as handles that callers read and write through the properties. The constructor only
 * hands the port to the base class, so every handle is null until GetAttributes runs. Callers must
 * call GetAttributes and check its result before they use the properties. Each call fetches every
 * handle again and overwrites the earlier ones, even when the final check fails.
 */
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Attributes.Enum;
using ParametersManager.Valorizations.Configurations;

namespace RENLAVO.SysDev.Scope.ScopeInterface
{
    /// <summary>
    /// Handles for the live acquisition state in the "ScopeAcquisition" configuration: run and
    /// enable flags, timing, status and error text, and the new, current and last scope states.
    /// </summary>
    public class ScopeAcquisitionAttributes : ScopeAttributes
    {
        /// <summary>
        /// The scope states, in the order of the scope state attributes' enum.
        /// </summary>
        public enum ScopeStateValues
        {
            /// <summary>
            /// The members take the implicit values 0 (NONE) to 4 (READY), so inserting or
            /// reordering a member shifts the number of every member after it.
            /// </summary>
            NONE,
            STOPPED,
            WAITING,
            TRIGGERING,
            READY
        }

        /// <summary>
        /// Each getter returns the cached field as it is. They all return null before GetAttributes
        /// has run, and NextActiveTraceAttr can still be null after GetAttributes succeeds.
        /// </summary>
        public BooleanAttribute RunAttr { get { return runAttr; } }
        public DoubleAttribute RemainingRecordingTimeAttr { get { return remainingRecordingTimeAttr; } }
        public DoubleAttribute StartRecordingTimeAttr { get { return startRecordingTimeAttr; } }
        public BooleanAttribute StartEnableAttr { get { return startEnableAttr; } }
        public BooleanAttribute StopEnableAttr { get { return stopEnableAttr; } }
        public BooleanAttribute KeepTraceActivatedAttr { get { return keepTraceActivatedAttr; } }
        public Int32Attribute NextActiveTraceAttr { get { return nextActiveTraceAttr; } }
        public StringAttribute StatusAttr { get { return statusAttr; } }
        public StringAttribute LastErrorServiceAttr { get { return lastErrorServiceAttr; } }
        public StringAttribute LastErrorMessageAttr { get { return lastErrorMessageAttr; } }
        public Int32EnumAttribute ScopeStateNewAttr { get { return scopeStateNewAttr; } }
        public Int32EnumAttribute ScopeStateCurrentAttr { get { return scopeStateCurrentAttr; } }
        public Int32EnumAttribute ScopeStateLastAttr { get { return scopeStateLastAttr; } }
        public BooleanAttribute ScopeConfigChangedAttr { get { return scopeConfigChangedAttr; } }

        /// <summary>
        /// Only GetAttributes assigns these fields. A later call that fails can replace handles
        /// that were valid before with null.
        /// </summary>
        private BooleanAttribute runAttr = null;
        private DoubleAttribute remainingRecordingTimeAttr = null;
        private DoubleAttribute startRecordingTimeAttr = null;
        private BooleanAttribute startEnableAttr = null;
        private BooleanAttribute stopEnableAttr = null;
        private BooleanAttribute keepTraceActivatedAttr = null;
        private StringAttribute statusAttr = null;
        private StringAttribute lastErrorServiceAttr = null;
        private StringAttribute lastErrorMessageAttr = null;
        private Int32EnumAttribute scopeStateNewAttr = null;
        private Int32EnumAttribute scopeStateCurrentAttr = null;
        private Int32EnumAttribute scopeStateLastAttr = null;
        private BooleanAttribute scopeConfigChangedAttr = null;
        private Int32Attribute nextActiveTraceAttr = null;

        /// <summary>
        /// No lookup happens here, so building the object cannot fail because the configuration is
        /// missing.
        /// </summary>
        public ScopeAcquisitionAttributes(ParametersManager.Architecture.IParametersManagerPort scopeIntPM)
            : base(scopeIntPM)
        { }

        /// <summary>
        /// Returns true only when the thirteen checked attributes are all present and typed as
        /// expected. A wrongly typed attribute becomes null through the as-cast and counts as
        /// missing.
        /// </summary>
        public override bool GetAttributes()
        {
            // ret starts false, so a missing model or a missing configuration falls through to the
            // failure report.
            bool ret = false;
            if (ScopeModel != null)
            {
                // The configuration is looked up by the exact name "ScopeAcquisition". If the
                // lookup returns null, every field keeps the value it had before the call.
                IConfiguration scopeAcquisition = ScopeModel.GetConfiguration("ScopeAcquisition");
                if (scopeAcquisition != null)
                {
                    // All fields are assigned before any check. When the check fails, the fields
                    // are left as a mix of valid handles and nulls, not rolled back.
                    runAttr = scopeAcquisition.GetAttribute("Run") as BooleanAttribute;
                    remainingRecordingTimeAttr = scopeAcquisition.GetAttribute("RemainingRecordingTime") as DoubleAttribute;
                    startRecordingTimeAttr = scopeAcquisition.GetAttribute("StartRecordingTime") as DoubleAttribute;
                    startEnableAttr = scopeAcquisition.GetAttribute("StartEnable") as BooleanAttribute;
                    stopEnableAttr = scopeAcquisition.GetAttribute("StopEnable") as BooleanAttribute;
                    keepTraceActivatedAttr = scopeAcquisition.GetAttribute("KeepTraceActivated") as BooleanAttribute;
                    // NextActiveTrace is not part of the completeness check below, so it can be
                    // null even when the method returns true.
                    nextActiveTraceAttr = scopeAcquisition.GetAttribute("NextActiveTrace") as Int32Attribute;

                    statusAttr = scopeAcquisition.GetAttribute("Status") as StringAttribute;
                    lastErrorServiceAttr = scopeAcquisition.GetAttribute("LastErrorService") as StringAttribute;
                    lastErrorMessageAttr = scopeAcquisition.GetAttribute("LastErrorMessage") as StringAttribute;

                    // The new, current and last states are three separate handles. Nothing in this
                    // method relates their values to one another.
                    scopeStateNewAttr = scopeAcquisition.GetAttribute("ScopeStateNew") as Int32EnumAttribute;
                    scopeStateCurrentAttr = scopeAcquisition.GetAttribute("ScopeStateCurrent") as Int32EnumAttribute;
                    scopeStateLastAttr = scopeAcquisition.GetAttribute("ScopeStateLast") as Int32EnumAttribute;
                    scopeConfigChangedAttr = scopeAcquisition.GetAttribute("ScopeConfigChanged") as BooleanAttribute;

                    // Every one of the thirteen handles must be non-null. For example, if only
                    // LastErrorMessage is missing, ret stays false even though the other twelve
                    // fields now hold valid handles.
                    if (runAttr != null &&
                        remainingRecordingTimeAttr != null &&
                        startRecordingTimeAttr != null &&
                        startEnableAttr != null &&
                        stopEnableAttr != null &&
                        keepTraceActivatedAttr != null &&
                        statusAttr != null &&
                        lastErrorServiceAttr != null &&
                        lastErrorMessageAttr != null &&
                        scopeStateNewAttr != null &&
                        scopeStateCurrentAttr != null &&
                        scopeStateLastAttr != null &&
                        scopeConfigChangedAttr != null)
                        ret = true;
                }
            }
            // Without DEBUG defined, the assert is not raised and a false return is the only
            // signal.
            if (!ret)
                global::System.Diagnostics.Debug.Fail("ScopeAcquisitionAttributes: Scope Interface incorrect");
            // When the result is false, the caller still receives the object with its fields
            // partly filled.
            return ret;
        }
    }
}
