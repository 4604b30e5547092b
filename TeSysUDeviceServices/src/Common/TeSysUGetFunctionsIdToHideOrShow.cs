/*
 * Works out which device functions to show and which to disable for an FDT/DTM context phase,
 * returning both lists as string arrays. DoExecute reads an IsPS3Fdt flag through a parameter
 * manager brick looked up by path. In PS3 FDT mode, and only when the owner's architecture id is
 * the control unit, it picks the lists by phase and, for online and offline-on-demand, by whether
 * the owner's data folder path contains "LUCM". Outside PS3 FDT mode it returns no shown ids and a
 * fixed seven-entry disabled list. In the online phase, an owner that is a SystemDeviceBrick also
 * gets its connection status attribute set to ONLINE.
 */
using System;
using System.Collections.Generic;


using ArchitectureLayer.Services;


using RENLAVO.SysDev.Architecture;
using ParametersManager.Valorizations.Attributes;


namespace TeSysUDeviceServices.Common
{
    /// <summary>
    /// Returns the function ids to show and the ids to disable for the current connection phase.
    /// </summary>
    class TeSysUGetFunctionsIdToHideOrShow : SynchronousService
    {

        /// <summary>
        /// Compared by exact string equality with the owner's ArchitectureOwner.Id to decide
        /// whether the phase lists apply.
        /// </summary>
        private const string DEVICE_CONTROL_UNIT = "DEV#CONTROLUNIT";
        /// <summary>
        /// Value written to the system device's connection status attribute in the online phase.
        /// </summary>
        private const string STATUS_ONLINE = "ONLINE";
        /// <summary>
        /// Element path used to fetch the parameter manager brick from the kernel's elements
        /// provider on each execution.
        /// </summary>
        private const string BRICK_PATH = "TeSysU#SystemDeviceModule#SystemDeviceModule.CD.ExtraData.ParameterModel";
        /// <summary>
        /// Attribute path inside that parameter manager, read as a boolean to choose between PS3
        /// FDT and non-PS3 behaviour.
        /// </summary>
        private const string ISPS3FDT_ATTRIBUTE_PATH = "MDL#Environment|CFG#States|CFG#ApplicativeStates|ATB#IsPS3Fdt";
        /// <summary>
        /// Set only in the constructor, so it is either the owner itself or null for the service's
        /// whole life.
        /// </summary>
        readonly SystemDeviceBrick systemDevice;

        /// <summary>
        /// The service is registered with its owner under the name "GetFunctionsIdToHideOrShow".
        /// </summary>
        public TeSysUGetFunctionsIdToHideOrShow(IServiceOwner serviceOwner)
            : base("GetFunctionsIdToHideOrShow", serviceOwner)
        {
            // systemDevice stays null for an owner that is not a SystemDeviceBrick, and the online
            // status update below is then skipped.
            if (typeof(SystemDeviceBrick).IsAssignableFrom(serviceOwner.GetType()))
            {
                // The owner is cast only after the IsAssignableFrom check, so this cast cannot
                // fail.
                systemDevice = (SystemDeviceBrick)serviceOwner;
            }
        }

