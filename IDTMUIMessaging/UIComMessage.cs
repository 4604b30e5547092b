using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace IDTMUIMessaging
{
    /// <summary>
    /// Holds a UI message binary-serialised, and gives it back with Deserialize; no message (the GUI manager's
    /// answer for a panel no views file names) is held as no data and given back as null.
    /// </summary>
    [Serializable]
    public class UIComMessage : IUIComMessage
    {
        private readonly byte[] serialisedData;

        public UIComMessage(object message)
        {
            serialisedData = new byte[0];
            if (message == null) return;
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
            if (serialisedData.Length == 0) return null;
            using (MemoryStream stream = new MemoryStream(serialisedData))
            {
                return new BinaryFormatter().Deserialize(stream);
            }
        }
    }
}
