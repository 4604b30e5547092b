using System;

namespace KernelInterfaces.Techno
{
    /// <summary>
    /// Carries the screens' requests to the business side and its events back.
    /// </summary>
    public interface IAKUIMessaging
    {
        bool IsMultiProc { get; }

        IAsyncResult BeginSendMessages(UiRequestMessage[] requests, Delegate callback, object asyncState);

        void CancelSendMessages(IAsyncResult asyncResult);

        UiResponseMessage[] EndSendMessages(IAsyncResult asyncResult);

        event DtmEventOccuredEventHandler DtmSpecificEventOccured;
    }
}
