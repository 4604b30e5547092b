/*
 * Keeps menu items in the host tool in step with the device state, and keeps paired parameters in
 * step with each other. The menu methods read attributes such as connection status, topology
 * state, standard-mode flags and a channel value. They then show, hide, enable or disable named
 * functions through systemDevice.FunctionManager. CreateFlaMax receives a changed parameter and
 * attribute and routes them by parameter id to calculators that copy values between 652/653 and
 * their Dummy parameters, and between 583 and 583Dummy. The 583 pair shares the reg583Changed and
 * reg583DummyChanged flags so a copy does not bounce back, while the 652/653 copies depend on
 * undefinedValueFor652 and undefinedValueFor653.
 */
using System;
using System.Globalization;
using System.Threading;
using ParametersManager.Architecture;
using ParametersManager.Services;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Parameters;
using TeSysTResources.Properties;
using TeSysTUtilities;
using RENLAVO.SysDev.Architecture;
using GUILibraryInterfaces;
using ArchitectureLayer;

namespace TeSysTSystemServices.Common
{
    public partial class TeSysTParametersManagerServices : ParametersManagerServices
    {
        #region Private Methods

        #region To store and display value depends on adaptation

        /// <summary>
        /// Store in the register as per factor 
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private string GetValueToStoreInRegister(int value)
        {
            // The stored text is value × 4096, which places a 0–15 number in bits 12–15 of a
            // 16-bit word: 3 gives "12288" and 15 gives "61440". There is no range check, so any
            // value outside 0–14, negative ones included, also yields "61440".
            if (value == 0)
                return "0";
            else if (value == 1)
                return "4096";
            else if (value == 2)
                return "8192";
            else if (value == 3)
                return "12288";
            else if (value == 4)
                return "16384";
            else if (value == 5)
                return "20480";
            else if (value == 6)
                return "24576";
            else if (value == 7)
                return "28672";
            else if (value == 8)
                return "32768";
            else if (value == 9)
                return "36864";
            else if (value == 10)
                return "40960";
            else if (value == 11)
                return "45056";
            else if (value == 12)
                return "49152";
            else if (value == 13)
                return "53248";
            else if (value == 14)
                return "57344";
            else
                return "61440";

        }

        /// <summary>
        /// Display the read value as per factor
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private string GetValueToDisplayInUI(int value)
        {
            // Inverse of GetValueToStoreInRegister. Only exact multiples of 4096 from 0 to 57344
            // match, so 8192 gives "2". Both 61440 and any value that is not one of those
            // multiples, such as 4097 or -1, fall through to "15".
            if (value == 0)
                return "0";
            else if (value == 4096)
                return "1";
            else if (value == 8192)
                return "2";
            else if (value == 12288)
                return "3";
            else if (value == 16384)
                return "4";
            else if (value == 20480)
                return "5";
            else if (value == 24576)
                return "6";
            else if (value == 28672)
                return "7";
            else if (value == 32768)
                return "8";
            else if (value == 36864)
                return "9";
            else if (value == 40960)
                return "10";
            else if (value == 45056)
                return "11";
            else if (value == 49152)
                return "12";
            else if (value == 53248)
                return "13";
            else if (value == 57344)
                return "14";
            else
                return "15";
        }
        #endregion

