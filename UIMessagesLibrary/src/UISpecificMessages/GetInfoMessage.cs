using System;
using System.Runtime.Serialization;
using UIMessagesLibrary.UIBaseMessages;

/// <summary>
/// Interface to be used between UI modules to ask a business presenter for an information
/// </summary>
namespace UIMessagesLibrary.UISpecificMessages
{
    /// <summary>
    /// Message sent by a panel presenter to ask its business presenter for an information (such as "IsPS3FDT").
    /// </summary>
    [Serializable()]
    public class GetInfoRqst : UIDtmRequestMessage
    {
        /// <summary>Id of the information.</summary>
        public string InfoId { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        public GetInfoRqst(string panelId)
            : base(panelId)
        {
        }

        /// <summary>
        /// Constructor for deserialization
        /// </summary>
        protected GetInfoRqst(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Serialize specific data
        /// </summary>
        protected override void BuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("InfoId", InfoId);
        }

        /// <summary>
        /// Deserialize specific data
        /// </summary>
        protected override void UnbuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            InfoId = info.GetString("InfoId");
        }
    }

    /// <summary>
    /// Response to the GetInfoRqst message.
    /// </summary>
    [Serializable()]
    public class GetInfoRsp : UIDtmResponseMessage
    {
        /// <summary>Id of the information.</summary>
        public string InfoId { get; set; }

        /// <summary>Value of the information.</summary>
        public object Value { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        public GetInfoRsp(string panelId)
            : base(panelId)
        {
        }

        /// <summary>
        /// Constructor for deserialization
        /// </summary>
        protected GetInfoRsp(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Serialize specific data
        /// </summary>
        protected override void BuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("InfoId", InfoId);
            info.AddValue("Value", Value);
        }

        /// <summary>
        /// Deserialize specific data
        /// </summary>
        protected override void UnbuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            InfoId = info.GetString("InfoId");
            Value = info.GetValue("Value", typeof(object));
        }
    }
}
