using System;

using ArchitectureLayer.Services;
using RENLAVO.SysDev.Architecture;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Attributes;

namespace TeSysTSystemServices.Connect
{
    /// <summary>
    /// AfterConnectedMode service
    /// </summary>
    internal class AfterConnectedMode : SynchronousService
    {
        /// <summary>
        /// Disconnect service: it always sets the connection status to disconnected and returns
        /// true.
        /// </summary>
        private const string SERVICE_ID = "AfterConnectedMode";
        private readonly IDeviceBrick systemDevice;
        private const string CONNECTION_STATUS_ATTRIBUT_PATH = "MDL#Environment|CFG#ApplicativeStates|PRM#ConnexionStatus|ATB#value";
        /// <summary>
        /// 0 is the value written to the ConnexionStatus attribute to mark the device as
        /// disconnected.
        /// </summary>
        private const uint DISCONNECTED_STATE = 0;

        public AfterConnectedMode(IDeviceBrick serviceOwner)
            : base(SERVICE_ID, serviceOwner)
        {
            systemDevice = serviceOwner;
        }

        protected override object[] DoExecute(params object[] arguments)
        {
            // We don't need to test the product because the button disconnect must in all cases descative the connection status
            systemDevice.ExtraDataParametersManager.GetAttribute(CONNECTION_STATUS_ATTRIBUT_PATH).ChangeFrom(this, DISCONNECTED_STATE);
            return new object[] { true };
        }
    }
}
