using UIMessagesLibrary.UIBaseMessages;
using System;
using System.Runtime.Serialization;

/// <summary>
/// Test messages exchanged between UI modules and the UIFramework
/// </summary>
namespace UIMessagesLibrary.UISpecificMessages
{
    /// <summary>
    /// Test Message sent back by the UI panel to the UIFramework
    /// </summary>
    [Serializable()]
    public class UITestPresenterRequest : UIDtmRequestMessage
    {
        /// <summary>
        /// Public field rather than property; it is the only data this message adds and may be
        /// null.
        /// </summary>
        public string message;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
		protected UITestPresenterRequest(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        /// <summary>
        /// message is stored as given, including null; AddValue accepts null and GetString then
        /// returns null.
        /// </summary>
        public UITestPresenterRequest(string panelId, string message) : base(panelId)
        {
            this.message = message;
        }

        /// <summary>
        /// Serialize specific data
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        protected override void BuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            // All three test messages use the key "uiMessage", so the reads must keep that exact
            // name.
            info.AddValue("uiMessage", message);
        }

        /// <summary>
        /// Deserialize specific data
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        protected override void UnbuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            message = info.GetString("uiMessage");
        }
    }

    /// <summary>
    /// Test Message sent back by the UI panel to the UIFramework
    /// </summary>
    [Serializable()]
    public class UITestPresenterResponse : UIDtmResponseMessage
    {
        public string message;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        protected UITestPresenterResponse(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        /// <summary>
        /// As with the request, a null message goes through unchanged.
        /// </summary>
        public UITestPresenterResponse(string panelId, string message) : base(panelId)
        {
            this.message = message;
        }

        /// <summary>
        /// Serialize specific data
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        protected override void BuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("uiMessage", message);
        }

        /// <summary>
        /// Deserialize specific data
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        protected override void UnbuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            message = info.GetString("uiMessage");
        }
    }

    /// <summary>
    /// Test Message sent back by the UI model to the UIFramework
    /// </summary>
    [Serializable()]
    public class UITestEventMessage : UIDtmEventMessage
    {
        /// <summary>
        /// Initialized to null explicitly; the public constructor overwrites it with the caller's
        /// value.
        /// </summary>
        public string message = null;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        protected UITestEventMessage(SerializationInfo info, StreamingContext context) : base(info, context)
        {

        }
        public UITestEventMessage(string panelId, string message) : base(panelId)
        {
            this.message = message;
        }

        /// <summary>
        /// Serialize specific data
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        protected override void BuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            // Keys are matched exactly; GetString below throws SerializationException if
            // "uiMessage" was not written.
            info.AddValue("uiMessage", message);
        }

        /// <summary>
        /// Deserialize specific data
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        protected override void UnbuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            message = info.GetString("uiMessage");
        }
    }
}
