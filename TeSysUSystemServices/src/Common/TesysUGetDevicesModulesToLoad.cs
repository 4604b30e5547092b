/*
 * Builds the table of candidate device modules for a base, a control unit and add-on modules, and
 * sets the standard or expert mode attributes that the table's entries test. RegisterTopologyData
 * adds eighteen TopologyModule entries to the inherited topologyModulesList. Each entry pairs a
 * name with its slot's DeviceModuleToLoad path and a TopologyConfiguration built by one of the
 * private list methods below. Entries come in expert/standard pairs whose parameter lists match
 * except for the IsStandardMode value, "NO" or "YES". BeforeExecute writes that value into the
 * three IsStandardMode attributes from the import state and tool environment. RegisterTopologyData
 * calls it once the list is filled, so registration ends with the inherited BeforeExecute having
 * run.
 */
using System;
using System.Collections.Generic;
using System.Collections;

using ArchitectureLayer.Services;
using ParametersManager.Valorizations.Attributes;
using ParametersManager;
using ParametersManager.Architecture;
using RENLAVO.SysDev.System;
using RENLAVO.SysDev.Architecture;

using ArchitectureLayer.Architecture;

namespace TesysUSystemServices.Common
{
    /// <summary>
    /// Only RegisterTopologyData and BeforeExecute override inherited members; every other member
    /// is private data feeding the registration.
    /// </summary>
    class TesysUGetDevicesModulesToLoad : GetDevicesModulesToLoad
    {
        /// <summary>
        /// These two strings are the only values BeforeExecute writes to the IsStandardMode
        /// attributes and the only ones the topology entries test for them; an entry name ending in
        /// "Standard" pairs with STANDARD_MODE, any other with EXPERT_MODE.
        /// </summary>
        const string STANDARD_MODE = "YES";
        const string EXPERT_MODE = "NO";
        /// <summary>
        /// Base slot paths: the DeviceModuleToLoad attribute the base entries are registered with,
        /// plus the commercial-reference and IsStandardMode attributes their configurations test.
        /// The control unit and add-on groups below follow the same layout under their own CFG
        /// segment.
        /// </summary>
        const string BASE_DEVICE_MODULE_TO_LOAD_PATH = "MDL#Topology|CFG#System_Temp|CFG#BASE_Temp|ATB#DeviceModuleToLoad";
        const string BASE_CR_PATH = "MDL#Topology|CFG#System_Temp|CFG#BASE_Temp|PRM#BASE_Identification|ATB#BASE_CommercialReference";
        const string BASE_IS_STANDARD_MODE_PATH = "MDL#Topology|CFG#System_Temp|CFG#BASE_Temp|PRM#BASE_Identification|ATB#BASE_IsStandardMode";

        const string CU_DEVICE_MODULE_TO_LOAD_PATH = "MDL#Topology|CFG#System_Temp|CFG#CONTROLUNIT_Temp|ATB#DeviceModuleToLoad";
        const string CU_CR_PATH = "MDL#Topology|CFG#System_Temp|CFG#CONTROLUNIT_Temp|PRM#CONTROLUNIT_Identification|ATB#CONTROLUNIT_CommercialReference";
        /// <summary>
        /// Only the control unit has a firmware-version path, so its configurations are the only
        /// ones with three parameters instead of two.
        /// </summary>
        const string CU_CR_FV_PATH = "MDL#Topology|CFG#System_Temp|CFG#CONTROLUNIT_Temp|PRM#CONTROLUNIT_Identification|ATB#CONTROLUNIT_FirmwareVersion";
        const string CU_IS_STANDARD_MODE_PATH = "MDL#Topology|CFG#System_Temp|CFG#CONTROLUNIT_Temp|PRM#CONTROLUNIT_Identification|ATB#CONTROLUNIT_IsStandardMode";

