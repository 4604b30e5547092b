using System;
using System.Runtime.Serialization;
using UIMessagesLibrary.UIBaseMessages;

/// <summary>
/// Interface to be used between UI modules to send commands to the whole HMI
/// </summary>
namespace UIMessagesLibrary.UISpecificMessages
{
    /// <summary>
    /// Event sent without panel id to the HMI manager: suspend, resume, culture change, removal of a UI owner.
    /// </summary>
    [Serializable()]
    public class HMILocaleEventMessage : UIDtmEventMessage
    {
        /// <summary>Command to run.</summary>
        public string RequestType { get; set; }

        /// <summary>Text argument of the command.</summary>
        public string Message { get; set; }

        /// <summary>Numeric argument of the command.</summary>
        public int Value { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        public HMILocaleEventMessage(string panelId, string requestType)
            : base(panelId)
        {
            RequestType = requestType;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public HMILocaleEventMessage(string panelId, string requestType, string message)
            : base(panelId)
        {
            RequestType = requestType;
            Message = message;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public HMILocaleEventMessage(string panelId, string requestType, int value)
            : base(panelId)
        {
            RequestType = requestType;
            Value = value;
        }

        /// <summary>
        /// Constructor for deserialization
        /// </summary>
        protected HMILocaleEventMessage(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Serialize specific data
        /// </summary>
        protected override void BuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("RequestType", RequestType);
            info.AddValue("Message", Message);
            info.AddValue("Value", Value);
        }

        /// <summary>
        /// Deserialize specific data
        /// </summary>
        protected override void UnbuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            RequestType = info.GetString("RequestType");
            Message = info.GetString("Message");
            Value = info.GetInt32("Value");
        }
    }
}
