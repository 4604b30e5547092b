/*
 * Builds language-dependency XML documents that set translated text onto model attributes under a
 * condition that the current-language attribute equals a language code. Translations come from a
 * .slp XML document, from dictionaries consulted while each model XML file under dtmRootDir\data
 * is loaded through a PMLoader bound to this handler, or from a translated CSVManager given to the
 * second constructor. All sources go through addTranslation, which creates or extends a document
 * in moduleLang2Doc keyed by module, language code and provider. generateFiles then writes each
 * document under data\<module>\lang. CfgFile and driveName must be set before translations are
 * added, because both feed the keys.
 */
#define DEBUG

using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.XPath;
using LocalizationTools;
using LocalizationTools.IxbetecData;
using Localization.Tools.CSV;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Model;
using ParametersManager.Valorizations.Parameters;
using System.Windows.Forms;

using Localization.Tools.src;

using Localization.Tools.Filter;

namespace Localization.Tools.dependency
{
    /// <summary>
    /// Implements the model handler and both filters, so one object receives each loaded model and
    /// also decides, per parameter and attribute, what gets translated.
    /// </summary>
    public class DEFileGenerator : IModelHandler, IParameterFilter, IAttributeFilter
    {
        

        /// <summary>
        /// Created only by the first constructor; when it is null, attribute filtering and enum
        /// translation add nothing.
        /// </summary>
        private DriveDictionary driveDictionary = null;
        private string dtmRootDir = "";
        private CSVManager dtmLabelTranslate = null;

        private ILog logger = null;

        /// <summary>
        /// XmlDocument bont to slp file
        /// </summary>
        private XmlDocument slpDocument = null;
        /// <summary>
        /// the slp file with all Strings
        /// </summary>
        private string slpFile = "";
        /// <summary>
        /// This field is ture when the MMI data are set in the DeviceProgramming Object. false mean ProductDatabase and external monitoring are built without DevicePM
        /// </summary>
        private bool withOptimisation = false;
        /// <summary>
        /// the base de file document that use for each De file 
        /// </summary>
        XmlDocument deFileBase = null;
        
        /// <summary>
        /// the project name
        /// </summary>
        public string driveName = "";

        //The DeviceParameter module may worg when its activities order is no relevant, the Mechanism of activity order is not robust for the multi-thread
        private bool withDevicePM = false;

        /// <summary>
        /// Name of the Definition element in the base template, read when the first document is
        /// built; only the non-optimised layout uses it.
        /// </summary>
        private string languageDefinitionName = null;

        /// <summary>
        /// In the optimised layout the key is
        /// &lt;MODULE&gt;/&lt;lcid&gt;_&lt;driveName&gt;&lt;provider&gt;#&lt;first path
        /// segment&gt;, and otherwise it is &lt;MODULE&gt;/&lt;lcid&gt;. generateFiles splits the
        /// key on "/" into folder and file name.
        /// </summary>
        private IDictionary<String, XmlDocument> moduleLang2Doc = new Dictionary<string, XmlDocument>();

        /// <summary>
        /// Loads the .slp document immediately, so a missing or malformed file throws here.
        /// driveName stays empty unless the caller sets the public field before calling
        /// generateDeFiles.
        /// </summary>
        public DEFileGenerator(string slpFile_p, IList<string> driveDicosFileNames_p, string dtmRootDir_p, bool withDevicePM_p, ILog logger_p)
        {
            logger = logger_p;

            slpFile = slpFile_p;
            dtmRootDir = dtmRootDir_p;
            withOptimisation = true;
            withDevicePM = withDevicePM_p;

            driveDictionary = new DriveDictionary();
            driveDictionary.addDictionaries(driveDicosFileNames_p);

            loadSlpFile();
        }

