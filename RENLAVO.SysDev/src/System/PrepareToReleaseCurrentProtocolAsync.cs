namespace RENLAVO.SysDev.System
{
    using global::System;
    using ArchitectureLayer.Architecture.Attributes;
    using ArchitectureLayer.Services;
    using RENLAVO.SysDev.Architecture;

    /// <summary>
    /// <para>Category:		Service</para>
    /// <para>Description:	Prepare to release the current protocol. Ask to the protocol manager.</para>
    /// </summary>
    public class PrepareToReleaseCurrentProtocolAsync : AsynchronousService
    {
        public const string SERVICE_ID = "PrepareToReleaseCurrentProtocolAsync";
        private readonly SystemDeviceBrick systemDevice;
        bool result = false;

        /// <summary>
        /// <para>Initializes a new instance of the class.</para>
        /// </summary>
        /// <param name="serviceOwner">
        /// <para>The owner of the service.</para>
        /// </param>
        public PrepareToReleaseCurrentProtocolAsync(SystemDeviceBrick serviceOwner)
            : base("PrepareToReleaseCurrentProtocolAsync", serviceOwner)
        {
            this.systemDevice = serviceOwner;
        }

        /// <summary>
        /// <para> Calls the the BeforeRun method of the base class.</para>
        /// </summary>
        /// <param name="arguments">
        /// <para>The arguments.</para>
        /// <para>Not used.</para>
        /// </param>
        /// <returns>
        /// <para>Returns true if the execution of the service is to be continued.</para>
        /// </returns>
        public override bool BeforeRun(params object[] arguments)
        {
            return true;
        }

        /// <summary>
        /// <para>Calls the AfterRun method of the base class, and performs the ending process for the function.</para>
        /// </summary>
        /// <param name="interupted">
        /// <para>Indicates the execution of the service has been interrupted, typically because another service was launched and ordered
        /// to stop the services that were running.</para>
        /// </param>
        /// <param name="arguments">
        /// <para>Null (no arguments used).</para>
        /// </param>
        /// <returns>
        /// <para>The result of the service.</para>
        /// </returns>
        public override object[] AfterRun(bool interupted, params object[] arguments)
        {     
            // Reports the value set in OnRun; it stays false if OnRun did not finish.
            return new object[] { result };
        }

        /// <summary>
        /// Does the execution of the service.
        /// </summary> 
        protected override void OnRun(params object[] arguments)
        {
            // The aborted connection handling runs first and waits for the disconnect to end, then
            // the protocol manager is asked to release the protocol.
            kernel.ServicesManager.ExecuteInternalService("OnConnectionAborted", new object[] { string.Empty });

            result = this.systemDevice.protocolsManager.RequestToReleaseProtocol();
        }
    }
}
