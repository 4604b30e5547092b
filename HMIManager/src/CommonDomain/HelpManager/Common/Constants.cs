using System;

namespace CommonDomain.HelpManager.Common
{
    /// <summary>
    /// This class contains common constant values used by the HelpManager application.
    /// </summary>
    public class Constants
    {
        /// <summary>
        /// HMI manager port id.
        /// </summary>
        public const string _GUIMANAGER_PORT_ID = "GUIManagerPort";

        /// <summary>
        /// PM port id.
        /// </summary>
        public const string _PARAMETER_MANAGER_PORT_ID = "ParametersManager";

        /// <summary>
        /// Help Manager port id.
        /// </summary>
        public const string _HELP_MANAGER_PORT_ID = "HelpManagerPort";

        /// <summary>
        /// Exception Information
        /// </summary>
        public const string _EXCEPTION_OWNER = "owner";
        public const string _EXCEPTION_PARAMETERPORT = "IParameterPort";

        // Help constants
        public const string _HELPFILE_ATTRIBUTE_ID = "HelpFile";
        public const string _HELPCONTEXT_ATTRIBUTE_ID = "HelpContext";
        public const string _NAVIGATION_TYPE_ATTRIBUTE_ID = "NavigationType";
        public const string _HELP_IDENTIFIER = "Help::HelpIdentifier";
        public const string _HELP_FULLINFORMATION_ID = "HelpContext::HelpTopic::";
        public const string _HELPMODEL_ID = "Help";

        // navigation types
        public const uint _NAVIGATION_TYPE_TOPICID = 0;
        /// <summary>
        /// These values must match the navigation type numbers sent by the back end.
        /// </summary>
        public const uint _NAVIGATION_TYPE_TOPIC = 1;
        public const uint _NAVIGATION_TYPE_NAMEDDEST = 2;
        public const uint _NAVIGATION_TYPE_PAGENO = 3;

        // mime types
        public const string _MIME_TYPE = "application/octetstream";
        public const string _MIME_TYPE_REGISTRYKEY = "Content Type";
       
        //pdfhelper
        public const string _ACROBAT_EXE = "AcroRd32.exe";

        public enum WindowsMessages
        {
            /// <summary>
            /// Windows key-down message identifier.
            /// </summary>
            WM_KEYDOWN = 0x0100
        }

        /// <summary>
        /// Key looked for in a control Tag; the value follows one separator character after it.
        /// </summary>
        public const string _HHID = "HHID";

        // file types
        public const string _FILE_TYPE_PDF = "application/pdf";
        /// <summary>
        /// Compared against lower-cased file types, so these must stay lower case.
        /// </summary>
        public const string _FILE_TYPE_CHM = "application/chm";

        // xml elements and attributes
        public const string _MENU_ELEMENT_DEVICE = "Device";
        public const string _MENU_ELEMENT_ID = "ID";
        public const string _MENU_ELEMENT_DISPLAYNAME = "DisplayName";
        public const string _MENU_ELEMENT_MIMETYPE = "MimeType";
        public const string _MENU_ELEMENT_PATH = "Path";
        public const string _MENU_ELEMENT_LANGUAGECODE = "LanguageCode";
        public const string _MENU_ELEMENT_LOCALIZEDINFO = "LocalizedInfo";

        // this pattern cannot be present in a context string
        public const string _HHID_SPLITTER = "::";
        /// <summary>
        /// Separates key=value entries in a control Tag.
        /// </summary>
        public const char _HHID_DELIMITER = ';';

        // constants used for pdf handling using dde
        public const string DDE_SERVICE_ID = "Acroview";
		public const string DDE_TOPIC_ID = "Control";

		// DDE commands
		public const string CMD_DOC_OPEN = "[DocOpen(\"{0}\")]";
		public const string CMD_GOTO_NAMEDDEST = "[DocGoToNameDest(\"{0}\",\"{1}\")]";
		public const string CMD_GOTO_PAGENO = "[DocGoTo(\"{0}\",\"{1}\")]";

        //ExtraDataPM
        public const string EXTRA_DATA_PM_MODEL = "ExtraDataPM";
		//config file
		public const string GRID_COLUMN_ATTRIBUTE_MAPPING_CONFIG = "GridColumnAttributeMapping";
		public const string MAPPED_HELP_CONTEXT_COLUMN = "MappedHelpContext";
		public const string MAPPED_CODE_COLUMN = "MappedCode";

    }
}
