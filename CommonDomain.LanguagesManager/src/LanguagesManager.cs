/*
 * Tracks the current UI language and a set of translation rule files, and loads or unloads those
 * files in the dependencies engine as the language changes. Rule files are indexed by language,
 * provider and model. A file is loaded only after Activate, once its provider's parameters manager
 * is mapped and its model exists: either at once in ApplyTranslations, or later when that manager
 * raises ModelLoaded. A language change resolves the request against the ids read from the kernel
 * database, swaps the rule groups, and then updates the culture attribute, the GUI and the kernel
 * services. While paused, a request is held and replayed when the pause ends.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Collections.Generic;
using System.Globalization;

using ArchitectureLayer.Architecture;
using ArchitectureLayer.Architecture.Attributes;
using ArchitectureLayer.Architecture.ElementsProvider;
using ArchitectureLayer.Languages;

using ParametersManager.Architecture;
using ParametersManager.Valorizations.Attributes;

using GUIManager.Architecture;

using DependenciesEngine;

namespace CommonDomain.LanguagesManager
{
    #region Internal classes

    /// <summary>
    /// Bundles an owner id, a rule text, a buffer flag and a language id for one translation;
    /// instances are kept in pendingTranslations, keyed by int.
    /// </summary>
    internal struct PendingTranslation
    {
        #region public properties

        public string ownerId;
        public string rules;
        public bool isBuffer;
        public int langId;

        #endregion

        /// <summary>
        /// 
        /// </summary>
        /// <param name="ownerId"></param>
        /// <param name="rules"></param>
        /// <param name="isBuffer"></param>
        public PendingTranslation(string ownerId, string rules, bool isBuffer, int langId)
        {
            this.isBuffer = isBuffer;
            this.ownerId = ownerId;
            this.langId = langId;
            this.rules = rules;
        }
    }

    /// <summary>
    /// One rule file for a language, provider and model: fileName is the path handed to the engine,
    /// and the model named by modelName must exist before the file is loaded. isLoaded keeps the
    /// file from being loaded twice and is reset when its language is switched away.
    /// </summary>
    internal class Rule
    {
        public string fileName;
        public string modelName;
        public bool isLoaded;

        public Rule(string fileName, string modelName)
        {
            this.fileName = fileName;
            this.modelName = modelName;
            isLoaded = false;
        }
    }

    #endregion

    /// <summary>
    /// 
    /// </summary>
    public class LanguagesManager : FunctionalPort, ILanguagesManager, IAccessible
    {
        #region Public properties

        /// <summary>
        /// The attribute at this path holds the current language as text; Initialize parses it with
        /// int.Parse, so it must hold an integer culture id.
        /// </summary>
        private const string CURRENT_CULTURE_ATT_PATH = "MDL#LanguagesConfig|CFG#config|PRM#currentCulture|ATB#val";

        /// <summary>
        /// ApplyTranslations, OnModelLoaded and AddTranslationsFromBuffer do nothing until Activate
        /// sets this flag; Pause(true) clears it again.
        /// </summary>
        private bool isStarted = false;

        /// <summary>
        /// 
        /// </summary>
        private readonly Dictionary<int, int> supportedLanguages;
        private IAttribute currentLanguage;
        private IDependenciesEngine dependenciesEngine;
        private IGUICulturePort guiCulturePort;
        private Dictionary<int, PendingTranslation> pendingTranslations = new Dictionary<int, PendingTranslation>();
        private bool isPaused;
        /// <summary>
        /// Language requested while paused; 0 means nothing is pending, so Pause only replays a
        /// nonzero value.
        /// </summary>
        private int pendingLanguageChange;
        private IKernel kernel;
        private int iterNumberOfPendingTranslations;
        /// <summary>
        /// Ports keyed by PMId; every entry was subscribed to OnModelLoaded when it was added, so
        /// entries and handlers must be added and removed together.
        /// </summary>
        private Dictionary<string, IParametersManagerPort> parameterManagerPortMap;
        /// <summary>
        /// Maps language id text to provider to model id to Rule. Language keys come from the first
        /// four characters of the file names, and lookups use currentLanguage.AsString(), so both
        /// must spell the id the same way.
        /// </summary>
        private Dictionary<string, Dictionary<string, Dictionary<string, Rule>>> dependenciesFilesByLangByProviderByModel;

        #endregion

        /// <summary>
        /// 
        /// </summary>
        /// <param name="portOwner"></param>
        public LanguagesManager(IArchitectureElement portOwner, IKernel kernel)
            : base(portOwner)
        {
            supportedLanguages = new Dictionary<int, int>();
            this.kernel = kernel;
            isPaused = false;
            iterNumberOfPendingTranslations = 0;
            parameterManagerPortMap = new Dictionary<string, IParametersManagerPort>();
            dependenciesFilesByLangByProviderByModel = new Dictionary<string, Dictionary<string, Dictionary<string, Rule>>>();
        }

        /// <summary>
        /// Must run before any call that uses currentLanguage, the engine or the GUI port. A
        /// non-null currentLanguageId overrides the stored attribute value.
        /// </summary>
        public void Initialize(IParametersManagerPort translationsPm, IDependenciesEngine dependenciesEngine,
            string currentLanguageId, IGUICulturePort guiCulturePort)
        {
            this.dependenciesEngine = dependenciesEngine;
            this.guiCulturePort = guiCulturePort;

            currentLanguage = translationsPm.GetAttribute(CURRENT_CULTURE_ATT_PATH);
            Debug.Assert(currentLanguage != null);

            if (currentLanguageId != null)
            {
                bool valorizationSucceed = currentLanguage.ChangeFromString(this, currentLanguageId);
                Debug.Assert(valorizationSucceed);
            }

            // the construction of the supportedLanguagues is now done in this method after the provider "TranslationsPm" is started.
            supportedLanguages.Add(int.Parse(currentLanguage.AsString()), 1);
        }

        /// <summary>
        /// Loads a rule that ApplyTranslations skipped because its model did not exist yet: when
        /// this provider's model has a rule for the current language, the manager is active and the
        /// rule is not loaded, its file is loaded now.
        /// </summary>
        private void OnModelLoaded(IParametersManagerPort sender, ParametersManager.Valorizations.Model.IModel loadedModel)
        {
            String currentLang = currentLanguage.AsString();
            if(!string.IsNullOrEmpty(currentLang))
            {
                if(dependenciesFilesByLangByProviderByModel.ContainsKey(currentLang))
                {
                    if(dependenciesFilesByLangByProviderByModel[currentLang].ContainsKey(sender.PMId))
                    {
                        if (dependenciesFilesByLangByProviderByModel[currentLang][sender.PMId].ContainsKey(loadedModel.Id))
                        {
                            if (isStarted)
                            {
                                // isLoaded is set here, so ApplyTranslations does not load the
                                // same file again later once the model is present.
                                if (!dependenciesFilesByLangByProviderByModel[currentLang][sender.PMId][loadedModel.Id].isLoaded)
                                {
                                    string fileName = dependenciesFilesByLangByProviderByModel[currentLang][sender.PMId][loadedModel.Id].fileName;
                                    dependenciesEngine.LoadDependenciesFile(fileName, true);
                                    dependenciesFilesByLangByProviderByModel[currentLang][sender.PMId][loadedModel.Id].isLoaded = true;
                                    Debug.WriteLine("LanguageManager:ApplyTranslations :" + fileName + " loaded after model loading ");
                                }
                            }
                        }
                    }
                }
            }
        }
         
        
        /// <summary>
        /// 
        /// </summary>
        /// <param name="newState"></param>
        public void Pause(bool newState)
        {
            if (newState)
            {
                isStarted = false;
            }
            
            // the current language has been placed in standby. It should now be pushed to the evaluator and renderer.
            if (isPaused && !newState && pendingLanguageChange != 0)
            {
                isPaused = false;
                SetCurrentLanguage(pendingLanguageChange);
                pendingLanguageChange = 0;
            }

            isPaused = newState;
        }

        /// <summary>
        /// 
        /// </summary>
        protected override void DoRelease()
        {
            // The port map and its ModelLoaded subscriptions are not touched here.
            currentLanguage = null;
            dependenciesEngine = null;
            currentLanguage = null;
            supportedLanguages.Clear();
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public IEnumerable<int> GetSupportedLanguages()
        {
            return ReadSupportedLangFromDB();
        }

        private IList<int> ReadSupportedLangFromDB()
        {
            List<string> supportedLangKeys = kernel.GetPS3DBSubPropertiesKeys("Languages");
            List<int> supportedLangIds = new List<int>();
            foreach (string key in supportedLangKeys)
            {
                // Only the last segment, split on either slash, is used. For example,
                // Languages/1036 yields 1036; a key whose last segment is not numeric is skipped.
                string[] parsedKey = key.Split(new char[] { '/', '\\' }, StringSplitOptions.RemoveEmptyEntries);
                string lastParsedKey = parsedKey[parsedKey.Length - 1];
                int langId;
                bool isId = Int32.TryParse(lastParsedKey, out langId);
                if (isId)
                    supportedLangIds.Add(langId);
            }
            return supportedLangIds;
        }

        /// <summary>
        /// Adds each parameters manager brick that is not mapped yet and subscribes OnModelLoaded
        /// for it; the ContainsKey check keeps repeated refreshes from subscribing the same handler
        /// twice.
        /// </summary>
        private void RefreshParameterManagerPortMap()
        {
            IEnumerable<ParametersManager.Architecture.ParametersManagerBrick> pmBricks = kernel.ElementsProvider.GetElements<ParametersManager.Architecture.ParametersManagerBrick>();
            foreach (ParametersManager.Architecture.ParametersManagerBrick pmBrick in pmBricks)
            {
                if (!parameterManagerPortMap.ContainsKey(pmBrick.parameterManagerPort.PMId))
                {
                    parameterManagerPortMap.Add(pmBrick.parameterManagerPort.PMId, pmBrick.parameterManagerPort);
                    pmBrick.parameterManagerPort.ModelLoaded += OnModelLoaded;
                }
            }
        }


        /// <summary>
        /// 
        /// </summary>
        /// <param name="languageId"></param>
        /// <returns></returns>
        public void SetCurrentLanguage(int languageId)
        {
            // While paused, the raw id is stored unresolved; it is resolved against the supported
            // languages when Pause(false) replays it.
            if (!isPaused) 
            {
                bool languageFoundStrict;
                languageId = GetSupportedLanguageToUse(languageId, out languageFoundStrict);

                guiCulturePort.SupendUI();

                // ApplyTranslations must run before the attribute changes, because it reads the
                // attribute as the old language in order to unload that language's groups;
                // swapping the two lines would leave the old rules loaded.
                ApplyTranslations(languageId.ToString(CultureInfo.InvariantCulture));
                currentLanguage.ChangeFromString(base.Owner, languageId.ToString(CultureInfo.InvariantCulture));

                // Retrieve the global culture as cultutre UI might contain some UI only relevant data.
                CultureInfo ci = System.Globalization.CultureInfo.GetCultureInfo(languageId);

                // The GUI culture changes only on a matched culture; on the English fallback, only
                // the kernel services switch culture.
                if( languageFoundStrict )
                    guiCulturePort.ChangeUICulture(ci);

                kernel.ServicesManager.ChangeUICulture(ci);

                guiCulturePort.ResumeUI();
                
            } 
            else 
            {
                pendingLanguageChange = languageId;
            }
        }

        /// <summary>
        /// Walks the supported ids in list order and takes the first one that equals the request,
        /// whose parent equals it, or that shares its parent. Request 12 with 1036 supported gives
        /// 1036 through the parent test. Request 3084 with [1036, 3084] also gives 1036, because
        /// the shared-parent test fires on 1036 first. With no match, the result is 1033 if
        /// supported and 9 otherwise. GetCultureInfo throws for ids that are not cultures.
        /// </summary>
        private int GetSupportedLanguageToUse(int newLanguageId, out bool languageFound)
        {
            int languageToUse = 1033; //The general selectable language in PS3 is US. 
            // The cast holds because ReadSupportedLangFromDB builds a List<int>.
            List<int> supportedLanguageIds = (List<int>)GetSupportedLanguages();
            CultureInfo newLanguageCultureInfo = CultureInfo.GetCultureInfo(newLanguageId);
            languageFound = false; // indicator that language is found strictly.
            foreach (int supportedLangId in supportedLanguageIds)
            {
                CultureInfo newSupportedLanguageCultureInfo = CultureInfo.GetCultureInfo(supportedLangId);
                if (newSupportedLanguageCultureInfo.LCID == newLanguageCultureInfo.LCID
                    || newSupportedLanguageCultureInfo.Parent.LCID == newLanguageCultureInfo.LCID)
                {
                    languageToUse = newSupportedLanguageCultureInfo.LCID;
                    languageFound = true;
                    break;
                }

                if (newSupportedLanguageCultureInfo.Parent.LCID == newLanguageCultureInfo.Parent.LCID)
                {
                    languageToUse = newSupportedLanguageCultureInfo.LCID;
                    languageFound = true;
                    break;
                }

            }
            if (!languageFound)
            {
                if (supportedLanguageIds.Contains(1033)) // default to English
                {
                    languageToUse = 1033;
                }
                else // if a standard English is not present in supportedLanguageIds, then default to the Invariant US language
                {
                    languageToUse = 9; 
                }

            }
            return languageToUse;
        }


        /// <summary>
        /// Returns the counter before incrementing it, so the ids run 0, 1, 2 and so on.
        /// </summary>
        private int GetNewPendingId()
        {
            return iterNumberOfPendingTranslations++;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="ownerId"></param>
        /// <param name="rulesPath"></param>
        public void AddTranslationsFromFiles(string ownerId, string[] rulesPath)
        {
            //rule file name format : languageId#providerName#modelId#type
            // for example : <para> 1033#PS3MatrixMatching#MDL#backOffice or 1033#TranslationsPm#cwns#MDL#frontOffice</para>

            int languageId;
            // Names are parsed by position: a four-character numeric language, the provider from
            // index 5 up to "#MDL", and the model after "#MDL" plus one separator. Example:
            // 1036#TranslationsPm#MDL#frontOffice has "#MDL" at 19, so the provider is
            // Substring(5, 14) = TranslationsPm and the model is Substring(24) = frontOffice.
            string asterixeSeperator = "#MDL";
            if (rulesPath != null)
            {
                foreach ( string rulePath in rulesPath)
                {
                    string fileName = Path.GetFileNameWithoutExtension(rulePath);
                    // Substring throws on names shorter than four characters; names without "#MDL"
                    // past index 0, or without a numeric prefix, are skipped.
                    string languageStr = fileName.Substring(0, 4);
                    int indexOfMDL = fileName.IndexOf(asterixeSeperator);
                    if (indexOfMDL > 0 && Int32.TryParse(languageStr, out languageId))
                    {
                        string provider = fileName.Substring(5, indexOfMDL - asterixeSeperator.Length - 1);
                        string modelId = fileName.Substring(indexOfMDL + asterixeSeperator.Length + 1);
                        StoreRules(languageStr, provider, new Rule(rulePath, modelId));
                    }

                }
                // The port map is refreshed so new parameters managers are known, and the current
                // language's rules are then applied; rules for other languages wait for a language
                // switch.
                RefreshParameterManagerPortMap();
                ApplyTranslations(currentLanguage.AsString());
            }
        }

        /// <summary>
        /// Creates the missing levels on demand; a second rule for the same language, provider and
        /// model is ignored, so the first path registered wins.
        /// </summary>
        private void StoreRules(string languageId, string provider, Rule rule)
        {
            if (!dependenciesFilesByLangByProviderByModel.ContainsKey(languageId))
            {
                dependenciesFilesByLangByProviderByModel.Add(languageId, new Dictionary<string, Dictionary<string, Rule>>());
            }
            if (!dependenciesFilesByLangByProviderByModel[languageId].ContainsKey(provider))
            {
                dependenciesFilesByLangByProviderByModel[languageId].Add(provider, new Dictionary<string, Rule>());
            }
            if (!dependenciesFilesByLangByProviderByModel[languageId][provider].ContainsKey(rule.modelName))
            {
                dependenciesFilesByLangByProviderByModel[languageId][provider].Add(rule.modelName, rule);
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="newLanguage"></param>
        private void ApplyTranslations(string newLanguage)
        {
            // Nothing happens before Activate, or when newLanguage has no rules; in the latter
            // case the old language's groups also stay loaded.
            if (isStarted && dependenciesFilesByLangByProviderByModel.ContainsKey(newLanguage))
            {
                guiCulturePort.SupendUI();

                // if the translation file is already loaded and the current parameter manager doesn't contain the corresponding model.
                // that means the current parameter manager reloaded its file and lost the loaded values.
                if (currentLanguage.AsString() != newLanguage)
                {
                    string oldLanguage = currentLanguage.AsString();
                    if (dependenciesFilesByLangByProviderByModel.ContainsKey(oldLanguage))
                    {
                        foreach (KeyValuePair<string, Dictionary<string, Rule>> providerAndModel in dependenciesFilesByLangByProviderByModel[oldLanguage])
                        {
                            // The group id is the old language, an underscore, and the provider
                            // key up to its last '#'; for example, 1033 with TranslationsPm#cwns
                            // gives 1033_TranslationsPm.
                            string providerGroupId = oldLanguage + "_" + providerAndModel.Key.Substring(0, providerAndModel.Key.LastIndexOf("#"));
                            dependenciesEngine.UnloadDependenciesFromGroup(providerGroupId);

                            foreach (KeyValuePair<string, Rule> modelAndFile in providerAndModel.Value)
                            {
                                modelAndFile.Value.isLoaded = false;
                            }
                        }
                    }
                    
                }

                //Check on each models if the file to apply has to be reloaded.
                foreach (KeyValuePair<string, Dictionary<string, Rule>> providerAndRules in dependenciesFilesByLangByProviderByModel[newLanguage])
                {
                    // Rules skipped here are loaded later by OnModelLoaded once their model
                    // appears, but only for providers that are already mapped.
                    foreach (KeyValuePair<string, Rule> modelAndFile in providerAndRules.Value)
                    {
                        //If we already inserted the provider
                        if (parameterManagerPortMap.ContainsKey(providerAndRules.Key))
                        {
                            // and if we didn't apply this rule
                            if (!modelAndFile.Value.isLoaded)
                            {
                                // and the model is already loaded, the file can be applied.
                                if (parameterManagerPortMap[providerAndRules.Key].GetModel(modelAndFile.Value.modelName) != null)
                                {
                                    dependenciesEngine.LoadDependenciesFile(modelAndFile.Value.fileName, true);
                                    modelAndFile.Value.isLoaded = true;
                                }
                                else
                                {
                                    Debug.WriteLine("LanguageManager:ApplyTranslations :" + modelAndFile.Value.fileName + " unloaded");
                                }
                            }
                        }
                    }
                }

                guiCulturePort.ResumeUI();
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="languageId"></param>
        /// <param name="rulesBuffer"></param>
        public void AddTranslationsFromBuffer(int languageId, string rulesBuffer, string ownerId)
        {
            // A buffer is loaded only when the manager is active and the buffer's language is the
            // current one; otherwise it is dropped, not stored.
            if ( isStarted && currentLanguage.AsString() == languageId.ToString() )
            {
                guiCulturePort.SupendUI();
                dependenciesEngine.LoadDependencies(rulesBuffer, true, ownerId);
                guiCulturePort.ResumeUI();
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="rulesGroupId"></param>
        public void RemoveTranslation(string rulesGroupId)
        {
            // dependenciesEngine is null after DoRelease, and then the unload is skipped.
            if (dependenciesEngine != null)
            {
                dependenciesEngine.UnloadDependenciesFromGroup(rulesGroupId);
            }
            // Every handler is removed before the map is cleared and rebuilt, because the rebuild
            // subscribes OnModelLoaded again for each port; without this step, surviving ports
            // would call it twice.
            foreach (IParametersManagerPort mappedPort in parameterManagerPortMap.Values)
            {
                mappedPort.ModelLoaded -= OnModelLoaded;
            }
            parameterManagerPortMap.Clear();
            RefreshParameterManagerPortMap();

            //When a provider (index 0) is deleted (PM destroyed), we need to delete all files corresponding to this provider
            foreach (KeyValuePair<string, Dictionary<string, Dictionary<string, Rule>>> langAndProviders in dependenciesFilesByLangByProviderByModel)
            {
                foreach (KeyValuePair<string, Dictionary<string, Rule>> providerAndModels in langAndProviders.Value)
                {
                    // Rules of providers whose parameters manager is gone are emptied rather than
                    // removed, so the dictionaries being enumerated keep their keys.
                    if (!parameterManagerPortMap.ContainsKey(providerAndModels.Key))
                    {
                        dependenciesFilesByLangByProviderByModel[langAndProviders.Key][providerAndModels.Key].Clear();
                    }
                }
            }

        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public string GetCurrentLanguageId()
        {
            return currentLanguage.AsString();
        }

        /// <summary>
        /// 
        /// </summary>
        public void Activate()
        {
            // Enables loading and applies any current-language rules registered so far; the null
            // check covers calls made before Initialize or after DoRelease.
            isStarted = true;
            if (currentLanguage != null)
            {
                ApplyTranslations(currentLanguage.AsString());
            }
        }
    }
}
