using System;
using System.Runtime.Serialization;
using UIMessagesLibrary.UIBaseMessages;

/// <summary>
/// Interface to be used between UI modules to start an asynchronous action
/// </summary>
namespace UIMessagesLibrary.UISpecificMessages
{
    /// <summary>
    /// Message sent by a panel to start an asynchronous action; the synchronous service runs once it ends.
    /// </summary>
    [Serializable()]
    public class OnExecuteAsyncActionRqst : UIDtmRequestMessage
    {
        /// <summary>Event that triggers the action.</summary>
        public string EventName { get; set; }

        /// <summary>Service executed synchronously at the end.</summary>
        public string SynchronousServiceId { get; set; }

        /// <summary>Service executed asynchronously.</summary>
        public string AsynchronousServiceId { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        public OnExecuteAsyncActionRqst(string panelId)
            : base(panelId)
        {
        }

        /// <summary>
        /// Constructor for deserialization
        /// </summary>
        protected OnExecuteAsyncActionRqst(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Serialize specific data
        /// </summary>
        protected override void BuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("EventName", EventName);
            info.AddValue("SynchronousServiceId", SynchronousServiceId);
            info.AddValue("AsynchronousServiceId", AsynchronousServiceId);
        }

        /// <summary>
        /// Deserialize specific data
        /// </summary>
        protected override void UnbuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            EventName = info.GetString("EventName");
            SynchronousServiceId = info.GetString("SynchronousServiceId");
            AsynchronousServiceId = info.GetString("AsynchronousServiceId");
        }
    }

    /// <summary>
    /// Response to the OnExecuteAsyncActionRqst message.
    /// </summary>
    [Serializable()]
    public class OnExecuteAsyncActionRsp : UIDtmResponseMessage
    {
        /// <summary>Id of the started action.</summary>
        public string ActionId { get; set; }

        /// <summary>True when the action was started.</summary>
        public bool Success { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        public OnExecuteAsyncActionRsp(string panelId)
            : base(panelId)
        {
        }

        /// <summary>
        /// Constructor for deserialization
        /// </summary>
        protected OnExecuteAsyncActionRsp(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Serialize specific data
        /// </summary>
        protected override void BuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("ActionId", ActionId);
            info.AddValue("Success", Success);
        }

        /// <summary>
        /// Deserialize specific data
        /// </summary>
        protected override void UnbuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            ActionId = info.GetString("ActionId");
            Success = info.GetBoolean("Success");
        }
    }
}
