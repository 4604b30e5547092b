/*
 * Declares the delegate signatures for help display and manual help topic events.
 */
namespace CommonDomain.HelpManager.Architecture
{
    public class Delegates
    {
        public delegate void DisplayHelpHandler(string DeviceID);
        public delegate void HelpManualActionHandler(string TopicId);
    }
}
