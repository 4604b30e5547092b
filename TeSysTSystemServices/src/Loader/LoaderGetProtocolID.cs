/*
 * A synchronous service, given its name and owner through the base constructor, returns a fixed
 * protocol string whatever arguments it receives.
 */
using ArchitectureLayer.Architecture;
using ArchitectureLayer.Services;


namespace TeSysTSystemServices.Loader
{
    /// <summary>
    /// Answers every request with the same protocol identifier.
    /// </summary>
    public class LoaderGetProtocolID : SynchronousService
    {
        public LoaderGetProtocolID(IArchitectureElement serviceOwner)
            : base("LoaderGetProtocolID", serviceOwner)
        {
        }

        protected override object[] DoExecute(params object[] arguments)
        {
            // The result is a one-element array, and the arguments are never read, even when null
            // or empty.
            return new object[] { "ModbusSL" };
        }
    }
}
