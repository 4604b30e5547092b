/*
 * Checks a device before a download is launched and restores it afterwards, using abstract
 * register read and write members that each derived class supplies. CanLaunchDownload connects,
 * checks the fault and status registers, asks the user for the password through a dialog service
 * when one is set, and sets the keypad lock bit on multi-function units. EndLaunchDownload clears
 * that bit again. Both end with DisconnectFromDevice, which relies on the connection id and
 * protocol manager held in protected fields and logs through the Logger singleton.
 * GetConnectionStatus reads an online flag from the device's parameter model without contacting
 * the device.
 */
using System;
using System.Text;
using System.Collections;
using System.Windows.Forms;

using System.Threading;

using ParametersManager.Valorizations.Attributes.Enum;
using RENLAVO.SysDev.Architecture;
using ArchitectureLayer.Architecture;
using RENLAVO.ProtMgr.Architecture;
using RENLAVO.FM.Architecture;
using TeSysUResources.Properties;

namespace TeSysUUtilities
{
    /// <summary>
    /// Holds no device state beyond the connection id, the protocol manager and the function
    /// manager; every device access goes through the abstract members.
    /// </summary>
    public abstract class AbstractReadWriteUtils : IReadWriteUtils
    {
	/// <summary>
	/// Format string that takes two arguments.
	/// </summary>
	public const string _ErrorMsgCanNotReadToDevice = "{0}-{1} : can not read to the device";

        #region members
        /// <summary>
        /// Timeout passed to the protocol manager's Disconnect; it is readonly and fixed at 30000
        /// for every instance.
        /// </summary>
        protected readonly int miTimeOut = 30000;

        private const string _ModuleNameProtectionsOnline             = "TeSysUProtections";
        private const ushort CHANNELID_NET = 1;
        private const ushort CHANNELID_HMI = 2;
        private const ushort CHANNELID_EXP = 3;
        private const ushort BIT5 = 5;
        private const string INVARIANT_EMPTY_ITEM = "empty";
        private const string CONTROLLER_LUCA = "LUCA";
        private const string CONTROLLER_LUCB = "LUCB";
        private const string BRICK_PATH = "TeSysU#SystemDeviceModule#SystemDeviceModule.CD.ExtraData.ParameterModel";
        private const string TESYSU_FM_USRFUNCTIONS_PATH = "TeSysU#FunctionModule#FunctionModule.DD.UserFunctions";
        private const string UNLOCKPROTECTIONSERVICEID = "UnlockProtectionServiceId";
        private const string STATUS_OK = "OK";
        private const string CONNECTION_STATUS_VALUE_1 = "1";
        /// <summary>
        /// Attribute path read by GetConnectionStatus; its value is compared as text against "1".
        /// </summary>
        protected const string CONNECTION_STATUS_PATH = "MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#ConnexionStatus|ATB#value";

        /// <summary>
        /// Connection id handed to Disconnect; DisconnectFromDevice sends nothing while it is null
        /// or empty.
        /// </summary>
        protected string msConnectionId;
        protected IProtocolsManagerPort protocolsManager;
        /// <summary>
        /// Set only on the password path of CanLaunchDownload and kept afterwards; it is the
        /// user-functions brick that shows the unlock dialog.
        /// </summary>
        private FunctionsManagerBrick functionManager;
        
        #endregion

        #region abstract methods

        public abstract bool ConnectToDevice();

        /// <summary>
        /// The Read...Register members share one pattern: the bool result tells whether the access
        /// worked and the value comes back through the ref argument. The Write...Register members
        /// take the value to write.
        /// </summary>
        public abstract bool ReadResetModeRegister(ref ushort registerData);
        public abstract bool ReadStatusRegister(ref ushort registerData);
        public abstract bool ReadChannelRegister(ref ushort registerData);
        public abstract bool ReadConfigRegister(ref ushort registerData);
        public abstract bool WriteConfigRegister(ushort registerData);

        public abstract bool ReadTokenRegister(ref ushort registerData);
        public abstract bool ReadLogicMemSpaceRegister(ref ushort registerData);
        

