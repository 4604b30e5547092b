/*
 * Loads XML label dictionaries, each holding one language, into maps of translations for
 * parameters, bitfield bits, enum list items and menus, and answers lookups against them.
 * addDictionaries and addDictionary skip paths already seen and pass new ones to loadDictionary.
 * loadDictionary maps the file's lang attribute to an LCID through the shared static table. It
 * then merges each label into the Translations stored for its id, so files for several languages
 * add up per id. The finders return those stored objects, or null for unknown ids.
 */
using ParametersManager.Valorizations;
using System.Collections.Generic;
using Tools.Collection;
using System;
using System.Xml;
using System.Windows.Forms;
using ParametersManager.Valorizations.Parameters;
using ParametersManager.Valorizations.Attributes;

namespace LocalizationTools.IxbetecData
{
    internal class DriveDictionary
    {
        /// <summary>
        /// association entre le nom de fichier, l'id parametre, le nom de la traduction
        /// et la traduction dans une langue donnée
        /// </summary>
        private DoubleDictionnary<string, string, Translations> driveListLabels = new DoubleDictionnary<string, string, Translations>();
        /// <summary>
        /// Bit labels, keyed by the bitfieldID of the enclosing element and then by the bitID of
        /// each bit element.
        /// </summary>
        private DoubleDictionnary<string, string, Translations> driveBitFields = new DoubleDictionnary<string, string, Translations>();



        /// <summary>
        /// association entre l'id parametre, le nom de la traduction et la traduction dans une langue donnée
        /// </summary>
        private IDictionary<string,Translations> driveParameters = new Dictionary<string, Translations>();

        /// <summary>
        /// Menu labels, keyed by the trimmed menuID; each entry holds the same text under
        /// GroupName, area1Value and LongLabel.
        /// </summary>
        private IDictionary<string, Translations> driveMenus = new Dictionary<string, Translations>();
        /// <summary>
        /// liste des noms de fichiers contenant les dictionnaires de cette dive
        /// </summary>
        private IList<string> driveDicosFileNames = new List<string>();

        /// <summary>
        /// map utilisée pour faire la correspondance entre la language et le lcid
        /// </summary>
        private static IDictionary<string, int>langName2LCID = new Dictionary<string, int>(6);
        /// <summary>
        /// Exposes the shared static dictionary itself, so a change made through it is seen by
        /// every instance; "zh" and "ch" both map to 2052.
        /// </summary>
        public static IDictionary<string, int> LangName2LCID
        {
            get { return DriveDictionary.langName2LCID; }
        }
        public DriveDictionary()
        {
            // The table is static and is filled only when the first instance finds it empty;
            // filling it again would throw, because Dictionary.Add rejects existing keys.
            if (DriveDictionary.langName2LCID.Count == 0)
                initLangMapping();
        }

        #region setter des langLabels

        /// <summary>
        /// méthode de remplissage de la map des langages pour pouvoir trouver le LCID à partie de la language du dictionnaire
        /// </summary>
        private void initLangMapping()
        {
            langName2LCID.Add("en", 1033);
            langName2LCID.Add("fr", 1036);
            langName2LCID.Add("de", 1031);
            langName2LCID.Add("it", 1040);
            langName2LCID.Add("es", 1034);
            langName2LCID.Add("zh", 2052);
            langName2LCID.Add("ch", 2052);
        }

        /// <summary>
        ///  permet d'ajouter un dictionnaire par drive
        ///  il calcul alors le chemin complet vers ce dictionnaire et appel addLangLabel(full_fileName)
        /// </summary>
        /// <param name="driveDicosFileNames_p">le nom du fichier</param>
        public void addDictionaries(IList<string> driveDicosFileNames_p)
        {
            // Each name goes through addDictionary, so repeated or already loaded names are
            // skipped; an exception from one file ends the loop, and later names are not loaded.
            foreach (string driveDicoFileName in driveDicosFileNames_p)
            {
                addDictionary(driveDicoFileName);
            }
            
        }
        public void addDictionary(string  driveDico_p)
        {
            // The path is recorded before loading, so a file that fails or stops early still
            // counts as loaded and is never read again; matching is exact string equality.
            if (!driveDicosFileNames.Contains(driveDico_p))
            {
                driveDicosFileNames.Add(driveDico_p);
                loadDictionary(driveDico_p);
            }
        }

