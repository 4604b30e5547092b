namespace RENLAVO.SysDev.System
{
    using ArchitectureLayer.Architecture.Attributes;
    using RENLAVO.SysDev.Architecture;

    /// <summary>
    /// <para>Category:		Service</para>
    /// <para>Description:	Import the data of a PS2 project: 
    /// set the topology of the device 
    /// and configure the created devices.</para>
    /// </summary>
    [DefaultService(true)]
    public class ImportPS2Data : ArchitectureLayer.Services.SynchronousService
    {
        /// <summary>
        /// Service to use to Set the topology.
        /// </summary>
        private const string  _PS2ImportSetTopology = "PS2ImportSetTopology";

        /// <summary>
        /// Service to use to Configure the created devices.
        /// </summary>
        private const string _PS2ImportConfigureDevices = "PS2ImportConfigureDevices";

        /// <summary>
        /// Service Identifier.
        /// </summary>
        public const string _ServiceId = "ImportPS2Data";

        private readonly SystemDeviceBrick systemDevice;

        /// <summary>
        /// Initializes a new instance of the ImportPS2Data class.
        /// </summary>
        /// <param name="serviceOwner">
        /// <para>The ownber of the service.</para>
        /// </param>
        public ImportPS2Data(SystemDeviceBrick serviceOwner)
            : base(_ServiceId, serviceOwner)
        {
            systemDevice = serviceOwner;
        }
        
        /// <summary>
        /// Does the execute of the service.
        /// </summary>
        /// <param name="arguments">Arguments.</param>
        /// <returns>
        /// <para>An object array containing the 1 result of the service:.</para>
        /// <para>- true if the data has been imported.</para>
        /// </returns>
        protected override object[] DoExecute(params object[] arguments)
        {
            bool result = true;

            // The topology is opened for editing before the topology step and applied before the
            // device configuration step, so configuration sees the new devices.
            this.systemDevice.PrepareForEditTopology(true);

            // The same raw string goes to both import services; a non-string argument becomes
            // null.
            string strArg1 = arguments[0] as string;

            result = this.SetTopologyPM(strArg1);

            if(result)
            {
                this.systemDevice.ApplyTopology(true);

                object[] argsbis = new object[] { strArg1 };
                object[] resultsbis = this.systemDevice.ExecuteSynchronousDeviceService(_PS2ImportConfigureDevices, argsbis);
                result = (bool)resultsbis[0];
            }

            return new object[] { result };
        }

        public bool SetTopologyPM(string data)
        {
            object[] args = new object[] { data };
            object[] results = systemDevice.ExecuteSynchronousDeviceService(_PS2ImportSetTopology, args);
            // Throws if the topology service returns null, an empty array or a non-bool.
            return (bool)results[0];
        }
    }
}
