#region STANDARD ASSEMBLIES
using System.Drawing;
#endregion

#region EXTERNAL ASSEMBLIES
using CommonDomain.WizardManager.Common;
#endregion

namespace CommonDomain.WizardManager.Attributes
{
    /// <summary>
    /// Carries the parameters that control the WizardControl page. Destined to the consumer.
    /// </summary>
    public class WizardAttributes : IWizardAttributes
    {
        #region Interface Callbacks
        /// <summary>
        /// SetPageAttribute for a given Attribute ID
        /// </summary>
        /// <param name="AttribId">AttributeID</param>
        /// <param name="value">Valorized Value</param>
        public void SetAttributeValue(string AttribId, string value)
        {
            // Unknown ids, and BitmapPath or PageType, are ignored, so the image and the button
            // state set at initialization stay as they were.
            switch (AttribId)
            {
                case Constants._TITLE:
                    Title = value;
                    break;
                case Constants._DESCRIPTION:
                    Description = value;
                    break;
                case Constants._PREVIOUSPAGE:
                    PreviousPage = value;
                    break;
                case Constants._NEXTPAGE:
                    NextPage = value;
                    break;
                case Constants._SEQUENCE_LABEL:
                    SequenceLabel = value;
                    break;
                case Constants._BITMAP:
                    break;
                case Constants._PAGETYPE:
                    break;
            }
        }
        #endregion


        #region Init and Construction
        /// <summary>
        /// No defaults are set: strings start null, flags start false and PageType starts None.
        /// </summary>
        public WizardAttributes()
            : base()
        {
        }
        #endregion
        #region Property Declarations
        /// <summary>
        /// Title - Title of the WizardPage
        /// </summary>
        private string strTitle;
        public string Title
        {
            get { return strTitle; }
            set { strTitle = value; }
        }        
        /// <summary>
        /// Description - Description of the WizardPage
        /// </summary>
        string strDescription;
        public string Description
        {
            get { return strDescription; }
            set { strDescription = value; }
        }
        /// <summary>
        /// PageBitmap - Image Object of the Bitmap
        /// </summary>
        private Image imgPageBitmap;
        public Image PageBitmap
        {
            get { return imgPageBitmap; }
            set { imgPageBitmap = value; }
        }
        /// <summary>
        ///SequenceLabel - Letter defining the sequence name
        /// </summary>
        private string strSequenceLabel;
        public string SequenceLabel
        {
            get { return strSequenceLabel; }
            set { strSequenceLabel = value; }
        }
        /// <summary>
        /// PageType - Type of the Page 
        /// </summary>
        private PAGETYPE enmPageType;
        public PAGETYPE PageType
        {
            get { return enmPageType; }
            set { enmPageType = value; }
        }
        /// <summary>
        /// BackButton - Button to return to the previous window
        /// </summary>
        bool IsBackButton;
        public bool BackButton
        {
            get { return IsBackButton; }
            set { IsBackButton = value; }
        }
        /// <summary>
        /// NextButton - Button to open the next window
        /// </summary>
        bool IsNextButton;
        public bool NextButton
        {
            get { return IsNextButton; }
            set { IsNextButton = value; }
        }
        /// <summary>
        /// CancelButton - Button to quit the wizard
        /// </summary>
        bool IsCancelButton;
        public bool CancelButton
        {
            get { return IsCancelButton; }
            set { IsCancelButton = value; }
        }
        /// <summary>
        /// FinishButton - Button to end the wizard
        /// </summary>
        bool IsFinishButton;
        public bool FinishButton
        {
            get { return IsFinishButton; }
            set { IsFinishButton = value; }
        }
        /// <summary>
        /// PreviousPage - URI of the page called when pressing the back button
        /// </summary>
        string strPreviousPage;
        public string PreviousPage
        {
            get { return strPreviousPage; }
            set { strPreviousPage = value; }
        }
        /// <summary>
        /// NextPage - URI of the page called when pressing the next page
        /// </summary>
        string strNextPage;
        public string NextPage
        {
            get { return strNextPage; }
            set { strNextPage = value; }
        }
        /// <summary>
        /// HelpKeyword - Keyword to use for accessing to the help.
        /// </summary>
        string strHelpKeyword;
        public string HelpKeyword
        {
            get { return strHelpKeyword; }
            set { strHelpKeyword = value; }
        }
        /// <summary>
        /// strPanelId - Panel Id attribute from wizard control Xml. Stored to access wizard page.
        /// </summary>
        string strPanelId;
        public string PanelId
        {
            get { return strPanelId; }
            set { strPanelId = value; }
        }
        #endregion
    }
}
