using System.Collections.Generic;

namespace CommonDomain.HelpManager.Descriptors
{
    /// <summary>
    /// Interface for the Help configurations.
    /// </summary>
    public interface IHelpConfigurations
    {
        /// <summary>
        /// Keyed by configuration id.
        /// </summary>
        Dictionary<string, IHelpParameters> HelpConfigCollection { get; set; }
    }
}
