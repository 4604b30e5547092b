/*
 * Implements the clear-statistics service with the same motor and password guards as the clear-all
 * service, but with no synchronization check and no parameter reset afterwards. ExecuteFunction
 * shows a warning and returns false while the motor runs. It then runs the first-time password
 * check through CommandSender, and finally asks CommandSender to confirm with the user and send
 * ClearStatistics. For this command CommandSender leaves bit 0 of the configuration register
 * untouched.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using ArchitectureLayer.Architecture;
using RENLAVO.ProtMgr.Architecture;
using RENLAVO.SysDev.Architecture;
using RENLAVO.SysDev.Device;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Configurations;
using RENLAVO.FM.Architecture;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Parameters;
using ParametersManager.Valorizations.Attributes.Enum;
using RENLAVO.FM;
using System.Threading;
using TeSysUResources.Properties;
using System.Resources;
#endregion

namespace ClearingFunctions
{
    internal class ClearStatistics : FunctionService
    {
        #region Constants

        private const string _ServiceId = @"ClearStatistics";

        private const string _functionalModelId = @"ClearStatistics";

        private const string SYSTEMDEVICE_PATH = "TeSysU#SystemDeviceModule#SystemDeviceModule.DD.SystemDevice";

        private const string CONTROLLER_SUBDEVICEKEY = "CONTROLUNIT";
        private const string VAR_DEVICEPARAMETERS = "DeviceParameters";
        private const string CONFIGURATION1 = "conf1";

        private const string VAR_VALUE = "Value";

        private const string ISFIRSTTIMEPASSWORD = "IsFirstTimePassword";
        #endregion

        /// <summary>
        /// The owner is cast once in the constructor and then used to reach the controller
        /// sub-device's parameters and the element provider.
        /// </summary>
        readonly IDeviceBrick systemDevice;
        private CommandSender commandSender;
        private bool m_bResult = false;


        /// <description>This is the constructor to initialize the function attributes and 
        /// set the service owner.</description>
        public ClearStatistics(IArchitectureElement serviceOwner)
            : base(_ServiceId, _functionalModelId, serviceOwner)
        {
            this.systemDevice = (IDeviceBrick)serviceOwner;
            this.functionModelId = _functionalModelId;
            this.commandSender = new CommandSender(this.systemDevice);
        }

        /// <summary>
        /// Nothing to check before running.
        /// </summary>
        /// <param name="arguments">List of parameters</param>
        /// <returns>Always valid (true)</returns>
        public override bool BeforeRun(params object[] arguments)
        {
            m_bResult = true;
            return m_bResult;
        }


        /// <summary>
        /// Default Implementation for the function services. 
        /// Function services will update the function status based on return value from this method
        /// </summary>
        protected override bool ExecuteFunction()
        {
            // Reset on each run. Only an exception turns it to false, so a declined confirmation
            // or a failed send still returns true because SendCommand's result is not used.
            m_bResult = true;

            try
            {
                // Check if the motor is running
                if (this.commandSender.IsMotorRunning())
                {
                    // Load the system device
                    SystemDeviceBrick systemDevice = this.systemDevice.Kernel.ElementsProvider.GetElement<SystemDeviceBrick>(SYSTEMDEVICE_PATH);
                    MsgConf msgConf = new MsgConf(MsgIco.Warning, MsgStyle.Ok, MsgBt.Ok, Resources.ResourceManager.GetString(@"MENUID_COMMANDSEND", Thread.CurrentThread.CurrentUICulture));
                    List<string> messageList = new List<string>();
                    messageList.Add(Resources.ResourceManager.GetString(@"REPORT_WRITERUNNOK", Thread.CurrentThread.CurrentUICulture));
                    systemDevice.FunctionManager.DisplayMessageDialogBox(msgConf, messageList);
                    // Returns false without touching the device when the motor-running bit is set.
                    return false;
                }
                // Check if Password Request is required
                IExtendedAttribute attribute = this.systemDevice.SubDevices[CONTROLLER_SUBDEVICEKEY].ParametersManager.GetModel(VAR_DEVICEPARAMETERS).GetConfiguration(CONFIGURATION1).GetParameter(ISFIRSTTIMEPASSWORD).GetAttribute(VAR_VALUE);
                bool isFirstTimePasswordRequest = attribute.AsBoolean();

                string password = string.Empty;

                if (isFirstTimePasswordRequest && this.commandSender.IsDevicePasswordProtected(ref password))
                {
                    // A wrong or cancelled password ends the run with false. CommandSender has
                    // already shown the error box by then.
                    if (!this.commandSender.IsPasswordOk(password))
                        return false;
                }

                // Send the ClearStatistics 
                if (this.commandSender != null)
                {
                    // The ASK_CLEARSTAT text becomes the first line of the Yes/No confirmation
                    // dialog.
                    this.commandSender.SendCommand(ServiceCommand.ClearStatistics, Resources.ResourceManager.GetString(@"ASK_CLEARSTAT", Thread.CurrentThread.CurrentUICulture));
                }
            }
            catch (Exception)
            {
                this.m_bResult = false;
            }
            return this.m_bResult;
        }
    }
}
