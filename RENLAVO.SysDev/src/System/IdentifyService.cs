namespace RENLAVO.SysDev.System
{
    using global::System;

    /// <summary>
    /// Registered as a default service under the id "DeepIdentify"; the real topology rebuild is
    /// delegated to the "UpdateTopologyFromPhysical" internal service.
    /// </summary>
    [ArchitectureLayer.Architecture.Attributes.DefaultServiceAttribute(true)]
    internal class IdentifyService : ArchitectureLayer.Services.AsynchronousService
    {
        public const string _ServiceId = "DeepIdentify";

        /// <summary>
        ///  Service to use to update the topology.
        /// </summary>
        private const string UPDATE_TOPOLOGY_SERVICE_ID = "UpdateTopologyFromPhysical";

        private object[] result;

        private RENLAVO.SysDev.Architecture.SystemDeviceBrick systemDevice;

        /// <summary>
        /// Initializes a new instance of the <see cref="IdentifyService"/> class.
        /// </summary>
        /// <param name="myServiceOwner">The my service owner.</param>
        public IdentifyService(RENLAVO.SysDev.Architecture.SystemDeviceBrick myServiceOwner)
                    : base(_ServiceId, myServiceOwner)
        {
            this.systemDevice = myServiceOwner;
        }

        /// <summary>
        /// Calls the BeforeRun method of the base class and setups the interface for the service.
        /// </summary>
        /// <param name="arguments">The arguments.</param>
        /// <returns>true if the execution of the service is to be continued.</returns>
        public override bool BeforeRun(params object[] arguments)
        {
            // The flag passed to PrepareForEditTopology is simply the negation of TopologyCreated,
            // so a device with no topology yet is prepared with true.
            if (!this.systemDevice.TopologyCreated)
            {
                this.systemDevice.PrepareForEditTopology(true); 
            }
            else
            {
                this.systemDevice.PrepareForEditTopology(false);
            }

            // Always continues; the service never vetoes its own run here.
            return true;
        }

        /// <summary>
        /// Continues the execution of the service.
        /// </summary>
        /// <param name="interupted">Indicates the execution of the service has been interrupted, typically because another service was launched and ordered ot to stop the services that were running.</param>
        /// <param name="arguments">Null (no arguments used).</param>
        /// <returns>The result of the service.</returns>
        public override object[] AfterRun(bool interupted, params object[] arguments)
        {
            // On a PS3 FDT host every function stays disabled after identification; otherwise only
            // the identify related function groups come back and notifications are switched on
            // again, undoing the call made in OnRun.
            if (this.systemDevice.IsPS3FDT())
            {
                this.systemDevice.functionManager.DisableAllFunctions();
            }
            else
            {
                this.systemDevice.functionManager.ShowFunctions(new string[] { "SystemDeviceFunctions", _ServiceId, "IdentifyInformation" });
                this.systemDevice.functionManager.EnableFunctions(new string[] { "SystemDeviceFunctions", _ServiceId, "IdentifyInformation" });
                this.systemDevice.functionManager.EnableNotifications(true);
            }

            return new object[0];
        }

        /// <summary>
        /// Updates the GUI with the given data, which is extracted from the given RENLAVO Item, and fills the control Tree in the comm panel.
        /// </summary>
        protected override void OnRun(params object[] arguments)
        {
            // The result is stored but never read in this class; AfterRun always returns an empty
            // array whatever the topology update produced.
            this.result = this.kernel.ServicesManager.ExecuteInternalService(UPDATE_TOPOLOGY_SERVICE_ID, new object[0]) as object[];
            this.systemDevice.guiManager.DisablePanelsLoading();
            // Notifications stay off from here until AfterRun re-enables them, and only on the non
            // PS3 path.
            this.systemDevice.functionManager.EnableNotifications(false);
            return;
        }
    }
}
