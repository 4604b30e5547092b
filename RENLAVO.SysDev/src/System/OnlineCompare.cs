namespace RENLAVO.SysDev.System
{
    using global::System.Diagnostics;
    using ArchitectureLayer.Architecture.Attributes;
    using RENLAVO.SysDev.Architecture;
    using RENLAVO.SysDev.Device;

    /// <summary>
    /// OnlineCompare.
    /// </summary>
    [DefaultService(false)]
    internal class OnlineCompare : InputService
    {
        /// <summary>
        /// Reference to the system device module.
        /// </summary>
        private readonly SystemDeviceBrick systemDevice;

        /// <summary>
        /// Initializes a new instance of the OnlineCompare class.
        /// </summary>
        /// <param name="device">
        /// Device brick.
        /// </param>
        public OnlineCompare(DeviceBrick device)
           : base("OnlineCompare", device)
        {
            // The cast throws if the owner is not a SystemDeviceBrick.
            this.systemDevice = (SystemDeviceBrick)device;
        }

        /// <summary>
        /// Does the decoding of all the parameter passed by the caller.
        /// No parameter to decode.
        /// </summary>
        /// <param name="parameters">
        /// The parameters for the service.
        /// </param>
        /// <returns>
        /// The decoded parameters.
        /// </returns>
        protected override object[] DecodeParameters(object[] parameters)
        {
            return new object[0];
        }

        /// <summary>
        /// Does the execution of the service.
        /// </summary>
        /// <param name="parameters">
        /// The parameters for the service.
        /// </param>
        /// <returns>
        /// Returns a string argument containing a string formatted according to a xml schema .
        /// </returns>
        protected override object[] ExecuteService(object[] parameters)
        {
            bool ret = false;
            object[] result = new object[0];

            // CheckOperationAllowed is asserted to exist but is never called in this method.
            Debug.Assert(this.systemDevice.SynchronousServiceExists("CheckOperationAllowed"));
            Debug.Assert(this.systemDevice.SynchronousServiceExists("CheckPhysicalReference"));
            Debug.Assert(this.systemDevice.SynchronousServiceExists("CheckPhysicalTopology"));
           
            // User actions are changed for the transfer and are not restored in this method.
            this.systemDevice.ChangeUserActionsStateDuringTransfer(true);

            object[] arguments = new object[] { this.systemDevice };   
            object[] physicalReferenceResults = this.systemDevice.ExecuteSynchronousDeviceService("CheckPhysicalReference", arguments);
            Debug.Assert(physicalReferenceResults.Length == 1);
            bool physicalReferenceOK = (bool)physicalReferenceResults[0];
            // The topology is checked only once the physical reference matches, and the comparison
            // runs only when both checks pass. Otherwise an empty array is returned.
            if (physicalReferenceOK)
            {
                object[] physicalTopologyResults = this.systemDevice.ExecuteSynchronousDeviceService("CheckPhysicalTopology", arguments);
                Debug.Assert(physicalTopologyResults.Length >= 1);
                ret = (bool)physicalTopologyResults[0];
            }

            if (ret)
            {
                result = this.systemDevice.ExecuteSynchronousDeviceService("SystemOnlineCompare", null);
            }

            return result;
        }

        /// <summary>
        /// Does the encoding of all the results to be return by the service.
        /// </summary>
        /// <param name="parameters">
        /// The parameters for the service.
        /// A string argument which is containing a string formatted according to a xml schema .
        /// </param>
        /// <returns>
        /// The decoded parameters.
        /// </returns>
        protected override object[] EncodeResult(object[] parameters)
        {
            return parameters;
        }
    }
}
