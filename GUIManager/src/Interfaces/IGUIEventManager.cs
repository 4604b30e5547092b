using KernelInterfaces.Techno;

namespace GUIManager.Interfaces
{
    /// <summary>
    /// Receives the events that the business presenters raise toward the screens.
    /// </summary>
    public interface IGUIEventManager
    {
        void OnBusinessEventOccured(UiEventMessage[] eventMessages);

        void OnBusinessEventOccured(UiEventMessage[] eventMessages, bool asynchronousCall);
    }
}
