/*
 * Reads the nine string attributes of the device-to-scope attribute mapping from the
 * DeviceScopeAttributeMapping configuration of the inherited scope model, and exposes them through
 * read-only properties. GetAttributes is the only method that fills the fields, so the properties
 * return null until it has run and found that configuration. It returns true only when all nine
 * attributes were found with the StringAttribute type. Any other outcome triggers Debug.Fail and
 * returns false. ScopeInterfaceAttributes builds one of these and calls GetAttributes as part of
 * its own load.
 */
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Configurations;
using System.Diagnostics;

namespace RENLAVO.SysDev.Scope.ScopeInterface
{
    //******************************************************************************
    /// <summary>
    /// The Device Scope Attributes class.
    /// </summary>
    //******************************************************************************
    public class DeviceScopeAttributeMappingAttributes : ScopeAttributes
    {
        /// <summary>
        /// Each of the nine fields below stays null until GetAttributes finds the matching
        /// attribute under the same name without the Attr suffix and the m turned to M.
        /// </summary>
        private StringAttribute mappedUnitLabelAttr = null;
        /// <summary>
        /// Each getter returns whatever GetAttributes last stored, including null, so callers must
        /// check for null before using the attribute.
        /// </summary>
        public StringAttribute MappedUnitLabelAttr
        {
            get { return mappedUnitLabelAttr; }
        }
        private StringAttribute mappedLongLabelAttr = null;
        public StringAttribute MappedLongLabelAttr
        {
            get { return mappedLongLabelAttr; }
        }
        private StringAttribute mappedMinimumValueAttr = null;
        public StringAttribute MappedMinimumValueAttr
        {
            get { return mappedMinimumValueAttr; }
        }
        private StringAttribute mappedDisplayedValueAttr = null;
        public StringAttribute MappedDisplayedValueAttr
        {
            get { return mappedDisplayedValueAttr; }
        }
        private StringAttribute mappedEditValueAttr = null;
        public StringAttribute MappedEditValueAttr
        {
            get { return mappedEditValueAttr; }
        }
        private StringAttribute mappedShortLabelAttr = null;
        public StringAttribute MappedShortLabelAttr
        {
            get { return mappedShortLabelAttr; }
        }
        private StringAttribute mappedMaximumValueAttr = null;
        public StringAttribute MappedMaximumValueAttr
        {
            get { return mappedMaximumValueAttr; }
        }
        private StringAttribute mappedDisplayedMaxValueAttr = null;
        public StringAttribute MappedDisplayedMaxValueAttr
        {
            get { return mappedDisplayedMaxValueAttr; }
        }
        private StringAttribute mappedDisplayedMinValueAttr = null;
        public StringAttribute MappedDisplayedMinValueAttr
        {
            get { return mappedDisplayedMinValueAttr; }
        }

        //******************************************************************************
        /// <summary>
        /// The constructor of a device scope attribute mapping attributes.
        /// </summary>
        /// <param name="scopeIntPM">the parameters manager used.</param>
        //******************************************************************************
        public DeviceScopeAttributeMappingAttributes(IParametersManagerPort scopeIntPM)
            : base(scopeIntPM)
        {
        }

        //******************************************************************************
        /// <summary>
        /// Gets the Device Scope attributes from the SI.
        /// </summary>
        /// <returns>the flag that indicates if all the attributes have been got from the scope interface.</returns>
        //******************************************************************************
        public override bool GetAttributes()
        {
            // Starts false so that a missing scope model or configuration falls straight through
            // to the failure report below.
            bool result = false;

            //////////////////////////////////////////////////////////
            // We get the attributes from the Scope Model

            if (ScopeModel != null)
            {
                // ************//////////////////////////////////////////////////////////////////////////////////////
                //             ***You can get your attribute information here***
                // ************//////////////////////////////////////////////////////////////////////////////////////
               
                //Device Scope Mapping
                IConfiguration deviceScopeAttributeMappingConfig = ScopeModel.GetConfiguration("DeviceScopeAttributeMapping");
                // Without this configuration no field is assigned, so every field keeps what it
                // held before (null on a first call) and the result stays false.
                if (deviceScopeAttributeMappingConfig != null)
                {
                    // ************//////////////////////////////////////////////////////////////////////////////////////
                    //             ***You may valorize your attribute here***
                    // ************//////////////////////////////////////////////////////////////////////////////////////
                    mappedUnitLabelAttr = deviceScopeAttributeMappingConfig.GetAttribute("MappedUnitLabel") as StringAttribute;
                    // Every lookup runs before anything is checked, so the attributes that were
                    // found stay stored even when the method later returns false.
                    mappedLongLabelAttr = deviceScopeAttributeMappingConfig.GetAttribute("MappedLongLabel") as StringAttribute;
                    mappedMinimumValueAttr = deviceScopeAttributeMappingConfig.GetAttribute("MappedMinimumValue") as StringAttribute;
                    mappedDisplayedValueAttr = deviceScopeAttributeMappingConfig.GetAttribute("MappedDisplayedValue") as StringAttribute;
                    mappedEditValueAttr = deviceScopeAttributeMappingConfig.GetAttribute("MappedEditValue") as StringAttribute;
                    mappedShortLabelAttr = deviceScopeAttributeMappingConfig.GetAttribute("MappedShortLabel") as StringAttribute;
                    mappedMaximumValueAttr = deviceScopeAttributeMappingConfig.GetAttribute("MappedMaximumValue") as StringAttribute;
                    mappedDisplayedMaxValueAttr = deviceScopeAttributeMappingConfig.GetAttribute("MappedDisplayedMaxValue") as StringAttribute;
                    mappedDisplayedMinValueAttr = deviceScopeAttributeMappingConfig.GetAttribute("MappedDisplayedMinValue") as StringAttribute;
                    // All nine must be non-null. Each lookup uses an as cast, so an attribute
                    // stored with a type other than StringAttribute fails this check exactly like
                    // an absent one.
                    if ((mappedUnitLabelAttr != null)
                        && (mappedLongLabelAttr != null)
                        && (mappedMinimumValueAttr != null)
                        && (mappedDisplayedValueAttr != null)
                        && (mappedEditValueAttr != null)
                        && (mappedShortLabelAttr != null)
                        && (mappedMaximumValueAttr != null)
                        && (mappedDisplayedMaxValueAttr != null)
                        && (mappedDisplayedMinValueAttr != null))
                    {
                        result = true;
                    }
                    else
                    { result = false; }
                }
            }
            // Debug.Fail is conditional on DEBUG, so release builds report nothing here and
            // callers learn of the failure only through the returned flag.
            if (result == false)
            {
                Debug.Fail("DeviceScopeAttributeMappingAttributes: Scope Interface incorrect");
            }


            // Example: if only MappedDisplayedMinValue is missing, eight fields are set, the check
            // fails, Debug.Fail fires and false is returned.
            return result;
        }

    }
}
