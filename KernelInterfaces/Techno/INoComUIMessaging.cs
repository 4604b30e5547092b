/*
 * Sends requests to the business side in the same process as a Begin/End pair, and registers
 * callbacks that receive its events as UiEventMessage arrays.
 */
using System;

namespace KernelInterfaces.Techno
{
    /// <summary>
    /// Messaging in the same process, without COM marshalling.
    /// </summary>
    public interface INoComUIMessaging
    {
        void RegisterNoComUICallbackMessaging(INoComUICallBackMessaging noComUICallBackMessaging);

        void UnregisterNoComUICallbackMessaging(INoComUICallBackMessaging noComUICallBackMessaging);

        IAsyncResult BeginSendNoComMessages(UiRequestMessage[] requests);

        /// <summary>
        /// ApartmentUiMessaging waits on the result's AsyncWaitHandle before this call, running the
        /// callbacks delivered meanwhile.
        /// </summary>
        UiResponseMessage[] EndSendNoComMessages(IAsyncResult asyncResult);
    }
}