        /// <summary>
        /// Shows and hides menu items in SoMachine depending on topology and connection status.
        /// </summary>
        private void ManageMenuItemsInSoMachine()
        {
            IAttribute attribute = systemDevice.extraDataParametersManager.GetAttribute("MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#FdtToolIdentification|ATB#Name");
            // The status is compared with the literal "OFFLINE" and with STATUS_ONLINE. Any other
            // status leaves the initialized-topology cases below untouched.
            string connectionStatus = systemDevice.ExtraDataParametersManager.GetAttribute(CONNECTION_STATUS_ATTRIBUT_PATH).AsString();
            // The tool identification name decides whether any menu change is made at all. For any
            // other name the method returns with visibility as it was.
            if (attribute.AsString() == "SoMachine")
            {
                // Before the topology is initialized, only the hide list is applied. The show
                // lists need a later call that finds IsTopologyInitialized true, so this method
                // must run again after initialization for items to appear.
                if (!systemDevice.IsTopologyInitialized)
                {
                    systemDevice.FunctionManager.HideFunctions(HideMenuItemsInSoMachine);
                }
                if (systemDevice.IsTopologyInitialized && connectionStatus.Equals("OFFLINE"))
                {
                    // Offline: parent items are shown before their child items, then both online
                    // lists are hidden, so items shown by the online branch do not stay visible
                    // after going offline.
                    systemDevice.FunctionManager.ShowFunctions(ShowParentItemsInSoMachine);
                    systemDevice.FunctionManager.ShowFunctions(ShowItemsInSoMachine);
                    systemDevice.FunctionManager.HideFunctions(ShowItemsInSoMachineOnline);
                    systemDevice.FunctionManager.HideFunctions(HideMenuItemsInSoMachineOnline);
                }
                if (systemDevice.IsTopologyInitialized && connectionStatus.Equals(STATUS_ONLINE))
                {
                    // Online: only the online items are shown and HideMenuItemsInSoMachineOnline
                    // is hidden. Items shown by the offline branch are not hidden here.
                    systemDevice.FunctionManager.ShowFunctions(ShowItemsInSoMachineOnline);
                    systemDevice.FunctionManager.HideFunctions(HideMenuItemsInSoMachineOnline);
                }
            }
        }

        /// <summary>
        /// This method is used to set the attributes attaching IsChange property at EndExecute(). 
        /// Then IsChange property will reset after endexecute().So HMI will not recouponse the huge number of requests after EndExecute().
        /// </summary>
        public override void EndExecute()
        {
            // base.EndExecute runs first, then ProcessParameterModified is reset to false with
            // this as the change source. isEndEecuteApplied is set only when that attribute
            // exists, so a missing device, manager or attribute leaves the flag unchanged.
            base.EndExecute();
            if (systemDevice != null && systemDevice.ExtraDataParametersManager != null)
            {
                IAttribute attribute = systemDevice.ExtraDataParametersManager.GetAttribute("MDL#Environment|CFG#States|CFG#ApplicativeStates|ATB#ProcessParameterModified");
                if (attribute != null)
                {
                    attribute.ChangeFrom(this, false);
                    isEndEecuteApplied = true;
                }
            }
        }

        /// <summary>
        /// Hides menu items in Unity Pro.
        /// </summary>
        private void HideMenuItemsInUnityPro()
        {
            string connectionStatus = systemDevice.ExtraDataParametersManager.GetAttribute(CONNECTION_STATUS_ATTRIBUT_PATH).AsString();
            // Only the offline state acts. When online nothing is hidden or shown, so items hidden
            // earlier stay hidden.
            if (connectionStatus.Equals("OFFLINE"))
            {
                systemDevice.FunctionManager.HideFunctions(HideMEnuItems);
            }
        }

        /// <summary>
        /// Allows to manage the visibility of two sub-items of functionality,
        /// when running in an FDT container and offline. Those sub-items are :
        /// <list type="bullet">
        /// <item>Custom Logic</item>
        /// <item>FunctionBlock Editor</item>
        /// </list>
        /// </summary>
        private void ShowItemsInAdvancedMode()
        {
            // isFDT comes from the attribute at ISPS3FDT_ATTRIBUTE_PATH on the
            // ParametersManagerBrick found at BRICK_PATH through the kernel's element provider,
            // not from systemDevice.
            bool isFDT = kernel.ElementsProvider.GetElement<ParametersManagerBrick>(BRICK_PATH).parameterManagerPort.GetAttribute(ISPS3FDT_ATTRIBUTE_PATH).AsBoolean();
            string connectionStatus = systemDevice.ExtraDataParametersManager.GetAttribute(CONNECTION_STATUS_ATTRIBUT_PATH).AsString();
            string[] menuItemNames = { "Custom Logic", "FunctionBlock Editor" };
            // Both conditions must hold for the two items to be shown. Otherwise nothing is
            // hidden, so they keep whatever state earlier calls set, for example a hide by
            // HideMenuItemsInStandardMode, which uses the same two names.
            if (isFDT && connectionStatus.Equals("OFFLINE"))
            {
                systemDevice.FunctionManager.ShowFunctions(menuItemNames);
            }
        }

