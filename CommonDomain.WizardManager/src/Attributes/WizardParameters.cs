#region STANDARD ASSEMBLIES
using System.Collections.Generic;
#endregion

#region EXTERNAL ASSEMBLIES
using CommonDomain.WizardManager.Common;
#endregion

namespace CommonDomain.WizardManager.Attributes
{
    /// <summary>
    /// Plain holder for the settings of one wizard set; the controller fills it from configuration.
    /// </summary>
    public class WizardParameters : IWizardParameters
    {
        private string strWizardID;
        /// <summary>
        /// strWizardID -  WizardID attribute Where this Parameters in Useful, The WizardSETID.
        /// </summary>
        public string WizardID
        {
            get { return strWizardID; }
            set { strWizardID = value; }
        }
        /// <summary>
        /// Keyed by page parameter Id. The setter replaces the whole dictionary, which drops every
        /// page added so far.
        /// </summary>
        Dictionary<string, IWizardAttributes> wizardPageParamter = new Dictionary<string, IWizardAttributes>();
         /// Collection of Wizard Parameters. Here the key is paramter Id and attribute list updated.
        public Dictionary<string, IWizardAttributes> WizardPageParamterCollection
        {
            get { return wizardPageParamter; }
            set { wizardPageParamter = value; }
        }


        string strInitialPage;
        /// <summary>
        /// Initial Page - Page to open when the wizard is opened
        /// </summary>
        public string InitialPage
        {
            get { return strInitialPage; }
            set { strInitialPage = value; }
        }
        string strBackLabel;
        /// <summary>
        /// BackLabel - Text displayed on the back button
        /// </summary>
        public string BackLabel
        {
            get { return strBackLabel; }
            set { strBackLabel = value; }
        }
        string strNextLabel;
        /// <summary>
        /// NextLabel - Text displayed on the Next button
        /// </summary>
        public string NextLabel
        {
            get { return strNextLabel; }
            set { strNextLabel = value; }
        }
        string strCancelLabel;
        /// <summary>
        /// CancelLabel - Text displayed on the cancel button
        /// </summary>
        public string CancelLabel
        {
            get { return strCancelLabel; }
            set { strCancelLabel = value; }
        }
        string strFinishLabel;
        /// <summary>
        /// FinishLabel - Text displayed on the finish button
        /// </summary>
        public string FinishLabel
        {
            get { return strFinishLabel; }
            set { strFinishLabel = value; }
        }
        string strHelpLabel;
        /// <summary>
        /// HelpLabel - Text displayed on the help button
        /// </summary>
        public string HelpLabel
        {
            get { return strHelpLabel; }
            set { strHelpLabel = value; }
        }
        string strHelpPath;
        /// <summary>
        /// HelpPath - Path of the HELP file
        /// </summary>
         public string HelpPath
        {
            get { return strHelpPath; }
             set { strHelpPath = value; }
        }
        /// <summary>
        /// Defaults to AssociateIndex, the first enum member, when never assigned; the controller
        /// always assigns it.
        /// </summary>
        HELPNAVIGATOR enmHelpNavigator;
        /// <summary>
        /// HelpNavigator - Type of the JumpKind implicated when calling Help.ShowHelp
         ///AssociateIndex, Find, Index, KeywordIndex, TableOfContents, Topic, TopicId
        /// </summary>         
        public HELPNAVIGATOR HelpNavigator
         {
             get { return enmHelpNavigator; }
             set { enmHelpNavigator = value; }
         }
    }
}
