using System;
using System.Runtime.Serialization;
using KernelInterfaces.Techno;
using UIMessagesLibrary.UIBaseMessages;

/// <summary>
/// Interface to be used between UI modules to return the responses of an asynchronous send
/// </summary>
namespace UIMessagesLibrary.UISpecificMessages
{
    /// <summary>
    /// Event that carries the responses of requests sent asynchronously, under the id given at sending.
    /// </summary>
    [Serializable()]
    public class UIDtmAsyncResponseEvent : UIDtmEventMessage
    {
        /// <summary>Id given by the sender of the requests.</summary>
        public string AsyncResponseId { get; set; }

        /// <summary>Responses to the requests.</summary>
        public UiResponseMessage[] Responses { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        public UIDtmAsyncResponseEvent(string panelId, string asyncResponseId, UiResponseMessage[] responses)
            : base(panelId)
        {
            AsyncResponseId = asyncResponseId;
            Responses = responses;
        }

        /// <summary>
        /// Constructor for deserialization
        /// </summary>
        protected UIDtmAsyncResponseEvent(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Serialize specific data
        /// </summary>
        protected override void BuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("AsyncResponseId", AsyncResponseId);
            info.AddValue("Responses", Responses);
        }

        /// <summary>
        /// Deserialize specific data
        /// </summary>
        protected override void UnbuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            AsyncResponseId = info.GetString("AsyncResponseId");
            Responses = (UiResponseMessage[])info.GetValue("Responses", typeof(UiResponseMessage[]));
        }
    }
}
