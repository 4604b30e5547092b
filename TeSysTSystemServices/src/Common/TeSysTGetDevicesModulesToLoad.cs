/*
 * Builds a catalogue of the controller and expansion modules this device service can load, and
 * sets the two IsStandardMode attributes whose values the catalogue entries also list.
 * RegisterTopologyData appends 44 entries to the inherited topologyModulesList. Each entry pairs a
 * module name and the attribute path that receives that name with a TopologyConfiguration. That
 * configuration holds three parameter-path/value-list pairs returned by one of the private builder
 * methods. Controller entries use the CONTROLLER_Temp paths and expansion entries use the
 * EXPANSION_Temp paths. After registration, BeforeExecute writes one mode value to both mode
 * attributes, chosen from import and tool state, and then defers to the base implementation.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using RENLAVO.SysDev.Architecture;
using RENLAVO.SysDev.System;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Attributes;

namespace TeSysTSystemServices.Common
{
    // La fonction TesysTGetDevicesModulesToLoad a pour objectif de dénorcer les modules physiques que l'utilisateur cherche à charger dans son projet.
    // On peut classer ces modules en 2 catégories :
    // - Les modules contrôleurs.
    // - Les modules d'extensions.
    // Chaque module est dénormé de deux façons :
    // - Par son DeviceModuleToLoad (ex : LTMRCO_V21).
    // - Par son commercial reference et firmware version (ou celui de sa carte), qui seront chacuns dans une liste (ex : LTMR100CBD, LTMR100CFM) (ex : v2.1, v2.2, ..., v2.4).
    // Le mode expert des modules sera aussi renseigné.

    /// <summary>
    /// (class GetDevicesModulesToLoad).
    /// </summary>
    internal class TesysTGetDevicesModulesToLoad : GetDevicesModulesToLoad
    {
        /// <summary>
        /// Value for standard mode. The attribute asks whether the mode is standard, so YES means
        /// standard. BeforeExecute writes it in its default branch, and every builder whose name
        /// ends in Standard lists it as the only accepted mode value.
        /// </summary>
        private const string STANDARD_MODE = "YES";
        /// <summary>
        /// Value for expert mode: NO answers the IsStandardMode question. BeforeExecute writes it
        /// for PS2 imports and in the tool cases, and every builder without the Standard suffix
        /// lists it as the only accepted mode value.
        /// </summary>
        private const string EXPERT_MODE = "NO";

        /// <summary>
        /// Attribute that receives the controller's DeviceModuleToLoad name. Every LTMRCO, LTMRDN,
        /// LTMRET, LTMRMB and LTMRPB registration passes this path. The segments are joined by '|'
        /// and the whole string is used as a lookup key, so changing any one segment addresses a
        /// different attribute.
        /// </summary>
        private const string CU_DEVICE_MODULE_TO_LOAD_PATH = "MDL#Topology|CFG#System_Temp|CFG#CONTROLLER_Temp|ATB#DeviceModuleToLoad";
        /// <summary>
        /// Controller commercial reference attribute. Each controller builder pairs it with a list
        /// of six references.
        /// </summary>
        private const string CU_CR_PATH = "MDL#Topology|CFG#System_Temp|CFG#CONTROLLER_Temp|PRM#CONTROLLER_Identification|ATB#CONTROLLER_CommercialReference";
        /// <summary>
        /// Controller firmware version attribute. Builders pair it with exact version strings in
        /// the lower-case 'vX.Y' form, for example v2.1.
        /// </summary>
        private const string CU_CR_FV_PATH = "MDL#Topology|CFG#System_Temp|CFG#CONTROLLER_Temp|PRM#CONTROLLER_Identification|ATB#CONTROLLER_FirmwareVersion";
        /// <summary>
        /// Controller mode attribute. BeforeExecute overwrites it, and every controller builder
        /// lists it with a single YES or NO value.
        /// </summary>
        private const string CU_IS_STANDARD_MODE_PATH = "MDL#Topology|CFG#System_Temp|CFG#CONTROLLER_Temp|PRM#CONTROLLER_Identification|ATB#CONTROLLER_IsStandardMode";

        /// <summary>
        /// Same role as the controller path, but for the expansion module. Only the four LTMEV40
        /// registrations pass it.
        /// </summary>
        private const string MODULE_DEVICE_MODULE_TO_LOAD_PATH = "MDL#Topology|CFG#System_Temp|CFG#EXPANSION_Temp|ATB#DeviceModuleToLoad";
        /// <summary>
        /// Expansion commercial reference attribute, used only by the LTMEV40 builders. This path
        /// and the next mirror the controller paths, with EXPANSION in place of CONTROLLER.
        /// </summary>
        private const string MODULE_CR_PATH = "MDL#Topology|CFG#System_Temp|CFG#EXPANSION_Temp|PRM#EXPANSION_Identification|ATB#EXPANSION_CommercialReference";
        /// <summary>
        /// Expansion firmware version attribute, also paired only with the LTMEV40 version lists.
        /// </summary>
        private const string MODULE_CR_FV_PATH = "MDL#Topology|CFG#System_Temp|CFG#EXPANSION_Temp|PRM#EXPANSION_Identification|ATB#EXPANSION_FirmwareVersion";
        /// <summary>
        /// Expansion mode attribute. BeforeExecute writes the same value here as to the controller
        /// attribute, so after a call that passes its null checks, controller and expansion always
        /// carry the same mode.
        /// </summary>
        private const string MODULE_IS_STANDARD_MODE_PATH = "MDL#Topology|CFG#System_Temp|CFG#EXPANSION_Temp|PRM#EXPANSION_Identification|ATB#EXPANSION_IsStandardMode";

        /// <summary>
        /// Element path given to the kernel's ElementsProvider to fetch the ParametersManagerBrick
        /// whose port holds the IsPS3Fdt flag. This is a separate parameter source from the
        /// device's own ParametersManager and ExtraDataParametersManager.
        /// </summary>
        private const string BRICK_PATH = "TeSysT#SystemDeviceModule#SystemDeviceModule.CD.ExtraData.ParameterModel";
        /// <summary>
        /// Boolean attribute read through that brick. When it is true, BeforeExecute chooses expert
        /// mode even if the tool name test fails.
        /// </summary>
        private const string ISPS3FDT_ATTRIBUTE_PATH = "MDL#Environment|CFG#States|CFG#ApplicativeStates|ATB#IsPS3Fdt";

        /// <summary>
        /// Initializes a new instance of the <see cref="TesysTGetDevicesModulesToLoad"/> class.
        /// </summary>
        /// <param name="serviceOwner">Service owner</param>
        public TesysTGetDevicesModulesToLoad(IDeviceBrick serviceOwner) : base(serviceOwner)
        { }

        /// <summary>
        /// Registers the topology data.
        /// </summary>
        protected override void RegisterTopologyData()
        {
            // Module LTMEV40
            this.topologyModulesList.Add(
                new TopologyModule("LTMEV40_V1", MODULE_DEVICE_MODULE_TO_LOAD_PATH,
                new TopologyConfiguration(this.LTMEV40_V1())));

            // Standard twin of the entry above. Its builder returns the same references
            // (LTMEV40BD, LTMEV40FM) and the same firmware (v1.3), with YES instead of NO as the
            // only mode value. Every combination in this method is registered as such an
            // expert/Standard pair, giving 22 pairs and 44 entries in all.
            this.topologyModulesList.Add(
                new TopologyModule("LTMEV40_V1Standard", MODULE_DEVICE_MODULE_TO_LOAD_PATH,
                new TopologyConfiguration(this.LTMEV40_V1Standard())));

            // V18 takes the remaining LTMEV40 firmware list (v1.9, v1.8, v1.7, v1.5, v1.4).
            // Together with V1 (v1.3), the expansion entries name six versions, and any other
            // version string appears in no LTMEV40 entry.
            this.topologyModulesList.Add(
                new TopologyModule("LTMEV40_V18", MODULE_DEVICE_MODULE_TO_LOAD_PATH,
                new TopologyConfiguration(this.LTMEV40_V18())));

            // Standard twin of LTMEV40_V18. Both twins return five firmware strings, so the pair
            // differs only in its mode list.
            this.topologyModulesList.Add(
                new TopologyModule("LTMEV40_V18Standard", MODULE_DEVICE_MODULE_TO_LOAD_PATH,
                new TopologyConfiguration(this.LTMEV40_V18Standard())));

            // Module LTMRCO
            this.topologyModulesList.Add(
                new TopologyModule("LTMRCO_V1", CU_DEVICE_MODULE_TO_LOAD_PATH,
                new TopologyConfiguration(this.LTMRCO_V1())));

            // Standard twin of LTMRCO_V1. The controller entries, starting with LTMRCO, write
            // their names to CU_DEVICE_MODULE_TO_LOAD_PATH, while the LTMEV40 entries above write
            // to MODULE_DEVICE_MODULE_TO_LOAD_PATH. The two kinds never share a target attribute.
            this.topologyModulesList.Add(
                new TopologyModule("LTMRCO_V1Standard", CU_DEVICE_MODULE_TO_LOAD_PATH,
                new TopologyConfiguration(this.LTMRCO_V1Standard())));

            // V18 builders list only v1.8 and V1 builders list only v1.7. For LTMRCO, LTMRDN,
            // LTMRMB and LTMRPB, each of these two names therefore stands for exactly one firmware
            // version.
            this.topologyModulesList.Add(
                new TopologyModule("LTMRCO_V18", CU_DEVICE_MODULE_TO_LOAD_PATH,
                new TopologyConfiguration(this.LTMRCO_V18())));

            // Standard twin of LTMRCO_V18, again limited to v1.8.
            this.topologyModulesList.Add(
                new TopologyModule("LTMRCO_V18Standard", CU_DEVICE_MODULE_TO_LOAD_PATH,
                new TopologyConfiguration(this.LTMRCO_V18Standard())));

            // V21 spans v2.1 to v2.4, four versions. From here on, one module name covers several
            // firmware releases.
            this.topologyModulesList.Add(
                new TopologyModule("LTMRCO_V21", CU_DEVICE_MODULE_TO_LOAD_PATH,
                new TopologyConfiguration(this.LTMRCO_V21())));

            // Standard twin of LTMRCO_V21, with the same four versions.
            this.topologyModulesList.Add(
                new TopologyModule("LTMRCO_V21Standard", CU_DEVICE_MODULE_TO_LOAD_PATH,
                new TopologyConfiguration(this.LTMRCO_V21Standard())));

            // V25 spans seven versions, v2.5 to v3.1. Its builder lists the same six LTMRCO
            // references as the earlier builders, in a different order.
            this.topologyModulesList.Add(
                new TopologyModule("LTMRCO_V25", CU_DEVICE_MODULE_TO_LOAD_PATH,
                new TopologyConfiguration(this.LTMRCO_V25())));

            // Standard twin of LTMRCO_V25, closing the LTMRCO group of eight entries.
            this.topologyModulesList.Add(
                new TopologyModule("LTMRCO_V25Standard", CU_DEVICE_MODULE_TO_LOAD_PATH,
                new TopologyConfiguration(this.LTMRCO_V25Standard())));

            // Module LTMRDN
            this.topologyModulesList.Add(
                new TopologyModule("LTMRDN_V1", CU_DEVICE_MODULE_TO_LOAD_PATH,
                new TopologyConfiguration(this.LTMRDN_V1())));

            // Standard twin of LTMRDN_V1. LTMRDN repeats the LTMRCO firmware split (v1.7, v1.8,
            // v2.1–v2.4, v2.5–v3.1) with its own six references.
            this.topologyModulesList.Add(
                new TopologyModule("LTMRDN_V1Standard", CU_DEVICE_MODULE_TO_LOAD_PATH,
                new TopologyConfiguration(this.LTMRDN_V1Standard())));

            // LTMRDN_V18 accepts v1.8 only.
            this.topologyModulesList.Add(
                new TopologyModule("LTMRDN_V18", CU_DEVICE_MODULE_TO_LOAD_PATH,
                new TopologyConfiguration(this.LTMRDN_V18())));

            // Standard twin of LTMRDN_V18.
            this.topologyModulesList.Add(
                new TopologyModule("LTMRDN_V18Standard", CU_DEVICE_MODULE_TO_LOAD_PATH,
                new TopologyConfiguration(this.LTMRDN_V18Standard())));

            // LTMRDN_V21 accepts v2.1 through v2.4.
            this.topologyModulesList.Add(
                new TopologyModule("LTMRDN_V21", CU_DEVICE_MODULE_TO_LOAD_PATH,
                new TopologyConfiguration(this.LTMRDN_V21())));

            // Standard twin of LTMRDN_V21.
            this.topologyModulesList.Add(
                new TopologyModule("LTMRDN_V21Standard", CU_DEVICE_MODULE_TO_LOAD_PATH,
                new TopologyConfiguration(this.LTMRDN_V21Standard())));

            // LTMRDN_V25 accepts v2.5 through v3.1, the last LTMRDN firmware group.
            this.topologyModulesList.Add(
                new TopologyModule("LTMRDN_V25", CU_DEVICE_MODULE_TO_LOAD_PATH,
                new TopologyConfiguration(this.LTMRDN_V25())));

            // Standard twin of LTMRDN_V25.
            this.topologyModulesList.Add(
                new TopologyModule("LTMRDN_V25Standard", CU_DEVICE_MODULE_TO_LOAD_PATH,
                new TopologyConfiguration(this.LTMRDN_V25Standard())));

            // Module LTMRET
            this.topologyModulesList.Add(
                new TopologyModule("LTMRET_V21", CU_DEVICE_MODULE_TO_LOAD_PATH,
                new TopologyConfiguration(this.LTMRET_V21())));

            // Standard twin of LTMRET_V21. LTMRET has no V1 or V18 entries; its firmware lists
            // start at v2.1, so an LTMRET reference with a v1.x version appears in no entry.
            this.topologyModulesList.Add(
                new TopologyModule("LTMRET_V21Standard", CU_DEVICE_MODULE_TO_LOAD_PATH,
                new TopologyConfiguration(this.LTMRET_V21Standard())));

            // Unlike the other controllers, LTMRET splits the v2.5–v3.1 range over three names:
            // V25 (v2.5, v2.6), V27 (v2.7, v2.8) and V29 (v2.9, v3.0, v3.1).
            this.topologyModulesList.Add(
                new TopologyModule("LTMRET_V25", CU_DEVICE_MODULE_TO_LOAD_PATH,
                new TopologyConfiguration(this.LTMRET_V25())));

            // Standard twin of LTMRET_V25.
            this.topologyModulesList.Add(
                new TopologyModule("LTMRET_V25Standard", CU_DEVICE_MODULE_TO_LOAD_PATH,
                new TopologyConfiguration(this.LTMRET_V25Standard())));

            // LTMRET_V27 covers only v2.7 and v2.8.
            this.topologyModulesList.Add(
                new TopologyModule("LTMRET_V27", CU_DEVICE_MODULE_TO_LOAD_PATH,
                new TopologyConfiguration(this.LTMRET_V27())));

            // Standard twin of LTMRET_V27.
            this.topologyModulesList.Add(
                new TopologyModule("LTMRET_V27Standard", CU_DEVICE_MODULE_TO_LOAD_PATH,
                new TopologyConfiguration(this.LTMRET_V27Standard())));

            // LTMRET_V29 covers v2.9, v3.0 and v3.1, the same upper end as the other V25 groups.
            this.topologyModulesList.Add(
                new TopologyModule("LTMRET_V29", CU_DEVICE_MODULE_TO_LOAD_PATH,
                new TopologyConfiguration(this.LTMRET_V29())));

            // Standard twin of LTMRET_V29, closing the LTMRET group of eight entries.
            this.topologyModulesList.Add(
                new TopologyModule("LTMRET_V29Standard", CU_DEVICE_MODULE_TO_LOAD_PATH,
                new TopologyConfiguration(this.LTMRET_V29Standard())));

            // Module LTMRMB
            this.topologyModulesList.Add(
                new TopologyModule("LTMRMB_V1", CU_DEVICE_MODULE_TO_LOAD_PATH,
                new TopologyConfiguration(this.LTMRMB_V1())));

            // Standard twin of LTMRMB_V1. LTMRMB follows the same four firmware groups as LTMRCO
            // and LTMRDN.
            this.topologyModulesList.Add(
                new TopologyModule("LTMRMB_V1Standard", CU_DEVICE_MODULE_TO_LOAD_PATH,
                new TopologyConfiguration(this.LTMRMB_V1Standard())));

            // LTMRMB_V18 accepts v1.8 only.
            this.topologyModulesList.Add(
                new TopologyModule("LTMRMB_V18", CU_DEVICE_MODULE_TO_LOAD_PATH,
                new TopologyConfiguration(this.LTMRMB_V18())));

            // Standard twin of LTMRMB_V18.
            this.topologyModulesList.Add(
                new TopologyModule("LTMRMB_V18Standard", CU_DEVICE_MODULE_TO_LOAD_PATH,
                new TopologyConfiguration(this.LTMRMB_V18Standard())));

            // LTMRMB_V21 accepts v2.1 through v2.4.
            this.topologyModulesList.Add(
                new TopologyModule("LTMRMB_V21", CU_DEVICE_MODULE_TO_LOAD_PATH,
                new TopologyConfiguration(this.LTMRMB_V21())));

            // Standard twin of LTMRMB_V21.
            this.topologyModulesList.Add(
                new TopologyModule("LTMRMB_V21Standard", CU_DEVICE_MODULE_TO_LOAD_PATH,
                new TopologyConfiguration(this.LTMRMB_V21Standard())));

            // LTMRMB_V25 accepts v2.5 through v3.1.
            this.topologyModulesList.Add(
                new TopologyModule("LTMRMB_V25", CU_DEVICE_MODULE_TO_LOAD_PATH,
                new TopologyConfiguration(this.LTMRMB_V25())));

            // Standard twin of LTMRMB_V25.
            this.topologyModulesList.Add(
                new TopologyModule("LTMRMB_V25Standard", CU_DEVICE_MODULE_TO_LOAD_PATH,
                new TopologyConfiguration(this.LTMRMB_V25Standard())));

            // Module LTMRPB
            this.topologyModulesList.Add(
                new TopologyModule("LTMRPB_V1", CU_DEVICE_MODULE_TO_LOAD_PATH,
                new TopologyConfiguration(this.LTMRPB_V1())));

            // Standard twin of LTMRPB_V1. LTMRPB is the last family and uses the same four
            // firmware groups.
            this.topologyModulesList.Add(
                new TopologyModule("LTMRPB_V1Standard", CU_DEVICE_MODULE_TO_LOAD_PATH,
                new TopologyConfiguration(this.LTMRPB_V1Standard())));

            // LTMRPB_V18 accepts v1.8 only.
            this.topologyModulesList.Add(
                new TopologyModule("LTMRPB_V18", CU_DEVICE_MODULE_TO_LOAD_PATH,
                new TopologyConfiguration(this.LTMRPB_V18())));

            // Standard twin of LTMRPB_V18.
            this.topologyModulesList.Add(
                new TopologyModule("LTMRPB_V18Standard", CU_DEVICE_MODULE_TO_LOAD_PATH,
                new TopologyConfiguration(this.LTMRPB_V18Standard())));

            // LTMRPB_V21 accepts v2.1 through v2.4.
            this.topologyModulesList.Add(
                new TopologyModule("LTMRPB_V21", CU_DEVICE_MODULE_TO_LOAD_PATH,
                new TopologyConfiguration(this.LTMRPB_V21())));

            // Standard twin of LTMRPB_V21.
            this.topologyModulesList.Add(
                new TopologyModule("LTMRPB_V21Standard", CU_DEVICE_MODULE_TO_LOAD_PATH,
                new TopologyConfiguration(this.LTMRPB_V21Standard())));

            // LTMRPB_V25 accepts v2.5 through v3.1.
            this.topologyModulesList.Add(
                new TopologyModule("LTMRPB_V25", CU_DEVICE_MODULE_TO_LOAD_PATH,
                new TopologyConfiguration(this.LTMRPB_V25())));

            // Standard twin of LTMRPB_V25, the last of the 44 registrations.
            this.topologyModulesList.Add(
                new TopologyModule("LTMRPB_V25Standard", CU_DEVICE_MODULE_TO_LOAD_PATH,
                new TopologyConfiguration(this.LTMRPB_V25Standard())));

            // Runs the mode selection right after the list is filled. The override ends by calling
            // base.BeforeExecute, so registration alone also triggers the base pre-execution step,
            // and its bool result is discarded here.
            BeforeExecute();
        }

        /// <summary>
        /// Service raz method
        /// </summary>
        /// <returns></returns>
        public override bool BeforeExecute()
        {
            // Mode expert
            if (this.systemDevice != null)
            {
                // This attribute is only tested for null below. If SwitchMode is absent, neither
                // mode attribute is touched. It is read from ExtraDataParametersManager, while the
                // two mode attributes come from the device's ParametersManager.
                IAttribute modemVersion = systemDevice.ExtraDataParametersManager.GetAttribute("MDL#Environment|CFG#States|CFG#ApplicativeStates|ATB#SwitchMode");

                // Both mode attributes are fetched by path. If either lookup returns null, the
                // whole mode block is skipped and both attributes keep their previous values.
                IAttribute cuIsStandardMode = systemDevice.ParametersManager.GetAttribute(CU_IS_STANDARD_MODE_PATH);
                // Expansion counterpart of the attribute above, read from the same manager.
                IAttribute moduleIsStandardMode = systemDevice.ParametersManager.GetAttribute(MODULE_IS_STANDARD_MODE_PATH);
                // The tool identification name is not part of the null guard. The non-PS2 branch
                // calls AsString on it without a test, so this attribute must exist whenever the
                // call is not part of a PS2 import.
                IAttribute fdt3toolname = systemDevice.extraDataParametersManager.GetAttribute("MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#FdtToolIdentification|ATB#Name");
                // Evaluated before the guard, through a separate brick fetched from the kernel, so
                // the flag is read on every call where systemDevice is set, even when a PS2 import
                // decides the mode. The chain has no null checks, so the element at BRICK_PATH and
                // its IsPS3Fdt attribute must both be present.
                Boolean isPS3Fdt = this.kernel.ElementsProvider.GetElement<ParametersManagerBrick>(BRICK_PATH).parameterManagerPort.GetAttribute(ISPS3FDT_ATTRIBUTE_PATH).AsBoolean();

                // All three attributes must resolve. If any one is missing, the method skips
                // straight to the base call.
                if (modemVersion != null && cuIsStandardMode != null && moduleIsStandardMode != null)
                {
                    // A PS2 import takes priority. The static IsPs2File flag forces expert mode on
                    // both attributes, whatever the tool name or the IsPS3Fdt flag says.
                    if (TeSysTSystemServices.PS2ConfigurationRecovery.PS2ImportSetTopology.IsPs2File)
                    {
                        // ChangeFrom is called with this service as its first argument. The
                        // controller attribute is set first and then the expansion attribute, with
                        // the same value.
                        cuIsStandardMode.ChangeFrom(this, EXPERT_MODE);
                        // Expansion side of the PS2 case, also set to NO.
                        moduleIsStandardMode.ChangeFrom(this, EXPERT_MODE);
                    }
                    else if (fdt3toolname.AsString() == "SoMachine" || isPS3Fdt)
                    {
                        // Reached when the call is not a PS2 import and either the tool name
                        // equals the literal in the test or IsPS3Fdt is true. The string ==
                        // comparison is ordinal and case-sensitive, so a name that differs in case
                        // or has extra spaces falls through to standard mode unless the flag is
                        // set.
                        cuIsStandardMode.ChangeFrom(this, EXPERT_MODE);
                        // Same value for the expansion, keeping both attributes in step.
                        moduleIsStandardMode.ChangeFrom(this, EXPERT_MODE);
                    }
                    else
                    {
                        // Default case: no PS2 import, a different tool name and IsPS3Fdt false.
                        // Both attributes get YES, which appears only in the mode lists of the
                        // Standard builders.
                        cuIsStandardMode.ChangeFrom(this, STANDARD_MODE);
                        // Expansion side of the default case.
                        moduleIsStandardMode.ChangeFrom(this, STANDARD_MODE);
                    }
                }
            }

            // Always delegates, whether or not the mode block ran. The returned bool is the base
            // result unchanged, and when systemDevice is null this line is all the method does.
            return base.BeforeExecute();
        }

        #region Topology Data : Registration of devices modules

        #region LTMEV40

        /// <summary>
        /// Builds the expert LTMEV40 v1.3 parameters: three TopologyParameter objects that pair the
        /// expansion identification paths with lists of accepted values. New lists are allocated on
        /// every call, so no two builders' results share a list instance created here.
        /// </summary>
        private IEnumerable LTMEV40_V1()
        {
            // Two commercial references are accepted for this expansion; they differ only in their
            // last two letters. All four LTMEV40 builders use this same pair.
            List<String> commercialReferenceList = new List<String>(new String[]{ "LTMEV40BD", "LTMEV40FM" });
            // A single version, v1.3. Each list holds exact strings, so the lower-case v and the
            // dot are part of the value.
            List<String> firmwareVersionList = new List<String>(new String[] { "v1.3" });
            // EXPERT_MODE (NO) is the only value that sets this entry apart from
            // LTMEV40_V1Standard.
            List<String> isStandardModeList = new List<String>(new String[] { EXPERT_MODE });

            // Parameter order is commercial reference, firmware version, mode. Every builder in
            // this class keeps that order.
            return new List<TopologyParameter>()
            {
                new TopologyParameter(MODULE_CR_PATH, commercialReferenceList),
                new TopologyParameter(MODULE_CR_FV_PATH, firmwareVersionList),
                new TopologyParameter(MODULE_IS_STANDARD_MODE_PATH, isStandardModeList)
            };
        }

        /// <summary>
        /// Standard variant of LTMEV40 v1.3: identical lists except the mode.
        /// </summary>
        private IEnumerable LTMEV40_V1Standard()
        {
            // Same two references as the expert variant.
            List<String> commercialReferenceList = new List<String>(new String[] { "LTMEV40BD", "LTMEV40FM" });
            // Same single version, v1.3.
            List<String> firmwareVersionList = new List<String>(new String[] { "v1.3" });
            // STANDARD_MODE (YES) is the only accepted mode value, the one BeforeExecute writes in
            // its default branch.
            List<String> isStandardModeList = new List<String>(new String[] { STANDARD_MODE });

            // Same expansion paths and order as the expert builder.
            return new List<TopologyParameter>()
            {
                new TopologyParameter(MODULE_CR_PATH, commercialReferenceList),
                new TopologyParameter(MODULE_CR_FV_PATH, firmwareVersionList),
                new TopologyParameter(MODULE_IS_STANDARD_MODE_PATH, isStandardModeList)
            };
        }

        /// <summary>
        /// Expert LTMEV40 entry for the later firmware versions.
        /// </summary>
        private IEnumerable LTMEV40_V18()
        {
            // Same two references as the V1 builders.
            List<String> commercialReferenceList = new List<String>(new String[] { "LTMEV40BD", "LTMEV40FM" });
            // Five versions listed newest first, v1.9 down to v1.4. v1.6 is not among them, and
            // v1.3 belongs to the V1 builders.
            List<String> firmwareVersionList = new List<String>(new String[] { "v1.9", "v1.8", "v1.7", "v1.5", "v1.4" });
            // Expert mode only.
            List<String> isStandardModeList = new List<String>(new String[] { EXPERT_MODE });

            // Expansion paths, not controller paths, as in every LTMEV40 builder.
            return new List<TopologyParameter>()
            {
                new TopologyParameter(MODULE_CR_PATH, commercialReferenceList),
                new TopologyParameter(MODULE_CR_FV_PATH, firmwareVersionList),
                new TopologyParameter(MODULE_IS_STANDARD_MODE_PATH, isStandardModeList)
            };
        }

        /// <summary>
        /// Standard variant of LTMEV40_V18.
        /// </summary>
        private IEnumerable LTMEV40_V18Standard()
        {
            List<String> commercialReferenceList = new List<String>(new String[] { "LTMEV40BD", "LTMEV40FM" });
            // Same five versions, in the same order, as the expert variant.
            List<String> firmwareVersionList = new List<String>(new String[] { "v1.9", "v1.8", "v1.7", "v1.5", "v1.4" });
            // Standard mode only.
            List<String> isStandardModeList = new List<String>(new String[] { STANDARD_MODE });

            return new List<TopologyParameter>()
            {
                new TopologyParameter(MODULE_CR_PATH, commercialReferenceList),
                new TopologyParameter(MODULE_CR_FV_PATH, firmwareVersionList),
                new TopologyParameter(MODULE_IS_STANDARD_MODE_PATH, isStandardModeList)
            };
        }

        #endregion

        #region LTMRCO

        /// <summary>
        /// Expert LTMRCO entry for v1.7. It uses the controller paths (CU_*) instead of the
        /// expansion ones, with six references and one version.
        /// </summary>
        private IEnumerable LTMRCO_V1()
        {
            // Six references, two per size marker (100, 08, 27), each with the BD and FM suffixes.
            // The same six appear in every LTMRCO builder.
            List<String> commercialReferenceList = new List<String>(new String[] { "LTMR100CBD", "LTMR100CFM", "LTMR08CBD", "LTMR08CFM", "LTMR27CBD", "LTMR27CFM" });
            // Only v1.7, despite the V1 name; v1.8 has its own V18 builders.
            List<String> firmwareVersionList = new List<String>(new String[] { "v1.7" });
            // Expert mode only.
            List<String> isStandardModeList = new List<String>(new String[] { EXPERT_MODE });

            // Controller identification paths in the usual reference, firmware, mode order.
            return new List<TopologyParameter>()
            {
                new TopologyParameter(CU_CR_PATH, commercialReferenceList),
                new TopologyParameter(CU_CR_FV_PATH, firmwareVersionList),
                new TopologyParameter(CU_IS_STANDARD_MODE_PATH, isStandardModeList)
            };
        }

        /// <summary>
        /// Standard variant of LTMRCO_V1.
        /// </summary>
        private IEnumerable LTMRCO_V1Standard()
        {
            // Same six references as the expert variant.
            List<String> commercialReferenceList = new List<String>(new String[] { "LTMR100CBD", "LTMR100CFM", "LTMR08CBD", "LTMR08CFM", "LTMR27CBD", "LTMR27CFM" });
            // Same single version, v1.7.
            List<String> firmwareVersionList = new List<String>(new String[] { "v1.7" });
            // Standard mode only.
            List<String> isStandardModeList = new List<String>(new String[] { STANDARD_MODE });

            return new List<TopologyParameter>()
            {
                new TopologyParameter(CU_CR_PATH, commercialReferenceList),
                new TopologyParameter(CU_CR_FV_PATH, firmwareVersionList),
                new TopologyParameter(CU_IS_STANDARD_MODE_PATH, isStandardModeList)
            };
        }

        /// <summary>
        /// Expert LTMRCO entry for v1.8.
        /// </summary>
        private IEnumerable LTMRCO_V18()
        {
            // Unchanged reference list.
            List<String> commercialReferenceList = new List<String>(new String[] { "LTMR100CBD", "LTMR100CFM", "LTMR08CBD", "LTMR08CFM", "LTMR27CBD", "LTMR27CFM" });
            // Exactly one version, v1.8.
            List<String> firmwareVersionList = new List<String>(new String[] { "v1.8" });
            // Expert mode only.
            List<String> isStandardModeList = new List<String>(new String[] { EXPERT_MODE });

            return new List<TopologyParameter>()
            {
                new TopologyParameter(CU_CR_PATH, commercialReferenceList),
                new TopologyParameter(CU_CR_FV_PATH, firmwareVersionList),
                new TopologyParameter(CU_IS_STANDARD_MODE_PATH, isStandardModeList)
            };
        }

        /// <summary>
        /// Standard variant of LTMRCO_V18.
        /// </summary>
        private IEnumerable LTMRCO_V18Standard()
        {
            List<String> commercialReferenceList = new List<String>(new String[] { "LTMR100CBD", "LTMR100CFM", "LTMR08CBD", "LTMR08CFM", "LTMR27CBD", "LTMR27CFM" });
            // v1.8 only, as in the expert variant.
            List<String> firmwareVersionList = new List<String>(new String[] { "v1.8" });
            // Standard mode only.
            List<String> isStandardModeList = new List<String>(new String[] { STANDARD_MODE });

            return new List<TopologyParameter>()
            {
                new TopologyParameter(CU_CR_PATH, commercialReferenceList),
                new TopologyParameter(CU_CR_FV_PATH, firmwareVersionList),
                new TopologyParameter(CU_IS_STANDARD_MODE_PATH, isStandardModeList)
            };
        }

        /// <summary>
        /// Expert LTMRCO entry for the v2.1–v2.4 group.
        /// </summary>
        private IEnumerable LTMRCO_V21()
        {
            List<String> commercialReferenceList = new List<String>(new String[] { "LTMR100CBD", "LTMR100CFM", "LTMR08CBD", "LTMR08CFM", "LTMR27CBD", "LTMR27CFM" });
            // Four versions, v2.1 through v2.4. Every V21 builder in this class uses this same
            // range.
            List<String> firmwareVersionList = new List<String>(new String[] { "v2.1", "v2.2", "v2.3", "v2.4" });
            // Expert mode only.
            List<String> isStandardModeList = new List<String>(new String[] { EXPERT_MODE });

            return new List<TopologyParameter>()
            {
                new TopologyParameter(CU_CR_PATH, commercialReferenceList),
                new TopologyParameter(CU_CR_FV_PATH, firmwareVersionList),
                new TopologyParameter(CU_IS_STANDARD_MODE_PATH, isStandardModeList)
            };
        }

        /// <summary>
        /// Standard variant of LTMRCO_V21.
        /// </summary>
        private IEnumerable LTMRCO_V21Standard()
        {
            List<String> commercialReferenceList = new List<String>(new String[] { "LTMR100CBD", "LTMR100CFM", "LTMR08CBD", "LTMR08CFM", "LTMR27CBD", "LTMR27CFM" });
            // Same four versions.
            List<String> firmwareVersionList = new List<String>(new String[] { "v2.1", "v2.2", "v2.3", "v2.4" });
            // Standard mode only.
            List<String> isStandardModeList = new List<String>(new String[] { STANDARD_MODE });

            return new List<TopologyParameter>()
            {
                new TopologyParameter(CU_CR_PATH, commercialReferenceList),
                new TopologyParameter(CU_CR_FV_PATH, firmwareVersionList),
                new TopologyParameter(CU_IS_STANDARD_MODE_PATH, isStandardModeList)
            };
        }

        /// <summary>
        /// Expert LTMRCO entry for the v2.5–v3.1 group.
        /// </summary>
        private IEnumerable LTMRCO_V25()
        {
            // Same six references as the earlier LTMRCO builders, listed in a different order
            // (sizes 08, 27, 100).
            List<String> commercialReferenceList = new List<String>(new String[] { "LTMR08CBD", "LTMR08CFM", "LTMR27CBD", "LTMR27CFM", "LTMR100CBD", "LTMR100CFM" });
            // Seven versions, v2.5 through v3.1. The step from v2.9 to v3.0 is written out because
            // the list holds exact strings, not a range.
            List<String> firmwareVersionList = new List<String>(new String[] { "v2.5", "v2.6", "v2.7", "v2.8", "v2.9", "v3.0", "v3.1" });
            // Expert mode only.
            List<String> isStandardModeList = new List<String>(new String[] { EXPERT_MODE });

            return new List<TopologyParameter>()
            {
                new TopologyParameter(CU_CR_PATH, commercialReferenceList),
                new TopologyParameter(CU_CR_FV_PATH, firmwareVersionList),
                new TopologyParameter(CU_IS_STANDARD_MODE_PATH, isStandardModeList)
            };
        }

        /// <summary>
        /// Standard variant of LTMRCO_V25.
        /// </summary>
        private IEnumerable LTMRCO_V25Standard()
        {
            // Same reordered six references.
            List<String> commercialReferenceList = new List<String>(new String[] { "LTMR08CBD", "LTMR08CFM", "LTMR27CBD", "LTMR27CFM", "LTMR100CBD", "LTMR100CFM" });
            // Same seven versions.
            List<String> firmwareVersionList = new List<String>(new String[] { "v2.5", "v2.6", "v2.7", "v2.8", "v2.9", "v3.0", "v3.1" });
            // Standard mode only.
            List<String> isStandardModeList = new List<String>(new String[] { STANDARD_MODE });

            return new List<TopologyParameter>()
            {
                new TopologyParameter(CU_CR_PATH, commercialReferenceList),
                new TopologyParameter(CU_CR_FV_PATH, firmwareVersionList),
                new TopologyParameter(CU_IS_STANDARD_MODE_PATH, isStandardModeList)
            };
        }

        #endregion

        #region LTMRDN

        /// <summary>
        /// Expert LTMRDN entry for v1.7, built on the controller paths like LTMRCO.
        /// </summary>
        private IEnumerable LTMRDN_V1()
        {
            // LTMRDN references follow the LTMRCO pattern, with D in place of C before the suffix,
            // listed as 08, 27, 100. The same six appear in every LTMRDN builder.
            List<String> commercialReferenceList = new List<String>(new String[] { "LTMR08DBD", "LTMR08DFM", "LTMR27DBD", "LTMR27DFM", "LTMR100DBD", "LTMR100DFM" });
            // Single version, v1.7.
            List<String> firmwareVersionList = new List<String>(new String[] { "v1.7" });
            // Expert mode only.
            List<String> isStandardModeList = new List<String>(new String[] { EXPERT_MODE });

            return new List<TopologyParameter>()
            {
                new TopologyParameter(CU_CR_PATH, commercialReferenceList),
                new TopologyParameter(CU_CR_FV_PATH, firmwareVersionList),
                new TopologyParameter(CU_IS_STANDARD_MODE_PATH, isStandardModeList)
            };
        }

        /// <summary>
        /// Standard variant of LTMRDN_V1.
        /// </summary>
        private IEnumerable LTMRDN_V1Standard()
        {
            List<String> commercialReferenceList = new List<String>(new String[] { "LTMR08DBD", "LTMR08DFM", "LTMR27DBD", "LTMR27DFM", "LTMR100DBD", "LTMR100DFM" });
            // v1.7 only.
            List<String> firmwareVersionList = new List<String>(new String[] { "v1.7" });
            // Standard mode only.
            List<String> isStandardModeList = new List<String>(new String[] { STANDARD_MODE });

            return new List<TopologyParameter>()
            {
                new TopologyParameter(CU_CR_PATH, commercialReferenceList),
                new TopologyParameter(CU_CR_FV_PATH, firmwareVersionList),
                new TopologyParameter(CU_IS_STANDARD_MODE_PATH, isStandardModeList)
            };
        }

        /// <summary>
        /// Expert LTMRDN entry for v1.8.
        /// </summary>
        private IEnumerable LTMRDN_V18()
        {
            List<String> commercialReferenceList = new List<String>(new String[] { "LTMR08DBD", "LTMR08DFM", "LTMR27DBD", "LTMR27DFM", "LTMR100DBD", "LTMR100DFM" });
            // Single version, v1.8.
            List<String> firmwareVersionList = new List<String>(new String[] { "v1.8" });
            // Expert mode only.
            List<String> isStandardModeList = new List<String>(new String[] { EXPERT_MODE });

            return new List<TopologyParameter>()
            {
                new TopologyParameter(CU_CR_PATH, commercialReferenceList),
                new TopologyParameter(CU_CR_FV_PATH, firmwareVersionList),
                new TopologyParameter(CU_IS_STANDARD_MODE_PATH, isStandardModeList)
            };
        }

        /// <summary>
        /// Standard variant of LTMRDN_V18.
        /// </summary>
        private IEnumerable LTMRDN_V18Standard()
        {
            List<String> commercialReferenceList = new List<String>(new String[] { "LTMR08DBD", "LTMR08DFM", "LTMR27DBD", "LTMR27DFM", "LTMR100DBD", "LTMR100DFM" });
            // v1.8 only.
            List<String> firmwareVersionList = new List<String>(new String[] { "v1.8" });
            // Standard mode only.
            List<String> isStandardModeList = new List<String>(new String[] { STANDARD_MODE });

            return new List<TopologyParameter>()
            {
                new TopologyParameter(CU_CR_PATH, commercialReferenceList),
                new TopologyParameter(CU_CR_FV_PATH, firmwareVersionList),
                new TopologyParameter(CU_IS_STANDARD_MODE_PATH, isStandardModeList)
            };
        }

        /// <summary>
        /// Expert LTMRDN entry for v2.1–v2.4.
        /// </summary>
        private IEnumerable LTMRDN_V21()
        {
            List<String> commercialReferenceList = new List<String>(new String[] { "LTMR08DBD", "LTMR08DFM", "LTMR27DBD", "LTMR27DFM", "LTMR100DBD", "LTMR100DFM" });
            // Four versions, v2.1 through v2.4.
            List<String> firmwareVersionList = new List<String>(new String[] { "v2.1", "v2.2", "v2.3", "v2.4" });
            // Expert mode only.
            List<String> isStandardModeList = new List<String>(new String[] { EXPERT_MODE });

            return new List<TopologyParameter>()
            {
                new TopologyParameter(CU_CR_PATH, commercialReferenceList),
                new TopologyParameter(CU_CR_FV_PATH, firmwareVersionList),
                new TopologyParameter(CU_IS_STANDARD_MODE_PATH, isStandardModeList)
            };
        }

        /// <summary>
        /// Standard variant of LTMRDN_V21.
        /// </summary>
        private IEnumerable LTMRDN_V21Standard()
        {
            List<String> commercialReferenceList = new List<String>(new String[] { "LTMR08DBD", "LTMR08DFM", "LTMR27DBD", "LTMR27DFM", "LTMR100DBD", "LTMR100DFM" });
            // Same four versions.
            List<String> firmwareVersionList = new List<String>(new String[] { "v2.1", "v2.2", "v2.3", "v2.4" });
            // Standard mode only.
            List<String> isStandardModeList = new List<String>(new String[] { STANDARD_MODE });

            return new List<TopologyParameter>()
            {
                new TopologyParameter(CU_CR_PATH, commercialReferenceList),
                new TopologyParameter(CU_CR_FV_PATH, firmwareVersionList),
                new TopologyParameter(CU_IS_STANDARD_MODE_PATH, isStandardModeList)
            };
        }

        /// <summary>
        /// Expert LTMRDN entry for v2.5–v3.1.
        /// </summary>
        private IEnumerable LTMRDN_V25()
        {
            List<String> commercialReferenceList = new List<String>(new String[] { "LTMR08DBD", "LTMR08DFM", "LTMR27DBD", "LTMR27DFM", "LTMR100DBD", "LTMR100DFM" });
            // Seven versions, v2.5 through v3.1.
            List<String> firmwareVersionList = new List<String>(new String[] { "v2.5", "v2.6", "v2.7", "v2.8", "v2.9", "v3.0", "v3.1" });
            // Expert mode only.
            List<String> isStandardModeList = new List<String>(new String[] { EXPERT_MODE });

            return new List<TopologyParameter>()
            {
                new TopologyParameter(CU_CR_PATH, commercialReferenceList),
                new TopologyParameter(CU_CR_FV_PATH, firmwareVersionList),
                new TopologyParameter(CU_IS_STANDARD_MODE_PATH, isStandardModeList)
            };
        }

        /// <summary>
        /// Standard variant of LTMRDN_V25.
        /// </summary>
        private IEnumerable LTMRDN_V25Standard()
        {
            List<String> commercialReferenceList = new List<String>(new String[] { "LTMR08DBD", "LTMR08DFM", "LTMR27DBD", "LTMR27DFM", "LTMR100DBD", "LTMR100DFM" });
            // Same seven versions.
            List<String> firmwareVersionList = new List<String>(new String[] { "v2.5", "v2.6", "v2.7", "v2.8", "v2.9", "v3.0", "v3.1" });
            // Standard mode only.
            List<String> isStandardModeList = new List<String>(new String[] { STANDARD_MODE });

            return new List<TopologyParameter>()
            {
                new TopologyParameter(CU_CR_PATH, commercialReferenceList),
                new TopologyParameter(CU_CR_FV_PATH, firmwareVersionList),
                new TopologyParameter(CU_IS_STANDARD_MODE_PATH, isStandardModeList)
            };
        }

        #endregion

        #region LTMRET

        /// <summary>
        /// Expert LTMRET entry for v2.1–v2.4, the earliest LTMRET firmware group.
        /// </summary>
        private IEnumerable LTMRET_V21()
        {
            // LTMRET references use E before the suffix, in the 08, 27, 100 order. The same six
            // appear in all six LTMRET builders.
            List<String> commercialReferenceList = new List<String>(new String[] { "LTMR08EBD", "LTMR08EFM", "LTMR27EBD", "LTMR27EFM", "LTMR100EBD", "LTMR100EFM" });
            // Four versions, v2.1 through v2.4.
            List<String> firmwareVersionList = new List<String>(new String[] { "v2.1", "v2.2", "v2.3", "v2.4" });
            // Expert mode only.
            List<String> isStandardModeList = new List<String>(new String[] { EXPERT_MODE });

            return new List<TopologyParameter>()
            {
                new TopologyParameter(CU_CR_PATH, commercialReferenceList),
                new TopologyParameter(CU_CR_FV_PATH, firmwareVersionList),
                new TopologyParameter(CU_IS_STANDARD_MODE_PATH, isStandardModeList)
            };
        }

        /// <summary>
        /// Standard variant of LTMRET_V21.
        /// </summary>
        private IEnumerable LTMRET_V21Standard()
        {
            List<String> commercialReferenceList = new List<String>(new String[] { "LTMR08EBD", "LTMR08EFM", "LTMR27EBD", "LTMR27EFM", "LTMR100EBD", "LTMR100EFM" });
            // Same four versions.
            List<String> firmwareVersionList = new List<String>(new String[] { "v2.1", "v2.2", "v2.3", "v2.4" });
            // Standard mode only.
            List<String> isStandardModeList = new List<String>(new String[] { STANDARD_MODE });

            return new List<TopologyParameter>()
            {
                new TopologyParameter(CU_CR_PATH, commercialReferenceList),
                new TopologyParameter(CU_CR_FV_PATH, firmwareVersionList),
                new TopologyParameter(CU_IS_STANDARD_MODE_PATH, isStandardModeList)
            };
        }

        /// <summary>
        /// Expert LTMRET entry for the first of its three later groups.
        /// </summary>
        private IEnumerable LTMRET_V25()
        {
            List<String> commercialReferenceList = new List<String>(new String[] { "LTMR08EBD", "LTMR08EFM", "LTMR27EBD", "LTMR27EFM", "LTMR100EBD", "LTMR100EFM" });
            // Only v2.5 and v2.6; the other LTMRET builders cover v2.7 onwards.
            List<String> firmwareVersionList = new List<String>(new String[] { "v2.5", "v2.6" });
            // Expert mode only.
            List<String> isStandardModeList = new List<String>(new String[] { EXPERT_MODE });

            return new List<TopologyParameter>()
            {
                new TopologyParameter(CU_CR_PATH, commercialReferenceList),
                new TopologyParameter(CU_CR_FV_PATH, firmwareVersionList),
                new TopologyParameter(CU_IS_STANDARD_MODE_PATH, isStandardModeList)
            };
        }

        /// <summary>
        /// Standard variant of LTMRET_V25.
        /// </summary>
        private IEnumerable LTMRET_V25Standard()
        {
            List<String> commercialReferenceList = new List<String>(new String[] { "LTMR08EBD", "LTMR08EFM", "LTMR27EBD", "LTMR27EFM", "LTMR100EBD", "LTMR100EFM" });
            // v2.5 and v2.6 only.
            List<String> firmwareVersionList = new List<String>(new String[] { "v2.5", "v2.6" });
            // Standard mode only.
            List<String> isStandardModeList = new List<String>(new String[] { STANDARD_MODE });

            return new List<TopologyParameter>()
            {
                new TopologyParameter(CU_CR_PATH, commercialReferenceList),
                new TopologyParameter(CU_CR_FV_PATH, firmwareVersionList),
                new TopologyParameter(CU_IS_STANDARD_MODE_PATH, isStandardModeList)
            };
        }

        /// <summary>
        /// Expert LTMRET entry for the middle group.
        /// </summary>
        private IEnumerable LTMRET_V27()
        {
            List<String> commercialReferenceList = new List<String>(new String[] { "LTMR08EBD", "LTMR08EFM", "LTMR27EBD", "LTMR27EFM", "LTMR100EBD", "LTMR100EFM" });
            // Only v2.7 and v2.8. Together with the V25 and V29 lists, this gives the same
            // v2.5–v3.1 coverage as a single V25 builder of the other families.
            List<String> firmwareVersionList = new List<String>(new String[] { "v2.7", "v2.8" });
            // Expert mode only.
            List<String> isStandardModeList = new List<String>(new String[] { EXPERT_MODE });

            return new List<TopologyParameter>()
            {
                new TopologyParameter(CU_CR_PATH, commercialReferenceList),
                new TopologyParameter(CU_CR_FV_PATH, firmwareVersionList),
                new TopologyParameter(CU_IS_STANDARD_MODE_PATH, isStandardModeList)
            };
        }

        /// <summary>
        /// Standard variant of LTMRET_V27.
        /// </summary>
        private IEnumerable LTMRET_V27Standard()
        {
            List<String> commercialReferenceList = new List<String>(new String[] { "LTMR08EBD", "LTMR08EFM", "LTMR27EBD", "LTMR27EFM", "LTMR100EBD", "LTMR100EFM" });
            // v2.7 and v2.8 only.
            List<String> firmwareVersionList = new List<String>(new String[] { "v2.7", "v2.8" });
            // Standard mode only.
            List<String> isStandardModeList = new List<String>(new String[] { STANDARD_MODE });

            return new List<TopologyParameter>()
            {
                new TopologyParameter(CU_CR_PATH, commercialReferenceList),
                new TopologyParameter(CU_CR_FV_PATH, firmwareVersionList),
                new TopologyParameter(CU_IS_STANDARD_MODE_PATH, isStandardModeList)
            };
        }

        /// <summary>
        /// Expert LTMRET entry for the latest group.
        /// </summary>
        private IEnumerable LTMRET_V29()
        {
            List<String> commercialReferenceList = new List<String>(new String[] { "LTMR08EBD", "LTMR08EFM", "LTMR27EBD", "LTMR27EFM", "LTMR100EBD", "LTMR100EFM" });
            // Three versions, v2.9, v3.0 and v3.1.
            List<String> firmwareVersionList = new List<String>(new String[] { "v2.9", "v3.0", "v3.1" });
            // Expert mode only.
            List<String> isStandardModeList = new List<String>(new String[] { EXPERT_MODE });

            return new List<TopologyParameter>()
            {
                new TopologyParameter(CU_CR_PATH, commercialReferenceList),
                new TopologyParameter(CU_CR_FV_PATH, firmwareVersionList),
                new TopologyParameter(CU_IS_STANDARD_MODE_PATH, isStandardModeList)
            };
        }

        /// <summary>
        /// Standard variant of LTMRET_V29.
        /// </summary>
        private IEnumerable LTMRET_V29Standard()
        {
            List<String> commercialReferenceList = new List<String>(new String[] { "LTMR08EBD", "LTMR08EFM", "LTMR27EBD", "LTMR27EFM", "LTMR100EBD", "LTMR100EFM" });
            // Same three versions.
            List<String> firmwareVersionList = new List<String>(new String[] { "v2.9", "v3.0", "v3.1" });
            // Standard mode only.
            List<String> isStandardModeList = new List<String>(new String[] { STANDARD_MODE });

            return new List<TopologyParameter>()
            {
                new TopologyParameter(CU_CR_PATH, commercialReferenceList),
                new TopologyParameter(CU_CR_FV_PATH, firmwareVersionList),
                new TopologyParameter(CU_IS_STANDARD_MODE_PATH, isStandardModeList)
            };
        }

        #endregion

        #region LTMRMB

        /// <summary>
        /// Expert LTMRMB entry for v1.7.
        /// </summary>
        private IEnumerable LTMRMB_V1()
        {
            // LTMRMB references use M before the suffix, in the 08, 27, 100 order, in every LTMRMB
            // builder.
            List<String> commercialReferenceList = new List<String>(new String[] { "LTMR08MBD", "LTMR08MFM", "LTMR27MBD", "LTMR27MFM", "LTMR100MBD", "LTMR100MFM" });
            // Single version, v1.7.
            List<String> firmwareVersionList = new List<String>(new String[] { "v1.7" });
            // Expert mode only.
            List<String> isStandardModeList = new List<String>(new String[] { EXPERT_MODE });

            return new List<TopologyParameter>()
            {
                new TopologyParameter(CU_CR_PATH, commercialReferenceList),
                new TopologyParameter(CU_CR_FV_PATH, firmwareVersionList),
                new TopologyParameter(CU_IS_STANDARD_MODE_PATH, isStandardModeList)
            };
        }

        /// <summary>
        /// Standard variant of LTMRMB_V1.
        /// </summary>
        private IEnumerable LTMRMB_V1Standard()
        {
            List<String> commercialReferenceList = new List<String>(new String[] { "LTMR08MBD", "LTMR08MFM", "LTMR27MBD", "LTMR27MFM", "LTMR100MBD", "LTMR100MFM" });
            // v1.7 only.
            List<String> firmwareVersionList = new List<String>(new String[] { "v1.7" });
            // Standard mode only.
            List<String> isStandardModeList = new List<String>(new String[] { STANDARD_MODE });

            return new List<TopologyParameter>()
            {
                new TopologyParameter(CU_CR_PATH, commercialReferenceList),
                new TopologyParameter(CU_CR_FV_PATH, firmwareVersionList),
                new TopologyParameter(CU_IS_STANDARD_MODE_PATH, isStandardModeList)
            };
        }

        /// <summary>
        /// Expert LTMRMB entry for v1.8.
        /// </summary>
        private IEnumerable LTMRMB_V18()
        {
            List<String> commercialReferenceList = new List<String>(new String[] { "LTMR08MBD", "LTMR08MFM", "LTMR27MBD", "LTMR27MFM", "LTMR100MBD", "LTMR100MFM" });
            // Single version, v1.8.
            List<String> firmwareVersionList = new List<String>(new String[] { "v1.8" });
            // Expert mode only.
            List<String> isStandardModeList = new List<String>(new String[] { EXPERT_MODE });

            return new List<TopologyParameter>()
            {
                new TopologyParameter(CU_CR_PATH, commercialReferenceList),
                new TopologyParameter(CU_CR_FV_PATH, firmwareVersionList),
                new TopologyParameter(CU_IS_STANDARD_MODE_PATH, isStandardModeList)
            };
        }

        /// <summary>
        /// Standard variant of LTMRMB_V18.
        /// </summary>
        private IEnumerable LTMRMB_V18Standard()
        {
            List<String> commercialReferenceList = new List<String>(new String[] { "LTMR08MBD", "LTMR08MFM", "LTMR27MBD", "LTMR27MFM", "LTMR100MBD", "LTMR100MFM" });
            // v1.8 only.
            List<String> firmwareVersionList = new List<String>(new String[] { "v1.8" });
            // Standard mode only.
            List<String> isStandardModeList = new List<String>(new String[] { STANDARD_MODE });

            return new List<TopologyParameter>()
            {
                new TopologyParameter(CU_CR_PATH, commercialReferenceList),
                new TopologyParameter(CU_CR_FV_PATH, firmwareVersionList),
                new TopologyParameter(CU_IS_STANDARD_MODE_PATH, isStandardModeList)
            };
        }

        /// <summary>
        /// Expert LTMRMB entry for v2.1–v2.4.
        /// </summary>
        private IEnumerable LTMRMB_V21()
        {
            List<String> commercialReferenceList = new List<String>(new String[] { "LTMR08MBD", "LTMR08MFM", "LTMR27MBD", "LTMR27MFM", "LTMR100MBD", "LTMR100MFM" });
            // Four versions, v2.1 through v2.4.
            List<String> firmwareVersionList = new List<String>(new String[] { "v2.1", "v2.2", "v2.3", "v2.4" });
            // Expert mode only.
            List<String> isStandardModeList = new List<String>(new String[] { EXPERT_MODE });

            return new List<TopologyParameter>()
            {
                new TopologyParameter(CU_CR_PATH, commercialReferenceList),
                new TopologyParameter(CU_CR_FV_PATH, firmwareVersionList),
                new TopologyParameter(CU_IS_STANDARD_MODE_PATH, isStandardModeList)
            };
        }

        /// <summary>
        /// Standard variant of LTMRMB_V21.
        /// </summary>
        private IEnumerable LTMRMB_V21Standard()
        {
            List<String> commercialReferenceList = new List<String>(new String[] { "LTMR08MBD", "LTMR08MFM", "LTMR27MBD", "LTMR27MFM", "LTMR100MBD", "LTMR100MFM" });
            // Same four versions.
            List<String> firmwareVersionList = new List<String>(new String[] { "v2.1", "v2.2", "v2.3", "v2.4" });
            // Standard mode only.
            List<String> isStandardModeList = new List<String>(new String[] { STANDARD_MODE });

            return new List<TopologyParameter>()
            {
                new TopologyParameter(CU_CR_PATH, commercialReferenceList),
                new TopologyParameter(CU_CR_FV_PATH, firmwareVersionList),
                new TopologyParameter(CU_IS_STANDARD_MODE_PATH, isStandardModeList)
            };
        }

        /// <summary>
        /// Expert LTMRMB entry for v2.5–v3.1.
        /// </summary>
        private IEnumerable LTMRMB_V25()
        {
            List<String> commercialReferenceList = new List<String>(new String[] { "LTMR08MBD", "LTMR08MFM", "LTMR27MBD", "LTMR27MFM", "LTMR100MBD", "LTMR100MFM" });
            // Seven versions, v2.5 through v3.1.
            List<String> firmwareVersionList = new List<String>(new String[] { "v2.5", "v2.6", "v2.7", "v2.8", "v2.9", "v3.0", "v3.1" });
            // Expert mode only.
            List<String> isStandardModeList = new List<String>(new String[] { EXPERT_MODE });

            return new List<TopologyParameter>()
            {
                new TopologyParameter(CU_CR_PATH, commercialReferenceList),
                new TopologyParameter(CU_CR_FV_PATH, firmwareVersionList),
                new TopologyParameter(CU_IS_STANDARD_MODE_PATH, isStandardModeList)
            };
        }

        /// <summary>
        /// Standard variant of LTMRMB_V25.
        /// </summary>
        private IEnumerable LTMRMB_V25Standard()
        {
            List<String> commercialReferenceList = new List<String>(new String[] { "LTMR08MBD", "LTMR08MFM", "LTMR27MBD", "LTMR27MFM", "LTMR100MBD", "LTMR100MFM" });
            // Same seven versions.
            List<String> firmwareVersionList = new List<String>(new String[] { "v2.5", "v2.6", "v2.7", "v2.8", "v2.9", "v3.0", "v3.1" });
            // Standard mode only.
            List<String> isStandardModeList = new List<String>(new String[] { STANDARD_MODE });

            return new List<TopologyParameter>()
            {
                new TopologyParameter(CU_CR_PATH, commercialReferenceList),
                new TopologyParameter(CU_CR_FV_PATH, firmwareVersionList),
                new TopologyParameter(CU_IS_STANDARD_MODE_PATH, isStandardModeList)
            };
        }

        #endregion

        #region LTMRPB

        /// <summary>
        /// Expert LTMRPB entry for v1.7.
        /// </summary>
        private IEnumerable LTMRPB_V1()
        {
            // LTMRPB references use P before the suffix, in the 08, 27, 100 order, in every LTMRPB
            // builder.
            List<String> commercialReferenceList = new List<String>(new String[] { "LTMR08PBD", "LTMR08PFM", "LTMR27PBD", "LTMR27PFM", "LTMR100PBD", "LTMR100PFM" });
            // Single version, v1.7.
            List<String> firmwareVersionList = new List<String>(new String[] { "v1.7" });
            // Expert mode only.
            List<String> isStandardModeList = new List<String>(new String[] { EXPERT_MODE });

            return new List<TopologyParameter>()
            {
                new TopologyParameter(CU_CR_PATH, commercialReferenceList),
                new TopologyParameter(CU_CR_FV_PATH, firmwareVersionList),
                new TopologyParameter(CU_IS_STANDARD_MODE_PATH, isStandardModeList)
            };
        }

        /// <summary>
        /// Standard variant of LTMRPB_V1.
        /// </summary>
        private IEnumerable LTMRPB_V1Standard()
        {
            List<String> commercialReferenceList = new List<String>(new String[] { "LTMR08PBD", "LTMR08PFM", "LTMR27PBD", "LTMR27PFM", "LTMR100PBD", "LTMR100PFM" });
            // v1.7 only.
            List<String> firmwareVersionList = new List<String>(new String[] { "v1.7" });
            // Standard mode only.
            List<String> isStandardModeList = new List<String>(new String[] { STANDARD_MODE });

            return new List<TopologyParameter>()
            {
                new TopologyParameter(CU_CR_PATH, commercialReferenceList),
                new TopologyParameter(CU_CR_FV_PATH, firmwareVersionList),
                new TopologyParameter(CU_IS_STANDARD_MODE_PATH, isStandardModeList)
            };
        }

        /// <summary>
        /// Expert LTMRPB entry for v1.8.
        /// </summary>
        private IEnumerable LTMRPB_V18()
        {
            List<String> commercialReferenceList = new List<String>(new String[] { "LTMR08PBD", "LTMR08PFM", "LTMR27PBD", "LTMR27PFM", "LTMR100PBD", "LTMR100PFM" });
            // Single version, v1.8.
            List<String> firmwareVersionList = new List<String>(new String[] { "v1.8" });
            // Expert mode only.
            List<String> isStandardModeList = new List<String>(new String[] { EXPERT_MODE });

            return new List<TopologyParameter>()
            {
                new TopologyParameter(CU_CR_PATH, commercialReferenceList),
                new TopologyParameter(CU_CR_FV_PATH, firmwareVersionList),
                new TopologyParameter(CU_IS_STANDARD_MODE_PATH, isStandardModeList)
            };
        }

        /// <summary>
        /// Standard variant of LTMRPB_V18.
        /// </summary>
        private IEnumerable LTMRPB_V18Standard()
        {
            List<String> commercialReferenceList = new List<String>(new String[] { "LTMR08PBD", "LTMR08PFM", "LTMR27PBD", "LTMR27PFM", "LTMR100PBD", "LTMR100PFM" });
            // v1.8 only.
            List<String> firmwareVersionList = new List<String>(new String[] { "v1.8" });
            // Standard mode only.
            List<String> isStandardModeList = new List<String>(new String[] { STANDARD_MODE });

            return new List<TopologyParameter>()
            {
                new TopologyParameter(CU_CR_PATH, commercialReferenceList),
                new TopologyParameter(CU_CR_FV_PATH, firmwareVersionList),
                new TopologyParameter(CU_IS_STANDARD_MODE_PATH, isStandardModeList)
            };
        }

        /// <summary>
        /// Expert LTMRPB entry for v2.1–v2.4.
        /// </summary>
        private IEnumerable LTMRPB_V21()
        {
            List<String> commercialReferenceList = new List<String>(new String[] { "LTMR08PBD", "LTMR08PFM", "LTMR27PBD", "LTMR27PFM", "LTMR100PBD", "LTMR100PFM" });
            // Four versions, v2.1 through v2.4.
            List<String> firmwareVersionList = new List<String>(new String[] { "v2.1", "v2.2", "v2.3", "v2.4" });
            // Expert mode only.
            List<String> isStandardModeList = new List<String>(new String[] { EXPERT_MODE });

            return new List<TopologyParameter>()
            {
                new TopologyParameter(CU_CR_PATH, commercialReferenceList),
                new TopologyParameter(CU_CR_FV_PATH, firmwareVersionList),
                new TopologyParameter(CU_IS_STANDARD_MODE_PATH, isStandardModeList)
            };
        }

        /// <summary>
        /// Standard variant of LTMRPB_V21.
        /// </summary>
        private IEnumerable LTMRPB_V21Standard()
        {
            List<String> commercialReferenceList = new List<String>(new String[] { "LTMR08PBD", "LTMR08PFM", "LTMR27PBD", "LTMR27PFM", "LTMR100PBD", "LTMR100PFM" });
            // Same four versions.
            List<String> firmwareVersionList = new List<String>(new String[] { "v2.1", "v2.2", "v2.3", "v2.4" });
            // Standard mode only.
            List<String> isStandardModeList = new List<String>(new String[] { STANDARD_MODE });

            return new List<TopologyParameter>()
            {
                new TopologyParameter(CU_CR_PATH, commercialReferenceList),
                new TopologyParameter(CU_CR_FV_PATH, firmwareVersionList),
                new TopologyParameter(CU_IS_STANDARD_MODE_PATH, isStandardModeList)
            };
        }

        /// <summary>
        /// Expert LTMRPB entry for v2.5–v3.1.
        /// </summary>
        private IEnumerable LTMRPB_V25()
        {
            List<String> commercialReferenceList = new List<String>(new String[] { "LTMR08PBD", "LTMR08PFM", "LTMR27PBD", "LTMR27PFM", "LTMR100PBD", "LTMR100PFM" });
            // Seven versions, v2.5 through v3.1.
            List<String> firmwareVersionList = new List<String>(new String[] { "v2.5", "v2.6", "v2.7", "v2.8", "v2.9", "v3.0", "v3.1" });
            // Expert mode only.
            List<String> isStandardModeList = new List<String>(new String[] { EXPERT_MODE });

            return new List<TopologyParameter>()
            {
                new TopologyParameter(CU_CR_PATH, commercialReferenceList),
                new TopologyParameter(CU_CR_FV_PATH, firmwareVersionList),
                new TopologyParameter(CU_IS_STANDARD_MODE_PATH, isStandardModeList)
            };
        }

        /// <summary>
        /// Standard variant of LTMRPB_V25 and the last builder. Like every other builder, it is
        /// called exactly once, from RegisterTopologyData.
        /// </summary>
        private IEnumerable LTMRPB_V25Standard()
        {
            List<String> commercialReferenceList = new List<String>(new String[] { "LTMR08PBD", "LTMR08PFM", "LTMR27PBD", "LTMR27PFM", "LTMR100PBD", "LTMR100PFM" });
            // Same seven versions.
            List<String> firmwareVersionList = new List<String>(new String[] { "v2.5", "v2.6", "v2.7", "v2.8", "v2.9", "v3.0", "v3.1" });
            // Standard mode only.
            List<String> isStandardModeList = new List<String>(new String[] { STANDARD_MODE });

            // Same controller paths and order as every controller builder; only the value lists
            // change from one builder to the next.
            return new List<TopologyParameter>()
            {
                new TopologyParameter(CU_CR_PATH, commercialReferenceList),
                new TopologyParameter(CU_CR_FV_PATH, firmwareVersionList),
                new TopologyParameter(CU_IS_STANDARD_MODE_PATH, isStandardModeList)
            };
        }

        #endregion

        #endregion
    }
}
