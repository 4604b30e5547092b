// Stand-in for the frame's private interop assembly: the property server, events and ActiveX
// presenter that the frame and the DTM exchange, with only the members that this program uses.
namespace ZallanexElectric.Cet.FrameDtm
{
    public interface ICetPropertyServer
    {
        int GetProperty(string propID, out string value);
    }

    public interface ICetEventable
    {
        int Subscribe(string targetID, string propID, ICetEventable target);
        int Unsubscribe(string targetID, string propID);
        int Event(string sourceID, string eventID, string value);
    }

    public interface ICetDtmCore : ICetPropertyServer, ICetEventable
    {
        int SetFrameCallback(string DtmID, ICetFrame frameCallback);
        string GetDtmID();
        ICetFrame GetCetFrame();
    }

    public interface ICetFrameActiveXPresenter : ICetPropertyServer, ICetEventable
    {
    }

    public interface ICetDtmActiveX
    {
        string InvokeId { get; }
        bool RequestToReleaseScreen();
        void OnReadyToRelease();
    }

    public interface ICetFrame : ICetPropertyServer, ICetEventable
    {
        int GetActiveXPresenter(string dtmId, string functionId, ICetDtmActiveX activeX, out string propID, out ICetFrameActiveXPresenter presenter);
    }

    public enum CET_FRAME_ERROR_CODES
    {
        CET_SET_FRAME_OK,
        CET_GETP_OK = CET_SET_FRAME_OK,
        CET_ERR_SET_FRAME_INVALID_ARGUMENT,
        CET_ERR_SET_FRAME_UNEXPECTED_CALLBACK,
        CET_ERR_GETP_UNKNOWN_PROPERTY
    }

    public enum CHANGE_NOTIF_ERROR_CODES
    {
        CET_CHANGE_NOTIF_OK,
        CET_ERR_CN_UNKNOWN_PROPERTY,
        CET_ERR_CN_ALREADY_SUBSCRIBE,
        CET_ERR_CN_NOT_SUBSCRIBED
    }
}
