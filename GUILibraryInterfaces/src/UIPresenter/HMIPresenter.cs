/*
 * An abstract GUI-side presenter bound to one panel id and one PanelContainer. Requests go out
 * through the sendUIRequestHandler event, and synchronous calls then block in
 * waitUIResponseHandler for the responses. Initialize, Release, SetInfo and SetPSProperty each
 * send one request and read only the first response. The asyncResult field links SendRequest to
 * WaitResponseSync, so each synchronous send must be followed by its wait before the next send on
 * the same instance. Incoming HMIEventMessages are applied to the panel, with Invoke used when
 * called off the panel's UI thread.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;
using GUILibraryInterfaces.Architecture;
using KernelInterfaces.Techno;
using KernelInterfaces;
using GUILibraryInterfaces.BaseClassContainer;
using GUILibraryInterfaces.LinkerWidgetToPM;
using UIMessagesLibrary.UISpecificMessages;

namespace GUILibraryInterfaces.UIPresenter
{
    public abstract class HMIPresenter : IHMIPresenter
    {
        /// <summary>
        /// Holds the handle from the latest send until WaitResponseSync consumes it and resets it
        /// to null.
        /// </summary>
        public IAsyncResult asyncResult = null;

        /// <summary>
        /// Assigned by Initialize from its argument.
        /// </summary>
        private Dictionary<WidgetProperty, string> PSPropertiesList = null;

        /// <summary>
        /// Every request built here is tagged with this id.
        /// </summary>
        public string panelId = null;
        protected PanelContainer panelContainer;

        /// <summary>
        /// Optional: both help methods do nothing without it, apart from a debug assertion.
        /// </summary>
        public IHelpManager HelpManager { get; set; }

        protected HMIPresenter(string panelId, PanelContainer panelContainer)
        {
            this.panelId = panelId;
            this.panelContainer = panelContainer;
        }

        /// <summary>
        /// Reached through CallBackSendRequestFinished with the responses to a request sent by
        /// SendRequestAsync.
        /// </summary>
        protected abstract void NotifyAsyncRequestFinish(UiResponseMessage[] responseMessages);

        public virtual bool Initialize(Dictionary<WidgetProperty, string> psPropertiesList)
        {
            bool result = false;

            PSPropertiesList = psPropertiesList;

            var initializePresenterRqst = new InitializePresenterRqst(panelId);
            // The request carries the string values of the map. A null map throws
            // NullReferenceException at .Values.
            initializePresenterRqst.listPSPropertiesAttribute = new List<string>(psPropertiesList.Values);

            var UiResponseTabList = SendRequestsSync( new[] 
            {
                initializePresenterRqst,
            });

            // With no response the result stays false. A first response that is not an
            // InitializePresenterRsp throws InvalidCastException.
            if (UiResponseTabList != null) result = ((InitializePresenterRsp)UiResponseTabList[0]).Success;
            return result;
        }


        public virtual bool Release()
        {
            bool result = false;

            var releasePresenterRqst = new ReleasePresenterRqst(panelId);

            var UiResponseTabList = SendRequestsSync(new[] 
            {
                releasePresenterRqst,
            });

            // Same rules as Initialize: false when no response arrives, and a cast failure if the
            // first response has another type.
            if (UiResponseTabList != null) result = ((ReleasePresenterRsp)UiResponseTabList[0]).success;
            return result;
        }

        public virtual void ShowHelp(string helpContext)
        {
            // The assertion only fires in DEBUG builds; in other builds a missing manager silently
            // skips the help.
            Debug.Assert(HelpManager != null);
            if (HelpManager != null) 
            { 
                HelpManager.ShowHelp(panelContainer, helpContext);
            }
        }

		public virtual bool ShowHelp2(string helpContext)
		{
			Debug.Assert(HelpManager != null);
			// A null or empty context also returns false without asking the manager.
			if ( HelpManager != null && !string.IsNullOrEmpty(helpContext) )
			{
				return HelpManager.ShowHelp2(this.panelContainer, helpContext);
			}

			return false;
		}

		/// <summary>
		/// Finds the first ';'-separated segment that starts with "HHID" and returns it without its
		/// first five characters. For example, "A=1;HHID=42;B" gives the segment "HHID=42", which
		/// becomes "42". Segments that only contain "HHID" further in are skipped. A segment of
		/// exactly "HHID" makes Remove throw ArgumentOutOfRangeException. A null TagValue throws
		/// NullReferenceException.
		/// </summary>
		public string ExtractDisplayHelpParams(string TagValue)
        {
            var tabProperties = TagValue.Split(new char[] { ';' });

            foreach (var s in tabProperties)
            {
                if (s.Contains("HHID"))
                {
                    if (!s.StartsWith("HHID", StringComparison.Ordinal))
                    {
                        continue;
                    }
                    return s.Remove(0, 5);
                }
            }
            // No matching segment yields an empty string.
            return "";
        }

		public virtual void SetMessagesFromExternal(UiEventMessage[] eventMessages)
        {
            for (UInt16 i = 0; i < eventMessages.Length; i++)
            {
                // This is an exact type match, so messages of types derived from HMIEventMessage
                // are ignored.
                if (eventMessages[i].GetType() == typeof(HMIEventMessage))
                {
                    var hmiEventMessage = eventMessages[i] as HMIEventMessage;
                    if (hmiEventMessage != null)
                    {
                        switch (hmiEventMessage.HmiEvent)
                        {
                            // The four boolean events cast Value to Boolean, which throws if Value
                            // is not a bool. Invoke runs the setter on the panel's UI thread and
                            // waits for it to finish.
                            case "Visible":
                                if (panelContainer.InvokeRequired)
                                {
                                    panelContainer.Invoke(new MethodInvoker(() =>
                                    {
                                        panelContainer.Visible = (Boolean)hmiEventMessage.Value;
                                    } ));
                                }
                                else
                                    panelContainer.Visible = (Boolean)hmiEventMessage.Value;
                                break;
                            case "Enabled":
                                if (panelContainer.InvokeRequired)
                                {
                                    panelContainer.Invoke(new MethodInvoker(() =>
                                    {
                                        panelContainer.Enabled = (Boolean)hmiEventMessage.Value;
                                    } ));
                                }
                                else
                                    panelContainer.Enabled = (Boolean)hmiEventMessage.Value;
                                break;
                            case "CanBeClosed":
                                if (panelContainer.InvokeRequired)
                                {
                                    panelContainer.Invoke(new MethodInvoker(() =>
                                    {
                                        panelContainer.CanBeClosed = (Boolean)hmiEventMessage.Value;
                                    } ));
                                }
                                else
                                    panelContainer.CanBeClosed = (Boolean)hmiEventMessage.Value;
                                break;
                            case "DisplayWarningBeforeClosing":
                                if (panelContainer.InvokeRequired)
                                {
                                    panelContainer.Invoke(new MethodInvoker(() =>
                                    {
                                        panelContainer.DisplayWarningBeforeClosing = (Boolean)hmiEventMessage.Value;
                                    } ));
                                }
                                else
                                    panelContainer.DisplayWarningBeforeClosing = (Boolean)hmiEventMessage.Value;
                                break;
                            // EDITING_MODE goes through SetPropertyValue rather than
                            // ApplyProperty.
                            case "EDITING_MODE":
                                if (panelContainer.InvokeRequired)
                                {
                                    panelContainer.Invoke( new MethodInvoker(() => 
                                    {
                                        panelContainer.SetPropertyValue("EDITING_MODE",hmiEventMessage.Value);
                                    }));
                                }
                                else
                                    panelContainer.SetPropertyValue("EDITING_MODE",hmiEventMessage.Value);
                                break;
                            default:

                                var propertyNameToBeApplied = hmiEventMessage.HmiEvent;
                               
                                // The unregister test must come first because "UNREGISTER_CLIENT#"
                                // also contains "REGISTER_CLIENT#". For example,
                                // "UNREGISTER_CLIENT#7" maps to "UNREGISTER_CLIENT", and
                                // "REGISTER_CLIENT#7" maps to "REGISTER_CLIENT".
                                if (propertyNameToBeApplied.Contains("UNREGISTER_CLIENT#"))
                                {
                                    propertyNameToBeApplied = "UNREGISTER_CLIENT";
                                }
                                else 
                                {
                                    if (propertyNameToBeApplied.Contains("REGISTER_CLIENT#"))
                                    {
                                        propertyNameToBeApplied = "REGISTER_CLIENT";
                                    }
                                }
                        
                                //default for functional properties
                                var propertyName = propertyNameToBeApplied;

                                // Unlike the cases above, this call is made on the current thread
                                // without checking InvokeRequired.
                                panelContainer.ApplyProperty(propertyName, hmiEventMessage.Value);
                                break;
                        }
                    }
                }
            }
        }

        #region SendRequestMethods

        /// <summary>
        /// Delegate for call backs
        /// </summary>
        /// <param name="param">response received</param>
        private delegate void CallBackSendRequestFinishedDelegate(object[] param);

        /// <summary>
        /// Invoked directly by SendRequest. It must be subscribed before any request, or the call
        /// throws NullReferenceException outside DEBUG builds.
        /// </summary>
        public event ISendUIRequestHandler sendUIRequestHandler;
        /// <summary>
        /// Invoked by WaitResponseSync with the handle from the preceding send.
        /// </summary>
        public event IWaitUIResponseHandler waitUIResponseHandler;

        #endregion

        #region IHMIPresenter Members

        #region SetInfo

        public virtual void SetInfo(string infoId, object value)
        {
            var setInfoRqst = new SetInfoRqst(panelId);
            setInfoRqst.InfoId = infoId;
            setInfoRqst.Value = value;
            // The response is read back to clear the pending handle, but its content is ignored.
            SendRequestsSync(new[] { setInfoRqst });
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// SendRequest
        /// </summary>
        /// <param name="requests"></param>
        /// <returns></returns>
		protected UiResponseMessage[] SendRequestsSync(UiRequestMessage[] requests)
		{
			// Stays null when requests is null or when the send returned no handle.
			UiResponseMessage[] UiResponseTabList = null;
            if (requests != null)
            {
                try
                {
                    bool result = SendRequest(requests, null);

                    if (result)
                    {
                        UiResponseTabList = WaitResponseSync();
                    }
                }
                catch (Exception e)
                {
                    // Any failure in the send or the wait is rethrown as a general Exception, with
                    // the original as the inner exception.
                    throw new Exception("SendRequestSync.Execute Failed", e);
                }
            }
			return UiResponseTabList;
		}

        /// <summary>
        /// SendRequest
        /// </summary>
        /// <param name="requests"></param>
        /// <returns></returns>
        protected void SendRequestAsync(UiRequestMessage[] requests)
        {
            if (requests != null)
            {
                try
                {
                    // The callback is passed so that the responses arrive later through
                    // NotifyAsyncRequestFinish; nothing waits here.
                    CallBackSendRequestFinishedDelegate del = CallBackSendRequestFinished;
                    SendRequest(requests, del);
                }
                catch (Exception e)
                {
                    throw new Exception("SendRequestAsync.Execute Failed", e);
                }
            }
        }

        private void CallBackSendRequestFinished(object[] param)
        {
            // The cast succeeds only if the array passed in is actually a UiResponseMessage[] (or
            // a more derived array); otherwise it throws InvalidCastException.
            var UiResponseMessages = (UiResponseMessage[]) param;
            NotifyAsyncRequestFinish(UiResponseMessages);
        }
        #endregion

        public bool SetPSProperty(string propertyName, object propertyValue)
        {
            bool result = false;

            var setPSPropertyRqst = new SetPSPropertyRqst(panelId);
            setPSPropertyRqst.PropertyName = propertyName;
            setPSPropertyRqst.PropertyValue = propertyValue;

            var requests = new UiRequestMessage[] { setPSPropertyRqst };

            var responses = SendRequestsSync(requests);

            if (responses != null)
            {
                // Only the first response is read, and it must be a SetPSPropertyRsp.
                var setPSPropertyRsp = (SetPSPropertyRsp)responses[0];
                result = setPSPropertyRsp.Success;
            }
            return result;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// SendRequest
        /// </summary>
        /// <param name="requests"></param>
        /// <returns></returns>
		private bool SendRequest(UiRequestMessage[] requests, CallBackSendRequestFinishedDelegate del)
		{
            bool resultat = false;
            Debug.Assert(sendUIRequestHandler != null, "Error, presenter is not subscribe in the HMIManager");

            // A null callback means the caller will wait synchronously; any other value is the
            // async completion target.
            asyncResult = sendUIRequestHandler(this, requests, del);

            if (asyncResult != null)
            {
                // A send counts as successful whenever the handler returned a non-null handle.
                resultat = true;
            }
			return resultat;
		}
        
		private UiResponseMessage[] WaitResponseSync()
		{
			UiResponseMessage[] UiResponseTabList = null;

            // The handle is cleared after waiting, so a second wait without a new send returns
            // null.
            if (asyncResult != null)
            {
                UiResponseTabList = waitUIResponseHandler(this, asyncResult);
                asyncResult = null;
            }

			return UiResponseTabList;
		}

		#endregion
    }
}
