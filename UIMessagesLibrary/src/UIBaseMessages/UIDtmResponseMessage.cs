using System;
using System.Runtime.Serialization;
using KernelInterfaces.Techno;

namespace UIMessagesLibrary.UIBaseMessages
{
    /// <summary>
    /// Base of the response messages of this library. Serialisation writes the panel id, then the
    /// common data, then the specific data; deserialisation reads them back in that order.
    /// </summary>
    [Serializable()]
    public abstract class UIDtmResponseMessage : UiResponseMessage
    {
        /// <summary>
        /// Constructor
        /// </summary>
        protected UIDtmResponseMessage(string panelId)
            : base(panelId)
        {
        }

        /// <summary>
        /// Constructor for deserialization
        /// </summary>
        protected UIDtmResponseMessage(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            UnbuildSerializedCommonData(info, context);
            UnbuildSerializedSpecificData(info, context);
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            BuildSerializedCommonData(info, context);
            BuildSerializedSpecificData(info, context);
        }

        protected virtual void BuildSerializedCommonData(SerializationInfo info, StreamingContext context)
        {
        }

        protected virtual void UnbuildSerializedCommonData(SerializationInfo info, StreamingContext context)
        {
        }

        protected virtual void BuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
        }

        protected virtual void UnbuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
        }
    }
}
