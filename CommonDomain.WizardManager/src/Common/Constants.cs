namespace CommonDomain.WizardManager.Common
{
    /// <summary>
    /// String keys here must match the attribute and enum names used in the wizard configuration
    /// XML; renaming one breaks lookup without a compile error.
    /// </summary>
    internal class Constants
    {
        #region ! _WIZARD_MANAGER_ID !
        // Services IDs
        public const string _WIZARD_MANAGER_ID = "WizardManager";
        #endregion

        #region ! _GUIMANAGER_PORT_ID !
        /// <summary>
        /// GUIManager Instance ID Used by the Kernel. <br></br> <b>Constant Value : "GUIManagerPort"</b>
        /// Used in WizardManagerBrick.xml.
        /// </summary>
        public const string _GUIMANAGER_PORT_ID ="GUIManagerPort";
        #endregion

        #region ! _DEPENDENCY_ENGINE_PORT_ID !
        /// <summary>
        /// DependenciesEngine Instance ID Used by the Domain Data Kernel. <br></br> <b>Constant Value : "DependenciesEngine"</b>
        /// Used in WizardManagerBrick.xml.
        /// </summary>
        public const string _DEPENDENCY_ENGINE_PORT_ID = "DependenciesEngine";
        #endregion

        #region ! _PARAMETER_MANAGER_PORT_ID !
        /// <summary>
        /// ParametersManager Instance ID Used by the Domain Data Kernel. <br></br> <b>Constant Value : "ParametersManager"</b>
        /// Used in WizardManagerBrick.xml.
        /// </summary>
        public const string _PARAMETER_MANAGER_PORT_ID = "ParametersManager";
        #endregion


        #region ! _WIZARD_MANAGER_PORT_ID !
        /// <summary>
        /// WizardManager Instance ID Used by the Level 2 Kernel. <br></br> <b>Constant Value : "WizardPort"</b>
        /// Used in WizardManagerBrick.xml.
        /// </summary>
        public const string _WIZARD_MANAGER_PORT_ID = "WizardPort";
        #endregion
        #region ! _DEPENDENCIES_XML_VALIDATION_SCHEMA_NAME !
        /// <summary>
        /// Dependencies XML Validation Schema Name used by DependenciesEngine Domin Data validation function. <br></br> <b>Constant Value : "Dependencies.xsd"</b>
        /// Used in ParametersManagerBrick.xml.
        /// </summary>
        public const string _DEPENDENCIES_XML_VALIDATION_SCHEMA_NAME = @".\data\Schemas\CommonFmk\CommonDomain\DependeciesEngine\Dependencies.xsd";
        #endregion

        #region ! _MODEL_XML_VALIDATION_SCHEMA_NAME !
        /// <summary>
        /// Model XML Validation Schema Name used by ParametersManagerBrick Validation function. <br></br> <b>Constant Value : "CD.PM.ModelSchema.xsd"</b>
        /// Used in ParametersManagerBrick.xml.
        /// </summary>
        private const string _MODEL_XML_VALIDATION_SCHEMA_NAME = @".\data\Schemas\CommonFmk\CommonDomain\ParametersManager\CD.PM.ModelSchema.xsd";
        #endregion

        #region ! _VIEWS_XML_VALIDATION_SCHEMA_NAME !
        /// <summary>
        /// Model XML Validation Schema Name used by ParametersManagerBrick Validation function. <br></br> <b>Constant Value : "CD.GUI.ViewsSchema.xsd"</b>
        /// Used in ParametersManagerBrick.xml.
        /// </summary>
        private const string _VIEWS_XML_VALIDATION_SCHEMA_NAME = @".\data\Schemas\CommonFmk\CommonDomain\GUIManager\CD.GUI.ViewsSchema.xsd";
        #endregion

        #region WIZARDCONTROL MODEL ATTRIBUTES
        /// <summary>
        /// Read from both the wizard set configuration, which gives the set panel, and each page
        /// parameter, which gives the page panel.
        /// </summary>
        public const string _PANELID = "PanelId";
        public const string _INITIALPAGE = "InitialPage";
        public const string _TITLE = "Title";
        public const string _DESCRIPTION = "Description";
        public const string _PAGETYPE = "PageType";
        public const string _BITMAP = "BitmapPath";
        public const string _SEQUENCE_LABEL = "SequenceLabel";
        public const string _BACKBUTTON = "BackButton";
        public const string _NEXTBUTTON = "NextButton";
        public const string _CANCELBUTTON = "CancelButton";
        public const string _FINISHBUTTON = "FinishButton";
        public const string _BACKLABEL = "BackLabel";
        public const string _NEXTLABEL = "NextLabel";
        public const string _CANCELLABLE = "CancelLabel";
        public const string _FINISHLABEL = "FinishLabel";
        public const string _HELPLABEL = "HelpLabel";
        public const string _PREVIOUSPAGE = "PreviousPage";
        public const string _NEXTPAGE = "NextPage";
        public const string _HELPPATH = "HelpPath";
        public const string _HELPKEYWORD = "HelpKeyword";
        public const string _HELPNAVIGATOR = "HelpNavigator";
        #endregion

        /// <summary>
        /// Segment tags inside an attribute path, split out by Utilities.GetAttributeValue.
        /// </summary>
        public const string _MODEL_ATTRIB_ID = "MDL";
        public const string _CONFIGURATION_ATTRIB_ID = "CFG";
        public const string _PARAMETER_ATTRIB_ID = "PRM";
        public const string _ATTRIBUTE_ATTRIB_ID = "ATB";


        #region WIZARDCONTROL ENUM Types (Defined in Schema.xsd)
        /// <summary>
        /// Compared case-sensitively against the PageType attribute value; any other spelling maps
        /// to PAGETYPE.None.
        /// </summary>
        public const string _PAGETYPE_NONE = "NONE";
        public const string _PAGETYPE_INITIAL = "INITIAL";
        public const string _PAGETYPE_CENTRAL = "CENTRAL";
        public const string _PAGETYPE_TERMINAL = "TERMINAL";

        /// <summary>
        /// Compared case-sensitively; an unmatched value gives TableOfContents.
        /// </summary>
        public const string _HELPNAVIG_ASSOCIATEINDEX = "AssociateIndex";
        public const string _HELPNAVIG_FIND = "Find";
        public const string _HELPNAVIG_INDEX = "Index";
        public const string _HELPNAVIG_KEYWORDINDEX = "KeywordIndex";
        public const string _HELPNAVIG_TABLEOFCONTENTS = "TableOfContents";
        public const string _HELPNAVIG_TOPIC = "Topic";
        public const string _HELPNAVIG_TOPICID = "TopicId";
        #endregion

        #region EXCEPTION MESSAGES
        // CVi26265 Wizard Control : use Constant in temporary place
        public const string _EXCEPTION_OWNER = "owner";
        /// <summary>
        /// Passed as the parameter name of the ArgumentNullException thrown when the parameter port
        /// is not connected.
        /// </summary>
        public const string _EXCEPTION_PARAMETERPORT="IParameterPort";
        #endregion

        /// <summary>
        /// Fixed pixel sizes for the wizard banner area.
        /// </summary>
        public const int _WIZARD_BANNERS_TOTAL_HEIGHT = 137;

        public const int _WIZARD_BANNERS_MINIMUM_WIDTH = 797;
    }
}
