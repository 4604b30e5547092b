using System;
using System.Runtime.Serialization;
using UIMessagesLibrary.UIBaseMessages;

/// <summary>
/// Interface to be used between UI modules to exchange the data of a dialog box
/// </summary>
namespace UIMessagesLibrary.UISpecificMessages
{
    /// <summary>
    /// Message sent by the HMI manager to get the user data of a dialog box.
    /// </summary>
    [Serializable()]
    public class GetUserDataRqst : UIDtmRequestMessage
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public GetUserDataRqst(string panelId)
            : base(panelId)
        {
        }

        /// <summary>
        /// Constructor for deserialization
        /// </summary>
        protected GetUserDataRqst(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }

    /// <summary>
    /// Response to the GetUserDataRqst message.
    /// </summary>
    [Serializable()]
    public class GetUserDataRsp : UIDtmResponseMessage
    {
        /// <summary>User data of the dialog box.</summary>
        public object[] UserData { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        public GetUserDataRsp(string panelId)
            : base(panelId)
        {
        }

        /// <summary>
        /// Constructor for deserialization
        /// </summary>
        protected GetUserDataRsp(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Serialize specific data
        /// </summary>
        protected override void BuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("UserData", UserData);
        }

        /// <summary>
        /// Deserialize specific data
        /// </summary>
        protected override void UnbuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            UserData = (object[])info.GetValue("UserData", typeof(object[]));
        }
    }

    /// <summary>
    /// Message sent by the HMI manager to give the result of a dialog box to its presenter.
    /// </summary>
    [Serializable()]
    public class SetDialogResultRqst : UIDtmRequestMessage
    {
        /// <summary>Result of the dialog box.</summary>
        public object[] DialogResult { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        public SetDialogResultRqst(string panelId)
            : base(panelId)
        {
        }

        /// <summary>
        /// Constructor for deserialization
        /// </summary>
        protected SetDialogResultRqst(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Serialize specific data
        /// </summary>
        protected override void BuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("DialogResult", DialogResult);
        }

        /// <summary>
        /// Deserialize specific data
        /// </summary>
        protected override void UnbuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            DialogResult = (object[])info.GetValue("DialogResult", typeof(object[]));
        }
    }

    /// <summary>
    /// Response to the SetDialogResultRqst message.
    /// </summary>
    [Serializable()]
    public class SetDialogResultRsp : UIDtmResponseMessage
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public SetDialogResultRsp(string panelId)
            : base(panelId)
        {
        }

        /// <summary>
        /// Constructor for deserialization
        /// </summary>
        protected SetDialogResultRsp(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
