/*
 * Maps a parameter id, matched against a control id, to its help attributes; it is created empty
 * so HelpAccessor can add entries directly.
 */
using System.Collections.Generic;

namespace CommonDomain.HelpManager.Descriptors
{
    public class HelpParameters : IHelpParameters
    {
        #region IHelpParameters Members

        public Dictionary<string, IHelpAttributes> HelpParamterCollection { get; set; }

        #endregion

        public HelpParameters()
        {
            HelpParamterCollection = new Dictionary<string, IHelpAttributes>();
        }
    }
}
