using GUILibraryInterfaces.Architecture;

namespace GUILibraryInterfaces.LinkerWidgetToPM
{
    /// <summary>
    /// Widget whose events run actions (ActionProperty) through the handler it is given.
    /// </summary>
    public interface IActionsControl
    {
        void SetActionSubscriber(IUIHandler handlerIGUIOccured);
    }
}