        /// <summary>
        /// Translates straight from a CSV manager with no .slp document and no dictionary, so the
        /// extraction passes in generateDeFiles add nothing for this instance. Each label's
        /// FileName loses the root folder in place, changing the caller's elements, and only .xml
        /// files are used. If the config files fail to load, nothing is added.
        /// </summary>
        public DEFileGenerator(string dtmRootDir_p, string _driveName, CSVManager dtmLabel, bool withDevicePM_p)
        {
            logger = null;
            slpFile = "";

            dtmRootDir = dtmRootDir_p;
            this.dtmLabelTranslate = dtmLabel;
            driveName = _driveName;
            withOptimisation = true;
            withDevicePM = withDevicePM_p;
            CfgFile.driveName = driveName;
            if (!CfgFile.loadCfgFiles())
                return;

            foreach (CSVElement elt in dtmLabelTranslate.Labels)
            {
                elt.FileName = elt.FileName.Replace(dtmRootDir_p, "");
                if (elt.FileName.Contains(".xml"))
                {
                    String moduleName = extractModuleName(elt.FileName);

                    List<string> ProviderIDs = CfgFile.pmProviderMap.GetListOfProvider(elt.FileName.Replace(dtmRootDir, "."));
                    String moduleId = retrieveAttModuleId(elt.FileName.Replace(dtmRootDir, "."));
                    if (ProviderIDs.Count == 0)
                    {
                        StatTrad.AddFileNoProviderID(elt.FileName);
                    }
                    else
                    {
                        foreach (string providerId in ProviderIDs)
                        {
                            bool listlng = false;
                            string lstLng = "";

                            // Builds the list of languages this label lacks for statistics. For
                            // example, missing French and German gives ";Fr;De", and missing
                            // English alone gives "En".
                            if (elt.Translation(CSVElement.Langues.English) == "")
                            {
                                listlng = true;
                                lstLng += "En";
                            }
                            if (elt.Translation(CSVElement.Langues.French) == "")
                            {
                                listlng = true;
                                lstLng += ";Fr";
                            }
                            if (elt.Translation(CSVElement.Langues.German) == "")
                            {
                                listlng = true;
                                lstLng += ";De";
                            }
                            if (elt.Translation(CSVElement.Langues.Spanish) == "")
                            {
                                listlng = true;
                                lstLng += ";Sp";
                            }
                            if (elt.Translation(CSVElement.Langues.Italian) == "")
                            {
                                listlng = true;
                                lstLng += ";It";
                            }
                            if (elt.Translation(CSVElement.Langues.Chinese) == "")
                            {
                                listlng = true;
                                lstLng += ";Ch";
                            }
                            // Windows locale identifiers for English, French, German, Spanish,
                            // Italian and Chinese. Empty translations are dropped inside
                            // addTranslation, so only filled languages produce entries.
                            addTranslation(moduleName, providerId, moduleId, 1033, elt.Path, elt.Translation(CSVElement.Langues.English));
                            addTranslation(moduleName, providerId, moduleId, 1036, elt.Path, elt.Translation(CSVElement.Langues.French));
                            addTranslation(moduleName, providerId, moduleId, 1031, elt.Path, elt.Translation(CSVElement.Langues.German));
                            addTranslation(moduleName, providerId, moduleId, 1034, elt.Path, elt.Translation(CSVElement.Langues.Spanish));
                            addTranslation(moduleName, providerId, moduleId, 1040, elt.Path, elt.Translation(CSVElement.Langues.Italian));
                            addTranslation(moduleName, providerId, moduleId, 2052, elt.Path, elt.Translation(CSVElement.Langues.Chinese));
                            if (listlng)
                                StatTrad.AddLabelNotTranslateCSV(elt.Path, lstLng);
                        }
                    }
                }
            }

        }

        #region IAttributeFilter Membres

