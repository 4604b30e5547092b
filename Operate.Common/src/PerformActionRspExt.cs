using System;
using System.Runtime.Serialization;
using UIMessagesLibrary.UISpecificMessages;

namespace Operate.Common
{
    /// <summary>
    /// Perform Action response message.
    /// </summary>
    [Serializable]
    public class PerformActionRspExt : PerformActionRsp
    {
        /// <summary>
        /// Initializes a new instance of the PerformActionRspExt class
        /// </summary>
        /// <param name="panelId">Panel Id.</param>
        public PerformActionRspExt(string panelId)
            : base(panelId)
        {
            // A new response carries no result until one is assigned.
            this.Result = null;
        }

        /// <summary>
        /// Gets  or sets the Result.
        /// </summary>
        public object Result { get; set; }

        #region Serialization

        /// <summary>
        /// Initializes a new instance of the PerformActionRspExt class
        /// </summary>
        /// <param name="info">Serialization info</param>
        /// <param name="context">Streaming context</param>
        protected PerformActionRspExt(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Builds the serialized specific data
        /// </summary>
        /// <param name="info">Serialization info</param>
        /// <param name="context">Streaming context</param>
        protected override void BuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            // The "Result" key must match the one read back in UnbuildSerializedSpecificData, or
            // deserialization fails to find the entry.
            info.AddValue("Result", this.Result);
        }

        /// <summary>
        /// Unbuilds the serialized specific data
        /// </summary>
        /// <param name="info">Serialization info</param>
        /// <param name="context">Streaming context</param>
        protected override void UnbuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            // Read back as object, so the stored Result must itself be serializable for the round
            // trip to work; null is stored and restored as null.
            this.Result = info.GetValue("Result", typeof(object));
        }

        #endregion
    }
   
}
