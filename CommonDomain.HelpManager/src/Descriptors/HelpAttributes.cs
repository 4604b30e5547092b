/*
 * The help context and navigation type for one parameter, filled from the help model.
 */
using System;

namespace CommonDomain.HelpManager.Descriptors
{
    public class HelpAttributes : IHelpAttributes
    {
        #region IHelpAttributes Members

        public string HelpContext { get; set; }
        public UInt32 NavigationType { get; set; }

        #endregion
    }
}
