using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using ArchitectureLayer.Architecture;
using TeSysTResources.Properties;
using TeSysTUtilities.Properties;
using GUILibraryInterfaces.DialogBox;
using RENLAVO.SysDev.Architecture;
using RENLAVO.FM.Architecture;
using ParametersManager.Valorizations.Attributes;
using System.Threading;

namespace TeSysTUtilities.FirmwareConfigurationCompatibility
{
    /// <summary>
    /// Specifies the difference type between source and target configuration of a compared parameter.
    /// </summary>
    [Serializable()]
    public enum DiffStatus
    {
        /// <summary>
        /// Reset the parameter to the factory value
        /// </summary>
        ResetToDefault = 0,

        /// <summary>
        /// The Parameter is deleted, hence not used anymore
        /// </summary>
        Removed = 1,

        /// <summary>
        /// The Parameter is created
        /// </summary>
        CreatedWithDefault = 2,

        /// <summary>
        /// The Parameter is used as it is.
        /// </summary>
        None = 3
    }

    /// <summary>
    /// Saves the source configuration parameters and compares them with the target configuration
    /// after a firmware version change.
    /// </summary>
    public static class FirmwareConfigurationConversionManager
    {
        /// <summary>
        /// The parameter model and group that both the save and the compare pass read, so the two
        /// lists cover the same set of parameters.
        /// </summary>
        private const string DEVICE_PARAMETER_MODEL = "DeviceParameters";
        private const string CONF = "conf1";
        private const string FACTORY_VALUE = "FactoryValue";
        private const string ALL_PARAMETER_LIST_GROUP = "SCREEN_SETMODIF";
        private const string LONG_LABEL = "LongLabel";
        private const string VALUE = "Value";
        private const string MB_ADDRESS = "mbAddress";
        /// <summary>
        /// Element path used to look up the functions manager that owns the dialog header
        /// attributes and displays the conversion dialog.
        /// </summary>
        private const string TESYST_FM_USRFUNCTIONS_PATH = "TeSysT#FunctionModule#FunctionModule.DD.UserFunctions";
        private const string DIALOG_HEADER = "MDL#SystemFunctions|CFG#SystemFunctions|CFG#SystemDeviceFunctions|CFG#DialogBoxFunction_FirmwareConfigurationConversionDialogBoxService|ATB#labelId";

        private const string FIRMWARE_CONF_CONV_DB_SERVICE = "FirmwareConfigurationConversionDialogBoxService";

        private const string PATH_CURRENT_CONTROLLER_IDENTIFICATION = "MDL#Topology|CFG#CONTROLLER_Current|PRM#CONTROLLER_Identification|";
        private const string ATTRIBUTE_CONTROLLER_VERSION = "ATB#CONTROLLER_FirmwareVersion";

        private const string PATH_CURRENT_EXPANSION_IDENTIFICATION = "MDL#Topology|CFG#EXPANSION_Current|PRM#EXPANSION_Identification|";
        private const string ATTRIBUTE_EXPANSION_VERSION = "ATB#EXPANSION_FirmwareVersion";

        /// <summary>
        /// To set the reset of the parameter value in the parameter list which are diffenert in Source Configuration and
        /// Target Configuration.
        /// If True, the resetting of parameter values is intended
        /// otherwise false.
        /// </summary>
        public static bool IsFirmwareConfigurationRecoveryRequired
        {
            get;
            set;
        }

        /// <summary>
        /// To save the source configuration (path), specifies the full path for the 
        /// source configuration parameter of to be used.
        /// </summary>
        private static string SourceConfigurationTempFileFullPath = String.Concat(Path.GetTempPath(), @"\SourceConfigurationTeSysT.obj");

        /// <summary>
        /// To store the firmware configuration conversion dialog box header info.
        /// </summary>
        private const string FIRMWARE_CONFIGURATION_CONVERSION_DIALOG_HEADER = "MDL#SystemFunctions|CFG#SystemFunctions|CFG#SystemDeviceFunctions|CFG#DialogBoxFunction_FirmwareConfigurationConversionDialogBoxService|ATB#labelId";

        /// <summary>
        /// To maintain the source configuration controller firmware version.
        /// </summary>
        private static string SourceConfigurationControllerVersion;

        /// <summary>
        /// To maintain the source configuration expansion firmware version.
        /// </summary>
        private static string SourceConfigurationExpansionVersion;

        private static FunctionsManagerBrick functionManager;

        /// <summary>
        /// To maintain the difference of parameter information list to show in DePF/FDF dialog box if in case there is any difference in firmware versions.
        /// </summary>
        private static List<Parameter> differentParamInfoList = new List<Parameter>();

