/*
 * Picks the register read/write implementation that matches the protocol currently active on a
 * system device. CreateRelInstance compares the active protocol id with three fixed ids and builds
 * the Modbus, CANopen or Modbus TCP implementation around the device's protocols manager. With no
 * active protocol it returns null silently. For any other id it shows a localized error dialog
 * through the device's function manager and also returns null, so callers have to check for null.
 */
using System;
using System.Collections.Generic;
using System.Text;

using RENLAVO.SysDev.Architecture;
using RENLAVO.ProtMgr.Architecture;
using RENLAVO.FM;

namespace TeSysTUtilities
{
    public class ReadWriteUtilsInstantiator
    {
        /// <summary>
        /// Ids are compared with ==, which is an exact, case-sensitive string match against
        /// GetActiveProtocol.
        /// </summary>
        private const string MODBUS_ID = "59629a40-285f-11db-a98b-0800200c9a66";
        private const string CANOPEN_ID = "5acf9421-8950-4d76-845d-0dba019a4944";
        private const string MODBUS_TCP_ID = "59629a41-285f-11db-a98b-0800200c9a66";
        private const string UTIL_MSG_TITLE = "Utilities";

        public ReadWriteUtilsInstantiator()
        {
        }
        public static IReadWriteUtils CreateRelInstance(SystemDeviceBrick systemDevice)
        {
            IProtocolsManagerPort protocolsManager = systemDevice.ProtocolsManager;
            IReadWriteUtils ioRelObj = null;
            String protocol = protocolsManager.GetActiveProtocol();
            if (protocol != null)
            {
                if (protocol == MODBUS_ID)
                {
                    ioRelObj = new ModbusReadWriteUtils(protocolsManager);
                }
                else if (protocol == CANOPEN_ID)
                {
                    ioRelObj = new CANOpenReadWriteUtils(protocolsManager);
                }
                else if (protocol == MODBUS_TCP_ID)
                {
                    ioRelObj = new ModbusTCPReadWriteUtils(protocolsManager);
                }
                else //This else should never be hit
                {
                    // The dialog text is looked up in the current UI culture. Showing the dialog
                    // doesn't change the null return.
                    MsgConf stMsgConf = new MsgConf(MsgIco.Error, MsgStyle.Ok, MsgBt.Ok, UTIL_MSG_TITLE);
                    List<string> listObjects = new List<string>();
                    listObjects.Add(TeSysTResources.Properties.Resources.ResourceManager.GetString("REPORT_PROTOCOLNOK",System.Threading.Thread.CurrentThread.CurrentUICulture));
                    systemDevice.FunctionManager.DisplayMessageDialogBox(stMsgConf, listObjects);
                }
            }
            return ioRelObj;
        }
    }
}
