/*
 * Removes a device password. ExecuteFunction obtains a read/write helper, checks the password
 * manager's connection, connects to the device and reads the stored password before showing the
 * deletion dialog. The typed entry and the stored value are both converted to numbers before they
 * are compared, so leading zeros do not matter. On a match, "0000" is written over the password.
 * Success enables CreatePassword and disables Modify and Delete, the reverse of what
 * CreatePassword does. A failure after the dialog returned "OK" shows a failure report, and the
 * connection is closed in a finally block.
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
    public class DeletePassword : FunctionService
    {
        #region private fields
        private const String _ServiceId = "DeletePassword";
        private const String _functionalModelId = "DeletePassword";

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
        private const String DELETE_PROTECTION_SERVICEID = "DeleteProtectionServiceId";

        private const String STATUS_OK = "OK";
        // Variables
        private const String VAR_DEVICEPARAMETERS = "DeviceParameters";

        /// <summary>
        /// Holds the outcome of the current run. ExecuteFunction sets it to true at the start and
        /// any failed check clears it.
        /// </summary>
        private bool m_bResult;

        #endregion

        #region constructors

        /// <summary>
        /// The owner must be a SystemDeviceBrick, otherwise the cast throws. That brick feeds the
        /// password manager, the read/write helper and the enable/disable calls.
        /// </summary>
        public DeletePassword(IArchitectureElement serviceOwner)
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
            m_bResult = true;
            String p_strFirstPasswordTyped = String.Empty;
            String p_strSecondPasswordTyped = String.Empty;
            String p_strStatus = String.Empty;
            String strPasswordCRC = String.Empty;

            // Looked up on every run; this brick shows the deletion dialog.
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
                        // The connection is opened before ReadPassword because the stored password
                        // is read through this helper. The finally block disconnects even when the
                        // read, the dialog or the write throws.
                        objReadWriteUtils.ConnectToDevice();
                        try
                        {
                            // Fills strPasswordCRC by reference with the stored password text that
                            // the typed entry is checked against.
                            objProtectionManager.ReadPassword(objReadWriteUtils, ref strPasswordCRC);
                            // The dialog and every check below run only when the read produced a
                            // non-null value.
                            if (strPasswordCRC != null)
                            {
                                // The first element of the dialog result is an array holding the
                                // status and the typed password. A result of another shape throws,
                                // and the catch marks the run as failed.
                                object[] arrRetValues = (object[])((object[])functionManager.DisplayComplexDialogBox(DELETE_PROTECTION_SERVICEID))[0];

                                if (arrRetValues != null)
                                {
                                    p_strStatus = (String)arrRetValues[0];
                                    p_strFirstPasswordTyped = (String)arrRetValues[1];
                                }

                                // These are declared UInt32 but filled through Convert.ToUInt16,
                                // so each string must parse to a value from 0 to 65535.
                                // Non-numeric or larger text throws FormatException or
                                // OverflowException, which the catch turns into failure. Null or
                                // empty text leaves the value at 0.
                                UInt32 uiFirstPasswordTyped = 0;
                                UInt32 uiCRCPassword = 0;

                                if ((p_strFirstPasswordTyped != null) && (p_strFirstPasswordTyped != "")) 
                                    uiFirstPasswordTyped = Convert.ToUInt16(p_strFirstPasswordTyped);

                                // Example: a stored "0123" and a typed "123" both become 123, so
                                // they match.
                                if ((strPasswordCRC != null) && (strPasswordCRC != "")) 
                                    uiCRCPassword = Convert.ToUInt16(strPasswordCRC);

                                // Unless the dialog returned "OK", the run fails without the
                                // report below.
                                if (p_strStatus == STATUS_OK)
                                {
                                    // check if the data is ok
                                    if (uiFirstPasswordTyped == uiCRCPassword)
                                    {
                                        // Writes the same "0000" string that CreatePassword
                                        // refuses as a new password. A false return marks failure
                                        // and leaves the function states as they were.
                                        if (objProtectionManager.WritePassword(objReadWriteUtils, "0000"))
                                        {
                                            // With the password gone, Create is enabled again and
                                            // Modify and Delete are disabled.
                                            deviceBrick.FunctionManager.EnableFunctions(new[] {
                                                                                    "CreatePassword",
                                                                                    });
                                            deviceBrick.functionManager.DisableFunctions(new[] {
                                                                                        "ModifyPassword",
                                                                                        "DeletePassword",
                                                                                        });

                                            MsgConf objMsgConf = new MsgConf(MsgIco.Information, MsgStyle.Ok, MsgBt.Ok, TeSysTResources.Properties.Resources.ResourceManager.GetString("F2_PASSDEL", Thread.CurrentThread.CurrentUICulture));
                                            List<String> lstMessages = new List<String>();
                                            lstMessages.Add(TeSysTResources.Properties.Resources.ResourceManager.GetString("REPORT_PASSDELOK", Thread.CurrentThread.CurrentUICulture));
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
                        }
                        catch (Exception)
                        {
                            // Any exception, including a parse failure, ends the run as a failure
                            // and is discarded.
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
            // The report is shown only when the dialog returned "OK". For example, typing "4321"
            // against a stored "1234" shows REPORT_PASSDELNOK.
            if ((m_bResult == false)&&(p_strStatus == STATUS_OK))
            {
                MsgConf objMsgConf = new MsgConf(MsgIco.Information, MsgStyle.Ok, MsgBt.Ok, TeSysTResources.Properties.Resources.ResourceManager.GetString("F2_PASSDEL", Thread.CurrentThread.CurrentUICulture));
                List<String> lstMessages = new List<String>();
                lstMessages.Add(TeSysTResources.Properties.Resources.ResourceManager.GetString("REPORT_PASSDELNOK", Thread.CurrentThread.CurrentUICulture));
                deviceBrick.FunctionManager.DisplayMessageDialogBox(objMsgConf, lstMessages);
            }
            return m_bResult;
        }
        #endregion
    }
}
