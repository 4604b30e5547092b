/*
 * A default synchronous service that does no check of its own: whatever arguments it gets, it
 * reports success as a one-element array holding true.
 */
using ArchitectureLayer.Architecture.Attributes;
using RENLAVO.SysDev.Architecture;
using ArchitectureLayer.Architecture;
using ArchitectureLayer.Services;

namespace TeSysUSystemServices.Identification
{
    [DefaultService(true)]
    class CheckPhysicalReference : SynchronousService
    {
        #region ServiceID
        private const string SERVICE_ID = "CheckPhysicalReference";
        #endregion

        #region Constructors
        public CheckPhysicalReference(IDeviceBrick serviceOwner)
            : base(SERVICE_ID, serviceOwner)
        {
        }
        #endregion

        protected override object[] DoExecute(params object[] arguments)
        {
            return new object[] { true };
        }
    }
}
