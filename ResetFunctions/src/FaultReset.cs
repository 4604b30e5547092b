/*
 * Asks the user to confirm a fault reset, then sets bit 3 of the device's fault-reset register and
 * reports the outcome in a dialog. The constructor treats the owner as a SystemDeviceBrick, and
 * BeforeRun only primes the result flag. ExecuteFunction connects through a read-write helper,
 * reads, modifies and writes the register, and disconnects in a finally block. Declining the
 * prompt, failing to create the helper, or any exception gives false; otherwise true comes back
 * whatever the write reported.
 */
using System.Collections.Generic;
using ArchitectureLayer.Architecture;
using RENLAVO.FM;
using RENLAVO.ProtMgr.Architecture;
using RENLAVO.SysDev.Architecture;
using RENLAVO.SysDev.Device;
using System;
using System.Threading;
using TeSysUUtilities;


namespace ResetFunctions
{
    internal class FaultReset : FunctionService
    {
        private const string _ServiceId = "FaultReset";
        private const string _functionalModelId  = "FaultReset";
        private const string MODBUS_ID  = "59629a40-285f-11db-a98b-0800200c9a66";
        private const string CANOPEN_ID = "5acf9421-8950-4d76-845d-0dba019a4944";
        /// <summary>
        /// 0x08 has only bit 3 set, the same bit ExecuteFunction sets with SetBitValue.
        /// </summary>
        private const ushort faultResetCommand = 0x08;//0000 0000 0000 1000
        //stockees pour usages ulterieurs
        private readonly SystemDeviceBrick systemDevice;

        private IProtocolsManagerPort protocolsManager; 
       
        private bool m_bResult;
     

      

        public FaultReset(IArchitectureElement serviceOwner)

       : base("FaultReset", "FaultReset", serviceOwner)
        {
          // The cast throws InvalidCastException if the owner is not a SystemDeviceBrick, so
          // construction fails for any other owner.
          systemDevice = (SystemDeviceBrick)serviceOwner;
          functionModelId = _functionalModelId;
          protocolsManager = systemDevice.ProtocolsManager;
        }

      

        public override bool BeforeRun(params object[] arguments)
        {
            //pas d'autres taches a charger
            m_bResult = true;
            return m_bResult;
        }

       

        protected override bool ExecuteFunction()
        {
            // Reset on each run so a false left by an earlier exception does not carry over.
            m_bResult = true;
            try
            {
                MsgConf msgConf = new MsgConf(MsgIco.Question, MsgStyle.YesNo,
                           MsgBt.Yes, TeSysUResources.Properties.Resources.ResourceManager.GetString(
                           "MENUID_RESETFAULT", Thread.CurrentThread.CurrentUICulture));

                List<string> msgList = new List<string>();
                msgList.Add(TeSysUResources.Properties.Resources.ResourceManager.GetString(
                                   "ASK_RESETFAULT", Thread.CurrentThread.CurrentUICulture));


                MsgBt result = systemDevice.FunctionManager.DisplayMessageDialogBox(msgConf, msgList);
                // Only an explicit No cancels; any other button returned by the dialog goes on to
                // the reset.
                if (result == MsgBt.No)
                {
                    return false;
                }
                IReadWriteUtils readWriteUtils = ReadWriteUtilsInstantiator.CreateRelInstance(systemDevice);
                if (readWriteUtils == null)
                {
                    // Returns before ConnectToDevice, so there is nothing to disconnect here.
                    return false;
                }
                readWriteUtils.ConnectToDevice();
                try
                {
                UInt16 command = 0;
                // The read's result is not checked; command starts at 0, so if the read leaves it
                // untouched only bit 3 ends up written.
                readWriteUtils.ReadFaultResetRegister(ref command);
                // Read-modify-write keeps the other bits, e.g. a read of 0x0001 becomes 0x0009.
                command = RegisterUtilities.SetBitValue(command, 3, true);
                // The write's result only chooses between the information and the warning dialog.
                if (readWriteUtils.WriteFaultResetRegister(command))
                {
                    msgConf = new MsgConf(MsgIco.Information, MsgStyle.Ok,
                               MsgBt.Ok, TeSysUResources.Properties.Resources.ResourceManager.GetString(
                               "MENUID_RESETFAULT", Thread.CurrentThread.CurrentUICulture));

                    msgList = new List<string>();
                    msgList.Add(TeSysUResources.Properties.Resources.ResourceManager.GetString(
                                       "REPORT_COMMANDOK", Thread.CurrentThread.CurrentUICulture));
                    systemDevice.FunctionManager.DisplayMessageDialogBox(msgConf, msgList); 
                }
                else
                {
                    msgConf = new MsgConf(MsgIco.Warning, MsgStyle.Ok,
                          MsgBt.Ok, TeSysUResources.Properties.Resources.ResourceManager.GetString(
                          "MENUID_RESETFAULT", Thread.CurrentThread.CurrentUICulture));

                    msgList = new List<string>();
                    msgList.Add(TeSysUResources.Properties.Resources.ResourceManager.GetString(
                                       "REPORT_COMMANDNOK", Thread.CurrentThread.CurrentUICulture));
                    systemDevice.FunctionManager.DisplayMessageDialogBox(msgConf, msgList); 
                }
                // True means the sequence completed, not that the device accepted the write.
                return true;
                }
                finally
                {
                    // Disconnect runs whether the steps after ConnectToDevice complete or throw.
                    readWriteUtils.DisconnectFromDevice();
                }
            }

            catch (Exception)
            {
                // Any exception from the dialogs, helper creation or register access ends here,
                // after the finally block has disconnected if a connection was made.
                m_bResult = false;
            }

            // Only the catch path reaches this line, because every path through the try returns.
            return m_bResult;
        }

       
    }
}
