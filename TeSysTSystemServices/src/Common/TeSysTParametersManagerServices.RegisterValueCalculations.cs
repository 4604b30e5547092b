/*
 * Turns raw register parameters of a parameter configuration into combined or derived values on
 * sibling parameters. CalculateDoubleRegValue is the entry point for paired registers: it matches
 * the changed parameter's id to its pair and target, then calls
 * CalculateAndShowEndianessParamValue. That method joins the two 16-bit words in the order set by
 * the shared isBigIndian string. The other instance helpers compute percentage ratios, scaled
 * values and an hours:minutes:seconds text. They act only on a change to VALUE_ATTRIBUTE of a
 * parameter whose Parent is an IConfiguration, and look up every sibling by id in that
 * configuration. The static helper works on the controller sub-device of s_deviceBrick instead of
 * a passed-in parameter.
 */
using RENLAVO.SysDev.Architecture;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Parameters;
using System;
using System.Globalization;
using TeSysTUtilities;

namespace TeSysTSystemServices.Common
{
	public partial class TeSysTParametersManagerServices : ParametersManager.Services.ParametersManagerServices
	{
		/// <summary>
		/// Either register of a pair triggers the same call, so the target is recomputed from both
		/// current halves whichever one changed. An id that matches no pair leaves everything
		/// unchanged. Exceptions raised while computing, such as a part value that fails
		/// long.Parse, are caught and logged here rather than passed to the caller.
		/// </summary>
		private void CalculateDoubleRegValue (IAttribute relatedAttribute, IParameter relatedParameter)
		{
			try
			{
				// The 00500 pair is the only one written to two targets. Both calls read the same
				// two parts and scale by 0.01, so both targets receive the same value.
				if (relatedParameter.Id == "00500_R" || relatedParameter.Id == "00501_R")
				{
					this.CalculateAndShowEndianessParamValue (isBigIndian, "00500_W", "00500_R", "00501_R", relatedAttribute, relatedParameter, 0.01f);
					this.CalculateAndShowEndianessParamValue (isBigIndian, "SCREEN_MONDEV_00500_00500", "00500_R", "00501_R", relatedAttribute, relatedParameter, 0.01f);

				}
				else if (relatedParameter.Id == "00502_R" || relatedParameter.Id == "00503_R")
				{
					// The pairs 00500 to 00506 scale the joined value by 0.01. Their targets
					// therefore take the two-decimal formatting branch in
					// CalculateAndShowEndianessParamValue.
					this.CalculateAndShowEndianessParamValue (isBigIndian, "00502_W", "00502_R", "00503_R", relatedAttribute, relatedParameter, 0.01f);
				}
				else if (relatedParameter.Id == "00504_R" || relatedParameter.Id == "00505_R")
				{
					this.CalculateAndShowEndianessParamValue (isBigIndian, "00504_W", "00504_R", "00505_R", relatedAttribute, relatedParameter, 0.01f);
				}
				else if (relatedParameter.Id == "00506_R" || relatedParameter.Id == "00507_R")
				{
					this.CalculateAndShowEndianessParamValue (isBigIndian, "00506_W", "00506_R", "00507_R", relatedAttribute, relatedParameter, 0.01f);
				}
				else if (relatedParameter.Id == "00508_R" || relatedParameter.Id == "00509_R")
				{
					this.CalculateAndShowEndianessParamValue (isBigIndian, "00508_W", "00508_R", "00509_R", relatedAttribute, relatedParameter, 1f);
				}				
				else if (relatedParameter.Id == "00117_R" || relatedParameter.Id == "00118_R")
				{
					// From this pair on, the target id is the bare register number and the scale
					// is 1. The joined value is therefore written as a plain integer.
					this.CalculateAndShowEndianessParamValue (isBigIndian, "00117", "00117_R", "00118_R", relatedAttribute, relatedParameter, 1f);
				}
				else if (relatedParameter.Id == "03096_R" || relatedParameter.Id == "03097_R")
				{
					this.CalculateAndShowEndianessParamValue (isBigIndian, "03096", "03096_R", "03097_R", relatedAttribute, relatedParameter, 1f);
				}
				else if (relatedParameter.Id == "00119_R" || relatedParameter.Id == "00120_R")
				{
					this.CalculateAndShowEndianessParamValue (isBigIndian, "00119", "00119_R", "00120_R", relatedAttribute, relatedParameter, 1f);
				}
				else if (relatedParameter.Id == "02017_R" || relatedParameter.Id == "02018_R")
				{
					this.CalculateAndShowEndianessParamValue (isBigIndian, "02017", "02017_R", "02018_R", relatedAttribute, relatedParameter, 1f);
				}
				else if (relatedParameter.Id == "02019_R" || relatedParameter.Id == "02020_R")
				{
					this.CalculateAndShowEndianessParamValue (isBigIndian, "02019", "02019_R", "02020_R", relatedAttribute, relatedParameter, 1f);
				}
				else if (relatedParameter.Id == "00124_R" || relatedParameter.Id == "00125_R")
				{
					this.CalculateAndShowEndianessParamValue (isBigIndian, "00124", "00124_R", "00125_R", relatedAttribute, relatedParameter, 1f);
				}
				else if (relatedParameter.Id == "00126_R" || relatedParameter.Id == "00127_R")
				{
					this.CalculateAndShowEndianessParamValue (isBigIndian, "00126", "00126_R", "00127_R", relatedAttribute, relatedParameter, 1f);
				}
				else if (relatedParameter.Id == "00143_R" || relatedParameter.Id == "00144_R")
				{
					this.CalculateAndShowEndianessParamValue (isBigIndian, "00143", "00143_R", "00144_R", relatedAttribute, relatedParameter, 1f);
				}
				else if (relatedParameter.Id == "00145_R" || relatedParameter.Id == "00146_R")
				{
					this.CalculateAndShowEndianessParamValue (isBigIndian, "00145", "00145_R", "00146_R", relatedAttribute, relatedParameter, 1f);
				}
				else if (relatedParameter.Id == "00300_R" || relatedParameter.Id == "00301_R")
				{
					this.CalculateAndShowEndianessParamValue (isBigIndian, "00300", "00300_R", "00301_R", relatedAttribute, relatedParameter, 1f);
				}
				else if (relatedParameter.Id == "00302_R" || relatedParameter.Id == "00303_R")
				{
					this.CalculateAndShowEndianessParamValue (isBigIndian, "00302", "00302_R", "00303_R", relatedAttribute, relatedParameter, 1f);
				}
				else if (relatedParameter.Id == "00304_R" || relatedParameter.Id == "00305_R")
				{
					this.CalculateAndShowEndianessParamValue (isBigIndian, "00304", "00304_R", "00305_R", relatedAttribute, relatedParameter, 1f);
				}
				else if (relatedParameter.Id == "00306_R" || relatedParameter.Id == "00307_R")
				{
					this.CalculateAndShowEndianessParamValue (isBigIndian, "00306", "00306_R", "00307_R", relatedAttribute, relatedParameter, 1f);
				}
				else if (relatedParameter.Id == "00308_R" || relatedParameter.Id == "00309_R")
				{
					this.CalculateAndShowEndianessParamValue (isBigIndian, "00308", "00308_R", "00309_R", relatedAttribute, relatedParameter, 1f);
				}
				else if (relatedParameter.Id == "00330_R" || relatedParameter.Id == "00331_R")
				{
					this.CalculateAndShowEndianessParamValue (isBigIndian, "00330", "00330_R", "00331_R", relatedAttribute, relatedParameter, 1f);
				}
				else if (relatedParameter.Id == "00332_R" || relatedParameter.Id == "00333_R")
				{
					this.CalculateAndShowEndianessParamValue (isBigIndian, "00332", "00332_R", "00333_R", relatedAttribute, relatedParameter, 1f);
				}
				else if (relatedParameter.Id == "00334_R" || relatedParameter.Id == "00335_R")
				{
					this.CalculateAndShowEndianessParamValue (isBigIndian, "00334", "00334_R", "00335_R", relatedAttribute, relatedParameter, 1f);
				}
				else if (relatedParameter.Id == "00336_R" || relatedParameter.Id == "00337_R")
				{
					this.CalculateAndShowEndianessParamValue (isBigIndian, "00336", "00336_R", "00337_R", relatedAttribute, relatedParameter, 1f);
				}
				else if (relatedParameter.Id == "00338_R" || relatedParameter.Id == "00339_R")
				{
					this.CalculateAndShowEndianessParamValue (isBigIndian, "00338", "00338_R", "00339_R", relatedAttribute, relatedParameter, 1f);
				}
				else if (relatedParameter.Id == "00360_R" || relatedParameter.Id == "00361_R")
				{
					this.CalculateAndShowEndianessParamValue (isBigIndian, "00360", "00360_R", "00361_R", relatedAttribute, relatedParameter, 1f);
				}
				else if (relatedParameter.Id == "00362_R" || relatedParameter.Id == "00363_R")
				{
					this.CalculateAndShowEndianessParamValue (isBigIndian, "00362", "00362_R", "00363_R", relatedAttribute, relatedParameter, 1f);
				}
				else if (relatedParameter.Id == "00364_R" || relatedParameter.Id == "00365_R")
				{
					this.CalculateAndShowEndianessParamValue (isBigIndian, "00364", "00364_R", "00365_R", relatedAttribute, relatedParameter, 1f);
				}
				else if (relatedParameter.Id == "00366_R" || relatedParameter.Id == "00367_R")
				{
					this.CalculateAndShowEndianessParamValue (isBigIndian, "00366", "00366_R", "00367_R", relatedAttribute, relatedParameter, 1f);
				}
				else if (relatedParameter.Id == "00368_R" || relatedParameter.Id == "00369_R")
				{
					this.CalculateAndShowEndianessParamValue (isBigIndian, "00368", "00368_R", "00369_R", relatedAttribute, relatedParameter, 1f);
				}
				else if (relatedParameter.Id == "00390_R" || relatedParameter.Id == "00391_R")
				{
					this.CalculateAndShowEndianessParamValue (isBigIndian, "00390", "00390_R", "00391_R", relatedAttribute, relatedParameter, 1f);
				}
				else if (relatedParameter.Id == "00392_R" || relatedParameter.Id == "00393_R")
				{
					this.CalculateAndShowEndianessParamValue (isBigIndian, "00392", "00392_R", "00393_R", relatedAttribute, relatedParameter, 1f);
				}
				else if (relatedParameter.Id == "00394_R" || relatedParameter.Id == "00395_R")
				{
					this.CalculateAndShowEndianessParamValue (isBigIndian, "00394", "00394_R", "00395_R", relatedAttribute, relatedParameter, 1f);
				}
				else if (relatedParameter.Id == "00396_R" || relatedParameter.Id == "00397_R")
				{
					this.CalculateAndShowEndianessParamValue (isBigIndian, "00396", "00396_R", "00397_R", relatedAttribute, relatedParameter, 1f);
				}
				else if (relatedParameter.Id == "00398_R" || relatedParameter.Id == "00399_R")
				{
					this.CalculateAndShowEndianessParamValue (isBigIndian, "00398", "00398_R", "00399_R", relatedAttribute, relatedParameter, 1f);
				}
				else if (relatedParameter.Id == "00420_R" || relatedParameter.Id == "00421_R")
				{
					this.CalculateAndShowEndianessParamValue (isBigIndian, "00420", "00420_R", "00421_R", relatedAttribute, relatedParameter, 1f);
				}
				else if (relatedParameter.Id == "00422_R" || relatedParameter.Id == "00423_R")
				{
					this.CalculateAndShowEndianessParamValue (isBigIndian, "00422", "00422_R", "00423_R", relatedAttribute, relatedParameter, 1f);
				}
				else if (relatedParameter.Id == "00424_R" || relatedParameter.Id == "00425_R")
				{
					this.CalculateAndShowEndianessParamValue (isBigIndian, "00424", "00424_R", "00425_R", relatedAttribute, relatedParameter, 1f);
				}
				else if (relatedParameter.Id == "00426_R" || relatedParameter.Id == "00427_R")
				{
					this.CalculateAndShowEndianessParamValue (isBigIndian, "00426", "00426_R", "00427_R", relatedAttribute, relatedParameter, 1f);
				}
				else if (relatedParameter.Id == "00428_R" || relatedParameter.Id == "00429_R")
				{
					this.CalculateAndShowEndianessParamValue (isBigIndian, "00428", "00428_R", "00429_R", relatedAttribute, relatedParameter, 1f);
				}

			}
			catch(Exception exception)
			{
				// Only the exception message and the current time are logged. The target parameter
				// keeps whatever value it had before the failing call.
				Logger.Instance.LogMessage(this, exception.Message, DateTime.Now);	
			}
		}

