/*
 * Converts parameter attribute values between their stored form and user units for display and
 * editing, steps edit values up and down, and range-checks typed values. Parameters that carry
 * RatioValue and NoOfDecimals attributes are shown as the stored number multiplied by the ratio
 * and rounded. Edited values are divided back by the ratio before the base class checks or steps
 * them, and are then multiplied again for the user. The constructor publishes the owning device
 * brick in static fields and subscribes to its TopologyApplied event. After each applied topology,
 * the handler writes an expansion module ID on the controller and raises a
 * process-parameter-modified flag in the extra data parameters manager.
 */
using System;
using System.Collections.Generic;
using System.Text;
using RENLAVO.SysDev.Architecture;
using ParametersManager.Valorizations;
using ParametersManager.Descriptors.DataTypes;
using ParametersManager.Valorizations.Attributes;
using System.Globalization;
using ParametersManager.Valorizations.Parameters;
using ParametersManager.Services;
using ArchitectureLayer.Services;
using ParametersManager.Descriptors;
using TeSysTUtilities;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Xml.XPath;
using System.Windows;

namespace TeSysTSystemServices.Common
{
    public partial class TeSysTParametersManagerServices : ParametersManagerServices
    {
        #region Variables and constants

        /// <summary>
        /// Owning device brick, taken from the constructor's service owner and used by the topology
        /// handler to reach the sub-devices and the extra data parameters manager.
        /// </summary>
        private SystemDeviceBrick systemDevice = null;

        /// <summary>
        /// Set by every constructor call, so it holds the brick of the most recently built
        /// instance, shared by all instances.
        /// </summary>
        public static SystemDeviceBrick s_deviceBrick;

        /// <summary>
        /// Assigned the same brick as s_deviceBrick in the constructor, so both static fields
        /// always point to the same object.
        /// </summary>
        public static SystemDeviceBrick staticSystemDevice;

        /// <summary>
        /// Becomes true once a topology application has found the ProcessParameterModified
        /// attribute and set it to true.
        /// </summary>
        private bool processImagesSizeChangeNotifiedForTheFirstTime;

        #region Constants

        //Constants for functions dataprovider
        const string functionsDataProvider = "#FunctionModule#FunctionModule.CD.ParameterModel";

        const string BRICK_PATH = "TeSysT#SystemDeviceModule#SystemDeviceModule.CD.ExtraData.ParameterModel";

        /// <summary>
        /// Attribute paths are '|'-separated segments, each with a tag and '#' in front of an
        /// element name.
        /// </summary>
        const string ISPS3FDT_ATTRIBUTE_PATH = "MDL#Environment|CFG#States|CFG#ApplicativeStates|ATB#IsPS3Fdt";

        const string REFRESH_CONFIG_SERVICE_ID = "RefreshConfiguration";
        const string UPLOAD_DRIVE_SERVICE = "UploadSystem";

        #region ParameterAttributes

