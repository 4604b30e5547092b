/*
 * Builds the ten trace-to-channel links of the scope interface, numbered 1 to 10 and stored at
 * array positions 0 to 9. The data-reading service walks this array to find each channel's active
 * trace.
 */
namespace RENLAVO.SysDev.Scope.ScopeInterface
{
    using global::System.Diagnostics;
    using ParametersManager.Architecture;

    public class ScopeTraceChannelLinksAttributes : ScopeAttributes
    {
        /// <summary>
        /// Fixed at ten entries. The entries stay null if the scope model is missing.
        /// </summary>
        private readonly ScopeTraceChannelLinkAttributes[] channelsLinksArray = new ScopeTraceChannelLinkAttributes[10];

        public ScopeTraceChannelLinksAttributes(IParametersManagerPort scopeIntPM)
            : base(scopeIntPM)
        {
        }

        public ScopeTraceChannelLinkAttributes[] ChannelsLinksArray
        {
            get { return channelsLinksArray; }
        }

        public override bool GetAttributes()
        {
            var success = false;

            if (ScopeModel != null)
            {
                var linksConfiguration = ScopeModel.GetConfiguration("ScopeTraceChannelLinks");
                // success starts false and becomes true on channel 1, then is ANDed with each
                // channel's result. If any channel fails, the whole load fails. If ScopeModel is
                // null the loop never runs and the result stays false.
                for (int idxChannel = 1; idxChannel <= 10; idxChannel++)
                {
                    if (idxChannel == 1)
                    {
                        success = true;
                    }

                    var channelLinkAttributes = new ScopeTraceChannelLinkAttributes(ScopeInterfacePM, idxChannel);
                    success &= channelLinkAttributes.GetAttributes();
                    // Channel number n goes to index n - 1. For example, channel 10 goes to index
                    // 9.
                    channelsLinksArray[idxChannel - 1] = channelLinkAttributes;
                }
            }

            if (!success)
            {
                Debug.Fail("ScopeTraceChannelLinksAttributes: Scope Interface incorrect");
            }

            return success;
        }
    }
}