        /// <summary>
        /// Removes space from SNMPSet parameters values.
        /// </summary>
        /// <param name="relatedParameter">The related parameter.</param>
        /// <param name="relatedAttribute">The related attribute.</param>
        private void RemoveSpaceFromSNMPSetAttribute(IParameter relatedParameter, IAttribute relatedAttribute)
        {
            // Only changes to the value attribute are processed; relatedParameter is not used.
            if (relatedAttribute.Id == VALUE_ATTRIBUTE)
            {
                // NUL characters become spaces and both ends are trimmed, so a NUL-padded value
                // such as "ab\0\0" becomes "ab", while spaces between words are kept. The cleaned
                // text is written back to the same attribute with this as the change source.
                string value = relatedAttribute.AsString().Replace("\0", " ").Trim();
                relatedAttribute.ChangeFrom(this, value);
            }
        }

        /// <summary>
        /// Hides and show Command menu item based on NW channel & also the options in it.
        /// </summary>
        /// <param name="relatedParameter">The related parameter.</param>
        /// <param name="relatedAttribute">The related attribute.</param>
        private void HideShowCommandMenuItem(IParameter relatedParameter, IAttribute relatedAttribute)
        {
            // Only the value attribute of PARAMID_00510 reaches the network-channel logic; every
            // other change is ignored here.
            if (relatedParameter.Id == PARAMID_00510 && relatedAttribute.Id == VALUE_ATTRIBUTE)
            {
                HideShowCommandMenuItemForNwDevice(relatedParameter, relatedAttribute);
            }
        }

        /// <summary>
        /// Hide the menus based on names in standard mode.
        /// </summary>
        private void HideMenuItemsInStandardMode()
        {
            //Standard mode applicable to Controller/Expansion sub configurations.
            IAttribute attributeForBottomConfiguration = systemDevice.ParametersManager.GetAttribute("MDL#Topology|CFG#System_Temp|CFG#CONTROLLER_Temp|PRM#CONTROLLER_Identification|ATB#CONTROLLER_IsStandardMode");

            // One sub-configuration flag equal to "YES", in any letter case, is enough. A missing
            // attribute counts as not in standard mode.
            IAttribute attributeForBottomConfiguration2 = systemDevice.ParametersManager.GetAttribute("MDL#Topology|CFG#System_Temp|CFG#EXPANSION_Temp|PRM#EXPANSION_Identification|ATB#EXPANSION_IsStandardMode");

            string[] menuItemNames = { "Custom Logic", "FunctionBlock Editor" };

            if (attributeForBottomConfiguration != null || attributeForBottomConfiguration2 != null)
            {
                if ((attributeForBottomConfiguration != null && attributeForBottomConfiguration.AsString().Equals("YES", StringComparison.OrdinalIgnoreCase))
                    || (attributeForBottomConfiguration2 != null && attributeForBottomConfiguration2.AsString().Equals("YES", StringComparison.OrdinalIgnoreCase)))
                {
                    // In standard mode the two advanced items and the DisableItemsInUnity list are
                    // hidden. Nothing here shows them again when no flag is "YES", so they become
                    // visible again only through other calls such as ShowItemsInAdvancedMode.
                    systemDevice.FunctionManager.HideFunctions(menuItemNames);
                    systemDevice.FunctionManager.HideFunctions(DisableItemsInUnity);
                }
            }
        }