        /// <summary>
        /// Indicates the service execution.
        /// </summary>
        /// <param name="arguments">The service arguments.</param>
        /// <returns></returns>
        /// 
        protected override object[] DoExecute(params object[] arguments)
        {

            // arguments[0] must be a boxed FdtDtmContextPhase.
            FdtDtmContextPhase phase = (FdtDtmContextPhase)arguments[0];
            // Empty arrays by default, so a phase or device that matches nothing shows and
            // disables nothing.
            string[] ids = new string[0];
            // Outside PS3 FDT mode ids is never reassigned, so the caller gets this empty array as
            // the shown list.
            string[] idsInhibited = new string[0];

            ParametersManager.Architecture.ParametersManagerBrick parameterManager = this.kernel.ElementsProvider.GetElement<ParametersManager.Architecture.ParametersManagerBrick>(BRICK_PATH);
            // Read on every call rather than cached, so a change of the flag takes effect on the
            // next execution.
            bool ps3FdtMode = parameterManager.parameterManagerPort.GetAttribute(ISPS3FDT_ATTRIBUTE_PATH).AsBoolean();
            // Phase lists apply only in PS3 FDT mode and only for the control unit device.
            if (ps3FdtMode && ((DeviceBrick)this.owner).ArchitectureOwner.Id == DEVICE_CONTROL_UNIT)
            {
                // Any phase value without a case here leaves both arrays empty.
                switch (phase)
                {
                    case FdtDtmContextPhase.OFFLINE:
                        ids = new string[] { 
                            "ConnectToDevice" 
                        };
                        // Compared with OFFLINEONDEMAND, this list also disables "Import File" and
                        // "Export File".
                        idsInhibited = new string[] { 
                            "DisconnectFromDevice" ,
                            "Import File",
                            "Export File",
                            "File transfer" ,
                            "TransferDeviceToPC",
                            "TransferPCToDevice" ,
                            "Reset" ,
                            "FaultReset" ,
                            "Communication loss reset" ,
                            "Maintenance" ,
                            "Thermal overload test" ,
                            "Shunt test" ,
                            "SetFactorySettings" ,
                            "SetMacroConfigurations",
                            "CommandPanelDisplay" ,
                            "Clear",
                            "ClearAll",
                            "ClearStatistics" ,
                            "ClearThermalCapacityLevel" ,
                            "ClearThermalCapacityLevel" ,
                            "SelfTest"
                        };
                        break;
                    // Both ONLINE branches split the same fifteen function ids between shown and
                    // disabled; the LUCM branch moves the reset, test, maintenance and statistics
                    // ids from disabled to shown.
                    case FdtDtmContextPhase.ONLINE:
                        // Devices whose data folder path contains "LUCM" expose the test, reset
                        // and statistics functions online; the others only disconnect and clear.
                        if (((DeviceBrick)this.owner).ArchitectureOwner.DataFolderRelativePath.Contains("LUCM"))
                        {
                            ids = new string[] { 
                            "DisconnectFromDevice" ,
                            "Reset" ,
                            "FaultReset" ,
                            "Communication loss reset" ,
                            "Maintenance" ,
                            "Thermal overload test" ,
                            "Shunt test" ,
                            "Clear",
                            "ClearAll",
                            "ClearStatistics" ,
                            "ClearThermalCapacityLevel" ,
                        };
                            idsInhibited = new string[] { 
                            "ConnectToDevice" ,
                            "SetFactorySettings" ,
                            "SetMacroConfigurations",
                            "CommandPanelDisplay" ,
                        };
                        }
                        else
                        {
                            ids = new string[] { 
                             "DisconnectFromDevice" ,                            
                            "Clear",
                            "ClearAll"
                        };
                            idsInhibited = new string[] { 
                          "ConnectToDevice" ,
                            "Reset" ,
                            "FaultReset" ,
                            "Communication loss reset" ,
                            "Maintenance" ,
                            "Thermal overload test" ,
                            "Shunt test" ,
                            "ClearStatistics" ,
                            "ClearThermalCapacityLevel" ,
                            "SetFactorySettings" ,
                            "SetMacroConfigurations",
                            "CommandPanelDisplay" ,
                        };
                        }


                        // With a system device owner the connection status is set to ONLINE and
                        // the disabled list is emptied.
                        if (systemDevice != null)
                        {
                            // If the ControlUnit is onLine the SystemDevice display mode is changed to ONLINE
                            IAttribute AttributeOnLine = systemDevice.extraDataParametersManager.GetAttribute("MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#ConnexionStatus|ATB#value");
                            // The service itself is passed as the source of the change.
                            AttributeOnLine.ChangeFrom(this, STATUS_ONLINE);
                            // Because this runs after the branch above, the emptied array replaces
                            // either branch's disabled list.
                            idsInhibited = new string[0];
                        }
                        break;

                    case FdtDtmContextPhase.OFFLINEONDEMAND:
                        // Both branches show only "ConnectToDevice" and disable the same distinct
                        // ids, but the LUCM array lists "ClearThermalCapacityLevel" twice, so it
                        // has 19 entries against 18.
                        if (((DeviceBrick)this.owner).ArchitectureOwner.DataFolderRelativePath.Contains("LUCM"))
                        {
                            ids = new string[] { 
                            "ConnectToDevice" 
                        };
                            idsInhibited = new string[] { 
                            "DisconnectFromDevice" ,
                            "File transfer" ,
                            "TransferDeviceToPC",
                            "TransferPCToDevice" ,
                            "SetFactorySettings" ,
                            "SetMacroConfigurations",
                            "CommandPanelDisplay" ,
                            "Reset" ,
                            "FaultReset" ,
                            "Communication loss reset" ,
                            "Maintenance" ,
                            "Thermal overload test" ,
                            "Shunt test" ,
                            "Clear"  ,
                            "ClearAll"    ,
                            "ClearStatistics"  ,
                            "ClearThermalCapacityLevel"  ,
                            "ClearThermalCapacityLevel" ,
                            "SelfTest"
                        };
                        }
                        else
                        {
                            ids = new string[] { 
                            "ConnectToDevice" 
                        };
                            idsInhibited = new string[] { 
                            "DisconnectFromDevice" ,
                            "File transfer" ,
                            "TransferDeviceToPC",
                            "TransferPCToDevice" ,
                            "SetFactorySettings" ,
                            "SetMacroConfigurations",
                            "CommandPanelDisplay" ,
                            "Reset" ,
                            "FaultReset" ,
                            "Communication loss reset" ,
                            "Maintenance" ,
                            "Thermal overload test" ,
                            "Shunt test" ,
                            "Clear"  ,
                            "ClearAll"    ,
                            "ClearStatistics"  ,
                            "ClearThermalCapacityLevel"  ,
                            "SelfTest"
                        };
                        }
                        break;
                }
            }
            // Outside PS3 FDT mode the disabled list is always replaced by these seven ids,
            // whatever the phase, and the shown list stays as set above.
            if (!ps3FdtMode)
            {
                // These two ids end up at the tail of the final array, after the five fixed ones.
                idsInhibited = new string[] { 
                "SelectPrintableData",
                "Maintenance",
                };
                // Five fixed ids go first, then the two above are copied after them: 2 + 5 = 7
                // entries.
                int intoSub = 5;
                string[] tempIdsInhibited = new string[idsInhibited.Length + intoSub];
                tempIdsInhibited[0] = "SetFactorySettings";
                tempIdsInhibited[1] = "SetMacroConfigurations";
                tempIdsInhibited[2] = "CommandPanelDisplay";
                tempIdsInhibited[3] = "ConnectToDevice";
                tempIdsInhibited[4] = "DisconnectFromDevice";
                
                // Copying at index 5 puts "SelectPrintableData" at index 5 and "Maintenance" at
                // index 6.
                idsInhibited.CopyTo(tempIdsInhibited, intoSub);
                idsInhibited = tempIdsInhibited;
            }


            // Callers must read the shown ids from index 0 and the disabled ids from index 1.
            return new object[] { ids, idsInhibited };

        }

    }
}
