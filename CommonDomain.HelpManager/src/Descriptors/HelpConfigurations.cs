/*
 * The outer help table, mapping a configuration id (matched against the owner id) to that
 * configuration's parameters. The constructor starts it empty so entries can be added at once.
 */
using System.Collections.Generic;

namespace CommonDomain.HelpManager.Descriptors
{
    public class HelpConfigurations : IHelpConfigurations
    {
        #region IHelpConfigurations Members

        //Every configuration will have another dictionary of configuration
        public Dictionary<string, IHelpParameters> HelpConfigCollection { get; set; }

        #endregion

        public HelpConfigurations()
        {
            HelpConfigCollection = new Dictionary<string, IHelpParameters>();
        }
    }
}
