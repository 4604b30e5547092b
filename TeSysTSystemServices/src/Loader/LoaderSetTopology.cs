/*
 * A loader service that sets no topology. The owner must be an IDeviceBrick for the constructor
 * cast, and every execution returns a single true whatever the arguments.
 */
using ArchitectureLayer.Architecture;
using ArchitectureLayer.Services;

using RENLAVO.SysDev.Architecture;

namespace TeSysTSystemServices.Loader
{
    public class LoaderSetTopology : SynchronousService
    {
        private readonly IDeviceBrick systemDevice;
        public LoaderSetTopology(IArchitectureElement serviceOwner) : base("LoaderSetTopology", serviceOwner) 
        {
            systemDevice = (IDeviceBrick)serviceOwner;
        }

        protected override object[] DoExecute(params object[] arguments)
        {

            return new object[] { true };
        }
    }
}
