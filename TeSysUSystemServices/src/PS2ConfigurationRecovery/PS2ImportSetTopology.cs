/*
 * Imports a topology from an XML configuration string and writes it into the temporary base,
 * control unit and module identification attributes of the Topology model. DoExecute first hands
 * the same string to PS2RegisterInfoManager and to PS3TopologyInfo, whose static properties then
 * hold the parsed values that every later step shares. When those values are not all in fixed
 * supported lists, a function-manager dialog lets the user correct them or cancel. Unless the user
 * cancels or a step fails, UpdateTopology copies each non-empty value into its attribute, and the
 * service returns whether that path was taken.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ArchitectureLayer.Architecture;
using ArchitectureLayer.Services;
using RENLAVO.SysDev.Architecture;
using RENLAVO.ProtMgr.Architecture;
using ParametersManager.Architecture;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Attributes;
using RENLAVO.FM.Architecture;
using TeSysUResources;
using RENLAVO.FM;
using System.Threading;

namespace TesysUSystemServices.PS2ConfigurationRecovery
{
    /// <summary>
    /// Holds the topology from the last imported string in static properties, so each import
    /// overwrites the previous one process-wide. InitPS3TopologyInfo must run before
    /// IsSupportedTopology, the dialog or the attribute updates read these values.
    /// </summary>
    static class PS3TopologyInfo
    {
        /// <summary>
        /// Element names are matched exactly and case-sensitively against the children of the
        /// Topology node.
        /// </summary>
        private const string BASE = "Base";
        private const string CONTROL_UNIT_REFERENCE = "ControlUnitReference";
        private const string CONTROL_UNIT_VERSION = "ControlUnitVersion";
        private const string MODEL_REFERENCE = "ModelReference";
        private const string MODEL_VERSION = "ModelVersion";

        /// <summary>
        /// All of these values except ModelVersion can also be overwritten from the edit-topology
        /// dialog result.
        /// </summary>
        public static string BaseReference 
        {
            get;
            set;
        }
        public static string ControlUnitReference 
        {
            get;
            set;
        }
        public static string ControlUnitVersion 
        {
            get; 
            set;
        }
        public static string ModelReference 
        {
            get;
            set;
        }
        public static string ModelVersion 
        {
            get;
            set;
        }
        /// <summary>
        /// Only direct children of the first Topology element are read; a missing child leaves that
        /// value null.
        /// </summary>
        public static void InitPS3TopologyInfo(string ps2ImportedData)
        {
            System.Xml.XmlDocument xmlDocument = new System.Xml.XmlDocument();
            xmlDocument.LoadXml(ps2ImportedData);
            // SelectSingleNode finds the first Topology element at any depth. If there is none, it
            // returns null and reading ChildNodes throws, which DoExecute turns into a false
            // result; malformed XML also throws at LoadXml.
            System.Xml.XmlNodeList nodeList = xmlDocument.SelectSingleNode("//Topology").ChildNodes;
            // Clearing all five values first keeps a value from an earlier import from surviving
            // when this string lacks that element.
            PS3TopologyInfo.BaseReference = null;
            PS3TopologyInfo.ControlUnitReference = null;
            PS3TopologyInfo.ControlUnitVersion = null;
            PS3TopologyInfo.ModelReference = null;
            PS3TopologyInfo.ModelVersion = null;
            // Only node names are compared, so text or comment children match nothing; if a name
            // repeats, the last occurrence wins.
            foreach (System.Xml.XmlNode node in nodeList)
            {
                if (node.Name == BASE)
                {
                    PS3TopologyInfo.BaseReference = node.InnerText;
                }
                if (node.Name == CONTROL_UNIT_REFERENCE)
                {
                    PS3TopologyInfo.ControlUnitReference = node.InnerText;
                }
                if (node.Name == CONTROL_UNIT_VERSION)
                {
                    PS3TopologyInfo.ControlUnitVersion = node.InnerText;
                }
                if (node.Name == MODEL_REFERENCE)
                {
                    PS3TopologyInfo.ModelReference = node.InnerText;
                }
                if (node.Name == MODEL_VERSION)
                {
                    PS3TopologyInfo.ModelVersion = node.InnerText;
                }
            }
        }

        /// <summary>
        /// Requires base reference, control unit reference, control unit version and model
        /// reference to be in their lists; ModelVersion is not checked. A null value never matches,
        /// so any missing element makes the topology unsupported. Example: LUB12, LUCM12BL, V3.2,
        /// LULC09 passes, while the same values with V3.1 fail.
        /// </summary>
        public static bool IsSupportedTopology()
        {
            bool isSupportedTopology = false;

            // The lists are rebuilt on every call, and matching is exact, so case or whitespace
            // differences in the imported text fail the check.
            List<string> supportedBaseRefList = GetSupportedBaseReferenceList();
            List<string> supportedControlUnitReferenceList = GetSupportedControlUnitReferenceList();
            List<string> supportedControlUnitVersionList = GetSupportedControlUnitVersionList();
            List<string> supportedModelReferenceList = GetSupportedModelReferenceList();

            //Check whether the topology is supported
            if (supportedBaseRefList.Contains(PS3TopologyInfo.BaseReference) 
                && supportedControlUnitReferenceList.Contains(PS3TopologyInfo.ControlUnitReference)
                && supportedControlUnitVersionList.Contains(PS3TopologyInfo.ControlUnitVersion)
                && supportedModelReferenceList.Contains(PS3TopologyInfo.ModelReference))
            {
                isSupportedTopology = true;
            }

            return isSupportedTopology;
        }

        /// <summary>
        /// Returns a list of supported values for the 'BaseReference'
        /// </summary>
        /// <returns></returns>
        private static List<string> GetSupportedBaseReferenceList()
        {
            List<string> supportedBaseRefList = new List<string>();

            supportedBaseRefList.Add("LUB12");
            supportedBaseRefList.Add("LUB32");
           

            return supportedBaseRefList;
        }

        /// <summary>
        /// Returns a list of supported values for the 'ControlUnitReference'
        /// </summary>
        /// <returns></returns>
        private static List<string> GetSupportedControlUnitReferenceList()
        {
            List<string> supportedControlUnitReferenceList = new List<string>();

            supportedControlUnitReferenceList.Add("LUCMX6BL");
            supportedControlUnitReferenceList.Add("LUCM1XBL");
            supportedControlUnitReferenceList.Add("LUCM05BL");
            supportedControlUnitReferenceList.Add("LUCM12BL");
            supportedControlUnitReferenceList.Add("LUCM18BL");
            supportedControlUnitReferenceList.Add("LUCM32BL");
            

            return supportedControlUnitReferenceList;
        }

        /// <summary>
        /// Returns a list of supported values for the 'ControlUnitVersion'
        /// </summary>
        /// <returns></returns>
        private static List<string> GetSupportedControlUnitVersionList()
        {
            List<string> supportedControlUnitVersionList = new List<string>();

            // Versions are compared as whole strings, including the leading V.
            supportedControlUnitVersionList.Add("V3.3");
            supportedControlUnitVersionList.Add("V3.2");

            return supportedControlUnitVersionList;
        }

        /// <summary>
        /// Returns a list of supported values for the 'ModelReference'
        /// </summary>
        /// <returns></returns>
        private static List<string> GetSupportedModelReferenceList()
        {
            List<string> supportedModelReferenceList = new List<string>();

            supportedModelReferenceList.Add("LULC031");
            supportedModelReferenceList.Add("LULC033");
            supportedModelReferenceList.Add("LULC08");
            supportedModelReferenceList.Add("LULC09");
            supportedModelReferenceList.Add("LULC07");
            supportedModelReferenceList.Add("LULC15");

            return supportedModelReferenceList;
        }
    }

    public class PS2ImportSetTopology : SynchronousService
    {
        #region ServiceID

        private const string SERVICE_ID = "PS2ImportSetTopology";
        #endregion

        #region Paths
        private const string PATH_TMP_BASE_IDENTIFICATION = "MDL#Topology|CFG#BASE_Temp|PRM#BASE_Identification|";

        private const string PATH_TMP_BASE_IDENTIFICATION_PATH = "MDL#Topology|CFG#BASE_Temp|PRM#BASE_Identification|ATB#BASE_CommercialReference";

        private const string PATH_TMP_CONTROLUNIT_IDENTIFICATION = "MDL#Topology|CFG#CONTROLUNIT_Temp|PRM#CONTROLUNIT_Identification|";

        private const string PATH_TMP_CONTROLUNIT_REF_IDENTIFICATION_PATH = "MDL#Topology|CFG#CONTROLUNIT_Temp|PRM#CONTROLUNIT_Identification|ATB#CONTROLUNIT_CommercialReference";
        private const string PATH_TMP_CONTROLUNIT_VERSION_IDENTIFICATION_PATH = "MDL#Topology|CFG#CONTROLUNIT_Temp|PRM#CONTROLUNIT_Identification|ATB#CONTROLUNIT_FirmwareVersion";

        private const string PATH_TMP_MODULE_IDENTIFICATION = "MDL#Topology|CFG#MODULE_Temp|PRM#MODULE_Identification|";

        private const string PATH_TMP_MODULE_REF_IDENTIFICATION_PATH = "MDL#Topology|CFG#MODULE_Temp|PRM#MODULE_Identification|ATB#MODULE_CommercialReference";
        private const string PATH_TMP_MODULE_VERSION_IDENTIFICATION_PATH = "MDL#Topology|CFG#MODULE_Temp|PRM#MODULE_Identification|ATB#MODULE_FirmwareVersion";

        private const string TESYST_FM_USRFUNCTIONS_PATH = "TeSysU#FunctionModule#FunctionModule.DD.UserFunctions";

        private const string DIALOG_HEADER = "MDL#SystemFunctions|CFG#SystemFunctions|CFG#SystemDeviceFunctions|CFG#DialogBoxFunction_EditTopologyServiceId|ATB#labelId";

        private const string EDIT_TOPOLOGY_SERVICEID = "EditTopologyServiceId";

        private const string STATUS_OK = "OK";
        private const string STATUS_CANCEL = "Cancel";
        #endregion

        #region Others
        /// <summary>
        /// This flag is static and public, so all instances share it. It is set after any run that
        /// passes reading and checking without an exception, even when the dialog was cancelled,
        /// and this class never resets it.
        /// </summary>
        public static bool IsPs2File = false;
        private readonly IDeviceBrick systemDevice;
        /// <summary>
        /// Assigned only when the edit dialog is needed;
        /// UpdateEditTopologyDialogHeaderTextFromResource relies on it having been set just before.
        /// </summary>
        private FunctionsManagerBrick functionManager;
        #endregion

        #region Constructors
        public PS2ImportSetTopology(IArchitectureElement serviceOwner)
            : base(SERVICE_ID, serviceOwner)
        {
            // The cast throws at construction if the owner is not an IDeviceBrick.
            systemDevice = (IDeviceBrick)serviceOwner;
        }
        #endregion

        #region SynchronousService
        protected override object[] DoExecute(params object[] arguments)
        {
            bool isOkPressed = true;
            // This line runs before the try block, so an empty argument array throws out of the
            // service instead of returning false; a non-string first argument becomes null.
            string importedData = arguments[0] as string;

            try
            {
                // Must come first: it fills PS3TopologyInfo, which the support check, the dialog
                // and UpdateTopology all read.
                ReadTopology(importedData);

                //Check if the strings 'BaseReference', 'ControlUnitReference', 'ControlUnitVersion', 'ModuleReference' are valid.
                if (!PS3TopologyInfo.IsSupportedTopology())
                {
                    //Show 'Edit Topology' window if the 'Topology' is not supported.
                    isOkPressed = this.ShowEditTopologyDialogBox();
                }

                // isOkPressed stays true when the topology was already supported, so the update
                // runs without any dialog.
                if (isOkPressed)
                {
                    // Writes base reference, control unit reference and version, then model
                    // reference and version, each only if both its attribute and its value exist.
                    this.UpdateTopology();
                }
                IsPs2File = true;
            }
            catch (Exception)
            {
                // Any exception from parsing or the attribute updates yields false; attributes
                // written before the failure keep their new values.
                isOkPressed = false;
            }

            return new object[] { isOkPressed };
        }

        /// <summary>
        /// Shows the edit topololgy dialog box.
        /// </summary>
        /// <returns></returns>
        private bool ShowEditTopologyDialogBox()
        {
            // Starts true, so a missing function manager, an empty result, or a status other than
            // OK or Cancel all let the import continue with the current values.
            bool isOkPressed = true;
            try
            {
                // Looked up on each call and stored in the field so the header update can use it.
                functionManager = systemDevice.Kernel.ElementsProvider.GetElement<FunctionsManagerBrick>(TESYST_FM_USRFUNCTIONS_PATH);

                if (functionManager != null)
                {
                    // The header text is set before the dialog opens, so the box shows it.
                    this.UpdateEditTopologyDialogHeaderTextFromResource();
                    //Show the dialog window.
                    object[] results = functionManager.DisplayComplexDialogBox(EDIT_TOPOLOGY_SERVICEID, PS3TopologyInfo.BaseReference, PS3TopologyInfo.ControlUnitReference, PS3TopologyInfo.ControlUnitVersion, PS3TopologyInfo.ModelReference, PS3TopologyInfo.ModelVersion);

                    //Update the values accordingly.
                    if (results != null && results.Length > 0)
                    {
                        // The result is read as a nested array: status at index 0, then base,
                        // control unit reference, control unit version and model reference at
                        // indexes 1 to 4. Any other shape throws, which the catch below turns into
                        // false.
                        object[] results1 = (object[])results[0];
                        string status = (string)results1[0];
                        if (status.Equals(STATUS_OK))
                        {
                            // Edited values replace the imported ones without being checked again
                            // against the supported lists; ModelVersion keeps its imported value.
                            PS3TopologyInfo.BaseReference = (string)results1[1];
                            PS3TopologyInfo.ControlUnitReference = (string)results1[2];
                            PS3TopologyInfo.ControlUnitVersion = (string)results1[3];
                            PS3TopologyInfo.ModelReference = (string)results1[4];
                        }
                        else if (status.Equals(STATUS_CANCEL))
                        {
                            isOkPressed = false;
                        }
                    }
                }
            }
            catch
            {
                // A failure in lookup, header update, display or casting counts as not confirmed,
                // so DoExecute skips the update.
                isOkPressed = false;
            }
            return isOkPressed;
        }

        private void UpdateEditTopologyDialogHeaderTextFromResource()
        {
            // The check is on systemDevice, but the attribute is read through functionManager,
            // which the caller has already checked for null.
            if (systemDevice != null)
            {
                //Retrieve Resource String
                IAttribute dialogHeaderAttribute = functionManager.parametersManager.GetAttribute(DIALOG_HEADER);
                if (dialogHeaderAttribute != null)
                {
                    // The text comes from resource key CETB_RECOVER in the current thread's UI
                    // culture; a missing key gives null, which is then written to the attribute.
                    string resString =
                       TeSysUResources.Properties.Resources.ResourceManager.GetString("CETB_RECOVER",
                                                                                         Thread.CurrentThread.
                                                                                             CurrentUICulture);
                    dialogHeaderAttribute.ChangeFrom(this, resString);
                }
            }
        }

        /// <summary>
        /// This functions reads the imported configuration and initalizes the PS3TopologyInfo and PS3RegisterInfoManager, which will hold the topology information and the catalogue details respectively
        /// </summary>
        /// <param name="importedData"></param>
        private static void ReadTopology(string importedData)
        {
            //Initialise Register Info Manager
            PS2RegisterInfoManager.Instance.InitPS2RegisterInfoManager(importedData);

            //Initialise Topology
            PS3TopologyInfo.InitPS3TopologyInfo(importedData);
        }

        /// <summary>
        /// This functions sets the Topology in the PS3 based on the TopologyInfo read from PS2 configuration file
        /// </summary>
        private void UpdateTopology()
        {
            //Set BaseReference
            UpdateBaseReference();

            //Set ControlUnitReference
            UpdateControlUnitReference();

            //Set ControlUnitVersion
            UpdateControlUnitVersion();

            //Set ModelReference
            UpdateModelReference();

            //Set ModelVersion
            UpdateModelVersion();
        }

        private void UpdateBaseReference()
        {
            // A missing attribute or a null or empty value leaves the attribute unchanged, so an
            // incomplete topology updates only the fields it has.
            IAttribute baseReferenceAtt = systemDevice.ParametersManager.GetAttribute(PATH_TMP_BASE_IDENTIFICATION_PATH);
            if (baseReferenceAtt != null && !String.IsNullOrEmpty(PS3TopologyInfo.BaseReference))
            {
                baseReferenceAtt.ChangeFrom(this, PS3TopologyInfo.BaseReference);
            }
        }

        private void UpdateControlUnitReference()
        {
            IAttribute contUnitReferenceAtt = systemDevice.ParametersManager.GetAttribute(PATH_TMP_CONTROLUNIT_REF_IDENTIFICATION_PATH);
            if (contUnitReferenceAtt != null && !String.IsNullOrEmpty(PS3TopologyInfo.ControlUnitReference))
            {
                contUnitReferenceAtt.ChangeFrom(this, PS3TopologyInfo.ControlUnitReference);
            }
        }

        private void UpdateControlUnitVersion()
        {
            IAttribute contUnitVersionAtt = systemDevice.ParametersManager.GetAttribute(PATH_TMP_CONTROLUNIT_VERSION_IDENTIFICATION_PATH);
            if (contUnitVersionAtt != null && !String.IsNullOrEmpty(PS3TopologyInfo.ControlUnitVersion))
            {
                contUnitVersionAtt.ChangeFrom(this, PS3TopologyInfo.ControlUnitVersion);
            }
        }

        private void UpdateModelReference()
        {
            // The model reference goes into the module commercial reference attribute.
            IAttribute contUnitRefAtt = systemDevice.ParametersManager.GetAttribute(PATH_TMP_MODULE_REF_IDENTIFICATION_PATH);
            if (contUnitRefAtt != null && !String.IsNullOrEmpty(PS3TopologyInfo.ModelReference))
            {
                contUnitRefAtt.ChangeFrom(this, PS3TopologyInfo.ModelReference);
            }
        }

        private void UpdateModelVersion()
        {
            // The model version always comes from the imported string, because the dialog result
            // never sets it.
            IAttribute contUnitVersionAtt = systemDevice.ParametersManager.GetAttribute(PATH_TMP_MODULE_VERSION_IDENTIFICATION_PATH);
            if (contUnitVersionAtt != null && !String.IsNullOrEmpty(PS3TopologyInfo.ModelVersion))
            {
                contUnitVersionAtt.ChangeFrom(this, PS3TopologyInfo.ModelVersion);
            }
        }
        #endregion
    }
}
