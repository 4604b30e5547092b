/*
 * Moves the "displayedName" texts of help.ps3db between that file and the translation exchange
 * formats. For reading, ParsePS3DB has ProductDataBaseAccess return a property-key-to-XML-value
 * dictionary. ConvertHelpPS3DBtoStringData picks one value, and ToStringDatas makes one StringData
 * per HelpProviders/HelpItem/FileItem whose id carries the item id. Those go to a .4slp file
 * (Generate4SLP) or to CSV rows (GeneratePS3DBFileToCSV). For writing, GeneratPS3DBFileFromSlp and
 * GeneratePS3DBFileFromCSV gather per-culture texts, and TranslatedValuesToHelpPS3DB rereads and
 * rewrites the whole help.ps3db for each id.
 */
namespace Localization.Tools.PS3DB
{
    using Localization.Tools;
    using Localization.Tools.CSV;
    using LocalizationTools;
    using ProductDatabaseAccess;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Text;
    using System.Windows.Forms;
    using System.Xml;

    public class PS3DBReaderWriter
    {
        private const string HELP_FILENAME = "help";
        private const string PS3DB_FILE_EXTENSION = ".ps3db";
        private const string S4LP_FILE_EXTENSION = ".4slp";
        private LocalizationTools.ILog logger;
        private string ps3dbPath;
        /// <summary>
        /// Collects every row that GeneratePS3DBFileToCSV adds, alongside the copy placed in the
        /// CSV manager.
        /// </summary>
        private List<CSVElement> ps3dbCSVElementsList = new List<CSVElement>();

        public PS3DBReaderWriter(LocalizationTools.ILog logger, string ps3dbPath)
        {
            this.ps3dbPath = ps3dbPath;
            this.logger = logger;
        }

        /// <summary>
        /// Only a file named exactly "help.ps3db" is exported; each written .4slp path is appended
        /// to the caller's slpList.
        /// </summary>
        public void Generate4SLP(IList<string> slpList)
        {
            LocalizationTools.FileGrabber grabber = new LocalizationTools.FileGrabber(this.ps3dbPath, "*.ps3db", null);
            grabber.FileExclusion = new Predicate<string>(FileExclusion.excludeFile);
            try
            {
                foreach (string str in grabber.grabFiles())
                {
                    if (Path.GetFileName(str) == "help.ps3db")
                    {
                        // Only the file name is passed, and TransformHelpTo4slp rebuilds the full
                        // path from ps3dbPath.
                        slpList.Add(this.TransformHelpTo4slp(Path.GetFileName(str)));
                    }
                }
            }
            catch (Exception exception)
            {
                MessageBox.Show(exception.ToString(), "error");
            }
        }

