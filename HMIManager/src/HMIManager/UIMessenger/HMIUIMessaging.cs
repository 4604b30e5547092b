using System;
using KernelInterfaces.Techno;
using UIMessagesLibrary.UISpecificMessages;
using System.Diagnostics;

namespace HMIManager.UIMessenger
{
	/// <summary>
	/// This class is responsible for messaging with the AK.
	/// </summary>
	internal class HMIUIMessaging
	{
		#region Private attributes
		/// <summary>The AK messaging instance.</summary>
		private IAKUIMessaging akUiMessaging;

		/// <summary>Can be an optional messaging interface to enable processing of non Com responses.</summary>
		private INoComUIMessaging noComUIMessaging = null;
		#endregion

		/// <summary>
		/// Event to notify when events are sent from dtm to HMI.
		/// </summary>
		public event DtmEventOccuredEventHandler DtmEventOccured;

		#region Constructors
		/// <summary>
		/// Initializes a new instance of the <see cref="HMIUIMessaging"/> class.
		/// </summary>
		/// <param name="akUiMessaging">The ak ui messaging.</param>
		public HMIUIMessaging( IAKUIMessaging akUiMessaging )
		{
			// Every method dereferences the messaging instance, so a null here fails on the first
			// request rather than at construction in release builds.
			Debug.Assert( akUiMessaging != null );

			// Asynchronous datatransfer mode.
			this.akUiMessaging = akUiMessaging;

			// The no-com interface is optional; when the instance does not implement it this stays
			// null and the no-com send and wait methods throw a NullReferenceException.
			noComUIMessaging = akUiMessaging as INoComUIMessaging;

			// The subscription holds this object alive through the messaging instance until
			// Release removes it.
			akUiMessaging.DtmSpecificEventOccured += new DtmEventOccuredEventHandler( OnSpecificEventOccuredFromDtm );
		}
		#endregion

		#region AKManagers handling methods

		/// <summary>
		/// Send a View Rqst to notify a panel is displayed.
		/// </summary>
		/// <param name="panelId">The panel identifier.</param>
		/// <param name="uiFunctionId">The ui function identifier.</param>
		public IAsyncResult SendUIViewRequestAsync( string panelId,
													int uiFunctionId )
		{
			RegisterViewRqst rqst = new RegisterViewRqst( panelId,
														  uiFunctionId );

			// The array is typed by the request class but stored as the base type through array
			// covariance; adding a different request type to it would throw
			// ArrayTypeMismatchException.
			UiRequestMessage[] rqstList = new RegisterViewRqst[]{rqst};
			// No callback is passed, so the caller must complete the request with
			// WaitUIResponseAsync.
			return SendUIRequestAsync( this,
									   rqstList,
									   null );
		}
		/// <summary>
		/// Send a FreeView Rqst to notify a panel is destroyed.
		/// </summary>
		/// <param name="panelId">The panel identifier.</param>
		/// <param name="uiFunctionId">The ui function identifier.</param>
		public IAsyncResult SendUIReleaseViewRequestAsync(	string panelId,
															int uiFunctionId )
		{
			UnRegisterViewRqst rqst = new UnRegisterViewRqst( panelId,
															  uiFunctionId );

			UiRequestMessage[] rqstList = new UiRequestMessage[]{rqst};
			return SendUIRequestAsync( this,
									   rqstList,
									   null );
		}
		/// <summary>
		/// Sends the UI execute sync action.
		/// </summary>
		/// <param name="eventName">Name of the event.</param>
		/// <param name="serviceId">The service identifier.</param>
		/// <param name="del">The del.</param>
		public IAsyncResult SendUIExecuteSyncAction( string eventName,
													 string serviceId,
													 Delegate del )
		{
			// The constructor receives a null panel identifier; only the event and service
			// identify the action.
			ExecuteSyncActionRqst rqst = new ExecuteSyncActionRqst( null )
										 {
											 EventName = eventName,
											 ServiceId = serviceId
										 };
			// Send Data request
			UiRequestMessage[] rqstList = new UiRequestMessage[]{rqst};
			// The delegate is passed through as the completion callback of the asynchronous send.
			return SendUIRequestAsync( this,
									   rqstList,
									   del );
		}
		/// <summary>
		/// Sends the UI execute async action.
		/// </summary>
		/// <param name="eventName">Name of the event.</param>
		/// <param name="synchronousServiceId">The synchronous service identifier.</param>
		/// <param name="asynchronousServiceId">The asynchronous service identifier.</param>
		/// <param name="del">The del.</param>
		public IAsyncResult SendUIExecuteAsyncAction( string eventName,
													  string synchronousServiceId,
													  string asynchronousServiceId,
													  Delegate del )
		{
			OnExecuteAsyncActionRqst rqst = new OnExecuteAsyncActionRqst( null )
											{
												EventName = eventName,
												AsynchronousServiceId = asynchronousServiceId,
												SynchronousServiceId = synchronousServiceId
											};

			// Send Data request
			UiRequestMessage[] rqstList = new UiRequestMessage[] { rqst };

			// Both service identifiers travel in one request; the caller's delegate becomes the
			// completion callback.
			return SendUIRequestAsync( this,
									   rqstList,
									   del );
		}
		/// <summary>
		/// Sends the UI retreive functionnal properties.
		/// </summary>
		/// <param name="panelId">The panel id.</param>
		public IAsyncResult SendUIRetreiveFunctionnalProperties(string panelId)
		{
			GetListFunctionnalPropertiesRqst rqst = new GetListFunctionnalPropertiesRqst(panelId);
			UiRequestMessage[] rqstList = new GetListFunctionnalPropertiesRqst[] {rqst};
			// This goes through the no-com path, so the result must be completed with
			// WaitUINoComResponseAsync, not WaitUIResponseAsync.
			return noComUIMessaging.BeginSendNoComMessages(rqstList);
		}

