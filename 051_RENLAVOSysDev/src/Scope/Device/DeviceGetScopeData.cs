namespace RENLAVO.SysDev.Scope.Device
{
    using global::System.Diagnostics;
    using ArchitectureLayer.Architecture.Attributes;
    using ArchitectureLayer.Services;
    using RENLAVO.SysDev.Architecture;
    using RENLAVO.SysDev.Scope.ScopeInterface;

    /// <summary>
    /// Always returns success. Provides edge-detection helpers for derived classes.
    /// </summary>
    [DefaultService(true)]
    public class DeviceGetScopeData : SynchronousService
    {
        protected const string SERVICE_ID = "DeviceGetScopeData";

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
        public DeviceGetScopeData(IDeviceBrick serviceOwner)
            : base(SERVICE_ID, serviceOwner)
        {
            deviceBrick = serviceOwner;
            Debug.Assert(deviceBrick != null);

            // Authorization checking is turned off so that this service can run again while a call
            // is already in progress.
            checkAuthorization = false; // Required for re-entrance
        }

        /// <summary>
        /// The attributes are captured once from the first call. No scope-type check is made here.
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

            return new object[] { true, string.Empty };
        }

        /// <summary>
        /// A falling edge needs the previous sample strictly above the level and the current one at
        /// or below it. For level 5: last 6, current 5 gives true. Last 5, current 4 gives false.
        /// </summary>
        protected bool FallingEdgeHappened(double currentValue, double lastValue, double triggerLevelValue)
        {
            bool falling = false;

            if (lastValue > triggerLevelValue)
            {
                if (currentValue < lastValue)
                {
                    if (currentValue <= triggerLevelValue)
                    {
                        falling = true;
                    }
                }
            }

            return falling;
        }

        /// <summary>
        /// A rising edge mirrors this: the previous sample is strictly below the level and the
        /// current one at or above it. For level 5: last 4, current 5 gives true.
        /// </summary>
        protected bool GrowingEdgeHappened(double currentValue, double lastValue, double triggerLevelValue)
        {
            bool growing = false;

            if (lastValue < triggerLevelValue)
            {
                if (currentValue > lastValue)
                {
                    if (currentValue >= triggerLevelValue)
                    {
                        growing = true;
                    }
                }
            }

            return growing;
        }

        /// <summary>
        /// True when either edge is seen. Both cannot hold for the same pair of samples.
        /// </summary>
        protected bool FallingGrowingEdgeHappened(double currentValue, double lastValue, double triggerLevelValue)
        {
            bool falling = false;
            falling = FallingEdgeHappened(currentValue, lastValue, triggerLevelValue);
            
            bool growing = false;
            growing = GrowingEdgeHappened(currentValue, lastValue, triggerLevelValue);

            bool retVal = false;
            retVal = falling | growing;
            return retVal;
        }
    }
}