        /// <summary>
        /// To save the current source configuration including the unsaved values of the parameters.
        /// </summary>
        /// <returns></returns>
        public static bool SaveSourceConfiguration(SystemDeviceBrick systemDevice, string sourceConfigurationControllerVersion, string sourceConfigurationExpansionVersion)
        {
            // Stays true unless the file write or the parameter walk throws; a null sub-device
            // returns false straight away.
            bool success = true;
            IDeviceBrick device = null;
            List<Parameter> parameterList = new List<Parameter>();

            // Runs before the try block, so an exception while setting the header text reaches the
            // caller instead of turning into a false result.
            UpdateFirmwareConfigurationConversionDialogBoxHeaderTextFromResourceForModify(systemDevice);
            try
            {
                SourceConfigurationControllerVersion = sourceConfigurationControllerVersion;
                SourceConfigurationExpansionVersion = sourceConfigurationExpansionVersion;
                // FileMode.Create truncates any earlier snapshot, so each save replaces the
                // previous source configuration completely.
                using (Stream stream = File.Open(SourceConfigurationTempFileFullPath, FileMode.Create))
                {
                    DataContractSerializer serializer = new DataContractSerializer(typeof(List<Parameter>));
                    // All sub-devices write into one list, so identical ids from different
                    // sub-devices are stored as separate entries.
                    foreach (IDeviceBrick controller in systemDevice.SubDevices.Values)
                    {
                        device = controller;
                        if (device == null)
                        {
                            return false;
                        }
                        ParametersManager.Valorizations.Groups.IGroup pGroup = device.ParametersManager.GetModel(DEVICE_PARAMETER_MODEL).GetGroup(ALL_PARAMETER_LIST_GROUP);
                        if (pGroup != null)
                        {
                            foreach (ParametersManager.Valorizations.Parameters.IParameter parameter in pGroup.GetParameters())
                            {
                                ParametersManager.Valorizations.Attributes.IAttribute longLabelAtt = parameter.GetAttribute(LONG_LABEL);
                                ParametersManager.Valorizations.Attributes.IAttribute valueAtt = parameter.GetAttribute(VALUE);
                                ParametersManager.Valorizations.Attributes.IAttribute mbAddressAtt = parameter.GetAttribute(MB_ADDRESS);
                                // Parameters without a long label or a value are left out of the
                                // snapshot; on comparison they are reported as created.
                                if (longLabelAtt != null && valueAtt != null)
                                {
                                    parameterList.Add(new Parameter(parameter.Id.ToString(), longLabelAtt.AsString(), valueAtt.AsString(), (mbAddressAtt != null) ? mbAddressAtt.AsString() : string.Empty, DiffStatus.None));
                                }
                            }
                        }
                    }
                    // The list is written only after every sub-device has been walked, so a
                    // failure part way leaves an empty or partial file.
                    serializer.WriteObject(stream, parameterList);
                    systemDevice.ModeChangingBetweenStandardAndExpert = true;
                }
            }
            catch (Exception)
            {
                success = false;
            }
            return success;
        }

        /// <summary>
        /// Sets the conversion dialog header to the localized "CETC_FWCONVERT" text by changing the
        /// header attribute.
        /// </summary>
        private static void UpdateFirmwareConfigurationConversionDialogBoxHeaderTextFromResourceForModify(SystemDeviceBrick systemDevice)
        {
            // The functions manager is read from systemDevice before the null check below, so a
            // null systemDevice throws here.
            functionManager = systemDevice.Kernel.ElementsProvider.GetElement<FunctionsManagerBrick>(TESYST_FM_USRFUNCTIONS_PATH);
            if (systemDevice != null)
            {
                IAttribute attribute = functionManager.parametersManager.GetAttribute(DIALOG_HEADER);
                if (null != attribute)
                {
                    attribute.ChangeFrom(typeof(FirmwareConfigurationConversionManager), TeSysTResources.Properties.Resources.ResourceManager.GetString("CETC_FWCONVERT", Thread.CurrentThread.CurrentUICulture));
                }
            }
        }