        /// <summary>
        /// Receives customData_p as the {module name, provider id, module id} array built in
        /// handleModel, and chooses the dictionary lookup by case. A non-blank MenuCode property
        /// looks up menu text. An area1Value attribute inside a TVMonitoring device-parameter
        /// group, outside ATS22 paths, is treated as the LongLabel of the parameter named in the
        /// path. Anything else looks up the parent parameter's id with this attribute's id. Returns
        /// true only when an entry was found.
        /// </summary>
        public bool accepts(IExtendedAttribute att_p, object customData_p)
        {
            if (customData_p == null)
                throw new ArgumentNullException("customData_p");
            if (att_p.Parent == null)
                return false;
            if (driveDictionary == null)
                return false;
            else
            {
                string paramId = att_p.Parent.Id;
                string att = att_p.Id;
                bool isMonitoringGroup = false;
                Translations translations = null;
                String origiName;
                IAttribute menuCodeAtt = att_p.GetProperty("MenuCode");
                if ((menuCodeAtt != null) && (menuCodeAtt.AsString().Trim().Length > 0))
                {
                    translations = driveDictionary.findMenuTranslations(att_p, menuCodeAtt.AsString());
                    origiName = menuCodeAtt.AsString();
                }
                else if ("area1Value".Equals(att)
                        && att_p.Path.Contains(
                            "|GRP#Monitoring.TVMonitoring.DeviceParametersNode|GRP#Monitoring.TVMonitoring.") && !att_p.Path.Contains("ATS22"))
                {
                    att = "LongLabel";
                    paramId = extractParamNameFromMonitoringGroup(att_p.Path);
                    translations = driveDictionary.findParamOrBitFieldTranslations(att_p, paramId, "LongLabel");
                    isMonitoringGroup = true;
                    origiName = paramId;
                }
                else
                {
                    translations = driveDictionary.findParamOrBitFieldTranslations(att_p, paramId, att);
                    origiName = paramId;
                }
                IAttribute categoryAtt = att_p.GetProperty("Category");
                if (translations != null)
                {
                    var moduleName = (customData_p as String[])[0];
                    var providerId = (customData_p as String[])[1];
                    var moduleId = (customData_p as String[])[2];
                    // This is a verbatim string: a backslash followed by t, not a tab character,
                    // so a monitoring label reads like ABC\t> text.
                    string tab = @"\t";

                    // Adds one translation per language the entry contains, and counts each
                    // missing language by its code.
                    foreach (int lcid in DriveDictionary.LangName2LCID.Values)
                    {


                        if (translations.ContainsKeys(att, lcid))
                        {

                            string toTranslate = (isMonitoringGroup) ? paramId + tab + "> " + translations[att, lcid] : translations[att, lcid];
                            addTranslation(moduleName, providerId, moduleId, lcid, att_p.Path, toTranslate);
                            StatTrad.AddLabelTranslateIxbetec(origiName, toTranslate);

                        }
                        else
                        {
                            StatTrad.AddLabelNotTranslateIxbetec(origiName, lcid.ToString());
                        }
                    }
                }
                else
                {
                    // Only attributes of the Drive category are counted as absent from the
                    // dictionary.
                    if (categoryAtt != null && ("Drive".Equals(categoryAtt.AsString())))
                        StatTrad.AddLabelNotInFilterIxbetec(origiName, "*");
                }
                return (translations != null);

            }
        }
        #endregion

        #region IModelHandler Membres

        /// <summary>
        /// When no provider is mapped to the file's root-relative path, records the model and skips
        /// it. Otherwise runs a separate extraction per provider, so the same attribute can land in
        /// several provider documents. The enum pass rereads the model file as raw XML.
        /// </summary>
        public void handleModel(IModel model_p, string fileName_p)
        {
            string moduleName = extractModuleName(fileName_p);
            List<string> ProviderIDs = CfgFile.pmProviderMap.GetListOfProvider(fileName_p.Replace(dtmRootDir, "."));
            if (ProviderIDs.Count == 0)
            {
                StatTrad.AddFileNoProviderID(fileName_p.Replace(dtmRootDir, "."));
            }
            else
            {
                string moduleId = retrieveAttModuleId(fileName_p.Replace(dtmRootDir, "."));
                foreach (string providerId in ProviderIDs)
                {
                    // Read back by index in accepts(IExtendedAttribute): 0 is the module name, 1
                    // the provider id and 2 the module id.
                    object customData = new String[] { moduleName, providerId, moduleId };
                    AttributesExtractor extractor = new AttributesExtractor(ConsoleLog.INSTANCE, customData);
                    extractor.setAttributeFilter(this);
                    extractor.setParamFilter(this);
                    extractor.extractAttributesFromModel(model_p);

                    generateEnumTranslations(fileName_p, moduleName, providerId, moduleId, model_p.Id);
                }
            }
        }
        #endregion

        #region IParameterFilter Membres

