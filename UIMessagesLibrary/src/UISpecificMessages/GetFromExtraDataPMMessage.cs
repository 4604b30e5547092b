using System;
using System.Runtime.Serialization;
using UIMessagesLibrary.UIBaseMessages;

/// <summary>
/// Interface to be used between UI modules to read an attribute of the extra data
/// </summary>
namespace UIMessagesLibrary.UISpecificMessages
{
    /// <summary>
    /// Message sent by the HMI manager to read an attribute of the extra data parameters model.
    /// </summary>
    [Serializable()]
    public class GetFromExtraDataPMRqst : UIDtmRequestMessage
    {
        /// <summary>Full path of the attribute.</summary>
        public string AttributeFullPath { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        public GetFromExtraDataPMRqst(string panelId)
            : base(panelId)
        {
        }

        /// <summary>
        /// Constructor for deserialization
        /// </summary>
        protected GetFromExtraDataPMRqst(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Serialize specific data
        /// </summary>
        protected override void BuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("AttributeFullPath", AttributeFullPath);
        }

        /// <summary>
        /// Deserialize specific data
        /// </summary>
        protected override void UnbuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            AttributeFullPath = info.GetString("AttributeFullPath");
        }
    }

    /// <summary>
    /// Response to the GetFromExtraDataPMRqst message.
    /// </summary>
    [Serializable()]
    public class GetFromExtraDataPMRsp : UIDtmResponseMessage
    {
        /// <summary>Value of the attribute.</summary>
        public object AttributeValue { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        public GetFromExtraDataPMRsp(string panelId)
            : base(panelId)
        {
        }

        /// <summary>
        /// Constructor for deserialization
        /// </summary>
        protected GetFromExtraDataPMRsp(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Serialize specific data
        /// </summary>
        protected override void BuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("AttributeValue", AttributeValue);
        }

        /// <summary>
        /// Deserialize specific data
        /// </summary>
        protected override void UnbuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            AttributeValue = info.GetValue("AttributeValue", typeof(object));
        }
    }
}
