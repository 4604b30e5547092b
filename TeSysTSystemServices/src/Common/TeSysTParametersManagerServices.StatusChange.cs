/*
 * Reacts to changes in device status parameters by toggling command functions, showing or hiding a
 * fault icon, and setting the status-bar text and the topology-edit flag. Each handler first
 * checks the parameter and attribute Ids and ignores any other change. It then reads single bits
 * of 16-bit status registers through RegisterUtilities.GetBitState. Command availability goes
 * through systemDevice.FunctionManager, while the icon, the topology flag and the status text are
 * attributes changed with ChangeFrom(this, ...). DisableMenuOnStatusChange ends by calling
 * HideShowCommandMenuItemForNwDevice, so network-device menu items are refreshed after each
 * handled status update.
 */
using System;
using ArchitectureLayer.Services;
using RENLAVO.SysDev.Architecture;
using ParametersManager.Architecture;
using ParametersManager.Services;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Parameters;
using TeSysTUtilities;

namespace TeSysTSystemServices.Common {
    public partial class TeSysTParametersManagerServices : ParametersManagerServices {

        /// <summary>
        /// Bit positions within 16-bit registers. CONFIGURATION_MODE_BIT is tested on the
        /// configuration register and the others on the monitoring status register, so
        /// CONFIGURATION_MODE_BIT and SYSTEM_READY_BIT both being 0 refer to bits of different
        /// registers.
        /// </summary>
        private const ushort CONFIGURATION_MODE_BIT = 0;
        private const ushort SYSTEM_READY_BIT = 0;
        private const ushort SYSTEM_FAULT_BIT = 2;
        private const ushort SYSTEM_WARNING_BIT = 3;
        private const ushort SYSTEM_TRIPPED_BIT = 4;
        private const ushort MOTOR_RUNNING_BIT = 7;
        private const ushort MOTOR_STARTING_BIT = 15;

        /// <summary>
        /// Method to enable or disable command menus based on the device status.
        /// </summary>
        /// <param name="relatedParameter">Parameter to be checked for conditions.</param>
        /// <param name="relatedAttribute">Attribute to be checked </param>
        public void DisableMenuOnStatusChange(IParameter relatedParameter, IAttribute relatedAttribute) {
            try {
                if (relatedParameter.Id == MONITORINGLOBAL_STATUSID && relatedAttribute.Id == VALUE_ATTRIBUTE) {
                    // The attribute value is unboxed straight to ushort, so a value of another
                    // boxed type throws. The catch below then logs it, and no function is toggled
                    // for this change.
                    var registerValue = (ushort)relatedAttribute.AsObject();
                    string[] disableEnableFunction = { "SelfTest" };
                    string[] enableDisableFunction = { "ClearAll", "ClearStatistics", "ClearProtectionSettings", "ClearNWPortSettings" };
                    string[] disableEnableRun = { "Run2" };
                    // On a fault, SelfTest is disabled here, and the running check below also
                    // disables it while the motor is running, so SelfTest is enabled only when
                    // the motor is stopped without a fault.
                    if (RegisterUtilities.GetBitState(registerValue, SYSTEM_FAULT_BIT)) {
                        // The clear functions enabled here on a fault are overruled by the running
                        // check further down, so their final state depends only on the running
                        // bit. For example, 0x0084 (fault bit 2 and running bit 7) ends with
                        // SelfTest and all clear functions disabled.
                        systemDevice.FunctionManager.DisableFunctions(disableEnableFunction);
                        systemDevice.FunctionManager.EnableFunctions(enableDisableFunction);
                    } else {
                        systemDevice.FunctionManager.EnableFunctions(disableEnableFunction);
                    }

                    if (RegisterUtilities.GetBitState(registerValue, MOTOR_RUNNING_BIT)) {
                        systemDevice.FunctionManager.DisableFunctions(disableEnableFunction);

                        // The operating mode is read from the configuration that owns the status
                        // parameter. Run2 is enabled only for OPMOD_REV2W or OPMOD_REV3W, and it
                        // is left unchanged when the motor is stopped or the mode parameter or its
                        // value is missing.
                        IParameter parameter540 = ((relatedParameter.Parent) as IConfiguration).GetParameter(PARAM_540);
                        if (parameter540 != null) {
                            string opmodValue = parameter540.GetAttribute(VALUE_ATTRIBUTE).AsString();
                            if (opmodValue != null) {
                                if (opmodValue == OPMOD_REV2W || opmodValue == OPMOD_REV3W) {
                                    systemDevice.FunctionManager.EnableFunctions(disableEnableRun);
                                } else {
                                    systemDevice.FunctionManager.DisableFunctions(disableEnableRun);
                                }
                            }
                        }

                    } else if (!RegisterUtilities.GetBitState(registerValue, SYSTEM_FAULT_BIT)) {
                        systemDevice.FunctionManager.EnableFunctions(disableEnableFunction);
                    }

                    // Clear functions are blocked while the motor runs and allowed otherwise,
                    // whatever the fault bit says.
                    if (RegisterUtilities.GetBitState(registerValue, MOTOR_RUNNING_BIT)) {
                        systemDevice.FunctionManager.DisableFunctions(enableDisableFunction);
                    } else {
                        systemDevice.FunctionManager.EnableFunctions(enableDisableFunction);
                    }

                    HideShowCommandMenuItemForNwDevice(relatedParameter, relatedAttribute);
                }
            } catch (Exception e) {
                // Only the message is logged and the exception is swallowed. Any toggles after the
                // failing step, including the network-device menu refresh, are skipped for this
                // change.
                Logger.Instance.LogMessage(this, e.Message, DateTime.Now);
            }
        }