        /// <summary>
        /// Returns true only when the dictionary has a parameter, bit-field or menu translation for
        /// the parameter id; the attribute scan and any exception both end in false.
        /// </summary>
        public bool accepts(IParameter param_p, object customData_p)
        {
            if (customData_p == null)
                throw new ArgumentNullException("customData_p");
            try
            {
                if (driveDictionary != null
                    && driveDictionary.hasParameterOrBitFieldOrMenuTranslation(param_p.Id))
                
                {
                    return true;
                }
                foreach (IExtendedAttribute attr in param_p.GetAttributes().Values)
                {
                    if (attr.GetProperty("MenuCode") != null)
                    {
                        return false;
                    }
                }
            }
            catch (Exception)
            {
                return false;
            }
            return false;
        }
        #endregion

        /// <summary>
        /// the main function which generates all the DE files
        /// </summary>
        public void generateDeFiles()
        {
            List<string> list = new List<string>();
            generateDeFiles(list);

        }

        /// <summary>
        /// The order matters: configuration load, then both extraction passes filling
        /// moduleLang2Doc, then writing. With an empty listDirByDependency, files are written only
        /// when withDevicePM is false.
        /// </summary>
        public void generateDeFiles(List<string> listDirByDependency)
        {
            CfgFile.driveName = driveName;
            if (!CfgFile.loadCfgFiles())
                return;
            extractSisulizerStrings();
            extractDicoDriveStrings();

            generateFiles(listDirByDependency);
        }

        /// <summary>
        /// extract all information from bid for each files and add the tranlation for dictionaries
        /// </summary>
        private void extractDicoDriveStrings()
        {
            // The loader is bound to this object as its model handler, and excluded files are
            // filtered by FileExclusion. The first exception stops the whole scan and is only
            // shown in a message box.
            PMLoader loader = new PMLoader(this, LocalizationTools.ConsoleLog.INSTANCE);
            FileGrabber grab = new FileGrabber(Path.Combine(dtmRootDir, "data"), "*.xml", logger);
            grab.FileExclusion = LocalizationTools.FileExclusion.excludeFile;

            try
            {
                foreach (String xmlModelFile in grab.grabFiles())
                {
                    loader.loadModel(xmlModelFile);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString(), "error");

            }
        }

        /// <summary>
        /// extract the information which come from the slp file
        /// </summary>
        private void extractSisulizerStrings()
        {
            // The second constructor leaves slpFile empty and slpDocument null, so this step is
            // skipped.
            if(slpFile == "")
                return;
            // Each lang node is one translation: its parent row carries the attribute id, and that
            // row's parent source carries the dictionary file name.
            XmlNodeList values = slpDocument.SelectNodes("//source[contains(@name,'xml.4slp')]/row/lang");
            foreach (XmlNode actualValue in values)
            {
                string dictionaryFileName = actualValue.ParentNode.ParentNode.Attributes["name"].Value;
                String moduleName = extractModuleName(dictionaryFileName);
                String moduleId = retrieveAttModuleId(dictionaryFileName);
                // An unknown language id throws KeyNotFoundException, which is not caught here.
                int lcid = LocalizationTools.IxbetecData.DriveDictionary.LangName2LCID[actualValue.Attributes["id"].Value];
                string attributeIdentifier = actualValue.ParentNode.Attributes["id"].Value;
                string translatedValue = actualValue.InnerText;
                List<string> ProviderIDs = CfgFile.pmProviderMap.GetListOfProvider(dictionaryFileName);

                if (ProviderIDs.Count == 0)
                {
                    StatTrad.AddFileNoProviderID(dictionaryFileName.Replace(dtmRootDir, ".").Replace(".4slp", ""));
                     
                }
                else
                {
                    LocalizationTools.SlpGenerator.ConvertSisulizerString(ref translatedValue);
                    // Collapses doubled separators; for example, PRM##X becomes PRM#X.
                    attributeIdentifier = attributeIdentifier.Replace("##", "#");

                    foreach (string providerId in ProviderIDs)
                    {
                        addTranslation(moduleName, providerId, moduleId, lcid, attributeIdentifier, translatedValue);
                    }
                    // Empty values reach addTranslation but are dropped there; here they are only
                    // counted as untranslated.
                    if (translatedValue == "")
                        StatTrad.AddLabelNotTranslateSisulizer(attributeIdentifier, lcid.ToString());
                    else
                        StatTrad.AddLabelTranslateSisulizer(attributeIdentifier, translatedValue);
                }
            }

            // A second pass counts, per language, the non-excluded rows that have no lang entry
            // for it. The loop stops at the key "ch", so that key and any enumerated after it are
            // not checked. This query matches every source whose name contains 4slp, a wider set
            // than the first pass.
            foreach(String nameDico in LocalizationTools.IxbetecData.DriveDictionary.LangName2LCID.Keys)
            {
                if (nameDico == "ch")
                    break;
                values = slpDocument.SelectNodes(string.Format("//source[contains(@name,'4slp')]/row[not(@excluded) and not(./lang[@id = '{0}'])]", nameDico));
                foreach(XmlNode actualValue in values)
                {
                    string attributeIdentifier = actualValue.Attributes["id"].Value;
                    attributeIdentifier = attributeIdentifier.Replace("##", "#");
                    StatTrad.AddLabelNotTranslateSisulizer(attributeIdentifier, nameDico);        
                }
            }
                
        }

