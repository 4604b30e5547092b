using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace IDTMUIMessaging
{
    /// <summary>
    /// Holds a UI message binary-serialised, and gives it back with Deserialize.
    /// </summary>
    [Serializable]
    public class UIComMessage : IUIComMessage
    {
        private readonly byte[] serialisedData;

        public UIComMessage(object message)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                new BinaryFormatter().Serialize(stream, message);
                serialisedData = stream.ToArray();
            }
        }

        public UIComMessage(byte[] serialisedData)
        {
            this.serialisedData = serialisedData;
        }

        public object GetSerialisedData()
        {
            return serialisedData;
        }

        public object Deserialize()
        {
            using (MemoryStream stream = new MemoryStream(serialisedData))
            {
                return new BinaryFormatter().Deserialize(stream);
            }
        }
    }
}
