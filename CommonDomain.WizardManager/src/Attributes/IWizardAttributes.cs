using System.Drawing;
using CommonDomain.WizardManager.Common;

namespace CommonDomain.WizardManager.Attributes
{
    /// <summary>
    /// Interface of WizardAttributes
    /// </summary>
    public interface IWizardAttributes
    {
        /// <summary>
        /// Only Title, Description, PreviousPage, NextPage and SequenceLabel are updated; other ids
        /// have no effect.
        /// </summary>
        void SetAttributeValue(string AttribId, string value);
        /// <summary>
        /// Title - Title of the WizardPage
        /// </summary>
        string Title { get; set; }
        /// <summary>
        /// Description - Description of the WizardPage
        /// </summary>
        string Description { get; set; }
        /// <summary>
        /// PageBitmap - Image Object of the Bitmap
        /// </summary>
        Image PageBitmap { get; set; }
        /// <summary>
        /// SequenceLabel - Letter defining the sequence name
        /// </summary>
        string SequenceLabel { get; set; }
        /// <summary>
        /// PageType - Type of the Page 
        /// </summary>
        PAGETYPE PageType { get; set; }
        /// <summary>
        /// BackButton - Button to return to the previous window
        /// </summary>
        bool BackButton { get; set; }
        /// <summary>
        /// NextButton - Button to open the next window
        /// </summary>
        bool NextButton { get; set; }
        /// <summary>
        /// CancelButton - Button to quit the wizard
        /// </summary>
        bool CancelButton { get; set; }
        /// <summary>
        /// FinishButton - Button to end the wizard
        /// </summary>
        bool FinishButton { get; set; }
        /// <summary>
        /// PreviousPage - URI of the page called when pressing the back button
        /// </summary>
        string PreviousPage { get; set; }
        /// <summary>
        /// NextPage - URI of the page called when pressing the next page
        /// </summary>
        string NextPage { get; set; }
        /// <summary>
        /// HelpKeyword - Keyword to use for accessing to the help.
        /// </summary>
        string HelpKeyword { get; set; }
        /// <summary>
        /// strPanelId - Panel Id attribute from wizard control Xml. Stored to access wizard page.
        /// </summary>
        string PanelId { get; set; }
    }
}
