///<summary>
/// Service to remove (hide) project compare.
///</summary>
namespace RENLAVO.SysDev.System
{
    using global::System.Diagnostics;
    using ArchitectureLayer.Architecture;
    using ArchitectureLayer.Services;
    using RENLAVO.SysDev.Architecture;
    using RENLAVO.SysDev.Device;

    /// <summary>
    /// Function service that runs the optional RemoveProjectCompare_DTM service, then disables and
    /// hides its own RemoveProjectCompare function.
    /// </summary>
    class RemoveProjectCompare : FunctionService
    {
        public const string SERVICE_ID = "RemoveProjectCompare";

        private const string DTM_SERVICE_ID = "RemoveProjectCompare_DTM";

        #region Members
        private readonly SystemDeviceBrick systemDevice;
        #endregion Members

        #region Constructor
        public RemoveProjectCompare(IArchitectureElement serviceOwner)
            : base("SystemFunctions", "RemoveProjectCompare", serviceOwner)
        {
            this.systemDevice = serviceOwner as SystemDeviceBrick; 
            Debug.Assert(this.systemDevice != null, "systemDevice is null in RemoveProjectCompare service"); 
        }
        #endregion Constructor

        #region Methods

        protected override bool ExecuteFunction()
        {
            IServicesManager servicesManager = kernel.ServicesManager;
            // The internal service runs only if it is registered as a synchronous service; the
            // function state changes below happen either way.
            if (servicesManager.SynchronousServiceRegistered(RemoveProjectCompare.DTM_SERVICE_ID))
            {
                servicesManager.ExecuteInternalService(RemoveProjectCompare.DTM_SERVICE_ID); 
            }
            // Disables the function and then hides it in the SystemFunctions group; the state
            // values are passed as the strings "false" and "true".
            systemDevice.functionManager.ChangeFunctionState("SystemFunctions", SERVICE_ID, "Status.enabled", "false");
            systemDevice.functionManager.ChangeFunctionState("SystemFunctions", SERVICE_ID, "Status.hidden", "true"); 
            return true;
        }
        #endregion Methods

    }
}
