/*
 * Sends configuration-mode and device commands through a read/write utility that is created fresh
 * for each call. Each SendCommand asks the user to confirm, connects, reads a register to check
 * the device state, writes a value and disconnects. It returns true only when the relevant write
 * succeeded, or, when entering configuration, when the mode bit was already set. Leaving
 * configuration also pauses the connect service through a warm reset handler and waits for the
 * device to go live before resuming it. The config services and the run, stop and remote/local
 * services each call one overload and pass its result through.
 */
using System;
using System.Collections.Generic;
using RENLAVO.SysDev.Architecture;
using RENLAVO.FM;
using TeSysTUtilities;
using TeSysTResources.Properties;
using System.Threading;

namespace CommandFunctions
{
    public class CommandSender
    {
        /// <summary>
        /// Channel register values that permit the Remote/Local toggle: HMI is accepted whatever
        /// the read reports, EXP only when the read succeeded.
        /// </summary>
        private const UInt16 CHANNELID_HMI = 2;
        private const UInt16 CHANNELID_EXP = 3;
        /// <summary>
        /// Value the Magelis register must hold before any run or stop command is written.
        /// </summary>
        private const UInt16 MAGELIS_MODE = 1;

        /// <summary>
        /// Source of the confirmation dialogs and of the read/write utility built on every call.
        /// </summary>
        SystemDeviceBrick m_deviceBrick;

        public CommandSender(SystemDeviceBrick deviceBrick)
        {
            m_deviceBrick = deviceBrick;
        }

        /// <summary>
        /// Send command related to configuration and commanding the Device. 
        /// </summary>
        /// <param name="state"> Configuration state to switch to</param>
        public bool SendCommand(ConfigState state)
        {
            // True when configuration mode is already on, where no write is made.
            bool result = false;
            MsgConf configMsg = new MsgConf(MsgIco.Question, MsgStyle.OkCancel, MsgBt.Cancel, Resources.ResourceManager.GetString("MENUID_COMMANDSEND", System.Threading.Thread.CurrentThread.CurrentUICulture));
            List<string> configMsgList = new List<string>();
            if (state == ConfigState.Enter)
            {
                configMsgList.Add(Resources.ResourceManager.GetString("ASK_CONFIGENTER", System.Threading.Thread.CurrentThread.CurrentUICulture));
            }
            else
            {
                configMsgList.Add(Resources.ResourceManager.GetString("ASK_CONFIGEXIT", System.Threading.Thread.CurrentThread.CurrentUICulture));
            }
            // The dialog defaults to Cancel, and cancelling returns false before any connection is
            // opened.
            if (m_deviceBrick.FunctionManager.DisplayMessageDialogBox(configMsg, configMsgList) == MsgBt.Cancel)
            {
                return false;
            }

            // May be null; that case skips all device access and returns false.
            IReadWriteUtils readWriteUtils = ReadWriteUtilsInstantiator.CreateRelInstance(m_deviceBrick);
            WarmResetHandler warmResetHandler = new WarmResetHandler(m_deviceBrick, readWriteUtils, true);
            if (state == ConfigState.Exit)
            {
                // Every Exit path below resumes services and disposes this handler, including the
                // one where no read/write instance exists.
                warmResetHandler.PauseConnectService();
            }
            // Holds the configuration register; bit 0 is set on Enter and cleared on Exit, and the
            // other bits are written back unchanged.
            ushort cfgIDMode = 0;

            if (readWriteUtils != null)
            {
                readWriteUtils.ConnectToDevice();
                if (state == ConfigState.Enter)
                {
                    // A failed read writes nothing, so the register's other bits are kept.
                    bool readOk = readWriteUtils.ReadConfigRegister(ref cfgIDMode);
                    // Example: a read of 0x0004 has bit 0 clear, so 0x0005 is written; a read of
                    // 0x0005 skips the write and counts as success.
                    if (readOk && !RegisterUtilities.GetBitState(cfgIDMode, 0))
                    {
                        cfgIDMode = RegisterUtilities.SetBitValue(cfgIDMode, 0, true);
                        result = readWriteUtils.WriteConfigRegister(cfgIDMode);
                    }
                    else
                    {
                        // True when the bit was already set and false when the read failed.
                        result = readOk;
                    }
                }
                else if (state == ConfigState.Exit)
                {
                    // A failed read writes nothing, so the register's other bits are kept.
                    if (readWriteUtils.ReadConfigRegister(ref cfgIDMode))
                    {
                        // Example: 0x0005 becomes 0x0004. The write happens even when bit 0 was
                        // already clear.
                        cfgIDMode = RegisterUtilities.SetBitValue(cfgIDMode, 0, false);
                        result = readWriteUtils.WriteConfigRegister(cfgIDMode);
                    }
                    // Runs whether or not the write succeeded. The order is wait, then resume the
                    // services paused above, then dispose.
                    warmResetHandler.WaitForDeviceToGoLive();
                    warmResetHandler.ContinueServices();
                    warmResetHandler.Dispose();
                }
                else
                {
                    // Reached only by a value cast outside the two enum members.
                    result = false;
                }
                readWriteUtils.DisconnectFromDevice();
            }
            else
            {
                // Nothing is written. On Exit the paused services are resumed without waiting for
                // the device.
                result = false;
                if (state == ConfigState.Exit)
                {
                    warmResetHandler.ContinueServices();
                    warmResetHandler.Dispose();
                }
            }
            return result;
        }
        