        /// <summary>
        /// Hides and show Command menu item based on NW channel & also the options in it.
        /// </summary>
        /// <param name="relatedParameter">The related parameter.</param>
        /// <param name="relatedAttribute">The related attribute.</param>
        private void HideShowCommandMenuItemForNwDevice(IParameter relatedParameter, IAttribute relatedAttribute)
        {
            // The channel value is read again from PARAMID_00510 in the parent configuration. When
            // called from HideShowCommandMenuItem, that is the parameter that just changed. If the
            // parameter is absent, no menu item is touched.
            IConfiguration configuration = relatedParameter.Parent as IConfiguration;
            IParameter parameter = configuration.GetParameter(PARAMID_00510);
            string strAttributeValue = string.Empty;

            if (parameter != null)
            {
                strAttributeValue = parameter.GetAttribute(VALUE_ATTRIBUTE).AsString();

                string[] disableMenuItems_ForNW = { "Run1", "Stop", "RemoteLocal", "ClearAll", "ClearNWPortSettings" };
                string[] enableMenuItems_ForNW = { "ClearAll", "ClearStatistics", "ClearProtectionSettings", "ClearNWPortSettings" };
                string[] enableMenuItems_ForProtectionAssignment = { "ClearStatistics", "ClearProtectionSettings" };

                string[] hideShowMenuItems_ForOpModSelection = { "Run1", "Stop", "RemoteLocal", "Run2" };

                // Run1, Stop, RemoteLocal and Run2 are hidden on every pass. The enable and
                // disable calls below change only their enabled state, and nothing in this method
                // shows them again.
                systemDevice.FunctionManager.HideFunctions(hideShowMenuItems_ForOpModSelection);
                // relatedAttribute's value is unboxed as ushort for the bit test, so the boxed
                // object must be exactly a ushort; any other boxed type throws
                // InvalidCastException.
                ushort statusRegister = (ushort)relatedAttribute.AsObject();

                // NET channel: the run, stop, remote/local, ClearAll and port-clear items are
                // disabled. Of the clear items, only ClearStatistics and ClearProtectionSettings
                // can end up enabled, depending on what GetBitState reports for bit 7 of the
                // status register.
                if (strAttributeValue.Equals(CHANNELID_NET))
                {
                    systemDevice.FunctionManager.DisableFunctions(disableMenuItems_ForNW);
                    systemDevice.FunctionManager.DisableFunctions(hideShowMenuItems_ForOpModSelection);
                    if (RegisterUtilities.GetBitState(statusRegister, 7))
                    {
                        //Device seems to be a Net ASIC only
                        systemDevice.FunctionManager.DisableFunctions(enableMenuItems_ForProtectionAssignment);
                    }
                    else
                    {
                        systemDevice.FunctionManager.EnableFunctions(enableMenuItems_ForProtectionAssignment);
                    }
                }
                else
                {
                    // Other channels: Run1, Stop, RemoteLocal, ClearAll and ClearNWPortSettings
                    // are enabled first. The bit-7 branch below may then disable ClearAll and
                    // ClearNWPortSettings again, and the op-mode check may disable Run1, Stop and
                    // RemoteLocal, so the order of these calls decides the final state.
                    systemDevice.FunctionManager.EnableFunctions(disableMenuItems_ForNW);

                    if (RegisterUtilities.GetBitState(statusRegister, 7))
                    {
                        //Device seems to be a Net ASIC only
                        systemDevice.FunctionManager.DisableFunctions(enableMenuItems_ForNW);
                    }
                    else
                    {
                        systemDevice.FunctionManager.EnableFunctions(enableMenuItems_ForNW);
                    }

                    // If PARAM_540 is missing or its value is null, Run1, Stop and RemoteLocal
                    // stay enabled from the step above and Run2 keeps its earlier enabled state.
                    IParameter parameter540 = configuration.GetParameter(PARAM_540);
                    if (parameter540 != null)
                    {
                        string opModValue = parameter540.GetAttribute(VALUE_ATTRIBUTE).AsString();
                        if (opModValue != null)
                        {
                            // Only OPMOD_REV2W and OPMOD_REV3W enable all four op-mode items. Any
                            // other value disables them, overriding the earlier enable of Run1,
                            // Stop and RemoteLocal.
                            if (opModValue == OPMOD_REV2W || opModValue == OPMOD_REV3W)
                            {
                                systemDevice.FunctionManager.EnableFunctions(hideShowMenuItems_ForOpModSelection);
                            }
                            else
                            {
                                systemDevice.FunctionManager.DisableFunctions(hideShowMenuItems_ForOpModSelection);
                            }
                        }

                    }
                }

            }
        }

