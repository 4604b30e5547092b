/*
 * Answers a device's acquisition-start request according to the scope type selected in the shared
 * scope interface. The slow scope succeeds, the fast scope is refused with a message, and any
 * other value fails. The interface attributes are captured from the single argument of the first
 * call and reused afterwards, so arguments passed in later calls are not read.
 */
namespace RENLAVO.SysDev.Scope.Device
{
    using global::System.Diagnostics;
    using ArchitectureLayer.Architecture.Attributes;
    using ArchitectureLayer.Services;
    using RENLAVO.SysDev.Architecture;
    using RENLAVO.SysDev.Scope.ScopeInterface;

    [DefaultService(true)]
    public class DeviceStartAcquisition : SynchronousService
    {
        protected const string SERVICE_ID = "DeviceStartAcquisition";

        protected readonly IDeviceBrick deviceBrick = null;

        public ScopeInterfaceAttributes ScopeInterfaceAttrs
        {
            get { return scopeInterfaceAttrs; }
        }

        private ScopeInterfaceAttributes scopeInterfaceAttrs = null;

        protected bool bInitialized = false;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="serviceOwner">read surely module wich supply this service</param>
        public DeviceStartAcquisition(IDeviceBrick serviceOwner)
            : base(SERVICE_ID, serviceOwner)
        {
            deviceBrick = serviceOwner;
            Debug.Assert(deviceBrick != null);
        }

        /// <summary>
        /// Produces { flag, message }. For example, the selection "SlowScope" gives { true, "" }.
        /// Because the selection is read on every call, the answer follows any change made to it
        /// after initialisation.
        /// </summary>
        protected override object[] DoExecute(params object[] arguments)
        {
            Debug.Assert(arguments != null);
            Debug.Assert(arguments.Length == 1);

            if (bInitialized == false)
            {
                // get reference to factorize parameters
                scopeInterfaceAttrs = arguments[0] as ScopeInterfaceAttributes;
                // The as-cast yields null when the argument is of another type. This assertion
                // reports that case only in debug builds.
                Debug.Assert(scopeInterfaceAttrs != null);

                bInitialized = true;
            }

            object[] serviceResult = null;

            // The comparison is exact and case-sensitive against the two keys used for the scope
            // sub-configurations.
            if (scopeInterfaceAttrs.ScopeConfig.SelectedScopeAttr.AsString().Equals("SlowScope"))
            {
                serviceResult = new object[] { true, string.Empty };
            }
            else if (scopeInterfaceAttrs.ScopeConfig.SelectedScopeAttr.AsString().Equals("FastScope"))
            {
                serviceResult = new object[] { false, "Fast Scope Not Supported" };
            }
            else
            {
                string errMsg = "DeviceStartAcquisition: Unknown Scope Type";
                // Release builds skip this stop, and the failure is visible only in the returned
                // array.
                Debug.Fail(errMsg);
                serviceResult = new object[] { false, errMsg };
            }

            return serviceResult;
        }
    }
}
