using System;

namespace CommonDomain.HelpManager.Descriptors
{
    /// <summary>
    /// Interface for the Help Attributes.
    /// </summary>
    public interface IHelpAttributes
    {
        /// <summary>
        /// Context string and one of the navigation type constants.
        /// </summary>
        string HelpContext { get; set; }
        UInt32 NavigationType { get; set; }
    }
}
