using System;

namespace KernelInterfaces.Techno
{
    /// <summary>
    /// Waits for the responses to requests sent by ISendUIRequestHandler.
    /// </summary>
    public delegate UiResponseMessage[] IWaitUIResponseHandler(object sender, IAsyncResult asyncResult);
}