        public abstract bool WriteWindowTypeRegister(ushort registerData);
        public abstract bool WriteOffsetRegister(ushort registerData);
        
        public abstract bool WriteTokenRegister(ushort registerData);
        public abstract ushort[] ReadProgramDetailsBlock();

        public abstract ushort[] ReadProgramBlock();
        public abstract bool WriteProgramBlock(ushort[] codes);
        
        public abstract bool TransferToFrame(ushort[] data);

        public abstract bool ReleaseToken(ushort[] data);

        public abstract bool WriteCommandRegister1(ushort registerData);
        public abstract bool WriteCommandRegister2(ushort registerData);
        public abstract bool WriteCommandRegister3(ushort registerData);

        public abstract bool ReadDateRegister1(ref ushort registerData);
        public abstract bool ReadDateRegister2(ref ushort registerData);
        public abstract bool ReadDateRegister3(ref ushort registerData);
        public abstract bool ReadDateRegister4(ref ushort registerData);

        public abstract bool ReadFaultRegister(ref ushort registerData);
        public abstract bool ReadControlTestRegister(ref ushort registerData);

        public abstract bool ReadLanguageTestRegister(ref ushort registerData);
        public abstract bool ReadPasswordRegister(ref ushort registerData);

        public abstract bool WriteLanguageTestRegister(ushort registerData);
        public abstract bool WriteDateRegister1(ushort registerData);
        public abstract bool WriteDateRegister2(ushort registerData);
        public abstract bool WriteDateRegister3(ushort registerData);
        public abstract bool WriteDateRegister4(ushort registerData);
        public abstract bool ReadNetworkFirmwareVersionRegister(ref ushort registerData);
        public abstract string ReadBaseInfo();
        public abstract ArrayList ReadControllerInfo();
        public abstract string ReadCommunicationInfo();

        public abstract int GetControlUnitType();

        #endregion 

        #region IReadWriteUtilities Membres
        /// <summary>
        /// Generic register access; what regInfo must hold is decided by each derived class.
        /// </summary>
        public abstract bool ReadRegister(ref ushort registerData, params object[] regInfo);
        public abstract bool WriteRegister(ushort registerData,params object[] regInfo);
        public abstract bool ReadFaultResetRegister(ref ushort registerData);
        public abstract bool WriteFaultResetRegister(ushort registerData);

        #endregion
        



        #region public methods

