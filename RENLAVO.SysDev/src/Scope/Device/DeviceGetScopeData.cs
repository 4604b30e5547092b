namespace RENLAVO.SysDev.Scope.Device
{
    using global::System.Collections.Generic;
    using global::System.Diagnostics;
    using global::System.Globalization;
    using global::System.Linq;
    using ArchitectureLayer.Architecture.Attributes;
    using ArchitectureLayer.Services;
    using RENLAVO.SysDev.Architecture;
    using RENLAVO.SysDev.Scope.ScopeInterface;

    /// <summary>
    /// The slow scope's data of a device: while the scope waits or triggers, the device's values are read from
    /// the device (its upload service, through the protocols manager, unless connected), the selected conditions of the trigger on
    /// its parameters are evaluated with the edge helpers, and while triggering each active trace of its
    /// parameters gets the value read, at the seconds since the trigger. Always returns success.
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

            string state = scopeInterfaceAttrs.ScopeAcquisition.ScopeStateCurrentAttr.AsString();
            if (scopeInterfaceAttrs.ScopeConfig.SelectedScopeAttr.AsString() == "SlowScope" && (state == "WAITING" || state == "TRIGGERING"))
            {
                // While connected, the synchronization loops keep the device's values; the upload service (which
                // turns the screens' editing mode off and on, the scope's Stop with them) reads them only offline.
                if (!kernel.ElementsProvider.GetElements<SystemDeviceBrick>().Any(s => s.IsInSynchroMode) && deviceBrick.SynchronousServiceExists("UploadDevice"))
                {
                    deviceBrick.ExecuteSynchronousDeviceService("UploadDevice");
                }
                ScopeTriggersConfigAttributes triggers = scopeInterfaceAttrs.ScopeConfig.ScopeSubConfigDic["SlowScope"].TriggersConfig;
                ScopeTriggerAttributes trigger = triggers.TriggersSubConfigDic[triggers.SelectedDisplayAttr.AsString()].ScopeTriggersArray[state == "WAITING" ? 0 : 1];
                foreach (TriggerConditionAttributes condition in trigger.TriggerConditionsArray)
                {
                    double value, last, level;
                    if (condition != null && condition.SelectedAttr.Value)
                    {
                        bool known = lastValues.TryGetValue(condition.ParameterPath.Value, out last);
                        condition.TriggeredAttr.Value = ReadValue(condition.ParameterDeviceName.Value, condition.ParameterPath.Value, out value) && known
                            && double.TryParse(condition.Value1Attr.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out level)
                            && (condition.TypeAttr.Value == "FallingEdge" ? FallingEdgeHappened(value, last, level) : GrowingEdgeHappened(value, last, level));
                    }
                }
                foreach (ScopeTraceChannelLinkAttributes link in scopeInterfaceAttrs.ScopeTraceChannelLinks.ChannelsLinksArray)
                {
                    ParametersManager.Valorizations.Attributes.StringAttribute traceName;
                    ScopeTraceAttributes trace;
                    double value;
                    if (state == "TRIGGERING" && link.ActiveTraceAttr != null && link.TracesAttrsDic.TryGetValue(link.ActiveTraceAttr.Value, out traceName)
                        && scopeInterfaceAttrs.ScopeTraces.TracesDic.TryGetValue(traceName.Value, out trace) && trace.TraceAttr != null
                        && ReadValue(trace.ParameterDeviceNameAttr.Value, trace.ParameterPathAttr.Value, out value))
                    {
                        double seconds = (global::System.DateTime.Now.Ticks / 10.0 - scopeInterfaceAttrs.ScopeAcquisition.StartRecordingTimeAttr.Value) / 1e6;
                        trace.TraceAttr.ChangeFromString(this, string.Format(CultureInfo.InvariantCulture, "+{{({0};{1})}}", seconds, value));
                    }
                }
            }
            return new object[] { true, string.Empty };
        }

        /// <summary>The last value read of each parameter of the device, by path.</summary>
        private readonly Dictionary<string, double> lastValues = new Dictionary<string, double>();

        /// <summary>
        /// Reads the scope's value attribute of the parameter of that path when the device is the one named; keeps it
        /// as the parameter's last value.
        /// </summary>
        private bool ReadValue(string deviceName, string path, out double value)
        {
            value = 0;
            ParametersManager.Valorizations.Parameters.IParameter parameter = deviceName == deviceBrick.DeviceId && !string.IsNullOrEmpty(path) ? deviceBrick.ParametersManager.GetElement(path) as ParametersManager.Valorizations.Parameters.IParameter : null;
            if (parameter == null || !double.TryParse(parameter.GetAttribute(scopeInterfaceAttrs.DeviceScopeAttributeMapping.MappedDisplayedValueAttr.Value).AsString(), NumberStyles.Float, CultureInfo.InvariantCulture, out value))
            {
                return false;
            }
            lastValues[path] = value;
            return true;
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