        /// <summary>
        /// To check if there is any difference between source and target firmware version.
        /// </summary>
        /// <param name="systemDevice"></param>
        /// <returns></returns>
        public static bool IsAnyDifferentPresentBetweenSourceAndTargetedConfiguration(SystemDeviceBrick systemDevice)
        {
            // The result is true only when at least one difference is found; false covers both "no
            // change" and any failure.
            bool success = true;
            IDeviceBrick device = null;
            // A missing or unreadable snapshot gives an empty list, so every current parameter is
            // then reported as CreatedWithDefault.
            List<Parameter> sourceConfigurationParameterList = LoadSourceConfiguration();
            differentParamInfoList.Clear();
            // The flag is cleared on every comparison; the store dialog sets it again only when
            // the user chooses Convert.
            IsFirmwareConfigurationRecoveryRequired = false;
            try
            {
                using (StreamReader sr = new StreamReader(SourceConfigurationTempFileFullPath))
                {
                    foreach (IDeviceBrick controller in systemDevice.SubDevices.Values)
                    {
                        device = controller;
                        if (device == null)
                        {
                            return false;
                        }
                        ParametersManager.Valorizations.Groups.IGroup pGroup = device.ParametersManager.GetModel(DEVICE_PARAMETER_MODEL).GetGroup(ALL_PARAMETER_LIST_GROUP);
                        if (pGroup != null)
                        {
                            foreach (ParametersManager.Valorizations.Parameters.IParameter parameter in pGroup.GetParameters())
                            {
                                // Ids containing "_M" are skipped here and in the removed list
                                // below, so they never show up as differences.
                                if (!parameter.Id.Contains("_M"))
                                {
                                    ParametersManager.Valorizations.Attributes.IAttribute longLabelAtt = parameter.GetAttribute(LONG_LABEL);
                                    ParametersManager.Valorizations.Attributes.IAttribute valueAtt = parameter.GetAttribute(VALUE);
                                    ParametersManager.Valorizations.Attributes.IAttribute mbAddressAtt = parameter.GetAttribute(MB_ADDRESS);
                                    ParametersManager.Valorizations.Attributes.IAttribute factoryValueAtt = parameter.GetAttribute(FACTORY_VALUE);
                                    if (longLabelAtt != null && valueAtt != null)
                                    {
                                        Parameter sourceConfigParam = null;
                                        if (GetSourceConfigurationParameterInfo(parameter.Id.ToString(), sourceConfigurationParameterList, out sourceConfigParam))//source configuration is having..
                                        {
                                            if (sourceConfigParam != null)
                                            {
                                                // Values are compared as strings, so "1" and "1.0"
                                                // count as different.
                                                if (!sourceConfigParam.Value.Equals(valueAtt.AsString()))
                                                {
                                                    // If there is no factory value, the parameter keeps
                                                    // its current value but is still listed as
                                                    // ResetToDefault.
                                                    if (factoryValueAtt != null)
                                                    {
                                                        valueAtt.ChangeFrom(typeof(FirmwareConfigurationConversionManager), factoryValueAtt.AsString());
                                                    }
                                                    // The list entry carries an empty value; the dialog
                                                    // shows only the id, label and address.
                                                    differentParamInfoList.Add(new Parameter(parameter.Id.ToString(), longLabelAtt.AsString(), string.Empty, (mbAddressAtt != null) ? mbAddressAtt.AsString() : string.Empty, DiffStatus.ResetToDefault));
                                                    //remove from source configuration to reduce the search space
                                                    sourceConfigurationParameterList.Remove(sourceConfigParam);
                                                }
                                                else
                                                {
                                                    //remove from source configuration to reduce the search space
                                                    sourceConfigurationParameterList.Remove(sourceConfigParam);
                                                }
                                            }
                                        }
                                        else //source configuration is not having..
                                        {
                                            differentParamInfoList.Add(new Parameter(parameter.Id.ToString(), longLabelAtt.AsString(), string.Empty, (mbAddressAtt != null) ? mbAddressAtt.AsString() : string.Empty, DiffStatus.CreatedWithDefault));
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // Whatever is left in the source list had no match among the target
                    // parameters.
                    foreach (Parameter param in sourceConfigurationParameterList)
                    {
                        if (!param.Id.Contains("_M"))
                        {
                            differentParamInfoList.Add(new Parameter(param.Id.ToString(), param.LongLabel, string.Empty, param.Address, DiffStatus.Removed));
                        }
                    }
                }
                // An empty difference list means the configurations match, which is reported as
                // false.
                success = (differentParamInfoList.Count == 0) ? false : true;
            }
            catch (Exception)
            {
                success = false;
            }
            return success;
        }

        /// <summary>
        /// Displays the conversion dialog with the difference list and the source and target
        /// versions of both controller and expansion. Returns true when the dialog returns a
        /// non-empty result or the functions manager is missing, and false only when an exception
        /// is caught.
        /// </summary>
        public static bool ShowFirmwareConfigurationConversionDialogBox(SystemDeviceBrick systemDevice, string targetedConfigurationControllerVersion, string targetedConfigurationExpansionVersion)
        {
            bool success = true;
            try
            {
                FunctionsManagerBrick functionManager = systemDevice.Kernel.ElementsProvider.GetElement<FunctionsManagerBrick>(TESYST_FM_USRFUNCTIONS_PATH);
                object[] result;

                if (functionManager != null)
                {
                    UpdateFirmwareConfigurationRecoveryHeaderTextFromResource(functionManager);
                    result = functionManager.DisplayComplexDialogBox(FIRMWARE_CONF_CONV_DB_SERVICE, new object[] { systemDevice, differentParamInfoList, SourceConfigurationControllerVersion, SourceConfigurationExpansionVersion, targetedConfigurationControllerVersion, targetedConfigurationExpansionVersion } );

                    // A null or empty result falls through to the end and returns the initial
                    // true.
                    if (null != result && 0 < result.Length)
                    {
                        return true;
                    }
                }
            }
            catch
            {
                success = false;
            }
            return success;

        }

        /// <summary>
        /// to fetch the source configuration parameter details.
        /// </summary>
        /// <returns></returns>
        private static List<Parameter> LoadSourceConfiguration()
        {
            List<Parameter> sourceConfigurationParameterList = new List<Parameter>();
            try
            {
                using (Stream stream = File.Open(SourceConfigurationTempFileFullPath, FileMode.Open))
                {
                    DataContractSerializer serializer = new DataContractSerializer(typeof(List<Parameter>));
                    sourceConfigurationParameterList = (List<Parameter>)serializer.ReadObject(stream);
                }
            }
            catch { };
            return sourceConfigurationParameterList;
        }

        /// <summary>
        /// To check if the source configuration parameter is already in the target configuration parameter list
        /// and its mb address is not changed in the target configuration.
        /// </summary>
        /// <param name="paramId"></param>
        /// <param name="sourceConfigurationParameterList"></param>
        /// <param name="sourceConfigurationParameter"></param>
        /// <returns></returns>
        private static bool GetSourceConfigurationParameterInfo(string paramId, List<Parameter> sourceConfigurationParameterList, out Parameter sourceConfigurationParameter)
        {
            foreach (Parameter param in sourceConfigurationParameterList)
            {
                if (param.Id.Equals(paramId))
                {
                    sourceConfigurationParameter = param;
                    return true;
                }
            }
            sourceConfigurationParameter = null;
            return false;
        }

        /// <summary>
        /// Sets the conversion dialog header to the localized "CETB_RECOVER" text and returns that
        /// text. Returns an empty string when the manager or the attribute is null.
        /// </summary>
        private static string UpdateFirmwareConfigurationRecoveryHeaderTextFromResource(FunctionsManagerBrick functionManager)
        {
            string headerText = string.Empty;
            if (functionManager != null)
            {
                IAttribute attribute = functionManager.parametersManager.GetAttribute(DIALOG_HEADER);
                if (null != attribute)
                {
                    headerText = TeSysTResources.Properties.Resources.ResourceManager.GetString("CETB_RECOVER", Thread.CurrentThread.CurrentUICulture);
                    attribute.ChangeFrom(typeof(FirmwareConfigurationConversionManager), headerText);
                }
            }
            return headerText;
        }
    }

    /// <summary>
    /// One row of the snapshot and of the difference list. Value is empty in difference entries.
    /// </summary>
    [Serializable()]
    class Parameter
    {
        /// <summary>
        /// Parameter ID to be used in the particular configuration.
        /// </summary>
        public string Id
        {
            get;
            set;
        }

        /// <summary>
        /// LongLabel value to be used which is having language specific text.
        /// </summary>
        public string LongLabel
        {
            get;
            set;
        }


        /// <summary>
        /// Value information to be used in the particular configuration
        /// </summary>
        public string Value
        {
            get;
            set;
        }

        /// <summary>
        /// Address information to be used in the particular configuration.
        /// </summary>
        public string Address
        {
            get;
            set;
        }

        /// <summary>
        /// Specifies the action to be done for the specified parameter id
        /// (ResetToDefault, Removed, CreatedWithDefault or None).
        /// </summary>
        public DiffStatus DiffStatus
        {
            get;
            set;
        }

        /// <summary>
        /// Constructor for Parameter class to set the values of list of parameters of type
        /// Parameter.
        /// </summary>
        /// <param name="id">Parameter ID to be used in the particular configuration.</param>
        /// <param name="longLabel">LongLabel value to be used which is having language specific text.</param>
        /// <param name="value">Value information to be used in the particular configuration.</param>
        /// <param name="address">Address information to be used in the particular configuration.</param>
        /// <param name="diffStatus">Specifies the action to be done for the specified parameter id
        /// (ResetToDefault, Removed, CreatedWithDefault or None).</param>
        public Parameter(string id, string longLabel, string value, string address, DiffStatus diffStatus)
        {
            this.Id = id;
            this.LongLabel = longLabel;
            this.Value = value;
            this.Address = address;
            this.DiffStatus = diffStatus;
        }
    }
}
