/*
 * Both public entry points funnel into Execute with a fixed service id. Execute checks once that
 * the device offers that service, then runs it separately for each stored parameter, passing the
 * parameter as the sole argument and discarding the answers.
 */
using System.Collections.Generic;
using ArchitectureLayer.Architecture;
using ParametersManager.Valorizations.Parameters;

namespace RENLAVO.SysDev.Architecture
{
    /// <summary>
    /// Reads or writes synchronized parameters in the device through the device's
    /// "ReadSynchronizedParameter" and "WriteSynchronizedParameter" services, one parameter a call.
    /// </summary>
    public class UpdateSynchronizedAttribute
    {
        private const string ReadServiceId = "ReadSynchronizedParameter";
        private const string WriteServiceId = "WriteSynchronizedParameter";

        private readonly IList<IParameter> parameters;
        private readonly IKernel kernel;
        private readonly IDeviceBrick device;

        /// <summary>
        /// Wraps the single parameter in a one-element array so both constructors share the same
        /// loop in Execute.
        /// </summary>
        public UpdateSynchronizedAttribute(IParameter parameter, IKernel kernel, IDeviceBrick device)
            : this(new IParameter[] { parameter }, kernel, device)
        {
        }

        public UpdateSynchronizedAttribute(IList<IParameter> parameters, IKernel kernel, IDeviceBrick device)
        {
            // The list is kept by reference, so an Execute call sees items the caller added or
            // removed after construction.
            this.parameters = parameters;
            this.kernel = kernel;
            this.device = device;
        }

        public void ExecuteReadParam()
        {
            Execute(ReadServiceId);
        }

        public void ExecuteWriteParam()
        {
            Execute(WriteServiceId);
        }

        private void Execute(string serviceId)
        {
            // When the device lacks the service, the call does nothing and reports nothing.
            if (device.SynchronousServiceExists(serviceId))
            {
                foreach (IParameter parameter in parameters)
                {
                    device.ExecuteSynchronousDeviceService(serviceId, new object[] { parameter });
                }
            }
        }
    }
}