		/// <summary>
		/// Computes (v1 * r1) * 100 / (v2 * r2), where v is a parameter's VALUE_ATTRIBUTE and r its
		/// RATIOVALUE_ATTRIBUTE. The result goes into the named attribute of the third parameter.
		/// Nothing is written unless all three parameters exist. Parse errors are not caught here.
		/// </summary>
		private void CalculateParamValueUsingRatioAttribute(string firstParameterName, string secondParameterName, string paramToChangeName, string attributeToChangeName, IAttribute relatedAttribute, IParameter relatedParameter)
		{
			if (relatedAttribute.Id == VALUE_ATTRIBUTE)
			{
				IConfiguration relatedConfiguration = relatedParameter.Parent as IConfiguration;
				if (relatedConfiguration != null)
				{
					IParameter firstParameter = relatedConfiguration.GetParameter(firstParameterName);
					IParameter secondParameter = relatedConfiguration.GetParameter(secondParameterName);
					IParameter thirdParameter = relatedConfiguration.GetParameter(paramToChangeName);
					if (firstParameter != null && secondParameter != null && thirdParameter != null)
					{
						// The values must be integer text and the ratio attributes float text,
						// both in invariant format, or Parse throws before anything is written.
						int firstNumerator = int.Parse(firstParameter.GetAttribute(VALUE_ATTRIBUTE).AsString(), CultureInfo.InvariantCulture);
						float firstDenominator = float.Parse(firstParameter.GetAttribute(RATIOVALUE_ATTRIBUTE).AsString(), CultureInfo.InvariantCulture);
						int secondNumerator = int.Parse(secondParameter.GetAttribute(VALUE_ATTRIBUTE).AsString(), CultureInfo.InvariantCulture);
						float secondDenominator = float.Parse(secondParameter.GetAttribute(RATIOVALUE_ATTRIBUTE).AsString(), CultureInfo.InvariantCulture);
						// Worked example: v1=50, r1=2, v2=200, r2=1 gives 100 * 100 / 200 = 50,
						// written as "50.00". The arithmetic is in float, so a zero v2 or r2
						// yields an infinity or NaN string rather than an exception.
						float ratio2 = (firstNumerator * firstDenominator) * 100f / (secondNumerator * secondDenominator);
						thirdParameter.GetAttribute(attributeToChangeName).ChangeFromString(this, ratio2.ToString("0.00", CultureInfo.InvariantCulture));
						// For the listed first-parameter ids, the third parameter's
						// VALUE_ATTRIBUTE also receives the raw first value. If
						// attributeToChangeName is VALUE_ATTRIBUTE, this second write replaces the
						// ratio just stored.
						if(firstParameterName.Equals("00476") || firstParameterName.Equals("00478") || firstParameterName.Equals("00479") || firstParameterName.Equals("00477") || firstParameterName.Equals("00482"))
						{
							thirdParameter.GetAttribute(VALUE_ATTRIBUTE).ChangeFromString(this, firstNumerator.ToString(CultureInfo.InvariantCulture));
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Computes numerator * 100 / denominator * calRatio from the VALUE_ATTRIBUTE of two
		/// parameters and writes it, formatted to two decimals, into the named attribute of the
		/// target. As in the ratio-attribute variant, nothing is written unless all three
		/// parameters are found.
		/// </summary>
		private void CalculateParamValue(string paramFromName1, string paramFromName2, string paramToName, string valueName, IAttribute relatedAttribute, IParameter relatedParameter, float calRatio)
		{
			if (relatedAttribute.Id == VALUE_ATTRIBUTE)
			{
				IConfiguration relatedConfiguration = relatedParameter.Parent as IConfiguration;
				if (relatedConfiguration != null)
				{
					IParameter frmParameter1 = relatedConfiguration.GetParameter(paramFromName1);
					IParameter frmParameter2 = relatedConfiguration.GetParameter(paramFromName2);
					IParameter toParameter = relatedConfiguration.GetParameter(paramToName);
					if (frmParameter1 != null && frmParameter2!= null && toParameter != null)
					{
						int numerator = int.Parse(frmParameter1.GetAttribute(VALUE_ATTRIBUTE).AsString(), CultureInfo.InvariantCulture);
						int denominator = int.Parse(frmParameter2.GetAttribute(VALUE_ATTRIBUTE).AsString(), CultureInfo.InvariantCulture);
						// numerator * 100f promotes the expression to float before dividing.
						// Example: 30 and 120 with calRatio 1 give 25, written "25.00". A zero
						// denominator gives infinity or NaN rather than a DivideByZeroException.
						float ratio = (numerator * 100f) / (denominator) * calRatio;
						toParameter.GetAttribute(valueName).ChangeFromString(this, ratio.ToString("0.00", CultureInfo.InvariantCulture));
						// These five checks cover the same ids as the combined test in
						// CalculateParamValueUsingRatioAttribute. Each writes the raw integer
						// numerator into the target's VALUE_ATTRIBUTE after the ratio write.
						if(paramFromName1.Equals("00476"))
						{
							toParameter.GetAttribute(VALUE_ATTRIBUTE).ChangeFromString(this, numerator.ToString(CultureInfo.InvariantCulture));
						}
						if(paramFromName1.Equals("00478"))
						{
							toParameter.GetAttribute(VALUE_ATTRIBUTE).ChangeFromString(this, numerator.ToString(CultureInfo.InvariantCulture));
						}
						if(paramFromName1.Equals("00479"))
						{
							toParameter.GetAttribute(VALUE_ATTRIBUTE).ChangeFromString(this, numerator.ToString(CultureInfo.InvariantCulture));
						}
						if(paramFromName1.Equals("00477"))
						{
							toParameter.GetAttribute(VALUE_ATTRIBUTE).ChangeFromString(this, numerator.ToString(CultureInfo.InvariantCulture));
						}												
						if(paramFromName1.Equals("00482"))
						{
							toParameter.GetAttribute(VALUE_ATTRIBUTE).ChangeFromString(this, numerator.ToString(CultureInfo.InvariantCulture));
						}						
					}
				}
			}
		}

		/// <summary>
		/// Single-source scaling: the integer VALUE_ATTRIBUTE of one parameter times calRatio,
		/// formatted to two decimals, goes into the named attribute of the target.
		/// </summary>
		private void CalculateParamValue(string paramFromName, string paramToName, string valueName, IAttribute relatedAttribute, IParameter relatedParameter, float calRatio)
		{
			if (relatedAttribute.Id == VALUE_ATTRIBUTE)
			{
				IConfiguration relatedConfiguration = relatedParameter.Parent as IConfiguration;
				if (relatedConfiguration != null)
				{
					IParameter frmParameter1 = relatedConfiguration.GetParameter(paramFromName);
					IParameter toParameter = relatedConfiguration.GetParameter(paramToName);
					if (frmParameter1 != null && toParameter != null)
					{
						// Example: 250 with calRatio 0.1 gives 25, written "25.00". Non-integer
						// text in the source throws, since nothing here catches it.
						float ratio = int.Parse(frmParameter1.GetAttribute(VALUE_ATTRIBUTE).AsString(), CultureInfo.InvariantCulture) * calRatio;
						toParameter.GetAttribute(valueName).ChangeFromString(this, ratio.ToString("0.00", CultureInfo.InvariantCulture));
						
					}
				}
			}
		}
		/// <summary>
		/// Both part parameters must exist, or nothing is computed. The target named by
		/// structParamName may be missing; the value is then computed and discarded.
		/// </summary>
		private void CalculateAndShowEndianessParamValue(string isBigIndian, string structParamName, string structParamPart1, string structParamPart2, IAttribute relatedAttribute, IParameter relatedParameter, float calRatio)
		{
			
			if (relatedAttribute.Id == VALUE_ATTRIBUTE)
			{
				IConfiguration relatedConfiguration = relatedParameter.Parent as IConfiguration;
				if (relatedConfiguration != null)
				{
					IParameter toParameter1 = relatedConfiguration.GetParameter(structParamPart1);
					IParameter toParameter2 = relatedConfiguration.GetParameter(structParamPart2);
					if (toParameter1 != null && toParameter2 != null)
					{
						IParameter numerator_parentParameter = relatedConfiguration.GetParameter(structParamName);
						// The parts are parsed as long, so the shift by 65536 below cannot
						// overflow for 16-bit register contents.
						long numerator = long.Parse(toParameter1.GetAttribute(VALUE_ATTRIBUTE).AsString(), CultureInfo.InvariantCulture);
						long denominator = long.Parse(toParameter2.GetAttribute(VALUE_ATTRIBUTE).AsString(), CultureInfo.InvariantCulture);
						
						long required_notatedValue=0;
						// "YES" puts part 1 in the high word: part1=1, part2=2 gives 65538. "NO"
						// swaps them and gives 131073. "NONE" and any other string leave the value
						// at 0, so the target is set to 0.
						if (isBigIndian.Equals("YES")) 
						{
							required_notatedValue = numerator * 65536 + denominator;
						}
						else if(isBigIndian.Equals("NO"))
						{
							required_notatedValue = denominator * 65536 + numerator;
						}
						else if(isBigIndian.Equals("NONE"))
						{
							required_notatedValue = 0;
						}
						// calRatio is widened to double here. A 0.01f scale therefore carries
						// float rounding, but with 12345 the "0.00" format still shows "123.45".
						double ratio = (double)required_notatedValue * calRatio;
						if (numerator_parentParameter != null)
						{
							// With a scale of exactly 1, the value is written as an integer with
							// no decimals.
							if(calRatio == 1)
							{
								numerator_parentParameter.GetAttribute(VALUE_ATTRIBUTE).ChangeFromString(this, ((long)ratio).ToString(CultureInfo.InvariantCulture));
							}
							else
							{
								// A scaled value for these listed targets is truncated to a whole
								// number: 12345 * 0.01 becomes 123 instead of "123.45".
								if(numerator_parentParameter.Id.Equals("00124") || numerator_parentParameter.Id.Equals("00126") || numerator_parentParameter.Id.Equals("02019") || numerator_parentParameter.Id.Equals("02017") || numerator_parentParameter.Id.Equals("03096"))
								{
									 numerator_parentParameter.GetAttribute(VALUE_ATTRIBUTE).ChangeFromString(this, ((long)ratio).ToString(CultureInfo.InvariantCulture));
								}
								else if(numerator_parentParameter.Id.Equals("00300") || numerator_parentParameter.Id.Equals("00302") || 
								        numerator_parentParameter.Id.Equals("00304") || numerator_parentParameter.Id.Equals("00306") || 
								        numerator_parentParameter.Id.Equals("00308") || numerator_parentParameter.Id.Equals("00330") || 
								        numerator_parentParameter.Id.Equals("00332") || numerator_parentParameter.Id.Equals("00334") ||
								        numerator_parentParameter.Id.Equals("00336") || numerator_parentParameter.Id.Equals("00338") || 
								        numerator_parentParameter.Id.Equals("00360") || numerator_parentParameter.Id.Equals("00362") ||
								        numerator_parentParameter.Id.Equals("00364") || numerator_parentParameter.Id.Equals("00366") || 
								        numerator_parentParameter.Id.Equals("00368") || numerator_parentParameter.Id.Equals("00390") || 
								        numerator_parentParameter.Id.Equals("00392") || numerator_parentParameter.Id.Equals("00394") || 
								        numerator_parentParameter.Id.Equals("00396") || numerator_parentParameter.Id.Equals("00398") || 
								        numerator_parentParameter.Id.Equals("00420") || numerator_parentParameter.Id.Equals("00422") || 
								        numerator_parentParameter.Id.Equals("00424") || numerator_parentParameter.Id.Equals("00426") ||
								        numerator_parentParameter.Id.Equals("00428"))
								{
									 numerator_parentParameter.GetAttribute(VALUE_ATTRIBUTE).ChangeFromString(this, ((long)ratio).ToString(CultureInfo.InvariantCulture));
								}
								else
								{
									// Every other target with a scale other than 1 keeps two
									// decimals in invariant format.
									numerator_parentParameter.GetAttribute(VALUE_ATTRIBUTE).ChangeFromString(this, ratio.ToString("0.00", CultureInfo.InvariantCulture));
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Static, so it reads the shared s_deviceBrick and passes the attribute itself as sender,
		/// since there is no instance to pass. Parsing is not guarded: text that Convert.ToInt64
		/// rejects throws out of this method.
		/// </summary>
		public static void ChangeConfigMode_601Paramatervalue()
		{
			// The attribute is read only when CreateRelInstance returns an instance for the device
			// and the device has at least one sub-device.
			if (TeSysTUtilities.ReadWriteUtilsInstantiator.CreateRelInstance (s_deviceBrick) != null && s_deviceBrick.SubDevices.Count != 0) 
			{
				// The attribute is addressed by a path string of module, configuration, parameter
				// CONFID and attribute. It comes from the controller sub-device's own
				// ParametersManager.
				IAttribute controllerAttribute =
					s_deviceBrick.SubDevices [CONTROLLER_SUBDEVICEKEY].ParametersManager.GetAttribute (
						"MDL#DeviceParameters|CFG#conf1|PRM#" +
						CONFID + "|ATB#" + VALUE_ATTRIBUTE);
				if(controllerAttribute != null)
				{
					string p601paramValue = controllerAttribute.AsString();
					// A binary string ending in "0" means the lowest bit is clear, so the value is
					// even. Example: 6 is "110" and is raised to 7. Odd values are left as they
					// are, so repeated calls change nothing after the first.
					if(Convert.ToString(Convert.ToInt64(p601paramValue), 2).EndsWith("0"))
					{
						int controllerAttributeValue = 0;
						// If the text is outside Int32 range, TryParse leaves 0, and the value
						// written becomes 1.
						Int32.TryParse(p601paramValue, out controllerAttributeValue);
						controllerAttributeValue++;
						controllerAttribute.ChangeFrom(controllerAttribute, controllerAttributeValue.ToString());
					}

				}
			}
		}

        /// <summary>
        /// Only a change to VALUE_ATTRIBUTE of PARAMID_00119 triggers this. The value is read as a
        /// number of seconds and shown as total hours, minutes and seconds in PARAMID_00119_Dummy.
        /// </summary>
        private void UpdateMotorOperatingTime(IParameter relatedParameter, IAttribute relatedAttribute)
        {
            if (relatedParameter.Id == PARAMID_00119 && relatedAttribute.Id == VALUE_ATTRIBUTE)
            {
                IConfiguration relatedConfiguration = relatedParameter.Parent as IConfiguration;
                if (relatedConfiguration != null)
                {
                    IParameter numerator_parentParameter = relatedConfiguration.GetParameter(PARAMID_00119);
                    IParameter numerator_parentParameter_Dummy = relatedConfiguration.GetParameter(PARAMID_00119_Dummy);
                    // The value is parsed as a float and truncated to whole seconds, so any
                    // fraction is dropped.
                    long numerator = (long)float.Parse(numerator_parentParameter.GetAttribute(VALUE_ATTRIBUTE).AsString(), CultureInfo.InvariantCulture);
                    // Whole days are split off first so the TimeSpan below only holds the
                    // remainder, which is under 86400 seconds and fits its int argument.
                    int day = (int)(numerator / (24 * 60 * 60));
                    numerator -= day * (24 * 60 * 60);
                    TimeSpan Timespan = new TimeSpan(0, 0, 0, (int)numerator, 0);
                    int hour = Timespan.Hours;
                    // Days are folded back into hours, so the hour count can go past 23. Example:
                    // 90061 seconds gives 1 day plus 3661 seconds, which is 1h 1m 1s, so the total
                    // is 25 hours.
                    int totalHrs = (day * 24) + hour;
                    // Parts are joined without zero padding: the example above becomes "25:1:1",
                    // not "25:01:01".
                    string formattedString = string.Format("" + totalHrs + ":" + Timespan.Minutes + ":" + Timespan.Seconds, new object[0]);
                    numerator_parentParameter_Dummy.GetAttribute(VALUE_ATTRIBUTE).ChangeFromString(this, formattedString);

                }
            }
        }
	}
}
