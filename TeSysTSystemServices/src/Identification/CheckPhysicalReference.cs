/*
 * A synchronous service registered as a default service that performs no check. Whatever arguments
 * it receives, it returns a single-element result holding true.
 */
using ArchitectureLayer.Architecture.Attributes;
using ArchitectureLayer.Services;
using RENLAVO.SysDev.Architecture;

namespace TeSysTSystemServices.Identification
{
    [DefaultService(true)]
    class CheckPhysicalReference : SynchronousService
    {
        private const string SERVICE_ID = "CheckPhysicalReference";

        public CheckPhysicalReference(IDeviceBrick serviceOwner)
            : base("CheckPhysicalReference", serviceOwner)
        {
        }

        protected override object[] DoExecute(params object[] arguments)
        {
            return new object[] { true };
        }
    }
}
