/*
 * Intercepts edits to parameter attribute values before the base parameters-manager write, and
 * reacts to changed parameters by adjusting related parameters, allowed value lists and menu
 * functions. WriteEditModeValueToAttribute first pushes fixed companion values for parameters
 * 03096 and 03100. It then checks or reshapes the entered text: IP-address fallback, step rounding
 * with a display ratio, CT ratio limits and network control type. Only when every check passes
 * does it hand the trimmed text to the base class, and it signals a refusal by returning false,
 * sometimes after an information dialog. The private helpers work on the IConfiguration that owns
 * the changed parameter, look up sibling parameters by id, and share systemDevice and the
 * is455Modified flag with the rest of the partial class. IsDevicePasswordProtected opens its own
 * device connection, reads one register and disconnects, in that order.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Forms;
using RENLAVO.FM;
using RENLAVO.SysDev.Architecture;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Attributes.Ranges;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Parameters;
using TeSysTResources.Properties;
using TeSysTUtilities;

namespace TeSysTSystemServices.Common
{
    /// <summary>
    /// This class manages specifics operations when value of attribute are modified.
    /// </summary>
    public partial class TeSysTParametersManagerServices : ParametersManager.Services.ParametersManagerServices
    {
        /// <summary>
        /// Fonction assurant le changement de la valeur d'un attribut à partir de la valeur du component.
        /// </summary>
        /// <param name="sender">Object derrière lequel se cache la valeur à changer.</param>
        /// <param name="relatedAttribute">Attribut contenant la valeur à modifier.</param>
        /// <param name="newEditModeValue">Nouvelle valeur à mettre dans l'attribut.</param>
        protected override bool WriteEditModeValueToAttribute(object sender, ParametersManager.Valorizations.Attributes.IAttribute relatedAttribute, string newEditModeValue)
        {
            // A null attribute is refused before anything is read. Every later step expects an
            // attribute whose parent is an IParameter; the cast below sits outside the try block,
            // so any other parent throws to the caller.
            if (relatedAttribute == null)
                return false;
            IParameter relatedParameter = (IParameter)relatedAttribute.Parent;
            // Editing the Value of 03096 writes fixed numbers into the companion parameters
            // 03096_R and 03097_R. The choice comes from the sender's text, not from
            // newEditModeValue: exactly "200000 (100 Mbit/s)" gives 3 and 3392, while any other
            // text or a null sender gives ten times those, 30 and 33920. These writes happen
            // before the blank-input check, so they take effect even when this method later
            // returns false.
            if (relatedParameter.Id == "03096"
                && relatedAttribute.Id == "Value")
            {
                IConfiguration configuration = ((IParameter)relatedAttribute.Parent).Parent as IConfiguration;
                configuration.GetParameter("03096");
                if (sender != null && sender.ToString() == "200000 (100 Mbit/s)")
                {
                    configuration.GetParameter("03096_R").GetAttribute(VALUE_ATTRIBUTE).ChangeFrom(this, 3);
                    configuration.GetParameter("03097_R").GetAttribute(VALUE_ATTRIBUTE).ChangeFrom(this, 3392);
                }
                else
                {
                    configuration.GetParameter("03096_R").GetAttribute(VALUE_ATTRIBUTE).ChangeFrom(this, 30);
                    configuration.GetParameter("03097_R").GetAttribute(VALUE_ATTRIBUTE).ChangeFrom(this, 33920);
                }
            }

            // Same rule for 03100, feeding 03100_R and 03101_R with the same pairs of numbers; a
            // parameter has one id, so at most one of these two blocks runs per call.
            if (relatedParameter.Id == "03100"
               && relatedAttribute.Id == "Value")
            {
                IConfiguration configuration = ((IParameter)relatedAttribute.Parent).Parent as IConfiguration;
                IParameter param = configuration.GetParameter("03100");
                var string_value = param.GetAttribute("Value").AsString();
                // The unboxing cast needs the stored object to be a boxed ushort; any other type
                // throws InvalidCastException here, outside the try.
                var uint_value = (ushort)param.GetAttribute("Value").AsObject();

                if (sender != null && sender.ToString() == "200000 (100 Mbit/s)")
                {
                    configuration.GetParameter("03100_R").GetAttribute(VALUE_ATTRIBUTE).ChangeFrom(this, 3);
                    configuration.GetParameter("03101_R").GetAttribute(VALUE_ATTRIBUTE).ChangeFrom(this, 3392);
                }
                else
                {
                    configuration.GetParameter("03100_R").GetAttribute(VALUE_ATTRIBUTE).ChangeFrom(this, 30);
                    configuration.GetParameter("03101_R").GetAttribute(VALUE_ATTRIBUTE).ChangeFrom(this, 33920);
                }
            }

            // Empty or whitespace-only input is refused without reaching the base write, so the
            // attribute keeps its current value.
            if (string.IsNullOrEmpty(newEditModeValue.Trim()))
                return false;

            // Everything inside this try is parsing and lookups; a format error, a missing
            // attribute or any other exception is caught below and becomes a refused edit instead
            // of propagating.
            try
            {
                IElement element = relatedAttribute.Parent;

                if (element != null && typeof(IParameter).IsAssignableFrom((element).GetType()))
                {
                    IParameter parameter = (IParameter)element;
                    IExtendedAttribute ratioAttr = parameter.GetAttribute(RATIOVALUE_ATTRIBUTE);
                    IExtendedAttribute numberOfDecimalsAttr = parameter.GetAttribute(NOOFDECIMALS_ATTRIBUTE);
                    IExtendedAttribute stepValueAttr = parameter.GetAttribute(STEPVALUE_ATTRIBUTE);
                    IExtendedAttribute structNameAttr = parameter.GetAttribute(STRUCT_NAME_ATTRIBUTE);
                    // A struct-name attribute takes precedence over the ratio branch: such
                    // parameters skip step rounding and CT checks entirely, and only the
                    // IP-address struct is validated, with an invalid entry replaced by the
                    // attribute's current text.
                    if (structNameAttr != null)//IPAddress
                    {
                        if (structNameAttr.AsString() == IPADDRESS_STRUCTNAME)
                        {
                            //If user enters invalid IP , Ignore the vaule and set with initial value
                            if (IPAddressUtilities.ISValidIPAddress(newEditModeValue) == false)
                                newEditModeValue = relatedAttribute.AsString();
                        }
                    }
                    else if (ratioAttr != null && numberOfDecimalsAttr != null)
                    {
                        // Ratio branch: the entered text is treated as a display value (raw value
                        // times ratio) and turned back into a whole raw value that lands on a step
                        // boundary. Parsing uses the invariant culture whatever the UI culture is,
                        // so a dot is the decimal separator.
                        float enteredValue = Convert.ToSingle(newEditModeValue, CultureInfo.InvariantCulture);
                        float ratioValue = Convert.ToSingle(ratioAttr.AsDisplayedValue(), CultureInfo.InvariantCulture);
                        // numberOfDecimals is fixed at 0, so the final value is always rounded to
                        // a whole number; the decimals attribute only matters as a presence check
                        // in the condition above.
                        int numberOfDecimals = 0;
                        int stepValue = Convert.ToInt32(stepValueAttr.AsDisplayedValue(), CultureInfo.InvariantCulture);
                        // stepCount is how many steps of (step times ratio) fit in the entered
                        // value. It goes through a string round trip and is rounded to two
                        // decimals before the ceiling below, so float noise such as 10.0000004
                        // counts as 10 steps instead of being pushed up to 11.
                        double stepCount = Math.Round(Double.Parse((enteredValue / (stepValue * ratioValue)).ToString(CultureInfo.InvariantCulture), CultureInfo.InvariantCulture), 2, MidpointRounding.ToEven);
                        // Rounds up to the next whole step in display units. Example with step 10,
                        // ratio 1 and input 105: stepCount 10.5, ceiling 11, roundedValue 110.
                        double roundedValue = stepValue * ratioValue * Math.Ceiling(stepCount);
                        // Divides by the ratio to get back to raw units, then rounds to a whole
                        // number. Example with step 1, ratio 0.1 and input 12.34: stepCount 123.4,
                        // ceiling 124, display value 12.4, raw value 124, which becomes the text
                        // passed on.
                        roundedValue = Math.Round((double)(float.Parse(roundedValue.ToString(CultureInfo.InvariantCulture), CultureInfo.InvariantCulture) / ratioValue), numberOfDecimals);
                        // From here on newEditModeValue holds the raw value as whole-number text,
                        // which the CT checks below read with int.Parse.
                        newEditModeValue = roundedValue.ToString(CultureInfo.InvariantCulture);
                        IConfiguration configuration = parameter.Parent as IConfiguration;

                        #region CTRatio
                        // Each CT check pairs the edited current with its counterpart's stored
                        // value. The ratio is always primary divided by secondary, whichever side
                        // is being edited, and a failed check shows an information dialog and
                        // refuses the edit.
                        int primaryCTValue = 0;
                        int secondaryCTValue = 0;
                        if (configuration != null)
                        {
                            //"Primary line CT rated current"
                            if (element.Id == PARAMID_00628)
                            {
                                // Line CT primary: the new value is checked against the secondary
                                // value currently stored in PARAMID_00629.
                                IParameter secondaryCTParam = configuration.GetParameter(PARAMID_00629);
                                primaryCTValue = int.Parse(newEditModeValue, CultureInfo.InvariantCulture);
                                secondaryCTValue = int.Parse(secondaryCTParam.GetAttribute(VALUE_ATTRIBUTE).AsString(), CultureInfo.InvariantCulture);
                                // The limits 0.2 and 1000 are both inclusive. Example: primary 100
                                // and secondary 5 give ratio 20, which is accepted; primary 1 and
                                // secondary 10 give 0.1, which is below 0.2, so the dialog is
                                // shown.
                                decimal minRange = new decimal(0.2);
                                decimal maxRange = new decimal(1000);

                                if (!IsValidCTRatio(primaryCTValue, secondaryCTValue, minRange, maxRange))
                                {
                                    // The dialog title comes from MENUID_VALUEEDIT and its single
                                    // body line from REPORT_LCTRATIONOK, both looked up for the
                                    // current UI culture. Returning false after the dialog keeps
                                    // the base write from running.
                                    MsgConf message = new MsgConf(MsgIco.Information, MsgStyle.Ok, MsgBt.Ok,
                                                                            Resources.ResourceManager.GetString
                                                                            ("MENUID_VALUEEDIT",
                                                             System.Threading.Thread.CurrentThread.CurrentUICulture));
                                    List<string> listOfString = new List<string>();
                                    listOfString.Add(Resources.ResourceManager.GetString("REPORT_LCTRATIONOK",
                                         System.Threading.Thread.CurrentThread.CurrentUICulture));
                                    systemDevice.FunctionManager.DisplayMessageDialogBox(message, listOfString);
                                    return false;
                                }
                            }
                            if (element.Id == PARAMID_00629)//"Secondary line CT rated current"
                            {
                                // Line CT secondary: the stored primary is read from PARAMID_00628
                                // and the new value becomes the divisor, with the same 0.2 to 1000
                                // limits.
                                primaryCTValue = int.Parse(configuration.GetParameter(PARAMID_00628).GetAttribute(VALUE_ATTRIBUTE).AsString(), CultureInfo.InvariantCulture);
                                secondaryCTValue = int.Parse(newEditModeValue, CultureInfo.InvariantCulture);
                                decimal minRange = new decimal(0.2);
                                decimal maxRange = new decimal(1000);
                                if (!IsValidCTRatio(primaryCTValue, secondaryCTValue, minRange, maxRange))
                                {
                                    MsgConf message = new MsgConf(MsgIco.Information, MsgStyle.Ok, MsgBt.Ok,
                                                                            Resources.ResourceManager.GetString
                                                                            ("MENUID_VALUEEDIT",
                                                             System.Threading.Thread.CurrentThread.CurrentUICulture));
                                    List<string> listOfString = new List<string>();
                                    listOfString.Add(Resources.ResourceManager.GetString("REPORT_LCTRATIONOK",
                                         System.Threading.Thread.CurrentThread.CurrentUICulture));
                                    systemDevice.FunctionManager.DisplayMessageDialogBox(message, listOfString);
                                    return false;
                                }
                            }
                            // The zero sequence CT pair 00560/00561 uses wider limits, 1 to 2000,
                            // and reports with REPORT_ZCTRATIONOK instead.
                            if (element.Id == "00560")//"Zero sequence CT primary current";
                            {
                                IParameter secondaryCTParam = configuration.GetParameter("00561");
                                primaryCTValue = int.Parse(newEditModeValue, CultureInfo.InvariantCulture);
                                secondaryCTValue = int.Parse(secondaryCTParam.GetAttribute(VALUE_ATTRIBUTE).AsString(), CultureInfo.InvariantCulture);
                                decimal minRange = new decimal(1);
                                decimal maxRange = new decimal(2000);
                                if (!IsValidCTRatio(primaryCTValue, secondaryCTValue, minRange, maxRange))
                                {
                                    MsgConf message = new MsgConf(MsgIco.Information, MsgStyle.Ok, MsgBt.Ok,
                                                                            Resources.ResourceManager.GetString
                                                                            ("MENUID_VALUEEDIT",
                                                             System.Threading.Thread.CurrentThread.CurrentUICulture));
                                    List<string> listOfString = new List<string>();
                                    listOfString.Add(Resources.ResourceManager.GetString("REPORT_ZCTRATIONOK",
                                         System.Threading.Thread.CurrentThread.CurrentUICulture));
                                    systemDevice.FunctionManager.DisplayMessageDialogBox(message, listOfString);
                                    return false;
                                }
                            }
                            if (element.Id == "00561")//"Zero sequence CT secondary current"
                            {
                                // The primary is read from 00560 and the new secondary is the
                                // divisor. Example: primary 2000 and secondary 1 give 2000, still
                                // accepted because the upper bound is inclusive. A secondary of 0
                                // makes the division throw inside IsValidCTRatio, which then
                                // treats the pair as valid.
                                primaryCTValue = int.Parse(configuration.GetParameter("00560").GetAttribute(VALUE_ATTRIBUTE).AsString(), CultureInfo.InvariantCulture);
                                secondaryCTValue = int.Parse(newEditModeValue, CultureInfo.InvariantCulture);
                                decimal minRange = new decimal(1);
                                decimal maxRange = new decimal(2000);
                                if (!IsValidCTRatio(primaryCTValue, secondaryCTValue, minRange, maxRange))
                                {
                                    MsgConf message = new MsgConf(MsgIco.Information, MsgStyle.Ok, MsgBt.Ok,
                                                                            Resources.ResourceManager.GetString
                                                                            ("MENUID_VALUEEDIT",
                                                             System.Threading.Thread.CurrentThread.CurrentUICulture));
                                    List<string> listOfString = new List<string>();
                                    listOfString.Add(Resources.ResourceManager.GetString("REPORT_ZCTRATIONOK",
                                         System.Threading.Thread.CurrentThread.CurrentUICulture));
                                    systemDevice.FunctionManager.DisplayMessageDialogBox(message, listOfString);
                                    return false;
                                }
                            }

                            // The network control type rule applies only when the topology panel's
                            // NETWORK_PROTOCOL equals one of the two localized names
                            // DDT_PROTOCOL_CO or DDT_PROTOCOL_PB. It is reached only for
                            // parameters that have both ratio and decimals attributes and a parent
                            // configuration.
                            if (TeSysTTopologyInformationPanel.TeSysTTopologyInformationPanel.NETWORK_PROTOCOL.Equals(Resources.ResourceManager.GetString("DDT_PROTOCOL_CO",
                            System.Threading.Thread.CurrentThread.CurrentUICulture)) || TeSysTTopologyInformationPanel.TeSysTTopologyInformationPanel.NETWORK_PROTOCOL.Equals(Resources.ResourceManager.GetString("DDT_PROTOCOL_PB",
                             System.Threading.Thread.CurrentThread.CurrentUICulture)))
                            {
                                if (element.Id == "00696")//"Network control type"
                                {
                                    // For 00696, the value "0" or the DDT_MXNDEFPB_UNDEF text is
                                    // refused without a dialog. The comparison uses the value
                                    // after step rounding, so an input that rounds to 0 is refused
                                    // as well.
                                    if (newEditModeValue.Equals("0") || newEditModeValue.Equals(DDT_MXNDEFPB_UNDEF))
                                        return false;
                                }
                            }
                        }
                        #endregion
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception from parsing, lookups or the dialog is logged with its message and
                // the edit is refused; the base write is not attempted.
                Logger.Instance.LogMessage(this, ex.Message, DateTime.Now);
                return false;
            }
            // The value is trimmed only here, so the IP check above saw the untrimmed text. The
            // base class receives the trimmed, possibly rounded or replaced value, and its result
            // is returned unchanged.
            newEditModeValue = newEditModeValue.Trim();
            return base.WriteEditModeValueToAttribute(sender, relatedAttribute, newEditModeValue);
        }

        /// <summary>
        /// Method to check wheather device is password protected
        /// </summary>
        /// <returns>True if password protected</returns>
        private bool IsDevicePasswordProtected(ref string password)
        {
            bool isPwdEnable = false;
            // When no read/write helper can be created for the device, the method returns true and
            // leaves password untouched.
            IReadWriteUtils readWriteUtils = ReadWriteUtilsInstantiator.CreateRelInstance(systemDevice);
            if (readWriteUtils == null)
                return true;
            readWriteUtils.ConnectToDevice();
            ushort pwdRegValue = 0;
            readWriteUtils.ReadPasswordRegister(ref pwdRegValue);
            // Any non-zero register value counts as protected, and 0 as unprotected. The register
            // value is also handed back through password as decimal text; for example, 1234 gives
            // "1234".
            if (pwdRegValue == 0)
                isPwdEnable = false;
            else
                isPwdEnable = true;

            password = pwdRegValue.ToString();
            readWriteUtils.DisconnectFromDevice();
            return isPwdEnable;
        }

        /// <summary>
        /// Method to Validate CT Ratio
        /// </summary>
        /// <param name="firstParamValue">first CT Ratio Parameter Value</param>
        /// <param name="secondParamValue">second CT Ratio Parameter Value</param>
        /// <param name="minRange">Min Range for CT Ratio</param>
        /// <param name="maxRange">Max Range for CT Ratio</param>
        /// <returns>true if valid else false</returns>
        private bool IsValidCTRatio(int firstParamValue, int secondParamValue, decimal minRange, decimal maxRange)
        {
            try
            {
                // The first value is converted to decimal so the division is exact rather than
                // integer division. For example, 1 / 5 gives 0.2, which passes a minimum of 0.2
                // because both bounds are inclusive.
                decimal ratio = Convert.ToDecimal(firstParamValue) / secondParamValue;
                return ((minRange <= ratio) && (ratio <= maxRange));
            }
            catch (Exception ex)
            {
                Logger.Instance.LogMessage(this, ex.Message, DateTime.Now);
                return true;
            }
        }

        /// <summary>
        /// Method to Read SpecialValue attribute if not read MaxValue attribute
        /// </summary>
        /// <param name="relatedParameter">Parameter to return actual value</param>
        /// <returns>Actual Value for parameter</returns>
        private string GetActualValue(IParameter relatedParameter)
        {
            // Clamps the SpecialValue attribute into the MinValue to MaxValue range and returns it
            // as invariant text; an absent or non-numeric SpecialValue gives an empty string.
            string valueToReturn = string.Empty;
            IExtendedAttribute specialValue = relatedParameter.GetAttribute("SpecialValue");
            if (specialValue != null)
            {
                string spAsString = specialValue.AsDisplayedValue();
                float spValue = 0;
                if (float.TryParse(spAsString, NumberStyles.Float, CultureInfo.InvariantCulture, out spValue))
                {
                    IExtendedAttribute maxValue = relatedParameter.GetAttribute("MaxValue");
                    IExtendedAttribute minValue = relatedParameter.GetAttribute("MinValue");
                    float miValue = 0;
                    float maValue = 0;
                    // A missing bound stays 0, and it still takes part in the comparisons below.
                    if (minValue != null)
                        miValue = Convert.ToSingle(minValue.AsDisplayedValue(), CultureInfo.InvariantCulture);
                    if (maxValue != null)
                        maValue = Convert.ToSingle(maxValue.AsDisplayedValue(), CultureInfo.InvariantCulture);
                    // The minimum is tested first, so a value at or below it returns the minimum
                    // even if it is also at or above the maximum. Example: special 150 with min 0
                    // and max 100 gives "100"; special 40 gives "40".
                    if (spValue <= miValue)
                        valueToReturn = miValue.ToString(CultureInfo.InvariantCulture);
                    else if (spValue >= maValue)
                        valueToReturn = maValue.ToString(CultureInfo.InvariantCulture);
                    else
                        valueToReturn = spValue.ToString(CultureInfo.InvariantCulture);
                }
            }
            return valueToReturn;
        }

        /// <summary>
        /// Update Motor status register
        /// </summary>
        /// <param name="relatedParameter"></param>
        /// <param name="relatedAttribute"></param>
        private void UpdateMotorStatusRegister(IParameter relatedParameter, IAttribute relatedAttribute)
        {
            // The method reacts to the global status parameter, to 00455_M itself, or to any
            // parameter while is455Modified is still false. Once it has handled one Value change,
            // the flag stays set and only those two ids get through.
            if (relatedParameter.Id == MONITORINGLOBAL_STATUSID || relatedParameter.Id == "00455_M" || is455Modified == false)
            {
                if (relatedAttribute.Id == VALUE_ATTRIBUTE)
                {
                    is455Modified = true;
                    IConfiguration configuration = relatedParameter.Parent as IConfiguration;
                    if (configuration != null)
                    {
                        IParameter hmiStatusRegParam = configuration.GetParameter("00455_M");
                        IParameter statusRegParam = configuration.GetParameter(MONITORINGLOBAL_STATUSID);
                        if (hmiStatusRegParam != null && statusRegParam != null)
                        {
                            // The unboxing cast needs a boxed ushort. The status text written to
                            // 00455_M is derived from bits of this register.
                            ushort statusRegParamValue = (ushort)statusRegParam.GetAttribute(VALUE_ATTRIBUTE).AsObject();
                            var hmiStatusRegParamAttr = hmiStatusRegParam.GetAttribute(VALUE_ATTRIBUTE);
                            if (hmiStatusRegParamAttr != null)
                            {
                                // The branches are tried in order and together cover every
                                // register value. With the ready bit set, the starting bit and bit
                                // 1 choose READY, START or RUN; with the ready bit clear, the
                                // tripped bit chooses TRIP or NOTREADY. So TRIP is written only
                                // when the ready bit is clear.
                                if (RegisterUtilities.GetBitState(statusRegParamValue, SYSTEM_READY_BIT) == true
                                    && RegisterUtilities.GetBitState(statusRegParamValue, MOTOR_STARTING_BIT) == false
                                    && RegisterUtilities.GetBitState(statusRegParamValue, 1) == false)
                                {
                                    hmiStatusRegParamAttr.ChangeFrom(this, Resources.ResourceManager.GetString
                                                                          ("STATUS_READY",
                                                                          System.Threading.Thread.CurrentThread.CurrentUICulture));
                                    return;
                                }
                                else if (RegisterUtilities.GetBitState(statusRegParamValue, MOTOR_STARTING_BIT) == true
                                    && RegisterUtilities.GetBitState(statusRegParamValue, SYSTEM_READY_BIT) == true)
                                {
                                    hmiStatusRegParamAttr.ChangeFrom(this, Resources.ResourceManager.GetString
                                                                          ("STATUS_START",
                                                                          System.Threading.Thread.CurrentThread.CurrentUICulture));
                                    return;
                                }
                                else if (RegisterUtilities.GetBitState(statusRegParamValue, MOTOR_STARTING_BIT) == false
                                    && RegisterUtilities.GetBitState(statusRegParamValue, SYSTEM_READY_BIT) == true
                                    && RegisterUtilities.GetBitState(statusRegParamValue, 1) == true)
                                {
                                    hmiStatusRegParamAttr.ChangeFrom(this, Resources.ResourceManager.GetString
                                                                          ("STATUS_RUN",
                                                                          System.Threading.Thread.CurrentThread.CurrentUICulture));
                                    return;
                                }
                                else if (RegisterUtilities.GetBitState(statusRegParamValue, SYSTEM_TRIPPED_BIT) == true)
                                {
                                    hmiStatusRegParamAttr.ChangeFrom(this, Resources.ResourceManager.GetString
                                                                           ("STATUS_TRIP",
                                                                            System.Threading.Thread.CurrentThread.CurrentUICulture));
                                    return;
                                }

                                else if (RegisterUtilities.GetBitState(statusRegParamValue, SYSTEM_READY_BIT) == false
                                    && RegisterUtilities.GetBitState(statusRegParamValue, SYSTEM_TRIPPED_BIT) == false)
                                {
                                    hmiStatusRegParamAttr.ChangeFrom(this, Resources.ResourceManager.GetString
                                                                          ("STATUS_NOTREADY",
                                                                           System.Threading.Thread.CurrentThread.CurrentUICulture));
                                }

                            }
                        }
                    }
                }

            }
        }

        /// <summary>
        /// Method to Disable and Enable Parametermanager initialize FallBack for REV2W OUT,REV3 OUT and 2STP OUT.
        /// </summary>
        /// <param name="relatedParameter"></param>
        /// <param name="relatedAttribute"></param>
        private void UpdateFallBackSettings(IParameter relatedParameter, IAttribute relatedAttribute)
        {
            // Only a Value change of PARAM_540 rebuilds the allowed values of the two fallback
            // parameters 00682 and 00645, based on the operating mode text now stored.
            if (relatedParameter.Id == PARAM_540)
            {
                if (relatedAttribute.Id == VALUE_ATTRIBUTE)//MotorType
                {
                    IConfiguration configuration = relatedParameter.Parent as IConfiguration;
                    if (configuration != null)
                    {
                        IParameter ulPlcFallBackParam = configuration.GetParameter("00682");
                        IParameter plcFallBackCommandParam = configuration.GetParameter("00645");
                        IParameter operationModeParam = configuration.GetParameter(PARAM_540);
                        // OperatiionOption stays true only if none of the three mode groups below
                        // matched; in that case the minimal HOLD and LO1LO2OFF list is applied.
                        bool OperatiionOption = true;
                        if (ulPlcFallBackParam != null && plcFallBackCommandParam != null && operationModeParam != null)
                        {
                            string operationTypeStr = operationModeParam.GetAttribute(VALUE_ATTRIBUTE).AsString();
                            // The numeric form is needed for the 256-or-more test below, and
                            // unboxing it needs a boxed ushort.
                            ushort operationTypeInt = (ushort)operationModeParam.GetAttribute(VALUE_ATTRIBUTE).AsObject();
                            if (operationTypeStr.Equals("OPMOD_2STP2W") || operationTypeStr.Equals("OPMOD_2STP3W"))
                            {
                                // Two-step modes get HOLD, RUN and LO1LO2OFF. Only the
                                // dictionary's values are used by UpdateFallbackSetting; the
                                // integer keys are never read.
                                Dictionary<int, string> possibleValuesDico = new Dictionary<int, string>();
                                possibleValuesDico.Add(0, "FALLBACKOUT_HOLD");
                                possibleValuesDico.Add(1, "FALLBACKOUT_RUN");
                                possibleValuesDico.Add(2, "FALLBACKOUT_LO1LO2OFF");
                                UpdateFallbackSetting(ulPlcFallBackParam, possibleValuesDico);
                                UpdateFallbackSetting(plcFallBackCommandParam, possibleValuesDico);
                                OperatiionOption = false;//Stop Going For further operations
                            }
                            // Any numeric mode of 256 or more joins this group whatever its text.
                            // The groups are separate ifs and each call rebuilds the range from
                            // scratch, so if more than one group matched, the last one's list is
                            // what remains.
                            if (operationTypeStr.Equals("OPMOD_THO2W") || operationTypeStr.Equals("OPMOD_THO3W") || operationTypeStr.Equals("OPMOD_INDEP2W")
                                || operationTypeStr.Equals("OPMOD_INDEP3W") || operationTypeInt >= 256)
                            {
                                Dictionary<int, string> possibleValuesDico = new Dictionary<int, string>();
                                possibleValuesDico.Add(0, "FALLBACKOUT_HOLD");
                                possibleValuesDico.Add(1, "FALLBACKOUT_LO1LO2OFF");
                                possibleValuesDico.Add(2, "FALLBACKOUT_LO1LO2ON");
                                possibleValuesDico.Add(3, "FALLBACKOUT_LO1ON");
                                possibleValuesDico.Add(4, "FALLBACKOUT_LO2ON");
                                UpdateFallbackSetting(ulPlcFallBackParam, possibleValuesDico);
                                UpdateFallbackSetting(plcFallBackCommandParam, possibleValuesDico);
                                OperatiionOption = false;//Stop Going For further operations
                            }
                            // Reverser and two-speed modes get four values, without LO1LO2ON.
                            if (operationTypeStr.Equals(OPMOD_REV2W) || operationTypeStr.Equals(OPMOD_REV3W)
                                || operationTypeStr.Equals("OPMOD_2SPD2W") || operationTypeStr.Equals("OPMOD_2SPD3W"))
                            {
                                Dictionary<int, string> possibleValuesDico = new Dictionary<int, string>();
                                possibleValuesDico.Add(0, "FALLBACKOUT_HOLD");
                                possibleValuesDico.Add(1, "FALLBACKOUT_LO1LO2OFF");
                                possibleValuesDico.Add(2, "FALLBACKOUT_LO1ON");
                                possibleValuesDico.Add(3, "FALLBACKOUT_LO2ON");
                                UpdateFallbackSetting(ulPlcFallBackParam, possibleValuesDico);
                                UpdateFallbackSetting(plcFallBackCommandParam, possibleValuesDico);
                                OperatiionOption = false;//Stop Going For further operations
                            }
                            if (OperatiionOption == true)
                            {
                                Dictionary<int, string> possibleValuesDico = new Dictionary<int, string>();
                                possibleValuesDico.Add(0, "FALLBACKOUT_HOLD");
                                possibleValuesDico.Add(1, "FALLBACKOUT_LO1LO2OFF");
                                UpdateFallbackSetting(ulPlcFallBackParam, possibleValuesDico);
                                UpdateFallbackSetting(plcFallBackCommandParam, possibleValuesDico);
                            }
                        }

                    }
                }
            }
        }

        /// <summary>
        /// Method to Update Fallback Setting
        /// </summary>
        /// <param name="param">Setting parameter</param>
        /// <param name="dicoPossibleValues">dictionary with key and values</param>
        private void UpdateFallbackSetting(IParameter param, Dictionary<int, string> dicoPossibleValues)
        {
            // A null parameter is ignored. Otherwise, the Value attribute's range keeps its
            // non-set allowed ranges, loses every set (enumerated) value, and receives the given
            // texts as its new allowed values.
            if (param != null)
            {
                IExtendedAttribute attribute = param.GetAttribute(VALUE_ATTRIBUTE);
                List<IValueRange> valueRangeList = new List<IValueRange>();
                IRange range = attribute.Range;
                // Non-set ranges are copied out first because range.Clear() below removes both
                // kinds.
                foreach (IValueRange allowedVal in attribute.Range.AllowedValues)
                {

                    if (!(allowedVal is ISetRange))//Take backup of range which is not Enum Range i.e. set range
                        valueRangeList.Add(allowedVal);
                }
                range.Clear();
                // The saved ranges are added back before the new texts, so the range ends up with
                // the old non-set ranges followed by the enumerated values from the dictionary.
                foreach (IValueRange vRanges in valueRangeList)
                {
                    range.AddAllowedRange(vRanges);
                }
                foreach (string allowedVal in dicoPossibleValues.Values)
                {
                    range.AddAllowedValue(allowedVal);
                }
            }
        }

        /// <summary>
        /// This method enables or disables the Run2, TransferDeviceToParamServer, TransferParamServerToDevice
        /// and password functions according to the modified parameter
        /// </summary>
        /// <param name="relatedParameter"></param>
        /// <param name="relatedAttribute"></param>
        private void DisableEnableMenu(IParameter relatedParameter, IAttribute relatedAttribute)
        {
            // Run2 is enabled only for the two reverser modes. The network check further down runs
            // afterwards, so a network channel disables Run2 again even in a reverser mode.
            string[] optionalUnLinkFunctionList = new string[1] { "Run2" };
            #region Optional Run2
            if (relatedParameter.Id == PARAM_540)
            {
                if (relatedAttribute.Id == VALUE_ATTRIBUTE)// UL Operation Type
                {
                    IConfiguration configuration = relatedParameter.Parent as IConfiguration;
                    if (configuration != null)
                    {
                        IParameter operationModeParam = configuration.GetParameter(PARAM_540);
                        if (operationModeParam != null)
                        {
                            string operationModeStrValue = operationModeParam.GetAttribute(VALUE_ATTRIBUTE).AsString();
                            if (operationModeStrValue != null)
                            {
                                if (operationModeStrValue == OPMOD_REV2W || operationModeStrValue == OPMOD_REV3W)//Reverser
                                {
                                    systemDevice.FunctionManager.EnableFunctions(optionalUnLinkFunctionList);
                                }
                                else
                                {
                                    systemDevice.FunctionManager.DisableFunctions(optionalUnLinkFunctionList);
                                }
                            }
                            // This check only ever disables; when the channel is not
                            // CHANNELID_NET, the state set just above is left as it is.
                            IParameter commChannelIDParameter = configuration.GetParameter(PARAMID_00510);
                            if (commChannelIDParameter != null)//Network
                            {
                                string commChannelIDValue = commChannelIDParameter.GetAttribute(VALUE_ATTRIBUTE).AsString();
                                if (!string.IsNullOrEmpty(commChannelIDValue) && commChannelIDValue.Equals(CHANNELID_NET))
                                {
                                    systemDevice.FunctionManager.DisableFunctions(optionalUnLinkFunctionList);
                                }
                            }
                        }
                    }
                }
            }
            #endregion
            string[] transferDeviceToParamServerfunctionList = new string[1] { "TransferDeviceToParamServer" };
            string[] transferParamServerToDevicefunctionList = new string[1] { "TransferParamServerToDevice" };

            #region Parameter Modified: ConfID && Status Register
            // && binds tighter than ||, so this is true when the Value of CONFID, of the global
            // status parameter or of PARAM_690 changed.
            if (relatedParameter.Id == CONFID && relatedAttribute.Id == VALUE_ATTRIBUTE || (relatedParameter.Id == MONITORINGLOBAL_STATUSID && relatedAttribute.Id == VALUE_ATTRIBUTE || relatedParameter.Id == PARAM_690 && relatedAttribute.Id == VALUE_ATTRIBUTE))
            {
                IConfiguration configuration = relatedParameter.Parent as IConfiguration;
                if (configuration != null)
                {
                    string Attributes = configuration.GetParameter("00064").GetAttribute(VALUE_ATTRIBUTE).AsString();

                    IParameter confIDParameter = configuration.GetParameter(CONFID);
                    IParameter statusParameter = configuration.GetParameter(MONITORINGLOBAL_STATUSID);

                    #region Enable TransferDeviceToPC & TransfertPCToDevice Functions
                    IParameter param690 = configuration.GetParameter(PARAM_690);
                    // Both transfer functions are enabled unconditionally once a parent
                    // configuration is found; nothing in this method disables them.
                    systemDevice.FunctionManager.EnableFunctions(transferDeviceToParamServerfunctionList);
                    systemDevice.FunctionManager.EnableFunctions(transferParamServerToDevicefunctionList);
                    #endregion
                }
            }
            #endregion

            #region Password Menu Enable/Disable
            // The password entries are refreshed only while the connection-status attribute reads
            // STATUS_ONLINE; when offline, their current state is left alone. The device is
            // queried live through IsDevicePasswordProtected.
            if (relatedParameter.Id == PASSWORDID && relatedAttribute.Id == VALUE_ATTRIBUTE)
            {
                string password = string.Empty;
                string[] createPasswordList = new string[1] { "CreatePassword" };
                string[] managePasswordList = new string[2] { "ModifyPassword", "DeletePassword" };

                if (systemDevice.ExtraDataParametersManager.GetAttribute(CONNECTION_STATUS_ATTRIBUT_PATH).AsString().Equals(STATUS_ONLINE))
                {
                    // A protected device offers Modify and Delete and hides Create, and an
                    // unprotected one the reverse, so exactly one of the two lists is enabled. If
                    // no read/write helper can be created, the device counts as protected here.
                    if (IsDevicePasswordProtected(ref password))
                    {
                        systemDevice.FunctionManager.EnableFunctions(managePasswordList);
                        systemDevice.functionManager.DisableFunctions(createPasswordList);
                    }


                    else
                    {
                        systemDevice.FunctionManager.EnableFunctions(createPasswordList);
                        systemDevice.functionManager.DisableFunctions(managePasswordList);

                    }
                }


            }
            #endregion
        }

        /// <summary>
        /// This method is used to Disable the Fault Reset function if Monitoring Has No Fault
        /// </summary>
        /// <param name="relatedParameter"></param>
        /// <param name="relatedAttribute"></param>
        private void DisableEnableFaultResetMenu(IParameter relatedParameter, IAttribute relatedAttribute)
        {
            string[] faultResetFunctionList = new string[1] { "FaultReset" };
            // Only a Value change of the global status parameter updates FaultReset; the register
            // value is re-read from the configuration, and it must be a boxed ushort.
            if (relatedParameter.Id == MONITORINGLOBAL_STATUSID && relatedAttribute.Id == VALUE_ATTRIBUTE)
            {
                IConfiguration configuration = relatedParameter.Parent as IConfiguration;
                if (configuration != null)
                {
                    IParameter statusParameter = configuration.GetParameter(MONITORINGLOBAL_STATUSID);
                    if (statusParameter != null)
                    {
                        // Bit 5 of the status register set enables FaultReset, and clear disables
                        // it, so the menu always follows the latest register value.
                        if (RegisterUtilities.GetBitState((ushort)statusParameter.GetAttribute(VALUE_ATTRIBUTE).AsObject(), 5) == true)
                        {
                            #region EnableFunction: FaultReset
                            systemDevice.FunctionManager.EnableFunctions(faultResetFunctionList);
                            #endregion
                        }
                        else
                        {
                            #region DisableFunction: FaultReset
                            systemDevice.FunctionManager.DisableFunctions(faultResetFunctionList);
                            #endregion
                        }
                    }
                }
            }
        }

    }
}
