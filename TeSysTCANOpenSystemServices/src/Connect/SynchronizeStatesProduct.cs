/*
 * Runs a state-synchronisation sub-service over and over on every sub-device of the owning system
 * device, held back by a shared threading event. BeforeRun starts the sub-service on each
 * sub-device that offers it and passes on the run arguments. DoOneStep waits for the event and
 * then runs the sub-service on each sub-device. AfterRun ends it and sets the connection status
 * attribute. The service ID and sub-service ID are the same string: one names this loop, the other
 * the per-device service.
 */
using System;
using ArchitectureLayer;
using KernelInterfaces.Architecture;
using ArchitectureLayer.Services;
using RENLAVO.SysDev.Architecture;
using ParametersManager.Valorizations.Attributes;
using ArchitectureLayer.Architecture;
using ArchitectureLayer.Architecture.Attributes;

namespace TeSysTCANOpenSystemServices.Connect
{
    [DefaultService(true)]
    public class SynchronizeStatesProduct : AsynchronousServiceLoop
    {
        #region Members 

        const string SERVICE_ID = "StatesSynchro";
        const string SUB_SERVICE_ID = "StatesSynchro";
        IDeviceBrick systemDevice;
        IDeviceBrick currentDevice;
        const string CONNECTION_STATUS_ATTRIBUT_PATH = "MDL#Environment|CFG#ApplicativeStates|PRM#ConnexionStatus|ATB#value";
        private const uint DISCONNECTING_STATE = 3;
        #endregion

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="serviceOwner">object using this service</param>
        public SynchronizeStatesProduct(IDeviceBrick serviceOwner)
            : base(SERVICE_ID, serviceOwner)
        {
            systemDevice = serviceOwner;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Unlike the parameter service, this passes the caller's arguments to each sub-device's
        /// start call. Only the last result is returned, and no sub-devices gives false.
        /// </summary>
        public override bool BeforeRun(params object[] arguments)
        {
            bool isSuccesfull = false;

            if (systemDevice!=null && systemDevice.SubDevices != null)
            {
                foreach (IDeviceBrick device in systemDevice.SubDevices.Values)
                {
                    currentDevice = device;
                    if (currentDevice.SynchronousServiceExists(SUB_SERVICE_ID))
                    {
                        isSuccesfull = currentDevice.InitSynchronousDeviceService(SUB_SERVICE_ID, arguments);
                    }
                }
            }
            return isSuccesfull;
        }

        public override object[] AfterRun(bool interupted, params object[] arguments)
        {
            foreach (IDeviceBrick device in systemDevice.SubDevices.Values)
            {
                currentDevice = device;
                currentDevice.EndSynchronousDeviceService(SUB_SERVICE_ID);
            }

            var connectionStatus = systemDevice.ExtraDataParametersManager.GetAttribute(CONNECTION_STATUS_ATTRIBUT_PATH);
            // The status is given DISCONNECTING_STATE whether or not the run was interrupted.
            connectionStatus.ChangeFrom(this, DISCONNECTING_STATE);

            return new object[] { };
        }

        protected override void DoOneStep()
        {
            // Each step blocks until the shared CustomLogicTransactionEvent is signalled, so no
            // sub-device states are synchronised while it is unset.
            TeSysTUtilities.ThreadingUtilities.GetInstance().CustomLogicTransactionEvent.WaitOne();

            foreach (IDeviceBrick device in systemDevice.SubDevices.Values)
            {
                currentDevice = device;
                object[] result = currentDevice.ExecuteSynchronousDeviceService(SUB_SERVICE_ID);
                if (result != null && result.Length == 1)
                {
                    bool resultValue = (bool)result[0];
                    // Any sub-device that returns false calls Stop. Results of other shapes are
                    // ignored.
                    if (!resultValue)
                    {
                        Stop();
                    }
                }
            }
        }
        #endregion

    }
}
