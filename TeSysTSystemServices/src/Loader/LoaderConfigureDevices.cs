/*
 * A loader service that configures nothing. Its constructor casts the owner to SystemDeviceBrick,
 * which fails for any other owner type, and every execution returns a single true.
 */
using ArchitectureLayer.Architecture;
using ArchitectureLayer.Services;
using RENLAVO.SysDev.Architecture;

namespace TeSysTSystemServices.Loader
{
    public class LoaderConfigureDevices: SynchronousService
    {
        private readonly SystemDeviceBrick systemDevice;

        public LoaderConfigureDevices(IArchitectureElement serviceOwner)
            : base("LoaderConfigureDevices", serviceOwner)
        {
            systemDevice = (SystemDeviceBrick)serviceOwner;
        }

        protected override object[] DoExecute(params object[] arguments)
        {
            return new object[] { true };
        }
    }
}
