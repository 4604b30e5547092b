using UIMessagesLibrary.UIBaseMessages;
using System;
using System.Runtime.Serialization;
using System.Diagnostics;

/// <summary>
/// Interface to be used between UI modules to exchange Asynchronous actions
/// </summary>

namespace UIMessagesLibrary.UISpecificMessages
{
    /// <summary>
    /// Message sent by a UI Panel. It contains information about a user action. The UFM will 
    /// interpret this message and generate an ASYNC call on this action by calling the appropriate 
    /// action defined at DTM.
    /// </summary>
    [Serializable()]
    public class OnAsyncActionEvent : UIDtmEventMessage
    {
        /// <summary>Event id that triggers the action.</summary>
        public string EventTrigger { get; set; }

        /// <summary>Service id executed synchronously.</summary>
        public string SynchronousServiceId { get; set; }

        /// <summary>Result of the SYNC call on the Action</summary>
        public object SyncResult { get; set; }

        /// <summary>Service id executed asynchronously.</summary>
        public string AsynchronousServiceId { get; set; }

        /// <summary>Result of the ASYNC action call</summary>
        public object AsyncResult { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="panelId">ID of the panel</param>
        public OnAsyncActionEvent(string panelId)
            : base(panelId)
        {
            // Strings start empty and both results start with a non-null marker text, because
            // serialization calls GetType() on each result and would throw on null.
            EventTrigger = string.Empty;
            SynchronousServiceId = string.Empty;
            SyncResult = "NoSyncResult";
            AsynchronousServiceId = string.Empty;
            AsyncResult = "NoAsyncResult";
        }

        /// <summary>
        /// Constructor 
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        protected OnAsyncActionEvent(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Serialize specific data
        /// </summary>
        protected override void BuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("EventTrigger", EventTrigger);
            info.AddValue("SynchronousServiceId", SynchronousServiceId);
            info.AddValue("AsynchronousServiceId", AsynchronousServiceId);

            // Debug.Assert checks only in debug builds; in a release build a non-serializable
            // result goes straight to the formatter, which then fails. The result must be non-null
            // here.
            System.Diagnostics.Debug.Assert(SyncResult.GetType().IsSerializable);
            info.AddValue("SyncResult", SyncResult);

            System.Diagnostics.Debug.Assert(AsyncResult.GetType().IsSerializable);
            info.AddValue("AsyncResult", AsyncResult);
        }

        /// <summary>
        /// Deserialize specific data
        /// </summary>
        protected override void UnbuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            // Reads go by key, not by order, so each key must match the name written in
            // BuildSerializedSpecificData exactly; a missing key throws SerializationException.
            EventTrigger = info.GetString("EventTrigger");
            AsynchronousServiceId = info.GetString("AsynchronousServiceId");
            SynchronousServiceId = info.GetString("SynchronousServiceId");
            SyncResult = info.GetValue("SyncResult", typeof(object));
            AsyncResult = info.GetValue("AsyncResult", typeof(object));
        }
    }
}