        /// <summary>
        /// give the module id from the 4slp file. if no mouduleId is found, we return an empty string
        /// </summary>
        /// <param name="original4SLPFile"></param>
        /// <returns>the module Id if found, else an empty string</returns>
        private string retrieveAttModuleId(String original4SLPFile)
        {
            // Normalises the path to the map's key form: ".\" becomes "\", the .4slp suffix is
            // dropped and the text is lowercased. For example, .\data\Mod\f.xml.4slp gives
            // \data\mod\f.xml. An unmapped path yields an empty string.
            original4SLPFile = original4SLPFile.Replace(@".\", @"\").Replace(".4slp", "").ToLower();
            if (CfgFile.pmModuleIdMap.ContainsKey(original4SLPFile))
            {
                return CfgFile.pmModuleIdMap[original4SLPFile];
            }
            return "";
        }

        /// <summary>
        /// extract the module for the full name of the model's file
        /// </summary>
        /// <param name="folderName">the fill name of a model's file (Path)</param>
        /// <returns>the model's file name</returns>
        private string extractModuleName(string folderName)
        {
            // Returns the folder after the first segment equal to "data" (case-sensitive),
            // upper-cased; for example, C:\root\data\mod1\f.xml gives MOD1. Without such a segment
            // IndexOf returns -1 and the first segment is used; if "data" is the last segment,
            // indexing throws.
            List<string> tab = new List<string>(folderName.Split(new string[] { @"\" }, StringSplitOptions.None));

            int rangDossier = tab.IndexOf("data");
            String moduleName = tab[rangDossier + 1];

            return moduleName.ToUpper();
        }

        /// <summary>
        /// loads the file
        /// </summary>
        private void loadSlpFile()
        {
            slpDocument = new XmlDocument();
            slpDocument.Load(slpFile);
        }

        /// <summary>
        /// writes the generated DE files
        /// </summary>
        /// <param name="listDirByDependency"></param>
        private void generateFiles(List<string> listDirByDependency)
        {
            foreach (String moduleLangFile in moduleLang2Doc.Keys)
            {
                string[] moduleLang = moduleLangFile.Split(new string[] { "/" }, StringSplitOptions.None);
                string moduleName = moduleLang[0];
                string lang = moduleLang[1];

                // create folder
                string langLibFolder = string.Format(@"{0}\data\{1}\lang", dtmRootDir, moduleName);
                Directory.CreateDirectory(langLibFolder);

                string langFile = string.Format(@"{0}\{1}.xml", langLibFolder, lang);
                XmlDocument file = moduleLang2Doc[moduleLangFile];
                if (moduleLangFile.Contains("Drive.V2/1033_ATV12#DEV#Drive#DeviceModule.CD.ParameterModel#MDL#DeviceParameters"))
                             System.Diagnostics.Debug.WriteLine(@"Stop"); 
                bool toGenerate = false;
                foreach(string s in listDirByDependency)
                {
                    // A file qualifies when its path contains a listed folder, either as given or
                    // upper-cased.
                    if (langFile.Contains(s) || langFile.Contains(s.ToUpper()))
                    {
                        toGenerate = true;
                    }
                }
                // Files are written whenever withDevicePM is false; otherwise only qualifying
                // files are written.
                if (!withDevicePM |toGenerate)
                {
                    try
                    {
                        file.Save(langFile);
                    }
                    catch (Exception)
                    {
                        // Save failures are traced and rethrown, which ends the loop, so the
                        // remaining documents are not written.
                        System.Diagnostics.Debug.WriteLine(@"Fichier trop long : " + langFile);
                        throw;
                    }
                    
                }
            }
        }

        /// <summary>
        /// add a translation to the DE file
        /// </summary>
        /// <param name="moduleName">The module name</param>
        /// <param name="attProvider">The providerID of the translation</param>
        /// <param name="attModuleId">The module id that replaces {moduleId} in the path</param>
        /// <param name="lcid">The lcid of the transaltion</param>
        /// <param name="attributeId">the attribute path with the mulFilter (the mulFilter value is repaced in the Codehandler by the providerID)</param>
        /// <param name="translatedString">the trasnaltion</param>
        private void addTranslation(string moduleName, string attProvider, String attModuleId, int lcid, string attributeId, string translatedString)
        {
            // Blank or whitespace-only text is ignored, so no empty entries are written.
            if (translatedString.Trim().Length == 0)
                return;
            if (withOptimisation)
            {
                // attributeId must contain '|', because the text before the first '|' becomes part
                // of the key; with no '|', IndexOf gives -1 and Substring throws. For example,
                // module MOD, lcid 1033, driveName D, provider P and path {moduleId}|PRM#X give
                // MOD/1033_DP#{moduleId}, which becomes MOD/1033_DP#DEV#M1 for module id M1.
                int firstSeparatorIndex = attributeId.IndexOf('|');
                string fileNameKey = moduleName + @"/" + lcid + "_" + driveName + attProvider + "#" + attributeId.Substring(0, firstSeparatorIndex);
               
                fileNameKey = fileNameKey.Replace("{moduleId}", "DEV#" + attModuleId);
                System.Diagnostics.Debug.WriteLine("addTranslation");
                if (!moduleLang2Doc.ContainsKey(fileNameKey))
                {
                    // A new document gets driveName plus provider as its default provider and as
                    // the base of its group name.
                    moduleLang2Doc.Add(fileNameKey, generateDefaultDocument(lcid, driveName + attProvider));
                }

                XmlDocument file = moduleLang2Doc[fileNameKey];

                // Generate Operation element
                XmlNode operationElem = XmlUtils.generateElement(file, "Operation", null, "name", "Set");
                // Each translation becomes a Set operation that assigns the constant text to the
                // attribute path, with {moduleId} expanded.
                file.SelectSingleNode("/Dependencies/Applications/App/Action").AppendChild(operationElem);
                // Attribute definition (we must remove first part because file is contained in moduleLLL folder)
                XmlNode attributeElem = XmlUtils.generateElement(file, "Attribute", null, "path", attributeId.Replace("{moduleId}", "DEV#" + attModuleId));

                // New constant value
                XmlNode constantElem = XmlUtils.generateElement(file, "Constant", null, "type", "String", "value", translatedString);

                operationElem.AppendChild(attributeElem);
                operationElem.AppendChild(constantElem);
                
                // Appending the already attached node again moves it to the end of Action rather
                // than adding a copy.
                file.SelectSingleNode("/Dependencies/Applications/App/Action").AppendChild(operationElem);
            }
            else
            {
                // Non-optimised layout: one document per module and language, with each
                // translation in its own AppRef that carries the language condition and the
                // provider explicitly.
                string fileNameKey = moduleName + @"/" + lcid;
                if (!moduleLang2Doc.ContainsKey(fileNameKey))
                {
                    moduleLang2Doc.Add(fileNameKey, generateDefaultDocument(lcid, ""));
                }

                XmlDocument file = moduleLang2Doc[fileNameKey];


                // Generate Common Label language ref
                XmlNode appRefElem = XmlUtils.generateElement(file, "AppRef", null, "group", "", "ref", languageDefinitionName);

                // language provider
                XmlNode langPathElem = XmlUtils.generateElement(file, "Attribute", null, "provider", driveName + CfgFile.languageProvider, "path", CfgFile.currentLanguageAttribut);
                XmlNode langValueElem = XmlUtils.generateElement(file, "Constant", null, "type", "String", "value", lcid.ToString());

                // Attribute definition (we must remove first part because file is contained in moduleLLL folder)
                XmlNode attributeElem = XmlUtils.generateElement(file, "Attribute", null, "provider", driveName + attProvider, "path", attributeId.Replace("{moduleId}", "DEV#" + attModuleId));

                // New constant value
                XmlNode constantElem = XmlUtils.generateElement(file, "Constant", null, "type", "String", "value", translatedString);

                appRefElem.AppendChild(langPathElem);
                appRefElem.AppendChild(langValueElem);
                appRefElem.AppendChild(attributeElem);
                appRefElem.AppendChild(constantElem);
                file.SelectSingleNode("/Dependencies/Applications").AppendChild(appRefElem);
            }
        }

        /// <summary>
        /// generate the base of the DE file
        /// </summary>
        /// <param name="lcid">language code of the file</param>
        /// <param name="moduleId">modeliD to include</param>
        /// <returns></returns>
        private XmlDocument generateDefaultDocument(int lcid, string moduleId)
        {
            // The base template is read once from data\DELanguageDefinition.xml beside the
            // executable and cached in deFileBase. Its first child is copied into each new
            // document and must be the Dependencies element, since the XPath queries below start
            // from /Dependencies.
            XmlDocument ret = new XmlDocument();
            if (deFileBase == null) // load from file
            {
                deFileBase = new XmlDocument();
                deFileBase.Load(new DirectoryInfo(Application.ExecutablePath).Parent.FullName + @"\data\DELanguageDefinition.xml");
                languageDefinitionName = deFileBase.SelectSingleNode(@"//Definition/@name").Value;
            }
            if (!withOptimisation)
            {
                ret.AppendChild(ret.ImportNode(deFileBase.FirstChild, true));
                ret.SelectSingleNode("/Dependencies").AppendChild(XmlUtils.generateElement(ret, "Applications", null));
            }
            else
            {
                ret.AppendChild(ret.ImportNode(deFileBase.FirstChild, true));
                ret.SelectSingleNode("/Dependencies").AppendChild(XmlUtils.generateElement(ret, "Applications", null, "defaultProvider", moduleId));
                // The group name is the lcid, an underscore, and every '#'-separated part of
                // moduleId except the last. For example, 1033 with DP#X#Y gives 1033_DP#X, and a
                // moduleId with no '#' gives just 1033_.
                string[] moduleIdParts = moduleId.Split(new char[] { '#' });

                string appRefName = lcid + "_";
                for (int i = 0; i < moduleIdParts.Length - 1; i++)
                {
                    if (i != 0)
                        appRefName += "#";
                    appRefName += moduleIdParts[i];
                }
                XmlNode appRefElem = XmlUtils.generateElement(ret, "App", null, "group", appRefName);
                ret.SelectSingleNode("/Dependencies/Applications").AppendChild(appRefElem);

                // The Condition holds an Equal operation between the current-language attribute
                // and this lcid. addTranslation appends its Set operations to the Action created
                // last.
                ret.SelectSingleNode("/Dependencies/Applications/App").AppendChild(XmlUtils.generateElement(ret, "Condition", null));
                appRefElem = XmlUtils.generateElement(ret, "Operation", null, "name", "Equal");
                ret.SelectSingleNode("/Dependencies/Applications/App/Condition").AppendChild(appRefElem);
                XmlNode langPathElem = XmlUtils.generateElement(ret, "Attribute", null, "provider", driveName + CfgFile.languageProvider, "path", CfgFile.currentLanguageAttribut);
                XmlNode langValueElem = XmlUtils.generateElement(ret, "Constant", null, "type", "String", "value", lcid.ToString());
                ret.SelectSingleNode("/Dependencies/Applications/App/Condition/Operation").AppendChild(langPathElem);
                ret.SelectSingleNode("/Dependencies/Applications/App/Condition/Operation").AppendChild(langValueElem);
                ret.SelectSingleNode("/Dependencies/Applications/App").AppendChild(XmlUtils.generateElement(ret, "Action", null));
            }
            
            return ret;
        }

        /// <summary>
        /// Generate translate 'enum' values in the providerId fileDE
        /// </summary>
        /// <param name="fileName_p">The pm file to parse (needed to retriev all enum !)</param>
        /// <param name="moduleName_p"></param>
        /// <param name="providerId_p"></param>
        /// <param name="moduleId"></param>
        private void generateEnumTranslations(string fileName_p, string moduleName_p, string providerId_p, string moduleId, string modelId_p)
        {
            // Does nothing without a dictionary. Any exception, including a Mixed type that lacks
            // enumTypeRefId, shows a message and skips the rest of the file.
            if (driveDictionary == null)
                return;
            try
            {
                XmlDocument xmdDoc = new XmlDocument();
                xmdDoc.Load(fileName_p);
                //Enum + MixedDataType

                XmlNodeList dataTypeList = xmdDoc.SelectNodes("/Model/DataTypes/*[(name()='EnumDataType' or name()='MixedDataType') and (@category='Drive')]");
                // Only Drive-category types are selected, so catego below is always "Drive", and
                // every enum value not found is counted.
                foreach (XmlNode enuDataType in dataTypeList)
                {
                    string enuDataTypeId = enuDataType.Attributes["id"].Value;
                    string enuDataTypeTypeName = enuDataType.Attributes["typeName"].Value;
                    string enuTypeId = enuDataTypeId;
                    // Strips the typeName prefix; for example, id Enum_Speed with typeName Enum
                    // gives Speed. Ids without the prefix are used whole.
                    if (enuDataTypeId.StartsWith(enuDataTypeTypeName + "_"))
                    {
                        enuTypeId = enuDataTypeId.Substring((enuDataTypeTypeName + "_").Length);
                    }

                    XmlNodeList enumValuesList = enuDataType.SelectNodes("Enum/@id");
                    foreach (XmlNode enumValue in enumValuesList)
                    {
                        string enumValueValue = enumValue.Value;
                        Translations trad;
                        String origName = "";
                        string catego = "";
                        // Mixed types look up their referenced enum type rather than their own id.
                        if (enuDataTypeTypeName == "Mixed")
                        {
                            string enumTypeRefId = enuDataType.Attributes["enumTypeRefId"].Value;
                            trad = driveDictionary.findEnumTranslations(enumTypeRefId, enumValueValue);
                            origName = enumTypeRefId + "#" + enumValueValue;
                            catego = enuDataType.Attributes["category"].Value;
                        }
                        else
                        {
                            trad = driveDictionary.findEnumTranslations(enuTypeId, enumValueValue);
                            origName = enuTypeId + "#" + enumValueValue;
                            catego = enuDataType.Attributes["category"].Value;
                        }

                        if (trad != null)
                        {
                            // The path contains '|', as addTranslation requires, and its first
                            // segment MDL#<model id> selects the document key. Only ShortLabel
                            // texts are used.
                            string newEnumPath = string.Format("MDL#{0}|TYP#{1}|ATB#{2}", modelId_p, enuDataTypeId, enumValueValue + "_Label");
                            foreach (int lcid in DriveDictionary.LangName2LCID.Values)
                            {
                                if (trad.ContainsKeys("ShortLabel", lcid))
                                {
                                    addTranslation(moduleName_p, providerId_p, moduleId, lcid, newEnumPath, trad["ShortLabel", lcid]);
                                    StatTrad.AddLabelTranslateIxbetec(origName, trad["ShortLabel", lcid]);
                                }
                                else
                                    StatTrad.AddLabelNotTranslateIxbetec(origName, lcid.ToString());
                            }
                        }
                        else
                        {
                            if ("Drive".Equals(catego))
                                StatTrad.AddLabelNotInFilterIxbetec(origName, "*");
                        }
                    }
                }
            }
            catch(Exception)
            {
                System.Windows.Forms.MessageBox.Show("Error during parsing file : " + fileName_p + "\nCheck mixed element !", "Error");
            }
        }

        /// <summary>
        /// Takes the sixth '|' segment of the path and returns its third '.'-separated part; for
        /// example, GRP#Monitoring.TVMonitoring.ABC gives ABC. A path with fewer segments throws.
        /// </summary>
        private string extractParamNameFromMonitoringGroup(string groupName_p)
        {
            groupName_p = groupName_p.Split('|')[5];
            groupName_p = groupName_p.Split('.')[2];
            return groupName_p;
        }
    }
}
