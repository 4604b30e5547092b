/*
 * Runs batches of UI request messages through a MessageExecutor using the Begin/End asynchronous
 * pattern, and relays events from the GUI manager to its own DtmSpecificEventOccured event. The
 * constructor subscribes to the manager's event and starts the executor; BeginSendMessages queues
 * a batch, EndSendMessages returns that batch's responses, and Stop ends the executor. The
 * finalizer removes the subscription.
 */
using System;
using System.Diagnostics;

using KernelInterfaces.Techno;

using GUIManager.Manager;
using GUIManager.Helper;

using ArchitectureLayer.Messages;
using ArchitectureLayer.Services;
using ArchitectureLayer.Architecture;
using GUILibraryInterfaces.Common;
using UIMessagesLibrary;
using UIMessagesLibrary.UISpecificMessages;
using ArchitectureLayer.Architecture.Attributes;
using GUILibraryInterfaces.UIPresenter;

namespace GUIManager.UIMessenger
{
    public partial class BusinessUIMessaging : IAKUIMessaging
    {


        #region Private Fields


        // message handling
        private readonly MessageExecutor uiMessagesExecutor;
        private readonly IGUIManager guiManager;

        /// <summary>
        /// Signature that TreatUiRequestMessages must match to be queued on the executor: a request
        /// batch in, a response batch out.
        /// </summary>
        private delegate UiResponseMessage[] TreatUiRequestMessageDelegate(UiRequestMessage[] param);

        #endregion


        #region Public Interface


        public BusinessUIMessaging(IGUIManager theguiManager)
        {
            if (theguiManager == null) throw new ArgumentNullException("theguiManager");

            this.guiManager = theguiManager;
            // From here on, every DtmEventOccured raised by the manager reaches
            // NotifyDtmEventOccured.
            this.guiManager.DtmEventOccured += NotifyDtmEventOccured;

            this.uiMessagesExecutor = new MessageExecutor();
            // The executor is started once here and keeps running until Stop.
            uiMessagesExecutor.Start("GUIManager.UIMessaging");
        }

        ~BusinessUIMessaging()
        {
            this.guiManager.DtmEventOccured -= NotifyDtmEventOccured;
        }

        #endregion


        #region IAKUIMessaging members     


        #region Send Messages methods

        /// <summary>
        /// The callback is passed on only when it is an AsyncCallback; any other delegate type
        /// becomes null. The requests array goes in as the single argument of
        /// TreatUiRequestMessages.
        /// </summary>
        public IAsyncResult BeginSendMessages(UiRequestMessage[] requests, Delegate callback, Object asyncState)
        {
            IAsyncResult result = null;

            TreatUiRequestMessageDelegate tui = TreatUiRequestMessages;

            result = this.uiMessagesExecutor.ExecuteAsync(tui, callback as AsyncCallback, asyncState, new object[] { requests });

            return result;
        }

        public void CancelSendMessages(IAsyncResult asyncResult)
        {
            this.uiMessagesExecutor.CancelExecute(asyncResult);
        }

        public UiResponseMessage[] EndSendMessages(IAsyncResult asyncResult)
        {
            Debug.WriteLine("EndSendMessages ... " + asyncResult);
            // Expects an IAsyncResult returned by BeginSendMessages; the executor's result is cast
            // to the response array.
            return (UiResponseMessage[])this.uiMessagesExecutor.EndExecute(asyncResult);
        }

        #endregion


        #region Notify Messages methods

        public event KernelInterfaces.Techno.DtmEventOccuredEventHandler DtmSpecificEventOccured;

        /// <summary>
        /// With no subscribers the events are dropped.
        /// </summary>
        public void NotifyDtmEventOccured(params UiEventMessage[] eventMessages)
        {
            if (this.DtmSpecificEventOccured != null)
            {
                this.DtmSpecificEventOccured(eventMessages);
            }
        }

        #endregion


        /// <summary>
        /// Stops only the executor; the event subscription stays in place until the finalizer
        /// removes it.
        /// </summary>
        public void Stop()
        {
            this.uiMessagesExecutor.Stop();
        }

        #endregion


    }
}
