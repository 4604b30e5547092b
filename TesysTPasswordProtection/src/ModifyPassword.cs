/*
 * Changes a device password. ExecuteFunction connects to the device, reads the stored password and
 * shows the modification dialog, which returns a status, the old password and two entries of the
 * new one. All four values are turned into numbers before they are checked. The old entry must
 * equal the stored value, the two new entries must match, and the new value must not be zero. Only
 * then does WritePassword store the new value in its numeric text form. Success leaves Modify and
 * Delete enabled and Create disabled, the same state CreatePassword sets, and a failure after an
 * "OK" dialog shows a failure report.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using ArchitectureLayer.Architecture;
using RENLAVO.FM;
using RENLAVO.FM.Architecture;
using RENLAVO.ProtMgr.Architecture;
using RENLAVO.SysDev.Architecture;
using RENLAVO.SysDev.Device;
using TeSysTResources;
using TeSysTUtilities;
using TesysTPassword;

namespace TesysTPasswordProtection
{
    class ModifyPassword : FunctionService
    {
        #region private fields
        private const String _ServiceId = "ModifyPassword";
        private const String _functionalModelId = "ModifyPassword";

        // System device
        private readonly SystemDeviceBrick deviceBrick;
        private const String SYSTEMDEVICE_PATH = @"TeSysT#SystemDeviceModule#SystemDeviceModule.DD.SystemDevice";
        // Protocol manager
        private IProtocolsManagerPort protocolsManager;
        // Function Manager
        private FunctionsManagerBrick functionManager;

        // Protection manager object
        private TesysTPasswordManager objProtectionManager;

        // Functions manager
        private const String TESYST_FM_USRFUNCTIONS_PATH = @"TeSysT#FunctionModule#FunctionModule.DD.UserFunctions";

        // Resources
        private const String MODIFY_PROTECTION_SERVICEID = "ModifyProtectionServiceId";

        private const String STATUS_OK = "OK";
        // Variables
        private const String VAR_DEVICEPARAMETERS = "DeviceParameters";

        /// <summary>
        /// Holds the outcome of the current run. ExecuteFunction resets it to true at the start and
        /// any failed check or exception clears it.
        /// </summary>
        private bool m_bResult;

        #endregion

        #region constructors

        /// <summary>
        /// The owner must be a SystemDeviceBrick, otherwise the cast throws. That brick backs the
        /// password manager and the function state calls.
        /// </summary>
        public ModifyPassword(IArchitectureElement serviceOwner)
            : base(_ServiceId, _functionalModelId, serviceOwner)
        {
            // Initialize the system device brick
            this.deviceBrick = (SystemDeviceBrick)serviceOwner;
            // Set the functional model id
            this.functionModelId = _functionalModelId;
            // Create the password manager
            objProtectionManager = new TesysTPasswordManager(deviceBrick);
        }
        #endregion

        #region methods

        /// <summary>
        /// Accepts any arguments without inspecting them and returns true.
        /// </summary>
        public override bool BeforeRun(params object[] arguments)
        {
            return (true);
        }
        // execute the function's algorithm
        protected override Boolean ExecuteFunction()
        {

            m_bResult = true;
            String p_strFirstPasswordTyped = String.Empty;
            String p_strSecondPasswordTyped = String.Empty;
            String p_strOldPasswordTyped = String.Empty;
            String p_strStatus = String.Empty;
            String strPasswordCRC = String.Empty;

            // Looked up on every run; this brick shows the modification dialog.
            functionManager = deviceBrick.Kernel.ElementsProvider.GetElement<FunctionsManagerBrick>(TESYST_FM_USRFUNCTIONS_PATH);

            IReadWriteUtils objReadWriteUtils = ReadWriteUtilsInstantiator.CreateRelInstance(deviceBrick);
            if (objReadWriteUtils == null)
            {
                m_bResult = false;
            }
            else
            {
                if (objProtectionManager != null)
                {
                    if (objProtectionManager.IsConnected())
                    {
                        // The connection must be open before ReadPassword uses the helper. The
                        // finally block below closes it on every path through the try.
                        objReadWriteUtils.ConnectToDevice();
                        try
                        {
                            // Fills strPasswordCRC by reference with the stored password that the
                            // old entry must match.
                            objProtectionManager.ReadPassword(objReadWriteUtils, ref strPasswordCRC);
                            if (strPasswordCRC != null)
                            {
                                // The first element of the dialog result is an array of four
                                // strings: status, old password, new password and its repetition.
                                // A result of another shape throws, and the catch turns that into
                                // failure.
                                object[] arrRetValues = (object[])((object[])functionManager.DisplayComplexDialogBox(MODIFY_PROTECTION_SERVICEID))[0];

                                if (arrRetValues != null)
                                {
                                    p_strStatus = (String)arrRetValues[0];
                                    p_strOldPasswordTyped = (String)arrRetValues[1];
                                    p_strFirstPasswordTyped = (String)arrRetValues[2];
                                    p_strSecondPasswordTyped = (String)arrRetValues[3];
                                }

                                // These are declared UInt32 but filled through Convert.ToUInt16,
                                // so every entry must parse to a value from 0 to 65535.
                                // Non-numeric or larger text throws and ends as failure in the
                                // catch.
                                UInt32 uiFirstPasswordTyped  = 0;
                                UInt32 uiCRCPassword         = 0;
                                UInt32 uiOldPasswordTyped    = 0;
                                UInt32 uiSecondPasswordTyped = 0;


                                // A null or empty entry leaves its value at 0 instead of throwing.
                                if ( (p_strOldPasswordTyped != null) && (p_strOldPasswordTyped != "") )
                                    uiOldPasswordTyped = Convert.ToUInt16(p_strOldPasswordTyped);

                                if ( (p_strFirstPasswordTyped != null) && (p_strFirstPasswordTyped != "") )
                                    uiFirstPasswordTyped = Convert.ToUInt16(p_strFirstPasswordTyped);

                                if ( (p_strSecondPasswordTyped != null) && (p_strSecondPasswordTyped != "") )
                                    uiSecondPasswordTyped = Convert.ToUInt16(p_strSecondPasswordTyped);

                                if ( (strPasswordCRC != null) && (strPasswordCRC != "") )
                                    uiCRCPassword = Convert.ToUInt16(strPasswordCRC);

                                if (p_strStatus == STATUS_OK)
                                {
                                    // check if the data is ok
                                    if (uiOldPasswordTyped == uiCRCPassword)
                                    {
                                        // The new entries are compared as numbers, so "0042" and
                                        // "42" count as equal.
                                        if (uiFirstPasswordTyped == uiSecondPasswordTyped)
                                        {
                                            // Refuses zero, which covers "0", "0000" and an empty
                                            // new entry, because all three parse or default to 0.
                                            if (uiFirstPasswordTyped != 0)
                                            {
                                                // The parsed number is written back as text, so an
                                                // entry of "0042" is stored as "42".
                                                if (objProtectionManager.WritePassword(objReadWriteUtils, uiFirstPasswordTyped.ToString()))
                                                {
                                                    String[] arrDisableFunctions = { "CreatePassword" };
                                                    // Re-applies the protected state: Modify and Delete
                                                    // enabled, Create disabled.
                                                    deviceBrick.FunctionManager.EnableFunctions(new[] {
                                                                                        "ModifyPassword",
                                                                                        "DeletePassword",
                                                                                        });
                                                    deviceBrick.functionManager.DisableFunctions(arrDisableFunctions);

                                                    MsgConf objMsgConf = new MsgConf(MsgIco.Information, MsgStyle.Ok, MsgBt.Ok, TeSysTResources.Properties.Resources.ResourceManager.GetString("F2_PASSCHG_EDS", Thread.CurrentThread.CurrentUICulture));
                                                    List<String> lstMessages = new List<String>();
                                                    lstMessages.Add(TeSysTResources.Properties.Resources.ResourceManager.GetString("REPORT_PASSCHGOK", Thread.CurrentThread.CurrentUICulture));
                                                    deviceBrick.FunctionManager.DisplayMessageDialogBox(objMsgConf, lstMessages);
                                                }
                                                else
                                                    m_bResult = false;
                                            }
                                            else
                                                m_bResult = false;
                                        }
                                        else
                                            m_bResult = false;
                                    }
                                    else
                                        m_bResult = false;
                                }
                                else
                                    m_bResult = false;
                            }
                        }
                        catch (Exception)
                        {
                            // Any exception from the dialog, the casts, the parsing or the write
                            // ends the run as a failure and is discarded.
                            m_bResult = false;
                        }
                        finally
                        {
                            objReadWriteUtils.DisconnectFromDevice();
                        }
                    }
                    else
                        m_bResult = false;
                }
                else
                    m_bResult = false;
            }
            // The failure report is shown only when the dialog returned "OK". For example, an old
            // entry of "1111" against a stored "2222" shows REPORT_PASSCHGNOK.
            if ((m_bResult == false) && (p_strStatus == STATUS_OK))
            {
                MsgConf objMsgConf = new MsgConf(MsgIco.Information, MsgStyle.Ok, MsgBt.Ok, TeSysTResources.Properties.Resources.ResourceManager.GetString("F2_PASSCHG", Thread.CurrentThread.CurrentUICulture));
                List<String> lstMessages = new List<String>();
                lstMessages.Add(TeSysTResources.Properties.Resources.ResourceManager.GetString("REPORT_PASSCHGNOK", Thread.CurrentThread.CurrentUICulture));
                deviceBrick.FunctionManager.DisplayMessageDialogBox(objMsgConf, lstMessages);
            }
            return m_bResult;
        }
        #endregion
    }
}
