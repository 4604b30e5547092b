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
    /// Classe permettant la gestion de la fonction 'TransferDeviceToParamServer'
    /// </summary>
    internal class TransferDeviceToParamServer : FunctionService
    {
        #region Variable declarations
        /// <summary>
        /// Service id.
        /// </summary>
        const string _ServiceId = "TransferDeviceToParamServer";
        const string _functionalModelId = "TransferDeviceToParamServer";
        const string MODBUS_ID = "59629a40-285f-11db-a98b-0800200c9a66";
        const string CANOPEN_ID = "5acf9421-8950-4d76-845d-0dba019a4944";
        const string SYSTEMDEVICE_PATH = "TeSysT#SystemDeviceModule#SystemDeviceModule.DD.SystemDevice";
        /// <summary>
        /// Command word written to the device's command register to start a backup of its
        /// parameters to the parameter server.
        /// </summary>
        private const ushort FDRDataBackupCommand = 0x0020;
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
        /// Constructs an TransferDeviceToParamServer service instance.
        /// </summary>
        /// <param name="serviceOwner">The instance of the service generator.</param>
        public TransferDeviceToParamServer(IArchitectureElement serviceOwner)
            : base(TransferDeviceToParamServer._ServiceId, TransferDeviceToParamServer._functionalModelId, serviceOwner)
        {
            // The owner must be an IDeviceBrick, because its Kernel is used later to find the
            // system device; any other owner fails the cast here.
            deviceBrick = (IDeviceBrick)serviceOwner;
            this.functionModelId = TransferDeviceToParamServer._functionalModelId;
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
            // There is no precondition to check, so the function is always allowed to run.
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
                // An exception anywhere inside this block, including a missing element at this
                // path, is caught below and turned into a false result instead of reaching the
                // caller.
                SystemDeviceBrick systemDeviceBrick = deviceBrick.Kernel.ElementsProvider.GetElement<SystemDeviceBrick>(SYSTEMDEVICE_PATH);
                // Construction du message de confirmation du transfert.
                MsgConf msgConf = new MsgConf(MsgIco.Question, MsgStyle.YesNo, MsgBt.Yes,
                    Resources.ResourceManager.GetString("MENUID_TRANSFD2PS", Thread.CurrentThread.CurrentUICulture));  // Transfer
                List<string> lstMsg = new List<string>();
                lstMsg.Add(Resources.ResourceManager.GetString("ASK_TRANSFD2PS", Thread.CurrentThread.CurrentUICulture));  // message to confirm the data save into the device

                MsgBt msgBt = systemDeviceBrick.FunctionManager.DisplayMessageDialogBox(msgConf, lstMsg);
                // Only an explicit No cancels; any other button returned by the dialog goes on to
                // send the command.
                if (msgBt == MsgBt.No)
                    return false;
                IReadWriteUtils readWriteUtils = ReadWriteUtilsInstantiator.CreateRelInstance(systemDeviceBrick);
                // Without a read/write helper nothing can be sent, so the function returns false
                // before connecting and shows no error message.
                if (readWriteUtils == null)
                    return false;
                readWriteUtils.ConnectToDevice();
                // The result only reflects whether the register write was accepted, not whether
                // the backup has finished on the device.
                if (readWriteUtils.WriteCommandRegister2(FDRDataBackupCommand)) // 0x0020
                {  // Save successful
					msgConf = new MsgConf(MsgIco.Information, MsgStyle.Ok, MsgBt.Ok, Resources.ResourceManager.GetString("DDT_FDRSYNC_SAVE", Thread.CurrentThread.CurrentUICulture));
                    lstMsg = new List<string>();
                    lstMsg.Add(Resources.ResourceManager.GetString("FDR_BACKUP_COMMANDOK", Thread.CurrentThread.CurrentUICulture));  // message to confirm the data save into the device has been succesfuly passed
                    systemDeviceBrick.FunctionManager.DisplayMessageDialogBox(msgConf, lstMsg);
                }
                else
                {  // Save failed
					msgConf = new MsgConf(MsgIco.Error, MsgStyle.Ok, MsgBt.Ok, Resources.ResourceManager.GetString("DDT_FDRSYNC_SAVE", Thread.CurrentThread.CurrentUICulture));
                    lstMsg = new List<string>();
                    lstMsg.Add(Resources.ResourceManager.GetString("FDR_BACKUP_COMMANDNOK", Thread.CurrentThread.CurrentUICulture));  // message to confirm the data save into the device has been have problem
                    systemDeviceBrick.FunctionManager.DisplayMessageDialogBox(msgConf, lstMsg);
                }
                // The disconnect is only reached when nothing above throws; an exception skips it
                // and leaves the helper connected.
                readWriteUtils.DisconnectFromDevice();
                // After the user confirms, a failed command still returns true, because the
                // failure has already been shown to the user in the error dialog.
                return true;
            }
            catch (Exception)
            {
                // Any exception is swallowed without a message to the user; the only trace is the
                // false return value.
                m_bResult = false;
            }
            return m_bResult;
        }

        #endregion - Protected functions
    }
}
