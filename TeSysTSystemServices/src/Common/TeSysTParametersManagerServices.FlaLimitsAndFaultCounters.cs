/*
 * Keeps derived TeSysT parameters in step when a related attribute changes. It copies the limits,
 * factory values and current values of parameters 652 and 653 into their dummy counterparts, and
 * derives the dummies' ratio from parameter 96. It recomputes the FLA maximum and minimum from
 * parameters 627 to 630, strips NUL characters from a value, and copies fault counters into their
 * mapped values. Each handler receives the changed attribute and its parameter and looks up
 * sibling parameters in the IConfiguration that owns that parameter. The FLA handlers pass five
 * parsed inputs to UpdateFlaMax or UpdateFlaMin and write the result back.
 * GetParamEnableCounterHash fills the shared paramEnableCounterHash with enable/counter id pairs,
 * and UpdateFaultCounterValue copies a counter only while the connection is online.
 */
using System;
using System.Globalization;
using System.Threading;
using System.Xml.XPath;
using RENLAVO.SysDev.Architecture;
using ParametersManager.Valorizations;

namespace TeSysTSystemServices.Common
{
    public partial class TeSysTParametersManagerServices : ParametersManager.Services.ParametersManagerServices
    {
        #region private Methods

        /// <summary>
        /// Calculate max and min factory value for dummy parameters 652 and 653.
        /// Reset only when there is change in ratio value of 652.
        /// </summary>
        /// <param name="relatedAttribute">The related attribute whose value changes </param>
        /// <param name="relatedParameter">The related parameter of whose attribute is changed</param>
        private void ResetAttFor652_Dummy_And_653_Dummy(ParametersManager.Valorizations.Attributes.IAttribute relatedAttribute, ParametersManager.Valorizations.Parameters.IParameter relatedParameter)
        {
            // All locals start at 0 and only get real values once the ratio attribute, the owning
            // configuration and all four parameters are found; otherwise the method writes
            // nothing.
            float param_652_MinAttValue = 0;
            float param_653_MinAttValue = 0;
            float param_652_MaxAttValue = 0;
            float param_653_dummy_attRatioValue = 0;
            float param_652_AttValue = 0;
            float param_653_AttValue = 0;
            // Only a change of the ratio attribute triggers the reset; any other attribute id
            // leaves both dummies untouched.
            if (relatedAttribute.Id == RATIOVALUE_ATTRIBUTE)
            {
                // The sibling parameters are looked up in the configuration that owns the changed
                // parameter; if the parent is not an IConfiguration the as-cast yields null and
                // nothing happens.
                ParametersManager.Valorizations.Configurations.IConfiguration relatedConfiguration = relatedParameter.Parent as ParametersManager.Valorizations.Configurations.IConfiguration;
                if (relatedConfiguration != null)
                {
                    ParametersManager.Valorizations.Parameters.IParameter param_652 = relatedConfiguration.GetParameter(PARAMID_00652);
                    ParametersManager.Valorizations.Parameters.IParameter param_653 = relatedConfiguration.GetParameter(PARAMID_00653);
                    ParametersManager.Valorizations.Parameters.IParameter param_652_dummy = relatedConfiguration.GetParameter(PARAMID_00652Dummy);
                    ParametersManager.Valorizations.Parameters.IParameter param_653_dummy = relatedConfiguration.GetParameter(PARAMID_00653Dummy);
                    // All four parameters must exist; if any lookup returns null the method ends
                    // without writing.
                    if (param_652 != null && param_653 != null && param_652_dummy != null && param_653_dummy != null)
                    {
                        ParametersManager.Valorizations.Attributes.IAttribute param_652_attVal = param_652.GetAttribute(VALUE_ATTRIBUTE);
                        ParametersManager.Valorizations.Attributes.IAttribute param_653_attVal = param_653.GetAttribute(VALUE_ATTRIBUTE);
                        ParametersManager.Valorizations.Attributes.IAttribute param_652_attMin = param_652.GetAttribute("MinValue");
                        ParametersManager.Valorizations.Attributes.IExtendedAttribute param_652_attMax = param_652.GetAttribute("MaxValue");
                        ParametersManager.Valorizations.Attributes.IAttribute param_652_attFactory = param_652.GetAttribute(FACTORYVALUE_ATTRIBUTE);
                        ParametersManager.Valorizations.Attributes.IAttribute param_653_attMin = param_653.GetAttribute("MinValue");
                        ParametersManager.Valorizations.Attributes.IAttribute param_653_attMax = param_653.GetAttribute("MaxValue");
                        ParametersManager.Valorizations.Attributes.IAttribute param_653_attFactoryValue = param_653.GetAttribute(FACTORYVALUE_ATTRIBUTE);
                        ParametersManager.Valorizations.Attributes.IAttribute param_652_dummy_attVal = param_652_dummy.GetAttribute(VALUE_ATTRIBUTE);
                        ParametersManager.Valorizations.Attributes.IAttribute param_653_dummy_attVal = param_653_dummy.GetAttribute(VALUE_ATTRIBUTE);
                        // Source values are parsed with InvariantCulture, so "1.5" reads as 1.5
                        // whatever the machine culture; a non-numeric string makes float.Parse
                        // throw FormatException.
                        param_652_AttValue = float.Parse(param_652_attVal.AsString(), System.Globalization.CultureInfo.InvariantCulture);
                        param_653_AttValue = float.Parse(param_653_attVal.AsString(), System.Globalization.CultureInfo.InvariantCulture);
                        param_652_MinAttValue = float.Parse(param_652_attMin.AsString(), System.Globalization.CultureInfo.InvariantCulture);
                        param_652_MaxAttValue = float.Parse(param_652_attMax.AsString(), System.Globalization.CultureInfo.InvariantCulture);
                        param_653_MinAttValue = float.Parse(param_653_attMin.AsString(), System.Globalization.CultureInfo.InvariantCulture);
                        float temp_param_653MaxAttValue = float.Parse(param_653_attMax.AsString(), System.Globalization.CultureInfo.InvariantCulture);
                        // The factory values are parsed with InvariantCulture, the same as the
                        // lines above, so a value like "1.5" is read the same way on any machine.
                        float param_652_dummy_attRatioValue = float.Parse(param_652_attFactory.AsString(), System.Globalization.CultureInfo.InvariantCulture);
                        param_653_dummy_attRatioValue = float.Parse(param_653_attFactoryValue.AsString(), System.Globalization.CultureInfo.InvariantCulture);

                        //Store the temp value of min and Max Factory value
                        float tempMinFacVal = param_652_MinAttValue;
                        float tempMaxFacVal = param_652_MaxAttValue;
                        // tempRatioFacVal holds parameter 652's factory value, which becomes the
                        // dummy's factory value below.
                        float tempRatioFacVal = param_652_dummy_attRatioValue;

                        //Reset factory Value min and max
                        if (float.Parse(param_652_dummy.GetAttribute(FACTORYVALUE_ATTRIBUTE).AsString()) == float.Parse("0"))
                        {
                            param_652_dummy.GetAttribute(FACTORYVALUE_ATTRIBUTE).ChangeFrom(this, "1");
                            // Thread.Sleep blocks the calling thread for 20 ms; across both
                            // dummies the method sleeps 8 to 10 times, about 160 to 200 ms in
                            // total.
                            Thread.Sleep(20);
                        }
                        else
                        {
                            // Inside this else branch the value is already non-zero, so this check
                            // always passes and "0" is written.
                            if (float.Parse(param_652_dummy.GetAttribute(FACTORYVALUE_ATTRIBUTE).AsString()) != float.Parse("0"))
                            {
                                param_652_dummy.GetAttribute(FACTORYVALUE_ATTRIBUTE).ChangeFrom(this, "0");
                                Thread.Sleep(20);
                            }
                        }
                        // Final write: the dummy's factory value becomes parameter 652's factory
                        // value, formatted with InvariantCulture so 2.5 is written as "2.5".
                        param_652_dummy.GetAttribute(FACTORYVALUE_ATTRIBUTE).ChangeFrom(this, tempRatioFacVal.ToString(System.Globalization.CultureInfo.InvariantCulture));

                        // The minimum follows the same two-step pattern and ends with parameter
                        // 652's MinValue.
                        if (float.Parse(param_652_dummy.GetAttribute("MinValue").AsString()) == float.Parse("0"))
                        {
                            param_652_dummy.GetAttribute("MinValue").ChangeFrom(this, "1");
                            Thread.Sleep(20);
                        }
                        else
                        {
                            if (float.Parse(param_652_dummy.GetAttribute("MinValue").AsString()) != float.Parse("0"))
                            {
                                param_652_dummy.GetAttribute("MinValue").ChangeFrom(this, "0");
                                Thread.Sleep(20);
                            }
                        }
                        param_652_dummy.GetAttribute("MinValue").ChangeFrom(this, tempMinFacVal.ToString(System.Globalization.CultureInfo.InvariantCulture));

                        // The maximum uses 5000 and 6000 as interim values: 5000 moves to 6000,
                        // any value other than 6000 moves to 5000, and a dummy already at 6000
                        // gets no interim write and no sleep.
                        if (float.Parse(param_652_dummy.GetAttribute("MaxValue").AsString()) == float.Parse("5000"))
                        {
                            param_652_dummy.GetAttribute("MaxValue").ChangeFrom(this, "6000");
                            Thread.Sleep(20);
                        }
                        else
                        {
                            if (float.Parse(param_652_dummy.GetAttribute("MaxValue").AsString()) != float.Parse("6000"))
                            {
                                param_652_dummy.GetAttribute("MaxValue").ChangeFrom(this, "5000");
                                Thread.Sleep(20);
                            }
                        }

                        // Final maximum is parameter 652's MaxValue; if the dummy held 6000 and
                        // the target is 6000, the attribute is written once with the same value.
                        param_652_dummy.GetAttribute("MaxValue").ChangeFrom(this, tempMaxFacVal.ToString(System.Globalization.CultureInfo.InvariantCulture));

                        // The dummy's Value target is parameter 652's current Value, captured
                        // before the interim writes begin.
                        float temp_param_652_dummy_attValue = param_652_AttValue;
                        // undefinedValueFor652 is a shared field that records which interim value
                        // is being written: ONE when "1" is written, ZERO when "0" is written.
                        if (float.Parse(param_652_dummy.GetAttribute(VALUE_ATTRIBUTE).AsString()) == float.Parse("0"))
                        {
                            undefinedValueFor652 = UNDEFINEDVALUE.ONE;
                            param_652_dummy.GetAttribute(VALUE_ATTRIBUTE).ChangeFrom(this, "1");
                            Thread.Sleep(20);
                        }
                        else
                        {
                            if (float.Parse(param_652_dummy.GetAttribute(VALUE_ATTRIBUTE).AsString()) != float.Parse("0"))
                            {
                                undefinedValueFor652 = UNDEFINEDVALUE.ZERO;
                                param_652_dummy.GetAttribute(VALUE_ATTRIBUTE).ChangeFrom(this, "0");
                                Thread.Sleep(20);
                            }
                        }
                        // The field is set back to NONE before the real value is written, so it
                        // holds NONE during and after the final write.
                        undefinedValueFor652 = UNDEFINEDVALUE.NONE;
                        param_652_dummy.GetAttribute(VALUE_ATTRIBUTE).ChangeFrom(this, temp_param_652_dummy_attValue.ToString(System.Globalization.CultureInfo.InvariantCulture));

                        // A trailing 20 ms pause follows the last write to the 652 dummy before
                        // the 653 dummy is handled.
                        Thread.Sleep(20);

                        //Store the temp value of min and Max Factory value
                        float tempMinFacVal_653 = param_653_MinAttValue;
                        // The 653 dummy repeats the same sequence using parameter 653's minimum,
                        // maximum, factory and current values.
                        float tempMaxFacVal_653 = temp_param_653MaxAttValue;
                        float tempRatioFacVal_653 = param_653_dummy_attRatioValue;

                        //Reset factory Value min and max
                        if (float.Parse(param_653_dummy.GetAttribute(FACTORYVALUE_ATTRIBUTE).AsString()) == float.Parse("0"))
                        {
                            param_653_dummy.GetAttribute(FACTORYVALUE_ATTRIBUTE).ChangeFrom(this, "1");
                            Thread.Sleep(20);
                        }
                        else
                        {
                            if (float.Parse(param_653_dummy.GetAttribute(FACTORYVALUE_ATTRIBUTE).AsString()) != float.Parse("0"))
                            {
                                param_653_dummy.GetAttribute(FACTORYVALUE_ATTRIBUTE).ChangeFrom(this, "0");
                                Thread.Sleep(20);
                            }
                        }
                        param_653_dummy.GetAttribute(FACTORYVALUE_ATTRIBUTE).ChangeFrom(this, tempRatioFacVal_653.ToString(System.Globalization.CultureInfo.InvariantCulture));

                        if (float.Parse(param_653_dummy.GetAttribute("MinValue").AsString()) == float.Parse("0"))
                        {
                            param_653_dummy.GetAttribute("MinValue").ChangeFrom(this, "1");
                            Thread.Sleep(20);
                        }

                        else
                        {
                            if (float.Parse(param_653_dummy.GetAttribute("MinValue").AsString()) != float.Parse("0"))
                            {
                                param_653_dummy.GetAttribute("MinValue").ChangeFrom(this, "0");
                                Thread.Sleep(20);
                            }
                        }
                        // For the 653 dummy, the MinValue, MaxValue and Value final writes go
                        // through ChangeFromString with the InvariantCulture text, while its
                        // factory value uses ChangeFrom.
                        param_653_dummy.GetAttribute("MinValue").ChangeFromString(this, tempMinFacVal_653.ToString(System.Globalization.CultureInfo.InvariantCulture));

                        // The maximum interim follows the same 5000/6000 rule as for the 652
                        // dummy.
                        if (float.Parse(param_653_dummy.GetAttribute("MaxValue").AsString()) == float.Parse("5000"))
                        {
                            param_653_dummy.GetAttribute("MaxValue").ChangeFrom(this, "6000");
                            Thread.Sleep(20);
                        }
                        else
                        {
                            if (float.Parse(param_653_dummy.GetAttribute("MaxValue").AsString()) != float.Parse("6000"))
                            {
                                param_653_dummy.GetAttribute("MaxValue").ChangeFrom(this, "5000");
                                Thread.Sleep(20);
                            }
                        }

                        param_653_dummy.GetAttribute("MaxValue").ChangeFromString(this, tempMaxFacVal_653.ToString(System.Globalization.CultureInfo.InvariantCulture));

                        float temp_param_653_dummy_attValue = param_653_AttValue;

                        // undefinedValueFor653 marks the interim value for the 653 dummy the same
                        // way, ONE or ZERO, and is NONE before the target is written.
                        if (float.Parse(param_653_dummy.GetAttribute(VALUE_ATTRIBUTE).AsString()) == float.Parse("0"))
                        {
                            undefinedValueFor653 = UNDEFINEDVALUE.ONE;
                            param_653_dummy.GetAttribute(VALUE_ATTRIBUTE).ChangeFrom(this, "1");
                            Thread.Sleep(20);
                        }
                        else
                        {
                            if (float.Parse(param_653_dummy.GetAttribute(VALUE_ATTRIBUTE).AsString()) != float.Parse("0"))
                            {
                                undefinedValueFor653 = UNDEFINEDVALUE.ZERO;
                                param_653_dummy.GetAttribute(VALUE_ATTRIBUTE).ChangeFrom(this, "0");
                                Thread.Sleep(20);
                            }
                        }
                        undefinedValueFor653 = UNDEFINEDVALUE.NONE;
                        param_653_dummy.GetAttribute(VALUE_ATTRIBUTE).ChangeFromString(this, temp_param_653_dummy_attValue.ToString(System.Globalization.CultureInfo.InvariantCulture));
                        // Final pause; the caller stays blocked until all dummy writes and sleeps
                        // are done.
                        Thread.Sleep(20);
                    }
                }
            }
        }