		/// <summary>
		/// Sets the dialog result.
		/// </summary>
		/// <param name="panelId">The panel identifier.</param>
		/// <param name="dialogResult">The dialog result.</param>
		public IAsyncResult SetDialogResult(string panelId, object[] dialogResult)
		{
			SetDialogResultRqst rqst = new SetDialogResultRqst(panelId)
										{
											DialogResult = dialogResult
										};
			// The covariant array holds only SetDialogResultRqst instances; storing another
			// request type in it would throw.
			UiRequestMessage[] rqstList = new SetDialogResultRqst[] { rqst };
			return noComUIMessaging.BeginSendNoComMessages(rqstList);
		}

		/// <summary>
		/// Retrieves the user data.
		/// </summary>
		/// <param name="panelId">The panel identifier.</param>
		/// <returns></returns>
		public IAsyncResult SendRetreiveUserData(string panelId)
		{
			GetUserDataRqst rqst = new GetUserDataRqst( panelId );
			UiRequestMessage[] rqstList = new GetUserDataRqst[] { rqst };
			// Complete this result with WaitUINoComResponseAsync because it was started on the
			// no-com interface.
			return noComUIMessaging.BeginSendNoComMessages(rqstList);
		}
		/// <summary>
		/// Retrieves the help data for a specified device id
		/// </summary>
		/// <param name="deviceId"></param>
		public IAsyncResult SendRetreiveHelpData(string deviceId)
		{
			// The request carries an empty panel identifier; the device identifier set below
			// selects the help data.
			GetHelpDataRqst rqst = new GetHelpDataRqst( "" )
								   {
									   DeviceID = deviceId
								   };
			UiRequestMessage[] rqstList = new GetHelpDataRqst[] { rqst };
			return SendUIRequestAsync( this,
									   rqstList,
									   null );
		}
		/// <summary>
		/// Send get value from ExtraDataPM.
		/// </summary>
		/// <param name="attributeFullPath"></param>
		/// <returns></returns>
		public IAsyncResult SendGetFromExtraDataPM( string attributeFullPath )
		{
			// The empty panel identifier means the lookup depends only on the attribute path.
			GetFromExtraDataPMRqst rqst = new GetFromExtraDataPMRqst( "" )
		                                               {
		                                                 	AttributeFullPath = attributeFullPath
		                                               };
			UiRequestMessage[] rqstList = new GetFromExtraDataPMRqst[] { rqst };
			return SendUIRequestAsync( this,
									   rqstList,
									   null );
		}
		/// <summary>
		/// Retrieves the "ShowHelp" setting data.
		/// </summary>
		public IAsyncResult SendRetreiveShowHelpData()
		{
			// The request has no parameters beyond an empty panel identifier.
			GetShowHelpRqst rqst = new GetShowHelpRqst("");
			UiRequestMessage[] rqstList = new GetShowHelpRqst[] { rqst };
			return SendUIRequestAsync(this,
									   rqstList,
									   null);
		}

