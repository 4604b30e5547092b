/*
 * Compares the parameter values of the current device with those of a second DTM and marks each
 * difference on the current parameters. DoExecute first reads this topology's temporary controller
 * and expansion identification and checks it against the GetCurrentInstanceData values. Only when
 * all four match, and the compare file's DTM id equals the kernel domain id, is each controller
 * device compared. CompareDeviceData then branches on the mode: project compare matches display
 * values on both sides, while download compare checks the download group against the raw values in
 * the file. Both modes write the IsDifferentFromValue and CompareValue attributes, and the outcome
 * goes back both as the returned flag and as a code in the fourth argument.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Xml;
using RENLAVO.FM;
using RENLAVO.SysDev.Architecture;
using ParametersManager.Services;
using ParametersManager.Valorizations.Attributes;
using KernelInterfaces.Architecture;
using TeSysTUtilities;

namespace TeSysTSystemServices.Compare
{
    /// <summary>
    /// Service to compare the current instance data
    /// </summary>
  internal sealed class CompareCurrentInstanceData : ArchitectureLayer.Services.SynchronousService
    {
        #region Constants

      /// <summary>
      /// Identifier passed to the base service constructor.
      /// </summary>
      private const string COMPARE_INSTACE_DATA_SERVICE_ID = "CompareCurrentInstanceData";

      /// <summary>
      /// ShowColumn constant.<br/>
      ///  "ShowColumn".
      /// </summary>
      private const string _SHOW_COLUMN = "ShowColumn";

      /// <summary>
      /// ColumnName constant.<br/>
      /// "CompareValue".
      /// </summary>
      private const string _COLUMN_NAME = "CompareValue";

        /// <summary>
        /// Project compare mode
        /// </summary>
      private const string PROJECT_COMPARE = "PROJECT_COMPARE";

        /// <summary>
        /// Download Compare mode
        /// </summary>
      private const string DOWNLOAD_COMPARE = "DOWNLOAD_COMPARE";

      /// <summary>
      /// SetColumnHeader.<br/>
      ///  "SetColumnHeader".
      /// </summary>
      private const string _SET_COLUMN_HEADER = "SetColumnHeader";

      /// <summary>
      /// The controller reference
      /// </summary>
      private const string CONTROLLER_REFERENCE = "CONTROLLER";

      /// <summary>
      /// The node DTM
      /// </summary>
      private const string NODE_DTM = "DTM";

      /// <summary>
      /// DownloadCompareResult
      /// </summary>
      private const string DOWNLOAD_COMPARE_RESULT = "DownloadCompareResult";

      /// <summary>
      /// DeviceParameters
      /// </summary>
      private const string MODEL_DEVICE_PARAMETERS = "DeviceParameters";

      /// <summary>
      /// Attribut value.<br/>
      /// "Value".
      /// </summary>
      private const string ATTRIBUTE_VALUE = "Value";

      /// <summary>
      /// Attribut value.<br/>
      /// "CompareValue".
      /// </summary>
      private const string ATTRIBUTE_COMPAREVALUE = "CompareValue";

      /// <summary>
      /// ATTRIBUTE_IS_DIFFERENT_FROM_VALUE constant.
      /// </summary>
      private const string ATTRIBUTE_IS_DIFFERENT_FROM_VALUE = "IsDifferentFromValue";

      /// <summary>
      /// Attribut value.<br/>
      /// "conf1".
      /// </summary>
      private const string CONFIGURATION_CONF1 = "conf1";

      /// <summary>
      /// PROPERTY_HIDDEN constant.<br/>
      /// "Hidden"
      /// </summary>
      private const string PROPERTY_HIDDEN = "Hidden";

      /// <summary>
      /// GROUP_DOWNLOAD constant.<br/>
      /// "ModbusSL_DownloadDevice"
      /// </summary>
      private const string GROUP_DOWNLOAD = "ModbusSL_DownloadDevice";

      /// <summary>
      /// RESULT_FALSE constant.<br/>
      /// "False"
      /// </summary>
      private const string RESULT_FALSE = "False";

        /// <summary>
        /// SERVICE_PARAMETERMANAGER constant.<br/>
        /// "ParametersManagerServices".
        /// </summary>
      private const string SERVICE_PARAMETERMANAGER = "ParametersManagerServices";     

        /// <summary>
        /// Constant to access configuration node from configuration file by xpath.<br/>
        /// Xpath = "/device/configuration".
        /// </summary>
      private const string CONFIGURATION_NODE_PATH = "/device/configuration";

        /// <summary>
        /// Constant to manage Mode Configuration ParameterId on configuration element.<br/>
        /// ParameterId = "00601"
        /// </summary>
      private const string CONFIGURATION_MODE_PARAMETERID = "00601";


		/// <summary>
		/// The four fields below are refilled at the start of every DoExecute from the temporary
		/// topology identification attributes. They are then compared one by one with the matching
		/// GetCurrentInstanceData values, and each holds null when its attribute is absent.
		/// </summary>
		private string CurrentDTMControllerReferenceName;
		private string CurrentDTMControllerVersionValue;
		private string CurrentDTMExpansionReferenceName;
		private string CurrentDTMExpansionVersionValue;

        /// <summary>
        /// Path of the temporary controller identification.<br/>
        /// "MDL#Topology|CFG#CONTROLLER_Temp|PRM#CONTROLLER_Identification|".
        /// </summary>
        private const string PATH_Temp_CONTROLLER_IDENTIFICATION = "MDL#Topology|CFG#CONTROLLER_Temp|PRM#CONTROLLER_Identification|";

        /// <summary>
        /// Attribut ATB_CONTROLLER_REFERENCE.<br/>
        /// "ATB#CONTROLLER_CommercialReference".
        /// </summary>
        private const string ATTRIBUTE_CONTROLLER_REFERENCE = "ATB#CONTROLLER_CommercialReference";

        /// <summary>
        /// Attribut ATB_CONTROLLER_VERSION.<br/>
        /// "ATB#CONTROLLER_FirmwareVersion".
        /// </summary>
        private const string ATTRIBUTE_CONTROLLER_VERSION = "ATB#CONTROLLER_FirmwareVersion";


        /// <summary>
        /// Path of the temporary expansion identification.<br/>
        /// "MDL#Topology|CFG#EXPANSION_Temp|PRM#EXPANSION_Identification|".
        /// </summary>
        private const string PATH_Temp_EXPANSION_IDENTIFICATION = "MDL#Topology|CFG#EXPANSION_Temp|PRM#EXPANSION_Identification|";

        /// <summary>
        /// Attribut ATB_EXPANSION_REFERENCE.<br/>
        /// "ATB#EXPANSION_CommercialReference".
        /// </summary>
        private const string ATTRIBUTE_EXPANSION_REFERENCE = "ATB#EXPANSION_CommercialReference";

        /// <summary>
        /// Attribut ATB_EXPANSION_VERSION.<br/>
        /// "ATB#EXPANSION_FirmwareVersion".
        /// </summary>
        private const string ATTRIBUTE_EXPANSION_VERSION = "ATB#EXPANSION_FirmwareVersion";

        /// <summary>
        /// SYSTEMDEVICE_PATH constant.<br/>
        /// "TeSysT#SystemDeviceModule#SystemDeviceModule.DD.SystemDevice".
        /// </summary>
        private const string SYSTEMDEVICE_PATH = "TeSysT#SystemDeviceModule#SystemDeviceModule.DD.SystemDevice";
        #endregion Constants

        #region Attributes

        /// <summary>
        /// The SystemDevice brick instance.
        /// </summary>
        private readonly SystemDeviceBrick systemDevice;

        #endregion Attributes

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="CompareCurrentInstanceData"/> class.
        /// </summary>
        /// <param name="serviceOwner">The service owner.</param>
        public CompareCurrentInstanceData(
            ArchitectureLayer.Services.IServiceOwner serviceOwner)
            : base(COMPARE_INSTACE_DATA_SERVICE_ID, serviceOwner)
        {
            // The `as` cast leaves the field null when the owner is not a SystemDeviceBrick, and
            // every later call goes through this field.
            this.systemDevice = (serviceOwner as SystemDeviceBrick);
        } // CompareCurrentInstanceData
      #endregion Constructors

        #region Service Methods

        /// <summary>
        /// Reads the attribute at the given full path through the system device's parameters
        /// manager and returns its string form, or null when no attribute exists there. For
        /// example, the temporary controller path plus "ATB#CONTROLLER_CommercialReference" yields
        /// the controller reference.
        /// </summary>
        private string UpdateTopologyInfo(string topologyDevicePath)
        {
          string sEditingValue = null;
          ParametersManager.Valorizations.Attributes.IAttribute attribut = systemDevice.ParametersManager.GetAttribute(topologyDevicePath);
          if (attribut != null)
          {
            sEditingValue = attribut.AsString();
          }
          return sEditingValue;
        }
        /// <summary>
        /// Executes the service.
        /// </summary>
        /// <param name="arguments">Arguments list.</param>
        /// <returns>
        /// List of execution result values.
        /// </returns>
        protected override object[] DoExecute(
            params object[] arguments)
        {
            // Stays false unless a compared parameter differs or the topology check fails, so the
            // service returns true when nothing was compared at all.
            bool bIsDifferentDevice = false;

			// The path and attribute constants are simply concatenated, because each path constant
			// already ends with the "|" separator.
			CurrentDTMControllerReferenceName = UpdateTopologyInfo(PATH_Temp_CONTROLLER_IDENTIFICATION + ATTRIBUTE_CONTROLLER_REFERENCE);
			CurrentDTMControllerVersionValue = UpdateTopologyInfo(PATH_Temp_CONTROLLER_IDENTIFICATION + ATTRIBUTE_CONTROLLER_VERSION);
			CurrentDTMExpansionReferenceName = UpdateTopologyInfo(PATH_Temp_EXPANSION_IDENTIFICATION + ATTRIBUTE_EXPANSION_REFERENCE);
			CurrentDTMExpansionVersionValue = UpdateTopologyInfo(PATH_Temp_EXPANSION_IDENTIFICATION + ATTRIBUTE_EXPANSION_VERSION);

            // A fresh document is built per call, so nothing from an earlier comparison is carried
            // over.
            XmlDocument xmlDocument = new XmlDocument();
            // With no resolver, LoadXml does not fetch external DTDs or entities referenced by the
            // compare file.
            xmlDocument.XmlResolver = null;
            // Expected arguments: [0] the compare XML text, [1] the compare mode, and [2] the
            // column header text. A fourth slot at [3] is also written as the result code, so the
            // caller's array must hold at least four elements.
            if (arguments != null && arguments.Length > 1 && arguments[0] is String && arguments[1] is String && arguments[2] is String)
            {
                //load topology compare file
                xmlDocument.LoadXml(arguments[0] as string);
                // Only PROJECT_COMPARE and DOWNLOAD_COMPARE have any effect; another mode string
                // still runs the loop, but CompareDeviceData returns false for it.
                string compareMode = arguments[1] as string;                
                // The file's root element must be named DTM and carry an id attribute.
                if (xmlDocument.SelectSingleNode(NODE_DTM).Attributes["id"].Value != null)
                {    

                    // The id of the compared DTM must equal this kernel's domain id, so a file
                    // produced for another domain is ignored and the method returns true.
                    string uiidSecondDTM = xmlDocument.SelectSingleNode(NODE_DTM).Attributes["id"].Value;
                    // The domain check dereferences systemDevice before its null check, so the
                    // later null test does not guard that call.
                    if (systemDevice.Kernel.DomainId.Equals(uiidSecondDTM) && systemDevice != null && systemDevice.SubDevices != null)
                    {
						// First check if DTM topology is strictly  identical of Current
						// if so,  Start compare configuration Else Alert message topology isDifferent
						if ((CurrentDTMControllerReferenceName == GetCurrentInstanceData.ControllerReferenceName) &&
							(CurrentDTMControllerVersionValue == GetCurrentInstanceData.ControllerVersionValue) &&
						    (CurrentDTMExpansionReferenceName == GetCurrentInstanceData.ExpansionReferenceName) &&
						    (CurrentDTMExpansionVersionValue == GetCurrentInstanceData.ExpansionVersionValue))
						{
                            // Only sub-devices in the "CONTROLLER" slot are compared, and each is
                            // matched to the file's device element with the same id. For example,
                            // DeviceId X gives the XPath "DTM/device[@id='X']".
                            foreach (IDeviceBrick controllerDevice in systemDevice.SubDevices.Values)
                            {
                                if (controllerDevice.SlotId == CONTROLLER_REFERENCE)
                                {
                                    XmlNode deviceNode = xmlDocument.SelectSingleNode("DTM/device[@id='" + controllerDevice.DeviceId + "']");
                                    if (deviceNode != null)
                                    {
                                        // Only the device element's outer XML is passed on, so
                                        // inside CompareDeviceData that element is the document
                                        // root and "/device/configuration" resolves against it.
                                        // The |= keeps a difference found on an earlier
                                        // controller.
                                        bIsDifferentDevice |= CompareDeviceData(controllerDevice, deviceNode.OuterXml,
                                            compareMode);
                                        // Reports the running flag to the caller: 1 when any
                                        // difference has been found so far, 0 otherwise.
                                        arguments[3] = bIsDifferentDevice ? 1 : 0;
                                    }
                                }
                            } 

                            // Project compare                  
                            if (PROJECT_COMPARE.Equals(compareMode))
                            {
                                // In project mode the CompareValue column is made visible, and its
                                // header is set from the third argument.
                                systemDevice.guiManager.SetFunctionalProperty(_SHOW_COLUMN, _COLUMN_NAME);
                                systemDevice.guiManager.SetFunctionalProperty(_SET_COLUMN_HEADER, new object[] { _COLUMN_NAME, arguments[2] });
                            }
                                // Download compare
                            else if (DOWNLOAD_COMPARE.Equals(compareMode))
                            {
                                // In download mode the result dialog appears only when at least
                                // one parameter differs.
                                if (bIsDifferentDevice)
                                {
                                    systemDevice.functionManager.DisplayComplexDialogBox(DOWNLOAD_COMPARE_RESULT);
                                }
                            }                      
                    }
                        else	// Alert message
                    {
                       //7)	Message d’alerte : « La topology différe en terme de reference ou de version »(Reference : MR-DTM-Comparaison-004)
							
							bIsDifferentDevice = true;
							// Code 2 tells the caller the topology itself differs. Setting
							// bIsDifferentDevice also makes the service return false, and no
							// parameter is compared.
							arguments[3] = 2;
							// The message is shown through the SystemDeviceBrick found at the
							// fixed element path, not through this service's owner.
							RENLAVO.SysDev.Architecture.SystemDeviceBrick systemdevice = systemDevice.Kernel.ElementsProvider.GetElement<RENLAVO.SysDev.Architecture.SystemDeviceBrick>(SYSTEMDEVICE_PATH);


							MsgConf DialogConfig;
							// A warning box with a single OK button; its title text and its
							// message text are both looked up in the current UI culture.
							DialogConfig = new MsgConf(MsgIco.Warning, MsgStyle.Ok, MsgBt.Ok, TeSysTResources.Properties.Resources.ResourceManager.GetString("CETB_COMPARE", Thread.CurrentThread.CurrentUICulture));
							List<string> valuesAndUnits = new List<string>();
							valuesAndUnits.Add(TeSysTResources.Properties.Resources.ResourceManager.GetString("REPORT_COMPARETOPONOK", Thread.CurrentThread.CurrentUICulture));
							systemdevice.FunctionManager.DisplayMessageDialogBox(DialogConfig, valuesAndUnits);
                        }
                  }
                }
            } // if


            // Inverted, so true means no difference was found or no comparison took place, and
            // false means a parameter or the topology differs.
            return new object[] { !bIsDifferentDevice};
        }

        /// <summary>
        /// Compare the product and file configuration
        /// </summary>
        /// <param name="device">Device description</param>
        /// <param name="compareData">The configuration data to compare</param>
        /// <param name="compareMode">The compare mode</param>
        /// <returns>The result true if difference else false</returns>
        private bool CompareDeviceData(
            IDeviceBrick device,
            string compareData,
            string compareMode)
        {    
            // Returned unchanged, so it stays false for an unknown mode, a missing device element
            // or an unknown configuration.
            bool bIsDifferent = false;
            // Project compare
            if (PROJECT_COMPARE.Equals(compareMode))
            {
                // Loade the compareData string in the XMLDocument
                XmlDocument document = new XmlDocument();
                // External DTDs and entities are not resolved when the fragment is loaded.
                document.XmlResolver = null;
                document.LoadXml(compareData);
                // The fragment must contain a device element whose id equals this device's id;
                // otherwise nothing is compared.
                if (document.SelectSingleNode("//device[@id='" + device.DeviceId + "']") != null)
                {
                    // Select the current device configuration XML Node
                    XmlNode deviceConfiguration = document.SelectSingleNode(CONFIGURATION_NODE_PATH);
                    // The configuration id comes from the file and is looked up only in the first
                    // model of the device's parameters manager.
                    string idConfiguration = deviceConfiguration.Attributes["id"].Value;
                    ParametersManager.Valorizations.Configurations.IConfiguration configuration = device.ParametersManager.GetModels()[0].GetConfiguration(idConfiguration);
                    if (configuration != null)
                    {
                        // Get the secondDTMSystemDevice ControllerDevice 
                        IDeviceBrick controllerDevice = null;
                        // The first sub-device of the second DTM system device is taken whatever
                        // its slot, unlike the download overload, which requires the CONTROLLER
                        // slot.
                        foreach (IDeviceBrick subDevice in GetCurrentInstanceData.secondDTMSystemDevice.SubDevices.Values)
                        {
                            controllerDevice = subDevice;
                            break;
                        }
                        
                        // Each child of the configuration element must carry an id attribute
                        // naming a parameter. A parameter unknown to the current configuration
                        // yields null and is skipped by the check below.
                        foreach (XmlNode parameterNode in deviceConfiguration.ChildNodes)
                        {
                            string idParameter = parameterNode.Attributes["id"].Value;
                            ParametersManager.Valorizations.Parameters.IParameter parameter = configuration.GetParameter(idParameter);


                            if (controllerDevice != null)
                            {
                                // Check if the second product(controllerDevice) have attribut Hidden equal to false.
                                // test pass if attribut exist and if the attribut is !="false"     
                                ParametersManager.Valorizations.Parameters.IParameter secondDTMParameter = controllerDevice.ParametersManager.GetModel(MODEL_DEVICE_PARAMETERS).GetConfiguration(CONFIGURATION_CONF1).GetParameter(idParameter);
                                // The second DTM's value always comes from its DeviceParameters
                                // model, configuration conf1, whatever configuration id the file
                                // names.
                                ParametersManager.Valorizations.Attributes.IExtendedAttribute secondDTMProductValue = secondDTMParameter != null ? secondDTMParameter.GetAttribute(ATTRIBUTE_VALUE) : null;
                                ParametersManager.Valorizations.Attributes.IAttribute secondDTMProductHidden = secondDTMProductValue != null ? secondDTMProductValue.GetProperty(PROPERTY_HIDDEN) : null;

                                // All three must exist; otherwise the current parameter's compare
                                // attributes are left untouched.
                                if ((secondDTMProductHidden != null) && (secondDTMProductValue != null) && (parameter != null))
                                {
                                    ParametersManager.Valorizations.Attributes.IAttribute theme1CurrentValue = parameter.GetAttribute(ATTRIBUTE_VALUE);
                                    ParametersManager.Valorizations.Attributes.IAttribute theme1CompareValue = parameter.GetAttribute(ATTRIBUTE_COMPAREVALUE);

                                    // Stays null unless the second DTM's parameter is visible, so
                                    // a hidden parameter gets its CompareValue cleared further
                                    // down.
                                    string editAttributeCompareValue = null;

                                    if (theme1CompareValue != null && theme1CurrentValue != null)
                                    {
                                        // This is an exact, case-sensitive match on the string
                                        // "False"; any other Hidden text counts as hidden.
                                        if (secondDTMProductHidden.AsString() == RESULT_FALSE)
                                        {
                                            // Passing an empty compared value means that, when the
                                            // conversion service throws or returns nothing, the
                                            // second DTM's display value becomes the empty string.
                                            string secondDTMDisplayValue = GetDisplayModeValueFromRawValue(string.Empty, secondDTMProductValue);
                                            // check if current parameter.AttributValue is different of secondDTMProductValue and set theme1CompareAttribut  else set themecompareValue null
                                            // and theme1CompareValue.SetValue to String.empty;                                           
                                            ParametersManager.Valorizations.Attributes.IAttribute theme1Attribute = parameter.GetAttribute(ATTRIBUTE_IS_DIFFERENT_FROM_VALUE);

                                            if (theme1Attribute != null)
                                            {
												// The current value is converted through this system
												// device's kernel, while the second DTM's value goes
												// through the second DTM's kernel.
												string theme1DisplayValue = GetDisplayModeValueFromRawValueForFirstDTM(string.Empty, theme1CurrentValue);
                                                // Both sides map "0.00" to "0" so that the two zero
                                                // spellings match. For example, "0.00" against "0"
                                                // compares as "0" = "0", which means no difference.
                                                if (theme1DisplayValue.CompareTo("0.00") == 0)
                                                {
                                                    theme1DisplayValue = "0";
                                                }
                                                if (secondDTMDisplayValue.CompareTo("0.00") == 0)
                                                {
                                                    secondDTMDisplayValue = "0";
                                                }


                                                // Uses the invariant culture's comparison, which is
                                                // case-sensitive, so "ON" and "on" count as
                                                // different.
                                                if (!theme1DisplayValue.Equals(secondDTMDisplayValue, StringComparison.InvariantCulture))
                                                {
                                                    bIsDifferent = true;
                                                    // The flag is written on every compared parameter,
                                                    // both true and false, so a flag left over from an
                                                    // earlier comparison is reset.
                                                    theme1Attribute.ChangeFrom(this, true);
                                                }
                                                else
                                                {
                                                    theme1Attribute.ChangeFrom(this, false);
                                                }
                                            }
                                            // The already converted second DTM value is passed
                                            // through the conversion service once more. If the
                                            // service fails, that display value is kept as it is.
                                            editAttributeCompareValue = GetDisplayModeValueFromRawValue(secondDTMDisplayValue, secondDTMProductValue);
                                        }

                                        // Writes the text shown in the CompareValue column, or
                                        // null when the second DTM hides the parameter.
                                        theme1CompareValue.ChangeFrom(this, editAttributeCompareValue);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            
                // Download compare mode
                else if (DOWNLOAD_COMPARE.Equals(compareMode))
                {
                    // Any mode other than the two known ones falls through and leaves the result
                    // false.
                    bIsDifferent = CompareDeviceData(device, compareData);
                }

            // Return the result
            return bIsDifferent;
        }

        /// <summary>
        /// Compare the product (current configuration) and file configuration
        /// </summary>
        /// <param name="device">Device description</param>
        /// <param name="compareData">The configuration data to compare</param>
        /// <returns>The result true if difference else false</returns>
        private bool CompareDeviceData(
            IDeviceBrick device,
            string compareData)
        {        
            // Becomes true as soon as one download-group parameter's current value differs from
            // the raw value in the file.
            bool bIsDifferent = false;            

           XmlDocument document = new XmlDocument();

            // External DTDs and entities are not resolved when the fragment is loaded.
            document.XmlResolver = null;
         
            document.LoadXml(compareData);

            // Select the xml document configuration as a product configuration.
             if (document.SelectSingleNode("//device[@id='" + device.DeviceId+ "']") != null)
             {
                 // The fragment's root is the device element, so this absolute path finds its
                 // configuration child.
                 XmlNode deviceConfiguration = document.SelectSingleNode(CONFIGURATION_NODE_PATH);
                 string idConfiguration = deviceConfiguration.Attributes["id"].Value;        
                 ParametersManager.Valorizations.Configurations.IConfiguration configuration = device.ParametersManager.GetModels()[0].GetConfiguration(idConfiguration);
                 if (configuration != null)
                 {
                        // Get the secondDTMSystemDevice ControllerDevice 
                        IDeviceBrick controllerDevice = null;
                        // Here the second DTM's device must be in the CONTROLLER slot; if none is,
                        // no parameter is compared.
                        foreach (IDeviceBrick subDevice in GetCurrentInstanceData.secondDTMSystemDevice.SubDevices.Values)
                        {
                            if (subDevice.SlotId == CONTROLLER_REFERENCE)
                            {
                                controllerDevice = subDevice;
                                break;
                            }
                        }                 
                       // Get the Download group parameters 
                        ParametersManager.Valorizations.Groups.IGroup group = device.ParametersManager.GetModels()[0].GetGroup(GROUP_DOWNLOAD);
                        if (group != null)
                        {
                            IList<ParametersManager.Valorizations.Parameters.IParameter> parameters = group.GetParameters();
                            if(configuration != null)
                                 foreach (XmlNode parameterNode in deviceConfiguration.ChildNodes)
                                 {
                                        // Every configuration child must carry an id attribute.
                                        string idParameter = parameterNode.Attributes["id"].Value;
                                     // The configuration mode parameter is never compared.
                                     if (! idParameter.Equals(CONFIGURATION_MODE_PARAMETERID)) 
                                     {
                                        ParametersManager.Valorizations.Parameters.IParameter parameter = configuration.GetParameter(idParameter);
                                        // The current parameter's Value attribute is assumed to
                                        // exist, and its Hidden property decides whether the
                                        // parameter is compared.
                                        ParametersManager.Valorizations.Attributes.IAttribute hidden = parameter != null ? parameter.GetAttribute(ATTRIBUTE_VALUE).GetProperty(PROPERTY_HIDDEN) : null;

                                        // Only visible parameters are compared, and only when the
                                        // second DTM's controller was found.
                                        if (hidden != null && !hidden.AsBoolean() && controllerDevice != null)
                                        {
                                            // getting the second product ValueAttribut
                                            ParametersManager.Valorizations.Parameters.IParameter controllerParameter = controllerDevice.ParametersManager.GetModel(MODEL_DEVICE_PARAMETERS).GetConfiguration(CONFIGURATION_CONF1).GetParameter(idParameter);
                                            ParametersManager.Valorizations.Attributes.IAttribute controllerValue = controllerParameter != null ? controllerParameter.GetAttribute(ATTRIBUTE_VALUE) : null;
                                            if (parameter != null && parameters.Contains(parameter))
                                            {
                                                ParametersManager.Valorizations.Attributes.IAttribute editAttribute = parameter.GetAttribute(ATTRIBUTE_VALUE);
                                                ParametersManager.Valorizations.Attributes.IAttribute compareAttribute = parameter.GetAttribute(ATTRIBUTE_COMPAREVALUE);

                                                if (compareAttribute != null)
                                                {
                                                    // This is the raw value from the file, compared as
                                                    // text without display conversion.
                                                    string deviceValue = parameterNode.Attributes[ATTRIBUTE_VALUE].Value;
                                                    ParametersManager.Valorizations.Attributes.IAttribute differentValueAttribute = parameter.GetAttribute(ATTRIBUTE_IS_DIFFERENT_FROM_VALUE);

                                                    if (differentValueAttribute != null)
                                                    {
                                                         string editAttributeValue = editAttribute.AsString();
                                                        // Only the current value is normalized: a file value
                                                        // of "0.00" still differs from a current value of
                                                        // "0.00", which has been mapped to "0".
                                                        if (editAttributeValue.CompareTo("0.00") == 0)
                                                        {
                                                            editAttributeValue = "0";
                                                        }
                                                        // uploaded Value is different from Value.
                                                        if (!editAttributeValue.Equals(deviceValue, StringComparison.InvariantCulture))
                                                        {
                                                            bIsDifferent = true;
                                                            // Both outcomes are written, so the flag always
                                                            // reflects this comparison.
                                                            differentValueAttribute.ChangeFrom(this, true);
                                                        }
                                                        else
                                                        {
                                                            differentValueAttribute.ChangeFrom(this, false);
                                                        }
                                                    }
                                                     // the uploaded value 
                                                    string editAttributeCompareValue = GetDisplayModeValueFromRawValue(deviceValue, controllerValue);
                                                    // Written even when the values match, so the column
                                                    // always shows the file's value.
                                                    compareAttribute.ChangeFrom(this, editAttributeCompareValue);
                                                }
                                            }
                                        }
                                     }
                                 }
                        }
                 }
             }

             // Return the result
            return bIsDifferent;
        }

        /// <summary>
        /// Gets the display mode value from raw value.
        /// </summary>
        /// <param name="comparedValue">The compared value.</param>
        /// <param name="editAttribute">The edit attribute.</param>
        /// <returns></returns>
        private static string GetDisplayModeValueFromRawValue(
            string comparedValue,
            IAttribute editAttribute)
        {
            // Static because it works only through GetCurrentInstanceData's second DTM system
            // device, not through this instance. The compared value is both the input to convert
            // and the fallback result.
            string editAttributeCompareValue = comparedValue;
            object[] convertResults = null;
            try
            {
                // Asks the parameters manager service to turn the value into its display form for
                // the given attribute. Any exception is swallowed below.
                convertResults = GetCurrentInstanceData.secondDTMSystemDevice.Kernel.ServicesManager.ExecuteInternalService(
                            SERVICE_PARAMETERMANAGER, new object[] { PMServicesType.GetDisplayModeValueFromRawValue, editAttribute,
                            editAttributeCompareValue });
            }
            catch
            {
                // A failed conversion falls back to the unconverted input.
                convertResults = null;
            }

            // Only a non-empty result replaces the input, and its first element must be a string,
            // or the cast throws.
            if (convertResults != null && convertResults.Length != 0)
            {
                editAttributeCompareValue = (string)convertResults[0];
            }

            // For example, an empty input whose conversion throws returns "".
            return editAttributeCompareValue;
        }

		 /// <summary>
        /// Gets the display mode value from raw value.
        /// </summary>
        /// <param name="comparedValue">The compared value.</param>
        /// <param name="editAttribute">The edit attribute.</param>
        /// <returns></returns>
        private string GetDisplayModeValueFromRawValueForFirstDTM(
            string comparedValue,
            IAttribute editAttribute)
        {
            // The same conversion as the static helper, but run through this service's own system
            // device kernel, which converts the current DTM's values.
            string editAttributeCompareValue = comparedValue;
            object[] convertResults = null;
            try
            {
                convertResults = this.systemDevice.Kernel.ServicesManager.ExecuteInternalService(
                            SERVICE_PARAMETERMANAGER, new object[] { PMServicesType.GetDisplayModeValueFromRawValue, editAttribute,
                            editAttributeCompareValue });
            }
            catch
            {
                // A failed conversion falls back to the unconverted input.
                convertResults = null;
            }

            // Only a non-empty result replaces the input, and its first element must be a string.
            if (convertResults != null && convertResults.Length != 0)
            {
                editAttributeCompareValue = (string)convertResults[0];
            }

            // Returns the display text, or the original input when no conversion came back.
            return editAttributeCompareValue;
        }
        #endregion
    } // CompareCurrentInstanceData
} // TeSysTSystemServices.Compare
