namespace ScopePanel.Widgets.Channels
{
    using System;

    /// <summary>
    /// Event to be raised when the selected trace is changed.
    /// </summary>
    public class TraceSelectChangedEvent : EventArgs
    {
        /// <summary>
        /// The id of the trace whose selection has been changed.
        /// </summary>
        private readonly string traceId;

        /// <summary>
        /// Initializes an instance of TraceSelectChangedEvent 
        /// with the affected trace id.
        /// </summary>
        /// <param name="traceId">Trace Identifier</param>
        public TraceSelectChangedEvent(string traceId)
        {
            // The id is stored as given; null is accepted and handed back unchanged by TraceId.
            this.traceId = traceId;
        }

        /// <summary>
        /// Gets the trace id of the channel whose selection status has been changed.
        /// </summary>
        public string TraceId
        {
            // Read-only, so every handler of one raised event sees the same id.
            get
            {
                return traceId;
            }
        }
    }
}
