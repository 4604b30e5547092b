using System;

namespace KernelInterfaces.Techno
{
    /// <summary>
    /// Sends a presenter's requests; null means nothing was sent.
    /// </summary>
    public delegate IAsyncResult ISendUIRequestHandler(object sender, UiRequestMessage[] requests, Delegate callback);
}