        /// <summary>
        /// Populate Ratio Value for 652 and 653 Dummy parameters.
        /// </summary>
        /// <param name="relatedAttribute">The related attribute whose value changes </param>
        /// <param name="relatedParameter">The related parameter of whose attribute is changed</param>
        private void Calculate652_Dummy_And_653_Dummy_Ratio(ParametersManager.Valorizations.Attributes.IAttribute relatedAttribute, ParametersManager.Valorizations.Parameters.IParameter relatedParameter)
        {
            // Only a Value change triggers the recalculation.
            if (relatedAttribute.Id == VALUE_ATTRIBUTE)
            {
                ParametersManager.Valorizations.Configurations.IConfiguration relatedConfiguration = relatedParameter.Parent as ParametersManager.Valorizations.Configurations.IConfiguration;
                if (relatedConfiguration != null)
                {
                    ParametersManager.Valorizations.Parameters.IParameter param_096 = relatedConfiguration.GetParameter(PARAMID_00096);
                    ParametersManager.Valorizations.Parameters.IParameter param_652_dummy = relatedConfiguration.GetParameter(PARAMID_00652Dummy);
                    ParametersManager.Valorizations.Parameters.IParameter param_653_dummy = relatedConfiguration.GetParameter(PARAMID_00653Dummy);

                    // Both dummies get their ratio from parameter 96's Value, parsed with
                    // InvariantCulture.
                    if (param_096 != null)
                    {
                        float param_096_attvalue = float.Parse(param_096.GetAttribute(VALUE_ATTRIBUTE).AsString(), System.Globalization.CultureInfo.InvariantCulture);
                        // The ratio is 96's value times 0.10 divided by 100; for example, 500
                        // gives 0.5. The double result is passed straight to ChangeFrom.
                        double param_652_dummy_RatioValue = (param_096_attvalue * 0.10) / 100;
                        param_652_dummy.GetAttribute(RATIOVALUE_ATTRIBUTE).ChangeFrom(this, param_652_dummy_RatioValue);

                        // The formula is the same as above, so the two dummies always receive
                        // equal ratios.
                        double param_653_dummy_RatioValue = (param_096_attvalue * 0.10) / 100;
                        param_653_dummy.GetAttribute(RATIOVALUE_ATTRIBUTE).ChangeFrom(this, param_653_dummy_RatioValue);
                    }
                }
            }
        }