        /// <summary>
        /// Method to hide or show the current imbalance fault icon based on the phase setting.
        /// </summary>
        /// <param name="relatedParameter">Parameter to be checked for conditions.</param>
        /// <param name="relatedAttribute">Attribute to be checked </param>
        private void OnPhaseChange(IParameter relatedParameter, IAttribute relatedAttribute) {
            if (relatedParameter.Id == PHASE_PARAM && relatedAttribute.Id == VALUE_ATTRIBUTE) {
                IConfiguration configuration = relatedParameter.Parent as IConfiguration;
                if (configuration != null) {
                    // The phase value is read back from the configuration by PHASE_PARAM rather
                    // than taken from relatedAttribute.
                    IParameter parameter = configuration.GetParameter(PHASE_PARAM);
                    if (parameter != null) {
                        var phaseValue = parameter.GetAttribute(VALUE_ATTRIBUTE);
                        if (phaseValue != null) {
                            string phaseAttributeValue = phaseValue.AsString();
                            var faultIconHidden = configuration.GetParameter("FaultParam_F1_CURR_F3_IMB").GetAttribute(FAULTICON_VALUE_ATTRIBUTE).GetProperty(HIDDENPROPERTYNAME);
                            // The imbalance icon is hidden only for "PHASES_1P" and shown for any
                            // other phase string. Both tests use string.Equals, which is an
                            // ordinal, case-sensitive comparison.
                            if (!phaseAttributeValue.Equals("PHASES_1P")) {
                                if (faultIconHidden != null)
                                    faultIconHidden.ChangeFrom(this, "False");
                            }
                            if (phaseAttributeValue.Equals("PHASES_1P")) {
                                if (faultIconHidden != null)
                                    faultIconHidden.ChangeFrom(this, "True");
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Method to change info in the status bar based on the device status.
        /// </summary>
        /// <param name="relatedParameter">Parameter to be checked for conditions.</param>
        /// <param name="relatedAttribute">Attribute to be checked </param>
        public void SetStatusBarMessage(IParameter relatedParameter, IAttribute relatedAttribute) {

            // Connection status drives the topology-edit flag: "OFFLINE" sets
            // MODIFY_TOPOLOGY_ENABLE to "True", STATUS_ONLINE sets it to "False", and any other
            // value leaves it untouched. Both branches fetch the same attribute through the
            // kernel's ParametersManagerBrick element, keyed by DomainId plus
            // functionsDataProvider.
            var connectionStatus = systemDevice.ExtraDataParametersManager.GetAttribute(CONNECTION_STATUS_ATTRIBUT_PATH).AsString();
            if (connectionStatus.Equals("OFFLINE")) {
                IAttribute modifyToplogyEnable = this.kernel.ElementsProvider.GetElement<ParametersManagerBrick>(this.kernel.DomainId + functionsDataProvider).parameterManagerPort.GetAttribute(MODIFY_TOPOLOGY_ENABLE);
                if (modifyToplogyEnable != null)
                    modifyToplogyEnable.ChangeFrom(this, "True");
            }
            if (connectionStatus.Equals(STATUS_ONLINE)) {
                IAttribute modifyToplogyEnable = this.kernel.ElementsProvider.GetElement<ParametersManagerBrick>(this.kernel.DomainId + functionsDataProvider).parameterManagerPort.GetAttribute(MODIFY_TOPOLOGY_ENABLE);
                if (modifyToplogyEnable != null)
                    modifyToplogyEnable.ChangeFrom(this, "False");
            }

            // While offline the status text keeps its previous value, and the registers are not
            // interpreted.
            if (connectionStatus.Equals("OFFLINE"))
                return;

            if (relatedAttribute.Id == VALUE_ATTRIBUTE) {
                // A change to either register recomputes the text, because both registers are read
                // afresh from the same configuration below.
                if (relatedParameter.Id == MONITORINGLOBAL_STATUSID || relatedParameter.Id == CONFID) {
                    IConfiguration Configuration = relatedParameter.Parent as IConfiguration;
                    IParameter parameter00601 = Configuration.GetParameter(CONFID);
                    IParameter parameter0455 = Configuration.GetParameter(MONITORINGLOBAL_STATUSID);
                    var CONF = (ushort)parameter00601.GetAttribute(VALUE_ATTRIBUTE).AsObject();
                    var applicative = (ushort)parameter0455.GetAttribute(VALUE_ATTRIBUTE).AsObject();
                    var result = systemDevice.extraDataParametersManager.GetAttribute(DEVICE_STATUSPATH);
                    // Checks run in priority order and the first set bit wins: configuration mode,
                    // tripped, fault, running, starting, warning, ready, and otherwise not ready.
                    // For example, CONF bit 0 clear with status 0x0091 (bits 0, 4 and 7) gives
                    // STATUS_TRIP, not STATUS_RUN or STATUS_READY.
                    if (RegisterUtilities.GetBitState(CONF, CONFIGURATION_MODE_BIT)) {
                        // The text is looked up in the resources for the calling thread's current
                        // UI culture.
                        result.ChangeFrom(this, TeSysTResources.Properties.Resources.ResourceManager.GetString("STATUS_CONF", System.Threading.Thread.CurrentThread.CurrentUICulture));
                        return;
                    }
                    if (RegisterUtilities.GetBitState(applicative, SYSTEM_TRIPPED_BIT)) {
                        result.ChangeFrom(this, TeSysTResources.Properties.Resources.ResourceManager.GetString("STATUS_TRIP", System.Threading.Thread.CurrentThread.CurrentUICulture));
                        return;
                    }
                    if (RegisterUtilities.GetBitState(applicative, SYSTEM_FAULT_BIT)) {
                        result.ChangeFrom(this, TeSysTResources.Properties.Resources.ResourceManager.GetString("STATUS_FAULT", System.Threading.Thread.CurrentThread.CurrentUICulture));
                        return;
                    }
                    if (RegisterUtilities.GetBitState(applicative, MOTOR_RUNNING_BIT)) {
                        result.ChangeFrom(this, TeSysTResources.Properties.Resources.ResourceManager.GetString("STATUS_RUN", System.Threading.Thread.CurrentThread.CurrentUICulture));
                        return;
                    }
                    if (RegisterUtilities.GetBitState(applicative, MOTOR_STARTING_BIT)) {
                        result.ChangeFrom(this, TeSysTResources.Properties.Resources.ResourceManager.GetString("STATUS_START", System.Threading.Thread.CurrentThread.CurrentUICulture));
                        return;
                    }
                    if (RegisterUtilities.GetBitState(applicative, SYSTEM_WARNING_BIT)) {
                        result.ChangeFrom(this, TeSysTResources.Properties.Resources.ResourceManager.GetString("STATUS_WARNING", System.Threading.Thread.CurrentThread.CurrentUICulture));
                        return;
                    }
                    // Reached only when none of the higher-priority bits is set, so status 0x0001
                    // gives STATUS_READY and 0x0000 gives STATUS_NOTREADY.
                    if (RegisterUtilities.GetBitState(applicative, SYSTEM_READY_BIT)) {
                        result.ChangeFrom(this, TeSysTResources.Properties.Resources.ResourceManager.GetString("STATUS_READY", System.Threading.Thread.CurrentThread.CurrentUICulture));
                        return;
                    } else
                        result.ChangeFrom(this, TeSysTResources.Properties.Resources.ResourceManager.GetString("STATUS_NOTREADY", System.Threading.Thread.CurrentThread.CurrentUICulture));
                }
            }
        }
    }
}
