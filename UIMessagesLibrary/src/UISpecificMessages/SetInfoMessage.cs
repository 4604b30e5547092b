using System;
using System.Runtime.Serialization;
using UIMessagesLibrary.UIBaseMessages;

/// <summary>
/// Interface to be used between UI modules to pass an information to a business presenter
/// </summary>
namespace UIMessagesLibrary.UISpecificMessages
{
    /// <summary>
    /// Message sent by a panel presenter to give an information (such as "DialogResult") to its business presenter.
    /// </summary>
    [Serializable()]
    public class SetInfoRqst : UIDtmRequestMessage
    {
        /// <summary>Id of the information.</summary>
        public string InfoId { get; set; }

        /// <summary>Value of the information.</summary>
        public object Value { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        public SetInfoRqst(string panelId)
            : base(panelId)
        {
        }

        /// <summary>
        /// Constructor for deserialization
        /// </summary>
        protected SetInfoRqst(SerializationInfo info, StreamingContext context)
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

    /// <summary>
    /// Response to the SetInfoRqst message.
    /// </summary>
    [Serializable()]
    public class SetInfoRsp : UIDtmResponseMessage
    {
        /// <summary>Id of the information.</summary>
        public string InfoId { get; set; }

        /// <summary>True when the information was taken.</summary>
        public bool Success { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        public SetInfoRsp(string panelId)
            : base(panelId)
        {
        }

        /// <summary>
        /// Constructor for deserialization
        /// </summary>
        protected SetInfoRsp(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Serialize specific data
        /// </summary>
        protected override void BuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("InfoId", InfoId);
            info.AddValue("Success", Success);
        }

        /// <summary>
        /// Deserialize specific data
        /// </summary>
        protected override void UnbuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            InfoId = info.GetString("InfoId");
            Success = info.GetBoolean("Success");
        }
    }
}