        /*
         * Loading the file for the requested language and parameter class
         * to internal drive dictionary map
         */
        /// <summary>
        /// méthode qui vient compléter la structure dricveDictionary (map qui fait correspondre un parameter id avec 
        /// une liste de language et une liste de label)
        /// 
        /// ex:
        /// 
        /// (Menu.xml, "en" ,"Param") ->  ("area1Value" => Camera SDI)
        ///                               
        /// </summary>
        /// <param name="driveDico_p">le fichier de la drive dictionary</param>
        private void loadDictionary(string driveDico_p)
        {
            XmlDocument driveDico = new XmlDocument();
            driveDico.Load(driveDico_p);
            Translations translations;
            string label = "labels";
            // The root may be named labels or Labels; if neither has a lang attribute, reading
            // .Value on the null node throws NullReferenceException.
            if (driveDico.SelectSingleNode("/" + label + "/@lang") == null)
                label = "Labels";
            string langName = driveDico.SelectSingleNode("/" + label + "/@lang").Value.ToLower();
            // Lower-casing lets "FR" resolve to 1036; a code missing from the table throws
            // KeyNotFoundException before any label from the file is stored.
            int langId = langName2LCID[langName];
            string paramID="";
            // add parameter Labels
            foreach (XmlNode paramLabelNode in driveDico.SelectNodes("/" + label + "/parameters/parameterLabels"))
            {
                paramID = paramLabelNode.Attributes["parameterID"].Value;
                // Reusing the existing entry merges languages: an English file and then a French
                // file for parameter P1 leave one Translations with LongLabel and ShortLabel for
                // both 1033 and 1036.
                translations = (driveParameters.ContainsKey(paramID)) ? driveParameters[paramID] : new Translations();
                string longLabel = paramLabelNode["longLabel"].Attributes["text"].Value;
                string standardConsoleLabel = paramLabelNode["standardConsoleLabel"].Attributes["text"].Value;
                // An empty or whitespace-only long label falls back to the standard console label.
                if (longLabel.Trim().Length == 0) longLabel =standardConsoleLabel;
                try
                {
                    // If Add throws ArgumentException, which is reported as a duplicate, a message
                    // box is shown and the method returns; the rest of the file, including its
                    // bitfields, enums and menus, is skipped, while labels already added stay.
                    translations.Add("LongLabel", langId, longLabel);
                    translations.Add("ShortLabel", langId, standardConsoleLabel);
                }
                catch (ArgumentException)
                {
                    MessageBox.Show("There a doublon of parameter " + paramID + "in dictionnary : \n" + driveDico_p);
                    return;
                }
                driveParameters[paramID] = translations;
            }
            // add parameter Bitfields
            foreach (XmlNode bitLabelNode in driveDico.SelectNodes("/" + label + "/bitfields/bitfieldLabels/bit"))
            {
                string bitfieldID = bitLabelNode.ParentNode.Attributes["bitfieldID"].Value;
                string bitID = bitLabelNode.Attributes["bitID"].Value;
                // Bit entries are merged per language in the same way, but an exception from Add
                // here is not caught and reaches the caller.
                translations = (driveBitFields.ContainsKeys(bitfieldID, bitID)) ? driveBitFields[bitfieldID, bitID] : new Translations();
                string bitlongLabel = bitLabelNode["BitShortLabel"].Attributes["text"].Value;
                string bitshortLabel = bitLabelNode["BitShortLabel"].Attributes["text"].Value;
                if (bitlongLabel.Trim().Length == 0) bitlongLabel = bitshortLabel;
                translations.Add("LongLabel", langId, bitlongLabel);
                translations.Add("ShortLabel", langId, bitshortLabel);
                driveBitFields[bitfieldID, bitID] = translations;
            }
            // add parameter enumLabels
            foreach (XmlNode enumLabelNode in driveDico.SelectNodes("/" + label + "/lists/listLabels/enum"))
            {
                string listID = enumLabelNode.ParentNode.Attributes["listID"].Value;
                string enumID = enumLabelNode.Attributes["enumID"].Value;
                translations = (driveListLabels.ContainsKeys(listID, enumID)) ? driveListLabels[listID, enumID] : new Translations();
                string enumlongLabel = enumLabelNode["longLabel"].Attributes["text"].Value;
                string enumshortLabel = enumLabelNode["shortLabel"].Attributes["text"].Value;
                if (enumlongLabel.Trim().Length == 0) enumlongLabel = enumshortLabel;
                try
                {
                    translations.Add("LongLabel", langId, enumlongLabel);
                    translations.Add("ShortLabel", langId, enumshortLabel);
                }
                catch (ArgumentException)
                {
                    MessageBox.Show("There a doublon of parameter " + listID + " in dictionnary : \n" + driveDico_p);
                    return;
                }
                
                driveListLabels[listID, enumID] = translations;
            }

            foreach (XmlNode menuLabelNode in driveDico.SelectNodes("/" + label + "/menus/menuLabels"))
            {
                string menuID = menuLabelNode.Attributes["menuID"].Value;
                // The lookups do not trim their argument, so they match a menu only when given the
                // trimmed code.
                menuID = menuID.Trim();
                translations = (driveMenus.ContainsKey(menuID)) ? driveMenus[menuID] : new Translations();
                string GroupNameText = menuLabelNode["MenuShortLabel"].Attributes["text"].Value;
                // An exception from these Add calls is not caught, unlike in the parameter and
                // enum loops.
                translations.Add("GroupName", langId, GroupNameText);
                translations.Add("area1Value", langId, GroupNameText);
                translations.Add("LongLabel", langId, GroupNameText);
                driveMenus[menuID] = translations;
            }
            
        }
        #endregion

