/*
 * Business-side handler of the screens' requests. BusinessUIMessaging routes each request by its
 * type to the matching method here, and any type it does not recognise to
 * SendRequestsToBusinessPresenter. Every method answers with a UiResponseMessage, and
 * DtmEventOccured carries business events toward the screens.
 */
using KernelInterfaces.Techno;
using UIMessagesLibrary.UISpecificMessages;

namespace GUIManager.Helper
{
    /// <summary>
    /// Answers the screens' requests on the business side and raises its events toward them.
    /// </summary>
    public interface IGUIManager
    {
        event DtmEventOccuredEventHandler DtmEventOccured;

        UiResponseMessage RegisterView(RegisterViewRqst registerViewRqst);

        UiResponseMessage UnRegisterView(UnRegisterViewRqst unRegisterViewRqst);

        UiResponseMessage InitilaizeBusinessPresenter(InitializePresenterRqst request);

        UiResponseMessage ReleaseBusinessPresenter(ReleasePresenterRqst request);

        UiResponseMessage ExecuteSyncWidgetAction(ExecuteSyncActionRqst request);

        UiResponseMessage ExecuteAsyncWidgetAction(OnExecuteAsyncActionRqst request);

        UiResponseMessage SetPSPropertyValue(SetPSPropertyRqst request);

        UiResponseMessage GetFunctionnalProperties(GetListFunctionnalPropertiesRqst request);

        UiResponseMessage GetUserData(GetUserDataRqst request);

        /// <summary>
        /// The help, show-help and extra-data requests are taken as the base UiRequestMessage type,
        /// so callers pass the request without casting it.
        /// </summary>
        UiResponseMessage GetHelpData(UiRequestMessage request);

        UiResponseMessage GetShowHelpData(UiRequestMessage request);

        UiResponseMessage GetFromExtraDataPM(UiRequestMessage request);

        UiResponseMessage GetHelpContextByPanelId(GetHelpContextByPanelIdRqst request);

        UiResponseMessage SetDialogResult(SetDialogResultRqst request);

        UiResponseMessage SendRequestsToBusinessPresenter(UiRequestMessage request);
    }
}
