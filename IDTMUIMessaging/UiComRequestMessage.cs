using System;
using KernelInterfaces.Techno;

namespace IDTMUIMessaging
{
    /// <summary>
    /// A screen's request on its way to the DTM.
    /// </summary>
    [Serializable]
    public class UiComRequestMessage : UIComMessage
    {
        public UiComRequestMessage(UiRequestMessage request) : base(request)
        {
        }

        public UiComRequestMessage(byte[] serialisedData) : base(serialisedData)
        {
        }
    }
}
