using System.Collections.Generic;

namespace CommonDomain.HelpManager.Descriptors
{
    /// <summary>
    /// Interface for the Help Parameters.
    /// </summary>
    public interface IHelpParameters
    {
        /// <summary>
        /// Keyed by parameter id.
        /// </summary>
        Dictionary<string, IHelpAttributes> HelpParamterCollection { get; set; }
    }
}
