using System;
using System.Runtime.Serialization;
using UIMessagesLibrary.UIBaseMessages;

/// <summary>
/// Interface to be used between UI modules to change a panel from the business side
/// </summary>
namespace UIMessagesLibrary.UISpecificMessages
{
    /// <summary>
    /// Event sent by a business presenter to set a property of its panel (Visible, Enabled, ...).
    /// </summary>
    [Serializable()]
    public class HMIEventMessage : UIDtmEventMessage
    {
        /// <summary>Name of the property or event.</summary>
        public string HmiEvent { get; set; }

        /// <summary>Value to apply.</summary>
        public object Value { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        public HMIEventMessage(string panelId, string hmiEvent, object value)
            : base(panelId)
        {
            HmiEvent = hmiEvent;
            Value = value;
        }

        /// <summary>
        /// Constructor for deserialization
        /// </summary>
        protected HMIEventMessage(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Serialize specific data
        /// </summary>
        protected override void BuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("HmiEvent", HmiEvent);
            info.AddValue("Value", Value);
        }

        /// <summary>
        /// Deserialize specific data
        /// </summary>
        protected override void UnbuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            HmiEvent = info.GetString("HmiEvent");
            Value = info.GetValue("Value", typeof(object));
        }
    }
}
