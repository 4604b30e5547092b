/*
 * Decides which function ids the caller should show and which it should hide. DoExecute first
 * reads an environment flag from the parameter-model brick. When the flag is set, the context
 * phase passed in picks fixed show and hide lists. In the working context the device is also
 * briefly connected to read its channel and commercial reference, which can add more ids to hide.
 * Without the flag a fixed hide list is used and nothing is shown. Every result gets the same five
 * ids prepended to its hide list and is returned as the show array followed by the hide array.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TeSysTUtilities;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Architecture;
using ArchitectureLayer.Services;
using RENLAVO.SysDev.Architecture;

namespace TeSysTDeviceServices.Common
{
    internal class TeSysTGetFunctionsIdToHideOrShow : SynchronousService
    {
        #region Constants
        /// <summary>
        /// Channel numbers the channel register can report; any of these four hides the command
        /// function in the working context, and any other value leads to the commercial reference
        /// check instead.
        /// </summary>
        private const ushort CHANNELID_NET = 1;
        private const ushort CHANNELID_HMI = 2;
        private const ushort CHANNELID_EXP = 3;
        private const ushort CHANNELID_INT = 4;

        /// <summary>
        /// Path of the parameter-model brick that is looked up through the kernel only to read the
        /// IsPS3Fdt flag.
        /// </summary>
        private const string BRICK_PATH = "TeSysT#SystemDeviceModule#SystemDeviceModule.CD.ExtraData.ParameterModel";
        /// <summary>
        /// Prefix that is joined with ATTRIBUTE_CONTROLLER_REFERENCE to form the full path of the
        /// commercial reference attribute; both reference lookups use this same concatenation.
        /// </summary>
        private const string PATH_CURRENT_CONTROLLER_IDENTIFICATION = "MDL#Topology|CFG#CONTROLLER_Current|PRM#CONTROLLER_Identification|";

        private const string ATTRIBUTE_CONTROLLER_REFERENCE = "ATB#CONTROLLER_CommercialReference";
        private const string ISPS3FDT_ATTRIBUTE_PATH = "MDL#Environment|CFG#States|CFG#ApplicativeStates|ATB#IsPS3Fdt";
        #endregion

        #region Fields
        /// <summary>
        /// Set only in the working-context case, from the parent system device, and kept across
        /// calls. If the parent is null on a later call, the dual-stack check still uses the
        /// manager from an earlier call.
        /// </summary>
        private IParametersManagerPort parametersManager;
        /// <summary>
        /// Owner cast in the constructor; its ParentDevice supplies the system device in the
        /// working context.
        /// </summary>
        private IDeviceBrick deviceBrick;
        #endregion

        #region Constructors
        public TeSysTGetFunctionsIdToHideOrShow(ArchitectureLayer.Services.IServiceOwner serviceOwner)
            : base("GetFunctionsIdToHideOrShow", serviceOwner)
        {
            // The cast throws InvalidCastException when the owner does not implement IDeviceBrick,
            // so the service can only be built on a device brick.
            this.deviceBrick = (IDeviceBrick)serviceOwner;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Execute the service GetFunctionIdToHideOrShow, which defines the functions to hide or
        /// show depending on the context and on the connection state of the DTM
        /// </summary>
        /// <param name="arguments">In the arguments array one member :
        /// - [0]: fdtDtmContext, the context the DTM is loaded
        /// </param>
        /// <returns>Returns an array containing the names of the functions to show and an array containing the names of the functions to hide.</returns> 
        protected override object[] DoExecute(params object[] arguments)
        {
            // Unboxing cast: arguments must hold at least one element and it must be a
            // FdtDtmContextPhase, otherwise this throws before any list is built.
            FdtDtmContextPhase fdtDtmContext = (FdtDtmContextPhase)arguments[0];

            //default value of each case of fdtDtmContext
            string[] arrayToHide = new string[] { 
                    TeSysTFunctionIds.FUNCTION_MAINTENANCE,            
                    TeSysTFunctionIds.FUNCTION_LAUNCH_FIRMWAREUPDATER
                };

            // Only the three PS3 cases below assign show lists; the non-PS3 path and any unhandled
            // context return this empty array.
            string[] arrayToShow = new string[] { };

            // The flag comes from the brick found at BRICK_PATH, not from this device's own
            // manager, and it decides which of the two branches below runs.
            IAttribute isPs3FdtAttr = this.kernel.ElementsProvider.GetElement<ParametersManagerBrick>(BRICK_PATH)
                                                          .parameterManagerPort
                                                          .GetAttribute(ISPS3FDT_ATTRIBUTE_PATH);
            bool isPS3Fdt = isPs3FdtAttr.AsBoolean(); // check if the controller is a PS3 controller or not
            if (isPS3Fdt)
            {
                // Contexts other than the three cases keep the two-id default hide list until the
                // always-hidden ids are added.
                switch (fdtDtmContext)
                {
                    #region ProjectContext
                    case FdtDtmContextPhase.WorkingContext: 
                        // Replaces the default list, so 22 ids are hidden before any
                        // device-dependent extras are prepended below.
                        arrayToHide = new string[] 
                            {
								TeSysTFunctionIds.FUNCTION_DISCONNECTFROMDEVICE,
                                TeSysTFunctionIds.FUNCTION_PROJECTREAD, 
                                TeSysTFunctionIds.FUNCTION_BACKUP, 
                                TeSysTFunctionIds.FUNCTION_RESTORE, 
                                TeSysTFunctionIds.FUNCTION_RESET,
                                TeSysTFunctionIds.FUNCTION_FAULTRESET,
                                TeSysTFunctionIds.FUNCTION_MAINTENANCE,                                
                                TeSysTFunctionIds.FUNCTION_SET_DEVICE_DATE_TIME,
                                TeSysTFunctionIds.FUNCTION_SELF_TEST, 
                                TeSysTFunctionIds.FUNCTION_CLEAR,
                                TeSysTFunctionIds.FUNCTION_CLEAR_ALL,                                
                                TeSysTFunctionIds.FUNCTION_CLEAR_PROTECTION_SETTINGS,
                                TeSysTFunctionIds.FUNCTION_CLEAR_NWPORT_SETTINGS,
                                TeSysTFunctionIds.FUNCTION_CLEAR_STATISTICS,
                                TeSysTFunctionIds.FUNCTION_CLEAR_THERMAL_CAPACITY_LEVEL,
                                TeSysTFunctionIds.FUNCTION_UPLOAD,
                                TeSysTFunctionIds.FUNCTION_DOWNLOAD,
                                TeSysTFunctionIds.PARTIAL_DOWNLOAD,
                                TeSysTFunctionIds.FUNCTION_PASSWORD,
                                TeSysTFunctionIds.FUNCTION_PASSWORD_CREATE, 
                                TeSysTFunctionIds.FUNCTION_PASSWORD_MODIFY, 
                                TeSysTFunctionIds.FUNCTION_PASSWORD_DELETE
                            };

                        // A null ParentDevice skips the icon and connection steps; a parent of
                        // another type throws InvalidCastException, which is not caught here.
                        SystemDeviceBrick brickSystemDevice = (SystemDeviceBrick)this.deviceBrick.ParentDevice;
                        if (brickSystemDevice != null)
                        {
                            // Stored in the field so the dual-stack check after this block can
                            // reuse it.
                            this.parametersManager = brickSystemDevice.ParametersManager; 

                            if (brickSystemDevice.ExtraDataParametersManager != null)
                            {
                                // When this attribute exists, its value is set to the offline icon
                                // path under the kernel's bitmap folder, whatever the channel read
                                // returns afterwards.
                                IAttribute connectionAttribute  = brickSystemDevice.ExtraDataParametersManager.GetAttribute("MDL#Environment|CFG#DTMStatusBar|PRM#ConnexionState_Area|ATB#icon.Path");
                                // Refresh the status bar of the DTM; Gray Icon . By default in workin context
                                if (connectionAttribute != null)
                                    connectionAttribute.ChangeFromString(this,brickSystemDevice.Kernel.GetFullAbsoluteBitmapsPath(null)+"\\FDT-JIG DTM Style Guide-IconLibrary V1.0\\offline.ico");
                                
                            }
                            // The device is opened here only to read its channel register, and it
                            // is closed again afterwards.
                            IReadWriteUtils readWriteUtils = TeSysTUtilities.ReadWriteUtilsInstantiator.CreateRelInstance(brickSystemDevice);
                            // When no instance is created, the channel step is skipped and only
                            // the dual-stack check can extend the list.
                            if (readWriteUtils != null)
                            {
                                // Any exception is swallowed, so a failed connection just leaves
                                // the working-context list without the channel extras;
                                // once connected, the device is also disconnected when an exception is thrown.
                                bool connected = false;
                                try
                                {
                                    readWriteUtils.ConnectToDevice();
                                    connected = true;
                                    ushort channelNumber = 0;

                                    // A false return leaves the list unchanged; channelNumber is
                                    // used only when the read succeeds.
                                    if (readWriteUtils.ReadChannelRegister(ref channelNumber)==true)
                                    {
                                        // Channels 1 through 4 take this branch, e.g. a read of 2
                                        // hides the command function, while 0 or 5 goes on to the
                                        // reference check.
                                        if ( (channelNumber == CHANNELID_HMI ) || (channelNumber == CHANNELID_NET ) || (channelNumber == CHANNELID_EXP ) || (channelNumber == CHANNELID_INT ))
                                        {
                                            // Prepend pattern: a new array one longer than the old
                                            // one gets COMMAND at index 0 and the old ids copied
                                            // from index 1, so 22 ids become 23.
                                            int length = 1;
                                            string[] newArrayToHide = new string[arrayToHide.Length + length];
                                            newArrayToHide[0] = TeSysTFunctionIds.FUNCTION_COMMAND;
                                            arrayToHide.CopyTo(newArrayToHide, length);
                                            arrayToHide = newArrayToHide;
                                        }
                                        else
                                        {
                                            int length = 2;
                                            //Create a attribute for get the commercial reference of device connected. 
                                            ParametersManager.Valorizations.Attributes.IAttribute attr = parametersManager.GetAttribute(PATH_CURRENT_CONTROLLER_IDENTIFICATION + ATTRIBUTE_CONTROLLER_REFERENCE);
                                            // A null attribute adds nothing. The reference is
                                            // matched by substring, so any reference containing
                                            // one of the four codes hides both download and
                                            // upload.
                                            if (attr != null)
                                            {
                                                string VALUE = attr.AsString();
                                                if (VALUE.Contains("EBD") || VALUE.Contains("EFM") || VALUE.Contains("MBD") || VALUE.Contains("MFM"))
                                                {
                                                    // Download and upload take slots 0 and 1 and the old
                                                    // list is shifted by two, e.g. 22 ids become 24.
                                                    string[] newArrayToHide = new string[arrayToHide.Length + length];
                                                    newArrayToHide[0] = TeSysTFunctionIds.FUNCTION_DOWNLOAD;
                                                    newArrayToHide[1] = TeSysTFunctionIds.FUNCTION_UPLOAD;
                                                    arrayToHide.CopyTo(newArrayToHide, length);
                                                    arrayToHide = newArrayToHide;
                                                }
                                            }
                                        }
                                    }
                                    // Disconnect on the normal path, after the channel-based
                                    // extension, so the device is left unconnected when the method
                                    // returns.
                                    readWriteUtils.DisconnectFromDevice();
                                    connected = false;
                                }
                                catch (Exception)
                                {
                                    if (connected)
                                    {
                                        // Errors from this disconnect are swallowed as well, so
                                        // the method still returns its lists after a failed read.
                                        try { readWriteUtils.DisconnectFromDevice(); } catch (Exception) { }
                                    }
                                }
                            }
                        }
                        // Se for necessario nao deixar makar a opçao de CIP e MODBUS, verifica-se
                        // se o equipamento é do tipo E e esconde as funções DualCIP
                        if (parametersManager != null)
                        {
                            // The same reference attribute is read again here, outside the try, so
                            // this check also runs when the connection failed or was skipped.
                            ParametersManager.Valorizations.Attributes.IAttribute attr = parametersManager.GetAttribute(PATH_CURRENT_CONTROLLER_IDENTIFICATION + ATTRIBUTE_CONTROLLER_REFERENCE);
                            if (attr != null)
                            {
                                string VALUE = attr.AsString();
                                // Ordinal, case-sensitive match on any uppercase E, so a reference
                                // containing EBD or EFM matches both this check and the one above.
                                if (VALUE.Contains("E"))
                                {
                                    int length = 2;
                                    // The two dual-stack ids take slots 0 and 1, e.g. 23 ids after
                                    // the channel step become 25.
                                    string[] newArrayToHide = new string[arrayToHide.Length + length];
                                    newArrayToHide[0] = TeSysTFunctionIds.FUNCTION_DUAL_STACK_CIP;
                                    newArrayToHide[1] = TeSysTFunctionIds.FUNCTION_DUAL_STACK_ETHERNET;
                                    arrayToHide.CopyTo(newArrayToHide, length);
                                    arrayToHide = newArrayToHide;
                                }
                            }
                        }

                        arrayToShow = new string[] 
                            {
                                TeSysTFunctionIds.FUNCTION_CONNECTTODEVICE,
                                TeSysTFunctionIds.FUNCTION_LAUNCH_FIRMWAREUPDATER
                            };

                        break;
                    #endregion
                    #region InConnection context
                    // Online and control-panel contexts use no device access: 3 ids are hidden and
                    // 21 are shown.
                    case FdtDtmContextPhase.OnLineContext:
                        arrayToHide = new string[] 
                            {
                                TeSysTFunctionIds.FUNCTION_CONNECTTODEVICE,
                                TeSysTFunctionIds.FUNCTION_MAINTENANCE,
                                TeSysTFunctionIds.FUNCTION_LAUNCH_FIRMWAREUPDATER
                            };

                        arrayToShow = new string[] 
                            {
								TeSysTFunctionIds.FUNCTION_DISCONNECTFROMDEVICE,
                                TeSysTFunctionIds.FUNCTION_PROJECTREAD, 
                                TeSysTFunctionIds.FUNCTION_BACKUP, 
                                TeSysTFunctionIds.FUNCTION_RESTORE, 
                                TeSysTFunctionIds.FUNCTION_COMMAND,
                                TeSysTFunctionIds.FUNCTION_RESET,
                                TeSysTFunctionIds.FUNCTION_FAULTRESET,
                                TeSysTFunctionIds.FUNCTION_UPLOAD,
                                TeSysTFunctionIds.FUNCTION_DOWNLOAD,                                
                                TeSysTFunctionIds.FUNCTION_CLEAR,
                                TeSysTFunctionIds.FUNCTION_CLEAR_ALL,
                                TeSysTFunctionIds.FUNCTION_CLEAR_PROTECTION_SETTINGS,
                                TeSysTFunctionIds.FUNCTION_CLEAR_NWPORT_SETTINGS,
                                TeSysTFunctionIds.FUNCTION_CLEAR_STATISTICS,
                                TeSysTFunctionIds.FUNCTION_CLEAR_THERMAL_CAPACITY_LEVEL,
                                TeSysTFunctionIds.FUNCTION_SET_DEVICE_DATE_TIME,
                                TeSysTFunctionIds.FUNCTION_SELF_TEST,
                                TeSysTFunctionIds.FUNCTION_PASSWORD,
                                TeSysTFunctionIds.FUNCTION_PASSWORD_CREATE, 
                                TeSysTFunctionIds.FUNCTION_PASSWORD_MODIFY, 
                                TeSysTFunctionIds.FUNCTION_PASSWORD_DELETE
                            };
                        break;
                    #endregion

                    #region ControlPanelContext
                    // These lists match the online case entry for entry.
                    case FdtDtmContextPhase.ControlPanelContext:
                        arrayToHide = new string[] 
                            {
								TeSysTFunctionIds.FUNCTION_CONNECTTODEVICE,
                                TeSysTFunctionIds.FUNCTION_MAINTENANCE,
                                TeSysTFunctionIds.FUNCTION_LAUNCH_FIRMWAREUPDATER
                            };

                        arrayToShow = new string[] 
                            {
								TeSysTFunctionIds.FUNCTION_DISCONNECTFROMDEVICE,
                                TeSysTFunctionIds.FUNCTION_PROJECTREAD, 
                                TeSysTFunctionIds.FUNCTION_BACKUP, 
                                TeSysTFunctionIds.FUNCTION_RESTORE, 
                                TeSysTFunctionIds.FUNCTION_COMMAND,
                                TeSysTFunctionIds.FUNCTION_RESET,
                                TeSysTFunctionIds.FUNCTION_FAULTRESET,
                                TeSysTFunctionIds.FUNCTION_UPLOAD,
                                TeSysTFunctionIds.FUNCTION_DOWNLOAD,                                
                                TeSysTFunctionIds.FUNCTION_CLEAR,
                                TeSysTFunctionIds.FUNCTION_CLEAR_ALL,
                                TeSysTFunctionIds.FUNCTION_CLEAR_PROTECTION_SETTINGS,
                                TeSysTFunctionIds.FUNCTION_CLEAR_NWPORT_SETTINGS,
                                TeSysTFunctionIds.FUNCTION_CLEAR_STATISTICS,
                                TeSysTFunctionIds.FUNCTION_CLEAR_THERMAL_CAPACITY_LEVEL,
                                TeSysTFunctionIds.FUNCTION_SET_DEVICE_DATE_TIME,
                                TeSysTFunctionIds.FUNCTION_SELF_TEST,
                                TeSysTFunctionIds.FUNCTION_PASSWORD,
                                TeSysTFunctionIds.FUNCTION_PASSWORD_CREATE, 
                                TeSysTFunctionIds.FUNCTION_PASSWORD_MODIFY, 
                                TeSysTFunctionIds.FUNCTION_PASSWORD_DELETE
                            };
                        break;
                    #endregion
                }

                #region define functions to always hide and show
                // Runs for every PS3 context, including unhandled ones. The five ids take slots 0
                // to 4 and the context list is shifted by five, so the online case ends with 8
                // hidden ids and a working context with 25 becomes 30.
                int lengthToHide = 5;
                string[] tempToHide = new string[arrayToHide.Length + lengthToHide];
                tempToHide[0] = TeSysTFunctionIds.FUNCTION_FACTORYSETTINGS;
                tempToHide[1] = TeSysTFunctionIds.FUNCTION_MACRO;
                tempToHide[2] = TeSysTFunctionIds.FUNCTION_COMMANDSPANEL;
                tempToHide[3] = TeSysTFunctionIds.FUNCTION_CONNECTTODEVICE;
                tempToHide[4] = TeSysTFunctionIds.FUNCTION_DISCONNECTFROMDEVICE;
                arrayToHide.CopyTo(tempToHide, lengthToHide);
                arrayToHide = tempToHide;
                #endregion
            }

            // Unable procuiable functions and unable comand panels when is not PS3
            if (!isPS3Fdt)
            {
                // Without the PS3 flag, the context argument is ignored and the default list is
                // replaced by these two ids.
                arrayToHide = new string[] 
                    {
                        TeSysTFunctionIds.FUNCTION_PROJECTREAD, 
                        TeSysTFunctionIds.FUNCTION_MAINTENANCE
                    };   

                // Same five-id prefix as the PS3 branch, giving a fixed hide list of 7 ids, so
                // every result starts with these five.
                int lengthToHide = 5;
                string[] tempToHide = new string[arrayToHide.Length + lengthToHide];
                tempToHide[0] = TeSysTFunctionIds.FUNCTION_FACTORYSETTINGS;
                tempToHide[1] = TeSysTFunctionIds.FUNCTION_MACRO;
                tempToHide[2] = TeSysTFunctionIds.FUNCTION_COMMANDSPANEL;
                tempToHide[3] = TeSysTFunctionIds.FUNCTION_CONNECTTODEVICE;
                tempToHide[4] = TeSysTFunctionIds.FUNCTION_DISCONNECTFROMDEVICE;
                arrayToHide.CopyTo(tempToHide, lengthToHide);
                arrayToHide = tempToHide;
            }
            // Show array first, hide array second; callers must read them in that order.
            return new object[] { arrayToShow, arrayToHide };
        }
        #endregion
    }
}
