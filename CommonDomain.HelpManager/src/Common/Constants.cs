/*
 * Shared names and values for the help manager: port ids, attribute and XML element names read
 * from the help model and menu, navigation type codes, MIME type strings, the id splitter and
 * command format strings.
 */
using System;
using CommonDomain.HelpManager.Architecture;

namespace CommonDomain.HelpManager.Common
{
    public class Constants
    {
        public enum WindowsMessages
        {
            WM_KEYDOWN = 0x0100
        }
        public const string _GUIMANAGER_PORT_ID = "GUIManagerPort";
        /// <summary>
        /// Must equal the consumed port id declared on the brick's parameterPort.
        /// </summary>
        public const string _PARAMETER_MANAGER_PORT_ID = "HelpBrickPm";
        public const string _HELP_MANAGER_PORT_ID = "HelpManagerPort";
        public const string _EXCEPTION_OWNER = "owner";
        public const string _EXCEPTION_PARAMETERPORT = "IParameterPort";
        public const string _HELPFILE_ATTRIBUTE_ID = "HelpFile";
        public const string _HELPCONTEXT_ATTRIBUTE_ID = "HelpContext";
        public const string _NAVIGATION_TYPE_ATTRIBUTE_ID = "NavigationType";
        public const string _HELP_IDENTIFIER = "Help::HelpIdentifier";
        public const string _HELP_FULLINFORMATION_ID = "HelpContext::HelpTopic::";
        public const string _HELPMODEL_ID = "Help";
        /// <summary>
        /// Navigation type codes stored in the NavigationType attribute. GetHelpContext falls back
        /// to 0 when no entry matches, and GetHelpData returns the value in slot 1.
        /// </summary>
        public const UInt32 _NAVIGATION_TYPE_TOPICID = 0;
        public const UInt32 _NAVIGATION_TYPE_TOPIC = 1;
        public const UInt32 _NAVIGATION_TYPE_NAMEDDEST = 2;
        public const UInt32 _NAVIGATION_TYPE_PAGENO = 3;
        public const string _MIME_TYPE = @"application/octetstream";
        public const string _MIME_TYPE_REGISTRYKEY = @"Content Type"; 
        public const string _ACROBAT_EXE = @"AcroRd32.exe";
        public const string _HHID = @"HHID";
        public const string _FILE_TYPE_PDF = @"application/pdf";
        public const string _FILE_TYPE_CHM = @"application/chm";
        //help xml configuration
        public const string _MENU_ELEMENT_DEVICE = "Device";
        /// <summary>
        /// Element and attribute names read by HelpAccessor.InitializeHelpMenu; Device also names
        /// nested sub device elements.
        /// </summary>
        public const string _MENU_ELEMENT_ID = "ID";
        public const string _MENU_ELEMENT_DISPLAYNAME = "DisplayName";
        public const string _MENU_ELEMENT_MIMETYPE = "MimeType";
        public const string _MENU_ELEMENT_PATH = "Path";
        public const string _MENU_ELEMENT_LANGUAGECODE = "LanguageCode";
        public const string _MENU_ELEMENT_LOCALIZEDINFO = "LocalizedInfo";
        //Advance help
        public const string _HHID_SPLITTER = @"::";
        /// <summary>
        /// The "::" splitter above separates a display id into device, control and language parts,
        /// as in "Pump::Start::1033".
        /// </summary>
        public const Char _HHID_DELIMITER=';';
        public const string DDE_SERVICE_ID = "Acroview";
        public const string DDE_TOPIC_ID = "Control";
        /// <summary>
        /// Format strings with {0} and {1} placeholders. The doubled quotes in these verbatim
        /// strings produce single quote characters, so formatting CMD_DOC_OPEN with a path p gives
        /// [DocOpen("p")].
        /// </summary>
        public const string CMD_DOC_OPEN = @"[DocOpen(""{0}"")]";
        public const string CMD_GOTO_NAMEDDEST = @"[DocGoToNameDest(""{0}"",""{1}"")]";
        public const string CMD_GOTO_PAGENO = @"[DocGoTo(""{0}"",""{1}"")]";
        public const string EXTRA_DATA_PM_MODEL = "ExtraDataPM";

        public const string GRID_COLUMN_ATTRIBUTE_MAPPING_CONFIG = "GridColumnAttributeMapping";
        public const string MAPPED_HELP_CONTEXT_COLUMN = "MappedHelpContext";
        public const string MAPPED_CODE_COLUMN = "MappedCode";
    }
}
