/*
 * Runs a looped service on the owner device that drives a synchronous "ParametersSynchro" service
 * on each of its sub devices. BeforeRun initializes the service on every sub device that offers
 * it. DoOneStep executes it on every sub device on each pass of the loop. AfterRun ends it on
 * every sub device and then writes the disconnecting state into the connection status attribute.
 * The currentDevice field is shared by all three methods and holds only the sub device most
 * recently visited.
 */
namespace TeSysUSystemServices.Connect
{
    using ArchitectureLayer.Services;
    using RENLAVO.SysDev.Architecture;
    using KernelInterfaces.Architecture;
    using ParametersManager.Valorizations.Attributes;

    /// <summary>
    /// Service that keeps the parameters of all the sub devices synchronized.
    /// </summary>
    public class SynchronizeParametersProduct : AsynchronousServiceLoop
    {
        /// <summary>
        /// Service Id for sub devices synchronisation.
        /// </summary>
        private const string PARAMETERS_SYNCHRO_SERVICE_ID = "ParametersSynchro";
        /// <summary>
        /// This has the same text as the loop's own service id, so the loop and the sub-device
        /// services it drives share one name.
        /// </summary>
        private const string SUB_SYNCHRO_SERVICE = "ParametersSynchro";
        private const string CONNECTION_STATUS_ATTRIBUT_PATH = "MDL#Environment|CFG#ApplicativeStates|PRM#ConnexionStatus|ATB#value";
        /// <summary>
        /// AfterRun writes this value into the connection status attribute after every sub device
        /// has ended its service.
        /// </summary>
        private const uint DISCONNECTING_STATE = 3;

        private readonly IDeviceBrick systemDevice;
        private IDeviceBrick currentDevice;
        private IMessageExecutor messagesExecutor;

        public SynchronizeParametersProduct(IDeviceBrick serviceOwner) : base(PARAMETERS_SYNCHRO_SERVICE_ID, serviceOwner)
        {
            this.systemDevice = serviceOwner;
        }

        /// <summary>
        /// Process to execute before run.
        /// </summary>
        /// <param name="arguments">List of arguments.</param>
        /// <returns>
        /// result BeforeRun
        /// </returns>
        public override bool BeforeRun(params object[] arguments)
        {
            // This stays false when there are no sub devices or none of them offers the service.
            // Each init overwrites it, so the returned value reflects only the last sub device
            // initialized.
            bool result = false;

            this.messagesExecutor = this.kernel.MessageExecutor;

            if (this.systemDevice != null && this.systemDevice.SubDevices != null)
            {
                foreach (IDeviceBrick subDevice in this.systemDevice.SubDevices.Values)
                {
                    this.currentDevice = subDevice;

                    if (this.currentDevice.SynchronousServiceExists(SUB_SYNCHRO_SERVICE))
                    {
                                result = this.currentDevice.InitSynchronousDeviceService(SUB_SYNCHRO_SERVICE, new object[] { });
                    }
                }
            }

            return result;
        }

        /// <summary>
        ///  Process to execute after run.
        /// </summary>
        /// <param name="interupted">True do stop the service loop.</param>
        /// <param name="arguments">List of arguments.</param>
        /// <returns>
        /// object to return after run
        /// </returns>
        public override object[] AfterRun(bool interupted, params object[] arguments)
        {
            foreach (IDeviceBrick subDevice in this.systemDevice.SubDevices.Values)
            {
                this.currentDevice = subDevice;

                // The service is ended on every sub device without checking
                // SynchronousServiceExists, and the same cleanup runs whether or not interupted is
                // true.
                this.currentDevice.EndSynchronousDeviceService(SUB_SYNCHRO_SERVICE, new object[] { });
            }

            IAttribute connectionStatusAttribut = this.systemDevice.ExtraDataParametersManager.GetAttribute(CONNECTION_STATUS_ATTRIBUT_PATH);
            connectionStatusAttribut.ChangeFrom(this, DISCONNECTING_STATE);

            return new object[] { };
        }

        /// <summary>
        /// DoOneStep description.
        /// </summary>
        protected override void DoOneStep()
        {
            foreach (IDeviceBrick subDevice in this.systemDevice.SubDevices.Values)
            {
                this.currentDevice = subDevice;

                object[] res = this.currentDevice.ExecuteSynchronousDeviceService(SUB_SYNCHRO_SERVICE, new object[] { });
                if (res != null && res.Length == 1)
                {
                    // A single-element reply must hold a bool, or the cast throws; replies of any
                    // other length are ignored.
                    bool ok = (bool)res[0];

                    if (!ok)
                    {
                        // Stop does not break out of the foreach, so the remaining sub devices
                        // still run their step in this pass.
                        this.Stop();  
                    }
                }
            }
        }
    }
}