        const string MODULE_DEVICE_MODULE_TO_LOAD_PATH = "MDL#Topology|CFG#System_Temp|CFG#MODULE_Temp|ATB#DeviceModuleToLoad";
        const string MODULE_CR_PATH = "MDL#Topology|CFG#System_Temp|CFG#MODULE_Temp|PRM#MODULE_Identification|ATB#MODULE_CommercialReference";
        const string MODULE_IS_STANDARD_MODE_PATH = "MDL#Topology|CFG#System_Temp|CFG#MODULE_Temp|PRM#MODULE_Identification|ATB#MODULE_IsStandardMode";

        /// <summary>
        /// Element path resolved through kernel.ElementsProvider in BeforeExecute to reach a
        /// ParametersManagerBrick separate from systemDevice's own managers;
        /// ISPS3FDT_ATTRIBUTE_PATH is read through that brick's port.
        /// </summary>
        const string BRICK_PATH = "TeSysU#SystemDeviceModule#SystemDeviceModule.CD.ExtraData.ParameterModel";
        const string ISPS3FDT_ATTRIBUTE_PATH = "MDL#Environment|CFG#States|CFG#ApplicativeStates|ATB#IsPS3Fdt";


        /// <summary>
        /// Passes the owner straight to the base constructor; this class sets no state of its own
        /// here.
        /// </summary>
        public TesysUGetDevicesModulesToLoad(IDeviceBrick serviceOwner) : base(serviceOwner) { }

        #region Public methods

