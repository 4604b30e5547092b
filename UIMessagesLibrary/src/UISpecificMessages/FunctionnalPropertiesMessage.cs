using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using UIMessagesLibrary.UIBaseMessages;

/// <summary>
/// Interface to be used between UI modules to read the functional properties of a panel
/// </summary>
namespace UIMessagesLibrary.UISpecificMessages
{
    /// <summary>
    /// Message sent by the HMI manager to get the functional properties of a panel.
    /// </summary>
    [Serializable()]
    public class GetListFunctionnalPropertiesRqst : UIDtmRequestMessage
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public GetListFunctionnalPropertiesRqst(string panelId)
            : base(panelId)
        {
        }

        /// <summary>
        /// Constructor for deserialization
        /// </summary>
        protected GetListFunctionnalPropertiesRqst(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }

    /// <summary>
    /// Response to the GetListFunctionnalPropertiesRqst message.
    /// </summary>
    [Serializable()]
    public class GetListFunctionnalPropertiesRsp : UIDtmResponseMessage
    {
        /// <summary>Functional properties by name.</summary>
        public Dictionary<string, object> FunctionalPropertiesDico { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        public GetListFunctionnalPropertiesRsp(string panelId)
            : base(panelId)
        {
        }

        /// <summary>
        /// Constructor for deserialization
        /// </summary>
        protected GetListFunctionnalPropertiesRsp(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Serialize specific data
        /// </summary>
        protected override void BuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("FunctionalPropertiesDico", FunctionalPropertiesDico);
        }

        /// <summary>
        /// Deserialize specific data
        /// </summary>
        protected override void UnbuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            FunctionalPropertiesDico = (Dictionary<string, object>)info.GetValue("FunctionalPropertiesDico", typeof(Dictionary<string, object>));
        }
    }
}
