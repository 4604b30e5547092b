using System;
using ScopeGUI;

namespace ScopePanel.Widgets.Trigger
{
    /// <summary>
    /// A trigger control's parameter changed; a start/stop control tags it with the trigger it belongs to.
    /// </summary>
    public class TriggerInfoUpdatedEventArgs : EventArgs
    {
        public TriggerInfoUpdatedEventArgs(TriggerParameterInfo triggerParameter)
        {
            TriggerParameter = triggerParameter;
        }

        public TriggerParameterInfo TriggerParameter { get; private set; }

        public StartStop Type { get; set; }
    }

    /// <summary>
    /// The delay of the start or stop trigger changed.
    /// </summary>
    public class TriggerDelayEventArgs : EventArgs
    {
        public TriggerDelayEventArgs(StartStop triggerStartStopType, double delay)
        {
            TriggerStartStopType = triggerStartStopType;
            Delay = delay;
        }

        public StartStop TriggerStartStopType { get; private set; }

        public double Delay { get; private set; }
    }

    /// <summary>
    /// The filter of the start or stop trigger changed.
    /// </summary>
    public class TriggerFilterEventArgs : EventArgs
    {
        public TriggerFilterEventArgs(StartStop triggerStartStopType, double filter)
        {
            TriggerStartStopType = triggerStartStopType;
            Filter = filter;
        }

        public StartStop TriggerStartStopType { get; private set; }

        public double Filter { get; private set; }
    }
}