        /// <summary>
        /// Entries are appended base first, then control unit, then add-ons, each expert entry
        /// right before its standard twin, and each name matches the method that builds its
        /// configuration. Every variant has both an expert and a standard entry; keep that pairing
        /// when adding one, since the two differ only in IsStandardMode.
        /// </summary>
        protected override void RegisterTopologyData()
        {
            // Base
            this.topologyModulesList.Add(new TopologyModule("LUB", BASE_DEVICE_MODULE_TO_LOAD_PATH, new TopologyConfiguration(LUB())));
            this.topologyModulesList.Add(new TopologyModule("LUBStandard", BASE_DEVICE_MODULE_TO_LOAD_PATH, new TopologyConfiguration(LUBStandard())));

            // Control unit
            this.topologyModulesList.Add(new TopologyModule("LUCMX_V33", CU_DEVICE_MODULE_TO_LOAD_PATH, new TopologyConfiguration(LUCMX_V33())));
            this.topologyModulesList.Add(new TopologyModule("LUCMX_V33Standard", CU_DEVICE_MODULE_TO_LOAD_PATH, new TopologyConfiguration(LUCMX_V33Standard())));
            this.topologyModulesList.Add(new TopologyModule("LUCMX_V32", CU_DEVICE_MODULE_TO_LOAD_PATH, new TopologyConfiguration(LUCMX_V32())));
            this.topologyModulesList.Add(new TopologyModule("LUCMX_V32Standard", CU_DEVICE_MODULE_TO_LOAD_PATH, new TopologyConfiguration(LUCMX_V32Standard())));

            // Addons
            this.topologyModulesList.Add(new TopologyModule("LULC031", MODULE_DEVICE_MODULE_TO_LOAD_PATH, new TopologyConfiguration(LULC031())));
            this.topologyModulesList.Add(new TopologyModule("LULC031Standard", MODULE_DEVICE_MODULE_TO_LOAD_PATH, new TopologyConfiguration(LULC031Standard())));

            this.topologyModulesList.Add(new TopologyModule("LULC033", MODULE_DEVICE_MODULE_TO_LOAD_PATH, new TopologyConfiguration(LULC033())));
            this.topologyModulesList.Add(new TopologyModule("LULC033Standard", MODULE_DEVICE_MODULE_TO_LOAD_PATH, new TopologyConfiguration(LULC033Standard())));

            this.topologyModulesList.Add(new TopologyModule("LULC07", MODULE_DEVICE_MODULE_TO_LOAD_PATH, new TopologyConfiguration(LULC07())));
            this.topologyModulesList.Add(new TopologyModule("LULC07Standard", MODULE_DEVICE_MODULE_TO_LOAD_PATH, new TopologyConfiguration(LULC07Standard())));

            this.topologyModulesList.Add(new TopologyModule("LULC08", MODULE_DEVICE_MODULE_TO_LOAD_PATH, new TopologyConfiguration(LULC08())));
            this.topologyModulesList.Add(new TopologyModule("LULC08Standard", MODULE_DEVICE_MODULE_TO_LOAD_PATH, new TopologyConfiguration(LULC08Standard())));

            this.topologyModulesList.Add(new TopologyModule("LULC09", MODULE_DEVICE_MODULE_TO_LOAD_PATH, new TopologyConfiguration(LULC09())));
            this.topologyModulesList.Add(new TopologyModule("LULC09Standard", MODULE_DEVICE_MODULE_TO_LOAD_PATH, new TopologyConfiguration(LULC09Standard())));

            this.topologyModulesList.Add(new TopologyModule("LULC15", MODULE_DEVICE_MODULE_TO_LOAD_PATH, new TopologyConfiguration(LULC15())));
            this.topologyModulesList.Add(new TopologyModule("LULC15Standard", MODULE_DEVICE_MODULE_TO_LOAD_PATH, new TopologyConfiguration(LULC15Standard())));           

            // Runs the mode setup right after the list is filled, which also runs the inherited
            // BeforeExecute; when systemDevice is set and all four guarded attributes exist, the
            // mode attributes already hold YES or NO when registration returns.
            this.BeforeExecute();
        }
        /// <summary>
        /// Sets the base, control unit and add-on IsStandardMode attributes from the environment
        /// before the base evaluation runs.
        /// </summary>
        public override bool BeforeExecute()
        {
            // With no systemDevice, no attribute is touched and only the inherited BeforeExecute
            // runs.
            if (systemDevice != null)
            {
                // The switch-mode and tool-name attributes come from the extra-data manager, while
                // the three IsStandardMode attributes come from the main parameters manager.
                IAttribute switchModeAttribute = systemDevice.ExtraDataParametersManager.GetAttribute("MDL#Environment|CFG#States|CFG#ApplicativeStates|ATB#SwitchMode");
                IAttribute baseStandardModeAttribute = systemDevice.ParametersManager.GetAttribute(BASE_IS_STANDARD_MODE_PATH);
                IAttribute cuStandardModeAttribute = systemDevice.ParametersManager.GetAttribute(CU_IS_STANDARD_MODE_PATH);
                IAttribute addonModuleStandardModeAttribute = systemDevice.ParametersManager.GetAttribute(MODULE_IS_STANDARD_MODE_PATH);

                // Compared by its string value only in the non-PS2 branch.
                IAttribute fdtToolName = systemDevice.extraDataParametersManager.GetAttribute("MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#FdtToolIdentification|ATB#Name");

                // The PS3 flag comes from the separate brick located by BRICK_PATH, not from
                // systemDevice, and is read even when the guard below then skips every write.
                ParametersManagerBrick parManagerBrick = this.kernel.ElementsProvider.GetElement<ParametersManagerBrick>(BRICK_PATH);
                bool isPS3Fdt = parManagerBrick.parameterManagerPort.GetAttribute(ISPS3FDT_ATTRIBUTE_PATH).AsBoolean();
                
                
                // All four attributes must exist or none of the three mode attributes is written;
                // the switch-mode attribute takes part only in this check.
                if (switchModeAttribute != null && baseStandardModeAttribute != null && cuStandardModeAttribute != null && addonModuleStandardModeAttribute != null)
                {
                    // Precedence: a PS2 file import forces expert mode whatever the tool;
                    // otherwise expert mode is chosen when the tool name matches the literal below
                    // or the PS3 flag is set, and standard mode in every other case. Example: not
                    // a PS2 file, another tool name and isPS3Fdt false give "YES" on all three
                    // attributes.
                    if (PS2ConfigurationRecovery.PS2ImportSetTopology.IsPs2File)
                    {
                        // All three attributes always receive the same value, so the base, control
                        // unit and add-on entries that carry it share one mode.
                        baseStandardModeAttribute.ChangeFrom(this, EXPERT_MODE);
                        cuStandardModeAttribute.ChangeFrom(this, EXPERT_MODE);
                        addonModuleStandardModeAttribute.ChangeFrom(this, EXPERT_MODE);
                    }
                    else
                    {
                        // The == comparison on strings is exact and case-sensitive.
                        if (fdtToolName.AsString() == "SoMachine" || isPS3Fdt == true)
                        {
                            baseStandardModeAttribute.ChangeFrom(this, EXPERT_MODE);
                            cuStandardModeAttribute.ChangeFrom(this, EXPERT_MODE);
                            addonModuleStandardModeAttribute.ChangeFrom(this, EXPERT_MODE);
                        }
                        else
                        {
                            // Standard mode is the fallback only when neither the PS2 import nor
                            // the tool checks apply.
                            baseStandardModeAttribute.ChangeFrom(this, STANDARD_MODE);
                            cuStandardModeAttribute.ChangeFrom(this, STANDARD_MODE);
                            addonModuleStandardModeAttribute.ChangeFrom(this, STANDARD_MODE);
                        }

                    }
                }
            }

            // Called whether or not the attributes were written; its result is this method's
            // result.
            return base.BeforeExecute();
        }