        /// <summary>
        /// Dispatches a parameter change to the calculations for its id. The checks are separate
        /// ifs rather than else-ifs, so one id can run several of them: PARAMID_00096 runs the FLA
        /// max/min block and then Calculate652_Dummy_And_653_Dummy_Ratio. The arguments come
        /// attribute first, parameter second, the reverse of the other handlers.
        /// </summary>
        private void CreateFlaMax(IAttribute relatedAttribute, IParameter relatedParameter)
        {
            if (relatedParameter.Id == PARAMID_00627 || relatedParameter.Id == PARAMID_00628 || relatedParameter.Id == PARAMID_00629 || relatedParameter.Id == PARAMID_00630
                || relatedParameter.Id == PARAMID_00096 || relatedParameter.Id == PARAM_00096_DummyFLCMin || relatedParameter.Id == PARAM_00611_DummyFLCMin
                 || relatedParameter.Id == PARAM_00096_DummyFLCMax)
            {
                // Calcualting FLAmax
                UpdateFLAMaxCalculations(relatedAttribute, relatedParameter);
                // FLA min is recalculated after FLA max for the same change, and the standard-mode
                // menu hide is reapplied after both calculations.
                UpdateFLAMinCalculations(relatedAttribute,relatedParameter);
                HideMenuItemsInStandardMode();
            }

            #region "RESTRICTING BEYOND THE BELOW VALUES (For Appl. 652, Appl. 653, Motor Norminal Power (kW, HP))"

            if (relatedParameter.Id == PARAMID_00096)
            {
                // Calculating Dummy FLC
                Calculate652_Dummy_And_653_Dummy_Ratio(relatedAttribute, relatedParameter);
            }

            if (relatedParameter.Id == PARAMID_00652Dummy || relatedParameter.Id == PARAMID_00653Dummy)
            {
                // For a dummy change, ResetAttFor652_Dummy_And_653_Dummy runs before
                // ReCalculate652And653, so the copy into 652 or 653 sees whatever state the reset
                // step left behind.
                ResetAttFor652_Dummy_And_653_Dummy(relatedAttribute, relatedParameter);
            }

            if (relatedParameter.Id == PARAMID_00652Dummy || relatedParameter.Id == PARAMID_00653Dummy)
            {
                //Recalcualting 652 & 653 in case of changes on 652_Dummy & 653_Dummy Parameters
                ReCalculate652And653(relatedAttribute, relatedParameter);
            }


            // Direction matters here. Changes on 652/653 are copied into the Dummy parameters,
            // while changes on the Dummy parameters are copied into 652/653 by the branch above.
            if (relatedParameter.Id == PARAMID_00652 || relatedParameter.Id == PARAMID_00653)
            {
                ReCalculate652DummyAnd653Dummy(relatedAttribute, relatedParameter);
            }

            if (relatedParameter.Id == PARAMID_00583Dummy || relatedParameter.Id == PARAMID_00583)
            {
                // Both 583 and 583Dummy go to the same method, which copies whichever one changed
                // into the other.
                CalculateMotorNominalPower(relatedAttribute, relatedParameter);
            }
            #endregion
        }

