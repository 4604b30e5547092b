/*
 * Keeps parameters synchronised by running a synchronous sub-service over and over on every
 * sub-device of the owning system device. BeforeRun takes the kernel message executor and starts
 * the sub-service where it exists. DoOneStep runs the sub-service once on each sub-device per
 * step. AfterRun ends the sub-service and updates the connection status attribute. The phases
 * share systemDevice and the overwritten currentDevice field.
 */
using System;
using ArchitectureLayer;
using KernelInterfaces.Architecture;
using ArchitectureLayer.Services;
using RENLAVO.SysDev.Architecture;
using ParametersManager.Valorizations.Attributes;

namespace TeSysTCANOpenSystemServices.Connect
{
    public class SynchronizeParametersProduct: AsynchronousServiceLoop
    {
        #region Members

        const string PARAMETERS_SYNCHRO_SERVICE_ID = "ParametersSynchro";
        readonly IDeviceBrick systemDevice;
        IDeviceBrick currentDevice;
        const string SUB_SYNCHRO_SERVICE = "ParametersSynchro";
        IMessageExecutor messagesExecutor;
        /// <summary>
        /// Path of the connection status attribute in the system device's extra-data parameter
        /// manager, read in AfterRun.
        /// </summary>
        const string CONNECTION_STATUS_ATTRIBUT_PATH = "MDL#Environment|CFG#ApplicativeStates|PRM#ConnexionStatus|ATB#value";
        private const uint DISCONNECTING_STATE = 3;
        #endregion

        #region Constructor

        public SynchronizeParametersProduct(IDeviceBrick serviceOwner)
            : base(PARAMETERS_SYNCHRO_SERVICE_ID, serviceOwner)
        {
            systemDevice = serviceOwner;
        }
        #endregion

        #region Methods

        /// <summary>
        /// Only the last sub-device that offers the sub-service decides the result, and no
        /// sub-devices gives false.
        /// </summary>
        public override bool BeforeRun(params object[] arguments)
        {
            bool isSuccesfull = false;

            messagesExecutor = kernel.MessageExecutor;
            if (systemDevice!=null && systemDevice.SubDevices != null)
            {
                foreach (IDeviceBrick device in systemDevice.SubDevices.Values)
                {
                    currentDevice = device;
                    if (currentDevice.SynchronousServiceExists(SUB_SYNCHRO_SERVICE))
                    {
                        isSuccesfull = currentDevice.InitSynchronousDeviceService(SUB_SYNCHRO_SERVICE);
                    }
                }

            }
            return isSuccesfull;
        }

        public override object[] AfterRun(bool interupted, params object[] arguments)
        {
            // Ends the sub-service on each sub-device.
            foreach (IDeviceBrick device in systemDevice.SubDevices.Values)
            {
                currentDevice = device;
                currentDevice.EndSynchronousDeviceService(SUB_SYNCHRO_SERVICE);
            }

            var connectionStatus = systemDevice.ExtraDataParametersManager.GetAttribute(CONNECTION_STATUS_ATTRIBUT_PATH);
            // The status is given DISCONNECTING_STATE only when the run finished without
            // interruption. An interrupted run leaves it unchanged.
            if (!interupted)
            {
                connectionStatus.ChangeFrom(this, DISCONNECTING_STATE);
            }
            return new object[] { };
        }

        protected override void DoOneStep()
        {
            foreach (IDeviceBrick device in systemDevice.SubDevices.Values)
            {
                currentDevice = device;
                object[] result = currentDevice.ExecuteSynchronousDeviceService(SUB_SYNCHRO_SERVICE);
                if (result != null && result.Length == 1)
                {
                    bool resultValue = (bool)result[0];
                    // A false result from any sub-device calls Stop. Null results, or results of
                    // any other length, are ignored.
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