        #region finders
        /// <summary>
        /// Parameters are checked first, then menus. For an id that contains a colon, the text
        /// before the first colon is tested as a bitfield ID, so "BF3:9" is true when BF3 has any
        /// entry, whatever follows the colon.
        /// </summary>
        public bool hasParameterOrBitFieldOrMenuTranslation(string  id_p)
        {
            if (driveParameters.ContainsKey(id_p))
            {
                return true;
            }
            else if (driveMenus.ContainsKey(id_p))
            {
                return true;
            }
            else if (id_p.Contains(":"))
            {
                string key = id_p.Split(':')[0];                
                return driveBitFields.ContainsFirstKey(key);
            }
            else
            {
                return false;
            }
        }
        public Translations findMenuTranslations(IExtendedAttribute att_p, string menuCode_p)
        {
            Translations translations = null;
            // Returns null when the code is unknown; the match is exact.
            if (driveMenus.ContainsKey(menuCode_p))
            {
                translations = driveMenus[menuCode_p];
            }
            return translations;
        }
        public Translations findParamOrBitFieldTranslations(IExtendedAttribute att_p, string paramId, string attId)
        {
            Translations translations = null;
            // A parameter match needs both the id and an entry for the requested attribute name,
            // such as LongLabel; otherwise the bitfield path is tried.
            if (driveParameters.ContainsKey(paramId) && driveParameters[paramId].ContainsFirstKey(attId))
            {
                translations = driveParameters[paramId];
            }
            IAttribute attcode=null;
            // Bitfield fallback: for paramId "BF3:x" whose parent parameter has Code "2", the
            // result is driveBitFields["BF3", "2"], again only if it holds attId; if any condition
            // fails, the result stays null.
            if (translations == null && att_p != null && paramId.Contains(":") && att_p.Parent is IParameter && (attcode= (att_p.Parent as IParameter).GetAttribute("Code"))!=null)
            {
                string key = paramId.Split(':')[0];
                string bitLabelKey = attcode.AsString();
                bool b = driveBitFields.ContainsKeys(key, bitLabelKey) && driveBitFields[key, bitLabelKey].ContainsFirstKey(attId);
                if (b)
                {
                    translations = driveBitFields[key, bitLabelKey];
                }

            }
            return translations;
        }

 
        public Translations findEnumTranslations(string driveListLabelName, string enumItemName)
        {
            
            Translations translations=null;
            // Keyed by list ID, then enum ID, as loaded from listLabels; returns null when the
            // pair is absent.
            if (driveListLabels.ContainsKeys(driveListLabelName, enumItemName))
            {
                translations = driveListLabels[driveListLabelName, enumItemName];
            }
            return translations;            
        }
        #endregion
    }
}
