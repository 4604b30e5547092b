using System;
using System.Windows.Forms;
using System.Threading;
using CommonTools.IO;

namespace TeSysUUtilities
{
    public class HelpUtilities
    {
        #region constant fields
        /// <summary>
        /// constant variable for deutch online help file
        /// </summary>
        private const string TeSysU_ONLINE_HELP_DEUTCH = "TeSysU_DTM_SoMove_Online_Help_DE.chm";
        /// <summary>
        /// constant variable for french online help file
        /// </summary>
        private const string TeSysU_ONLINE_HELP_FRENCH = "TeSysU_DTM_SoMove_Online_Help_FR.chm";
        /// <summary>
        /// constant variable for english online help file
        /// </summary>
        private const string TeSysU_ONLINE_HELP_ENGLISH = "TeSysU_DTM_SoMove_Online_Help_EN.chm";
        /// <summary>
        /// constant variable for spanish online help file
        /// </summary>
        private const string TeSysU_ONLINE_HELP_SPANISH = "TeSysU_DTM_SoMove_Online_Help_ES.chm";
        /// <summary>
        /// constant variable for italian online help file
        /// </summary>
        private const string TeSysU_ONLINE_HELP_ITALIAN = "TeSysU_DTM_SoMove_Online_Help_IT.chm";
        /// <summary>
        /// constant variable for chinese online help file
        /// </summary>
        private const string TeSysU_ONLINE_HELP_CHINESE = "TeSysU_DTM_SoMove_Online_Help_ZH.chm";   
        /// <summary>
        /// constant variable for data location where the help file is present
        /// </summary>
        private const string DATA_LOCATION = "\\\\Help\\\\";   
        #endregion

        #region Private variables
        /// <summary>
        /// Files manager Instance
        /// </summary>
        private IFilesManager filesManager = null;
        #endregion

        #region Constructors
        /// <summary>
        /// Constructor
        /// </summary>
        public HelpUtilities()
        {
            // The help folder is located from the bin folder of the "TeSysU" file area.
            filesManager = new FilesManager("TeSysU");
        }
        #endregion
        #region Public methods
        /// <summary>
        /// Displays the online help based on the current culture
        /// </summary>
        /// <param name="objControl">window control</param>
        public void DisplayHelp(Control objControl)
        {
            string helpFolderPath = filesManager.BinFolderAbsolutePath.ToString();
            // Everything from the last backslash onward is removed, which gives the parent of the
            // bin folder; a path with no backslash makes LastIndexOf return -1 and Remove throw.
            string data = helpFolderPath.Remove(helpFolderPath.LastIndexOf("\\"));
            string helpFileName = string.Empty;
            // Only the exact LCIDs listed are matched; regional variants such as other German or
            // Spanish locales fall through to English.
            switch (Thread.CurrentThread.CurrentUICulture.LCID)
            {
                case 1031:
                    helpFileName = data + DATA_LOCATION + TeSysU_ONLINE_HELP_DEUTCH;     
                    break;
                case 1033:
                    helpFileName = data + DATA_LOCATION + TeSysU_ONLINE_HELP_ENGLISH;
                    break;
                case 1034:
                    helpFileName = data + DATA_LOCATION + TeSysU_ONLINE_HELP_SPANISH;
                    break;
                case 1036:
                    helpFileName = data + DATA_LOCATION + TeSysU_ONLINE_HELP_FRENCH;
                    break;
                case 1040:
                    helpFileName = data + DATA_LOCATION + TeSysU_ONLINE_HELP_ITALIAN;
                    break;
                case 2052:
                    helpFileName = data + DATA_LOCATION + TeSysU_ONLINE_HELP_CHINESE;
                    break;
                default:
                    helpFileName = data + DATA_LOCATION + TeSysU_ONLINE_HELP_ENGLISH;
                    break;
            }
            Help.ShowHelp(objControl, helpFileName);
        }
        #endregion
    }
}
