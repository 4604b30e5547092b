/*
 * Registers a synchronous service with the id CheckOperationAllowed that answers yes on every
 * call, whatever the device state.
 */
using ArchitectureLayer.Architecture;
using ArchitectureLayer.Services;
using RENLAVO.SysDev.Architecture;
using RENLAVO.ProtMgr.Architecture;
using ParametersManager.Architecture;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Attributes;
using RENLAVO.FM.Architecture;
using TeSysUResources;
using RENLAVO.FM;

namespace TesysUSystemServices.Common
{
    /// <summary>
    /// Always allows the operation: it ignores its arguments and returns true.
    /// </summary>
    public class CheckOperationAllowed : SynchronousService
    {
        #region ServiceID
        private const string SERVICE_ID = "CheckOperationAllowed";

        #endregion

        /// <summary>
        /// The owner goes to the base constructor uncast, and this class keeps no reference to it.
        /// </summary>
        public CheckOperationAllowed(IDeviceBrick serviceOwner): base(SERVICE_ID, serviceOwner)
        {

        }

        protected override object[] DoExecute(params object[] arguments)
        {
            // The answer is element 0 of a one-element array, the same shape
            // CheckCompatibilityData uses.
            return new object[] { true };
        }
    }
}
