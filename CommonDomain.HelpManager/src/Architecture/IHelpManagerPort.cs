/*
 * The contract for registering help data per owner, unregistering it, requesting manual help by
 * topic id, and fetching the help data array for a display id.
 */
using ArchitectureLayer.Architecture;

namespace CommonDomain.HelpManager.Architecture
{
    /// <summary>
    /// Interface provided by the Help Manager Port.  
    /// </summary>
    public interface IHelpManagerPort
    {
        void RegisterHelp(IArchitectureElement owner, string HelpXmlBuffer, string HelpMenuXmlBuffer);
        void UnRegister(IArchitectureElement owner);
        event Delegates.HelpManualActionHandler HelpManualActionEvents;
        void DisplayManualHelp(string TopicId);
        object[] GetHelpData(string deviceId);
        
    }
}
