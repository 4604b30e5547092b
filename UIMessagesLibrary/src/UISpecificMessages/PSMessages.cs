using UIMessagesLibrary.UIBaseMessages;
using System;
using System.Runtime.Serialization;
using System.Diagnostics;

/// <summary>
/// Interface to be used between UI modules to exchange messages with the PS panel
/// </summary>
namespace UIMessagesLibrary.UISpecificMessages
{
    /// <summary>
    /// Message sent to the PS by any Panel in the UI to execute a synchronous action.
    /// </summary>
    [Serializable()]
    public class ExecuteSyncActionRqst : UIDtmRequestMessage
    {
        /// <summary>Event name</summary>
        public string EventName { get; set; }
        /// <summary>Service id executed synchronously.</summary>
        public string ServiceId { get; set; }

        /// <summary>
        /// Constructor.
        /// </summary>
        public ExecuteSyncActionRqst(string panelId)
            : base(panelId)
        {
            // Starting with empty strings means an unset field is sent as an empty string rather
            // than null.
            EventName = string.Empty;
            ServiceId = string.Empty;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        protected ExecuteSyncActionRqst(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Serialize specific data
        /// </summary>
        protected override void BuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            // These key names are what the receiver reads; keep them identical to those in
            // UnbuildSerializedSpecificData.
            info.AddValue("EventName", EventName);
            info.AddValue("ServiceId", ServiceId);
        }

        /// <summary>
        /// Deserialize specific data
        /// </summary>
        protected override void UnbuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            EventName = info.GetString("EventName");
            ServiceId = info.GetString("ServiceId");
        }
    }

    /// <summary>
    /// Message sent to the UI layer. This message contains the result of the synchronous action.
    /// </summary>
    [Serializable()]
    public class ExecuteSyncActionRsp : UIDtmResponseMessage
    {
        /// <summary>
        /// The service id of the action executed. Useful when Rqst and Rsp should match.
        /// </summary>
        public string SynchronousServiceId { get; set; }

        /// <summary>
        /// The result of the synchronous action execution.
        /// </summary>
        public object SyncResult { get; set; }
        
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="panelId">Create message with given panel id.</param>
        public ExecuteSyncActionRsp(string panelId)
            : base(panelId)
        {
            SynchronousServiceId = string.Empty;
            // Non-null marker, since serialization calls GetType() on SyncResult and would throw
            // on null.
            SyncResult = "NoSyncResult";
        }

        /// <summary>
        /// Constructor 
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        protected ExecuteSyncActionRsp(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Serialize specific data
        /// </summary>
        protected override void BuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("SynchronousServiceId", SynchronousServiceId);

            // There is no null check before this assert, so SyncResult must be non-null when this
            // runs.
            System.Diagnostics.Debug.Assert(SyncResult.GetType().IsSerializable);
            info.AddValue("SyncResult", SyncResult);
        }