        /// <summary>
        /// Mirrors 583 and 583Dummy in both directions. Before writing the other parameter, it
        /// raises that parameter's guard flag. If the write comes back into this method, the
        /// mirrored branch then sees its flag, skips the copy back and clears the flag. Without the
        /// flags, each write could trigger the opposite write again.
        /// </summary>
        private void CalculateMotorNominalPower(IAttribute relatedAttribute, IParameter relatedParameter)
        {
            if (relatedAttribute.Id == VALUE_ATTRIBUTE)
            {
                IConfiguration configuration = relatedParameter.Parent as IConfiguration;
                float value583 = 0;
                IParameter parameter583 = configuration.GetParameter(PARAMID_00583);
                IParameter parameter583Dummy = configuration.GetParameter(PARAMID_00583Dummy);
                if (parameter583 != null && parameter583Dummy != null)
                {
                    IExtendedAttribute attribute583 = parameter583.GetAttribute(VALUE_ATTRIBUTE);
                    IAttribute attribute583Dummy = parameter583Dummy.GetAttribute(VALUE_ATTRIBUTE);
                    // 583 is parsed with the invariant culture on every pass, even when 583Dummy
                    // changed. A non-numeric 583 makes float.Parse throw before either copy.
                    value583 = float.Parse(attribute583.AsString(), CultureInfo.InvariantCulture);

                    if (relatedParameter.Id == PARAMID_00583)
                    {
                        if (!reg583Changed)
                        {
                            double value583_Dummy = value583;
                            reg583DummyChanged = true;
                            // The float is widened to double and written with the parameterless
                            // ToString, so the current culture formats it.
                            parameter583Dummy.GetAttribute(VALUE_ATTRIBUTE).ChangeFromString(this, value583_Dummy.ToString());
                            // The thread blocks for 100 ms after the write and before the guard
                            // flag is lowered. A notification handled on another thread during
                            // that time still sees the flag set.
                            Thread.Sleep(100);
                            reg583DummyChanged = false;
                        }
                        // Clears the flag raised by the 583Dummy branch when its write came back
                        // here, so the next real change to 583 is copied again.
                        reg583Changed = false;
                    }
                    if (relatedParameter.Id == PARAMID_00583Dummy)
                    {
                        if (!reg583DummyChanged)
                        {
                            // The dummy text is parsed as a double and rounded by Convert.ToInt32
                            // to the nearest integer, with ties to even: "7.5" becomes 8 and "6.5"
                            // becomes 6. So 583 only receives whole numbers from this path.
                            int value583_Dummy = Convert.ToInt32(double.Parse(attribute583Dummy.AsString(), CultureInfo.InvariantCulture));
                            reg583Changed = true;
                            parameter583.GetAttribute(VALUE_ATTRIBUTE).ChangeFromString(this, value583_Dummy.ToString());
                            Thread.Sleep(100);
                            reg583Changed = false;
                        }
                        // Clears the flag raised by the 583 branch when its write came back here.
                        reg583DummyChanged = false;
                    }
                }
            }
        }

