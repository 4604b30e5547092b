/*
 * Reacts to a change of any attribute of a parameter and keeps the rest of the device model
 * consistent with it. It first passes the change to menu, status-bar and settings helpers. It then
 * keeps a structured parameter's word attributes and its main value in step, in either direction.
 * Next it runs id-specific rules that copy, clamp or flag values on related parameters in the same
 * configuration. Last it recomputes calibration values, refreshes menu visibility and sets the
 * process-modified flag. Two shared flags, bInitiatedByMainParam and bInitiatedByDepParams, stop
 * the two structure branches from re-entering each other when their own writes raise this handler
 * again.
 */
using System;
using System.Text;
using System.Globalization;
using System.Security;
using System.Windows.Forms;
using System.Reflection;
using ArchitectureLayer;
using ArchitectureLayer.Services;
using RENLAVO.SysDev.Architecture;
using TeSysTUtilities;
using ParametersManager.Architecture;
using ParametersManager.Services;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Parameters;
using KernelInterfaces;
using System.Collections.Generic;
namespace TeSysTSystemServices.Common
{
    public partial class TeSysTParametersManagerServices : ParametersManagerServices
    {
        /// <summary>
        /// Called when the value of an attribute is changed.
        /// </summary>
        protected override void OnAttributeValueChanged(object sender, ParametersManager.Valorizations.Attributes.IAttribute relatedAttribute)
        {
            // Only attributes owned by a parameter are handled; a change on an attribute whose
            // parent is null or is not an IParameter returns without doing anything.
            IElement parent = relatedAttribute.Parent;
            if (parent != null && typeof(IParameter).IsAssignableFrom(parent.GetType()))
            {
                // Every later step looks up sibling parameters through this parameter's Parent
                // cast to IConfiguration, so those steps expect the parameter to sit directly in a
                // configuration.
                IParameter parameter = (IParameter)parent;
                IExtendedAttribute linkedAttr = parameter.GetAttribute(MONLINKED_ATTRIBUTE);

                /*If changes to the parameter files occur then enable/disable their menus */
                HideShowCommandMenuItem(parameter, relatedAttribute);

                /*If PS - FDT parameter changes, then disable the menus */
                DisableMenuOnStatusChange(parameter, relatedAttribute);

                /* if a status bar message exists for this parameter - SetStatusBarMessage*/
                SetStatusBarMessage(parameter, relatedAttribute);

                /*Set file menu enable or disable if multiple topologies*/
                DisableEnableMenu(parameter, relatedAttribute);

                // These helpers receive every change of every parameter, with no id or attribute
                // filter applied here, and they run before any of the id-specific rules below.
                UpdateFallBackSettings(parameter, relatedAttribute);

                UpdateMotorStatusRegister(parameter, relatedAttribute);

                // PARAMID_03072 also appears in the whitespace-removal list further down, so a
                // change to it goes through both RemoveSpaceFromSNMPSetAttribute here and
                // RemoveWhiteSpaces later.
                if (parameter.Id == PARAMID_03072)
                {
                    /* Remove all space character & blanks from the attribute SNMP SET READ COMMUNITY NAME attribute. */
                    RemoveSpaceFromSNMPSetAttribute(parameter, relatedAttribute);

                }

                /* Update the Motor Operating Time */
                if (parameter.Id == PARAMID_00119)
                {
                    UpdateMotorOperatingTime(parameter, relatedAttribute);
                }

                /*Update Enable - Disable fault reset menu */
                DisableEnableFaultResetMenu(parameter, relatedAttribute);

                // Runs for every change, after the fault reset menu update and before the
                // structure synchronisation.
                OnPhaseChange(parameter, relatedAttribute);

                /*Update Structure parameter from Base Parameter Value */
                IExtendedAttribute structuretypeattribute = parameter.GetAttribute(STRUCT_NAME_ATTRIBUTE);
                // Structure synchronisation applies only to parameters that carry a structure-name
                // attribute; the name picks the encoding and the size attribute gives how many
                // word attributes (prefix plus 1, 2, …) make up the value.
                if (structuretypeattribute != null)
                {
                    // Whenever the structure-name attribute exists, the size attribute must exist
                    // too, because AsString is called on it without a null check.
                    IExtendedAttribute counterAttr = parameter.GetAttribute(STRUCT_SIZE_ATTRIBUTE);
                    int structcounter = 0;
                    // If the size text is not a plain integer, TryParse leaves structcounter at 0
                    // and both loops below run zero times, so no words are read or written.
                    int.TryParse(counterAttr.AsString(), NumberStyles.Integer, CultureInfo.InvariantCulture, out structcounter);

                    string structurename = structuretypeattribute.AsString();

                    // Words-to-value direction: a change to any attribute whose id contains the
                    // word prefix rebuilds the main value, unless the change was itself caused by
                    // the value-to-words split below.
                    if (relatedAttribute.Id.Contains(STRUCT_VALUE_ATTRIBUTE_PREFIX) && !bInitiatedByMainParam)
                    {
                        // Only sbcompleteValue is written to the main value; the date-time parts
                        // are gathered in separate builders because the words hold them out of
                        // display order.
                        StringBuilder sbcompleteValue = new StringBuilder("");
                        StringBuilder sbyear = new StringBuilder("");
                        StringBuilder sbday = new StringBuilder("");
                        StringBuilder sbmonth = new StringBuilder("");
                        StringBuilder sbsec = new StringBuilder("");
                        StringBuilder sbmin = new StringBuilder("");
                        StringBuilder sbhour = new StringBuilder("");
                        // Holds the first word of a double-int across loop passes; the value is
                        // only appended once the second word has been read.
                        int dintvalue = 0;
                        // Word ids are 1-based; a word attribute that is missing is skipped, and
                        // for the fixed-layout encodings that also skips the step that word would
                        // have added.
                        for (int i = 1; i <= structcounter; i++)
                        {
                            StringBuilder structvalueid = new StringBuilder(STRUCT_VALUE_ATTRIBUTE_PREFIX);
                            IExtendedAttribute parameterValueAttribute = parameter.GetAttribute(structvalueid.Append(i).ToString());
                            if (parameterValueAttribute != null)
                            {
                                // Every branch unboxes AsObject() straight to ushort, so each word
                                // attribute must hold a boxed ushort; any other boxed type throws
                                // InvalidCastException.
                                if (structurename == DOUBLEINT_STRUCTNAME)
                                {
                                    ushort ilsb = (ushort)parameterValueAttribute.AsObject();
                                    switch (i)
                                    {
                                        case 1:
                                            // Word 1 is the high half. With 0x8000 or more the
                                            // shift sets the int sign bit, so the appended result
                                            // is negative; for example 0x8000 then 0x0000 gives
                                            // -2147483648.
                                            dintvalue = ilsb << 16;                                             
                                            break;
                                        case 2:
                                            // Word 2 is ORed in as the low half; for example words
                                            // 0x0001 and 0x0002 give 65538. Words beyond 2 are
                                            // ignored.
                                            dintvalue = dintvalue | ilsb;
                                            sbcompleteValue.Append(dintvalue);
                                            break;
                                    }
                                }

                                else if (structurename == IPADDRESS_STRUCTNAME)
                                {
                                    // IP address: each of the first two words contributes two
                                    // dotted fields, byte index 1 and then byte index 0, giving
                                    // four fields in all; the dot before word 2's fields is only
                                    // added when word 2 is present.
                                    ushort structattvalue = (ushort)parameterValueAttribute.AsObject();
                                    switch (i)
                                    {
                                        case 1:
                                            sbcompleteValue.Append(RegisterUtilities.GetByte(structattvalue, 1));
                                            sbcompleteValue.Append(".");
                                            sbcompleteValue.Append(RegisterUtilities.GetByte(structattvalue, 0));
                                            break;
                                        case 2:
                                            sbcompleteValue.Append(".");
                                            sbcompleteValue.Append(RegisterUtilities.GetByte(structattvalue, 1));
                                            sbcompleteValue.Append(".");
                                            sbcompleteValue.Append(RegisterUtilities.GetByte(structattvalue, 0));
                                            break;
                                    }
                                }

                                else if (structurename == MACADDRESS_STRUCTNAME)
                                {
                                    // MAC address: the first three words are written as hex with
                                    // no separators; any later words are ignored.
                                    ushort structattvalue = (ushort)parameterValueAttribute.AsObject();
                                    switch (i)
                                    {
                                        case 1:
                                            // The X4 format pads to four uppercase hex digits, so
                                            // 0x00A1 becomes "00A1" and three words always yield
                                            // 12 characters.
                                            sbcompleteValue.Append(String.Format("{0:X4}" , structattvalue));
                                            break;
                                        case 2:
                                            sbcompleteValue.Append(String.Format("{0:X4}" , structattvalue));
                                            break;
                                        case 3:
                                            sbcompleteValue.Append(String.Format("{0:X4}" , structattvalue));;
                                            break;
                                    }
                                }

                                else if (structurename == DATETIME_STRUCTNAME)
                                {
                                    // Date-time: words 1 to 4 each hold two-digit or four-digit
                                    // fields, one nibble per digit, read high nibble index first.
                                    ushort structattvalue = (ushort)parameterValueAttribute.AsObject();
                                    switch (i)
                                    {
                                        case 1:
                                            // Word 1 contributes only the seconds, from nibble
                                            // indices 3 and 2; its nibbles 1 and 0 are not read.
                                            sbsec.Append(RegisterUtilities.GetNibble(structattvalue, 3));
                                            sbsec.Append(RegisterUtilities.GetNibble(structattvalue, 2));
                                            break;
                                        case 2:
                                            // Word 2 packs minutes in nibbles 1 and 0 and hours in
                                            // nibbles 3 and 2.
                                            sbmin.Append(RegisterUtilities.GetNibble(structattvalue, 1));
                                            sbmin.Append(RegisterUtilities.GetNibble(structattvalue, 0));
                                            sbhour.Append(RegisterUtilities.GetNibble(structattvalue, 3));
                                            sbhour.Append(RegisterUtilities.GetNibble(structattvalue, 2));
                                            break;
                                        case 3:
                                            sbday.Append(RegisterUtilities.GetNibble(structattvalue, 1));
                                            sbday.Append(RegisterUtilities.GetNibble(structattvalue, 0));
                                            sbmonth.Append(RegisterUtilities.GetNibble(structattvalue, 3));
                                            sbmonth.Append(RegisterUtilities.GetNibble(structattvalue, 2));
                                            break;
                                        // Only word 4 writes the final text, so if structcounter
                                        // is below 4 or word 4 is missing, the date-time result
                                        // stays empty.
                                        case 4:
                                            sbyear.Append(RegisterUtilities.GetNibble(structattvalue, 3));
                                            sbyear.Append(RegisterUtilities.GetNibble(structattvalue, 2));
                                            sbyear.Append(RegisterUtilities.GetNibble(structattvalue, 1));
                                            sbyear.Append(RegisterUtilities.GetNibble(structattvalue, 0));
                                            // Output order is day-month-year hour:min:sec, for
                                            // example "05-11-2021 14:30:09" when the nibbles give
                                            // those digits.
                                            sbcompleteValue.Append(sbday.ToString());
                                            sbcompleteValue.Append("-");
                                            sbcompleteValue.Append(sbmonth.ToString());
                                            sbcompleteValue.Append("-");
                                            sbcompleteValue.Append(sbyear.ToString());
                                            sbcompleteValue.Append(" ");
                                            sbcompleteValue.Append(sbhour.ToString());
                                            sbcompleteValue.Append(":");
                                            sbcompleteValue.Append(sbmin.ToString());
                                            sbcompleteValue.Append(":");
                                            sbcompleteValue.Append(sbsec.ToString());
                                            break;
                                    }
                                }

                                else
                                {
                                    // Any other structure name is treated as text: each word is
                                    // turned into characters by GetStringFromWord and appended in
                                    // word order.
                                    sbcompleteValue.Append(StringUtilities.GetStringFromWord((ushort)parameterValueAttribute.AsObject()));
                                }
                            }
                        }

                        // The rebuilt text goes to the main value attribute; when a parameter has
                        // no such attribute the rebuilt text is discarded.
                        IExtendedAttribute paramvalue = parameter.GetAttribute(VALUE_ATTRIBUTE);
                        if (paramvalue != null)
                        {
                            // The flag is raised around the write so that, if ChangeFrom raises
                            // this handler again for the main value, the value-to-words branch
                            // below is skipped instead of splitting the text back into the words.
                            bInitiatedByDepParams = true;

                            // Detects an enum data type by its base type's name starting with
                            // "Enum"; for those, the attribute's current value is written back to
                            // itself and the rebuilt text is not used.
                            if (paramvalue.DataType.GetType().BaseType != null && paramvalue.DataType.GetType().BaseType.Name.StartsWith("Enum"))
                            {
                                IAttribute parVal = parameter.GetAttribute(VALUE_ATTRIBUTE);
                                paramvalue.ChangeFrom(this, parVal.AsObject());
                            }

                            else
                            {
                                // Non-enum values receive the rebuilt text as a string, which may
                                // be empty when no word produced output.
                                paramvalue.ChangeFrom(this, sbcompleteValue.ToString());
                            }

                            // Cleared right after the write, so only changes raised during that
                            // write see the flag set.
                            bInitiatedByDepParams = false;
                        }
                    }
                    else if (relatedAttribute.Id == VALUE_ATTRIBUTE && !bInitiatedByDepParams)
                    {
                        // Value-to-words direction: a change to the main value, not caused by the
                        // branch above, splits its displayed text back into the word attributes.
                        String totalValue = relatedAttribute.AsDisplayedValue();
                        String structureValue = totalValue;

                        // Set for the whole loop so each word write, if it raises this handler
                        // again, does not rebuild the main value from a half-updated set of words.
                        bInitiatedByMainParam = true;
                        for (int index = 1; index <= structcounter; index++)
                        {
                            // Each word covers two positions of the source: word 1 takes positions
                            // 0 and 1, word 2 takes 2 and 3, and so on. They index characters for
                            // text and dotted fields for IP addresses.
                            int lowindex = ((index - 1) * 2);
                            int highindex = ((index - 1) * 2) + 1;

                            StringBuilder structvalueid = new StringBuilder(STRUCT_VALUE_ATTRIBUTE_PREFIX);
                            IExtendedAttribute parameterValueAttribute = parameter.GetAttribute(structvalueid.Append(index).ToString());

                            // The double-int branch only strips ':' from its local copies and
                            // writes nothing, so changing the main value of such a structure
                            // leaves its words untouched.
                            if (structurename == DOUBLEINT_STRUCTNAME)
                            {
                                if (index == 1)
                                {
                                    if (totalValue.Contains(":"))
                                        totalValue = totalValue.Replace(":", "");
                                }
                                else if (index == 2)
                                {
                                    if (structureValue.Contains(":"))
                                        structureValue = structureValue.Replace(":", "");
                                }
                            }

                            else if (structurename == IPADDRESS_STRUCTNAME)
                            {
                                // The address text should hold 2 × structcounter dotted fields.
                                // A missing field is treated as 0.
                                String[] ipSuffixes = totalValue.Split(new Char[] { '.' });
                                byte ipsuffix = 0, ipsuffix1 = 0;
                                byte.TryParse(lowindex < ipSuffixes.Length ? ipSuffixes[lowindex] : null, out ipsuffix);
                                byte.TryParse(highindex < ipSuffixes.Length ? ipSuffixes[highindex] : null, out ipsuffix1);

                                // Word 1 is built from fields 0 and 1 and word 2 from fields 2 and
                                // 3, each pair passed to GetWord in that order.
                                if (parameterValueAttribute != null)
                                    parameterValueAttribute.ChangeFrom(this, RegisterUtilities.GetWord(ipsuffix, ipsuffix1));
                            }

                            else if (structurename == MACADDRESS_STRUCTNAME)
                            {
                            }

                            else if (structurename == DATETIME_STRUCTNAME)
                            {
                            }

                            else
                            {
                                // Text branch: two characters per word. The chunk starts as two
                                // '\0' characters, which stay in place for any position past the
                                // end of the text.
                                char[] chunk = new char[2];
                                try
                                {
                                    // If the text is too short, CopyTo throws
                                    // ArgumentOutOfRangeException; for "ABCDE" and word 3 the
                                    // first copy gets 'E', the second throws, and the chunk is
                                    // {'E','\0'}.
                                    totalValue.CopyTo(lowindex, chunk, 0, 1);
                                    totalValue.CopyTo(highindex, chunk, 1, 1);

                                }
                                catch (Exception e)
                                {
                                    // The failure is only logged; the word is still written below
                                    // with whatever the chunk holds.
                                    Logger.Instance.LogMessage(this, e.Message, DateTime.Now);
                                }

                                // Word attributes that do not exist are skipped; their positions
                                // in the text are still consumed by the index arithmetic.
                                if (parameterValueAttribute != null)
                                    parameterValueAttribute.ChangeFrom(this, StringUtilities.GetWordFromChars(chunk));
                            }
                        }
                        // Cleared after all words are written, so later changes to word attributes
                        // rebuild the main value again.
                        bInitiatedByMainParam = false;
                    }
                }

                /*Set Logic Input Level and Logic Output Active Level */
                if (parameter.Id == PARAM_540)
                {
                    // The parameter is fetched again by id from the same configuration that
                    // relatedAttribute's owner belongs to.
                    IParameter param_540 = ((relatedAttribute.Parent as IParameter).Parent as IConfiguration).GetParameter(PARAM_540);
                    string bl540 = param_540.GetAttribute(VALUE_ATTRIBUTE).AsString();
                    ushort bl540value = (ushort)param_540.GetAttribute(VALUE_ATTRIBUTE).AsObject();
                    // The current value is unboxed as ushort and written back to the same
                    // attribute through ChangeFrom.
                    param_540.GetAttribute(VALUE_ATTRIBUTE).ChangeFrom(this, bl540value);
                }

                // Changing "03088" toggles its own ReadOnly property according to the hex text of
                // parameter "00074": anything other than "5732" makes it read-only.
                if (parameter.Id == "03088")
                {
                    string reg03066 = (parameter.Parent as IConfiguration).GetParameter("00074").GetAttribute(VALUE_ATTRIBUTE).AsHexString();
                    IParameter uiReg = (parameter.Parent as IConfiguration).GetParameter("03088");
                    if (reg03066 != "5732")
                        uiReg.GetAttribute(VALUE_ATTRIBUTE).GetProperty("ReadOnly").ChangeFrom(this, true);
                    else
                        uiReg.GetAttribute(VALUE_ATTRIBUTE).GetProperty("ReadOnly").ChangeFrom(this, false);
                }

                // A change to "00546" reacts to the sensor type stored in "00546.00", which is
                // read from the same configuration.
                if (parameter.Id == "00546")
                {
                    IParameter param_00546 = ((relatedAttribute.Parent as IParameter).Parent as IConfiguration).GetParameter("00546.00");
                    param_00546.GetAttribute(VALUE_ATTRIBUTE);

                    ushort ACTL_OP546 = (ushort)(param_00546.GetAttribute(VALUE_ATTRIBUTE)).AsObject();
                    param_00546.GetAttribute(VALUE_ATTRIBUTE).ChangeFrom(this, ACTL_OP546);

                    IParameter param_00549 = (parameter.Parent as IConfiguration).GetParameter("00549");
                    // Both values must be integer text in invariant culture; otherwise int.Parse
                    // throws, and nothing in this handler catches that here.
                    int temperature1 = int.Parse(param_00549.GetAttribute(VALUE_ATTRIBUTE).AsString(),
                        CultureInfo.InvariantCulture);

                    IParameter param_00550 = (parameter.Parent as IConfiguration).GetParameter("00550");
                    int temperature2 = int.Parse(param_00550.GetAttribute(VALUE_ATTRIBUTE).AsString(),
                        CultureInfo.InvariantCulture);

                    // For SENSOR_PTCBIN, the "_Dummy" copies of 00549 and 00550 are forced to
                    // "29000" and locked read-only.
                    if (param_00546.GetAttribute(VALUE_ATTRIBUTE).AsString() == "SENSOR_PTCBIN")
                    {
                        IParameter param_00549_dummy = (parameter.Parent as IConfiguration).GetParameter("00549_Dummy");
                        IParameter param_00550_dummy = (parameter.Parent as IConfiguration).GetParameter("00550_Dummy");
                        param_00549_dummy.GetAttribute(VALUE_ATTRIBUTE).ChangeFrom(this, "29000");
                        param_00550_dummy.GetAttribute(VALUE_ATTRIBUTE).ChangeFrom(this, "29000");
                        param_00549_dummy.GetAttribute(VALUE_ATTRIBUTE).GetProperty("ReadOnly").ChangeFrom(this, true);
                        param_00550_dummy.GetAttribute(VALUE_ATTRIBUTE).GetProperty("ReadOnly").ChangeFrom(this, true);
                    }

                    // For the two analogue sensor types, the real 00549 and 00550 are reset to
                    // "200" and made editable; any other sensor type changes none of the four
                    // parameters.
                    if ((param_00546.GetAttribute(VALUE_ATTRIBUTE).AsString() == "SENSOR_PTCANA")
                        || (param_00546.GetAttribute(VALUE_ATTRIBUTE).AsString() == "SENSOR_NTCANA"))
                    {
                        param_00549.GetAttribute(VALUE_ATTRIBUTE).ChangeFrom(this, "200");
                        param_00550.GetAttribute(VALUE_ATTRIBUTE).ChangeFrom(this, "200");
                        param_00549.GetAttribute(VALUE_ATTRIBUTE).GetProperty("ReadOnly").ChangeFrom(this, false);
                        param_00550.GetAttribute(VALUE_ATTRIBUTE).GetProperty("ReadOnly").ChangeFrom(this, false);
                    }
                }
                // Each "_R" parameter mirrors into its base parameter, whose id is one lower:
                // 03124_R feeds 03123, and so on.
                if ((parameter.Id == "03124_R") || (parameter.Id == "03128_R") ||
                    (parameter.Id == "03132_R") ||
                 (parameter.Id == "03136_R") || (parameter.Id == "03140_R"))
                {

                    string Value = parameter.GetAttribute(VALUE_ATTRIBUTE).AsString();
                    string ParamId = String.Empty;
                    // ParamId stays empty only for ids not listed, and the surrounding if already
                    // restricts the id to the five cases.
                    switch (parameter.Id)
                    {
                        case "03124_R": ParamId = "03123"; break;
                        case "03128_R": ParamId = "03127"; break;
                        case "03132_R": ParamId = "03131"; break;
                        case "03136_R": ParamId = "03135"; break;
                        case "03140_R": ParamId = "03139"; break;
                    }
                    // Only these nine exact decimal strings are copied, each as an int; any other
                    // value, including the same number written differently, leaves the target
                    // unchanged.
                    if (Value == "65535")
                        (((parameter.Parent as IConfiguration).GetParameter(ParamId)).GetAttribute(VALUE_ATTRIBUTE)).ChangeFrom(this, 65535);

                    if (Value == "65534")
                        (((parameter.Parent as IConfiguration).GetParameter(ParamId)).GetAttribute(VALUE_ATTRIBUTE)).ChangeFrom(this, 65534);

                    if (Value == "65532")
                        (((parameter.Parent as IConfiguration).GetParameter(ParamId)).GetAttribute(VALUE_ATTRIBUTE)).ChangeFrom(this, 65532);

                    if (Value == "65528")
                        (((parameter.Parent as IConfiguration).GetParameter(ParamId)).GetAttribute(VALUE_ATTRIBUTE)).ChangeFrom(this, 65528);

                    if (Value == "65520")
                        (((parameter.Parent as IConfiguration).GetParameter(ParamId)).GetAttribute(VALUE_ATTRIBUTE)).ChangeFrom(this, 65520);

                    if (Value == "65504")
                        (((parameter.Parent as IConfiguration).GetParameter(ParamId)).GetAttribute(VALUE_ATTRIBUTE)).ChangeFrom(this, 65504);

                    if (Value == "65472")
                        (((parameter.Parent as IConfiguration).GetParameter(ParamId)).GetAttribute(VALUE_ATTRIBUTE)).ChangeFrom(this, 65472);

                    if (Value == "65408")
                        (((parameter.Parent as IConfiguration).GetParameter(ParamId)).GetAttribute(VALUE_ATTRIBUTE)).ChangeFrom(this, 65408);

                    if (Value == "65280")
                        (((parameter.Parent as IConfiguration).GetParameter(ParamId)).GetAttribute(VALUE_ATTRIBUTE)).ChangeFrom(this, 65280);
                }
                // Either register changing re-evaluates the flag in "03096" from both registers'
                // current values together.
                if ((parameter.Id == "03096_R") || (parameter.Id == "03097_R"))
                {
                    //For TPS(ADC2) Highres,lowres calibration done flag
                    IConfiguration iParentConfiguration = (relatedAttribute.Parent as IParameter).Parent as IConfiguration;
                    
                    IParameter reg_highRes = iParentConfiguration.GetParameter("03096_R");
                    IParameter reg_lowRes = iParentConfiguration.GetParameter("03097_R");
                    IParameter calibrationDoneFlag = iParentConfiguration.GetParameter("03096");
                    // Both register values are unboxed as ushort, so each must hold a boxed
                    // ushort.
                    ushort highResRegValue = (ushort)(reg_highRes.GetAttribute(VALUE_ATTRIBUTE)).AsObject();
                    ushort lowResRegValue = (ushort)(reg_lowRes.GetAttribute(VALUE_ATTRIBUTE)).AsObject();
                    // The flag is 1 only when both registers hold exactly 30 and 33920; every
                    // other combination writes 0.
                    if (highResRegValue == 30 && lowResRegValue == 33920)
                    {
                        calibrationDoneFlag.GetAttribute(VALUE_ATTRIBUTE).ChangeFrom(this, 1);
                    }
                    else
                    {
                        calibrationDoneFlag.GetAttribute(VALUE_ATTRIBUTE).ChangeFrom(this, 0);
                    }
                }

                // The same pair test as above for registers "03100_R" and "03101_R", driving the
                // flag in "03100".
                if ((parameter.Id == "03100_R") || (parameter.Id == "03101_R"))
                {
                    //For Current ADC Coarse and Fine gain calibration done flag
                    IConfiguration iParentConfiguration = (relatedAttribute.Parent as IParameter).Parent as IConfiguration;

                    IParameter calibrationDoneFlag = iParentConfiguration.GetParameter("03100");
                    // Reads through parameter.Parent, which is the same configuration as
                    // iParentConfiguration.
                    ushort coarseGainRegValue = (ushort)((parameter.Parent as IConfiguration).GetParameter("03100_R").GetAttribute(VALUE_ATTRIBUTE)).AsObject();
                    ushort fineGainRegValue = (ushort)((parameter.Parent as IConfiguration).GetParameter("03101_R").GetAttribute(VALUE_ATTRIBUTE)).AsObject();
                    if (coarseGainRegValue == 30 && fineGainRegValue == 33920)
                    {
                        calibrationDoneFlag.GetAttribute(VALUE_ATTRIBUTE).ChangeFrom(this, 1);
                    }
                    else
                    {
                        calibrationDoneFlag.GetAttribute(VALUE_ATTRIBUTE).ChangeFrom(this, 0);
                    }
                }


                // An else-if chain: at most one of these copies runs per change. Each copies this
                // parameter's value, parsed as an invariant integer, into one linked display or
                // enum parameter.
                if (parameter.Id == "00451_M")
                {
                    IConfiguration iParentConfiguration = parameter.Parent as IConfiguration;
                    if (iParentConfiguration != null)
                    {
                        IParameter connectedParam00451 = iParentConfiguration.GetParameter("SCREEN_MONDEV_00451_TCOL_FLT");
                        if (connectedParam00451 != null)
                        {
                            // A value that is not integer text makes int.Parse throw; a missing
                            // configuration or linked parameter silently skips the copy.
                            int paramValue = int.Parse(parameter.GetAttribute(VALUE_ATTRIBUTE).AsString(), CultureInfo.InvariantCulture); ;
                            connectedParam00451.GetAttribute(VALUE_ATTRIBUTE).ChangeFrom(this, paramValue);
                        }
                    }
                }
                else if (parameter.Id == "00150VAL_10")
                {
                    IConfiguration iParentConfiguration = parameter.Parent as IConfiguration;
                    if (iParentConfiguration != null)
                    {
                        IParameter connectedParam00150 = iParentConfiguration.GetParameter("00150VAL_ENUM");
                        if (connectedParam00150 != null)
                        {
                            int paramValue = int.Parse(parameter.GetAttribute(VALUE_ATTRIBUTE).AsString(), CultureInfo.InvariantCulture);
                            connectedParam00150.GetAttribute(VALUE_ATTRIBUTE).ChangeFrom(this, paramValue);
                        }
                    }
                }
                else if (parameter.Id == "00180VAL_10")
                {
                    IConfiguration iParentConfiguration = parameter.Parent as IConfiguration;
                    if (iParentConfiguration != null)
                    {
                        IParameter connectedParam00180 = iParentConfiguration.GetParameter("00180VAL_ENUM");
                        if (connectedParam00180 != null)
                        {
                            int paramValue = int.Parse(parameter.GetAttribute(VALUE_ATTRIBUTE).AsString(), CultureInfo.InvariantCulture); ;
                            connectedParam00180.GetAttribute(VALUE_ATTRIBUTE).ChangeFrom(this, paramValue);
                        }
                    }

                }
                else if (parameter.Id == "00210VAL_10")
                {
                    IConfiguration iParentConfiguration = parameter.Parent as IConfiguration;
                    if (iParentConfiguration != null)
                    {
                        IParameter connectedParam00210 = iParentConfiguration.GetParameter("00210VAL_ENUM");
                        if (connectedParam00210 != null)
                        {
                            int paramValue = int.Parse(parameter.GetAttribute(VALUE_ATTRIBUTE).AsString(), CultureInfo.InvariantCulture); ;
                            connectedParam00210.GetAttribute(VALUE_ATTRIBUTE).ChangeFrom(this, paramValue);
                        }
                    }

                }
                else if (parameter.Id == "00240VAL_10")
                {
                    IConfiguration iParentConfiguration = parameter.Parent as IConfiguration;
                    if (iParentConfiguration != null)
                    {
                        IParameter connectedParam00240 = iParentConfiguration.GetParameter("00240VAL_ENUM");
                        if (connectedParam00240 != null)
                        {
                            int paramValue = int.Parse(parameter.GetAttribute(VALUE_ATTRIBUTE).AsString(), CultureInfo.InvariantCulture); ;
                            connectedParam00240.GetAttribute(VALUE_ATTRIBUTE).ChangeFrom(this, paramValue);
                        }
                    }

                }
                else if (parameter.Id == "00270VAL_10")
                {
                    IConfiguration iParentConfiguration = parameter.Parent as IConfiguration;
                    if (iParentConfiguration != null)
                    {
                        IParameter connectedParam00270 = iParentConfiguration.GetParameter("00270VAL_ENUM");
                        if (connectedParam00270 != null)
                        {
                            int paramValue = int.Parse(parameter.GetAttribute(VALUE_ATTRIBUTE).AsString(), CultureInfo.InvariantCulture); ;
                            connectedParam00270.GetAttribute(VALUE_ATTRIBUTE).ChangeFrom(this, paramValue);
                        }
                    }

                }

                else if (parameter.Id == "00460_M")
                {
                    IConfiguration iParentConfiguration = parameter.Parent as IConfiguration;
                    if (iParentConfiguration != null)
                    {
                        IParameter connectedParam00450 = iParentConfiguration.GetParameter("SCREEN_MONDEV_00460_TCOL_WNG");
                        if (connectedParam00450 != null)
                        {
                            int paramValue = int.Parse(parameter.GetAttribute(VALUE_ATTRIBUTE).AsString(), CultureInfo.InvariantCulture); ;
                            connectedParam00450.GetAttribute(VALUE_ATTRIBUTE).ChangeFrom(this, paramValue);
                        }
                    }
                }


                /* if "ISINDIANNOT_PARAM" changes, modify the log name values*/
                IConfiguration iConfigETR = parameter.Parent as IConfiguration;
                // iConfigETR, taken from parameter.Parent above, is shared by this block and the
                // endianness block below.
                if (parameter.Id == "ISINDIANNOT_PARAM")
                {
                    // isBigIndian is a field shared with other methods; it takes the text of this
                    // parameter's value, and double-register values are then recomputed with it.
                    IExtendedAttribute _val = iConfigETR.GetParameter("ISINDIANNOT_PARAM").GetAttribute(VALUE_ATTRIBUTE);
                    // Because CalculateDoubleRegValue also runs unconditionally below, a change to
                    // this parameter calls it twice.
                    isBigIndian = _val.AsString();
                    CalculateDoubleRegValue(relatedAttribute, parameter);
                }



                // The endianness flag follows the selected channel: the HMI channel uses the
                // "00602.09" format, while the NET and INT channels both use "00602.10".
                if (parameter.Id == PARAMID_00510 || parameter.Id == "00602.09" || parameter.Id == "00602.10")
                {
                    String channelId = String.Empty;
                    String dtaFormat = String.Empty;
                    String netDtaFormat = String.Empty;
                    IExtendedAttribute _val = iConfigETR.GetParameter("ISINDIANNOT_PARAM").GetAttribute(VALUE_ATTRIBUTE);

                    if (iConfigETR != null)
                    {
                        IParameter channelId_Param = iConfigETR.GetParameter(PARAMID_00510);
                        IParameter dtaFormat_Param = iConfigETR.GetParameter("00602.09");
                        IParameter netDtaFormat_Param = iConfigETR.GetParameter("00602.10");
                        // If any of the three parameters is missing, all three strings stay empty,
                        // nothing below matches, and isBigIndian keeps its previous value.
                        if (channelId_Param != null && dtaFormat_Param != null && netDtaFormat_Param != null)
                        {
                            channelId = channelId_Param.GetAttribute(VALUE_ATTRIBUTE).AsString();
                            dtaFormat = dtaFormat_Param.GetAttribute(VALUE_ATTRIBUTE).AsString();
                            netDtaFormat = netDtaFormat_Param.GetAttribute(VALUE_ATTRIBUTE).AsString();
                        }
                    }

                    // A big-endian match sets both the shared field and the ISINDIANNOT_PARAM
                    // value to "YES"; writing that value can in turn reach the ISINDIANNOT_PARAM
                    // branch above.
                    if (((channelId.Equals(CHANNELID_HMI) && dtaFormat.Equals(END_BIGENDIAN)
                       || (channelId.Equals(CHANNELID_NET) && netDtaFormat.Equals(END_BIGENDIAN))
                       || (channelId.Equals(CHANNELID_INT) && netDtaFormat.Equals(END_BIGENDIAN)))))
                    {
                        // The field is set before the attribute so it already holds "YES" when the
                        // write happens.
                        isBigIndian = "YES";
                        _val.ChangeFrom(this, "YES");
                    }

                    else if (((channelId.Equals(CHANNELID_HMI) && dtaFormat.Equals(END_LITTLEENDIAN)
                       || (channelId.Equals(CHANNELID_NET) && netDtaFormat.Equals(END_LITTLEENDIAN))
                       || (channelId.Equals(CHANNELID_INT) && netDtaFormat.Equals(END_LITTLEENDIAN)))))
                    {
                        // A format other than the two endian constants on the selected channel
                        // leaves both the field and the attribute unchanged.
                        isBigIndian = "NO";
                        _val.ChangeFrom(this, "NO");
                    }
                }

                // Runs for every change, after the endianness flag has been settled above.
                CalculateDoubleRegValue(relatedAttribute, parameter);

                /* TeSys T voltage monitoring calibration*/
                try
                {
                    // All calibration calls share one try block, so an exception in one call skips
                    // every call after it for this change and is only logged.
                    if (parameter.Id == "00475")
                    {
                        // The float passed last is a factor for the calculation: 0.1f for most
                        // registers and 0.01f for 00481.
                        CalculateParamValue("00475", "00475", VALUE_ATTRIBUTE, relatedAttribute, parameter, 0.1f);
                    }
                    if (parameter.Id == "00475")
                    {
                        CalculateParamValue("00475", "00475_W", VALUE_ATTRIBUTE, relatedAttribute, parameter, 0.1f);
                    }
                    if (parameter.Id == "00474")
                    {
                        CalculateParamValue("00474", "00474", VALUE_ATTRIBUTE, relatedAttribute, parameter, 0.1f);
                    }
                    if (parameter.Id == "00474")
                    {
                        CalculateParamValue("00474", "00474_W", VALUE_ATTRIBUTE, relatedAttribute, parameter, 0.1f);
                    }
                    if (parameter.Id == "00482")
                    {
                        CalculateParamValue("00482", "00482_M", VALUE_ATTRIBUTE, relatedAttribute, parameter, 0.1f);
                    }
                    if (parameter.Id == "00483")
                    {
                        CalculateParamValue("00483", "00483", VALUE_ATTRIBUTE, relatedAttribute, parameter, 0.1f);
                    }
                    if (parameter.Id == "00481")
                    {
                        CalculateParamValue("00481", "00481", VALUE_ATTRIBUTE, relatedAttribute, parameter, 0.01f);
                    }
                    //B Frame volt and current calibration
                    if (parameter.Id == "00470")
                    {
                        // For 00470 the result goes to the ratio attribute at
                        // DEVICE_MONCURR_00508_PATH, not to a value attribute.
                        CalculateParamValue("00470", DEVICE_MONCURR_00508_PATH, CALCRATIO_ATTRIBUTE, relatedAttribute, parameter, 0.1f);
                    }
                    if (parameter.Id == "00470")
                    {
                        CalculateParamValue("00470", "00470_WR", VALUE_ATTRIBUTE, relatedAttribute, parameter, 0.1f);
                    }
                    if (parameter.Id == "00482")
                    {
                        CalculateParamValue("00482", "00482_W", VALUE_ATTRIBUTE, relatedAttribute, parameter, 0.1f);
                    }
                    if (parameter.Id == "00483")
                    {
                        CalculateParamValue("00483", "00483_W", VALUE_ATTRIBUTE, relatedAttribute, parameter, 0.1f);
                    }
                    if (parameter.Id == "00481")
                    {
                        CalculateParamValue("00481", "00481_W", VALUE_ATTRIBUTE, relatedAttribute, parameter, 0.01f);
                    }
                    // A change to the nominal voltage register runs all four ratio-based
                    // recalculations below; a change to one of 00476 to 00479 runs only its own.
                    if (parameter.Id == "00476" || parameter.Id == NOMINALVOLTAGE_REGISTERID)
                    {
                        CalculateParamValueUsingRatioAttribute("00476", NOMINALVOLTAGE_REGISTERID, "00476_W", CALCRATIO_ATTRIBUTE, relatedAttribute, parameter);
                    }
                    if (parameter.Id == "00478" || parameter.Id == NOMINALVOLTAGE_REGISTERID)
                    {
                        CalculateParamValueUsingRatioAttribute("00478", NOMINALVOLTAGE_REGISTERID, "00478_W", CALCRATIO_ATTRIBUTE, relatedAttribute, parameter);
                    }
                    if (parameter.Id == "00479" || parameter.Id == NOMINALVOLTAGE_REGISTERID)
                    {
                        CalculateParamValueUsingRatioAttribute("00479", NOMINALVOLTAGE_REGISTERID, "00479_W", CALCRATIO_ATTRIBUTE, relatedAttribute, parameter);
                    }
                    if (parameter.Id == "00477" || parameter.Id == NOMINALVOLTAGE_REGISTERID)
                    {
                        CalculateParamValueUsingRatioAttribute("00477", NOMINALVOLTAGE_REGISTERID, "00477_W", CALCRATIO_ATTRIBUTE, relatedAttribute, parameter);
                    }
                    // For 00482, this ratio-based call targets "00482_M" again and runs after the
                    // plain calculation on the same target above.
                    if (parameter.Id == "00482" || parameter.Id == "00583")
                    {
                        CalculateParamValueUsingRatioAttribute("00482", "00583", "00482_M", CALCRATIO_ATTRIBUTE, relatedAttribute, parameter);
                    }
                    if (parameter.Id == "00483" || parameter.Id == "00583")
                    {
                        CalculateParamValueUsingRatioAttribute("00483", "00583", "00483_WR", VALUE_ATTRIBUTE, relatedAttribute, parameter);
                    }

                }
                catch (Exception ex) { Logger.Instance.LogMessage(this, ex.Message, DateTime.Now); }

                // Read for every change but used only by the fault-counter update below.
                String connectionStatus = systemDevice.ExtraDataParametersManager.GetAttribute(CONNECTION_STATUS_ATTRIBUT_PATH).AsString();

                //Enable/Disable Visible attribute for Frequency Fault Counter 
                if (paramEnableCounterHash.ContainsKey(parameter.Id) && relatedAttribute.Id == VALUE_ATTRIBUTE)
                {
                    IConfiguration iParentConfiguration = parameter.Parent as IConfiguration;
                    if (iParentConfiguration != null)
                    {
                        // paramEnableCounterHash maps a counter parameter's id to the id of the
                        // parameter that enables it; both are fetched from the same configuration.
                        IParameter parenttParam = iParentConfiguration.GetParameter(paramEnableCounterHash[parameter.Id]);
                        IParameter childParam = iParentConfiguration.GetParameter(parameter.Id);
                        UpdateFaultCounterValue(parenttParam, childParam, connectionStatus);
                    }
                }


                // Whitespace removal applies only when the value attribute of one of these seven
                // parameters changes.
                if ((parameter.Id == "03016") || (parameter.Id == "03032") || (parameter.Id == "03048") || (parameter.Id == "03064") ||
                    (parameter.Id == PARAMID_03072) || (parameter.Id == "03080") || (parameter.Id == "02029"))
                {
                    if (relatedAttribute.Id == VALUE_ATTRIBUTE)
                    {
                        RemoveWhiteSpaces(relatedAttribute, parameter);
                    }
                }

                //B Frame Temperature Scale type and Temperature unit is modified, change the lower and upper bounds for 
                // Temperature Overload Threshold parameter
                if (parameter.Id == PARAMID_00628 || parameter.Id == PARAMID_00629)
                {
                    // Changes to either 00628 or 00629 recompute the MaxValue of 00630 from both
                    // current values.
                    if (relatedAttribute.Id == VALUE_ATTRIBUTE)
                    {
                        IConfiguration iParentConfiguration = parameter.Parent as IConfiguration;
                        if (iParentConfiguration != null)
                        {
                            IParameter tempSclTypeParam = iParentConfiguration.GetParameter(PARAMID_00628);
                            IParameter tempUnitParam = iParentConfiguration.GetParameter(PARAMID_00629);
                            // Both values must be integer text; non-numeric text makes int.Parse
                            // throw here.
                            int tempSclType = int.Parse(tempSclTypeParam.GetAttribute(VALUE_ATTRIBUTE).AsString(), CultureInfo.InvariantCulture);
                            int tempUnit = int.Parse(tempUnitParam.GetAttribute(VALUE_ATTRIBUTE).AsString(), CultureInfo.InvariantCulture);
                            IParameter TempOvrlThreshold = iParentConfiguration.GetParameter(PARAMID_00630);
                            // The division is done in float, so a unit of 0 gives infinity or NaN,
                            // which is not 1, and never throws. For example 2 and 2 give 1, and 1
                            // and 2 give 0.5.
                            if ((float)(tempSclType / (float)tempUnit) == 1)
                            {
                                // MaxValue is set to 5 when the two values are equal; every other
                                // ratio gives 100.
                                TempOvrlThreshold.GetAttribute("MaxValue").ChangeFrom(this, 5);
                            }
                            else
                            {
                                TempOvrlThreshold.GetAttribute("MaxValue").ChangeFrom(this, 100);
                            }
                        }
                    }

                }

                if ((parameter.Id == "00451") && (relatedAttribute.Id == VALUE_ATTRIBUTE))
                {
                    IConfiguration iParentConfiguration = parameter.Parent as IConfiguration;
                    if (iParentConfiguration != null)
                    {
                        IParameter connectedParam00451 = iParentConfiguration.GetParameter(parameter.Id);
                        if (connectedParam00451 != null)
                        {
                            IAttribute tyteParameterValue = connectedParam00451.GetAttribute(VALUE_ATTRIBUTE);
                            if (tyteParameterValue != null)
                            {
                                String tyteParameter00451 = tyteParameterValue.AsString();
                            }

                        }
                    }
                }

                // Runs for every change, after all the id-specific rules.
                CreateFlaMax(relatedAttribute, parameter);

                // Reads the PS3 FDT flag from the parameters manager brick on each change; only
                // when it is false are the Unity Pro menu items hidden.
                bool kernelIsPs3Fdt = kernel.ElementsProvider.GetElement<ParametersManagerBrick>(BRICK_PATH).parameterManagerPort.GetAttribute(ISPS3FDT_ATTRIBUTE_PATH).AsBoolean();

                if (!kernelIsPs3Fdt)
                {
                    HideMenuItemsInUnityPro();
                }

                // These two menu updates run on every change, whatever the flag above holds.
                ShowItemsInAdvancedMode();
                ManageMenuItemsInSoMachine();
                if (systemDevice != null)
                {
                    if (systemDevice.ExtraDataParametersManager != null)
                    {
                        // The process-modified flag lives in the device's extra-data manager and
                        // is reached by its full path.
                        IAttribute ProcessModifiedattribute = systemDevice.ExtraDataParametersManager.GetAttribute
                                                                 ("MDL#Environment|CFG#States|CFG#ApplicativeStates|ATB#ProcessParameterModified");
                        // The flag is only touched after the topology is initialised and only for
                        // changes to a value attribute.
                        if ((systemDevice.IsTopologyInitialized) && (relatedAttribute.Id == VALUE_ATTRIBUTE))
                        {
                            //Acknowledgement activation bit or command activation bit
                            if ((parameter.Id == "00457") || (parameter.Id == "00458"))
                            {
                                // Values 00457 and 00458 set the flag to true, but only when the
                                // attribute was found; otherwise the flag is left as it is.
                                if (ProcessModifiedattribute != null)
                                {
                                    ProcessModifiedattribute.ChangeFrom(this, true);
                                    return;
                                }
                            }
                            else
                            {
                                // A value change on any other parameter resets the flag to false.
                                ProcessModifiedattribute.ChangeFrom(this, false);
                            }
                        }
                    }
                }
            }
        }
    }
}
