/*
 * Loads the trigger configuration of one scope type by walking ScopeConfig, then "<type>Scope",
 * then "<type>Triggers" in the scope model. It reads the SelectedDisplay attribute and builds an
 * "Expert" and a "Standard" trigger sub-configuration. The data-reading service uses
 * SelectedDisplay's value as the key into this dictionary, so only those two values resolve. Any
 * other value throws KeyNotFoundException.
 */
namespace RENLAVO.SysDev.Scope.ScopeInterface
{
    using global::System.Collections.Generic;
    using global::System.Diagnostics;
    using ParametersManager.Architecture;
    using ParametersManager.Valorizations.Attributes;

    public class ScopeTriggersConfigAttributes : ScopeAttributes
    {
        /// <summary>
        /// The type prefix, for example "Slow", used to build the sub-configuration names.
        /// </summary>
        private readonly string scopeTypeName = null;
        private StringAttribute selectedDisplayAttr = null;
        private readonly Dictionary<string, ScopeTriggersSubConfigAttributes> triggersSubConfigDic =
            new Dictionary<string, ScopeTriggersSubConfigAttributes>();

        public ScopeTriggersConfigAttributes(IParametersManagerPort scopeIntPM, string scTypeName)
            : base(scopeIntPM)
        {
            scopeTypeName = scTypeName;
        }

        public StringAttribute SelectedDisplayAttr
        {
            get { return selectedDisplayAttr; }
        }

        public Dictionary<string, ScopeTriggersSubConfigAttributes> TriggersSubConfigDic
        {
            get { return triggersSubConfigDic; }
        }

        public override bool GetAttributes()
        {
            bool success = false;

            if (ScopeModel != null)
            {
                var scopeConfiguration = ScopeModel.GetConfiguration("ScopeConfig");
                if (scopeConfiguration != null)
                {
                    // With scopeTypeName "Slow", this looks up "SlowScope" here and "SlowTriggers"
                    // below. If any level is missing, nothing is loaded and the result is false.
                    var scopeTypeConfig = scopeConfiguration.GetSubConfiguration(scopeTypeName + "Scope");
                    if (scopeTypeConfig != null)
                    {
                        var triggersConfig = scopeTypeConfig.GetSubConfiguration(scopeTypeName + "Triggers");
                        if (triggersConfig != null)
                        {
                            selectedDisplayAttr = triggersConfig.GetAttribute("SelectedDisplay") as StringAttribute;
                            // success becomes true only when SelectedDisplay exists as a string
                            // attribute. When it is missing, the result stays false even though
                            // the sub-configurations are still built.
                            if (selectedDisplayAttr != null)
                            {
                                success = true;
                            }

                            var expertTriggerArray = new ScopeTriggersSubConfigAttributes(
                                ScopeInterfacePM, scopeTypeName, "Expert");
                            var standardTriggerArray = new ScopeTriggersSubConfigAttributes(
                                ScopeInterfacePM, scopeTypeName, "Standard");

                            // The non-short-circuit &= lets both sub-configurations load
                            // regardless of earlier failures.
                            success &= expertTriggerArray.GetAttributes();
                            success &= standardTriggerArray.GetAttributes();

                            // A second successful pass through this branch would throw
                            // ArgumentException, because these keys would already exist.
                            triggersSubConfigDic.Add("Expert", expertTriggerArray);
                            triggersSubConfigDic.Add("Standard", standardTriggerArray);
                        }
                    }
                }
            }

            if (!success)
            {
                Debug.Fail("ScopeTriggersConfigAttributes: Scope Interface incorrect");
            }

            return success;
        }
    }
}
