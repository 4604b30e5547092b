/*
 * Loads the top level of the scope configuration from the scope model: the DtmId, UsedDevices and
 * SelectedScopeType string attributes of the "ScopeConfig" configuration. It also loads one
 * sub-configuration each for the slow and fast scopes. The sub-configurations are stored under
 * "SlowScope" and "FastScope", the same strings the device services compare SelectedScopeAttr
 * against. The data-reading service looks up its trigger configuration through the "SlowScope"
 * entry.
 */
namespace RENLAVO.SysDev.Scope.ScopeInterface
{
    using global::System.Collections.Generic;
    using ParametersManager.Architecture;
    using ParametersManager.Valorizations.Attributes;

    public class ScopeConfigAttributes : ScopeAttributes
    {
        /// <summary>
        /// Filled only by GetAttributes. It stays empty if the scope model is missing.
        /// </summary>
        private readonly Dictionary<string, ScopeSubConfigAttributes> scopeSubConfigDic =
            new Dictionary<string, ScopeSubConfigAttributes>();

        private StringAttribute dtmIdAttr = null;
        private StringAttribute usedDevicesAttr = null;
        private StringAttribute selectedScopeAttr = null;

        public ScopeConfigAttributes(IParametersManagerPort scopeIntPM)
            : base(scopeIntPM)
        {
        }

        public StringAttribute DtmIdAttr
        {
            get { return dtmIdAttr; }
        }

        public StringAttribute UsedDevicesAttr
        {
            get { return usedDevicesAttr; }
        }

        public StringAttribute SelectedScopeAttr
        {
            get { return selectedScopeAttr; }
        }

        public Dictionary<string, ScopeSubConfigAttributes> ScopeSubConfigDic
        {
            get { return scopeSubConfigDic; }
        }

        /// <summary>
        /// Returns false when ScopeModel is null, and in that case nothing is loaded. The method is
        /// meant to run once: a second call would hit Dictionary.Add with keys already present and
        /// throw ArgumentException.
        /// </summary>
        public override bool GetAttributes()
        {
            var success = false;

            if (ScopeModel != null)
            {
                success = GetOwnAttributes();
                var slowScopeSubConfigAttributes = new ScopeSubConfigAttributes(ScopeInterfacePM, "Slow");
                var fastScopeSubConfigAttributes = new ScopeSubConfigAttributes(ScopeInterfacePM, "Fast");
                // &= does not short-circuit, so both sub-configurations are loaded even after an
                // earlier step has failed. Success is true only if all three steps succeed.
                success &= slowScopeSubConfigAttributes.GetAttributes();
                success &= fastScopeSubConfigAttributes.GetAttributes();

                // Both entries are added even when their loading failed, so lookups by key still
                // find an object.
                scopeSubConfigDic.Add("SlowScope", slowScopeSubConfigAttributes);
                scopeSubConfigDic.Add("FastScope", fastScopeSubConfigAttributes);
            }

            return success;
        }

        private bool GetOwnAttributes()
        {
            var success = false;

            // The root configuration is fetched only once and reused on later calls.
            if (RootConfig == null)
            {
                var scopeConfiguration = ScopeModel.GetConfiguration("ScopeConfig");
                RootConfig = scopeConfiguration;
            }

            if (RootConfig != null)
            {
                dtmIdAttr = RootConfig.GetAttribute("DtmId") as StringAttribute;
                usedDevicesAttr = RootConfig.GetAttribute("UsedDevices") as StringAttribute;
                // The as-casts give null for a missing attribute or one of another type, and
                // either case makes the check below fail.
                selectedScopeAttr = RootConfig.GetAttribute("SelectedScopeType") as StringAttribute;

                if (dtmIdAttr != null && usedDevicesAttr != null && SelectedScopeAttr != null)
                {
                    success = true;
                }
            }

            return success;
        }
    }
}
