/*
 * Handles the requests of screens that run in the same process as the business side.
 * TreatUiRequestMessages answers a batch with one response per request, in the same order. Each
 * request is routed by its runtime type to the matching IGUIManager method, and the remaining
 * types go to the business presenter. No-COM callbacks subscribe to DtmSpecificEventOccured to
 * receive business events.
 */
using System;
using KernelInterfaces.Techno;
using UIMessagesLibrary.UISpecificMessages;

namespace GUIManager.UIMessenger
{
    /// <summary>
    /// The screens of the same process: each batch of requests runs on the executor's worker, one
    /// response per request and in the same order.
    /// </summary>
    public partial class BusinessUIMessaging : INoComUIMessaging
    {
        public bool IsMultiProc
        {
            // Always false, because the screens share the business process.
            get { return false; }
        }

        private UiResponseMessage[] TreatUiRequestMessages(UiRequestMessage[] requests)
        {
            UiResponseMessage[] responses = new UiResponseMessage[requests.Length];
            // Requests are treated one after another. An exception from one leaves the rest
            // untreated and propagates to the caller, and an empty batch gives an empty response
            // array.
            for (int i = 0; i < requests.Length; i++)
            {
                responses[i] = TreatUiRequestMessage(requests[i]);
            }
            return responses;
        }

        /// <summary>
        /// Requests that no case names go to the business presenter of their panel.
        /// </summary>
        private UiResponseMessage TreatUiRequestMessage(UiRequestMessage request)
        {
            // Cases are tried top to bottom and the first matching type wins; a null request
            // matches no type pattern and falls to the default case.
            switch (request)
            {
                case RegisterViewRqst rqst: return guiManager.RegisterView(rqst);
                case UnRegisterViewRqst rqst: return guiManager.UnRegisterView(rqst);
                case InitializePresenterRqst rqst: return guiManager.InitilaizeBusinessPresenter(rqst);
                case ReleasePresenterRqst rqst: return guiManager.ReleaseBusinessPresenter(rqst);
                case ExecuteSyncActionRqst rqst: return guiManager.ExecuteSyncWidgetAction(rqst);
                case OnExecuteAsyncActionRqst rqst: return guiManager.ExecuteAsyncWidgetAction(rqst);
                case SetPSPropertyRqst rqst: return guiManager.SetPSPropertyValue(rqst);
                case GetListFunctionnalPropertiesRqst rqst: return guiManager.GetFunctionnalProperties(rqst);
                case GetUserDataRqst rqst: return guiManager.GetUserData(rqst);
                // These three IGUIManager methods take the base type, so the request is passed as
                // it came and the pattern only tests its type.
                case GetHelpDataRqst _: return guiManager.GetHelpData(request);
                case GetShowHelpRqst _: return guiManager.GetShowHelpData(request);
                case GetFromExtraDataPMRqst _: return guiManager.GetFromExtraDataPM(request);
                case GetHelpContextByPanelIdRqst rqst: return guiManager.GetHelpContextByPanelId(rqst);
                case SetDialogResultRqst rqst: return guiManager.SetDialogResult(rqst);
                default: return guiManager.SendRequestsToBusinessPresenter(request);
            }
        }

        #region INoComUIMessaging members

        public void RegisterNoComUICallbackMessaging(INoComUICallBackMessaging noComUICallBackMessaging)
        {
            // Delegate subscription: registering the same callback twice delivers each event twice
            // until it is unregistered twice.
            this.DtmSpecificEventOccured += noComUICallBackMessaging.DtmNoComEventOccured;
        }

        public void UnregisterNoComUICallbackMessaging(INoComUICallBackMessaging noComUICallBackMessaging)
        {
            this.DtmSpecificEventOccured -= noComUICallBackMessaging.DtmNoComEventOccured;
        }

        public IAsyncResult BeginSendNoComMessages(UiRequestMessage[] requests)
        {
            // No callback and no state are passed; the responses are read by handing the returned
            // IAsyncResult to EndSendNoComMessages.
            return BeginSendMessages(requests, null, null);
        }

        public UiResponseMessage[] EndSendNoComMessages(IAsyncResult asyncResult)
        {
            return EndSendMessages(asyncResult);
        }

        #endregion
    }
}
