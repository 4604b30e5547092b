/*
 * Runs the create-password step for a device. ExecuteFunction checks that a read/write helper can
 * be made, that the password manager reports a connection and that the device has no password yet.
 * It then opens the device connection and shows the creation dialog. The dialog must return the
 * status "OK" and two equal entries that are neither "0000" nor "0" before
 * TesysTPasswordManager.WritePassword stores the first entry. On success Modify and Delete are
 * enabled and Create is disabled; a failure after an "OK" dialog shows a failure report instead.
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
    public class CreatePassword : FunctionService
    {
        #region private fields
        /// <summary>
        /// Both ids are handed to the FunctionService base constructor, and the model id is
        /// assigned again to functionModelId in the constructor.
        /// </summary>
        private const String _ServiceId = "CreatePassword";
        private const String _functionalModelId = "CreatePassword";

        // System device
        private readonly SystemDeviceBrick systemDevice;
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
        private const String CREATE_PROTECTION_SERVICEID = "CreateProtectionServiceId";

        /// <summary>
        /// The dialog puts this status in its first slot when the user confirms. Any other value,
        /// including the empty string the status starts as, makes the run fail without showing the
        /// failure report.
        /// </summary>
        private const String STATUS_OK = "OK";
        // Variables
        private const String VAR_DEVICEPARAMETERS = "DeviceParameters";

        /// <summary>
        /// Holds the outcome of the current run. ExecuteFunction resets it to true at the start and
        /// any failed check clears it, so it reflects only the latest run.
        /// </summary>
        private bool m_bResult;

        #endregion

        #region constructors

        /// <summary>
        /// The owner must be a SystemDeviceBrick, otherwise the cast throws. The same brick backs
        /// the password manager, the read/write helper and the enable/disable calls.
        /// </summary>
        public CreatePassword(IArchitectureElement serviceOwner)
            : base(_ServiceId, _functionalModelId, serviceOwner)
        {
            // Initialize the system device brick
            systemDevice = (SystemDeviceBrick)serviceOwner;
            // Set the functional model id
            this.functionModelId = _functionalModelId;
            // Create the password manager
            objProtectionManager = new TesysTPasswordManager(systemDevice);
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
            String p_strStatus = String.Empty;
            // IsDevicePasswordProtected fills this by reference, but its value is not used further
            // here.
            String strPasswordCRC = String.Empty;

            // Looked up on every run; this brick shows the creation dialog below.
            functionManager = systemDevice.Kernel.ElementsProvider.GetElement<FunctionsManagerBrick>(TESYST_FM_USRFUNCTIONS_PATH);

            IReadWriteUtils objReadWriteUtils = ReadWriteUtilsInstantiator.CreateRelInstance(systemDevice);
            // Without a read/write helper no dialog appears and no report is shown, because
            // p_strStatus keeps its empty start value.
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
                        // Verify if the device is protect
                        if (objProtectionManager.IsDevicePasswordProtected(ref strPasswordCRC) == false)
                        {
                            // The device is connected only once it is known to have no password.
                            // The finally block below pairs this with DisconnectFromDevice even
                            // when the dialog or the write throws.
                            objReadWriteUtils.ConnectToDevice();
                            try
                            {
                                // The dialog result is an object array whose first element is
                                // itself an array holding the status, the first entry and the
                                // second entry. A result of another shape throws, and the catch
                                // turns that into failure.
                                object[] arrRetValues = (object[])((object[])functionManager.DisplayComplexDialogBox(CREATE_PROTECTION_SERVICEID))[0];

                                // If the inner array is null, the status stays empty and the run
                                // fails without a report.
                                if (arrRetValues != null)
                                {
                                    p_strStatus = (String)arrRetValues[0];
                                    p_strFirstPasswordTyped = (String)arrRetValues[1];
                                    p_strSecondPasswordTyped = (String)arrRetValues[2];
                                }

                                if (p_strStatus == STATUS_OK)
                                {
                                    // check if the data is ok
                                    if (p_strFirstPasswordTyped == p_strSecondPasswordTyped)
                                    {
                                        // The entries are compared as text, not numbers, against
                                        // the exact strings "0000" and "0". "0000" is the value
                                        // DeletePassword writes over a password.
                                        if ((p_strFirstPasswordTyped != "0000") && (p_strFirstPasswordTyped != "0"))
                                        {
                                            // The first entry is written exactly as typed. A false
                                            // return marks failure and leaves the enabled
                                            // functions unchanged.
                                            if (objProtectionManager.WritePassword(objReadWriteUtils, p_strFirstPasswordTyped))
                                            {
                                                String[] arrDisableFunctions = { "CreatePassword" };
                                                // With a password now stored, this enables Modify
                                                // and Delete and disables Create.
                                                systemDevice.FunctionManager.EnableFunctions(new[] {
                                                                                        "ModifyPassword",
                                                                                        "DeletePassword",
                                                                                        });
                                                systemDevice.functionManager.DisableFunctions(arrDisableFunctions);

                                                MsgConf objMsgConf = new MsgConf(MsgIco.Information, MsgStyle.Ok, MsgBt.Ok, TeSysTResources.Properties.Resources.ResourceManager.GetString("F2_PASSNEW", Thread.CurrentThread.CurrentUICulture));
                                                List<String> lstMessages = new List<String>();
                                                lstMessages.Add(TeSysTResources.Properties.Resources.ResourceManager.GetString("REPORT_PASSNEWOK", Thread.CurrentThread.CurrentUICulture));
                                                systemDevice.FunctionManager.DisplayMessageDialogBox(objMsgConf, lstMessages);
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
                            catch (Exception)
                            {
                                // Any exception from the dialog, the casts or the write ends the
                                // run as a failure, and the exception itself is discarded.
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
                else
                    m_bResult = false;
            }
            // The failure report appears only when the dialog returned "OK". For example, entries
            // "1234" and "1243" with status "OK" fail the equality check and show
            // REPORT_PASSNEWNOK.
            if ((m_bResult == false) && (p_strStatus == STATUS_OK))
            {
                MsgConf objMsgConf = new MsgConf(MsgIco.Information, MsgStyle.Ok, MsgBt.Ok, TeSysTResources.Properties.Resources.ResourceManager.GetString("F2_PASSNEW", Thread.CurrentThread.CurrentUICulture));
                List<String> lstMessages = new List<String>();
                lstMessages.Add(TeSysTResources.Properties.Resources.ResourceManager.GetString("REPORT_PASSNEWNOK", Thread.CurrentThread.CurrentUICulture));
                systemDevice.FunctionManager.DisplayMessageDialogBox(objMsgConf, lstMessages);
            }
            return m_bResult;
        }
        #endregion
    }
}