        /// <summary>
        /// Attribute IDs read from each parameter by the display, edit, step and range conversions
        /// below.
        /// </summary>
        private const string STEPVALUE_ATTRIBUTE = "StepValue";
        private const string RATIOVALUE_ATTRIBUTE = "RatioValue";
        private const string NOOFDECIMALS_ATTRIBUTE = "NoOfDecimals";
        private const string VALUE_ATTRIBUTE = "Value";
        private const string MIN_VALUE_ATTRIBUTE = "MinValue";
        private const string MAX_VALUE_ATTRIBUTE = "MaxValue";
        private const string MAPPEDVALUE_ATTRIBUTE = "MappedValue";
        private const string FACTORYVALUE_ATTRIBUTE = "FactoryValue";
        private const string DIFFFROMFACTVALUE_ATTRIBUTE = "IsDiffFrmFactoryValue";
        private const string SPECIAL_VALUE_ATTRIBUTE = "SpecialValue";
        private const string DISPLAYED_VALUE_ATTRIBUTE = "DisplayedValue";
        private const string DISPLAYED_FACTORYVALUE_ATTRIBUTE = "DisplayedFactoryValue";
        /// <summary>
        /// Holds the same string as MAX_VALUE_ATTRIBUTE, so either constant finds the same
        /// attribute; MINVALUE_ATTRIBUTE below likewise matches MIN_VALUE_ATTRIBUTE.
        /// </summary>
        private const string MAXVALUE_ATTRIBUTE = "MaxValue";
        private const string MINVALUE_ATTRIBUTE = "MinValue";
        private const string UNITLABEL_ATTRIBUTE = "UnitLabel";
        private const string HIDDENPROPERTYNAME = "Hidden";
        private const string FAULTSTATUS_VALUE_ATTRIBUTE = "FaultStatusValue";
        private const string FAULTENABLE_VALUE_ATTRIBUTE = "FaultEnableValue";
        private const string FAULTICON_VALUE_ATTRIBUTE = "FaultIconValue";
        private const string WARNINGSTATUS_VALUE_ATTRIBUTE = "WarningStatusValue";
        private const string WARNINGENABLE_VALUE_ATTRIBUTE = "WarningEnableValue";
        private const string WARNINGICON_VALUE_ATTRIBUTE = "WarningIconValue";
        private const string STRUCT_VALUE_ATTRIBUTE_PREFIX = "StructValue";
        private const string STRUCT_NAME_ATTRIBUTE = "StructName";
        private const string STRUCT_SIZE_ATTRIBUTE = "RegSize";
        private const string DEFAULT_IPADDRESS = "0.0.0.0";
        /// <summary>
        /// Data type IDs containing this text mark mixed types, where an edit value of "0" gets its
        /// own increment, decrement and unit rules.
        /// </summary>
        private const string MIXEDDATATYPE_PREFIX = "Mixed_";
        /// <summary>
        /// Same string as SPECIAL_VALUE_ATTRIBUTE; GetSpecialValue looks the attribute up through
        /// this constant.
        /// </summary>
        private const string SPECIALVALUE_ATTRIBUTE = "SpecialValue";
        /// <summary>
        /// A parameter whose StructName equals this value falls back to its raw string when the
        /// displayed text is not a valid IP address.
        /// </summary>
        private const string IPADDRESS_STRUCTNAME = "DDT_IP";
        private const string DATETIME_STRUCTNAME = "DDT_DT";
        private const string DOUBLEINT_STRUCTNAME = "EDT_UDINT";
        private const string MONLINKED_ATTRIBUTE = "MonLinkedParam";
        private const string CALCRATIO_ATTRIBUTE = "CalcRatio";
        private const string CALCRATIOINFO_ATTRIBUTE = "CalcRatioInfo";
        private const string MACADDRESS_STRUCTNAME = "DDT_EMAC";
        private const string NOMINALVOLTAGE_REGISTERID = "00565";
        private const string NOMINALPOWER_REGISTERID = "00583";
        #endregion

        #region Status

        private const string MONITORINGLOBAL_STATUSID = "00455";
        private const string PARAM_690 = "00690";
        private const string CONFID = "00601";
        private const string PASSWORDID = "00600";
        private const string PARAM_540 = "00540";

        /// <summary>
        /// Status codes compared as ushort values; READY and CONFMODE are both 0.
        /// </summary>
        private const ushort TRIPPED = 4;
        private const ushort FAULTDETECTED = 2;
        private const ushort MOTORRUNNING = 7;
        private const ushort MOTORSTARTING = 15;
        private const ushort WARNINGDETECTED = 3;
        private const ushort READY = 0;
        private const ushort CONFMODE = 0;

        /// <summary>
        /// Status texts paired with the codes above.
        /// </summary>
        private const string STATUS_CONF = "In configuration mode";
        private const string STATUS_TRIP = "Tripped";
        private const string STATUS_FAULT = "Trip detected";
        private const string STATUS_RUN = "Motor running";
        private const string STATUS_START = "Motor starting";
        private const string STATUS_WARNING = "Warning detected";
        private const string STATUS_READY = "Ready";
        private const string STATUS_NOTREADY = "Not Ready";
        /// <summary>
        /// Full attribute paths in the same '|'-separated format as ISPS3FDT_ATTRIBUTE_PATH.
        /// </summary>
        private const string DEVICE_STATUSPATH = @"MDL#Environment|CFG#DTMStatusBar|PRM#DeviceStatus_Area|ATB#label.Text";
        /// <summary>
        /// Path of the attribute that SystemDeviceTopologyApplied sets to EXPID_LTMEV or EXPID_NONE
        /// on the controller sub-device.
        /// </summary>
        const string EXPANSIONMODULE_ID = @"MDL#DeviceParameters|CFG#conf1|PRM#00046|ATB#Value";
        const string FIRST_TIME_PASSWORD = @"MDL#DeviceParameters|CFG#conf1|PRM#IsFirstTimePassword|ATB#Value";

