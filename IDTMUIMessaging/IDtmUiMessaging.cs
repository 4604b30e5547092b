using System;

namespace IDTMUIMessaging
{
    /// <summary>
    /// Reports the progress of the messages being sent.
    /// </summary>
    public delegate void ProgressCallback(int progress);

    /// <summary>
    /// The DTM side of the bridge: the screens send their requests through it and register to
    /// receive its events.
    /// </summary>
    public interface IDtmUiMessaging
    {
        IAsyncResult BeginSendMessages(UiComRequestMessage[] comRequests, ProgressCallback progress, bool callbackSendCompleteIsNeeded, object asyncState);

        void CancelSendMessages(IAsyncResult asyncResult);

        void EndSendMessages(IAsyncResult asyncResult, out IUIComMessage[] pComResponses);

        void RegisterUICallbackMessaging(IDtmUICallbackMessaging callbackMessaging);

        void UnRegisterUICallbackMessaging(IDtmUICallbackMessaging callbackMessaging);
    }

    /// <summary>
    /// The screen side of the bridge: receives the DTM's events and asynchronous responses.
    /// </summary>
    public interface IDtmUICallbackMessaging
    {
        string Id { get; }

        void DtmEventOccured(IUIComMessage[] eventComMessages);

        void DtmAsynchronousResponseOccured(IUIComMessage eventComMessages);
    }
}
