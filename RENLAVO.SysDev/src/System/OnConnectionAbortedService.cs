namespace RENLAVO.SysDev.System
{
    using global::System;
    using global::System.Threading;
    using ArchitectureLayer.Services;
    using RENLAVO.SysDev.Architecture;
    using RENLAVO.SysDev.Device;

    /// <summary>
    /// <para>Category:		Service</para>
    /// <para>Description:	Asynchronous service -OutputService- to be executed 
    /// by the shell using the device browser when the users launches the disconnect procedure.<para>
    /// </para>
    /// </summary>
    internal class OnConnectionAbortedService : InputService, IAsynchronousServiceLauncher
    {
        /// <summary>
        /// Id of the connection to disconnect.
        /// </summary>
        private string connectionId;

        /// <summary>
        /// Waitable object to wait for the end of the disconnection.
        /// </summary>
        private ManualResetEvent disconnectFinished;

        private readonly SystemDeviceBrick systemDevice;

        /// <summary>
        /// <para>Creator of the service.</para>
        /// </summary>
        /// <param name="serviceOwner">
        /// <para>Owner of the service.</para>
        /// </param>
        public OnConnectionAbortedService(SystemDeviceBrick serviceOwner)
            : base("OnConnectionAborted", serviceOwner)
        {
            systemDevice = serviceOwner;
            // Manual reset, so ExecuteService resets it itself after every wait.
            this.disconnectFinished = new ManualResetEvent(false);
        }

        /// <summary>
        /// <para>Does the decoding of all the parameter passed by the caller.<para>
        /// </summary>
        /// <param name="parameters">
        /// <para>The parameters for the service.</para>
        /// <para>An array containing the following objects:</para>
        /// <para>The message to display.</para>
        /// </param>
        /// <returns>
        /// <para>The decoded parameters.</para>
        /// </returns> 
        protected override object[] DecodeParameters(object[] parameters)
        {
            // The connection id is stored but not passed to the Disconnect call below.
            this.connectionId = (string)parameters[0];

            return new object[] { string.Empty };
        }

        /// <summary>
        /// <para>Does the execution of the service.</para>
        /// </summary>
        /// <param name="parameters">
        /// <para>The parameters for the service.</para>
        /// <para>An object array the following objects:</para>
        /// <para>The message to display.</para>
        /// </param>
        /// <returns>
        /// <para>Does the result of the service execution.</para>
        /// </returns> 
        protected override object[] ExecuteService(object[] parameters)
        {
            // This service is its own launcher, so the engine calls
            // NotifyAsynchronousServiceExecutionFinished when Disconnect ends, and that call
            // releases the wait below.
            bool disconnectLaunched = this.systemDevice.ExecuteAsynchronousDeviceService("Disconnect", this, null);
            if (disconnectLaunched)
            {
                // Blocks with no timeout until the callback fires; if Disconnect was not launched,
                // there is nothing to wait for.
                this.disconnectFinished.WaitOne();
                // Resetting makes the next abort wait again instead of passing straight through.
                this.disconnectFinished.Reset();
            }

            return new object[] { string.Empty };
        }


        /// <summary>
        /// <para>Creates a valid set of result to be returned be the service.<para>
        /// </summary>
        /// <param name="parameters">
        /// <para>Result from Doexexute.<para>
        /// </param> 
        /// <returns>
        /// <para>The encoded parameters.</para>
        /// </returns>
        protected override object[] EncodeResult(object[] parameters)
        {
            return new object[] { string.Empty };
        }

        /// <summary>
        /// Callback method for the service.
        /// Enables the waitable referenced to enable the asynchronous execution of this service to continue.
        /// Called by the service engine when the async disconnect service ends.
        /// </summary>
        /// <param name="serviceId">Id of the finished service.</param>
        /// <param name="owner">Owner of the finished service.</param>
        /// <param name="result">Result of the finished service.</param>
        public void NotifyAsynchronousServiceExecutionFinished(string serviceId, ArchitectureLayer.Services.IServiceOwner owner, object[] result)
        {
            // Any finished service reported to this launcher releases the wait.
            this.disconnectFinished.Set();
        }
    }
}
