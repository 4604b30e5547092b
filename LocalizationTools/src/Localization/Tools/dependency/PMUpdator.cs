/*
 * Produces translated per-language copies of model XML files and fills a shared Sisulizer
 * translation table from drive dictionaries. UpdatePMFiles loads the configuration, reads the
 * Sisulizer project strings, then calls extractDicoDriveStrings. That method loads every model
 * through PMLoader with this object as handler, so handleModel runs an AttributesExtractor per
 * provider, and the attribute filter pushes dictionary translations into slpLoader. Each remaining
 * model file is then reloaded once per language, its defaultValue and label attributes are filled
 * from dictionary and Sisulizer lookups, and it is saved as name_LCID.xml when something changed.
 * The attributeLocalizable and templates lists are rebuilt for every document before they are
 * used.
 */
namespace Localization.Tools.dependency
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using System.Windows.Forms;
    using System.Xml;

    using Localization.Tools.CSV;
    using Localization.Tools.Filter;
    using Localization.Tools.src;
    using Localization.Tools.src.PM;
    using Localization.Tools.src.Sisulizer;

    using LocalizationTools;
    using LocalizationTools.IxbetecData;
    using ParametersManager.Valorizations;
    using ParametersManager.Valorizations.Attributes;
    using ParametersManager.Valorizations.Model;
    using ParametersManager.Valorizations.Parameters;

    /// <summary>
    /// Acts as model handler for PMLoader, and as parameter and attribute filter for
    /// AttributesExtractor; the filters receive the module data that handleModel builds.
    /// </summary>
    public class PMUpdator : IModelHandler, IParameterFilter, IAttributeFilter
    {
        /// <summary>
        /// Source of parameter, bit-field, menu and enum translations, loaded from the dictionary
        /// files given to the first constructor; null with the second constructor.
        /// </summary>
        private DriveDictionary driveDictionary;
        /// <summary>
        /// Model files are searched under its "data" folder, and replacing this prefix with "."
        /// turns absolute paths into the relative keys used by CfgFile maps.
        /// </summary>
        private string dtmRootDir;
        private ILog logger;

        private XmlDocument deFileBase = null;
        /// <summary>
        /// Copied into CfgFile.driveName at the start of UpdatePMFiles; only the second constructor
        /// sets it, so the first leaves it empty.
        /// </summary>
        public string driveName = string.Empty;

        /// <summary>
        /// Holds the translation table shared by the filter and the lookup methods; null when the
        /// project file failed to load, and UpdatePMFiles then stops before doing any work.
        /// </summary>
        private SlpLoader slpLoader = null;

        /// <summary>
        /// Attributes whose declaration carries IsLocalizable = true; cleared and rebuilt for every
        /// document by TranslationByTemplate, and must be filled before templates because
        /// BuildTemplateList filters on it.
        /// </summary>
        List<PMAttribute> attributeLocalizable = new List<PMAttribute>();
        /// <summary>
        /// Templates of the current document in document order, rebuilt with attributeLocalizable
        /// for every document.
        /// </summary>
        List<PMTemplate> templates = new List<PMTemplate>();

        /// <summary>
        /// The only constructor that prepares a dictionary and a Sisulizer loader, so it is the one
        /// UpdatePMFiles needs in order to do any work.
        /// </summary>
        public PMUpdator(string slpFile_p, IList<string> driveDicosFileNames_p, string dtmRootDir_p, ILog logger_p)
        {
            this.logger = logger_p;
            this.dtmRootDir = dtmRootDir_p;

            this.driveDictionary = new DriveDictionary();
            this.driveDictionary.addDictionaries(driveDicosFileNames_p);

            this.slpLoader = new SlpLoader(slpFile_p, dtmRootDir_p);
            // LoadFile shows a message box and returns false on failure; keeping null here makes
            // UpdatePMFiles return early instead of using an unloaded document.
            if (!this.slpLoader.LoadFile())
                this.slpLoader = null;
        }

        /// <summary>
        /// Only the root folder and the drive name are kept; slpLoader, driveDictionary and logger
        /// stay null, so UpdatePMFiles returns after loading the configuration files.
        /// </summary>
        public PMUpdator(string dtmRootDir_p, string _driveName, CSVManager dtmLabel, bool optim)
        {
            this.logger = null;
            this.dtmRootDir = dtmRootDir_p;
            this.driveName = _driveName;
        }

        #region IAttributeFilter Members

        /// <summary>
        /// Called by AttributesExtractor for each attribute. customData_p is the string array
        /// {moduleName, provider, moduleId} built in handleModel. One of three dictionary lookups
        /// is chosen. On a hit, every available language is copied into slpLoader under the
        /// attribute path, and the result is true exactly when a translation set was found.
        /// </summary>
        public bool accepts(IExtendedAttribute att_p, object customData_p)
        {
            if (customData_p == null)
                throw new ArgumentNullException("customData_p");

            //On regarde d'abord si l'attribut n'est pas rattaché à un paramètre. 
            if (att_p.Parent == null)
                return false;

            // With the second constructor there is no dictionary, so every attribute is rejected.
            if (driveDictionary == null)
                return false;

            string paramName = att_p.Parent.Id;
            string attName = att_p.Id;

            bool isLongLabel = false;
            Translations translations = null;
            string attPath;

            // A non-blank MenuCode property wins over the other cases, and the translations are
            // looked up by that code instead of by parameter and attribute name.
            IAttribute menuCodeAttribute = att_p.GetProperty("MenuCode");
            if (menuCodeAttribute != null && menuCodeAttribute.AsString().Trim().Length > 0)
            {
                translations = driveDictionary.findMenuTranslations(att_p, menuCodeAttribute.AsString());
                attPath = menuCodeAttribute.AsString();
            }
            else if ("area1Value".Equals(attName)
                && att_p.Path.Contains("|GRP#Monitoring.TVMonitoring.DeviceParametersNode|GRP#Monitoring.TVMonitoring.")
                && !att_p.Path.Contains("ATS22"))
            {
                // A monitoring group's area1Value is translated as the LongLabel of the parameter
                // named in the path. The value stored later is prefixed with that name, so
                // isLongLabel records this case.
                attName = "LongLabel";
                paramName = extractParamNameFromMonitoringGroup(att_p.Path);
                translations = driveDictionary.findParamOrBitFieldTranslations(att_p, paramName, "LongLabel");
                isLongLabel = true;
                attPath = paramName;
            }
            else
            {
                // Default case: look up the attribute name under the owning parameter's id.
                translations = driveDictionary.findParamOrBitFieldTranslations(att_p, paramName, attName);
                attPath = paramName;
            }

            IAttribute catAttribute = att_p.GetProperty("Category");
            if (translations != null)
            {
                // The indexes 0, 1 and 2 rely on the element order used in handleModel: module
                // name, provider, module id.
                string moduleName = (customData_p as string[])[0];
                string moduleProvider = (customData_p as string[])[1];
                string moduleId = (customData_p as string[])[2];
                // A verbatim string, so this is a backslash followed by 't' (two characters), not
                // a tab.
                string sepa = @"\t";
                // Each language is handled on its own. A language missing from the set is only
                // counted as untranslated, and the other languages are still added.
                foreach (int lang in DriveDictionary.LangName2LCID.Values)
                {
                    if (translations.ContainsKeys(attName, lang))
                    {
                        // For the monitoring case the stored text is the parameter name, the
                        // literal backslash-t, "> " and the label; for example "SPD" and "Speed"
                        // give SPD\t> Speed.
                        string original = isLongLabel ? paramName + sepa + "> " + translations[attName, lang] : translations[attName, lang];
                        // The attribute path is the key. addTranslation keeps the first value
                        // stored for a key and language, so a string read earlier from the
                        // Sisulizer project is not replaced here.
                        slpLoader.addTranslation(moduleName, moduleProvider, moduleId, lang, att_p.Path, original);
                        StatTrad.AddLabelTranslateIxbetec(attPath, original);
                    }
                    else
                    {
                        StatTrad.AddLabelNotTranslateIxbetec(attPath, lang.ToString());
                    }
                }
            }
            else
            {
                // Attributes in the "Drive" category that have no dictionary entry are counted as
                // outside the filter, with "*" standing for all languages.
                if (catAttribute != null)
                    if ("Drive".Equals(catAttribute.AsString()))
                        StatTrad.AddLabelNotInFilterIxbetec(attPath, "*");
            }

            return translations != null;
        }

        #endregion

        #region IModelHandler Members
        /// <summary>
        /// Called by PMLoader for each model that extractDicoDriveStrings loads. The path is made
        /// relative by replacing the root with "." so it matches the provider and module-id maps.
        /// When no provider is listed, the file is only counted. Otherwise the model is walked once
        /// per provider, and the attribute filter stores the same translations under each provider.
        /// </summary>
        public void handleModel(IModel model_p, string fileName_p)
        {
            string moduleName = SlpLoader.extractModuleName(fileName_p);
            List<string> listProvider = CfgFile.pmProviderMap.GetListOfProvider(fileName_p.Replace(dtmRootDir, "."));
            if (listProvider.Count == 0)
            {
                StatTrad.AddFileNoProviderID(fileName_p.Replace(dtmRootDir, "."));
            }
            else
            {
                string moduleId = SlpLoader.retrieveAttModuleId(fileName_p.Replace(dtmRootDir, "."));
                foreach (string attributeProvider in listProvider)
                {
                    // Element order must match the indexes read in accepts(IExtendedAttribute,
                    // object).
                    object data = new string[] { moduleName, attributeProvider, moduleId };
                    AttributesExtractor attributeExtractor = new AttributesExtractor(ConsoleLog.INSTANCE, data);
                    
                    attributeExtractor.setAttributeFilter(this);
                    attributeExtractor.setParamFilter(this);
                    
                    attributeExtractor.extractAttributesFromModel(model_p);
                }
            }
        }
        #endregion

        #region IParameterFilter Members
        /// <summary>
        /// Accepts a parameter only when the dictionary has a parameter, bit-field or menu
        /// translation for its id. Every other path returns false, including no dictionary, a
        /// MenuCode property found on an attribute, no attributes, and any exception while reading
        /// them.
        /// </summary>
        public bool accepts(IParameter param_p, object customData_p)
        {
            if (customData_p == null)
                throw new ArgumentNullException("customData_p");

            try
            {
                if (driveDictionary != null && driveDictionary.hasParameterOrBitFieldOrMenuTranslation(param_p.Id))
                {
                    return true;
                }

                var paramAttributes = param_p.GetAttributes();
                if (paramAttributes != null)
                {
                    foreach (var paramAttribute in paramAttributes.Values)
                    {
                        var f = paramAttribute.GetProperty("MenuCode");
                        if (f != null)
                        {
                            return false;
                        }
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
        /// The order of steps matters. CfgFile must be loaded before extractSisulizerStrings, which
        /// reads its provider map. Sisulizer strings are stored before dictionary strings, so they
        /// win for the same key and language. Both tables must be filled before the per-language
        /// files are generated. Each model file not excluded by name or by listDirByDependency is
        /// processed once per language.
        /// </summary>
        public void UpdatePMFiles(List<string> listDirByDependency)
        {
            CfgFile.driveName = this.driveName;

            if (!CfgFile.loadCfgFiles())
                return;

            if (slpLoader == null)
                return;

            //extraire les dictionnaire de traduction
            slpLoader.extractSisulizerStrings();
            extractDicoDriveStrings();

            List<string> listModelFiles = new List<string>();
            logger.Log("Grabbing model files");

            // Only XML files under the data folder are grabbed. fileDocument then loads each one
            // and keeps those containing a Model element.
            FileGrabber grabber = new FileGrabber(Path.Combine(dtmRootDir, "data"), "*.xml", logger);
            grabber.FileExclusion = FileExclusion.excludeFile;
            listModelFiles.AddRange(grabber.grabFiles());
            listModelFiles = listModelFiles.FindAll(new Predicate<string>(fileDocument));

            Debug.WriteLine("Found " + listModelFiles.Count + " model files");

            foreach (string origin_xmlFile in listModelFiles)
            {
                // Files whose path contains "4slp", "_10" or "_20" are skipped; a generated output
                // such as m_1036.xml contains "_10" and is skipped for that reason.
                if (origin_xmlFile.Contains("4slp") || origin_xmlFile.Contains("_10") || origin_xmlFile.Contains("_20"))
                    continue;

                // A file whose path contains any of the given directory strings is left
                // untranslated.
                bool bfindDir = false;
                foreach (string dir in listDirByDependency)
                {
                    if (origin_xmlFile.Contains(dir))
                        bfindDir = true;

                }
                if (bfindDir) continue;
                Debug.WriteLine("   Load : " + origin_xmlFile);

                foreach (int lang in DriveDictionary.LangName2LCID.Values)
                {
                    try
                    {
                        // The source file is reloaded for every language, so each output starts
                        // from the untranslated text and not from the previous language's result.
                        XmlDocument document = new XmlDocument();
                        document.XmlResolver = null;
                        document.Load(origin_xmlFile);

                        bool bModif = false;
                        // The output name is the text before the first ".xml" plus "_" and the
                        // language id; for example m.xml with 1036 becomes m_1036.xml.
                        string lang_xmlFile = origin_xmlFile.Substring(0, origin_xmlFile.IndexOf(".xml")) + "_" + lang + ".xml";

                        //Update Localizable attribute
                        bModif |= TranslationByTemplate(document, lang, null);

                        // The same document is saved again below if the enum or menu pass changes
                        // it; that second save includes the template changes too.
                        if (bModif)
                            document.Save(lang_xmlFile);

                        XmlNode xn = document.SelectSingleNode("/Model");
                        bModif = false;
                        if (xn != null)
                        {
                            // A Model element without an id makes this throw; the catch below then
                            // abandons this language for the file, and anything already saved
                            // stays.
                            string attributeModelId = xn.Attributes["id"].Value;
                            //Update Enumerate Label
                            bModif |= TranslationOfEnumerate(document, lang, attributeModelId);
                            // Update Monitoring LongLabel et ShortLabel
                            bModif |= TranslationOfMenuMonitoring(document, lang, attributeModelId);
                            if (bModif)
                                document.Save(lang_xmlFile);
                        }
                    }
                    catch (Exception)
                    {
                        // Any failure for one language is logged and the loop moves on to the next
                        // language; the other files and languages are unaffected.
                        Debug.WriteLine("Exception UpdatePMFiles : bad format");
                    }
                }
            }
        }

        /// <summary>
        /// For each top-level group that has an id-like attribute, each Attribute child with a
        /// MenuCode property gets the LongLabel translation of that code as its defaultValue,
        /// created if missing. It returns true when at least one value was written.
        /// </summary>
        private bool TranslationOfMenuMonitoring(XmlDocument document, int lcid, string model)
        {
            bool bModif = false;

            XmlNodeList nodelist = document.SelectNodes("/Model/Groups/Group");

            if (nodelist != null)
            {
                foreach (XmlNode node in nodelist)
                {
                    string result = FindNodeId(node);
                    string IdValue = "";

                    if (result != "")
                        IdValue = node.Attributes[result].Value;

                    if (IdValue != "" && node.ChildNodes.Count > 0)
                    {
                        foreach (XmlNode childNode in node.ChildNodes)
                        {
                            if (childNode.Name == "Attribute")
                            {
                                string strMenu = "";
                                foreach (XmlNode prop in childNode.ChildNodes)
                                {
                                    // Find what's the short format we will use: id or attributeId for example
                                    string checkPropID = FindNodeId(prop);
                                    // Every child of an Attribute element with an attribute
                                    // collection needs an id-like attribute; otherwise the indexer
                                    // yields null, this line throws, and UpdatePMFiles abandons
                                    // the language for this file.
                                    if (prop.Attributes != null && prop.Attributes[checkPropID].Value == "MenuCode")
                                    {
                                        // The MenuCode property's own defaultValue holds the code
                                        // to look up; only the first MenuCode property is used.
                                        strMenu = FindTranslationMenu(prop.Attributes["defaultValue"].Value, lcid);
                                        break;
                                    }
                                }

                                if (strMenu != "")
                                {
                                    bModif = true;
                                    if (childNode.Attributes["defaultValue"] != null)
                                        childNode.Attributes["defaultValue"].Value = strMenu;
                                    else
                                    {
                                        XmlAttribute xmlAtt = document.CreateAttribute("defaultValue");
                                        xmlAtt.Value = strMenu;
                                        childNode.Attributes.Append(xmlAtt);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return bModif;
        }

        /// <summary>
        /// Sets the label of each value in every EnumDataType to the translation found for the pair
        /// (enum type id, value id) and creates the label attribute if it is absent. Each child of
        /// an EnumDataType must carry an "id" attribute, or the loop throws.
        /// </summary>
        private bool TranslationOfEnumerate(XmlDocument document, int lcid, string model)
        {
            bool bModif = false;

            XmlNodeList nodelist = document.SelectNodes("/Model/DataTypes/EnumDataType");

            if (nodelist != null)
            {
                foreach (XmlNode node in nodelist)
                {
                    string attValueId = node.Attributes["id"].Value;

                    if (node.ChildNodes.Count > 0)
                    {
                        foreach (XmlNode childNode in node.ChildNodes)
                        {
                            string attpropId = childNode.Attributes["id"].Value;

                            // search translation
                            string strTranslation = FindTranslation(model, attValueId, attpropId, lcid);

                            // translation
                            if (strTranslation != "")
                            {
                                // The flag is set only when a non-empty translation was written.
                                bModif = true;
                                if (childNode.Attributes["label"] == null)
                                {
                                    XmlAttribute xmlAtt = document.CreateAttribute("label");
                                    xmlAtt.Value = strTranslation;
                                    childNode.Attributes.Append(xmlAtt);
                                }
                                else
                                    childNode.Attributes["label"].Value = strTranslation;
                            }
                        }
                    }
                }
            }

            return bModif;
        }

        /// <summary>
        /// Uses only the LongLabel of a menu code and records the hit or miss in StatTrad. An empty
        /// string means no translation and is treated that way by TranslationOfMenuMonitoring.
        /// </summary>
        private string FindTranslationMenu(string code, int lcid)
        {
            Translations tr = driveDictionary.findMenuTranslations(null, code);
            if (tr != null)
            {
                if (tr.ContainsKeys("LongLabel", lcid))
                {
                    StatTrad.AddLabelTranslateIxbetec(code, tr["LongLabel", lcid]);
                    return tr["LongLabel", lcid];
                }
            }
            StatTrad.AddLabelNotTranslateIxbetec(code, lcid.ToString());

            return string.Empty;
        }

        /// <summary>
        /// Tries sources in a fixed order and returns the first non-empty result: the dictionary
        /// entry for the enum id and value id, then for ids containing "Enum_" the enum
        /// dictionary's ShortLabel, then the Sisulizer key with PRM#, then with TYP#, and finally
        /// the partial key from FindTranslationContain. An empty result means nothing was found.
        /// </summary>
        private string FindTranslation(string model, string Id, string attId, int lcid)
        {
            Translations tr = driveDictionary.findParamOrBitFieldTranslations(null, Id, attId);
            if (tr != null)
            {
                if (tr.ContainsKeys(attId, lcid))
                {
                    StatTrad.AddLabelTranslateIxbetec(attId, tr[attId, lcid]);
                    return tr[attId, lcid];
                }
            }

            // convert Id in Enum : to search translation in other driveDictionaries which refers to bitfield or paramDictionaries
            if (Id.Contains("Enum_"))
            {
                // The first five characters are dropped; for example "Enum_Speed" is looked up as
                // "Speed".
                string strId = Id.Substring(5, Id.Length - 5);
                tr = driveDictionary.findEnumTranslations(strId, attId);
                if (tr != null)
                {
                    if (tr.ContainsKeys("ShortLabel", lcid))
                    {
                        StatTrad.AddLabelTranslateIxbetec(attId, tr["ShortLabel", lcid]);
                        return tr["ShortLabel", lcid];
                    }
                }
            }

            // Built in the same form that addTranslation produces from CFG/PRM ids, for example
            // "MDL#M|PRM#Enum_X|ATB#V1".
            string sisuKey = "MDL#" + model + "|PRM#" + Id + "|ATB#" + attId;
            string Translation = slpLoader.getTranslation(sisuKey, lcid);
            if (Translation != "")
                StatTrad.AddLabelTranslateSisulizer(attId, Translation);

            // second try with the type key
            if (Translation == "")
            {
                // Matches keys that addTranslation cut before "_Label" for TYP# ids, for example
                // "MDL#M|TYP#Enum_X|ATB#V1".
                sisuKey = "MDL#" + model + "|TYP#" + Id + "|ATB#" + attId;
                Translation = slpLoader.getTranslation(sisuKey, lcid);
                if (Translation == "")
                    Translation = FindTranslationContain(Id, attId, lcid);
                else
                    StatTrad.AddLabelTranslateSisulizer(attId, Translation);
            }

            return Translation;
        }

        /// <summary>
        /// Looks up a Sisulizer key without the model part, for example "#SPD|ATB#LongLabel".
        /// getTranslation falls back to Contains when there is no exact key. Every hit or miss is
        /// recorded in StatTrad, and the result is empty when nothing is found.
        /// </summary>
        private string FindTranslationContain(string Id, string attId, int lcid)
        {
            string key = "#" + Id + "|ATB#" + attId;
            string Translation = slpLoader.getTranslation(key, lcid);

            if (Translation != "")
            {
                StatTrad.AddLabelTranslateSisulizer(attId, Translation);
            }
            else
            {
                StatTrad.AddLabelNotTranslateSisulizer(Id + " : " + attId, lcid.ToString());
            }

            return Translation;
        }

        /// <summary>
        /// Rebuilds the localizable attributes and then the templates for this document; the order
        /// is required because templates keep only localizable attributes. It then fills
        /// defaultValue attributes under parameters, groups and configurations at any depth. An
        /// exception leaves the edits already made in the document, and the flag returned reflects
        /// only the changes made before it.
        /// </summary>
        private bool TranslationByTemplate(XmlDocument document, int lcid, string model)
        {
            bool bModif = false;

            attributeLocalizable.Clear();
            templates.Clear();

            try
            {
                // attributeLocalizable & templates building
                BuildAttributeList(document);
                BuildTemplateList(document);

                // Real translation
                XmlNodeList nodelist = document.SelectNodes("//Parameters/Parameter");
                if (nodelist != null)
                {
                    bModif |= TranslateAttribute(document, nodelist, lcid);
                }

                nodelist = document.SelectNodes("//Groups/Group");
                if (nodelist != null)
                {
                    bModif |= TranslateAttribute(document, nodelist, lcid);
                }

                nodelist = document.SelectNodes("//Configurations/Configuration");
                if (nodelist != null)
                {
                    bModif |= TranslateAttribute(document, nodelist, lcid);
                }

            }
            catch (Exception)
            {
                Debug.WriteLine("Exception TranslationByTemplate");
            }

            return bModif;
        }

        /// <summary>
        /// Handles three cases for each node that has an id-like attribute. Attributes inherited
        /// from the node's template are translated, or appended as new Attribute elements when
        /// missing. Child Attribute elements naming a localizable attribute are translated with the
        /// node's id. Linked blocks with a parameterId have their Attribute children translated
        /// with that parameter's id. The node id or linked parameter id and the attribute name form
        /// the key passed to FindTranslationContain.
        /// </summary>
        private bool TranslateAttribute(XmlDocument document, XmlNodeList list, int lcid)
        {
            bool bModif = false;
            string strParamOrGrpOrConfIdValue = "";

            foreach (XmlNode node in list)
            {
                bool bMustTranslate = true;

                string result = FindNodeId(node);
                if (!string.IsNullOrEmpty(result))
                {
                    strParamOrGrpOrConfIdValue = node.Attributes[result].Value;

                    if (strParamOrGrpOrConfIdValue == "ACC")
                        Debug.WriteLine("Stop!!");

                    // Translated Attribute
                    if (node.Attributes["templateId"] != null)
                    {
                        // Only the first template with this name is used, thanks to the break
                        // after it.
                        string templateIdValue = node.Attributes["templateId"].Value;

                        foreach (PMTemplate template in templates)
                        {
                            if (template.name == templateIdValue)
                            {
                                foreach (PMAttribute att in template.Attributes)
                                {
                                    bool foundAttribute = false;
                                    foreach (XmlNode child in node.ChildNodes)
                                    {
                                        // A template attribute matches the first child whose
                                        // attributeId equals its name; that child is updated in
                                        // place.
                                        if (child.Attributes != null && child.Attributes["attributeId"] != null && att.name == child.Attributes["attributeId"].Value)
                                        {
                                            string strTranslation = FindTranslationContain(strParamOrGrpOrConfIdValue, att.name, lcid);

                                            if (strTranslation != "")
                                            {
                                                if (child.Attributes["defaultValue"] != null)
                                                    child.Attributes["defaultValue"].Value = strTranslation;
                                                else
                                                {
                                                    XmlAttribute xmlAtt = document.CreateAttribute("defaultValue");
                                                    xmlAtt.Value = strTranslation;
                                                    child.Attributes.Append(xmlAtt);
                                                }
                                                bModif = true;
                                            }

                                            foundAttribute = true;
                                            break;
                                        }
                                    }

                                    // A template attribute with no matching child is added as a
                                    // new Attribute element, but only when a translation exists,
                                    // so no empty element is created.
                                    if (!foundAttribute)
                                    {
                                        string strTranslation = FindTranslationContain(strParamOrGrpOrConfIdValue, att.name, lcid);
                                        if (strTranslation != "")
                                        {
                                            //Add The attribute to the node.
                                            XmlNode newNode = document.CreateNode(XmlNodeType.Element, "Attribute", null);

                                            XmlAttribute xmlAtt = document.CreateAttribute("attributeId");
                                            xmlAtt.Value = att.name;
                                            newNode.Attributes.Append(xmlAtt);

                                            xmlAtt = document.CreateAttribute("defaultValue");
                                            xmlAtt.Value = strTranslation;
                                            newNode.Attributes.Append(xmlAtt);

                                            node.AppendChild(newNode);

                                            bModif = true;
                                        }

                                    }
                                }

                                break;
                            }
                        }
                    }

                    // attribute
                    foreach (XmlNode child in node.ChildNodes)
                    {
                        if (child.Attributes != null && child.Attributes["attributeId"] != null)
                        {
                            foreach (PMAttribute attribute in attributeLocalizable)
                            {
                                if (attribute.name == child.Attributes["attributeId"].Value)
                                {
                                    if (IsLocalizable(child))
                                    {
                                        bMustTranslate = true;
                                    }

                                    // Translation needs a non-empty node id, because the lookup
                                    // key is built from it.
                                    if (bMustTranslate && strParamOrGrpOrConfIdValue != "")
                                    {
                                        string strTranslation = FindTranslationContain(strParamOrGrpOrConfIdValue, attribute.name, lcid);

                                        if (strTranslation != "")
                                        {
                                            if (child.Attributes["defaultValue"] != null)
                                                child.Attributes["defaultValue"].Value = strTranslation;
                                            else
                                            {
                                                XmlAttribute xmlAtt = document.CreateAttribute("defaultValue");
                                                xmlAtt.Value = strTranslation;
                                                child.Attributes.Append(xmlAtt);
                                            }
                                        }
                                    }

                                    // The change flag is set whenever a localizable attribute
                                    // matches, even if no translation was found, so the file is
                                    // then saved for this language.
                                    bModif = true;

                                    break;
                                }
                            }
                        }
                        else if (child.Attributes != null && child.Attributes["parameterId"] != null) //linkedAttribute
                        {
                            foreach (XmlNode linkedAtt in child.ChildNodes)
                            {
                                if (linkedAtt.Attributes != null && linkedAtt.Attributes["attributeId"] != null)
                                {
                                    foreach (PMAttribute attribute in attributeLocalizable)
                                    {
                                        if (attribute.name == linkedAtt.Attributes["attributeId"].Value)
                                        {
                                            // An empty parameterId is skipped, but the match still
                                            // sets the change flag below.
                                            if (child.Attributes["parameterId"].Value != "")
                                            {
                                                string strTranslation = FindTranslationContain(child.Attributes["parameterId"].Value, attribute.name, lcid);

                                                if (strTranslation != "")
                                                {
                                                    if (linkedAtt.Attributes["defaultValue"] != null)
                                                        linkedAtt.Attributes["defaultValue"].Value = strTranslation;
                                                    else
                                                    {
                                                        XmlAttribute xmlAtt = document.CreateAttribute("defaultValue");
                                                        xmlAtt.Value = strTranslation;
                                                        linkedAtt.Attributes.Append(xmlAtt);
                                                    }
                                                }
                                            }

                                            bModif = true;
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return bModif;
        }

        /// <summary>
        /// Creates one PMTemplate per Template element at any depth, named by the value of its
        /// first id-like attribute. A Template with no such attribute makes the indexer return null
        /// and throws, which ends TranslationByTemplate for the document. A base named by
        /// templateId contributes its attributes only if it appeared earlier in the document,
        /// because the search covers templates already added.
        /// </summary>
        private void BuildTemplateList(XmlDocument document)
        {
            XmlNodeList nodes = document.SelectNodes("//Template");
            if (nodes != null)
            {
                string templateIdValue = "";

                foreach (XmlNode xmlNode in nodes)
                {
                    string result = FindNodeId(xmlNode);
                    templateIdValue = xmlNode.Attributes[result].Value;

                    PMTemplate template = new PMTemplate(templateIdValue);

                    // template refers to template
                    if (xmlNode.Attributes["templateId"] != null)
                    {
                        string templateIdValue1 = xmlNode.Attributes["templateId"].Value;

                        foreach (PMTemplate template1 in templates)
                        {
                            if (template1.name == templateIdValue1)
                            {
                                template.AddTemplate(template1);
                                break;
                            }
                        }
                    }
                    // template refers to attribute

                    if (result != "")
                    {
                        foreach (XmlNode child in xmlNode.ChildNodes)
                        {
                            result = FindNodeId(child);
                            if (result != "")
                            {
                                foreach (PMAttribute attribute in attributeLocalizable)
                                {
                                    if (attribute.name == child.Attributes[result].Value)
                                    {
                                        // The localizable flag comes from the template's own
                                        // child, not from the attribute declaration.
                                        PMAttribute newAttribute = new PMAttribute(attribute.name, IsLocalizable(child));
                                        template.AddAttribute(newAttribute);
                                        break;
                                    }
                                }
                            }
                        }
                    }

                    templates.Add(template);
                }
            }
        }

        /// <summary>
        /// Runs only if the document has some Attributes element. Because the XPath starts with
        /// "//", it then collects Attribute elements under every Attributes element in the
        /// document, not just the first. Only those that have an id-like attribute and are marked
        /// localizable are kept.
        /// </summary>
        private void BuildAttributeList(XmlDocument document)
        {
            // masse case
            XmlNodeList nodes;
            XmlNode attribute = document.SelectSingleNode("//Attributes");
            if (attribute != null)
            {
                nodes = attribute.SelectNodes("//Attributes/Attribute");
                if (nodes != null)
                {
                    string result = "";
                    string attributeIdValue = "";

                    foreach (XmlNode xmlNode in nodes)
                    {
                        result = FindNodeId(xmlNode);
                        if (result != "")
                        {
                            attributeIdValue = xmlNode.Attributes[result].Value;
                            if (IsLocalizable(xmlNode))
                            {
                                attributeLocalizable.Add(new PMAttribute(attributeIdValue, true));
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the name of the first XML attribute, in document order, whose lowercase name
        /// contains "id", so "id", "attributeId", "parameterId" and "templateId" all match, and so
        /// does "hidden". Comments and nodes where nothing matches give an empty string. Other
        /// nodes must have an attribute collection, or the loop throws.
        /// </summary>
        private string FindNodeId(XmlNode nodeList)
        {
            string result = "";

            if (nodeList.NodeType == XmlNodeType.Comment)
                return string.Empty;

            foreach (XmlNode xmlNode in nodeList.Attributes)
            {
                // To be generic to ATtribute id and Parameter id   
                if (xmlNode.Name.ToLower().Contains("id"))
                {
                    result = xmlNode.Name;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// True as soon as one Property child names IsLocalizable and has a defaultValue equal to
        /// "true" in any letter case. Each Property child must carry an id-like attribute, and the
        /// IsLocalizable one needs a defaultValue, or the check throws.
        /// </summary>
        public bool IsLocalizable(XmlNode node)
        {
            foreach (XmlNode prop in node.ChildNodes)
            {
                if (prop.Name == "Property")
                {
                    string checkPropID = FindNodeId(prop);
                    if (prop.Attributes[checkPropID].Value == "IsLocalizable" && prop.Attributes["defaultValue"].Value.ToLower() == "true")
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Used as the filter for model files: a file counts as a model when it loads and contains
        /// at least one Model element. A load failure counts as false. Each result is logged, so
        /// the logger must be set.
        /// </summary>
        public bool fileDocument(string filePath)
        {
            bool returnValue = false;

            try
            {
                XmlDocument document = new XmlDocument();
                document.XmlResolver = null;
                document.Load(filePath);

                returnValue = document.GetElementsByTagName("Model").Count > 0;
            }
            catch (Exception)
            {
                returnValue = false;
            }

            logger.Log("Model " + returnValue.ToString() + " for " + filePath);
            return returnValue;
        }

        /// <summary>
        /// Loads every XML file under the data folder with this object as handler, so handleModel
        /// runs for each one and dictionary translations reach slpLoader. Unlike UpdatePMFiles it
        /// applies no Model-element filter. The first exception stops the loop, leaves the
        /// remaining files unloaded and is shown in a message box.
        /// </summary>
        private void extractDicoDriveStrings()
        {
            PMLoader pmLoader = new PMLoader(this, ConsoleLog.INSTANCE);

            FileGrabber grabber = new FileGrabber(Path.Combine(dtmRootDir, "data"), "*.xml", logger);
            grabber.FileExclusion = FileExclusion.excludeFile;

            try
            {
                foreach (string mmodelFile in grabber.grabFiles())
                {
                    pmLoader.loadModel(mmodelFile);
                }
            }
            catch (Exception e)
            {
                MessageBox.Show(e.ToString(), "error");
            }
        }

        /// <summary>
        /// Takes the sixth '|' segment and then its third '.' part; for example a segment
        /// "GRP#Monitoring.TVMonitoring.SPD" gives "SPD". A path with fewer segments or parts
        /// throws.
        /// </summary>
        private static string extractParamNameFromMonitoringGroup(string groupName_p)
        {
            groupName_p = groupName_p.Split('|')[5];
            groupName_p = groupName_p.Split('.')[2];

            return groupName_p;
        }
    }
}