        private void ReCalculate652DummyAnd653Dummy(IAttribute relatedAttribute, IParameter relatedParameter)
        {
            if (relatedAttribute.Id == VALUE_ATTRIBUTE)
            {
                IConfiguration configuration = relatedParameter.Parent as IConfiguration;

                if (configuration != null)
                {
                    float value652 = 0;
                    float value653 = 0;

                    IParameter parameter652 = configuration.GetParameter(PARAMID_00652);
                    IParameter parameter653 = configuration.GetParameter(PARAMID_00653);
                    IParameter parameter652Dummy = configuration.GetParameter(PARAMID_00652Dummy);
                    IParameter parameter653Dummy = configuration.GetParameter(PARAMID_00653Dummy);

                    // Nothing is copied unless all four parameters exist in the parent
                    // configuration.
                    if (parameter652 != null && parameter653 != null && parameter652Dummy != null && parameter653Dummy != null)
                    {
                        IExtendedAttribute attribute652 = parameter652.GetAttribute(VALUE_ATTRIBUTE);
                        IAttribute attribute653 = parameter653.GetAttribute(VALUE_ATTRIBUTE);
                        IAttribute attribute652Dummy = parameter652Dummy.GetAttribute(VALUE_ATTRIBUTE);
                        IAttribute attribute653Dummy = parameter653Dummy.GetAttribute(VALUE_ATTRIBUTE);

                        // Both 652 and 653 are parsed even though only the changed one is copied,
                        // so a non-numeric value in either throws FormatException and no copy is
                        // made.
                        value652 = float.Parse(attribute652.AsString(), CultureInfo.InvariantCulture);
                        value653 = float.Parse(attribute653.AsString(), CultureInfo.InvariantCulture);


                        //RECALCULATION OF 652DUMMY & 653DUMMMY BCM OF UPDATE OF 652&653 BY OTHERS
                        if (relatedParameter.Id.Equals(PARAMID_00652))
                        {
                            // The value is formatted with the invariant culture, so the dummy
                            // receives "12.5" rather than "12,5" under a culture with a decimal
                            // comma.
                            attribute652Dummy.ChangeFrom(this, value652.ToString(CultureInfo.InvariantCulture));
                            Thread.Sleep(100);
                        }

                        if (relatedParameter.Id.Equals(PARAMID_00653))
                        {
                            attribute653Dummy.ChangeFrom(this, value653.ToString(CultureInfo.InvariantCulture));
                            // Unlike the 583 pair, no guard flag is raised here. Whether a dummy
                            // write leads back to 652 or 653 depends on the undefined-value checks
                            // in ReCalculate652And653.
                            Thread.Sleep(100);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Copies a changed 652Dummy or 653Dummy value into 652 or 653, in the direction opposite
        /// to ReCalculate652DummyAnd653Dummy.
        /// </summary>
        private void ReCalculate652And653(IAttribute relatedAttribute, IParameter relatedParameter)
        {
            if (relatedAttribute.Id == VALUE_ATTRIBUTE)
            {
                IConfiguration configuration = relatedParameter.Parent as IConfiguration;

                if (configuration != null)
                {
                    IParameter parameter652 = configuration.GetParameter(PARAMID_00652);
                    IParameter parameter653 = configuration.GetParameter(PARAMID_00653);
                    IParameter parameter652Dummy = configuration.GetParameter(PARAMID_00652Dummy);
                    IParameter parameter653Dummy = configuration.GetParameter(PARAMID_00653Dummy);

                    if (parameter652 != null && parameter653 != null && parameter652Dummy != null && parameter653Dummy != null)
                    {
                        IExtendedAttribute attribute652 = parameter652.GetAttribute(VALUE_ATTRIBUTE);
                        IAttribute attribute653 = parameter653.GetAttribute(VALUE_ATTRIBUTE);
                        IExtendedAttribute attribute652Dummy = parameter652Dummy.GetAttribute(VALUE_ATTRIBUTE);
                        IAttribute attribute653Dummy = parameter653Dummy.GetAttribute(VALUE_ATTRIBUTE);

                        // The copy happens only while undefinedValueFor652 equals
                        // UNDEFINEDVALUE.NONE and the change came from 652Dummy; otherwise the
                        // parsed value is discarded. 652Dummy is parsed on every pass, so a
                        // non-numeric 652Dummy throws before the 653 step is reached.
                        float value652 = float.Parse(attribute652Dummy.AsString(), CultureInfo.InvariantCulture);
                        if (undefinedValueFor652 == UNDEFINEDVALUE.NONE && relatedParameter.Id.Equals(PARAMID_00652Dummy))
                        {
                            // Parsing and formatting both use the invariant culture, so a dummy
                            // value of "12.5" arrives in 652 as "12.5".
                            attribute652.ChangeFromString(this, value652.ToString(CultureInfo.InvariantCulture));
                            Thread.Sleep(100);
                        }

                        // 653Dummy is parsed after any 652 copy has already been written, so a
                        // non-numeric value here throws without undoing that copy.
                        float value653 = float.Parse(attribute653Dummy.AsString(), CultureInfo.InvariantCulture);
                        if (undefinedValueFor653 == UNDEFINEDVALUE.NONE && relatedParameter.Id.Equals(PARAMID_00653Dummy))
                        {
                            // Same rule as for 652: written only while undefinedValueFor653 is
                            // UNDEFINEDVALUE.NONE and the change came from 653Dummy, followed by
                            // the same 100 ms block.
                            attribute653.ChangeFromString(this, value653.ToString(CultureInfo.InvariantCulture));
                            Thread.Sleep(100);
                        }

                    }
                }
            }
        }
        #endregion
    }
}