        /// <summary>
        /// Send device command
        /// </summary>
        /// <param name="deviceCommand"></param>
        /// <returns></returns>
        public bool SendCommand(DeviceCommand deviceCommand)
        {
            // Starts false; it becomes true only when the device accepts the command write.
            bool result = false;
            // Only RemoteLocal is confirmed before connecting; run and stop commands are confirmed
            // later, once the Magelis checks pass.
            if (deviceCommand == DeviceCommand.RemoteLocal)
            {
                MsgConf configMsg = new MsgConf(MsgIco.Question, MsgStyle.OkCancel, MsgBt.Cancel, Resources.ResourceManager.GetString("MENUID_COMMANDSEND", System.Threading.Thread.CurrentThread.CurrentUICulture));
                List<string> configMsgList = new List<string>();
                configMsgList.Add(Resources.ResourceManager.GetString("ASK_COMMANDRL", System.Threading.Thread.CurrentThread.CurrentUICulture));

                if (m_deviceBrick.FunctionManager.DisplayMessageDialogBox(configMsg, configMsgList) == MsgBt.Cancel)
                {
                    return false;
                }
            }

            IReadWriteUtils readWriteUtils = ReadWriteUtilsInstantiator.CreateRelInstance(m_deviceBrick);
            // The finally block disconnects on every path, including the early returns after a
            // cancelled dialog.
            try
            {
                if (readWriteUtils != null)
                {

                    readWriteUtils.ConnectToDevice();

                    ushort readMode = 0;
                    if (deviceCommand == DeviceCommand.RemoteLocal)
                    {
                        bool success = readWriteUtils.ReadChannelRegister(ref readMode);
                        // Example: a read of 2 is accepted even if the read reported failure, 3 is
                        // accepted only on a successful read, and any other value such as 0 gives
                        // false.
                        if ((readMode == CHANNELID_HMI) || ((readMode == CHANNELID_EXP) && (success != false)))
                        {
                            // The command value 1024 is written and then cleared with 0 in the
                            // same register. Only the first write's result is returned.
                            result = readWriteUtils.WriteCommandRegister3((ushort)DeviceCommand.RemoteLocal);
                            readWriteUtils.WriteCommandRegister3(0);
                        }
                        else
                        {
                            result = false;
                        }
                    }
                    else
                    {
                        // Reuses readMode for the Magelis register. Both the mode value and the
                        // returned link flag must pass, otherwise result stays false and no dialog
                        // appears.
                        bool isLinkEstablished = readWriteUtils.ReadMagelisRegister(ref readMode);
                        if (readMode == MAGELIS_MODE)
                        {
                            // success test
                            if (isLinkEstablished)
                            {
                                // Check if command received is RunForward
                                if (deviceCommand == DeviceCommand.RunForward)
                                {
                                    // The confirmation comes after the connection and checks, so a
                                    // cancel returns false with the connection still closed by the
                                    // finally block.
                                    MsgConf configMsg = new MsgConf(MsgIco.Question, MsgStyle.OkCancel, MsgBt.Cancel, Resources.ResourceManager.GetString("MENUID_COMMANDSEND", System.Threading.Thread.CurrentThread.CurrentUICulture));
                                    List<string> configMsgList = new List<string>();
                                    configMsgList.Add(Resources.ResourceManager.GetString("ASK_COMMANDAUX1", System.Threading.Thread.CurrentThread.CurrentUICulture));
                                    if (m_deviceBrick.FunctionManager.DisplayMessageDialogBox(configMsg, configMsgList) == MsgBt.Cancel)
                                    {
                                        return false;
                                    }
                                    // A failed write leaves result false and skips the reset to 0
                                    // and the log entry.
                                    if (readWriteUtils.WriteCommandRegister3((ushort)DeviceCommand.RunForward))//Aux1
                                    {
                                        // The clearing write's result is ignored; success rests on
                                        // the command write alone.
                                        readWriteUtils.WriteCommandRegister3(0);
                                        result = true;
                                        Logger.Instance.LogMessage(this, "Run 1 Success", DateTime.Now);
                                    }
                                }
                                // These are separate checks, but one command value matches at most
                                // one of them.
                                if (deviceCommand == DeviceCommand.RunReverse)
                                {
                                    MsgConf configMsg = new MsgConf(MsgIco.Question, MsgStyle.OkCancel, MsgBt.Cancel, Resources.ResourceManager.GetString("MENUID_COMMANDSEND", System.Threading.Thread.CurrentThread.CurrentUICulture));
                                    List<string> configMsgList = new List<string>();
                                    configMsgList.Add(Resources.ResourceManager.GetString("ASK_COMMANDAUX2", System.Threading.Thread.CurrentThread.CurrentUICulture));
                                    if (m_deviceBrick.FunctionManager.DisplayMessageDialogBox(configMsg, configMsgList) == MsgBt.Cancel)
                                    {
                                        return false;
                                    }
                                    // Same write-then-clear pattern as RunForward, using the value
                                    // 8192.
                                    if (readWriteUtils.WriteCommandRegister3((ushort)DeviceCommand.RunReverse))
                                    {
                                        readWriteUtils.WriteCommandRegister3(0);
                                        result = true;
                                        Logger.Instance.LogMessage(this, "Run 2 Success", DateTime.Now);
                                    }
                                }
                                if (deviceCommand == DeviceCommand.Stop)
                                {
                                    MsgConf configMsg = new MsgConf(MsgIco.Question, MsgStyle.OkCancel, MsgBt.Cancel, Resources.ResourceManager.GetString("MENUID_COMMANDSEND", System.Threading.Thread.CurrentThread.CurrentUICulture));
                                    List<string> configMsgList = new List<string>();
                                    configMsgList.Add(Resources.ResourceManager.GetString("ASK_COMMANDSTOP", System.Threading.Thread.CurrentThread.CurrentUICulture));
                                    if (m_deviceBrick.FunctionManager.DisplayMessageDialogBox(configMsg, configMsgList) == MsgBt.Cancel)
                                    {
                                        return false;
                                    }
                                    // Same pattern again, using the value 16384.
                                    if (readWriteUtils.WriteCommandRegister3((ushort)DeviceCommand.Stop))
                                    {
                                        readWriteUtils.WriteCommandRegister3(0);
                                        result = true;
                                        Logger.Instance.LogMessage(this, "Stop Success", DateTime.Now);
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    result = false;
                }
            }
            catch (Exception e)
            {
                // Any exception from the dialogs, reads or writes becomes false and is not
                // rethrown.
                result = false;
            }
            finally
            {
                if (readWriteUtils != null)
                {
                    readWriteUtils.DisconnectFromDevice();
                }
            }
            return result;
        }
    }
}
