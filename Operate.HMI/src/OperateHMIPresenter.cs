/*
 * Turns the operate panel's calls into request messages tagged with the panel id and sends them
 * through the base presenter. For answered requests it unpacks the value or result of the first
 * response. Events coming back are routed by id to the panel's control-value, synchronization and
 * refresh setters, and any other message goes to the base handler. Answers to requests sent
 * without waiting are dropped.
 */
using GUILibraryInterfaces.UIPresenter;
using KernelInterfaces.Techno;
using Operate.Common;
using UIMessagesLibrary.UISpecificMessages;

namespace Operate.HMI
{
    /// <summary>
    /// View-side presenter of the operate panel: sends the panel's requests to its business presenter by message id
    /// and hands the business side's events back to the panel.
    /// </summary>
    public class OperateHMIPresenter : HMIPresenter
    {
        /// <summary>
        /// Kept as OperatePanel so the event handler can call its SetControlValue, SetSyncStatus
        /// and SetRefreshStatus.
        /// </summary>
        private readonly OperatePanel panel;

        public OperateHMIPresenter(string panelId, OperatePanel panel)
            : base(panelId, panel)
        {
            this.panel = panel;
        }

        /// <summary>Gets an information; null when no answer comes.</summary>
        public object SendGetInfoRequest(string infoId)
        {
            UiResponseMessage[] responses = SendRequestsSync(new UiRequestMessage[] { new GetInfoRqst(this.panelId) { InfoId = infoId } });
            // Only the first response is read. A null or empty array, or a first response of
            // another type, gives null, so null can also mean that the information's own value was
            // null.
            GetInfoRsp response = responses != null && responses.Length > 0 ? responses[0] as GetInfoRsp : null;
            return response != null ? response.Value : null;
        }

        /// <summary>Performs an action and gives back its result; null when no answer comes.</summary>
        public object SendPerformActionRequest(string actionId, object arguments)
        {
            UiResponseMessage[] responses = SendRequestsSync(new UiRequestMessage[] { new PerformActionRqst(this.panelId) { ActionId = actionId, Arguments = arguments } });
            // Unpacked the same way as for information: a null or empty answer, or a first
            // response that is not a PerformActionRspExt, gives null.
            PerformActionRspExt response = responses != null && responses.Length > 0 ? responses[0] as PerformActionRspExt : null;
            return response != null ? response.Result : null;
        }

        /// <summary>Performs an action without waiting for its answer.</summary>
        public void SendPerformActionRequestAsync(string actionId, object arguments)
        {
            SendRequestAsync(new UiRequestMessage[] { new PerformActionRqst(this.panelId) { ActionId = actionId, Arguments = arguments } });
        }

        /// <summary>Sets an information.</summary>
        public void SendSetInfoRequest(string infoId, object value)
        {
            // Waits for the answer but ignores it, so the caller is not told whether the write
            // succeeded.
            SendRequestsSync(new UiRequestMessage[] { new SetInfoRqst(this.panelId) { InfoId = infoId, Value = value } });
        }

        public override void SetMessagesFromExternal(UiEventMessage[] eventMessages)
        {
            foreach (UiEventMessage message in eventMessages)
            {
                // A message that is not an HMIEventMessage, or that carries another event id, goes
                // to the base handler on its own, so messages keep their order.
                HMIEventMessage hmiEvent = message as HMIEventMessage;
                if (hmiEvent != null && hmiEvent.HmiEvent == MessageIds.Event.SetControlValue)
                {
                    this.panel.SetControlValue(hmiEvent.Value);
                }
                else if (hmiEvent != null && hmiEvent.HmiEvent == MessageIds.Event.SetSynchronizedValue)
                {
                    this.panel.SetSyncStatus(hmiEvent.Value);
                }
                else if (hmiEvent != null && hmiEvent.HmiEvent == MessageIds.Event.SetRefreshTimeStampValue)
                {
                    this.panel.SetRefreshStatus(hmiEvent.Value);
                }
                else
                {
                    base.SetMessagesFromExternal(new[] { message });
                }
            }
        }

        /// <summary>
        /// Left empty, so the responses to SendPerformActionRequestAsync are discarded.
        /// </summary>
        protected override void NotifyAsyncRequestFinish(UiResponseMessage[] responseMessages)
        {
        }
    }
}
