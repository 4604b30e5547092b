/*
 * Looks up the "ScopeServices" configuration of the loaded scope model and caches its five
 * UInt32EnumAttribute service attributes together with their BooleanAttribute properties, which
 * the read-only properties then expose. Nothing is read until GetAttributes runs, so every
 * property is null before that call. Each lookup uses an as cast, so an attribute of another type
 * is treated the same as a missing one. A repeat call re-reads and overwrites the fields rather
 * than adding to a collection, so it can run again without throwing.
 */
namespace RENLAVO.SysDev.Scope.ScopeInterface
{
    using global::System.Diagnostics;
    using ParametersManager.Architecture;
    using ParametersManager.Valorizations.Attributes;
    using ParametersManager.Valorizations.Attributes.Enum;

    /// <summary>
    /// Reads the five service attributes and the Enable property of each. Start acquisition also
    /// carries a ProcessKeepTrace property.
    /// </summary>
    public class ScopeServicesAttributes : ScopeAttributes
    {
        /// <summary>
        /// Service attributes found by configuration names such as "SystemStartAcquisition". They
        /// stay null until GetAttributes finds them, and can still be null after it runs.
        /// </summary>
        private UInt32EnumAttribute systemStartAcquisitionAttr = null;
        private UInt32EnumAttribute systemStopAcquisitionAttr = null;
        private UInt32EnumAttribute systemConfigureScopeAttr = null;
        private UInt32EnumAttribute systemForceTriggerStartAttr = null;
        private UInt32EnumAttribute systemForceTriggerStopAttr = null;

        /// <summary>
        /// Properties read from the service attributes above, named "Enable" and, for start
        /// acquisition only, "ProcessKeepTrace". The ProcessKeepTrace field has no initializer but,
        /// as a class field, still starts null.
        /// </summary>
        private BooleanAttribute systemStartAcquisitionEnablePrt = null;
        private BooleanAttribute systemStartAcquisitionProcessKeepTracePrt;
        private BooleanAttribute systemStopAcquisitionEnablePrt = null;
        private BooleanAttribute systemConfigureScopeEnablePrt = null;
        private BooleanAttribute systemForceTriggerStartEnablePrt = null;
        private BooleanAttribute systemForceTriggerStopEnablePrt = null;

        public ScopeServicesAttributes(IParametersManagerPort scopeIntPM)
            : base(scopeIntPM)
        {
        }

        /// <summary>
        /// Each getter returns the field as it stands, so callers get null before GetAttributes
        /// runs or after a failed read.
        /// </summary>
        public UInt32EnumAttribute SystemStartAcquisitionAttr
        {
            get { return systemStartAcquisitionAttr; }
        }

        public BooleanAttribute SystemStartAcquisitionEnablePrt
        {
            get { return systemStartAcquisitionEnablePrt; }
        }

        public BooleanAttribute SystemStartAcquisitionProcessKeepTracePrt
        {
            get { return systemStartAcquisitionProcessKeepTracePrt; }
        }

        public UInt32EnumAttribute SystemStopAcquisitionAttr
        {
            get { return systemStopAcquisitionAttr; }
        }

        public BooleanAttribute SystemStopAcquisitionEnablePrt
        {
            get { return systemStopAcquisitionEnablePrt; }
        }

        public UInt32EnumAttribute SystemConfigureScopeAttr
        {
            get { return systemConfigureScopeAttr; }
        }

        public BooleanAttribute SystemConfigureScopeEnablePrt
        {
            get { return systemConfigureScopeEnablePrt; }
        }

        public UInt32EnumAttribute SystemForceTriggerStartAttr
        {
            get { return systemForceTriggerStartAttr; }
        }

        public BooleanAttribute SystemForceTriggerStartEnablePrt
        {
            get { return systemForceTriggerStartEnablePrt; }
        }

        public UInt32EnumAttribute SystemForceTriggerStopAttr
        {
            get { return systemForceTriggerStopAttr; }
        }

        public BooleanAttribute SystemForceTriggerStopEnablePrt
        {
            get { return systemForceTriggerStopEnablePrt; }
        }

        /// <summary>
        /// The properties are only read once all five service attributes are found. Any missing
        /// piece leaves success false and raises a debug failure.
        /// </summary>
        public override bool GetAttributes()
        {
            // success is set to true in one place only, once all service attributes and all five
            // Enable properties exist.
            var success = false;
            // With no scope model loaded, nothing is read, the debug failure below is raised and
            // false is returned.
            if (ScopeModel != null)
            {
                // The configuration is looked up again on every call. A null result also ends in
                // false.
                var scopeServicesConfiguration = ScopeModel.GetConfiguration("ScopeServices");

                if (scopeServicesConfiguration != null)
                {
                    // These five assignments happen before any check, so after a failed call some
                    // fields may hold attributes from this call while others are null.
                    systemStartAcquisitionAttr =
                        scopeServicesConfiguration.GetAttribute("SystemStartAcquisition") as UInt32EnumAttribute;
                    systemStopAcquisitionAttr =
                        scopeServicesConfiguration.GetAttribute("SystemStopAcquisition") as UInt32EnumAttribute;
                    systemConfigureScopeAttr =
                        scopeServicesConfiguration.GetAttribute("SystemConfigureScope") as UInt32EnumAttribute;
                    systemForceTriggerStartAttr =
                        scopeServicesConfiguration.GetAttribute("SystemForceTriggerStart") as UInt32EnumAttribute;
                    systemForceTriggerStopAttr =
                        scopeServicesConfiguration.GetAttribute("SystemForceTriggerStop") as UInt32EnumAttribute;

                    // Checking all five first means GetProperty below is never called on a null
                    // attribute.
                    if (systemStartAcquisitionAttr != null
                        && systemStopAcquisitionAttr != null
                        && systemConfigureScopeAttr != null
                        && systemForceTriggerStartAttr != null
                        && systemForceTriggerStopAttr != null)
                    {
                        systemStartAcquisitionEnablePrt =
                            systemStartAcquisitionAttr.GetProperty("Enable") as BooleanAttribute;
                        // ProcessKeepTrace is read but not part of the success check, so it may be
                        // null even when this method returns true.
                        systemStartAcquisitionProcessKeepTracePrt =
                           systemStartAcquisitionAttr.GetProperty("ProcessKeepTrace") as BooleanAttribute;

                        // Each Enable lookup is also an as cast, so a property of another type
                        // leaves its field null and fails the check below.
                        systemStopAcquisitionEnablePrt =
                            systemStopAcquisitionAttr.GetProperty("Enable") as BooleanAttribute;
                        systemConfigureScopeEnablePrt =
                            systemConfigureScopeAttr.GetProperty("Enable") as BooleanAttribute;
                        systemForceTriggerStartEnablePrt =
                            systemForceTriggerStartAttr.GetProperty("Enable") as BooleanAttribute;
                        systemForceTriggerStopEnablePrt =
                            systemForceTriggerStopAttr.GetProperty("Enable") as BooleanAttribute;

                        // Only the five Enable properties decide success.
                        if (systemStartAcquisitionEnablePrt != null
                            && systemStopAcquisitionEnablePrt != null
                            && systemConfigureScopeEnablePrt != null
                            && systemForceTriggerStartEnablePrt != null
                            && systemForceTriggerStopEnablePrt != null)
                        {
                            success = true;
                        }
                    }
                }
            }

            // Debug.Fail only acts in builds where DEBUG is defined. Release builds just return
            // false.
            if (!success)
            {
                Debug.Fail("ScopeServicesAttributes: Scope Interface incorrect");
            }

            return success;
        }
    }
}
