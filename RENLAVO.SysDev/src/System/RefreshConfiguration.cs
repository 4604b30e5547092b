namespace RENLAVO.SysDev.System
{
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Text;
    using ArchitectureLayer.Architecture;
    using ArchitectureLayer.Services;
    using CommonTools;
    using RENLAVO.SysDev.Architecture;
    using RENLAVO.SysDev.Device;
    using RENLAVO.SysDev.Properties;

    /// <summary>
    /// <para>Category:		Service</para>
    /// <para>Description:	Function to refresh the configuration from the device.</para>
    /// </summary>
    internal class RefreshConfiguration : FunctionService, IAsynchronousServiceLauncher
    {
        public const string SERVICE_ID = "RefreshConfiguration";
        private readonly SystemDeviceBrick systemDevice;
        ParametersManager.Valorizations.Attributes.IAttribute editingMode;

        /// <summary>
        /// <para>Initializes a new instance of the class.</para>
        /// </summary>
        /// <param name="serviceOwner">
        /// <para>The owner of the service.</para>
        /// </param>
        public RefreshConfiguration(SystemDeviceBrick serviceOwner)
            : base("SystemFunctions", "RefreshConfiguration", serviceOwner)
        {
            this.systemDevice = serviceOwner;
        }

        /// <summary>
        /// Calls the BeforeRun method of the base class and setups the interface for the function.
        /// </summary>
        /// <param name="arguments">The arguments.</param>
        /// <returns>true if the execution of the service is to be continued.</returns>
        public override bool BeforeRun(params object[] arguments)
        {
            return base.BeforeRun(arguments);

        }

        /// <summary>
        /// Callback method for the function.
        /// Enables entire function tree after executing the function.
        /// Called by the service engine when the async services ends.
        /// </summary>
        /// <param name="serviceId">Id of the finished service.</param>
        /// <param name="owner">Owner of the finished service.</param>
        /// <param name="result">Result of the finished service.</param>
        public void NotifyAsynchronousServiceExecutionFinished(string serviceId, ArchitectureLayer.Services.IServiceOwner owner, object[] result)
        {
            this.systemDevice.functionManager.EnableFunctions(new string[] { SERVICE_ID });
        }

        /// <summary>
        /// Updates the configuration data in the device dtm tool by triggering the system process call with its relevant parameter
        /// </summary>
        protected override bool ExecuteFunction()
        {
            bool executeAsyckronousRet = false;
            string activeprotocol = this.systemDevice.ProtocolManager.GetActiveProtocol();
            if (activeprotocol != null)
            {
                // The refresh is allowed only when the Synchronized applicative state reads
                // exactly "YES".
                ParametersManager.Valorizations.Attributes.IAttribute editingMode = this.systemDevice.extraDataParametersManager.GetAttribute("MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#Synchronized|ATB#value");
                global::System.Diagnostics.Debug.Assert(editingMode != null);

                if (editingMode.AsString() == "YES")
                {
                    global::System.Diagnostics.Debug.Assert(systemDevice.AsynchronousServiceExists("RefreshConfigurationSystem"));
                    // Disabled before launching and re-enabled by
                    // NotifyAsynchronousServiceExecutionFinished when RefreshConfigurationSystem
                    // ends.
                    systemDevice.functionManager.DisableFunctions(new string[] { SERVICE_ID });
                    executeAsyckronousRet = systemDevice.ExecuteAsynchronousDeviceService("RefreshConfigurationSystem", this, new object[] { });
                    
                }
                else
                {
                    kernel.ServicesManager.NotifyError(ErrorLevel.Error, Resources.SUPPORTED_ONLY_IN_SYNCHRONIZED);
                }
            }
            else
            {
                kernel.ServicesManager.NotifyError(ErrorLevel.Error, Resources.DTM_IS_OFFLINE);
            }
            // False when offline or not synchronised, and also when the asynchronous launch itself
            // fails.
            return executeAsyckronousRet;
        }
    }
}
