#region STANDARD ASSEMBLIES
using System.Collections.Generic;
#endregion

#region EXTERNAL ASSEMBLIES
using CommonDomain.WizardManager.Common;
#endregion

namespace CommonDomain.WizardManager.Attributes
{
    /// <summary>
    /// Not every setter is used: WizardID is never assigned by the controller shown, so it stays
    /// null.
    /// </summary>
    public interface IWizardParameters
    {
        /// <summary>
        /// Immutable Attribute
        /// </summary>
        string WizardID { get; set; }
        /// <summary>
        /// Collection of Wizard Parameters. Here the key is paramter Id and attribute list updated. Immutable Attribute
        /// </summary>
        Dictionary<string, IWizardAttributes> WizardPageParamterCollection { get; set; }
        /// <summary>
        /// Immutable Attribute
        /// </summary>
        string InitialPage { get; set; }
        /// <summary>
        /// BackLabel - Text displayed on the back button
        /// </summary>
        string BackLabel { get; set; }
        /// <summary>
        /// NextLabel - Text displayed on the Next button
        /// </summary>
        string NextLabel { get; set; }
        /// <summary>
        /// CancelLabel - Text displayed on the cancel button
        /// </summary>
        string CancelLabel { get; set; }
        /// <summary>
        /// FinishLabel - Text displayed on the finish button
        /// </summary>
        string FinishLabel { get; set; }
        /// <summary>
        /// HelpLabel - Text displayed on the help button
        /// </summary>
        string HelpLabel { get; set; }
        /// <summary>
        /// HelpPath - Path of the HELP file. (Immutable attribute)
        /// </summary>
        string HelpPath { get; set; }
        /// <summary>
        /// HelpNavigator - Type of the JumpKind implicated when calling Help.ShowHelp
        ///AssociateIndex, Find, Index, KeywordIndex, TableOfContents, Topic, TopicId
        /// </summary>         
        HELPNAVIGATOR HelpNavigator { get; set; }
    }
}
