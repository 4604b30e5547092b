/*
 * Answers the force-trigger stop request for a device, using the scope type selected in the shared
 * scope interface. "SlowScope" succeeds, "FastScope" is refused with a message, and any other
 * value fails. The first call's single argument supplies the interface attributes, which are
 * cached and reused by every later call.
 */
namespace RENLAVO.SysDev.Scope.Device
{
    using global::System.Diagnostics;
    using ArchitectureLayer.Architecture.Attributes;
    using ArchitectureLayer.Services;
    using RENLAVO.SysDev.Architecture;
    using RENLAVO.SysDev.Scope.ScopeInterface;

    [DefaultService(true)]
    public class DeviceForceTriggerStop : SynchronousService
    {
        private const string SERVICE_ID = "DeviceForceTriggerStop";

        private readonly DeviceBrick deviceBrick;
        private ScopeInterfaceAttributes scopeInterfaceAttrs = null;

        public ScopeInterfaceAttributes ScopeInterfaceAttrs
        {
            get { return scopeInterfaceAttrs; }
        }

        /// <summary>
        /// Becomes true on the first DoExecute call. From then on, the interface captured at that
        /// time stays in use for this instance's lifetime.
        /// </summary>
        protected bool bInitialized = false;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="serviceOwner">read surely module wich supply this service</param>
        public DeviceForceTriggerStop(DeviceBrick serviceOwner)
            : base(SERVICE_ID, serviceOwner)
        {
            deviceBrick = serviceOwner;
            Debug.Assert(deviceBrick != null);
        }

        /// <summary>
        /// Returns { flag, message }, with an empty message on success. The selection is reread
        /// from the cached interface on every call, so a change made to it between calls is seen.
        /// </summary>
        protected override object[] DoExecute(params object[] arguments)
        {
            Debug.Assert(arguments != null);
            Debug.Assert(arguments.Length == 1);

            if (bInitialized == false)
            {
                // get reference to factorize parameters
                scopeInterfaceAttrs = arguments[0] as ScopeInterfaceAttributes;
                Debug.Assert(scopeInterfaceAttrs != null);
                bInitialized = true;
            }

            object[] serviceResult = null;

            // Ordinal, case-sensitive match. A value such as "SLOWSCOPE" reaches the unknown-type
            // branch.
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
                string errMsg = "DeviceForceTriggerStop: Unknown Scope Type";
                // Only debug builds stop here. Release builds just return false with this message.
                Debug.Fail(errMsg);
                serviceResult = new object[] { false, errMsg };
            }

            return serviceResult;
        }
    }
}
