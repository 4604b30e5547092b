namespace GUILibraryInterfaces.Architecture
{
    /// <summary>
    /// Handlers receive the help topic id carried by the control raising it, not the panel's own
    /// topic.
    /// </summary>
    public delegate void ActionEventHandler(string topicId);

    /// <summary>
    /// Interface permitting to broadcast help context attached to user control not the panel
    /// </summary>
    public interface IHelpInfo
    {
        /// <summary>
        /// Event raised when topic hhid changed
        /// </summary>
        event ActionEventHandler ActionEvents;
        /// <summary>
        /// Event invoked when a Help ID is changed
        /// </summary>
        /// <param name="topicId"></param>
        void OnActionChnage(string topicId);
    }
}
