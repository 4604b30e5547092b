using System;
using KernelInterfaces.Techno;

namespace IDTMUIMessaging
{
    /// <summary>
    /// The DTM's response or event on its way to the screens.
    /// </summary>
    [Serializable]
    public class UiComResponseMessage : UIComMessage
    {
        public UiComResponseMessage(UiResponseMessage response) : base(response)
        {
        }

        public UiComResponseMessage(byte[] serialisedData) : base(serialisedData)
        {
        }
    }
}