        const string TESYST_FM_USRFUNCTIONS_PATH = @"TeSysT#FunctionModule#FunctionModule.DD.UserFunctions";
        const string ENTER_PROTECTION_SERVICEID = @"UnlockProtectionServiceId";
        /// <summary>
        /// Key of the controller in systemDevice.SubDevices, used to reach the parameters manager
        /// that holds the expansion module attribute.
        /// </summary>
        const string CONTROLLER_SUBDEVICEKEY = "CONTROLLER";

        #endregion
        #region Common Parameters
        private bool bInitiatedByDepParams;
        private bool bInitiatedByMainParam;
        private string isBigIndian = "YES";
        const string STATUS_ONLINE = "ONLINE";
        const string STATUS_OK = "OK";
        /// <summary>
        /// EXPID_NONE is written when the topology has only one sub-device, and EXPID_LTMEV (64)
        /// when it has more.
        /// </summary>
        const int EXPID_NONE = 0;
        const int EXPID_LTMEV = 64;

        //Constants for Device Diag Parameters
        const string SCREEN_MONDEV_00500_00500_PATH = "SCREEN_MONDEV_00500_00500";
        const string DEVICE_MONCURR_00500_PATH = "00500_W";
        const string DEVICE_MONCURR_00502_PATH = "00502_W";
        const string DEVICE_MONCURR_00504_PATH = "00504_W";
        const string DEVICE_MONCURR_00506_PATH = "00506_W";
        const string DEVICE_MONCURR_00508_PATH = "00508_W";

        const string CONNECTION_STATUS_ATTRIBUT_PATH = "MDL#Environment|CFG#ApplicativeStates|PRM#ConnexionStatus|ATB#value";
        const string REGISTER96_VALUE_PATH = "MDL#DeviceParameters|CFG#conf1|PRM#00096|ATB#Value";


        const string UNDEFINED_VALUE = "Undefined";

        const string CHANNELID_HMI = "CHANNELID_HMI";
        const string CHANNELID_NET = "CHANNELID_NET";
        const string CHANNELID_INT = "CHANNELID_INT";
        const string OPMOD_REV2W = "OPMOD_REV2W";
        const string OPMOD_REV3W = "OPMOD_REV3W";
        const string END_BIGENDIAN = "END_BIGENDIAN";
        const string END_LITTLEENDIAN = "END_LITTLEENDIAN";
        const string PHASE_PARAM = "00601.13";
        const string DDT_MXNDEFCO0_UNDEF = "0";
        const string DDT_MXNDEFPB_UNDEF = "126";
        const string PARAMID_00095 = "00095";
        const string PARAMID_00096 = "00096";
        const string PARAMID_00119 = "00119";
        const string PARAMID_00583 = "00583";
        const string PARAMID_00652 = "00652";
        const string PARAMID_00653 = "00653";
        const string PARAMID_00628 = "00628";
        const string PARAMID_00629 = "00629";
        const string PARAMID_00630 = "00630";
        const string PARAMID_00627 = "00627";
        const string PARAMID_03072 = "03072";
        const string PARAMID_00119_Dummy = "00119_M";
        const string PARAMID_00583Dummy = "00583_Dummy";
        const string PARAMID_00652Dummy = "00652_Dummy";
        const string PARAMID_00653Dummy = "00653_Dummy";
        const string PARAM_00096_DummyFLCMin = "00096_DummyFLCMin";
        const string PARAM_00096_DummyFLCMax = "00096_DummyFLCMax";
        const string PARAM_00611_DummyFLCMin = "00611_DummyFLCMin";
        const string PARAMID_00510 = "00510";
        const string MODIFY_TOPOLOGY_ENABLE = "MDL#SystemFunctions|CFG#SystemFunctions|CFG#SystemDeviceFunctions|CFG#EditTopologyDialog|PRM#Status|ATB#enabled";
        const string MODIFY_TOPOLOGY_VISIBILITY = "MDL#SystemFunctions|CFG#SystemFunctions|CFG#SystemDeviceFunctions|CFG#EditTopologyDialog|PRM#Status|ATB#hidden";

