using System.Collections.Generic;
using System.Windows.Forms;

using RENLAVO.ProtMgr.Architecture;
using RENLAVO.FM;
using RENLAVO.SysDev.Architecture;



namespace TeSysUUtilities
{
    /// <summary>
    /// Chooses the Modbus or CANopen implementation to match the working physical protocol of the
    /// device.
    /// </summary>
    public class ReadWriteUtilsInstantiator
    {
        /// <summary>
        /// Title of the message box shown by the utilities.
        /// </summary>
        private const string STR_UTILITIES = "Utilities";

        /// <summary>
        /// Identifier of the Modbus physical protocol.
        /// </summary>
        private static string MODBUS_ID = "59629a40-285f-11db-a98b-0800200c9a66";

        /// <summary>
        /// Identifier of the CANopen physical protocol.
        /// </summary>
        private static string CANOPEN_ID = "5acf9421-8950-4d76-845d-0dba019a4944";

        /// <summary>
        /// Creates the ReadWriteUtils instance matching the working physical protocol.
        /// </summary>
        /// <param name="systemDevice"> system Device.</param>
        /// <returns>instance of the ReadWriteUtils.</returns>
        public static IReadWriteUtils CreateRelInstance(SystemDeviceBrick systemDevice)
        {
            IReadWriteUtils readWriteUtils= null;
            IProtocolsManagerPort protMgr = systemDevice.ProtocolsManager;

            // Read the physical protocol
            string physicalProtocol = protMgr.GetWorkingPhysicalProtocol();
            if (physicalProtocol == MODBUS_ID)
            {
                readWriteUtils = new ModbusReadWriteUtils(protMgr);
            }
            else if (physicalProtocol == CANOPEN_ID)
            {
                readWriteUtils = new CANOpenReadWriteUtils(protMgr);
                // On CANopen the network firmware version is probed first; at 14000 or above the
                // device is driven through the Modbus implementation over the same protocols
                // manager.
                if (readWriteUtils.ConnectToDevice())
                {
                    // Read the firmware version of the device to instantiate the correct class
                    ushort firmwareVersion = 0;
                    // If the read fails the version stays 0, so the CANopen implementation is
                    // kept.
                    readWriteUtils.ReadNetworkFirmwareVersionRegister(ref firmwareVersion);
                    // The probe connection is closed, so the returned instance must connect again
                    // before use.
                    readWriteUtils.DisconnectFromDevice();

                    if (firmwareVersion >= 14000)
                    {
                        readWriteUtils = new ModbusReadWriteUtils(protMgr);
                    }
                }
            }
            else
            {
                // This is an exception case. the controls talk in one of the above two protocols
                MsgConf paramDialog = new MsgConf(MsgIco.Error, MsgStyle.Ok, MsgBt.Ok, STR_UTILITIES);
                List<string> ms = new List<string>();
                ms.Add(TeSysUResources.Properties.Resources.ResourceManager.GetString("REPORT_PROTOCOLNOK", System.Threading.Thread.CurrentThread.CurrentUICulture));
                systemDevice.FunctionManager.DisplayMessageDialogBox(paramDialog, ms);
            }

            // For an unknown protocol the error dialog is shown and null is returned, so callers
            // must check for null.
            return readWriteUtils;
        }
    }
}
