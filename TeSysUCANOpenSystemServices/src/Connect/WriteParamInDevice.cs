/*
 * Default synchronous service that performs no device write: DoExecute ignores its arguments and
 * always returns a one-element array holding true.
 */
using ArchitectureLayer.Architecture.Attributes;
using ArchitectureLayer.Services;
using RENLAVO.SysDev.Architecture;

namespace TeSysUCANOpenSystemServices.Connect
{
    [DefaultServiceAttribute(true)]
    public class WriteParamInDevice : SynchronousService
    {
        #region INVARIANTS

        private const string SERVICE_ID = "WriteSynchronizedParameter";

        #endregion INVARIANTS

        public WriteParamInDevice(IDeviceBrick serviceOwner)
            : base(SERVICE_ID, serviceOwner)
        {
        }

        protected override object[] DoExecute(params object[] arguments)
        {

            return new object[] { true };
        }

    }
}