        private bool reg652DummyChanged;
        private bool reg652Changed;
        private bool reg653DummyChanged;
        private bool reg653Changed;
        private bool reg583DummyChanged;
        private bool reg583Changed;
        private bool is455Modified;
        private bool isEndEecuteApplied;
        private List<string> possibleValuesOf682;
        private List<string> possibleValuesOf645;
        private UNDEFINEDVALUE undefinedValueFor652 = UNDEFINEDVALUE.NONE;
        private UNDEFINEDVALUE undefinedValueFor653 = UNDEFINEDVALUE.NONE;
        /// <summary>
        /// Created empty by the field initializer, which runs before the constructor body, so
        /// GetParamEnableCounterHash in the constructor gets a non-null dictionary.
        /// </summary>
        private Dictionary<string, string> paramEnableCounterHash = new Dictionary<string, string>();

        /// <summary>
        /// Sets up the instance in a fixed order: the base constructor, then the brick fields, then
        /// the event subscription, then the enable-counter lookup.
        /// </summary>
        public TeSysTParametersManagerServices(IServiceOwner serviceOwner)
            : base(serviceOwner)
        {
            // Throws InvalidCastException if the service owner is not a SystemDeviceBrick, so that
            // is a precondition of this service.
            this.systemDevice = (SystemDeviceBrick)serviceOwner;
            s_deviceBrick = this.systemDevice;

            staticSystemDevice = (SystemDeviceBrick)serviceOwner;
            // Each constructed instance adds its own handler, so every instance built on the same
            // brick reacts to each applied topology.
            systemDevice.TopologyApplied += new TopologyApplied(SystemDeviceTopologyApplied);
            GetParamEnableCounterHash();
        }

        /// <summary>
        /// Called after a topology was applied.
        /// </summary>
        private void SystemDeviceTopologyApplied()
        {
            // The expansion module update and the flag update are independent: any exception in
            // the first block is logged, and the method still goes on to the extra-data flag
            // below.
            try
            {
                // The attribute is looked up in the controller's own parameters manager, not in
                // the brick's extra data manager; a result that is not an IExtendedAttribute
                // becomes null and is skipped.
                IExtendedAttribute expModeAttb = systemDevice.SubDevices[CONTROLLER_SUBDEVICEKEY].ParametersManager.GetElement(EXPANSIONMODULE_ID) as IExtendedAttribute;
                if (expModeAttb != null)
                {
                    // Any sub-device beside the controller counts as an expansion; for example, a
                    // topology with 2 sub-devices writes 64, and a topology with only the
                    // controller writes 0.
                    if (systemDevice.SubDevices.Count > 1)
                    {
                        expModeAttb.ChangeFrom(this, EXPID_LTMEV);
                    }
                    else
                    {
                        expModeAttb.ChangeFrom(this, EXPID_NONE);
                    }
                }
            }
            catch (Exception ex)
            {
                // Only the exception message is logged, with the current time; the exception is
                // not rethrown.
                TeSysTUtilities.Logger.Instance.LogMessage(this, ex.Message, DateTime.Now);

            }

            //Only the first time. In fact, this attribute is in the extra data parametersmanager. Updating the configuration doesn't create a new extra data paramtersmanager. This test is then necessary.
            //GetAttribute will return Null if the attribute Id is unknown.
            if (systemDevice != null && systemDevice.ExtraDataParametersManager != null)
            {
                // The flag is set to true on every topology application where the attribute
                // exists, not only the first one.
                IAttribute isProcessModified = systemDevice.ExtraDataParametersManager.GetAttribute(@"MDL#Environment|CFG#States|CFG#ApplicativeStates|ATB#ProcessParameterModified");
                if (isProcessModified != null)
                {
                    isProcessModified.ChangeFrom(this, true);
                    this.processImagesSizeChangeNotifiedForTheFirstTime = true;
                }
            }
        }
        #endregion

        #endregion

        #endregion