		/// <summary>
		/// Get the Help Context for panelId
		/// </summary>
		/// <param name="panelId"></param>
		/// <returns></returns>
		public IAsyncResult SendGetHelpContextByPanelId(string panelId)
		{
			GetHelpContextByPanelIdRqst rqst = new GetHelpContextByPanelIdRqst(panelId);
			UiRequestMessage[] rqstList = new GetHelpContextByPanelIdRqst[] { rqst};
			return SendUIRequestAsync( this,
									   rqstList,
									   null );
		}
		#endregion

		#region Interface to IAKManager

		/// <summary>
		/// Requests are sent to the server manager asynchronously.
		/// The latter method uses an array to pass requests.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="requests">The requests.</param>
		/// <param name="callback">The callback</param>
		public IAsyncResult SendUIRequestAsync( Object sender,
											UiRequestMessage[] requests,
											Delegate callback )
		{
			// A null request array yields a null result instead of a call to the back end.
			IAsyncResult asyncResult = null;

			if( requests != null )
			{
				// The state argument is always null, so callers cannot attach their own state to
				// the result.
				asyncResult = akUiMessaging.BeginSendMessages( requests, callback, null );
			}

			return asyncResult;
		}
		/// <summary>
		/// Completes an asynchronous response wait.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="asyncResult">The async result.</param>
		public UiResponseMessage[] WaitUIResponseAsync( Object sender,
	                                                    IAsyncResult asyncResult )
		{
			UiResponseMessage[] responseMessages = null;

			// A null result, as returned for a null request array, gives a null response array
			// rather than an exception.
			if( asyncResult != null )
			{
				responseMessages = akUiMessaging.EndSendMessages( asyncResult );
			}

			return responseMessages;
		}
		/// <summary>
		/// Waits for a response when working in non-com mode.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="asyncResult">The async result.</param>
		/// <returns></returns>
		public UiResponseMessage[] WaitUINoComResponseAsync(Object sender, IAsyncResult asyncResult)
		{
			UiResponseMessage[] responseMessages = null;

			if (asyncResult != null)
			{
				// Only results started by BeginSendNoComMessages may be completed here.
				responseMessages = noComUIMessaging.EndSendNoComMessages(asyncResult);
			}

			return responseMessages;
		}

		#endregion

		// release all data of the HMI manager before disposing
		public void Release()
		{
			// A new delegate over the same target and method compares equal, so this removes the
			// handler added in the constructor.
			akUiMessaging.DtmSpecificEventOccured -= new DtmEventOccuredEventHandler( OnSpecificEventOccuredFromDtm );
		}

		#region private methods

		/// <summary>
		/// Events arriving while nobody subscribes to DtmEventOccured are dropped.
		/// </summary>
		public void OnSpecificEventOccuredFromDtm( UiEventMessage[] eventMessages )
		{
			if( DtmEventOccured != null )
			{
				DtmEventOccured( eventMessages );
			}
			else
			{
				// HMIManager do nothing
			}
		}

		#endregion
	}
}
