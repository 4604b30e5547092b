/*
 * Builds lookup tables from tab-separated .cfg files found under the working directory, for use
 * when localizable strings are extracted from model files. initCfgFileList must run first to
 * collect every *.cfg path. loadCfgFiles then clears the two shared static maps and loads only the
 * files whose path contains "FMK.cfg" or driveName + ".cfg". Each line of those files maps a
 * normalized model path to a provider name in pmProviderMap and, when there is a third column, to
 * a module id in pmModuleIdMap. myProviderList answers which providers belong to a file path by
 * substring match on those normalized keys.
 */
namespace Localization.Tools
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Windows.Forms;

    public class CfgFile
    {
        private const string _currentLanguageAttribut = "MDL#LanguagesConfig|CFG#config|PRM#currentCulture|ATB#val";
        private const string _languageProvider = "#LanguagesModule#LanguagesModule.CD.ParameterModel";
        public const char separator = '\t';
        /// <summary>
        /// Stays null until initCfgFileList runs, so loadCfgFiles must not be called before it.
        /// </summary>
        private static List<CfgFile> cfgFiles = null;
        /// <summary>
        /// Chooses which drive-specific .cfg file is loaded alongside FMK.cfg;
        /// PMExtractor.ExtractLabelInfo sets it just before calling loadCfgFiles.
        /// </summary>
        public static string driveName = "";
        /// <summary>
        /// Tab-separated header of ten columns, matching the separator character above.
        /// </summary>
        public static string FirstCSVLine = "FileName\tModule\tDefault\tComment\tEnglish\tFrench\tGerman\tSpanish\tItalian\tChinese";
        private string fileName = "";
        /// <summary>
        /// Shared by every CfgFile instance: Load appends to it and loadCfgFiles empties it, so its
        /// content reflects only the latest load.
        /// </summary>
        public static myProviderList pmProviderMap = new myProviderList();
        /// <summary>
        /// Path-to-module-id map filled only from three-column lines; PMExtractor reads it by exact
        /// key.
        /// </summary>
        public static Dictionary<string, string> pmModuleIdMap = new Dictionary<string, string>();

        public CfgFile(string _fileName)
        {
            this.fileName = _fileName;
        }

        public static void initCfgFileList()
        {
            cfgFiles = new List<CfgFile>();
            // The search is recursive and starts from the process's current directory, not from
            // any root folder passed by a caller.
            foreach (string str in Directory.GetFiles(Directory.GetCurrentDirectory(), "*.cfg", SearchOption.AllDirectories))
            {
                CfgFile item = new CfgFile(str);
                cfgFiles.Add(item);
            }
        }

        /// <summary>
        /// Reads this file line by line into the static maps and returns false after showing a
        /// message box on any error.
        /// </summary>
        public bool Load()
        {
            try
            {
                FileStream stream = new FileStream(this.fileName, FileMode.Open, FileAccess.Read, FileShare.Read);
                StreamReader reader = new StreamReader(stream);
                while (!reader.EndOfStream)
                {
                    string str = reader.ReadLine();
                    // Empty lines and lines starting with '#' are skipped as comments.
                    if ((str.Length > 0) && (str[0] != '#'))
                    {
                        char[] separator = { '\t' };
                        // Lines with two fields give only a provider, lines with three fields also
                        // give a module id, and any other field count is ignored.
                        string[] strArray = str.Split(separator);
                        if (strArray.Length == 2)
                        {
                            // The key is trimmed of trailing whitespace, lower-cased, and has ".\"
                            // turned into "\"; for example ".\Data\ModA\m.xml" becomes
                            // "\data\moda\m.xml". Duplicate keys are allowed here because the
                            // provider list keeps every pair.
                            pmProviderMap.Add(strArray[0].TrimEnd(new char[0]).ToLower().Replace(".\\", @"\"), strArray[1].TrimEnd(new char[0]));
                            continue;
                        }
                        if (strArray.Length != 3)
                        {
                            continue;
                        }
                        pmProviderMap.Add(strArray[0].TrimEnd(new char[0]).ToLower().Replace(".\\", @"\"), strArray[1].TrimEnd(new char[0]));
                        // The first module id seen for a path wins, and the ContainsKey guard
                        // keeps Dictionary.Add from throwing on repeats.
                        if (!pmModuleIdMap.ContainsKey(strArray[0].TrimEnd(new char[0]).ToLower().Replace(".\\", @"\")))
                        {
                            pmModuleIdMap.Add(strArray[0].TrimEnd(new char[0]).ToLower().Replace(".\\", @"\"), strArray[2].TrimEnd(new char[0]));
                        }
                    }
                }
                stream.Close();
            }
            catch (ArgumentException)
            {
                MessageBox.Show("Internal Error : double in map");
                return false;
            }
            catch (FileNotFoundException)
            {
                MessageBox.Show("Can not open : " + this.fileName, "Error");
                return false;
            }
            catch (FileLoadException)
            {
                MessageBox.Show("Can not open : " + this.fileName, "Error");
                return false;
            }
            catch (Exception exception)
            {
                MessageBox.Show(exception.ToString(), "Error");
                return false;
            }
            return true;
        }

        public static bool loadCfgFiles()
        {
            // Both maps are emptied first, so repeated calls do not pile up entries from earlier
            // loads.
            pmProviderMap.Clear();
            pmModuleIdMap.Clear();
            foreach (CfgFile file in cfgFiles)
            {
                // The test is a substring match on the full path; with driveName "D1", a path
                // ending in "\D1.cfg" is loaded. The loop stops at the first file that fails,
                // leaving the entries read so far in the maps.
                if ((file.fileName.Contains("FMK.cfg") || file.fileName.Contains(driveName + ".cfg")) && !file.Load())
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Returns the same text as the private constant _currentLanguageAttribut.
        /// </summary>
        public static string currentLanguageAttribut
        {
            get
            {
                return "MDL#LanguagesConfig|CFG#config|PRM#currentCulture|ATB#val";
            }
        }

        /// <summary>
        /// Returns the same text as the private constant _languageProvider.
        /// </summary>
        public static string languageProvider
        {
            get
            {
                return "#LanguagesModule#LanguagesModule.CD.ParameterModel";
            }
        }
    }

    /// <summary>
    /// Ordered list of file-to-provider pairs that allows several providers per file and repeated
    /// pairs.
    /// </summary>
    public class myProviderList
    {
        private List<Provider> providers = new List<Provider>();

        public void Add(string filename, string providerName)
        {
            Provider provider = new Provider();
            provider.filename = filename;
            provider.provider = providerName;
            this.providers.Add(provider);
        }

        public void Clear()
        {
            this.providers.Clear();
        }

        public List<string> GetListOfProvider(string slpFile)
        {
            // Applies the key normalization and also strips ".4slp"; for example
            // ".\data\ModA\m.xml.4slp" becomes "\data\moda\m.xml".
            slpFile = slpFile.Replace(@".\", @"\").Replace(".4slp", "").ToLower();
            List<string> list = new List<string>();
            foreach (Provider provider in this.providers)
            {
                // Contains is used rather than equality, so a query that is only part of a stored
                // key still matches that key.
                if (provider.filename.Contains(slpFile))
                {
                    list.Add(provider.provider);
                }
            }
            return list;
        }
    }

    /// <summary>
    /// One file-path and provider-name pair stored by myProviderList.
    /// </summary>
    public class Provider
    {
        public string filename = "";
        public string provider = "";
    }
}