        #region ParameterManagerServices Abstract Methods Overriding
        /// <summary>
        /// Rewrites only FactoryValue, MaxValue, MinValue and Value attributes of parameters. It
        /// starts from AsDisplayedValue, scales by RatioValue and rounds to NoOfDecimals when all
        /// three parse, keeps the raw string for invalid IP structures, and appends the unit label.
        /// Any other attribute returns the base class string unchanged, and a null attribute
        /// returns null.
        /// </summary>
        protected override string GetDisplayModeValueOfAttribute(IAttribute relatedAttribute)
        {
            if (relatedAttribute == null)
            {
                return null;
            }
            //Get the attribute value as a string
            string value = base.GetDisplayModeValueOfAttribute(relatedAttribute);
            //Check if the attribute is FactoryValue,MinValue,MaxValue and Value
            string attributeId = relatedAttribute.Id;
            if (attributeId == FACTORYVALUE_ATTRIBUTE || attributeId == MAX_VALUE_ATTRIBUTE || attributeId == MIN_VALUE_ATTRIBUTE || attributeId == VALUE_ATTRIBUTE)
            {
                IElement parent = relatedAttribute.Parent;
                //Display Mode
                value = relatedAttribute.AsDisplayedValue();
                //Retrieving the elements to manage the Display Mode convertion
                if (parent != null && typeof(IParameter).IsAssignableFrom(parent.GetType()))
                {
                    IParameter parameter = (IParameter)parent;
                    IExtendedAttribute ratioValue = parameter.GetAttribute(RATIOVALUE_ATTRIBUTE);
                    IExtendedAttribute noOfDecimals = parameter.GetAttribute(NOOFDECIMALS_ATTRIBUTE);
                    IExtendedAttribute structName = parameter.GetAttribute(STRUCT_NAME_ATTRIBUTE);
                    double valueToDisplay;
                    double ratio;
                    int decimals;
                    //Only convert if it's possible
                    if (ratioValue != null && noOfDecimals != null && double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out valueToDisplay) && double.TryParse(ratioValue.AsDisplayedValue(), NumberStyles.Float, CultureInfo.InvariantCulture, out ratio) && Int32.TryParse(noOfDecimals.AsDisplayedValue(), NumberStyles.Integer, CultureInfo.InvariantCulture, out decimals))
                    {
                        //Check if the ratio equal 1
                        if (ratio != 1)
                        {
                            // Example: stored 150, RatioValue 0.1, NoOfDecimals 1 gives
                            // Math.Round(15.0, 1) = "15". A ratio of exactly 1 skips this step, so
                            // the text is left unrounded.
                            value = Math.Round((valueToDisplay * ratio), decimals).ToString(CultureInfo.InvariantCulture);
                        }
                    }
                    //Check if it's an IP address
                    else if (structName != null && structName.AsString() == IPADDRESS_STRUCTNAME && !IPAddressUtilities.ISValidIPAddress(value))
                    {
                        // Reached only when the ratio conversion could not run; a display text
                        // that is not a valid IP address is replaced with the attribute's plain
                        // string form.
                        value = relatedAttribute.AsString();
                    }
                    //For the unit display
                    IExtendedAttribute unitLabel = parameter.GetAttribute(UNITLABEL_ATTRIBUTE);
                    // The unit is appended after whichever branch ran, so "15" with unit label "A"
                    // becomes "15 A".
                    if (unitLabel != null)
                    {
                        string UnitValue = unitLabel.AsDisplayedValue();
                        // An empty unit label adds nothing; AppendingUnitRequired can also
                        // suppress the unit for mixed-type values.
                        if (UnitValue != "" && AppendingUnitRequired(relatedAttribute))
                        {
                            StringBuilder enrichedDsiplayedValue = new StringBuilder(value);
                            enrichedDsiplayedValue.Append(" ");
                            enrichedDsiplayedValue.Append(UnitValue);
                            value = enrichedDsiplayedValue.ToString();
                        }
                    }
                }

            }

            return value;
        }
        /// <summary>
        /// Only the Value attribute of a mixed data type can refuse a unit: it gets one only when
        /// its string parses as a ushort (0 to 65535), so "12" gets a unit while "-1" or
        /// non-numeric text does not. Every other attribute returns true.
        /// </summary>
        bool AppendingUnitRequired(IAttribute relatedAttribute)
        {
            if (relatedAttribute.Id == VALUE_ATTRIBUTE && relatedAttribute.DataType.Id.Contains(MIXEDDATATYPE_PREFIX))
            {
                ushort mixeddtvalue = 0;
                return UInt16.TryParse(relatedAttribute.AsString(), out mixeddtvalue);
            }
            return true;
        }
        /// <summary>
        /// Returns 0 when the parameter has no SpecialValue attribute; the unboxing cast throws
        /// InvalidCastException if the stored object is not a ushort.
        /// </summary>
        ushort GetSpecialValue(IParameter relatedParameter)
        {
            IExtendedAttribute specialValue = relatedParameter.GetAttribute(SPECIALVALUE_ATTRIBUTE);
            if (specialValue != null)
            {
                return (ushort)specialValue.AsObject();
            }
            return 0;
        }