        /// <summary>
        /// Deserialize specific data
        /// </summary>
        protected override void UnbuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            SynchronousServiceId = info.GetString("SynchronousServiceId");
            SyncResult = info.GetValue("SyncResult", typeof(object));
        }
    }

    /// <summary>
    /// Request carrying an ActionId and an optional argument object.
    /// </summary>
    [Serializable()]
    public class PerformActionRqst : UIDtmRequestMessage
    {
        public string ActionId { get; set; }
        public object Arguments { get; set; }
        /// <summary>
        /// Constructor.
        /// </summary>
        public PerformActionRqst(string panelId)
            : base(panelId)
        {
            ActionId = string.Empty;
            // Arguments defaults to the "NoArgs" marker text; a caller may still assign null,
            // which the serializer below accepts.
            Arguments = "NoArgs";
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        protected PerformActionRqst(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Serialize specific data.
        /// </summary>
        protected override void BuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("ActionId", ActionId);
            // The null check keeps the assert from calling GetType() on null; a null Arguments is
            // written and read back as null.
            if (Arguments != null)
                System.Diagnostics.Debug.Assert(Arguments.GetType().IsSerializable);
            // Stored under "Args", not the property name; the read in
            // UnbuildSerializedSpecificData must use the same key.
            info.AddValue("Args", Arguments);
        }

        /// <summary>
        /// Deserialize specific data
        /// </summary>
        protected override void UnbuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            ActionId = info.GetString("ActionId");
            Arguments = info.GetValue("Args", typeof(object));
        }
    }

    /// <summary>
    /// Response carrying an ActionId and a success flag.
    /// </summary>
    [Serializable()]
    public class PerformActionRsp : UIDtmResponseMessage
    {
        public string ActionId { get; set; }
        /// <summary>
        /// Not set in the constructor, so it stays false unless the sender assigns it.
        /// </summary>
        public bool Success { get; set; }
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="panelId">Create message with given panel id.</param>
        public PerformActionRsp(string panelId)
            : base(panelId)
        {
            ActionId = string.Empty;
        }

        /// <summary>
        /// Constructor 
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        protected PerformActionRsp(SerializationInfo info, StreamingContext context)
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

    /// <summary>
    /// Message sent to retrieve a value from the PS.
    /// This messages is sent to the PS by any Panel in the UI.The Panel contains the 
    /// information needed to identify the property to retreive
    /// </summary>
    [Serializable()]
    public class GetPSPropertyRqst : UIDtmRequestMessage
    {
        public string PropertyName { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        public GetPSPropertyRqst(string panelId)
            : base(panelId)
        {
            PropertyName = string.Empty;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        protected GetPSPropertyRqst(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Serialize specific data.
        /// </summary>
        protected override void BuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {	
            info.AddValue("PropertyName", PropertyName);
        }

        /// <summary>
        /// Deserialize specific data
        /// </summary>
        protected override void UnbuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            PropertyName = info.GetString("PropertyName");
        }
    }

    /// <summary>
    /// Message sent to retrieve a value from the PS.
    /// This message is sent to the UI layer. This message contain the value of the property requested.
    /// </summary>
    [Serializable()]
    public class GetPSPropertyRsp : UIDtmResponseMessage
    {
        public string PropertyName { get; set; }
        public object Value { get; set; }
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="panelId">Create message with given panel id.</param>
        public GetPSPropertyRsp(string panelId)
            : base(panelId)
        {
            PropertyName = string.Empty;
            // Same "NoArgs" marker as PerformActionRqst; a reader cannot tell it apart from a
            // property whose value is that exact text.
            Value = "NoArgs";
        }

        /// <summary>
        /// Constructor 
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        protected GetPSPropertyRsp(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Serialize specific data
        /// </summary>
        protected override void BuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("PropertyName", PropertyName);
            // Null is allowed here and is sent as null.
            if (Value != null)
                Debug.Assert(Value.GetType().IsSerializable, "Object in message is not serializable");
            // Lower-case key "value"; the read below must use the same case, since keys are
            // matched exactly.
            info.AddValue("value", Value);
        }

        /// <summary>
        /// Deserialize specific data
        /// </summary>
        protected override void UnbuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            PropertyName = info.GetString("PropertyName");
            Value = info.GetValue("value", typeof(object));
        }
    }

    /// <summary>
    /// Message sent to set a value to the PS.
    /// This messages is sent to the PS by any Panel in the UI.The Panel contains the 
    /// information needed to identify the property to set.
    /// </summary>
    [Serializable()]
    public class SetPSPropertyRqst : UIDtmRequestMessage
    {
        public string PropertyName { get; set; }
        /// <summary>
        /// Sent through the formatter as object, so its runtime type must be serializable and
        /// loadable on the receiving side.
        /// </summary>
        public object PropertyValue { get; set; }

        /// <summary>
        /// Constructor.
        /// </summary>
        public SetPSPropertyRqst(string panelId)
            : base(panelId)
        {
            PropertyName = string.Empty;
            // This marker is spelled "noArgs" with a lower-case n, unlike "NoArgs" in the other
            // messages, so a case-sensitive comparison against "NoArgs" does not match it.
            PropertyValue = "noArgs";
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        protected SetPSPropertyRqst(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Serialize specific data.
        /// </summary>
        protected override void BuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            // The name travels under "InfoId", as in NotificationLinkedPropertyChanged, not under
            // "PropertyName" as in the get messages and the set response.
            info.AddValue("InfoId", PropertyName);
            if (PropertyValue != null)
                Debug.Assert(PropertyValue.GetType().IsSerializable, "Object in message is not serializable");
            info.AddValue("value", PropertyValue);
        }

        /// <summary>
        /// Deserialize specific data
        /// </summary>
        protected override void UnbuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            // Must read "InfoId", the key written above.
            PropertyName = info.GetString("InfoId");
            PropertyValue = info.GetValue("value", typeof(object));
        }
    }

    /// <summary>
    /// Message sent to set a value to the PS.
    /// This message is sent to the UI layer. This message is an acknowledge that
    /// the property has been set successfully.
    /// </summary>
    [Serializable()]
    public class SetPSPropertyRsp : UIDtmResponseMessage
    {
        public string PropertyName { get; set; }
        /// <summary>
        /// Defaults to false, so a response whose flag is never set reads as a failure.
        /// </summary>
        public bool Success { get; set; }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="panelId">Create message with given panel id.</param>
        public SetPSPropertyRsp(string panelId)
            : base(panelId)
        {
            PropertyName = string.Empty;
        }

        /// <summary>
        /// Constructor 
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        protected SetPSPropertyRsp(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Serialize specific data
        /// </summary>
        protected override void BuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("PropertyName", PropertyName);
            info.AddValue("Success", Success);
        }

        /// <summary>
        /// Deserialize specific data
        /// </summary>
        protected override void UnbuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            PropertyName = info.GetString("PropertyName");
            Success = info.GetBoolean("Success");
        }
    }

    /// <summary>
    /// Message sent to announce all the UI panels that a PSProperty has changed.
    /// </summary>
    [Serializable()]
    public class NotificationLinkedPropertyChanged : UIDtmEventMessage
    {
        /// <summary>
        /// Starts empty so an unassigned name is sent as an empty string rather than null.
        /// </summary>
        private string propertyName = string.Empty;

        /// <summary>
        ///  Identify the property name
        /// </summary>
        public string PropertyName
        {
            get
            {
                return propertyName;
            }

            set
            {
                propertyName = value;
            }
        }

        /// <summary>
        /// Starts null; serialization swaps a null value for the "NoArgs" marker.
        /// </summary>
        private object propertyValue;

        /// <summary>
        /// The new value associated with the property name
        /// </summary>
        public object PropertyValue
        {
            get
            {
                return propertyValue;
            }

            set
            {
                propertyValue = value;
            }
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="panelId">Create message with given panel id.</param>
        public NotificationLinkedPropertyChanged(string panelId)
            : base(panelId)
        {
        }

        /// <summary>
        /// Constructor 
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        protected NotificationLinkedPropertyChanged(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Serialize specific data
        /// </summary>
        protected override void BuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            // Same "InfoId" key as SetPSPropertyRqst; the read in UnbuildSerializedSpecificData
            // uses it too.
            info.AddValue("InfoId", PropertyName);

            // This writes to the field of the instance being serialized, so after sending,
            // PropertyValue on the sender reads "NoArgs" instead of null, and a receiver never
            // gets null.
            if (propertyValue == null)
            {
                propertyValue = "NoArgs";
            }
            else
            {
                // Checked only in debug builds; in release a non-serializable value reaches the
                // formatter and fails there.
                Debug.Assert(propertyValue.GetType().IsSerializable, "Object in message is not serializable");
            }

            info.AddValue("value", propertyValue);
        }

        /// <summary>
        /// Deserialize specific data
        /// </summary>
        protected override void UnbuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            PropertyName = info.GetString("InfoId");
            // Goes through the property setters; the read yields "NoArgs" where the sender held
            // null.
            PropertyValue = info.GetValue("value", typeof(object));
        }
    }
}
