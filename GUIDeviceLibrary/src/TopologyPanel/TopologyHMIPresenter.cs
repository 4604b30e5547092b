/*
 * Presenter for a topology panel that asks the kernel questions and commands through synchronous
 * UI request messages and passes the kernel's "Enabled" event on to the panel's OK button. Each
 * query builds one request tagged with this.panelId, sends it with base.SendRequestsSync and reads
 * the first response entry. A null response gives false. Incoming events are filtered by exact
 * message type, and responses to asynchronous requests are ignored.
 */
namespace GUIDeviceLibrary.TopologyPanel
{
    using GUILibraryInterfaces.BaseClassContainer;
    using GUILibraryInterfaces.UIPresenter;
    using UIMessagesLibrary.UISpecificMessages;
   
    public class TopologyHMIPresenter : HMIPresenter
    {
        public TopologyHMIPresenter(string panelId, PanelContainer panelContainer) : 
            base(panelId, panelContainer)
        {
        }

        public bool IsPS3FDT()
        {
            bool ret = false;
            GetInfoRqst request = new GetInfoRqst(this.panelId);
            request.InfoId = "IsPS3FDT";

            var response = base.SendRequestsSync(new KernelInterfaces.Techno.UiRequestMessage[] { request });
            if (response != null)
            {
                // Value is unboxed straight to bool, so the kernel must answer this InfoId with a
                // boolean, or an InvalidCastException is thrown.
                ret = (bool)((GetInfoRsp)response[0]).Value;
            }
            
            return ret;
        }

        public bool CreationModeActivated()
        {
            bool ret = false;
            GetInfoRqst request = new GetInfoRqst(this.panelId);
            request.InfoId = "CreationModeActivated";

            var response = base.SendRequestsSync(new KernelInterfaces.Techno.UiRequestMessage[] { request });
            if (response != null)
            {
                ret = (bool)((GetInfoRsp)response[0]).Value;
            }

            return ret;
        }

        public bool ApplyTopology()
        {
            bool ret = false;
            PerformActionRqst request = new PerformActionRqst(this.panelId);
            request.ActionId = "ApplyTopology";

            var response = base.SendRequestsSync(new KernelInterfaces.Techno.UiRequestMessage[] { request });
            if (response != null)
            {
                // Success of the first response is returned as is, so a null response and a failed
                // action both read as false.
                ret = ((PerformActionRsp)response[0]).Success;
            }

            return ret;
        }

        public override void SetMessagesFromExternal(KernelInterfaces.Techno.UiEventMessage[] eventMessages)
        {
            for (ushort i = 0; i < eventMessages.Length; i++)
            {
                // The check uses exact type equality, so types derived from HMIEventMessage are
                // skipped, not handled.
                if (eventMessages[i].GetType() == typeof(UIMessagesLibrary.UISpecificMessages.HMIEventMessage))
                {
                    if (((UIMessagesLibrary.UISpecificMessages.HMIEventMessage)eventMessages[i]).HmiEvent == "Enabled")
                    {
                        bool value = (bool)((UIMessagesLibrary.UISpecificMessages.HMIEventMessage)eventMessages[i]).Value;
                        ((ITopologyPanel)this.panelContainer).SetOKButtonState(value);
                    }
                }
            }
        }

        /// <summary>
        /// Left empty because this presenter sends only synchronous requests, so there are no
        /// asynchronous results to handle.
        /// </summary>
        protected override void NotifyAsyncRequestFinish(KernelInterfaces.Techno.UiResponseMessage[] responseMessages)
        {
        }
    }
}