        /// <summary>
        /// Like the display conversion but only for Value attributes, with no unit appended. It
        /// also has no shortcut for ratio 1, so the scaled value is always rounded and passed
        /// through float; a null attribute returns null.
        /// </summary>
        protected override string GetEditModeValueOfAttribute(IAttribute relatedAttribute)
        {
            if (relatedAttribute == null)
            {
                return null;
            }
            //Get the attribute value as a string
            string value = base.GetEditModeValueOfAttribute(relatedAttribute);
            //Check if the attribute is a value
            if (relatedAttribute.Id == VALUE_ATTRIBUTE)
            {
                IElement parent = relatedAttribute.Parent;
                //Retrieving the elements to manage the Display Mode convertion
                if (parent != null && typeof(IParameter).IsAssignableFrom(parent.GetType()))
                {
                    value = relatedAttribute.AsDisplayedValue();
                    IParameter parameter = (IParameter)parent;
                    IExtendedAttribute ratioValue = parameter.GetAttribute(RATIOVALUE_ATTRIBUTE);
                    IExtendedAttribute noOfDecimals = parameter.GetAttribute(NOOFDECIMALS_ATTRIBUTE);
                    IExtendedAttribute structName = parameter.GetAttribute(STRUCT_NAME_ATTRIBUTE);
                    double valueToDisplay;
                    double ratio;
                    int decimals;
                    //Only Convertion possible
                    if (ratioValue != null && noOfDecimals != null && double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out valueToDisplay) && double.TryParse(ratioValue.AsDisplayedValue(), NumberStyles.Float, CultureInfo.InvariantCulture, out ratio) && Int32.TryParse(noOfDecimals.AsDisplayedValue(), NumberStyles.Integer, CultureInfo.InvariantCulture, out decimals))
                    {
                        // Example: stored 150, ratio 0.1, 1 decimal gives 15 as float, written as
                        // "15"; the float conversion can drop digits beyond single precision.
                        value = Convert.ToSingle(Math.Round((valueToDisplay * ratio), decimals)).ToString(CultureInfo.InvariantCulture);
                    }
                    else if (structName != null && structName.AsString() == IPADDRESS_STRUCTNAME && !IPAddressUtilities.ISValidIPAddress(value))
                    {
                        value = relatedAttribute.AsString();
                    }
                }
            }