        /// <summary>
        /// Corresponding FLCMax param is updated.
        /// </summary>
        /// <param name="relatedAttribute">The related attribute whose value changes </param>
        /// <param name="relatedParameter">The related parameter of whose attribute is changed</param>
        private void UpdateFLAMaxCalculations(ParametersManager.Valorizations.Attributes.IAttribute relatedAttribute, ParametersManager.Valorizations.Parameters.IParameter relatedParameter)
        {
            // Inputs default to 0 and are filled only when the Value attribute changed and all six
            // parameters are found.
            float range = 0;
            float Motor_FLA = 0;
            float contactor_rating = 0;
            float ct_primary = 0;
            float ct_secondary = 0;
            float external_turn = 0;

            if (relatedAttribute.Id == VALUE_ATTRIBUTE)
            {
                ParametersManager.Valorizations.Configurations.IConfiguration relatedConfiguration = relatedParameter.Parent as ParametersManager.Valorizations.Configurations.IConfiguration;
                if (relatedConfiguration != null)
                {
                    // Parameter 96 is the output here, and in
                    // Calculate652_Dummy_And_653_Dummy_Ratio it is also the source of the dummies'
                    // ratio.
                    ParametersManager.Valorizations.Parameters.IParameter param_096FLCMax = relatedConfiguration.GetParameter(PARAMID_00096);
                    ParametersManager.Valorizations.Parameters.IParameter param_627 = relatedConfiguration.GetParameter(PARAMID_00627);
                    ParametersManager.Valorizations.Parameters.IParameter param_628 = relatedConfiguration.GetParameter(PARAMID_00628);
                    ParametersManager.Valorizations.Parameters.IParameter param_629 = relatedConfiguration.GetParameter(PARAMID_00629);
                    ParametersManager.Valorizations.Parameters.IParameter param_630 = relatedConfiguration.GetParameter(PARAMID_00630);
                    ParametersManager.Valorizations.Parameters.IParameter param_096Dummy_FLCMax = relatedConfiguration.GetParameter(PARAM_00096_DummyFLCMax);

                    // If any of the six parameters is missing, the whole update is skipped.
                    if (param_096FLCMax != null && param_627 != null && param_628 != null && param_629 != null && param_630 != null && param_096Dummy_FLCMax != null)
                    {
                        ParametersManager.Valorizations.Attributes.IExtendedAttribute param_096FLCMax_Attvalue = param_096FLCMax.GetAttribute(VALUE_ATTRIBUTE);
                        ParametersManager.Valorizations.Attributes.IAttribute param_627_Attvalue = param_627.GetAttribute(VALUE_ATTRIBUTE);
                        ParametersManager.Valorizations.Attributes.IAttribute param_628_Attvalue = param_628.GetAttribute(VALUE_ATTRIBUTE);
                        ParametersManager.Valorizations.Attributes.IAttribute param_629_Attvalue = param_629.GetAttribute(VALUE_ATTRIBUTE);
                        ParametersManager.Valorizations.Attributes.IAttribute param_630_Attvalue = param_630.GetAttribute(VALUE_ATTRIBUTE);
                        ParametersManager.Valorizations.Attributes.IAttribute param_627_ratioValue = param_627.GetAttribute(RATIOVALUE_ATTRIBUTE);

                        // range comes from the static TESYST_RANGE of the topology panel, while
                        // UpdateFLAMinCalculations uses TESYS_RANGE_MIN.
                        range = TeSysTTopologyInformationPanel.TeSysTTopologyInformationPanel.TESYST_RANGE;
                        float param_627_value = float.Parse(param_627_Attvalue.AsString(), System.Globalization.CultureInfo.InvariantCulture);
                        Motor_FLA = float.Parse(param_628_Attvalue.AsString(), System.Globalization.CultureInfo.InvariantCulture);
                        contactor_rating = float.Parse(param_629_Attvalue.AsString(), System.Globalization.CultureInfo.InvariantCulture);
                        ct_primary = float.Parse(param_630_Attvalue.AsString(), System.Globalization.CultureInfo.InvariantCulture);
                        external_turn = float.Parse(param_627_ratioValue.AsString(), System.Globalization.CultureInfo.InvariantCulture);
                        // ct_secondary is parameter 627's Value times its ratio attribute; for
                        // example, 5 and 2 give 10.
                        ct_secondary = param_627_value * external_turn;

                        // The five values are passed positionally to UpdateFlaMax, and the result
                        // is divided by 0.10, scaling it tenfold; for example, 12.5 becomes 125
                        // after the cast back to float.
                        float FLAMax_value = (float)(UpdateFlaMax(range, ct_secondary, Motor_FLA, contactor_rating, ct_primary) / 0.10);
                        // The same scaled value is written to parameter 96 and to its FLCMax
                        // dummy, so the two hold equal values.
                        param_096FLCMax.GetAttribute(VALUE_ATTRIBUTE).ChangeFrom(this, FLAMax_value);

                        float.Parse(param_096FLCMax_Attvalue.AsString(), System.Globalization.CultureInfo.InvariantCulture);
                        param_096Dummy_FLCMax.GetAttribute(VALUE_ATTRIBUTE).ChangeFrom(this, FLAMax_value);
                    }
                }
            }
        }

