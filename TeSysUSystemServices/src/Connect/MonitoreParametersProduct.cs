/*
 * Runs a repeating monitoring loop over the sub-devices of the owning device. BeforeRun marks the
 * environment connection status as connected and initialises the Monitoring synchronous service on
 * each child that offers it. Each DoOneStep then executes that service on every child and stops
 * the loop when a child reports it is no longer connected. AfterRun ends the service on every
 * child.
 */
using ArchitectureLayer.Architecture;
using ArchitectureLayer.Services;
using RENLAVO.SysDev.Architecture;
using System;
using ArchitectureLayer.Architecture.Attributes;
namespace TeSysUSystemServices.Connect
{
    internal class MonitoreParametersProduct : AsynchronousServiceLoop
    {
        #region Fields

        private const string MONITORING_SYNCHRO_SERVICE_ID = "Monitoring";
        private const string SUB_SERVICE_ID = "Monitoring";
        private const string CONNECTION_STATUS_ATTRIBUT_PATH = "MDL#Environment|CFG#ApplicativeStates|PRM#ConnexionStatus|ATB#value";
        private const uint CONNECTED_STATE = 1;

		private readonly IDeviceBrick systemDevice;
		/// <summary>
		/// Holds the child being visited by whichever loop ran last; it is overwritten on each
		/// iteration and carries no meaning between calls.
		/// </summary>
		private IDeviceBrick currentDevice = null;
        #endregion

        #region Ctor
		public MonitoreParametersProduct(IDeviceBrick serviceOwner)
			: base(MONITORING_SYNCHRO_SERVICE_ID, serviceOwner)
		{
            systemDevice = serviceOwner;
		}
        #endregion

        #region Mehtods

        public override bool BeforeRun(params object[] arguments)
		{
            bool result = false;
            ParametersManager.Valorizations.Attributes.IAttribute connectionStatus = systemDevice.ExtraDataParametersManager.GetAttribute(CONNECTION_STATUS_ATTRIBUT_PATH);
            // The status is set to connected before any child is initialised, so it is already 1
            // even if no child offers the Monitoring service.
            connectionStatus.ChangeFrom(this, CONNECTED_STATE);
			if ((systemDevice != null) && (systemDevice.SubDevices != null))
            {
				foreach (IDeviceBrick child in systemDevice.SubDevices.Values)
                {
                    currentDevice = child;
                    // Children without a Monitoring synchronous service are skipped here.
                    if (currentDevice.SynchronousServiceExists(MONITORING_SYNCHRO_SERVICE_ID))
                        result = currentDevice.InitSynchronousDeviceService(MONITORING_SYNCHRO_SERVICE_ID, arguments);
                }
            }
            // BeforeRun returns true whenever it completes, whatever the children's initialisation
            // calls returned.
            result = true;
            return result;
        }

        public override object[] AfterRun(bool interupted, params object[] arguments)
        {
			foreach (IDeviceBrick child in systemDevice.SubDevices.Values)
            {
                currentDevice = child as IDeviceBrick;
                // The service is ended on every child, whether or not the loop was interupted.
                currentDevice.EndSynchronousDeviceService(MONITORING_SYNCHRO_SERVICE_ID, arguments);
            }
            return new object[0];
        }

        protected override void DoOneStep()
        {
            object[] result;
			foreach (IDeviceBrick child in systemDevice.SubDevices.Values)
            {
                currentDevice = child as IDeviceBrick;
                result = currentDevice.ExecuteSynchronousDeviceService(MONITORING_SYNCHRO_SERVICE_ID, new object[0]);
                // Only a one-element result is read as a connection flag; for example {false} from
                // the second of three children calls Stop, yet the third child is still polled in
                // this same step.
                if (result != null && result.Length == 1)
                {
                    bool isConnected = (bool)result[0];
                    if (!isConnected)
                        this.Stop();
                }
            }
        }
	}
        #endregion
}
