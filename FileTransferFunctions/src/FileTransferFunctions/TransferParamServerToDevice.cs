#region library
using System;
using System.Collections.Generic;
using RENLAVO.SysDev.Architecture;
using RENLAVO.SysDev.Device;
using RENLAVO.FM;
using System.Threading;
using ArchitectureLayer.Architecture;
using TeSysTResources.Properties;
using TeSysTUtilities;


#endregion library

namespace FileTransferFunctions
{
    /// <summary>
    /// Classe permettant la gestion de la fonction 'TransferParamServerToDevice'
    /// </summary>
    internal class TransferParamServerToDevice : FunctionService
    {
        #region Variable declarations
        /// <summary>
        /// Service id.
        /// </summary>
        const string _ServiceId = "TransferParamServerToDevice";
        const string _functionalModelId = "TransferParamServerToDevice";
        const string MODBUS_ID = "59629a40-285f-11db-a98b-0800200c9a66";
        const string CANOPEN_ID = "5acf9421-8950-4d76-845d-0dba019a4944";
        const string SYSTEMDEVICE_PATH = "TeSysT#SystemDeviceModule#SystemDeviceModule.DD.SystemDevice";
        /// <summary>
        /// Command word written to the device's command register to make it restore its parameters
        /// from the parameter server.
        /// </summary>
        private const ushort FDRDataRestoreCommand = 0x0040;
        /// <summary>
        /// The bussiness instance
        /// </summary>
        private readonly IDeviceBrick deviceBrick;

        /// <summary>
        /// The function service result
        /// </summary>
        bool m_bResult;
        #endregion

        #region Constructor
        /// <summary>
        /// Constructs an TransferParamServerToDevice service instance.
        /// </summary>
        /// <param name="serviceOwner">The instance of the service generator.</param>
        public TransferParamServerToDevice(IArchitectureElement serviceOwner)
            : base(TransferParamServerToDevice._ServiceId, TransferParamServerToDevice._functionalModelId, serviceOwner)
        {
            // The owner must be an IDeviceBrick, since its Kernel is needed to locate the system
            // device during execution.
            deviceBrick = (IDeviceBrick)serviceOwner;
            this.functionModelId = TransferParamServerToDevice._functionalModelId;
        }
        #endregion Constructor

        //-------------------------------------------------------------------------
        #region Protected functions

        /// <summary>
        /// BeforeRun instructions - Function that is processed before the service is executed
        /// </summary>
        /// <param name="arguments">function arguments</param>
        /// <returns>return result</returns>
        public override bool BeforeRun(params object[] arguments)
        {
            // There is no precondition for the restore, so running is always allowed.
            m_bResult = true;
            return m_bResult;
        }

        /// <summary>
        /// Execute the function
        /// </summary>
        /// <returns>return result</returns>
        protected override bool ExecuteFunction()
        {
            // return result
            m_bResult = true;
            try
            {
                // If this lookup or any later step throws, the catch below returns false and the
                // user sees no dialog about it.
                SystemDeviceBrick systemDeviceBrick = deviceBrick.Kernel.ElementsProvider.GetElement<SystemDeviceBrick>(SYSTEMDEVICE_PATH);
                // Construction du message de confirmation du transfert.
                MsgConf msgConf = new MsgConf(MsgIco.Question, MsgStyle.YesNo, MsgBt.Yes,
                    Resources.ResourceManager.GetString("MENUID_TRANSFPS2D", Thread.CurrentThread.CurrentUICulture));  // Transfer
                List<string> lstMsg = new List<string>();
                lstMsg.Add(Resources.ResourceManager.GetString("ASK_TRANSFPS2D", Thread.CurrentThread.CurrentUICulture));

                MsgBt msgBt = systemDeviceBrick.FunctionManager.DisplayMessageDialogBox(msgConf, lstMsg);
                // Only No cancels the restore; every other button sends the command, and that
                // overwrites the device's settings.
                if (msgBt == MsgBt.No)
                    return false;
                IReadWriteUtils readWriteUtils = ReadWriteUtilsInstantiator.CreateRelInstance(systemDeviceBrick);
                // Returning false here happens before any connection is opened, so there is
                // nothing to disconnect.
                if (readWriteUtils == null)
                    return false;
                readWriteUtils.ConnectToDevice();
                // True only means the device accepted the command write; it does not confirm that
                // the restore has completed.
                if (readWriteUtils.WriteCommandRegister2(FDRDataRestoreCommand)) // 0x0040
                {  // Restore successful
                    msgConf = new MsgConf(MsgIco.Information, MsgStyle.Ok, MsgBt.Ok, Resources.ResourceManager.GetString("DDT_FDRSYNC_RESTORE", Thread.CurrentThread.CurrentUICulture));
                    lstMsg = new List<string>();
                    lstMsg.Add(Resources.ResourceManager.GetString("FDR_REPORT_COMMANDOK", Thread.CurrentThread.CurrentUICulture));  // message to confirm the data restore into the device has been succesfuly passed
                    systemDeviceBrick.FunctionManager.DisplayMessageDialogBox(msgConf, lstMsg);
                }
                else
                {  // Restore failed
					msgConf = new MsgConf(MsgIco.Error, MsgStyle.Ok, MsgBt.Ok, Resources.ResourceManager.GetString("DDT_FDRSYNC_RESTORE", Thread.CurrentThread.CurrentUICulture));
                    lstMsg = new List<string>();
                    lstMsg.Add(Resources.ResourceManager.GetString("FDR_REPORT_COMMANDNOK", Thread.CurrentThread.CurrentUICulture));  // message to report that the data restore into the device has failed
                    systemDeviceBrick.FunctionManager.DisplayMessageDialogBox(msgConf, lstMsg);
                }
                // This line is skipped if anything above throws, so in that case the connection is
                // not closed here.
                readWriteUtils.DisconnectFromDevice();
                // Once the user has confirmed, the function returns true whether the restore
                // command succeeded or failed; the outcome is reported only through the dialog.
                return true;
            }
            catch (Exception)
            {
                // The exception is discarded; callers can tell this case apart only by the false
                // return value.
                m_bResult = false;
            }
            return m_bResult;
        }
        
        #endregion - Protected functions
    }
}
