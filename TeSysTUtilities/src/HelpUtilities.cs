using System;
using System.Collections.Generic;
using System.Windows.Forms;
using CommonTools.IO;
using SysDevArch = RENLAVO.SysDev.Architecture;

namespace TeSysTUtilities
{
    /// <summary>
    /// This class provides all helper functions related to the Help to be consumed by Sub Systems.
    /// </summary>
    /// <remarks>
    /// Using this component, all Sub Systems can share the Help related behaviors.
    /// </remarks>
    public class HelpUtilities
    {
        #region Protected Fields

        /// <summary>
        /// Represents an object reference of the files utilities
        /// which has functionalities to perform file related operations.
        /// </summary>
        private IFilesManager filesManager;

        #endregion Protected Fields

        #region Constructors

        /// <summary>
        /// Used for instantiating an object.
        /// </summary>
        public HelpUtilities()
        {
            // The component name passed here decides which bin folder BinFolderAbsolutePath
            // resolves to.
            this.filesManager = new FilesManager("TeSysT");
        }
        #endregion Constructors

        #region constants

        /// <summary>
        /// Holds the name of the TeSys T Online Help in Deutsch language.
        /// </summary>
        private const string TESYST_ONLINE_HELP_DEUTCH = "TeSysT_DTM_SoMove_Online_Help_DE.chm";

        /// <summary>
        /// Holds the name of the TeSys T Online Help in French language.
        /// </summary>
        private const string TESYST_ONLINE_HELP_FRENCH = "TeSysT_DTM_SoMove_Online_Help_FR.chm";

        /// <summary>
        /// Holds the name of the TeSys T Online Help in English language.
        /// </summary>
        private const string TESYST_ONLINE_HELP_ENGLISH = "TeSysT_DTM_SoMove_Online_Help_EN.chm";

        /// <summary>
        /// Holds the name of the TeSys T Online Help in Spanish language.
        /// </summary>
        private const string TESYST_ONLINE_HELP_SPANISH = "TeSysT_DTM_SoMove_Online_Help_ES.chm";

        /// <summary>
        /// Holds the name of the TeSys T Online Help in Italian language.
        /// </summary>
        private const string TESYST_ONLINE_HELP_ITALIAN = "TeSysT_DTM_SoMove_Online_Help_IT.chm";

        /// <summary>
        /// Holds the name of the TeSys T Online Help in Chinese language.
        /// </summary>
        private const string TESYST_ONLINE_HELP_CHINESE = "TeSysT_DTM_SoMove_Online_Help_ZH.chm";

        /// <summary>
        /// Holds the name of the TeSys T Online Help in Russian language.
        /// </summary>
        private const string TESYST_ONLINE_HELP_RUSSIAN = "TeSysT_DTM_SoMove_Online_Help_RU.chm";

        /// <summary>
        /// Holds the Data Location of Help
        /// </summary>
        private const string DATA_LOCATION = @"\\Help\\";

        #endregion

        #region Public Methods

        /// <summary>
        /// Displays the TeSys T Online Help in the current UI culture language.
        /// </summary>
        /// <param name="objControl">Object represnting the control</param>
        public void DisplayHelp(Control objControl)
        {
            // bin folder
            string strBinPath = filesManager.BinFolderAbsolutePath.ToString();
            // ApplicationData folder path
            string appDataPath = strBinPath.Remove(strBinPath.LastIndexOf(@"\"));
            // help path
            string helpFilePath = string.Empty;

            // set help file path based on the current thread culture
            switch (System.Threading.Thread.CurrentThread.CurrentUICulture.LCID)
            {
                // Matches on the exact LCID, so regional variants such as German (Austria) or
                // English (UK) do not match and fall to the default English help.
                case (int)Culture.GERMANY: //German support
                    helpFilePath = appDataPath + DATA_LOCATION + TESYST_ONLINE_HELP_DEUTCH;
                    break;
                // The English file is chosen both here and in the default branch.
                case (int)Culture.UNITED_STATES: //English support
                    helpFilePath = appDataPath + DATA_LOCATION + TESYST_ONLINE_HELP_ENGLISH;
                    break;
                case (int)Culture.SPAIN: //Spanish support
                    helpFilePath = appDataPath + DATA_LOCATION + TESYST_ONLINE_HELP_SPANISH;
                    break;
                case (int)Culture.FRANCE: //French support
                    helpFilePath = appDataPath + DATA_LOCATION + TESYST_ONLINE_HELP_FRENCH;
                    break;
                case (int)Culture.ITALY: //Italian support
                    helpFilePath = appDataPath + DATA_LOCATION + TESYST_ONLINE_HELP_ITALIAN;
                    break;
                case (int)Culture.PRC_CHINESE: //Chinese support
                    helpFilePath = appDataPath + DATA_LOCATION + TESYST_ONLINE_HELP_CHINESE;
                    break;
                case (int)Culture.RUSSIA: //Russian support
                    helpFilePath = appDataPath + DATA_LOCATION + TESYST_ONLINE_HELP_RUSSIAN;
                    break;
                // Any culture without its own help file gets the English help.
                default:
                    // Every path is built as the parent of the bin folder, then the Help folder,
                    // then the file name.
                    helpFilePath = appDataPath + DATA_LOCATION + TESYST_ONLINE_HELP_ENGLISH;
                    break;
            }

            // display online help
            Help.ShowHelp(objControl, helpFilePath);
        }

        #endregion Public Methods
    }
}
