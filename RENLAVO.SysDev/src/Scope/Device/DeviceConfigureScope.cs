/*
 * Accepts or refuses a device's scope-configuration request depending on the scope type that the
 * shared scope interface has selected. The slow scope is accepted, the fast scope is refused with
 * a message, and any other value counts as a failure. The interface attributes are taken from the
 * single argument of the first call and reused on every later call.
 */
namespace RENLAVO.SysDev.Scope.Device
{
    using global::System.Diagnostics;
    using ArchitectureLayer.Architecture.Attributes;
    using ArchitectureLayer.Services;
    using RENLAVO.SysDev.Architecture;
    using RENLAVO.SysDev.Scope.ScopeInterface;

    [DefaultService(true)]
    public class DeviceConfigureScope : SynchronousService
    {
        protected const string SERVICE_ID = "DeviceConfigureScope";

        private readonly IDeviceBrick deviceBrick;
        private ScopeInterfaceAttributes scopeInterfaceAttrs = null;

        public ScopeInterfaceAttributes ScopeInterfaceAttrs
        {
            get { return scopeInterfaceAttrs; }
        }

        protected bool bInitialized = false;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="serviceOwner">read surely module wich supply this service</param>
        public DeviceConfigureScope(IDeviceBrick serviceOwner)
            : base(SERVICE_ID, serviceOwner)
        {
            deviceBrick = serviceOwner;
            Debug.Assert(deviceBrick != null);
        }

        /// <summary>
        /// Returns a two-element array: a success flag, then a message that is empty on success.
        /// Only the first call reads arguments[0]. Later calls still assert that there is exactly
        /// one argument, but they use the cached interface.
        /// </summary>
        protected override object[] DoExecute(params object[] arguments)
        {
            Debug.Assert(arguments != null);
            Debug.Assert(arguments.Length == 1);

            if (bInitialized == false)
            {
                // get reference to struct parameter
                scopeInterfaceAttrs = arguments[0] as ScopeInterfaceAttributes;
                Debug.Assert(scopeInterfaceAttrs != null);

                bInitialized = true;
            }

            object[] serviceResult = null;

            // string.Equals is ordinal and case-sensitive. For example, "slowscope" does not match
            // either literal and falls through to the unknown-type branch.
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
                string errMsg = "DeviceConfigureScope: Unknown Scope Type";
                // Debug.Fail only interrupts debug builds. In release builds the problem is
                // reported only through the returned false flag and message.
                Debug.Fail(errMsg);
                serviceResult = new object[] { false, errMsg };
            }

            return serviceResult;
        }
    }
}
