using System;
using System.Runtime.Serialization;

namespace KernelInterfaces.Techno
{
    /// <summary>
    /// Base of every response message between the screens and the business side. It crosses that
    /// boundary serialised, with the id of its panel.
    /// </summary>
    [Serializable]
    public abstract class UiResponseMessage : ISerializable
    {
        public string PanelId { get; set; }

        protected UiResponseMessage(string panelId)
        {
            PanelId = panelId;
        }

        protected UiResponseMessage(SerializationInfo info, StreamingContext context)
        {
            PanelId = info.GetString("PanelId");
        }

        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("PanelId", PanelId);
        }
    }
}
