using System;
using System.Runtime.Serialization;
using UIMessagesLibrary.UIBaseMessages;

/// <summary>
/// Interface to be used between UI modules to get the help to show
/// </summary>
namespace UIMessagesLibrary.UISpecificMessages
{
    /// <summary>
    /// Message sent by the HMI manager to get the help of a device.
    /// </summary>
    [Serializable()]
    public class GetHelpDataRqst : UIDtmRequestMessage
    {
        /// <summary>Id of the device.</summary>
        public string DeviceID { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        public GetHelpDataRqst(string panelId)
            : base(panelId)
        {
        }

        /// <summary>
        /// Constructor for deserialization
        /// </summary>
        protected GetHelpDataRqst(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Serialize specific data
        /// </summary>
        protected override void BuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("DeviceID", DeviceID);
        }

        /// <summary>
        /// Deserialize specific data
        /// </summary>
        protected override void UnbuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            DeviceID = info.GetString("DeviceID");
        }
    }

    /// <summary>
    /// Response to the GetHelpDataRqst message.
    /// </summary>
    [Serializable()]
    public class GetHelpDataRsp : UIDtmResponseMessage
    {
        /// <summary>Help file.</summary>
        public string FilePath { get; set; }

        /// <summary>Type of navigation in the help file.</summary>
        public int HelpNavigator { get; set; }

        /// <summary>Keyword of the help context.</summary>
        public string HelpContext { get; set; }

        /// <summary>Type of the help context.</summary>
        public string MimeType { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        public GetHelpDataRsp(string panelId)
            : base(panelId)
        {
        }

        /// <summary>
        /// Constructor for deserialization
        /// </summary>
        protected GetHelpDataRsp(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Serialize specific data
        /// </summary>
        protected override void BuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("FilePath", FilePath);
            info.AddValue("HelpNavigator", HelpNavigator);
            info.AddValue("HelpContext", HelpContext);
            info.AddValue("MimeType", MimeType);
        }

        /// <summary>
        /// Deserialize specific data
        /// </summary>
        protected override void UnbuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            FilePath = info.GetString("FilePath");
            HelpNavigator = info.GetInt32("HelpNavigator");
            HelpContext = info.GetString("HelpContext");
            MimeType = info.GetString("MimeType");
        }
    }

    /// <summary>
    /// Message sent by the HMI manager to know if the context help is shown.
    /// </summary>
    [Serializable()]
    public class GetShowHelpRqst : UIDtmRequestMessage
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public GetShowHelpRqst(string panelId)
            : base(panelId)
        {
        }

        /// <summary>
        /// Constructor for deserialization
        /// </summary>
        protected GetShowHelpRqst(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }

    /// <summary>
    /// Response to the GetShowHelpRqst message.
    /// </summary>
    [Serializable()]
    public class GetShowHelpRsp : UIDtmResponseMessage
    {
        /// <summary>True when the context help is shown.</summary>
        public bool ShowHelp { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        public GetShowHelpRsp(string panelId)
            : base(panelId)
        {
        }

        /// <summary>
        /// Constructor for deserialization
        /// </summary>
        protected GetShowHelpRsp(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Serialize specific data
        /// </summary>
        protected override void BuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("ShowHelp", ShowHelp);
        }

        /// <summary>
        /// Deserialize specific data
        /// </summary>
        protected override void UnbuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            ShowHelp = info.GetBoolean("ShowHelp");
        }
    }

    /// <summary>
    /// Message sent by the HMI manager to get the help context of a panel.
    /// </summary>
    [Serializable()]
    public class GetHelpContextByPanelIdRqst : UIDtmRequestMessage
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public GetHelpContextByPanelIdRqst(string panelId)
            : base(panelId)
        {
        }

        /// <summary>
        /// Constructor for deserialization
        /// </summary>
        protected GetHelpContextByPanelIdRqst(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }

    /// <summary>
    /// Response to the GetHelpContextByPanelIdRqst message.
    /// </summary>
    [Serializable()]
    public class GetHelpContextByPanelIdRsp : UIDtmResponseMessage
    {
        /// <summary>Help context of the panel.</summary>
        public string HelpContext { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        public GetHelpContextByPanelIdRsp(string panelId)
            : base(panelId)
        {
        }

        /// <summary>
        /// Constructor for deserialization
        /// </summary>
        protected GetHelpContextByPanelIdRsp(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Serialize specific data
        /// </summary>
        protected override void BuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("HelpContext", HelpContext);
        }

        /// <summary>
        /// Deserialize specific data
        /// </summary>
        protected override void UnbuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            HelpContext = info.GetString("HelpContext");
        }
    }
}
