/*
 * Answers an instance data request by passing the caller's arguments through decoding and encoding
 * untouched; the only work happens in ExecuteService, which hands them to a separately registered
 * synchronous service.
 */
using System;
using ArchitectureLayer.Architecture.Attributes;
using RENLAVO.SysDev.Architecture;
using RENLAVO.SysDev.Device;

namespace RENLAVO.SysDev.System
{
    [DefaultService(false)]
    class GetInstanceData : InputService
    {
        private const string GET_INSTANCE_SUB_SERVICE = "GetCurrentInstanceData";

        public GetInstanceData(DeviceBrick serviceOwner)
            : base("GetInstanceData", serviceOwner)
        {
        }

        protected override object[] DecodeParameters(object[] parameters)
        {
            return parameters;
        }

        /// <summary>
        /// Forwards to an optional sub-service and answers { "" } when it is absent or throws, so
        /// the caller always gets one element.
        /// </summary>
        protected override object[] ExecuteService(object[] parameters)
        {
            ArchitectureLayer.Services.IServicesManager serviceManager = kernel.ServicesManager;

            object[] result;
            try
            {
                // Registration is checked on each call, so a sub-service registered after this one
                // is built is still picked up.
                if (serviceManager.SynchronousServiceRegistered(GET_INSTANCE_SUB_SERVICE))
                {
                    // The sub-service gets the same argument array the caller sent, since
                    // DecodeParameters returns it unchanged.
                    result = serviceManager.ExecuteInternalService(GET_INSTANCE_SUB_SERVICE, parameters);
                }
                else
                {
                    result = new object[] { "" };
                }
            }
            catch (Exception e)
            {
                // The error is logged at error level and the exception stops here, so the caller
                // only sees the empty string.
                kernel.ServicesManager.NotifyError(ArchitectureLayer.Services.ErrorLevel.error, "Error occured while getting instance data.\r\nMessage:" + e.Message);
                result = new object[] { "" };

            }

            return result;
        }

        protected override object[] EncodeResult(object[] parameters)
        {
            return parameters;
        }
    }
}
