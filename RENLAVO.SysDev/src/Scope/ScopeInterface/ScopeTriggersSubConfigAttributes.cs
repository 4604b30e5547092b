/*
 * Follows the path ScopeConfig, then "<type>Scope", "<type>Triggers" and "<type><display>Triggers"
 * in the loaded scope model. It keeps that level's SelectedMode string attribute and builds one
 * ScopeTriggerAttributes for each of triggers 1 and 2, each of which reads its own attributes. The
 * constructor only stores the type and display names, and GetAttributes does all the lookups.
 * Until a call finds the whole path, SelectedModeAttr and both array entries are null.
 */
namespace RENLAVO.SysDev.Scope.ScopeInterface
{
    using global::System.Diagnostics;
    using ParametersManager.Architecture;
    using ParametersManager.Valorizations.Attributes;

    /// <summary>
    /// Reads the selected mode and the two triggers of one display, for example Slow plus Expert.
    /// </summary>
    public class ScopeTriggersSubConfigAttributes : ScopeAttributes
    {
        private readonly string scopeTypeName = null;
        private readonly string scopeDisplayName = null;
        private StringAttribute selectedModeAttr = null;
        /// <summary>
        /// Fixed at two entries. Each entry stays null until a call finds every level of the path.
        /// </summary>
        private readonly ScopeTriggerAttributes[] scopeTriggersArray = new ScopeTriggerAttributes[2];

        /// <summary>
        /// The names are concatenated without any separator when GetAttributes builds paths, so
        /// they must match the configuration's level names exactly as written.
        /// </summary>
        public ScopeTriggersSubConfigAttributes(
            IParametersManagerPort scopeIntPM, string scTypeName, string scDisplayName)
            : base(scopeIntPM)
        {
            scopeTypeName = scTypeName;
            scopeDisplayName = scDisplayName;
        }

        public StringAttribute SelectedModeAttr
        {
            get { return selectedModeAttr; }
        }

        public ScopeTriggerAttributes[] ScopeTriggersArray
        {
            get { return scopeTriggersArray; }
        }

        /// <summary>
        /// The path goes one level deeper than in the triggers configuration. For "Slow" and
        /// "Expert" the last level is "SlowExpertTriggers".
        /// </summary>
        public override bool GetAttributes()
        {
            var success = false;

            if (ScopeModel != null)
            {
                // Each level is tested for null before the next lookup. A missing level skips
                // everything below it, leaving the array unchanged and returning false.
                var scopeConfiguration = ScopeModel.GetConfiguration("ScopeConfig");
                if (scopeConfiguration != null)
                {
                    var scopeTypeConfig = scopeConfiguration.GetSubConfiguration(scopeTypeName + "Scope");
                    if (scopeTypeConfig != null)
                    {
                        var triggersConfig = scopeTypeConfig.GetSubConfiguration(scopeTypeName + "Triggers");
                        if (triggersConfig != null)
                        {
                            var triggersConfiguration = triggersConfig.GetSubConfiguration(
                                scopeTypeName + scopeDisplayName + "Triggers");
                            if (triggersConfiguration != null)
                            {
                                selectedModeAttr = triggersConfiguration.GetAttribute("SelectedMode") as StringAttribute;
                                if (selectedModeAttr != null)
                                {
                                    success = true;
                                }

                                // Trigger numbers are 1 and 2 and are stored at indexes 0 and 1.
                                var firstScopeTrigger1Attributes = new ScopeTriggerAttributes(
                                    ScopeInterfacePM, scopeTypeName, scopeDisplayName, 1);
                                var firstScopeTrigger2Attributes = new ScopeTriggerAttributes(
                                    ScopeInterfacePM, scopeTypeName, scopeDisplayName, 2);

                                // Both triggers are always read once the path exists. Any failure,
                                // including a missing SelectedMode, gives false.
                                success &= firstScopeTrigger1Attributes.GetAttributes();
                                success &= firstScopeTrigger2Attributes.GetAttributes();

                                // Plain index assignment replaces any entries from an earlier
                                // call, so calling GetAttributes again does not throw.
                                scopeTriggersArray[0] = firstScopeTrigger1Attributes;
                                scopeTriggersArray[1] = firstScopeTrigger2Attributes;
                            }
                        }
                    }
                }
            }

            // The debug failure covers both a missing path level and a failed trigger read. It
            // only acts in builds where DEBUG is defined.
            if (!success)
            {
                Debug.Fail("ScopeTriggersSubConfigAttributes: Scope Interface incorrect");
            }

            return success;
        }
    }
}
