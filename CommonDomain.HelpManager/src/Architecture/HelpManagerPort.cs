/*
 * A functional port that forwards help calls to its owning brick and raises the manual help event.
 * RegisterHelp, UnRegister and GetHelpData delegate directly to HelpManagerBrick, while
 * DisplayManualHelp fires HelpManualActionEvents only when a handler is attached.
 */
using ArchitectureLayer.Architecture;
using ArchitectureLayer.Architecture.Attributes;
using ParametersManager.Architecture;

namespace CommonDomain.HelpManager.Architecture
{
    public class HelpManagerPort : FunctionalPort, IHelpManagerPort
    {
        #region Member Variables
            private HelpManagerBrick helpManagerBrick;
        #endregion
 			public event Delegates.HelpManualActionHandler HelpManualActionEvents;
        #region Constructors

        public HelpManagerPort(HelpManagerBrick owner)
            : base(owner)
        {
            helpManagerBrick = owner;
        }
        #endregion

        #region Implementation of IHelpManagerPort

        public void RegisterHelp(IArchitectureElement owner, string HelpXmlBuffer, string HelpMenuXmlBuffer)
        {
            helpManagerBrick.RegisterHelpBrick(owner, HelpXmlBuffer, HelpMenuXmlBuffer);
        }
        public void UnRegister(IArchitectureElement owner)
        {
            helpManagerBrick.UnRegisterHelp(owner);
        }

        public void DisplayManualHelp(string TopicId)
        {
            // Invoking a null event would throw NullReferenceException; with no handler attached,
            // the topic id is simply dropped.
            if(HelpManualActionEvents!=null)
            HelpManualActionEvents.Invoke(TopicId);
        }

        /// <summary>
        /// Returns null when nothing is registered; otherwise returns the four-slot array built by
        /// the brick.
        /// </summary>
        public object[] GetHelpData(string deviceId)
        {
            return helpManagerBrick.GetHelpData(deviceId);
        }

        #endregion
        protected override void DoRelease()
        {
        }
    }
}
