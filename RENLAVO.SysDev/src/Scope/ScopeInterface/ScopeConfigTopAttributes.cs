/*
 * Looks up three string attributes in the scope model's "ScopeConfig" configuration and exposes
 * them through read-only properties. The fields stay null until GetAttributes runs, so callers
 * should call it and check its result before using the properties.
 */
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Attributes.Enum;
using ParametersManager.Valorizations.Configurations;

namespace RENLAVO.SysDev.Scope.ScopeInterface
{
    /// <summary>
    /// Top-level ScopeConfig handles: device identifier, used devices and the selected scope type.
    /// </summary>
    public class ScopeConfigTopAttributes : ScopeAttributes
    {
        /// <summary>
        /// Each property returns null before GetAttributes, or when its attribute was not found as
        /// a StringAttribute.
        /// </summary>
        public StringAttribute DtmIdAttr { get { return dtmIdAttr; } }
        public StringAttribute UsedDevicesAttr { get { return usedDevicesAttr; } }
        public StringAttribute SelectedScopeAttr { get { return selectedScopeAttr; } }

        private StringAttribute dtmIdAttr = null;
        private StringAttribute usedDevicesAttr = null;
        private StringAttribute selectedScopeAttr = null;

        public ScopeConfigTopAttributes(ParametersManager.Architecture.IParametersManagerPort scopeIntPM)
            : base(scopeIntPM)
        { }

        /// <summary>
        /// Reads the same "SelectedScopeType" attribute that ActiveScopeTriggerAttributes uses to
        /// choose Slow or Fast. Returns true only when all three attributes are present.
        /// </summary>
        public override bool GetAttributes()
        {
            bool ret = false;
            if (ScopeModel != null)
            {
                IConfiguration scopeConfig = ScopeModel.GetConfiguration("ScopeConfig");
                if (scopeConfig != null)
                {
                    // The "as" casts turn a result of any other type into null, which then counts
                    // as missing.
                    dtmIdAttr = scopeConfig.GetAttribute("DtmId") as StringAttribute;
                    usedDevicesAttr = scopeConfig.GetAttribute("UsedDevices") as StringAttribute;
                    selectedScopeAttr = scopeConfig.GetAttribute("SelectedScopeType") as StringAttribute;
                    // On failure, any attributes already found stay stored in their fields.
                    if (dtmIdAttr != null &&
                        usedDevicesAttr != null &&
                        selectedScopeAttr!=null)
                        ret = true;
                }
            }
            // Debug.Fail reports only in debug builds; release builds just return false.
            if (!ret)
                global::System.Diagnostics.Debug.Fail("ScopeConfigTopAttributes: Scope Interface incorrect");
            return ret;
        }
    }
}