        /// <summary>
        /// Corresponding FLCMin param is updated.
        /// </summary>
        /// <param name="relatedAttribute">The related attribute whose value changes </param>
        /// <param name="relatedParameter">The related parameter of whose attribute is changed</param>
        private void UpdateFLAMinCalculations(ParametersManager.Valorizations.Attributes.IAttribute relatedAttribute, ParametersManager.Valorizations.Parameters.IParameter relatedParameter)
        {
            // Only changes to parameters 627 to 630 or to the two FLCMin dummies lead to a
            // recalculation; any other parameter is ignored.
            if (relatedParameter.Id == PARAMID_00627 || relatedParameter.Id == PARAMID_00628 || relatedParameter.Id == PARAMID_00629 || relatedParameter.Id == PARAMID_00630 || relatedParameter.Id == PARAM_00096_DummyFLCMin || relatedParameter.Id == PARAM_00611_DummyFLCMin)
            {
                float range = 0;
                float Motor_FLA = 0;
                float contactor_rating = 0;
                float ct_primary = 0;
                float ct_secondary = 0;
                float external_turn = 0;

                // Among those parameters, only a Value change counts.
                if (relatedAttribute.Id == VALUE_ATTRIBUTE)
                {
                    ParametersManager.Valorizations.Configurations.IConfiguration relatedConfiguration = relatedParameter.Parent as ParametersManager.Valorizations.Configurations.IConfiguration;

                    systemDevice.ExtraDataParametersManager.GetAttribute(CONNECTION_STATUS_ATTRIBUT_PATH).AsString();
                    ParametersManager.Valorizations.Parameters.IParameter param_096_dummy_FLCMin = relatedConfiguration.GetParameter(PARAM_00096_DummyFLCMin);
                    ParametersManager.Valorizations.Parameters.IParameter param_611_dummy_FLCMin = relatedConfiguration.GetParameter(PARAM_00611_DummyFLCMin);

                    if (relatedConfiguration != null)
                    {
                        ParametersManager.Valorizations.Parameters.IParameter param_096 = relatedConfiguration.GetParameter(PARAMID_00096);
                        ParametersManager.Valorizations.Parameters.IParameter param_627 = relatedConfiguration.GetParameter(PARAMID_00627);
                        ParametersManager.Valorizations.Parameters.IParameter param_628 = relatedConfiguration.GetParameter(PARAMID_00628);
                        ParametersManager.Valorizations.Parameters.IParameter param_629 = relatedConfiguration.GetParameter(PARAMID_00629);
                        ParametersManager.Valorizations.Parameters.IParameter param_630 = relatedConfiguration.GetParameter(PARAMID_00630);

                        // All seven parameters must exist; otherwise neither FLCMin dummy is
                        // written.
                        if (param_627 != null && param_096 != null && param_628 != null && param_629 != null && param_630 != null && param_096_dummy_FLCMin != null && param_611_dummy_FLCMin != null)
                        {
                            ParametersManager.Valorizations.Attributes.IAttribute param_096_attValue = param_096.GetAttribute(VALUE_ATTRIBUTE);
                            ParametersManager.Valorizations.Attributes.IExtendedAttribute param_627_attValue = param_627.GetAttribute(VALUE_ATTRIBUTE);
                            ParametersManager.Valorizations.Attributes.IAttribute param_628_attValue = param_628.GetAttribute(VALUE_ATTRIBUTE);
                            ParametersManager.Valorizations.Attributes.IAttribute param_629_attValue = param_629.GetAttribute(VALUE_ATTRIBUTE);
                            ParametersManager.Valorizations.Attributes.IAttribute param_630_attValue = param_630.GetAttribute(VALUE_ATTRIBUTE);
                            ParametersManager.Valorizations.Attributes.IAttribute param_627_ratioValue = param_627.GetAttribute(RATIOVALUE_ATTRIBUTE);

                            param_096_dummy_FLCMin.GetAttribute(VALUE_ATTRIBUTE);
                            param_611_dummy_FLCMin.GetAttribute(VALUE_ATTRIBUTE);

                            ParametersManager.Valorizations.Attributes.IAttribute param_096_dummy_FLCMin_NoOfDecimals_attValue = param_096_dummy_FLCMin.GetAttribute(NOOFDECIMALS_ATTRIBUTE);
                            ParametersManager.Valorizations.Attributes.IAttribute param_611_dummy_FLCMin_NoOfDecimals_attValue = param_611_dummy_FLCMin.GetAttribute(NOOFDECIMALS_ATTRIBUTE);

                            // Parameter 627's Value times its ratio attribute gives ct_secondary,
                            // as in UpdateFLAMaxCalculations.
                            float param_627_Max = float.Parse(param_627_attValue.AsString(), System.Globalization.CultureInfo.InvariantCulture);

                            // The lower range constant TESYS_RANGE_MIN takes the place of the
                            // TESYST_RANGE used for the maximum.
                            range = TeSysTTopologyInformationPanel.TeSysTTopologyInformationPanel.TESYS_RANGE_MIN;
                            Motor_FLA = float.Parse(param_628_attValue.AsString(), System.Globalization.CultureInfo.InvariantCulture);
                            contactor_rating = float.Parse(param_629_attValue.AsString(), System.Globalization.CultureInfo.InvariantCulture);
                            ct_primary = float.Parse(param_630_attValue.AsString(), System.Globalization.CultureInfo.InvariantCulture);
                            external_turn = float.Parse(param_627_ratioValue.AsString(), System.Globalization.CultureInfo.InvariantCulture);
                            ct_secondary = param_627_Max * external_turn;

                            // The decimals attribute of the 096 FLCMin dummy is parsed as an int
                            // and sets the rounding precision below.
                            int param_096_dummy_FLCMin_NoOfDecimals_value=   int.Parse(param_096_dummy_FLCMin_NoOfDecimals_attValue.AsString(), System.Globalization.CultureInfo.InvariantCulture);
                            int param_611_dummy_FLCMin_NoOfDecimals_value =int.Parse(param_611_dummy_FLCMin_NoOfDecimals_attValue.AsString(), System.Globalization.CultureInfo.InvariantCulture);

                            float FLAMin_value;
                            // UpdateFlaMin's result is rounded with banker's rounding to that many
                            // decimals, so with 0 decimals 2.5 becomes 2 and 3.5 becomes 4.
                            // Math.Round throws ArgumentOutOfRangeException for a decimals count
                            // below 0 or above 15.
                            FLAMin_value = (float)Math.Round(UpdateFlaMin(range, Motor_FLA, contactor_rating, ct_primary, ct_secondary), param_096_dummy_FLCMin_NoOfDecimals_value, MidpointRounding.ToEven);
                            // The rounded value goes unscaled to both FLCMin dummies, unlike the
                            // tenfold value that the maximum path writes.
                            param_096_dummy_FLCMin.GetAttribute(VALUE_ATTRIBUTE).ChangeFrom(this, FLAMin_value);
                            param_611_dummy_FLCMin.GetAttribute(VALUE_ATTRIBUTE).ChangeFrom(this, FLAMin_value);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Update Max FLA value
        /// </summary>
        private float UpdateFlaMax(float range, float contactor_rating, float ct_primary, float ct_secondary, float external_turns)
        {
            // Ratio is ct_primary over the product of ct_secondary and external_turns; with float
            // division, a zero product gives Infinity or NaN instead of throwing.
            float Ratio = ct_primary / (ct_secondary * external_turns);
            float value = range * Ratio;

            // The result is range times Ratio, capped at contactor_rating. For example, range 10,
            // ct_primary 100, ct_secondary 5 and external_turns 2 give Ratio 10 and value 100, so
            // a contactor_rating of 50 is returned. A NaN value fails the comparison and also
            // returns contactor_rating.
            if (value < contactor_rating)
                return value;
            else return contactor_rating;
        }

        /// <summary>
        /// Update Min FLA value
        /// </summary>
        private float UpdateFlaMin(float range, float ct_primary, float ct_secondary, float external_turns, float contactor_rating)
        {
            // The ratio is the same as in UpdateFlaMax: ct_primary over ct_secondary times
            // external_turns.
            float ratio = ct_primary / (ct_secondary * external_turns);
            float value = range * ratio;
            // value_20times is twenty times value; it is capped at contactor_rating, and the
            // smaller of value and that cap is returned.
            float value_20times = range * 20 * ratio;
            float max = value_20times < contactor_rating ? value_20times : contactor_rating;
            // For example, range 2, ct_primary 30, ct_secondary 3, external_turns 1 and
            // contactor_rating 40 give ratio 10, value 20, value_20times 400, cap 40 and result
            // 20. For a non-negative value the twentyfold term never wins, and Math.Min returns
            // NaN if either argument is NaN.
            return Math.Min(value, max);
        }


        /// <summary>
        /// Strips every NUL character from the parameter's Value string and writes the result back;
        /// for example, "AB" followed by two NULs becomes "AB", while spaces and tabs are kept. It
        /// runs whatever attribute changed, fetches the parameter again by its Id from the owning
        /// configuration, and does nothing if the parent is not an IConfiguration or the lookup
        /// returns null.
        /// </summary>
        private void RemoveWhiteSpaces(ParametersManager.Valorizations.Attributes.IAttribute relatedAttribute, ParametersManager.Valorizations.Parameters.IParameter relatedParameter)
        {
            ParametersManager.Valorizations.Configurations.IConfiguration relatedConfiguration = relatedParameter.Parent as ParametersManager.Valorizations.Configurations.IConfiguration;
            if (relatedConfiguration != null)
            {
                ParametersManager.Valorizations.Parameters.IParameter param = relatedConfiguration.GetParameter(relatedParameter.Id);
                if (param != null)
                {
                    ParametersManager.Valorizations.Attributes.IExtendedAttribute extendedAtt = param.GetAttribute(VALUE_ATTRIBUTE);
                    string value = extendedAtt.AsString().Replace("\0", "");
                    extendedAtt.ChangeFrom(this, value);
                }
            }
        }

        /// <summary>
        /// Gets the parameter enable and parameter counter as key value pair of dictionary
        /// </summary>
        private void GetParamEnableCounterHash()
        {
            // Each of the 24 entries maps an enable parameter id (the key) to a counter parameter
            // id with a two-digit suffix after the dot. All keys are distinct, and each pair is
            // the kind of enable/counter pair that UpdateFaultCounterValue works on.
            paramEnableCounterHash.Add("00109", "00631.10");
            paramEnableCounterHash.Add("00114", "00631.15");
            paramEnableCounterHash.Add("00102", "00631.02");
            paramEnableCounterHash.Add("00105", "00631.05");
            paramEnableCounterHash.Add("00104", "00631.04");
            paramEnableCounterHash.Add("00130", "00633.03");
            paramEnableCounterHash.Add("00107", "00631.07");
            paramEnableCounterHash.Add("00106", "00631.06");
            paramEnableCounterHash.Add("00131", "00633.04");
            paramEnableCounterHash.Add("00110", "00633.05");
            paramEnableCounterHash.Add("00111", "00632.11");
            paramEnableCounterHash.Add("00139", "00633.13");
            paramEnableCounterHash.Add("00141", "00633.15");
            paramEnableCounterHash.Add("00138", "00633.12");
            paramEnableCounterHash.Add("00140", "00633.14");
            paramEnableCounterHash.Add("00132", "00633.06");
            paramEnableCounterHash.Add("00103", "00631.03");
            paramEnableCounterHash.Add("00116", "00632.03");
            paramEnableCounterHash.Add("00137", "00633.11");
            paramEnableCounterHash.Add("00136", "00633.10");
            paramEnableCounterHash.Add("00133", "00633.07");
            paramEnableCounterHash.Add("00134", "00633.08");
            paramEnableCounterHash.Add("00128", "00633.01");
            paramEnableCounterHash.Add("00135", "00633.02");
        }

        /// <summary>
        /// Updates the fault counter value.
        /// </summary>
        /// <param name="paramEnable">The parameter enable.</param>
        /// <param name="paramCounter">The parameter counter.</param>
        /// <param name="connectionNewStatus">New status of the connection.</param>
        private void UpdateFaultCounterValue(ParametersManager.Valorizations.Parameters.IParameter paramEnable, ParametersManager.Valorizations.Parameters.IParameter paramCounter, string connectionNewStatus)
        {
            // Nothing happens unless both parameters and all three attributes are present.
            if (paramEnable != null && paramCounter != null)
            {
                ParametersManager.Valorizations.Attributes.IAttribute enableValueAtt = paramEnable.GetAttribute(VALUE_ATTRIBUTE);
                ParametersManager.Valorizations.Attributes.IAttribute counterValueAtt = paramCounter.GetAttribute(VALUE_ATTRIBUTE);
                ParametersManager.Valorizations.Attributes.IAttribute counterMappedValueAtt = paramCounter.GetAttribute(MAPPEDVALUE_ATTRIBUTE);
                if (enableValueAtt != null && counterValueAtt != null && counterMappedValueAtt != null)
                {
                    // connectionNewStatus must not be null, since Equals is called on it; the
                    // match against STATUS_ONLINE is exact and case-sensitive.
                    if (connectionNewStatus.Equals(STATUS_ONLINE))
                    {
                        // Only an enable Value of exactly "EN_ENABLE" lets the counter through;
                        // any other text, including a different letter case, leaves MappedValue
                        // unchanged.
                        if (enableValueAtt.AsString().Equals("EN_ENABLE"))
                        {
                            // The counter's current Value text is written into its MappedValue
                            // attribute.
                            counterMappedValueAtt.ChangeFrom(this, counterValueAtt.AsString());
                        }
                    }
                }
            }
        }

        #endregion

    }
}
