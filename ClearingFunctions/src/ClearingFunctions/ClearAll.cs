/*
 * Implements the clear-all device service. ExecuteFunction refuses to act while the motor runs,
 * asks for the device password when the first-time flag and a stored password require it, and
 * sends the ClearAll command only once the synchronized state reads YES. All device access and
 * dialogs go through one CommandSender, built in the constructor over the owning device brick.
 * When SendCommand reports success, ResetDummyParam writes fixed values into eleven dummy
 * parameters of the controller's conf1 configuration. It also copies the factory value of
 * parameter 00681 into its dummy. BeforeRun does no checking and returns true.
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
    /// <summary>
    /// Function service whose base constructor receives the string ClearAll as both service id and
    /// functional model id.
    /// </summary>
    internal class ClearAll : FunctionService
    {
        #region Constants

        private const string _ServiceId = @"ClearAll";

        private const string _functionalModelId = @"ClearAll";

        /// <summary>
        /// Key of the controller sub-device whose parameter model holds the first-time password
        /// flag and the dummy parameters. Every parameter lookup in this class goes through
        /// DeviceParameters, conf1 and the Value attribute of that sub-device.
        /// </summary>
        private const string CONTROLLER_SUBDEVICEKEY = "CONTROLUNIT";
        private const string VAR_DEVICEPARAMETERS = "DeviceParameters";
        private const string CONFIGURATION1 = "conf1";

        private const string VAR_VALUE = "Value";

        private const string ISFIRSTTIMEPASSWORD = "IsFirstTimePassword";




        /// <summary>
        /// Ids of the dummy parameters that are rewritten after a successful ClearAll.
        /// ResetDummyParam reads each one through its Value attribute.
        /// </summary>
        private const string PARAMID_00609_DUMMY = "00609_Dummy";

        private const string PARAMID_00611_DUMMY = "00611_Dummy";

        private const string PARAMID_00612_DUMMY = "00612_Dummy";
        private const string PARAMID_00615_DUMMY = "00615_Dummy";
        private const string PARAMID_00616_DUMMY = "00616_Dummy";
        private const string PARAMID_00618_DUMMY = "00618_Dummy";
        private const string PARAMID_00619_DUMMY = "00619_Dummy";
        private const string PARAMID_00621_DUMMY = "00621_Dummy";
        private const string PARAMID_00622_DUMMY = "00622_Dummy";
        private const string PARAMID_00624_DUMMY = "00624_Dummy";
        private const string PARAMID_00625_DUMMY = "00625_Dummy";
        private const string PARAMID_00681_DUMMY = "00681_Dummy";
        /// <summary>
        /// IsSynchronized attribute path
        /// </summary>
        protected const string _SynchronizedAttributeParametersManagerPath = @"MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#Synchronized|ATB#value";

        /// <summary>
        /// SYNCHRONIZED value
        /// </summary>
        private const string SYNCHRONIZED_VALUE = "YES";

        private const string FACTORYSETTINGS_GROUP = "ModbusSL_DownloadDevice";

        /// <summary>
        /// Element path used to fetch the SystemDeviceBrick whose FunctionManager shows the
        /// motor-running warning.
        /// </summary>
        private const string SYSTEMDEVICE_PATH = "TeSysU#SystemDeviceModule#SystemDeviceModule.DD.SystemDevice";

        #endregion

        /// <summary>
        /// CommandSender
        /// </summary>
        private CommandSender commandSender;

        /// <summary>
        /// ISystemDevice
        /// </summary>
        private readonly IDeviceBrick systemDevice;

        /// <summary>
        /// Result returned by ExecuteFunction. BeforeRun sets it to true, and ExecuteFunction sets
        /// it to true again at the start of each run.
        /// </summary>
        private bool m_bResult = false;


        /// <description>This is the constructor to initialize the function attributes and 
        /// set the service owner.</description>
        public ClearAll(IArchitectureElement serviceOwner)
            : base(_ServiceId, _functionalModelId, serviceOwner)
        {
            // The owner must implement IDeviceBrick; any other owner makes this cast throw
            // InvalidCastException during construction.
            this.systemDevice = (IDeviceBrick)serviceOwner;
            this.functionModelId = _functionalModelId;
            // CommandSender casts the same owner further to SystemDeviceBrick, so the owner must
            // also be of that type.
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
            // Early exits return false directly and leave the field set to true. Only an exception
            // or a missing synchronization sets it to false.
            m_bResult = true;

            // Any exception thrown by the checks, the command or the dummy reset is caught below
            // and turns the result to false.
            try
            {
                // Check if the motor is running
                if (this.commandSender.IsMotorRunning())
                {
                    // Load the system device
                    SystemDeviceBrick systemDevice = this.systemDevice.Kernel.ElementsProvider.GetElement<SystemDeviceBrick>(SYSTEMDEVICE_PATH);
                    // Warning dialog with a single OK button. The method returns false after
                    // showing it, so neither the password prompt nor the command follows.
                    MsgConf msgConf = new MsgConf(MsgIco.Warning, MsgStyle.Ok, MsgBt.Ok, Resources.ResourceManager.GetString(@"MENUID_COMMANDSEND", Thread.CurrentThread.CurrentUICulture));
                    List<string> messageList = new List<string>();
                    messageList.Add(Resources.ResourceManager.GetString(@"REPORT_WRITERUNNOK", Thread.CurrentThread.CurrentUICulture));
                    systemDevice.FunctionManager.DisplayMessageDialogBox(msgConf, messageList);
                    return false;
                }
                // Check if Password Request is required
                IExtendedAttribute attribute = this.systemDevice.SubDevices[CONTROLLER_SUBDEVICEKEY].ParametersManager.GetModel(VAR_DEVICEPARAMETERS).GetConfiguration(CONFIGURATION1).GetParameter(ISFIRSTTIMEPASSWORD).GetAttribute(VAR_VALUE);
                // When this flag reads false, the password step is skipped entirely.
                bool isFirstTimePasswordRequest = attribute.AsBoolean();

                string password = string.Empty;

                // Short-circuit evaluation means IsDevicePasswordProtected runs only when the flag
                // is set. It fills password with parameter 00600's value and reports protection
                // when that value is neither empty nor "0". IsPasswordOk then prompts the user
                // and, on a match, clears the first-time flag so later runs skip the prompt.
                if (isFirstTimePasswordRequest && this.commandSender.IsDevicePasswordProtected(ref password))
                {
                    if (!this.commandSender.IsPasswordOk(password))
                        return false;
                }


                // This cast throws if the attribute at the path has another type, which lands in
                // the catch and yields false.
                EnumAttribute<uint> synchroAttribute = (EnumAttribute<uint>)this.systemDevice.ExtraDataParametersManager.GetAttribute(_SynchronizedAttributeParametersManagerPath);


                bool IsDTMSynchronized = false;
                // The command is sent only when the Synchronized state reads "YES". Otherwise the
                // method ends without any message and returns false.
                if (((global::ParametersManager.Valorizations.Attributes.Attribute)synchroAttribute).AsString() == SYNCHRONIZED_VALUE)
                {
                    IsDTMSynchronized = true;
                }


                // Send the ClearAll 
                if (IsDTMSynchronized && this.commandSender != null)
                {
                    // ResetDummyParam runs only when SendCommand reports success.
                    if (this.commandSender.SendCommand(ServiceCommand.ClearAll, Resources.ResourceManager.GetString(@"ASK_CLEARALL", Thread.CurrentThread.CurrentUICulture)))
                        ResetDummyParam();
                }
                else
                {
                    this.m_bResult = false;
                }
            }
            catch (Exception)
            {
                this.m_bResult = false;
            }
            // The result stays true when the user answers No to the confirmation or the command
            // register write fails. SendCommand returns false only on No or when no read/write
            // utilities can be created, and that return value changes nothing here except whether
            // ResetDummyParam runs.
            return this.m_bResult;
        }

        /// <summary>
        /// Each write goes through ChangeFrom with this instance as the source. An exception from
        /// any lookup stops the remaining writes, and ExecuteFunction catches it.
        /// </summary>
        private void ResetDummyParam()
        {
            // The configuration is resolved once and reused for all twelve parameter writes.
            IConfiguration currentConfiguration = this.systemDevice.SubDevices[CONTROLLER_SUBDEVICEKEY].ParametersManager.GetModel(VAR_DEVICEPARAMETERS).GetConfiguration(CONFIGURATION1);
            IExtendedAttribute attribute = currentConfiguration.GetParameter(PARAMID_00609_DUMMY).GetAttribute(VAR_VALUE);
            attribute.ChangeFrom(this, 85);

            attribute = currentConfiguration.GetParameter(PARAMID_00611_DUMMY).GetAttribute(VAR_VALUE);
            attribute.ChangeFrom(this, 30);

            attribute = currentConfiguration.GetParameter(PARAMID_00612_DUMMY).GetAttribute(VAR_VALUE);
            attribute.ChangeFrom(this, 30);

            attribute = currentConfiguration.GetParameter(PARAMID_00615_DUMMY).GetAttribute(VAR_VALUE);
            attribute.ChangeFrom(this, 10);

            attribute = currentConfiguration.GetParameter(PARAMID_00616_DUMMY).GetAttribute(VAR_VALUE);
            attribute.ChangeFrom(this, 10);

            attribute = currentConfiguration.GetParameter(PARAMID_00618_DUMMY).GetAttribute(VAR_VALUE);
            attribute.ChangeFrom(this, 100);

            attribute = currentConfiguration.GetParameter(PARAMID_00619_DUMMY).GetAttribute(VAR_VALUE);
            attribute.ChangeFrom(this, 100);

            attribute = currentConfiguration.GetParameter(PARAMID_00621_DUMMY).GetAttribute(VAR_VALUE);
            attribute.ChangeFrom(this, 30);

            attribute = currentConfiguration.GetParameter(PARAMID_00622_DUMMY).GetAttribute(VAR_VALUE);
            attribute.ChangeFrom(this, 30);

            attribute = currentConfiguration.GetParameter(PARAMID_00624_DUMMY).GetAttribute(VAR_VALUE);
            attribute.ChangeFrom(this, 100);

            attribute = currentConfiguration.GetParameter(PARAMID_00625_DUMMY).GetAttribute(VAR_VALUE);
            attribute.ChangeFrom(this, 100);

            attribute = currentConfiguration.GetParameter(PARAMID_00681_DUMMY).GetAttribute(VAR_VALUE);
            // The 00681 dummy receives the current FactoryValue attribute of parameter 00681 as a
            // string, not a fixed number.
            string factoryValue = currentConfiguration.GetParameter("00681").GetAttribute("FactoryValue").AsString();
            attribute.ChangeFrom(this, factoryValue);
        }
    }
}
