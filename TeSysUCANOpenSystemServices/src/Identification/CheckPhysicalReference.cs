/*
 * Default synchronous service that performs no reference check of its own: DoExecute ignores its
 * arguments and always returns a one-element array holding true.
 */
using ArchitectureLayer.Architecture.Attributes;
using ArchitectureLayer.Services;
using RENLAVO.SysDev.Architecture;
using TeSysUResources;
using TeSysUUtilities;

namespace TeSysUCANOpenSystemServices.Identification
{
    [DefaultServiceAttribute(true)]
    class CheckPhysicalReference : SynchronousService 
    {

        private const string SERVICE_ID = "CheckPhysicalReference";


        public CheckPhysicalReference(IDeviceBrick serviceOwner)
            : base(SERVICE_ID, serviceOwner)
        {

        }

        protected override object[] DoExecute(params object[] arguments)
        {

            return new object[] { true };
        }
    }
}