            return value;
        }

        /// <summary>
        /// Steps an edit value up in user units. It divides by RatioValue to get stored units,
        /// calls the base increment StepValue times, caps the result at MaxValue, and multiplies
        /// back by the ratio. Parameters that are not mixed-type "0" and lack RatioValue,
        /// NoOfDecimals or MaxValue get null. Any exception, for example from a missing StepValue
        /// or MinValue attribute, is logged and the old value is returned.
        /// </summary>
        protected override string GetEditModeIncrementedValue(IAttribute relatedAttribute, string oldEditModeValue)
        {
            string newEditModeValue = null;
            try
            {
                if (relatedAttribute == null)
                {
                    return null;
                }
                IElement parent = relatedAttribute.Parent;
                if (parent != null && typeof(IParameter).IsAssignableFrom(parent.GetType()))
                {
                    IParameter parameter = (IParameter)parent;
                    
                    IExtendedAttribute ratioValue = parameter.GetAttribute(RATIOVALUE_ATTRIBUTE);
                    IExtendedAttribute noOfDecimals = parameter.GetAttribute(NOOFDECIMALS_ATTRIBUTE);
                    IExtendedAttribute maxValue = parameter.GetAttribute(MAX_VALUE_ATTRIBUTE);
                    IExtendedAttribute minValue = parameter.GetAttribute(MIN_VALUE_ATTRIBUTE);
                    IExtendedAttribute stepValue = parameter.GetAttribute(STEPVALUE_ATTRIBUTE);
                    
                    // For mixed data types, "0" is the undefined value, so incrementing jumps
                    // straight to MinValue, scaled to user units like the other results when the
                    // parameter has a ratio and decimals.
                    if (oldEditModeValue == "0" && relatedAttribute.DataType.Id.Contains(MIXEDDATATYPE_PREFIX))
                    {
                        // Without a ratio the plain MinValue is returned; with RatioValue and
                        // NoOfDecimals the next line replaces it with MinValue times the ratio,
                        // rounded.
                        newEditModeValue = Convert.ToSingle(minValue.AsDisplayedValue(), CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
                        if (ratioValue != null && noOfDecimals != null)
                        {
                            newEditModeValue = Math.Round((Convert.ToSingle(minValue.AsDisplayedValue(), CultureInfo.InvariantCulture) * Convert.ToSingle(ratioValue.AsDisplayedValue(), CultureInfo.InvariantCulture)), Convert.ToInt32(noOfDecimals.AsDisplayedValue(), CultureInfo.InvariantCulture)).ToString(CultureInfo.InvariantCulture);
                        }
                    }
                    else if (ratioValue != null && noOfDecimals != null && maxValue != null)
                    {
                        float oldValue;
                        float maxValueinDbFormat;
                        float max;

                        // A StepValue of 0 or less leaves the loop below unrun, so the value is
                        // only rounded to stored units and capped.
                        int stepValueinInt = Convert.ToInt32(stepValue.AsDisplayedValue(), CultureInfo.InvariantCulture);
                        float step = Convert.ToSingle(ratioValue.AsDisplayedValue(), CultureInfo.InvariantCulture);
                        int noOfDecimalsInDB = Convert.ToInt32(noOfDecimals.AsDisplayedValue(), CultureInfo.InvariantCulture);
                        if (float.TryParse(oldEditModeValue, NumberStyles.Float, CultureInfo.InvariantCulture, out oldValue))
                        {
                            // Compute user unit increment of the displayed value
                            float min = (float)Math.Round((oldValue / step), 0);
                            for (int stepVal = 0; stepVal < stepValueinInt; stepVal++)
                            {
                                // Each pass feeds the previous result back into the base
                                // increment, so StepValue sets how many base steps one click
                                // makes.
                                min = float.Parse(base.GetEditModeIncrementedValue(relatedAttribute, min.ToString(CultureInfo.InvariantCulture)), CultureInfo.InvariantCulture);
                            }
                            newEditModeValue = min.ToString(CultureInfo.InvariantCulture);
                            max = Convert.ToSingle(newEditModeValue, CultureInfo.InvariantCulture);
                            maxValueinDbFormat = Convert.ToSingle(maxValue.AsDisplayedValue(), CultureInfo.InvariantCulture);
                            // Example: if the base steps bring 15 to 17 and MaxValue is 16, 16 is
                            // kept and the next lines return Math.Round(16 * 0.1, decimals) =
                            // "1.6".
                            if (max > maxValueinDbFormat)
                            {
                                max = maxValueinDbFormat;
                            }
                        }
                        else
                        {
                            // An old value that does not parse as a number restarts from MinValue.
                            max = Convert.ToSingle(parameter.GetAttribute(MIN_VALUE_ATTRIBUTE).AsDisplayedValue(), CultureInfo.InvariantCulture);
                        }
                        // Scales the stored-unit result back to user units with the parameter's
                        // decimal count.
                        newEditModeValue = Math.Round((max * step), noOfDecimalsInDB).ToString(CultureInfo.InvariantCulture);
                    }
                }
            }
            catch (Exception ex)
            {
                TeSysTUtilities.Logger.Instance.LogMessage(this, ex.Message, DateTime.Now);
                return oldEditModeValue;
            }
            return newEditModeValue;
        }

        /// <summary>
        /// Mirror of the increment: it converts to stored units, calls the base decrement StepValue
        /// times, raises the result to MinValue if it falls below, and scales back. A mixed type
        /// stays at "0", and parameters lacking RatioValue or NoOfDecimals get null. Any exception
        /// is logged and the old value is returned.
        /// </summary>
        protected override string GetEditModeDecrementedValue(IAttribute relatedAttribute, string oldEditModeValue)
        {
            string newEditModeValue = null;
            try
            {
                if (relatedAttribute == null)
                {
                    return null;
                }
                IElement parent = relatedAttribute.Parent;
                if (parent != null && typeof(IParameter).IsAssignableFrom(parent.GetType()))
                {
                    IParameter parameter = (IParameter)parent;
                    IExtendedAttribute ratioValue = parameter.GetAttribute(RATIOVALUE_ATTRIBUTE);
                    IExtendedAttribute noOfDecimals = parameter.GetAttribute(NOOFDECIMALS_ATTRIBUTE);
                    IExtendedAttribute minValue = parameter.GetAttribute(MIN_VALUE_ATTRIBUTE);
                    IExtendedAttribute stepValue = parameter.GetAttribute(STEPVALUE_ATTRIBUTE);
                    // Read before the branches, so a missing or non-numeric MinValue raises an
                    // exception here, and the catch returns the old value, even for mixed types.
                    float minValueinDbFormat = Convert.ToSingle(minValue.AsDisplayedValue(), CultureInfo.InvariantCulture);
                    if (oldEditModeValue == "0" && relatedAttribute.DataType.Id.Contains(MIXEDDATATYPE_PREFIX))
                    {
                        newEditModeValue = "0";
                    }
                    else if (ratioValue != null && noOfDecimals != null && minValue != null)
                    {
                        float oldValue;
                        if (float.TryParse(oldEditModeValue, NumberStyles.Float, CultureInfo.InvariantCulture, out oldValue))
                        {
                            int stepValueinInt = Convert.ToInt32(stepValue.AsDisplayedValue(), CultureInfo.InvariantCulture);
                            float step = Convert.ToSingle(ratioValue.AsDisplayedValue(), CultureInfo.InvariantCulture);
                            int noOfDecimalsInDB = Convert.ToInt32(noOfDecimals.AsDisplayedValue(), CultureInfo.InvariantCulture);

                            // Example: "1.0" with ratio 0.1 gives 10 in stored units, the scale in
                            // which the base decrement and MinValue work.
                            float oldvalue = (float)Math.Round((oldValue / step), 0);

                            for (int stepVal = 0; stepVal < stepValueinInt; stepVal++)
                            {
                                oldvalue = float.Parse(base.GetEditModeDecrementedValue(relatedAttribute, oldvalue.ToString(CultureInfo.InvariantCulture)), CultureInfo.InvariantCulture);
                            }
                            newEditModeValue = oldvalue.ToString(CultureInfo.InvariantCulture);

                            float decremented = Convert.ToSingle(newEditModeValue, CultureInfo.InvariantCulture);
                            float min = Convert.ToSingle(minValue.AsDisplayedValue(), CultureInfo.InvariantCulture);
                            if (decremented < min)
                            {
                                //Keep the Min value. Else Undefined value 0 will be return. Which will raise an error during write.
                                decremented = min;
                            }

                            // Example: if the base steps bring 10 to 8 and MinValue is 9, 9 is
                            // kept and "0.9" is returned for one decimal.
                            newEditModeValue = Math.Round((decremented * step), noOfDecimalsInDB).ToString(CultureInfo.InvariantCulture);

                            return newEditModeValue;
                        }
                        else
                        {
                            // float.TryParse sets oldValue to 0 on failure, so an unparsable old
                            // value yields "0".
                            newEditModeValue = oldValue.ToString(CultureInfo.InvariantCulture);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                TeSysTUtilities.Logger.Instance.LogMessage(this, ex.Message, DateTime.Now);
                return oldEditModeValue;
            }
            return newEditModeValue;
        }

        /// <summary>
        /// Converts a typed user-unit value back to stored units before the base range check; for
        /// example, "1.5" with ratio 0.1 and 1 decimal becomes "15". A null attribute is reported
        /// out of range.
        /// </summary>
        protected override bool IsValueInRangeOfAttribute(IAttribute relatedAttribute, string editModeValueToCheck)
        {
            bool isValueInRange = false;
            if (relatedAttribute == null)
            {
                return false;
            }
            IElement parent = relatedAttribute.Parent;
            if (parent != null && typeof(IParameter).IsAssignableFrom(parent.GetType()))
            {
                IParameter parameter = (IParameter)parent;
                IExtendedAttribute ratioValue = parameter.GetAttribute(RATIOVALUE_ATTRIBUTE);
                IExtendedAttribute noOfDecimals = parameter.GetAttribute(NOOFDECIMALS_ATTRIBUTE);
                // A parameter without RatioValue or NoOfDecimals is checked on the value as given.
                if (ratioValue != null && noOfDecimals != null)
                {
                    // Non-numeric input makes Convert.ToSingle throw; this method does not catch
                    // it, so the exception reaches the caller.
                    float value = Convert.ToSingle(editModeValueToCheck, CultureInfo.InvariantCulture);
                    float ratio = Convert.ToSingle(ratioValue.AsDisplayedValue(), CultureInfo.InvariantCulture);
                    int decimals = Convert.ToInt32(noOfDecimals.AsDisplayedValue(), CultureInfo.InvariantCulture);
                    editModeValueToCheck = Math.Round((value / ratio), decimals).ToString(CultureInfo.InvariantCulture);
                }
            }
            // Parameters without ratio data, and attributes whose parent is not a parameter, are
            // passed to the base check as typed.
            isValueInRange = base.IsValueInRangeOfAttribute(relatedAttribute, editModeValueToCheck);

            return isValueInRange;
        }

        

        #endregion

    }
}
