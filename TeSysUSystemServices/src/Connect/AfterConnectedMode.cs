/*
 * Resets the owning device's environment connection status attribute to the disconnected value, as
 * a synchronous service, and reports success.
 */
using System;
using ArchitectureLayer.Services;
using RENLAVO.SysDev.Architecture;
using ArchitectureLayer.Architecture.Attributes;

namespace TeSysUSystemServices.Connect
{
    class AfterConnectedMode : SynchronousService
    {
        #region Fields

        private const string SERVICE_ID = "AfterConnectedMode";
        private const string CONNECTION_STATUS_ATTRIBUT_PATH = "MDL#Environment|CFG#ApplicativeStates|PRM#ConnexionStatus|ATB#value";

        private const uint DISCONNECTED_STATE = 0;

        private readonly IDeviceBrick systemDevice;

        #endregion

        #region Ctor

        public AfterConnectedMode(IDeviceBrick serviceOwner)
            : base(SERVICE_ID, serviceOwner)
        {
            this.systemDevice = serviceOwner;
        }

       #endregion

        #region Mehtods

        protected override object[] DoExecute(params object[] arguments)
        {
            ParametersManager.Valorizations.Attributes.IAttribute connectionStatus = systemDevice.ExtraDataParametersManager.GetAttribute(CONNECTION_STATUS_ATTRIBUT_PATH);
            // ChangeFrom records this service as the source of the change and stores 0, the value
            // MonitoreParametersProduct replaces with 1 when its loop starts.
            connectionStatus.ChangeFrom(this, DISCONNECTED_STATE);

            // The single true element is returned whenever the change completes; no path here
            // returns false.
            return new object[]{true};
        }
        #endregion

    }
}