        /// <summary>
        /// Returns true only when the device has no blocking fault, is not in the mode flagged by
        /// status bit 7, accepts the password and, for multi-function units, has its keypad locked.
        /// Connects and disconnects again afterwards.
        /// </summary>
        public bool CanLaunchDownload(SystemDeviceBrick systemDevice)
        {

            // Stays true unless a check throws into the catch block or the keypad write fails; it
            // is the method's result.
            bool registerReadOk = true;
            ushort systemFaultRegisterData = 0;

            // When already online the protocol hands back the connection already open (it counts
            // its users), so the disconnect in the finally block leaves it open.
            if (!ConnectToDevice())
            {
                
                // Returning here comes before the try block, so no disconnect is issued for a
                // failed connect.
                return false;

            }
        
            try
            {
                //-----------------------------------
                // Pas de demarrage sur defaut
                //-----------------------------------
                ReadFaultRegister(ref systemFaultRegisterData);
                // A non-zero fault word blocks only when none of the bits in 0x9400 is set. For
                // example, 0x0001 & 0x9400 = 0 and blocks, 0x8000 & 0x9400 = 0x8000 and passes,
                // and 0 passes.
                if ((systemFaultRegisterData != 0) && ((systemFaultRegisterData & 0x9400) == 0))
                {
                    MessageBox.Show(Resources.ResourceManager.GetString("STATUS_FAULT", System.Threading.Thread.CurrentThread.CurrentUICulture),
                                    Resources.ResourceManager.GetString("REPORT_NOK", System.Threading.Thread.CurrentThread.CurrentUICulture), MessageBoxButtons.OK, MessageBoxIcon.Error); 
                    // The bare exception only jumps to the catch block, which turns it into a
                    // false result after the message was shown; the finally block still
                    // disconnects.
                    throw new Exception();
                }
                //-----------------------------------
                // Pas de demarrage si mode defini
                //-----------------------------------
                ushort systemStatusRegisterData = 0;
                ReadStatusRegister(ref systemStatusRegisterData);

                // A zero status word skips the test, which gives the same outcome as bit 7 being
                // clear.
                if (systemStatusRegisterData != 0)
                {
                    // Bit 7 is the value 0x0080, so a status of 0x0081 blocks and 0x0001 does not.
                    bool bMode = RegisterUtilities.GetBitState(systemStatusRegisterData, 7);

                    if (bMode)
                    {
                        MessageBox.Show(Resources.ResourceManager.GetString("REPORT_WRITERUNNOK", System.Threading.Thread.CurrentThread.CurrentUICulture),
                                        Resources.ResourceManager.GetString("REPORT_NOK", System.Threading.Thread.CurrentThread.CurrentUICulture), MessageBoxButtons.OK, MessageBoxIcon.Error);
                        throw new Exception();
                    }
                }

                //-----------------------------------
                // Contrôle du mot de passe
                //-----------------------------------
                string sUsrConfirmation = null;
                string sUsrPassword= null;


                ushort systemProtectionPasswordData = 0;
                ReadPasswordRegister(ref systemProtectionPasswordData);

                // With a zero register no dialog is shown and the password check is skipped.
                if (systemProtectionPasswordData != 0)
                {
                    // appeler bible displaydialogbox
                    functionManager = systemDevice.Kernel.ElementsProvider.GetElement<FunctionsManagerBrick>(TESYSU_FM_USRFUNCTIONS_PATH);
                    // The answer is read as results[0] holding an object array, whose entry 0 is
                    // the confirmation and entry 1 the typed password.
                    object[] results = functionManager.DisplayComplexDialogBox(UNLOCKPROTECTIONSERVICEID);
                    object[] resultArray = (object[])results[0];

                    // When the dialog returns no array, both strings stay null, so the check below
                    // rejects.
                    if (resultArray != null)
                    {
                        sUsrPassword = (string)resultArray[1];
                        sUsrConfirmation = (string)resultArray[0];
                    }

                    // The typed text must equal the register's decimal form exactly: a register of
                    // 1234 accepts "1234" but not "01234".
                    if ((sUsrConfirmation != STATUS_OK) || (sUsrPassword != systemProtectionPasswordData.ToString()))
                    {
                        MessageBox.Show(Resources.ResourceManager.GetString("REPORT_PASSNOK_EDS", System.Threading.Thread.CurrentThread.CurrentUICulture),
                                        Resources.ResourceManager.GetString("REPORT_NOK", System.Threading.Thread.CurrentThread.CurrentUICulture), MessageBoxButtons.OK, MessageBoxIcon.Error);
                        throw new Exception();
                    }
                }
            

                //------------------------------------------------------
                // Lock keypad
                //------------------------------------------------------
                if (IsMultiFunctionCtrlUnit())
                {
                    ushort configControlUnitRegisterData = 0;   
                    // A failed read of the config register aborts the launch, unlike a failed
                    // write below, which only clears the result.
                    if (!ReadConfigRegister(ref  configControlUnitRegisterData))
                    {
                        MessageBox.Show(Resources.ResourceManager.GetString("REPORT_KEYPADNOK", System.Threading.Thread.CurrentThread.CurrentUICulture),
                                        Resources.ResourceManager.GetString("REPORT_NOK", System.Threading.Thread.CurrentThread.CurrentUICulture), MessageBoxButtons.OK, MessageBoxIcon.Error);
                        throw new Exception();
                    }
                    // Bit 0 of the config register is the keypad lock that EndLaunchDownload
                    // clears again.
                    bool hmiKeypadLockState = RegisterUtilities.GetBitState(configControlUnitRegisterData, 0);

                    if (hmiKeypadLockState == false)
                    {
				    // Only bit 0 is changed: a config word of 0x0010 is written back as 0x0011.
				    configControlUnitRegisterData = RegisterUtilities.SetBitValue(configControlUnitRegisterData, 0, true);
                        // Force lock the keypad
                        if (!WriteConfigRegister(configControlUnitRegisterData))
                        {
                            // A failed write gives false but does not throw, so the method still
                            // falls through to the disconnect.
                            registerReadOk = false;
                            MessageBox.Show(Resources.ResourceManager.GetString("REPORT_KEYPADNOK", System.Threading.Thread.CurrentThread.CurrentUICulture),
                                            Resources.ResourceManager.GetString("REPORT_NOK", System.Threading.Thread.CurrentThread.CurrentUICulture), MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                       
                    }
                }
            }
            catch
            {
                // Any exception ends here and makes the result false, whether it comes from a
                // register read, the dialog or the casts of its result.
                registerReadOk = false;
            }
            finally
            {
                
                // Disconnect form device
                DisconnectFromDevice();
            }            
            return registerReadOk;
        }

        /// <summary>
        /// The attribute is cast directly, so an attribute of another type throws
        /// InvalidCastException.
        /// </summary>
        public bool GetConnectionStatus(SystemDeviceBrick systemDevice)
        {
            bool isOnline = false;
            UInt32EnumAttribute statusAttribute = (UInt32EnumAttribute)systemDevice.ExtraDataParametersManager.GetAttribute(CONNECTION_STATUS_PATH);

            // A missing attribute counts as offline.
            if(statusAttribute != null)  
            {
                string s =  statusAttribute.AsObject().ToString(); 
                // Only the text "1" counts as online; any other value, such as "0" or "2", leaves
                // the result false.
                if (s == CONNECTION_STATUS_VALUE_1)
                 {
                    isOnline = true;
                 }
            }
            return isOnline;
        }

	/// <summary>
	/// Treats a unit as multi-function unless the first controller-info entry reads LUCA or LUCB.
	/// An empty list also counts as multi-function, so the keypad steps then run.
	/// </summary>
	private bool IsMultiFunctionCtrlUnit()
        {
            bool isMultiFunc = true;
            ArrayList item = ReadControllerInfo();
            if (item.Count > 0)
            {
                if ((item[0].ToString() == CONTROLLER_LUCA) || (item[0].ToString() == CONTROLLER_LUCB))
                {
                    isMultiFunc = false;
                }
            }
            return isMultiFunc;
        }

        /// <summary>
        /// Undoes the keypad lock set by CanLaunchDownload; read and write results are not reported
        /// to the caller.
        /// </summary>
        public void EndLaunchDownload()
        {
            // Connected first: the control unit's type is read from the device.
            ConnectToDevice();
            // Force un-lock the keypad
            if (IsMultiFunctionCtrlUnit())
            {
                ushort configControlUnitRegisterData = 0;
                if (ReadConfigRegister(ref configControlUnitRegisterData))
                {
				// Clears bit 0 only: 0x0011 becomes 0x0010.
				configControlUnitRegisterData = RegisterUtilities.SetBitValue(configControlUnitRegisterData, 0, false);
                    // Written only when the read succeeded.
                    WriteConfigRegister (configControlUnitRegisterData);
                }
            }
            DisconnectFromDevice();
        }
         /// <summary>
         /// Returns false only when the disconnect throws; a disconnect that is skipped still
         /// returns true.
         /// </summary>
         public bool DisconnectFromDevice()
        {
            bool bSucceed = true;
            // Start and end lines go through the Logger singleton, which writes them on a
            // thread-pool thread when logging is enabled.
            Logger.Instance.LogMessage(this, "Start : Disconnect", System.DateTime.Now);
            try
            {
                // No disconnect is sent while the protocol manager reports a timeout or no
                // connection id is set.
                if ((msConnectionId != null) && !protocolsManager.IsInTimeout() && !string.IsNullOrEmpty(msConnectionId))
                {
                    protocolsManager.Disconnect(msConnectionId, miTimeOut);
                }
            }
            catch (Exception)
            {
                bSucceed = false;
            }
            finally
            {
                Logger.Instance.LogMessage(this, "End : Disconnect", System.DateTime.Now);
            }
            return bSucceed;
        }

        #endregion

    }
}
