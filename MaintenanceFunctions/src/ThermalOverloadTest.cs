/*
 * Runs a maintenance action in four steps: ask the user to confirm, connect to the owning device,
 * write a fixed command value to command register 1, and report the result in a dialog. The owner
 * is cast to SystemDeviceBrick. Its FunctionManager displays the dialogs, and it is handed to
 * ReadWriteUtilsInstantiator for register access. BeforeRun just sets the result flag to true.
 * ExecuteFunction holds the whole sequence and returns false on cancel, on a missing register
 * access object or on an exception.
 */
using System;
using System.Collections.Generic;
using ArchitectureLayer.Architecture;
using RENLAVO.FM;
using RENLAVO.ProtMgr;
using RENLAVO.ProtMgr.Architecture;
using RENLAVO.SysDev.Architecture;
using RENLAVO.SysDev.Device;
using TeSysUResources.Properties;
using TeSysUUtilities;

namespace MaintenanceFunctions
{
    #region ThermalOverloadTest function
    internal class ThermalOverloadTest : FunctionService
    {
        private const string _ServiceId = "Thermal overload test";
        private const string _functionalModelId = "Thermal overload test";

        private const string MODBUS_ID = "59629a40-285f-11db-a98b-0800200c9a66";
        private const string CANOPEN_ID = "5acf9421-8950-4d76-845d-0dba019a4944";
        private const ushort thermalOverloadTestCommand = 32;

        private readonly SystemDeviceBrick systemDevice;
        private IProtocolsManagerPort protocolsManager;

        private bool m_bResult;

        /// <summary>
        /// Construction fails with InvalidCastException unless serviceOwner is a SystemDeviceBrick.
        /// </summary>
        public ThermalOverloadTest(IArchitectureElement serviceOwner) : base(_ServiceId, _functionalModelId, serviceOwner)
        {
            systemDevice = (SystemDeviceBrick)serviceOwner;

            functionModelId = _functionalModelId;
            protocolsManager = systemDevice.ProtocolsManager;
        }

        public override bool BeforeRun(params object[] arguments)
        {
            m_bResult = true;
            return m_bResult;
        }
        protected override bool ExecuteFunction()
        {
            m_bResult = true;
            // Message box to ask cancel ?
            try
            {
                MsgConf message = new MsgConf(MsgIco.Question, MsgStyle.OkCancel, MsgBt.Ok,
                                              Resources.MENUID_TESTTHO);
                List<string> details = new List<string>();
                details.Add(Resources.ASK_TESTTHO);
                // The dialog offers Ok and Cancel; the function goes on unless the answer is
                // Cancel.
                MsgBt response = systemDevice.FunctionManager.DisplayMessageDialogBox(message, details);
                if (response == MsgBt.Cancel)
                    return false;

                // If no register access object is available for this device, the function returns
                // false without connecting.
                IReadWriteUtils utils = ReadWriteUtilsInstantiator.CreateRelInstance(systemDevice);
                if (utils == null) return false;
                utils.ConnectToDevice();
                // The command goes out on the connection opened just above. Its success or failure
                // picks an information or a warning dialog but does not change the true return
                // value.
                if (utils.WriteCommandRegister1(thermalOverloadTestCommand))
                {
                    message = new MsgConf(MsgIco.Information, MsgStyle.Ok, MsgBt.Ok, Resources.MENUID_TESTTHO);
                    details = new List<string>();
                    details.Add(Resources.REPORT_COMMANDOK);
                    details.Add(Resources.REPORT_STATUSDEPENDENT);
                    systemDevice.FunctionManager.DisplayMessageDialogBox(message, details);
                }
                else
                {
                    message = new MsgConf(MsgIco.Warning, MsgStyle.Ok, MsgBt.Ok, Resources.MENUID_TESTTHO);
                    details = new List<string>();
                    details.Add(Resources.REPORT_COMMANDNOK);
                    systemDevice.FunctionManager.DisplayMessageDialogBox(message, details);
                }
                // This disconnect runs on both write outcomes, but not when an exception jumps to
                // the catch block.
                utils.DisconnectFromDevice();

                return true;
            }
            catch (Exception)
            {
                // Exceptions are swallowed, and the function result becomes false.
                m_bResult = false;
            }
            return m_bResult;
        }
    }
    #endregion
}
