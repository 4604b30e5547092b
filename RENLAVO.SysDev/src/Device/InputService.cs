/*
 * Gives a device's synchronous services a fixed pipeline: DoExecute passes the raw arguments to
 * DecodeParameters, its output to ExecuteService, and that result to EncodeResult.
 */
using ArchitectureLayer.Services;
using RENLAVO.SysDev.Architecture;

namespace RENLAVO.SysDev.Device
{
    /// <summary>
    /// A device's synchronous service in three steps: decode the caller's arguments, run, encode the answer.
    /// </summary>
    public abstract class InputService : SynchronousService
    {
        protected DeviceBrick serviceOwner;

        protected InputService(string serviceId, DeviceBrick serviceOwner)
            : base(serviceId, serviceOwner)
        {
            this.serviceOwner = serviceOwner;
        }

        protected abstract object[] DecodeParameters(object[] parameters);

        protected abstract object[] ExecuteService(object[] parameters);

        protected abstract object[] EncodeResult(object[] parameters);

        protected override object[] DoExecute(params object[] arguments)
        {
            // Nothing sits between the stages, so an exception in any stage skips the later ones
            // and reaches the caller of DoExecute.
            return EncodeResult(ExecuteService(DecodeParameters(arguments)));
        }
    }
}