        #endregion

        #region topology data   
        /* Base device data */
        private IEnumerable LUB()
        {
            // Each builder creates new lists on every call and returns them as a non-generic
            // IEnumerable of TopologyParameter: first the commercial references listed for the
            // slot, then the single IsStandardMode value required.
            List<string> list1 = new List<string> { "LUB12", "LUB32" };
            List<string> list2 = new List<string> { EXPERT_MODE };
            List<TopologyParameter> config = new List<TopologyParameter>();

            config.Add(new TopologyParameter(BASE_CR_PATH, list1));
            config.Add(new TopologyParameter(BASE_IS_STANDARD_MODE_PATH, list2));

            return config;
        }
        /// <summary>
        /// Same references as LUB, with STANDARD_MODE in place of EXPERT_MODE.
        /// </summary>
        private IEnumerable LUBStandard()
        {
            List<string> list1 = new List<string> { "LUB12", "LUB32" };
            List<string> list2 = new List<string> { STANDARD_MODE };
            List<TopologyParameter> config = new List<TopologyParameter>();

            config.Add(new TopologyParameter(BASE_CR_PATH, list1));
            config.Add(new TopologyParameter(BASE_IS_STANDARD_MODE_PATH, list2));

            return config;
        }
        /* Control unit data */
        private IEnumerable LUCMX_V33()
        {
            // The same six references appear in all four control-unit builders; changing the set
            // means editing each of them.
            List<string> list1 = new List<string> { "LUCMX6BL", "LUCM1XBL", "LUCM05BL", "LUCM12BL", "LUCM18BL", "LUCM32BL" };
            // One firmware string per builder: "V3.3" here and in its Standard twin, "V3.2" in the
            // two V32 builders.
            List<string> list2 = new List<string> { "V3.3" };
            List<string> list3 = new List<string> { EXPERT_MODE };
            List<TopologyParameter> config = new List<TopologyParameter>();

            config.Add(new TopologyParameter(CU_CR_PATH, list1));
            config.Add(new TopologyParameter(CU_CR_FV_PATH, list2));
            config.Add(new TopologyParameter(CU_IS_STANDARD_MODE_PATH, list3));

            return config;
        }
        private IEnumerable LUCMX_V33Standard()
        {
            List<string> list1 = new List<string> { "LUCMX6BL", "LUCM1XBL", "LUCM05BL", "LUCM12BL", "LUCM18BL", "LUCM32BL" };
            List<string> list2 = new List<string> { "V3.3" };
            List<string> list3 = new List<string> { STANDARD_MODE };
            List<TopologyParameter> config = new List<TopologyParameter>();

            config.Add(new TopologyParameter(CU_CR_PATH, list1));
            config.Add(new TopologyParameter(CU_CR_FV_PATH, list2));
            config.Add(new TopologyParameter(CU_IS_STANDARD_MODE_PATH, list3));

            return config;
        }
        private IEnumerable LUCMX_V32()
        {
            List<string> list1 = new List<string> { "LUCMX6BL", "LUCM1XBL", "LUCM05BL", "LUCM12BL", "LUCM18BL", "LUCM32BL" };
            List<string> list2 = new List<string> { "V3.2" };
            List<string> list3 = new List<string> { EXPERT_MODE };
            List<TopologyParameter> config = new List<TopologyParameter>();

            config.Add(new TopologyParameter(CU_CR_PATH, list1));
            config.Add(new TopologyParameter(CU_CR_FV_PATH, list2));
            config.Add(new TopologyParameter(CU_IS_STANDARD_MODE_PATH, list3));

            return config;
        }
        private IEnumerable LUCMX_V32Standard()
        {
            List<string> list1 = new List<string> { "LUCMX6BL", "LUCM1XBL", "LUCM05BL", "LUCM12BL", "LUCM18BL", "LUCM32BL" };
            List<string> list2 = new List<string> { "V3.2" };
            List<string> list3 = new List<string> { STANDARD_MODE };
            List<TopologyParameter> config = new List<TopologyParameter>();

            config.Add(new TopologyParameter(CU_CR_PATH, list1));
            config.Add(new TopologyParameter(CU_CR_FV_PATH, list2));
            config.Add(new TopologyParameter(CU_IS_STANDARD_MODE_PATH, list3));

            return config;
        }
        /* Addons data */
        private IEnumerable LULC031()
        {
            // The add-on builders differ from each other only in the single reference string, and
            // from their Standard twin only in the mode value.
            List<string> list1 = new List<string> { "LULC031" };
            List<string> list2 = new List<string> { EXPERT_MODE };
            List<TopologyParameter> config = new List<TopologyParameter>();

            config.Add(new TopologyParameter(MODULE_CR_PATH, list1));
            config.Add(new TopologyParameter(MODULE_IS_STANDARD_MODE_PATH, list2));

            return config;
        }
        private IEnumerable LULC031Standard()
        {
            List<string> list1 = new List<string> { "LULC031" };
            List<string> list2 = new List<string> { STANDARD_MODE };
            List<TopologyParameter> config = new List<TopologyParameter>();

            config.Add(new TopologyParameter(MODULE_CR_PATH, list1));
            config.Add(new TopologyParameter(MODULE_IS_STANDARD_MODE_PATH, list2));

            return config;
        }
        private IEnumerable LULC033()
        {
            List<string> list1 = new List<string> { "LULC033" };
            List<string> list2 = new List<string> { EXPERT_MODE };
            List<TopologyParameter> config = new List<TopologyParameter>();

            config.Add(new TopologyParameter(MODULE_CR_PATH, list1));
            config.Add(new TopologyParameter(MODULE_IS_STANDARD_MODE_PATH, list2));

            return config;
        }
        private IEnumerable LULC033Standard()
        {
            List<string> list1 = new List<string> { "LULC033" };
            List<string> list2 = new List<string> { STANDARD_MODE };
            List<TopologyParameter> config = new List<TopologyParameter>();

            config.Add(new TopologyParameter(MODULE_CR_PATH, list1));
            config.Add(new TopologyParameter(MODULE_IS_STANDARD_MODE_PATH, list2));

            return config;
        }
        private IEnumerable LULC07()
        {
            List<string> list1 = new List<string> { "LULC07" };
            List<string> list2 = new List<string> { EXPERT_MODE };
            List<TopologyParameter> config = new List<TopologyParameter>();

            config.Add(new TopologyParameter(MODULE_CR_PATH, list1));
            config.Add(new TopologyParameter(MODULE_IS_STANDARD_MODE_PATH, list2));

            return config;
        }
        private IEnumerable LULC07Standard()
        {
            List<string> list1 = new List<string> { "LULC07" };
            List<string> list2 = new List<string> { STANDARD_MODE };
            List<TopologyParameter> config = new List<TopologyParameter>();

            config.Add(new TopologyParameter(MODULE_CR_PATH, list1));
            config.Add(new TopologyParameter(MODULE_IS_STANDARD_MODE_PATH, list2));

            return config;
        }
        private IEnumerable LULC08()
        {
            List<string> list1 = new List<string> { "LULC08" };
            List<string> list2 = new List<string> { EXPERT_MODE };
            List<TopologyParameter> config = new List<TopologyParameter>();

            config.Add(new TopologyParameter(MODULE_CR_PATH, list1));
            config.Add(new TopologyParameter(MODULE_IS_STANDARD_MODE_PATH, list2));

            return config;
        }
        private IEnumerable LULC08Standard()
        {
            List<string> list1 = new List<string> { "LULC08" };
            List<string> list2 = new List<string> { STANDARD_MODE };
            List<TopologyParameter> config = new List<TopologyParameter>();

            config.Add(new TopologyParameter(MODULE_CR_PATH, list1));
            config.Add(new TopologyParameter(MODULE_IS_STANDARD_MODE_PATH, list2));

            return config;
        }
        private IEnumerable LULC09()
        {
            List<string> list1 = new List<string> { "LULC09" };
            List<string> list2 = new List<string> { EXPERT_MODE };
            List<TopologyParameter> config = new List<TopologyParameter>();

            config.Add(new TopologyParameter(MODULE_CR_PATH, list1));
            config.Add(new TopologyParameter(MODULE_IS_STANDARD_MODE_PATH, list2));

            return config;
        }
        private IEnumerable LULC09Standard()
        {
            List<string> list1 = new List<string> { "LULC09" };
            List<string> list2 = new List<string> { STANDARD_MODE };
            List<TopologyParameter> config = new List<TopologyParameter>();

            config.Add(new TopologyParameter(MODULE_CR_PATH, list1));
            config.Add(new TopologyParameter(MODULE_IS_STANDARD_MODE_PATH, list2));

            return config;
        }
        /// <summary>
        /// Last expert/standard pair in the table; RegisterTopologyData adds LULC15 and
        /// LULC15Standard after all other entries.
        /// </summary>
        private IEnumerable LULC15()
        {
            List<string> list1 = new List<string> { "LULC15" };
            List<string> list2 = new List<string> { EXPERT_MODE };
            List<TopologyParameter> config = new List<TopologyParameter>();

            config.Add(new TopologyParameter(MODULE_CR_PATH, list1));
            config.Add(new TopologyParameter(MODULE_IS_STANDARD_MODE_PATH, list2));

            return config;
        }
        /// <summary>
        /// Mirror of LULC15 with STANDARD_MODE; its entry is the final one added before
        /// BeforeExecute runs.
        /// </summary>
        private IEnumerable LULC15Standard()
        {
            List<string> list1 = new List<string> { "LULC15" };
            List<string> list2 = new List<string> { STANDARD_MODE };
            List<TopologyParameter> config = new List<TopologyParameter>();

            config.Add(new TopologyParameter(MODULE_CR_PATH, list1));
            config.Add(new TopologyParameter(MODULE_IS_STANDARD_MODE_PATH, list2));

            return config;
        }
        #endregion
    }
}
