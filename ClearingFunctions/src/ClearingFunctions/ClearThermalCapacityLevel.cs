/*
 * Implements the clear-thermal-capacity service, which sends ServiceCommand.ClearThermalMemory.
 * Unlike the other two clearing services it has no motor-running check: it only runs the
 * first-time password check. It then lets CommandSender confirm with the user and send the
 * command, with bit 0 of the configuration register set before the write and cleared after it.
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
    /// Service id and functional model id are both ClearThermalCapacityLevel, while the command it
    /// sends is named ClearThermalMemory.
    /// </summary>
    internal class ClearThermalCapacityLevel : FunctionService
    {
        #region Constants

        private const string _ServiceId = @"ClearThermalCapacityLevel";

        private const string _functionalModelId = @"ClearThermalCapacityLevel";
        private const string CONTROLLER_SUBDEVICEKEY = "CONTROLUNIT";
        private const string VAR_DEVICEPARAMETERS = "DeviceParameters";
        private const string CONFIGURATION1 = "conf1";

        private const string VAR_VALUE = "Value";

        private const string ISFIRSTTIMEPASSWORD = "IsFirstTimePassword";
        #endregion

        readonly IDeviceBrick systemDevice;
        private CommandSender commandSender;
        private bool m_bResult = false;


        /// <description>This is the constructor to initialize the function attributes and 
        /// set the service owner.</description>
        public ClearThermalCapacityLevel(IArchitectureElement serviceOwner)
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
            // Only an exception makes the result false; SendCommand's return value is not used.
            m_bResult = true;

            try
            {
                // Check if Password Request is required
                IExtendedAttribute attribute = this.systemDevice.SubDevices[CONTROLLER_SUBDEVICEKEY].ParametersManager.GetModel(VAR_DEVICEPARAMETERS).GetConfiguration(CONFIGURATION1).GetParameter(ISFIRSTTIMEPASSWORD).GetAttribute(VAR_VALUE);
                bool isFirstTimePasswordRequest = attribute.AsBoolean();

                string password = string.Empty;

                // Same two-step check as the other services: the prompt appears only when the
                // first-time flag is set and parameter 00600 holds something other than empty or
                // "0".
                if (isFirstTimePasswordRequest && this.commandSender.IsDevicePasswordProtected(ref password))
                {
                    if (!this.commandSender.IsPasswordOk(password))
                        return false;
                }

                // Send the ClearThermalMemory 
                if (this.commandSender != null)
                {
                    // ASK_CLEARTHO is shown as the first line of the confirmation dialog.
                    this.commandSender.SendCommand(ServiceCommand.ClearThermalMemory, Resources.ResourceManager.GetString(@"ASK_CLEARTHO", Thread.CurrentThread.CurrentUICulture));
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
