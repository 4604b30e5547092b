/*
 * Compares the parameter values of this system device's controller sub-device with the values held
 * by a second instance, reached through GetCurrentInstanceData.secondDTMSystemDevice. DoExecute
 * first reads five identification values (base, control unit and module references, plus the
 * control unit and module firmware versions) from the Temp topology configurations. It compares
 * parameters only when all five equal the values kept in GetCurrentInstanceData. For each matching
 * controller device found in the supplied XML, CompareDeviceData takes the project or the download
 * path. Both paths write the IsDifferentFromValue and CompareValue attributes of each compared
 * parameter, which the GUI then shows as a column (project compare) or sums up in a dialog
 * (download compare).
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using TeSysUUtilities;
using System.Runtime.CompilerServices;
using ParametersManager.Services;
using ArchitectureLayer.Services;
using ParametersManager.Valorizations.Groups;
using ArchitectureLayer.Architecture;
using ParametersManager.Valorizations.Parameters;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Configurations;
using RENLAVO.SysDev.Architecture;
using GUIManager.Architecture;

namespace TeSysUSystemServices.Compare
{
    /// <summary>
    /// 
    ///   C L A S S   D E S C R I P T I O N 
    /// ====================================
    /// <para>
    /// This Service CompareCurrentInstanceData compares the device data of a DTM with the
    /// data of the current instance (project compare or download compare).
    /// </para>
    /// ===  L I B R A R Y   I N F O    =========================
    /// <para>
    /// Name of the namespace : TeSysUSystemServices
    /// </para>
    /// </summary>
    /// 
    internal sealed class CompareCurrentInstanceData : SynchronousService
    {
        private const string COMPARE_INSTACE_DATA_SERVICE_ID = "CompareCurrentInstanceData";
        private const string _SHOW_COLUMN = "ShowColumn";
        private const string _COLUMN_NAME = "CompareValue";
        private const string PROJECT_COMPARE = "PROJECT_COMPARE";
        private const string DOWNLOAD_COMPARE = "DOWNLOAD_COMPARE";
        private const string _SET_COLUMN_HEADER = "SetColumnHeader";
        private const string CONTROLLER_REFERENCE = "CONTROLUNIT";
        private const string NODE_DTM = "DTM";
        private const string DOWNLOAD_COMPARE_RESULT = "DownloadCompareResult";
        private const string MODEL_DEVICE_PARAMETERS = "DeviceParameters";
        private const string ATTRIBUTE_VALUE = "Value";
        private const string ATTRIBUTE_COMPAREVALUE = "CompareValue";
        private const string ATTRIBUTE_IS_DIFFERENT_FROM_VALUE = "IsDifferentFromValue";
        private const string CONFIGURATION_CONF1 = "conf1";
        private const string PROPERTY_HIDDEN = "Hidden";
        private const string GROUP_DOWNLOAD = "ModbusSL_DownloadDevice";
        private const string RESULT_FALSE = "False";
        private const string SERVICE_PARAMETERMANAGER = "ParametersManagerServices";
        private const string CONFIGURATION_NODE_PATH = "/device/configuration";
        /// <summary>
        /// The download compare path skips the parameter with this id. The project compare path
        /// does not check it.
        /// </summary>
        private const string CONFIGURATION_MODE_PARAMETERID = "00601";//Edit Mode
        /// <summary>
        /// These five fields are filled again at the start of every DoExecute call. They are read
        /// only by the topology check that follows in that same call.
        /// </summary>
        private string CurrentDTMBaseReferenceName;
        private string CurrentDTMControlUnitReferenceName;
        private string CurrentDTMModelReferenceName;
        private string CurrentDTMControlUnitVersionValue;
        private string CurrentDTMModelVersionValue;
        /// <summary>
        /// The prefix constants end with "|" so that an attribute segment can be appended. The
        /// *_PATH constants are complete attribute paths, each ending in an ATB segment.
        /// </summary>
        private const string PATH_TMP_BASE_IDENTIFICATION = "MDL#Topology|CFG#BASE_Temp|PRM#BASE_Identification|";
        private const string PATH_TMP_BASE_IDENTIFICATION_PATH = "MDL#Topology|CFG#BASE_Temp|PRM#BASE_Identification|ATB#BASE_CommercialReference";
        private const string PATH_TMP_CONTROLUNIT_IDENTIFICATION = "MDL#Topology|CFG#CONTROLUNIT_Temp|PRM#CONTROLUNIT_Identification|";
        private const string PATH_TMP_CONTROLUNIT_REF_IDENTIFICATION_PATH = "MDL#Topology|CFG#CONTROLUNIT_Temp|PRM#CONTROLUNIT_Identification|ATB#CONTROLUNIT_CommercialReference";
        private const string PATH_TMP_MODULE_IDENTIFICATION = "MDL#Topology|CFG#MODULE_Temp|PRM#MODULE_Identification|";
        private const string PATH_TMP_MODULE_REF_IDENTIFICATION_PATH = "MDL#Topology|CFG#MODULE_Temp|PRM#MODULE_Identification|ATB#MODULE_CommercialReference";
        /// <summary>
        /// Element key used to look up the SystemDeviceBrick that shows the topology-mismatch
        /// message. That brick is separate from the owner held in systemDevice.
        /// </summary>
        private const string SYSTEMDEVICE_PATH = "TeSysU#SystemDeviceModule#SystemDeviceModule.DD.SystemDevice";
        private const string PATH_TMP_CONTROLUNIT_VERSION_IDENTIFICATION_PATH = "MDL#Topology|CFG#CONTROLUNIT_Temp|PRM#CONTROLUNIT_Identification|ATB#CONTROLUNIT_FirmwareVersion";
        private const string PATH_TMP_MODULE_VERSION_IDENTIFICATION_PATH = "MDL#Topology|CFG#MODULE_Temp|PRM#MODULE_Identification|ATB#MODULE_FirmwareVersion";
        /// <summary>
        /// Constructor
        /// </summary>
        public CompareCurrentInstanceData(IServiceOwner serviceOwner) : base(COMPARE_INSTACE_DATA_SERVICE_ID, serviceOwner)
        {
            // The owner is kept as a SystemDeviceBrick. Every method below reaches the parameters
            // manager, kernel, GUI manager and function manager through this field.
            systemDevice = serviceOwner as SystemDeviceBrick;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="topologyDevicePath"></param>
        /// <returns> value </returns>
        private string UpdateTopologyInfo(string topologyDevicePath)
        {
            // Returns null when the parameters manager finds no attribute at the given path.
            // Otherwise it returns the attribute's string form.
            string value = null;
            IAttribute attributeTopologyPath = systemDevice.ParametersManager.GetAttribute(topologyDevicePath);
            if (attributeTopologyPath != null)
            {
                value = attributeTopologyPath.AsString();
            }
            return value;
        }

        /// <summary>
        /// Check whether the device is consistent with current DTM instanced
        /// </summary>
        /// <param name="arguments"></param>
        /// <returns>true or false</returns>
        protected override object[] DoExecute(params object[] arguments)
        {
            object[] o = null;
            bool bValidationError = false;

            // The identification values are read before the arguments are checked, so they are
            // refreshed even when the call compares nothing.
            CurrentDTMBaseReferenceName = UpdateTopologyInfo(PATH_TMP_BASE_IDENTIFICATION_PATH);
            CurrentDTMControlUnitReferenceName = UpdateTopologyInfo(PATH_TMP_CONTROLUNIT_REF_IDENTIFICATION_PATH);
            CurrentDTMModelReferenceName = UpdateTopologyInfo(PATH_TMP_MODULE_REF_IDENTIFICATION_PATH);
            CurrentDTMControlUnitVersionValue = UpdateTopologyInfo(PATH_TMP_CONTROLUNIT_VERSION_IDENTIFICATION_PATH);
            CurrentDTMModelVersionValue = UpdateTopologyInfo(PATH_TMP_MODULE_VERSION_IDENTIFICATION_PATH);
           
            XmlDocument data = new XmlDocument();
            // With no resolver, loading the XML never fetches external DTDs or entities.
            data.XmlResolver = null;

            // Argument layout as used below: [0] is an XML string whose root is DTM, [1] is the
            // mode (PROJECT_COMPARE or DOWNLOAD_COMPARE), and [2] is the column header text for
            // project mode. Slot [3] receives a status code: 0 means no difference, 1 means a
            // difference, and 2 means a topology mismatch.
            if (arguments != null && arguments.Length > 1 && arguments[0] is string)
            {
                if ((arguments[1] is string) && (arguments[2] is string))
                {
                    data.LoadXml((string)arguments[0]);
                    string sTypeComparison = arguments[1] as string;
                    // The DTM root's id attribute must equal the kernel's DomainId. If it does
                    // not, nothing is compared, bValidationError stays false and the call returns
                    // true.
                    if (data.SelectSingleNode(NODE_DTM).Attributes["id"].Value != null)
                    {
                        string sDomainId = data.SelectSingleNode(NODE_DTM).Attributes["id"].Value;
                        if (systemDevice.Kernel.DomainId.Equals(sDomainId))
                        {
                           if (systemDevice != null && systemDevice.SubDevices != null)
                            {
                                // All five identification strings must match the stored ones
                                // exactly. A single difference, for example another firmware
                                // version, leads to the mismatch branch.
                                if (CurrentDTMBaseReferenceName == GetCurrentInstanceData.BaseReferenceName
                                     && CurrentDTMControlUnitReferenceName == GetCurrentInstanceData.ControlUnitReferenceName
                              && CurrentDTMModelReferenceName == GetCurrentInstanceData.ModelReferenceName
                              && CurrentDTMControlUnitVersionValue == GetCurrentInstanceData.ControlUnitVersionValue
                              && CurrentDTMModelVersionValue == GetCurrentInstanceData.ModelVersionValue)
                                {
                                    foreach (IDeviceBrick subDevice in systemDevice.SubDevices.Values)
                                    {
                                        // Only sub-devices in the CONTROLUNIT slot are compared.
                                        // Their data is found in the XML as a device element under
                                        // DTM whose id attribute equals the sub-device's DeviceId.
                                        if (subDevice.SlotId == CONTROLLER_REFERENCE)
                                        {
                                            XmlNode deviceData = data.SelectSingleNode("DTM/device[@id='" + subDevice.DeviceId + "']");
                                            if (deviceData != null)
                                            {
                                                // The |= keeps the error set once any controller has
                                                // differed. arguments[3] is rewritten after each
                                                // device, so it always holds the combined result so
                                                // far.
                                                bValidationError |= CompareDeviceData(subDevice, deviceData.OuterXml, sTypeComparison);
                                                arguments[3] = bValidationError ? 1 : 0;
                                            }
                                        }
                                    }
                                    // Project compare makes the CompareValue column visible. It
                                    // then sets that column's header to the text passed in
                                    // arguments[2], given as a column name and header pair.
                                    if (sTypeComparison.Equals(PROJECT_COMPARE))
                                    {
                                        systemDevice.guiManager.SetFunctionalProperty(_SHOW_COLUMN, _COLUMN_NAME);

                                        IGUIManagerPort guiManager = systemDevice.guiManager;
                                        string sHeaderColumn = _SET_COLUMN_HEADER;
                                        object[] headerColumnArgs = new object[2];
                                        headerColumnArgs[0] = _COLUMN_NAME;
                                        headerColumnArgs[1] = arguments[2];
                                        guiManager.SetFunctionalProperty(sHeaderColumn, headerColumnArgs);
                                    }
                                    else if(sTypeComparison.Equals(DOWNLOAD_COMPARE))
                                    {
                                        // In download mode the result dialog opens only when at
                                        // least one parameter differed.
                                        if (bValidationError == true)
                                        {
                                            systemDevice.functionManager.DisplayComplexDialogBox(DOWNLOAD_COMPARE_RESULT, new object[0]);
                                        }
                                    }
                                }
                                else
                                {
                                    // Status 2 marks a topology mismatch. Setting bValidationError
                                    // makes the returned value false.
                                    arguments[3] = 2;
                                    bValidationError = true;

                                    // The information message shows localized resource strings and
                                    // is displayed through the brick found under
                                    // SYSTEMDEVICE_PATH.
                                    SystemDeviceBrick subDevice = systemDevice.Kernel.ElementsProvider.GetElement<SystemDeviceBrick>(SYSTEMDEVICE_PATH);
                                    RENLAVO.FM.MsgConf messagedialog = new RENLAVO.FM.MsgConf(RENLAVO.FM.MsgIco.Information, RENLAVO.FM.MsgStyle.OkCancel, RENLAVO.FM.MsgBt.None, TeSysUResources.Properties.Resources.ResourceManager.GetString("CETB_COMPARE", System.Threading.Thread.CurrentThread.CurrentUICulture));
                                    List<string> listmessage = new List<string>();
                                    listmessage.Add(TeSysUResources.Properties.Resources.ResourceManager.GetString("REPORT_COMPARETOPONOK", System.Threading.Thread.CurrentThread.CurrentUICulture));
                                    subDevice.FunctionManager.DisplayMessageDialogBox(messagedialog, listmessage);
                                }
                            }
                        }
                    }
                }
            }
            // The single returned value is the inverse of the error flag. It is true when
            // everything matched, and also when no comparison ran at all.
            o = new object[] { !bValidationError };

            return o;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="device"></param>
        /// <param name="compareData"></param>
        /// <param name="compareMode"></param>
        /// <returns></returns>
        private bool CompareDeviceData(IDeviceBrick device, string compareData, String compareMode)
        {
            // Sends the work to the path for the given mode. For any mode other than
            // PROJECT_COMPARE or DOWNLOAD_COMPARE it returns false without touching any attribute.
            bool validationError = false;

            if (PROJECT_COMPARE.Equals(compareMode))
            {
                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                // compareData is the OuterXml of one device element, so that element is the
                // document root. The absolute path /device/configuration then selects its first
                // configuration child.
                doc.LoadXml(compareData);

                XmlNode deviceDoc = doc.SelectSingleNode("//device[@id='" + device.DeviceId + "']");

                if (deviceDoc != null)
                {
                    XmlNode configurationNode = doc.SelectSingleNode(CONFIGURATION_NODE_PATH);
                    string configurationIdValue = configurationNode.Attributes["id"].Value;
                    // The configuration named by the XML id is looked up in the first model of
                    // this device's parameters manager. If that model has no such configuration,
                    // nothing is compared.
                    IConfiguration leftConfiguration = device.ParametersManager.GetModels()[0].GetConfiguration(configurationIdValue);

                    if (leftConfiguration != null)
                    {
                        IDeviceBrick secondDTMControllerDevice = null;
                        // Finds the first CONTROLUNIT sub-device of the second instance. If there
                        // is none, the parameter loop below changes nothing and the result stays
                        // false.
                        foreach (IDeviceBrick subDevice in
                            GetCurrentInstanceData.secondDTMSystemDevice.SubDevices.Values)
                        {
                            if (subDevice.SlotId == CONTROLLER_REFERENCE)
                            {
                                secondDTMControllerDevice = subDevice;
                                break;
                            }
                        }

                        // Each child of the configuration element is expected to carry an id
                        // attribute naming a parameter of the selected configuration.
                        foreach (XmlNode parameterNode in configurationNode.ChildNodes)
                        {
                            string moveParameterIdValue = parameterNode.Attributes["id"].Value;
                            IParameter destinationParameter = leftConfiguration.GetParameter(moveParameterIdValue);
                            if (secondDTMControllerDevice != null)
                            {
                                // An id that is missing from conf1 of the other controller's
                                // DeviceParameters model, or has no Value, gives null here.
                                IAttribute firstTopologyAttribute
                                = secondDTMControllerDevice.ParametersManager.GetModel(MODEL_DEVICE_PARAMETERS)
                                .GetConfiguration(CONFIGURATION_CONF1)
                                .GetParameter(moveParameterIdValue)
                                ?.GetAttribute(ATTRIBUTE_VALUE);
                                // The Hidden property is read from the second instance's Value
                                // attribute in the same parameter of conf1 of its DeviceParameters
                                // model.
                                IAttribute hiddenProperty
                           = secondDTMControllerDevice.ParametersManager.GetModel(MODEL_DEVICE_PARAMETERS)
                                .GetConfiguration(CONFIGURATION_CONF1)
                                .GetParameter(moveParameterIdValue)
                        ?.GetAttribute(ATTRIBUTE_VALUE)?.GetProperty(PROPERTY_HIDDEN);
                                // A parameter is handled only when the second instance has both
                                // its Value attribute and its Hidden property, and this device's
                                // configuration holds the parameter.
                                if (hiddenProperty != null && firstTopologyAttribute != null && destinationParameter != null)
                                {
                                    IAttribute originalValueAttribute
                               = destinationParameter.GetAttribute(ATTRIBUTE_VALUE);
                                    IAttribute comparedValueAttribute = destinationParameter.GetAttribute(ATTRIBUTE_COMPAREVALUE);
                                    string comparedValue = null;
                                    if ((comparedValueAttribute != null) && (originalValueAttribute != null))
                                    {
                                        // Only parameters whose Hidden property reads "False" are
                                        // compared. For any other value comparedValue stays null,
                                        // and CompareValue is then set to null.
                                        if (hiddenProperty.AsString() == RESULT_FALSE)
                                        {
                                            // The second instance's value is formatted by the
                                            // second instance's parameter service, while the local
                                            // value below uses this device's service. When a
                                            // service call fails, the result is the empty string
                                            // that was passed in.
                                            comparedValue = GetDisplayModeValueFromRawValue(string.Empty, firstTopologyAttribute);
                                            IAttribute attribIsDifferentFromValue = destinationParameter.GetAttribute(ATTRIBUTE_IS_DIFFERENT_FROM_VALUE);
                                            if (attribIsDifferentFromValue != null)
                                            {
                                                string originalValue = GetDisplayModeValueFromRawValueForFirstDTM(string.Empty, originalValueAttribute);
                                                // "0.00" is folded to "0" on both sides. For
                                                // example, a local "0.00" and a compared "0" both
                                                // become "0", count as equal, and set
                                                // IsDifferentFromValue to false.
                                                if (originalValue.CompareTo("0.00") == 0)
                                                {
                                                    originalValue = "0";
                                                }
                                                if (comparedValue.CompareTo("0.00") == 0)
                                                {
                                                    comparedValue = "0";
                                                }
                                                // Any other textual difference counts. For example,
                                                // "1.5" against "1.50" marks the parameter as
                                                // different and sets the error flag.
                                                if (!originalValue.Equals(comparedValue, StringComparison.InvariantCulture))
                                                {
                                                    validationError = true;
                                                    attribIsDifferentFromValue.ChangeFrom(this, true);
                                                }
                                                else
                                                {
                                                    attribIsDifferentFromValue.ChangeFrom(this, false);
                                                }
                                            }
                                            // The display value is formatted again from the
                                            // attribute, undoing the zero folding above, before it
                                            // is stored in CompareValue.
                                            comparedValue = GetDisplayModeValueFromRawValue(string.Empty, firstTopologyAttribute);
                                        }
                                        // CompareValue is written for every parameter that reaches
                                        // this point, including hidden ones, which receive null.
                                        comparedValueAttribute.ChangeFrom(this, comparedValue);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            else if (DOWNLOAD_COMPARE.Equals(compareMode))
            {
                // Download compare is handled by the two-argument overload.
                validationError = CompareDeviceData(device, compareData);
            }
            return validationError;
        }

        /// <summary>
        /// Download compare checks raw values. Each XML parameter's Value attribute is compared
        /// with the local Value attribute's string, but only for parameters in the
        /// ModbusSL_DownloadDevice group of the first model. The Edit Mode parameter and hidden
        /// parameters are skipped.
        /// </summary>
        private bool CompareDeviceData(IDeviceBrick device, string compareData)
        {          
                 bool validationError = false;

                 XmlDocument doc = new XmlDocument();
                 doc.XmlResolver = null;
                 doc.LoadXml(compareData);

                 XmlNode deviceDoc = doc.SelectSingleNode("//device[@id='" + device.DeviceId + "']");

                 if (deviceDoc != null)
                 {
                     XmlNode configurationNode = doc.SelectSingleNode(CONFIGURATION_NODE_PATH);
                     string configurationIdValue = configurationNode.Attributes["id"].Value;
                     IConfiguration leftConfiguration = device.ParametersManager.GetModels()[0].GetConfiguration(configurationIdValue);

                     if (leftConfiguration != null)
                     {
                         IDeviceBrick secondDTMControllerDevice = null;
                         foreach (IDeviceBrick subDevice in
                             GetCurrentInstanceData.secondDTMSystemDevice.SubDevices.Values)
                         {
                             if (subDevice.SlotId == CONTROLLER_REFERENCE)
                             {
                                 secondDTMControllerDevice = subDevice;
                                 break;
                             }
                         }
                         // If the first model has no ModbusSL_DownloadDevice group, no parameter
                         // is compared and the method returns false.
                         IGroup downloadGroup = device.ParametersManager.GetModels()[0].GetGroup(GROUP_DOWNLOAD);
                         if (downloadGroup != null)
                         {
                         IList<IParameter> destinationGroupParameters = downloadGroup.GetParameters();

                         foreach (XmlNode parameterNode in configurationNode.ChildNodes)
                         {
                             string moveParameterIdValue = parameterNode.Attributes["id"].Value;
                             // The Edit Mode parameter is never compared in download mode.
                             if (!moveParameterIdValue.Equals(CONFIGURATION_MODE_PARAMETERID))
                             {
                                 IParameter destinationParameter = leftConfiguration.GetParameter(moveParameterIdValue);
                                 // An id that is missing from the selected configuration gives no
                                 // hidden property, so that parameter is skipped.
                                 IAttribute hiddenProperty
                              = destinationParameter == null ? null : destinationParameter.GetAttribute(ATTRIBUTE_VALUE).GetProperty(PROPERTY_HIDDEN);
                                 // The local Value attribute must carry a Hidden property, and
                                 // that property must not be true.
                                 if (hiddenProperty != null && hiddenProperty.AsBoolean() != true)
                                 {
                                     if (secondDTMControllerDevice != null)
                                     {
                                         IAttribute firstTopologyAttribute
                                     = secondDTMControllerDevice.ParametersManager.GetModel(MODEL_DEVICE_PARAMETERS)
                                     .GetConfiguration(CONFIGURATION_CONF1)
                                     .GetParameter(moveParameterIdValue)
                                     ?.GetAttribute(ATTRIBUTE_VALUE);
                                              // Parameters outside the download group are skipped
                                              // even when they appear in the XML.
                                              if (destinationParameter != null && destinationGroupParameters.Contains(destinationParameter))
                                             {
                                                 IAttribute originalValueAttribute
                                              = destinationParameter.GetAttribute(ATTRIBUTE_VALUE);
                                                 IAttribute comparedValueAttribute = destinationParameter.GetAttribute(ATTRIBUTE_COMPAREVALUE);
                                                 if (comparedValueAttribute != null)
                                                 {
                                                     // originalValue is the raw Value attribute taken
                                                     // from the XML parameter element, not from the local
                                                     // attribute.
                                                     string originalValue = parameterNode.Attributes[ATTRIBUTE_VALUE].Value;
                                                     IAttribute attribIsDifferentFromValue = destinationParameter.GetAttribute(ATTRIBUTE_IS_DIFFERENT_FROM_VALUE);
                                                     if (attribIsDifferentFromValue != null)
                                                     {
                                                         string compVal = originalValueAttribute.AsString();
                                                         if (compVal.CompareTo("0.00") == 0)
                                                         {
                                                             compVal = "0";
                                                         }
                                                         // The local Value attribute's string must equal the
                                                         // XML value exactly under invariant culture. Any
                                                         // difference marks the parameter and sets the error
                                                         // flag.
                                                         if (!originalValueAttribute.AsString().Equals(originalValue, StringComparison.InvariantCulture))
                                                         {
                                                             validationError = true;
                                                             attribIsDifferentFromValue.ChangeFrom(this, true);
                                                         }
                                                         else
                                                         {
                                                             attribIsDifferentFromValue.ChangeFrom(this, false);
                                                         }
                                                     }
                                                     // CompareValue receives the XML raw value converted
                                                     // to display form by the second instance's service.
                                                     // If the service throws or returns nothing, the raw
                                                     // value itself is stored.
                                                     string compValue = GetDisplayModeValueFromRawValue(originalValue, firstTopologyAttribute);
                                                     comparedValueAttribute.ChangeFrom(this, compValue);
                                                 }
                                             }
                                     }
                                 }
                             }
                         }
                         }
                     }
                 }
             return validationError;            
        }

        /// <summary>
        /// Runs the ParametersManagerServices GetDisplayModeValueFromRawValue service through the
        /// second instance's kernel. It passes the attribute and the raw string. Any exception is
        /// swallowed, and the input string is returned unless the service gives back at least one
        /// element.
        /// </summary>
        private static string GetDisplayModeValueFromRawValue(string comparedValue, IAttribute editAttribute)
        {
            string value = comparedValue;
            object[] valueVector = null;
            try
            {
                valueVector = GetCurrentInstanceData.secondDTMSystemDevice.Kernel.ServicesManager.ExecuteInternalService(
                    SERVICE_PARAMETERMANAGER, PMServicesType.GetDisplayModeValueFromRawValue, editAttribute, comparedValue);
            }
            catch
            {
                valueVector = null;
            }

            if (valueVector != null && valueVector.Length > 0)
            {
                value = (string)valueVector[0];
            }
            return value;
        }

        /// <summary>
        /// Works like GetDisplayModeValueFromRawValue, but runs the service through this device's
        /// own kernel. It formats the local side of a project compare.
        /// </summary>
        private string GetDisplayModeValueFromRawValueForFirstDTM(string comparedValue, IAttribute editAttribute)
        {
            string value = comparedValue;
            object[] valueVector = null;
            try
            {
                valueVector = systemDevice.Kernel.ServicesManager.ExecuteInternalService(
                    SERVICE_PARAMETERMANAGER, PMServicesType.GetDisplayModeValueFromRawValue, editAttribute, comparedValue);
            }
            catch
            {
                valueVector = null;
            }

            if (valueVector != null && valueVector.Length > 0)
            {
                value = (string)valueVector[0];
            }
            return value;
        }
        #region Internal Data
        /// <summary>
        /// Set once in the constructor and shared by every method of the service.
        /// </summary>
        private readonly SystemDeviceBrick systemDevice = null;
        #endregion
    }
}
