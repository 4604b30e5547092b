/*
 * Keeps a translation table keyed by attribute path and language id. It is filled from a Sisulizer
 * project file and from drive dictionaries through addTranslation, and read through
 * getTranslation. LoadFile must succeed before extractSisulizerStrings uses the loaded document.
 * addTranslation rewrites several id forms into shorter keys that match the lookups built
 * elsewhere, and it keeps the first string stored for each key and language. Static helpers map a
 * model file path to its module name and module id.
 */
namespace Localization.Tools.src.Sisulizer
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;
    using System.Xml;

    using Localization.Tools.src;
    
    using LocalizationTools;
    using LocalizationTools.IxbetecData;

    public class SlpLoader
    {
        private string dtmRootDir;
        /// <summary>
        /// Shared by every module and provider; a key is stored once per language whatever module
        /// it came from.
        /// </summary>
        private Translations listTranslation = new Translations();

        private string slpFileName = "";
        private XmlDocument slpDocument;

        public SlpLoader(string filename, string dtmRootDir_p)
        {
            this.slpFileName = filename;
            this.dtmRootDir = dtmRootDir_p;
        }

        /// <summary>
        /// Clears earlier translations before loading, so reloading discards everything stored so
        /// far. On failure the error is shown and false is returned.
        /// </summary>
        public bool LoadFile()
        {
            try
            {
                this.listTranslation.Clear();

                this.slpDocument = new XmlDocument();
                this.slpDocument.XmlResolver = null;
                this.slpDocument.Load(this.slpFileName);
            }
            catch (Exception e)
            {
                MessageBox.Show(e.ToString(), "error");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Reads every translated row of sources whose name contains "xml.4slp" and stores each
        /// string under every provider of the source file. A second pass records, for each
        /// language, the non-excluded rows that lack a translation. The document must have been
        /// loaded, and every language id met must be present in LangName2LCID, or the lookup
        /// throws.
        /// </summary>
        public void extractSisulizerStrings()
        {
            if (slpFileName == "")
                return;

            XmlNodeList foundNodes = slpDocument.SelectNodes("//source[contains(@name,'xml.4slp')]/row/lang");

            foreach (XmlNode langNode in foundNodes)
            {
                string sourcefileName = langNode.ParentNode.ParentNode.Attributes["name"].Value;
                string moduleName = extractModuleName(sourcefileName);
                string attributeModuleId = retrieveAttModuleId(sourcefileName);

                int lcid = DriveDictionary.LangName2LCID[langNode.Attributes["id"].Value];

                string attributeId = langNode.ParentNode.Attributes["id"].Value;
                // Row ids write '#' as "##", as EscapeCaracters does, and are collapsed back so
                // they match the paths used elsewhere.
                attributeId = attributeId.Replace("##", "#");
                string translatedString = langNode.InnerText;
                List<string> listProvider = CfgFile.pmProviderMap.GetListOfProvider(sourcefileName);
                if (listProvider.Count == 0)
                {
                    StatTrad.AddFileNoProviderID(sourcefileName.Replace(dtmRootDir, ".").Replace(".4slp", ""));
                }
                else
                {
                    // The converted string is the one stored and counted; an empty result is still
                    // stored but counted as untranslated.
                    SlpGenerator.ConvertSisulizerString(ref translatedString);

                    foreach (string attributeProvider in listProvider)
                    {
                        addTranslation(moduleName, attributeProvider, attributeModuleId, lcid, attributeId, translatedString);
                    }

                    if (translatedString == "")
                        StatTrad.AddLabelNotTranslateSisulizer(attributeId, lcid.ToString());
                    else
                        StatTrad.AddLabelTranslateSisulizer(attributeId, translatedString);
                }
            }

            foreach (var languageEntry in DriveDictionary.LangName2LCID)
            {
                string lang = languageEntry.Key;
                // The loop ends at the entry keyed "ch", so that language and any entry enumerated
                // after it are not checked for missing rows.
                if (lang == "ch")
                    break;

                // This pass matches any source name containing "4slp" and skips rows carrying an
                // excluded attribute.
                foundNodes = slpDocument.SelectNodes(string.Format("//source[contains(@name,'4slp')]/row[not(@excluded) and not(./lang[@id = '{0}'])]", lang));
                foreach (XmlNode rowNode in foundNodes)
                {
                    string AttributeId = rowNode.Attributes["id"].Value;
                    AttributeId = AttributeId.Replace("##", "#");
                    StatTrad.AddLabelNotTranslateSisulizer(AttributeId, lang);
                }
            }
        }

        /// <summary>
        /// Normalises a relative path into a module-id map key: ".\" becomes "\", ".4slp" is
        /// removed and the text is lowercased. For example ".\data\Abc\m.xml.4slp" becomes
        /// "\data\abc\m.xml". It returns an empty string when the key is absent.
        /// </summary>
        public static string retrieveAttModuleId(string original4SLPFile)
        {
            original4SLPFile = original4SLPFile
                .Replace(".\\", "\\")
                .Replace(".4slp", "")
                .ToLower();

            if (CfgFile.pmModuleIdMap.ContainsKey(original4SLPFile))
            {
                return CfgFile.pmModuleIdMap[original4SLPFile];
            }
            else
                return "";
        }

        /// <summary>
        /// Returns the path segment after the first "data" folder, uppercased; for example
        /// ".\data\Abc\m.xml" gives "ABC". Without a "data" segment, IndexOf returns -1 and the
        /// first segment is used. A path ending in "data" throws.
        /// </summary>
        public static string extractModuleName(string folderName)
        {
            var words = new List<string>(folderName.Split(new string[] { "\\" }, StringSplitOptions.None));
            int indexOfData = words.IndexOf("data");
            string moduleName = words[indexOfData + 1];
            return moduleName.ToUpper();
        }

        /// <summary>
        /// Branches are tested in order, and the first matching pattern decides the key. In every
        /// branch an existing value for the same key and language is kept, so the first string
        /// stored wins.
        /// </summary>
        public void addTranslation(string moduleName, string attProvider, string attModuleId, int lcid, string attributeId, string translatedString)
        {
            string key;
            int index = attributeId.IndexOf("|CFG#");
            int prmIndex = attributeId.IndexOf("|PRM#");
            if (index != -1 && prmIndex != -1)
            {
                // Drops the CFG part: "MDL#M|CFG#C|PRM#P|ATB#A" becomes "MDL#M|PRM#P|ATB#A", the
                // form FindTranslation builds.
                key = attributeId.Substring(0, index) + attributeId.Substring(prmIndex, attributeId.Length - prmIndex);
                if (!listTranslation.ContainsKeys(key, lcid))
                    listTranslation.Add(key, lcid, translatedString);
            }
            else if (attributeId.Contains("TYP#"))
            {
                // Everything from the first "_Label" on is dropped; a TYP# id without "_Label" is
                // not stored at all.
                index = attributeId.IndexOf("_Label");
                if (index != -1)
                {
                    key = attributeId.Substring(0, index);
                    if (!listTranslation.ContainsKeys(key, lcid))
                        listTranslation.Add(key, lcid, translatedString);
                }

            }
            else if (attributeId.Contains("GRP#Safety|"))
            {
                if (!listTranslation.ContainsKeys(attributeId, lcid))
                    listTranslation.Add(attributeId, lcid, translatedString);
            }
            else if (attributeId.Contains("CFG#DriveV1Functions|") || attributeId.Contains("CFG#{moduleId}Functions|"))
            {
                // The prefix before the functions configuration is dropped, for example
                // "MDL#M|CFG#DriveV1Functions|PRM#P" becomes "CFG#DriveV1Functions|PRM#P".
                index = attributeId.IndexOf("CFG#DriveV1Functions|");
                if (index != -1)
                {
                    key = attributeId.Substring(index, attributeId.Length - index);
                    if (!listTranslation.ContainsKeys(key, lcid))
                        listTranslation.Add(key, lcid, translatedString);
                }
                else
                {
                    // "{moduleId}" is literal text here, since the string is not interpolated.
                    index = attributeId.IndexOf("CFG#{moduleId}Functions|");
                    if (index != -1)
                    {
                        key = attributeId.Substring(index, attributeId.Length - index);
                        if (!listTranslation.ContainsKeys(key, lcid))
                            listTranslation.Add(key, lcid, translatedString);
                    }
                }
            }
            else if (attributeId.Contains("CFG#SystemFunctions|"))
            {
                if (!listTranslation.ContainsKeys(attributeId, lcid))
                    listTranslation.Add(attributeId, lcid, translatedString);
            }
            else if (attributeId.Contains("GRP#FaultDataSources|"))
            {
                // The key starts at the last "GRP#FaultDataSources", dropping any model and outer
                // group prefix.
                index = attributeId.LastIndexOf("GRP#FaultDataSources");
                if (index != -1)
                {
                    key = attributeId.Substring(index, attributeId.Length - index);
                    if (!listTranslation.ContainsKeys(key, lcid))
                        listTranslation.Add(key, lcid, translatedString);
                }
            }
            else if (attributeId.Contains("WidgetLabel"))
            {
                // The key starts at the last "GRP#", for example
                // "MDL#M|GRP#A|GRP#B|ATB#WidgetLabel" becomes "GRP#B|ATB#WidgetLabel".
                index = attributeId.LastIndexOf("GRP#");
                if (index != -1)
                {
                    key = attributeId.Substring(index, attributeId.Length - index);
                    if (!listTranslation.ContainsKeys(key, lcid))
                        listTranslation.Add(key, lcid, translatedString);
                }
            }
            else
            {
                if (!listTranslation.ContainsKeys(attributeId, lcid))
                {
                    listTranslation.Add(attributeId, lcid, translatedString);
                }
            }
        }

        /// <summary>
        /// An exact key match is returned first; otherwise the result of Contains for the same key
        /// and language is returned. Callers treat an empty string as no translation.
        /// </summary>
        public string getTranslation(string attributeId, int lcid)
        {
            if (listTranslation.ContainsKeys(attributeId, lcid))
            {
                return listTranslation[attributeId, lcid];
            }
            else
                return listTranslation.Contains(attributeId, lcid);
        }
    }
}