        /// <summary>
        /// Reads a project XML and writes the languages of each help row back into help.ps3db; an
        /// empty project path does nothing.
        /// </summary>
        public void GeneratPS3DBFileFromSlp(string slpProject)
        {
            if (slpProject != "")
            {
                XmlDocument document = new XmlDocument();
                document.XmlResolver = null;
                document.Load(slpProject);
                string xmlFile = ".ps3db.4slp";
                // Selects the row elements of every source whose name contains ".ps3db.4slp"; the
                // loop below then keeps only sources for help.ps3db.
                XmlNodeList list = document.SelectNodes("//source[contains(@name,'" + xmlFile + "')]/row");
                if (list != null)
                {
                    foreach (XmlNode node in list)
                    {
                        if (node.ParentNode.Attributes["name"].Value.Contains("help" + xmlFile))
                        {
                            string rowId = node.Attributes["id"].Value;
                            XmlNodeList langNodes = node.SelectNodes("lang");
                            if (langNodes == null)
                            {
                                break;
                            }
                            Dictionary<CultureInfo, string> translatedValues = new Dictionary<CultureInfo, string>();
                            foreach (XmlNode langNode in langNodes)
                            {
                                string name = langNode.Attributes["id"].Value;
                                // The language id "zh" is turned into "zh-Hans" before the
                                // CultureInfo is built.
                                if (name == "zh")
                                {
                                    name = "zh-Hans";
                                }
                                CultureInfo info = new CultureInfo(name);
                                // Dictionary.Add throws if a row lists the same culture twice.
                                translatedValues.Add(info, langNode.InnerText);
                            }
                            // Each row causes a full read and rewrite of help.ps3db.
                            this.TranslatedValuesToHelpPS3DB(rowId, translatedValues);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Loads the values in order and stops at the first key containing "1033\Help"; when no key
        /// matches, the last value loaded is the one used.
        /// </summary>
        private IList<StringData> ConvertHelpPS3DBtoStringData(Dictionary<string, string> keysValues)
        {
            IList<StringData> list = new List<StringData>();
            XmlDocument document = new XmlDocument();
            document.XmlResolver = null;
            foreach (KeyValuePair<string, string> pair in keysValues)
            {
                if (pair.Key.Contains(@"1033\Help"))
                {
                    document.LoadXml(pair.Value);
                    break;
                }
                document.LoadXml(pair.Value);
            }
            return this.ToStringDatas(document, "HelpProviders/HelpItem/FileItem", "displayedName", "Displayed Name of the item Menu");
        }

        /// <summary>
        /// Adds one CSV row per help item, with an empty Module and Provider and the help.ps3db
        /// path as FileName, to both the manager and the private list.
        /// </summary>
        public void GeneratePS3DBFileToCSV(Localization.Tools.CSV.CSVManager dtmLabel)
        {
            Dictionary<string, string> keysValues = this.ParsePS3DB(this.ps3dbPath + @"\help.ps3db");
            IList<StringData> list = this.ConvertHelpPS3DBtoStringData(keysValues);
            foreach (StringData data in list)
            {
                CSVElement element = new CSVElement();
                element.FileName = this.ps3dbPath + @"\help.ps3db";
                element.Module = "";
                element.Provider = "";
                element.Path = data.Id;
                element.Default = data.OrgValue;
                element.Comment = data.Comment;
                dtmLabel.Labels.Add(element);
                this.ps3dbCSVElementsList.Add(element);
            }
        }

        /// <summary>
        /// Handles only rows whose FileName contains ".ps3db". For each language in
        /// CSVElement.Langues, a non-empty translation is kept and an empty one is recorded in
        /// StatTrad under the culture name.
        /// </summary>
        public void GeneratePS3DBFileFromCSV(Localization.Tools.CSV.CSVManager dtmLabel)
        {
            foreach (CSVElement element in dtmLabel.Labels)
            {
                if (element.FileName.Contains(".ps3db"))
                {
                    Dictionary<CultureInfo, string> translatedValues = new Dictionary<CultureInfo, string>();
                    foreach (CSVElement.Langues langues in Enum.GetValues(typeof(CSVElement.Langues)))
                    {
                        if (!string.IsNullOrEmpty(element.Translation(langues)))
                        {
                            translatedValues.Add(CSVElement.Langue(langues), element.Translation(langues));
                        }
                        else
                        {
                            StatTrad.AddLabelNotTranslateCSV(element.Path, CSVElement.Langue(langues).Name);
                        }
                    }
                    // Each matching row triggers a full read and rewrite of help.ps3db.
                    this.TranslatedValuesToHelpPS3DB(element.Path, translatedValues);
                }
            }
        }

        /// <summary>
        /// Comments and whitespace are skipped before ProductDataBaseAccess reads the property
        /// entries.
        /// </summary>
        private Dictionary<string, string> ParsePS3DB(string fileName)
        {
            XmlReader reader;
            XmlReaderSettings settings = new XmlReaderSettings();
            settings.IgnoreComments = true;
            settings.IgnoreWhitespace = true;
            reader = XmlReader.Create(fileName, settings);
            Dictionary<string, string> dictionary = ProductDataBaseAccess.RetrievePropertiesAndValuesFromXmlReader(reader);
            reader.Close();
            return dictionary;
        }

        /// <summary>
        /// For each culture, converts the text with SlpGenerator.ConvertSisulizerString and updates
        /// the first property whose language matches. The whole property set is written back to
        /// help.ps3db as UTF-8 at the end.
        /// </summary>
        private void TranslatedValuesToHelpPS3DB(string id, Dictionary<CultureInfo, string> translatedValues)
        {
            XmlReaderSettings settings = new XmlReaderSettings();
            settings.IgnoreComments = true;
            settings.IgnoreWhitespace = true;
            XmlReader reader = XmlReader.Create(this.ps3dbPath + @"\help.ps3db", settings);
            Dictionary<string, string> properties = ProductDataBaseAccess.RetrievePropertiesAndValuesFromXmlReader(reader);
            reader.Close();
            foreach (KeyValuePair<CultureInfo, string> pair in translatedValues)
            {
                int lCID = pair.Key.LCID;
                string oldValue = pair.Value;
                SlpGenerator.ConvertSisulizerString(ref oldValue);
                foreach (KeyValuePair<string, string> propertyEntry in properties)
                {
                    bool flag = false;
                    char[] separator = new char[] { '\\' };
                    // Takes the segment after the last "Languages\" in the key; for
                    // "...\Languages\1036\Help" this gives "1036". Every key must contain
                    // "Languages\" followed by a numeric id.
                    string propertyLcid = propertyEntry.Key.Substring(propertyEntry.Key.LastIndexOf(@"Languages\")).Split(separator)[1];
                    if (lCID.ToString() == propertyLcid)
                    {
                        flag = true;
                    }
                    else if (lCID == new CultureInfo(int.Parse(propertyLcid)).Parent.LCID)
                    {
                        flag = true;
                    }
                    if (flag)
                    {
                        XmlDocument document = new XmlDocument();
                        document.XmlResolver = null;
                        XmlDeclaration newChild = document.CreateXmlDeclaration("1.0", null, null);
                        newChild.Encoding = "UTF-8";
                        XmlElement documentElement = document.DocumentElement;
                        document.InsertBefore(newChild, documentElement);
                        document.LoadXml(propertyEntry.Value);
                        XmlNodeList list = document.SelectNodes("HelpProviders/HelpItem/FileItem");
                        foreach (XmlNode fileItemNode in list)
                        {
                            // Strips the prefix that ToStringDatas puts before the item id; for
                            // example "HelpProviders/HelpItem/FileItem/@displayedName_42" gives
                            // "42".
                            string fileItemId = id.Replace("HelpProviders/HelpItem/FileItem/@displayedName_", "");
                            if (fileItemId == fileItemNode.Attributes["id"].Value)
                            {
                                // An empty translation leaves the existing displayedName in place,
                                // and below it is counted as not translated for that LCID.
                                if (oldValue != "")
                                {
                                    fileItemNode.Attributes["displayedName"].Value = oldValue;
                                }
                                break;
                            }
                        }
                        // The property is rewritten even when no item matched or the text was
                        // empty.
                        properties[propertyEntry.Key] = document.InnerXml;
                        if (oldValue == "")
                        {
                            StatTrad.AddLabelNotTranslateSisulizer(id, lCID.ToString());
                        }
                        else
                        {
                            StatTrad.AddLabelTranslateSisulizer(id, oldValue);
                        }
                        // Only the first matching language entry is updated for each culture.
                        break;
                    }
                }
            }
            string output = ProductDataBaseAccess.WritePropertiesToXML(properties);
            StreamWriter writer = new StreamWriter(this.ps3dbPath + @"\help.ps3db", false, Encoding.UTF8);
            writer.Write(output);
            writer.Close();
        }

        /// <summary>
        /// Writes ps3dbPath\&lt;fileName&gt;.4slp, overwriting any earlier export, and returns that
        /// path.
        /// </summary>
        private string TransformHelpTo4slp(string fileName)
        {
            string str = this.ps3dbPath + @"\" + fileName + ".4slp";
            Stream streamName = new FileStream(str, FileMode.Create);
            StringExporter exporter = new StringExporter(streamName);
            Dictionary<string, string> keysValues = this.ParsePS3DB(this.ps3dbPath + @"\" + fileName);
            exporter.exportData(this.ConvertHelpPS3DBtoStringData(keysValues));
            streamName.Flush();
            streamName.Close();
            this.logger.Log("Saved under " + str);
            return str;
        }

        private IList<StringData> ToStringDatas(XmlDocument document, string path, string attribute, string description)
        {
            IList<StringData> list = new List<StringData>();
            XmlNodeList matchingNodes = document.SelectNodes(path);
            foreach (XmlNode node in matchingNodes)
            {
                string attributeValue = node.Attributes[attribute].Value;
                string nodeId = node.Attributes["id"].Value;
                list.Add(new StringData
                {
                    Id = path + "/@" + attribute + "_" + nodeId,
                    OrgValue = attributeValue,
                    Comment = description + " " + nodeId
                });
            }
            return list;
        }
    }
}
