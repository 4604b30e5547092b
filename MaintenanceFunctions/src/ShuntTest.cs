/*
 * Runs a maintenance action in four steps: the user confirms in a question dialog, the code
 * connects to the owning device, writes a fixed command value to command register 1, and shows the
 * outcome in a second dialog. The owning SystemDeviceBrick does two jobs: its FunctionManager
 * shows every dialog, and it is passed to ReadWriteUtilsInstantiator to get the register access
 * object. BeforeRun only sets the result flag. ExecuteFunction does all the device work.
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
    #region ShuntTest function
    internal class ShuntTest : FunctionService
    {
        private const string _ServiceId = "Shunt test";
        private const string _functionalModelId = "Shunt test";

        private const string MODBUS_ID = "59629a40-285f-11db-a98b-0800200c9a66";
        private const string CANOPEN_ID = "5acf9421-8950-4d76-845d-0dba019a4944";
        private const ushort shuntTestCommand = 4096;

        private readonly SystemDeviceBrick systemDevice;
        private IProtocolsManagerPort protocolsManager;

        private bool m_bResult;

        /// <summary>
        /// The owner must be a SystemDeviceBrick, or the cast throws InvalidCastException while the
        /// service is being built.
        /// </summary>
        public ShuntTest(IArchitectureElement serviceOwner) : base(_ServiceId, _functionalModelId, serviceOwner)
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
                                              Resources.MENUID_TESTSHUNT);
                List<string> details = new List<string>();
                details.Add(Resources.ASK_TESTSHUNT);
                // Only a Cancel answer stops the function with false; any other button lets the
                // command go ahead.
                MsgBt response = systemDevice.FunctionManager.DisplayMessageDialogBox(message, details);
                if (response == MsgBt.Cancel)
                    return false;

                // A null instance means no register access object was made for this device, so the
                // function returns false before any connection is opened.
                IReadWriteUtils utils = ReadWriteUtilsInstantiator.CreateRelInstance(systemDevice);
                if (utils == null) return false;
                utils.ConnectToDevice();
                // The write's boolean only chooses which dialog is shown: success adds a
                // status-dependent note, failure shows a warning. Both branches disconnect and
                // return true.
                if (utils.WriteCommandRegister1(shuntTestCommand))
                {
                    message = new MsgConf(MsgIco.Information, MsgStyle.Ok, MsgBt.Ok, Resources.MENUID_TESTSHUNT);
                    details = new List<string>();
                    details.Add(Resources.REPORT_COMMANDOK);
                    details.Add(Resources.REPORT_STATUSDEPENDENT);
                    systemDevice.FunctionManager.DisplayMessageDialogBox(message, details);
                }
                else
                {
                    message = new MsgConf(MsgIco.Warning, MsgStyle.Ok, MsgBt.Ok, Resources.MENUID_TESTSHUNT);
                    details = new List<string>();
                    details.Add(Resources.REPORT_COMMANDNOK);
                    systemDevice.FunctionManager.DisplayMessageDialogBox(message, details);
                }
                utils.DisconnectFromDevice();

                return true;
            }
            catch (Exception)
            {
                // Any exception from a dialog, the connection or the write lands here, and the
                // function then returns false.
                m_bResult = false;
            }
            return m_bResult;
        }
    }
    #endregion
}
