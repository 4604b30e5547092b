using System;
using System.Runtime.Serialization;
using UIMessagesLibrary.UIBaseMessages;

/// <summary>
/// Interface to be used between UI modules to get the settings of a flat grid
/// </summary>
namespace UIMessagesLibrary.UISpecificMessages
{
    /// <summary>
    /// Message sent by a flat grid panel to get its settings.
    /// </summary>
    [Serializable()]
    public class GetFlatGridSettingsRequest : UIDtmRequestMessage
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public GetFlatGridSettingsRequest(string panelId)
            : base(panelId)
        {
        }

        /// <summary>
        /// Constructor for deserialization
        /// </summary>
        protected GetFlatGridSettingsRequest(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }

    /// <summary>
    /// Response to the GetFlatGridSettingsRequest message.
    /// </summary>
    [Serializable()]
    public class GetFlatGridSettingsResponse : UIDtmResponseMessage
    {
        /// <summary>Settings of the grid.</summary>
        public object FlatGridSettings { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        public GetFlatGridSettingsResponse(string panelId)
            : base(panelId)
        {
        }

        /// <summary>
        /// Constructor for deserialization
        /// </summary>
        protected GetFlatGridSettingsResponse(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Serialize specific data
        /// </summary>
        protected override void BuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("FlatGridSettings", FlatGridSettings);
        }

        /// <summary>
        /// Deserialize specific data
        /// </summary>
        protected override void UnbuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            FlatGridSettings = info.GetValue("FlatGridSettings", typeof(object));
        }
    }
}
