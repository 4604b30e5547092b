/*
 * Hosts the languages manager as an architecture brick. It creates the LanguagesManager in
 * Loading, restores and saves the current language id through XML saved data, and initializes the
 * manager with the consumed translations parameters manager, dependencies engine and GUI culture
 * port. Start and Stop are mapped to unpausing and pausing the manager. Each ILanguagesManager
 * member forwards unchanged to that one manager instance. Loading must run before any member uses
 * languagesManager, and LoadingData must run before Initializing if the saved language is to be
 * applied.
 */
using System.Xml;
using System.Diagnostics;
using System.Collections.Generic;

using ArchitectureLayer.Architecture;
using ArchitectureLayer.Architecture.Attributes;
using ArchitectureLayer.Architecture.ElementsProvider;
using ArchitectureLayer.Languages;

using DependenciesEngine;

using ParametersManager.Architecture;

namespace CommonDomain.LanguagesManager
{
    /// <summary>
    /// 
    /// </summary>
    public class LanguagesManagerBrick : Brick, ILanguagesManager, IAccessible
    {
        #region Brick data labels

        /// <summary>
        /// 
        /// </summary>
        private const string LM_SAVED_DATA_ROOT_NODE = "LanguagesSavedData";

        /// <summary>
        /// 
        /// </summary>
        private const string LM_SAVED_DATA_CURRENT_LANGUAGE = "current";

        #endregion

        #region consumed ports

        /// <summary>
        /// 
        /// </summary>
        private const string TRANSLATION_PM_PORT_ID = "TranslationsPm";

        /// <summary>
        /// 
        /// </summary>
        private const string DEPENDENCIES_ENGINE_PORT_ID = "DependenciesEngine";

        #endregion

        #region provided ports

        /// <summary>
        /// 
        /// </summary>
        private const string LANGUAGES_MANAGER_PORT_ID = "LanguagesManager";

        #endregion

        #region GUI Manager port

        /// <summary>
        /// 
        /// </summary>
        private const string GUI_MANAGER_PORT_ID = "GuiManager";

        #endregion

        #region Private members

        /// <summary>
        /// 
        /// </summary>
        private string savedLanguageId;

        /// <summary>
        /// 
        /// </summary>
        /// 
        [ConsumedPort(TRANSLATION_PM_PORT_ID, InitializationRequired.Yes)] 
        public IParametersManagerPort translationPm;

        /// <summary>
        /// 
        /// </summary>
        [ConsumedPort(DEPENDENCIES_ENGINE_PORT_ID, InitializationRequired.Yes)] 
        public IDependenciesEngine dependenciesEngine;

        /// <summary>
        /// 
        /// </summary>
        [ConsumedPort(GUI_MANAGER_PORT_ID, InitializationRequired.Yes)] 
        public GUIManager.Architecture.IGUICulturePort guiManager;

        /// <summary>
        /// 
        /// </summary>
        [ProvidedPort(LANGUAGES_MANAGER_PORT_ID)] 
        public LanguagesManager languagesManager;
        #endregion

        #region Public method

        /// <summary>
        /// 
        /// </summary>
        public LanguagesManagerBrick()
        {
            // Null means no saved language, and Initialize then keeps the attribute's own value.
            savedLanguageId = null;
        }

        /// <summary>
        /// 
        /// </summary>
        protected override void Initializing()
        {
            // The three consumed ports must be bound by now; these checks run only in debug
            // builds.
            Debug.Assert(translationPm != null);
            Debug.Assert(dependenciesEngine != null);
            Debug.Assert(guiManager != null);

            // A saved id set by LoadingData overrides the attribute value inside Initialize,
            // before the manager parses that value as the current language.
            languagesManager.Initialize(translationPm, dependenciesEngine, savedLanguageId, guiManager);
            // Registers the translations parameters manager with the engine as an attribute
            // provider, after the manager has read its current-language attribute.
            dependenciesEngine.RegisterAttributeProvider(this.translationPm);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="dataElement"></param>
        protected override void LoadingData(XmlElement dataElement)
        {
            // Expects a LanguagesSavedData child with a current attribute, as Saving writes it.
            // GetAttribute returns an empty string when the attribute is missing, which the last
            // assertion catches in debug builds; a missing child yields null here, and the next
            // line then throws.
            XmlElement savedDataRootNode = dataElement[LM_SAVED_DATA_ROOT_NODE];
            Debug.Assert(savedDataRootNode != null);
            savedLanguageId = savedDataRootNode.GetAttribute(LM_SAVED_DATA_CURRENT_LANGUAGE);
            Debug.Assert(savedLanguageId != null);
            Debug.Assert(savedLanguageId != "");
        }

        /// <summary>
        /// 
        /// </summary>
        protected override void Releasing()
        {
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="savedDataElement"></param>
        protected override void Saving(XmlElement savedDataElement)
        {
            // Writes the shape LoadingData reads: a LanguagesSavedData child whose current
            // attribute holds the manager's current id, for example current="1036".
            string currLangId = languagesManager.GetCurrentLanguageId();

            XmlElement xmlSavedDataElement = savedDataElement.OwnerDocument.CreateElement(LM_SAVED_DATA_ROOT_NODE);
            xmlSavedDataElement.SetAttribute(LM_SAVED_DATA_CURRENT_LANGUAGE, currLangId);
            savedDataElement.AppendChild(xmlSavedDataElement);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="consumedPortId"></param>
        /// <param name="releasingFunctionalPort"></param>
        protected override void PortReleasing(string consumedPortId, IFunctionalPort releasingFunctionalPort)
        {
            
        }

        /// <summary>
        /// 
        /// </summary>
        public override void BeforeRelease()
        {
        }

        /// <summary>
        /// 
        /// </summary>
        public override void Start()
        {
            // Unpausing replays any language change requested while stopped; it does not call
            // Activate, so rule loading stays off until Activate is called.
            languagesManager.Pause(false);
        }

        /// <summary>
        /// 
        /// </summary>
        public override void Stop()
        {
            // Pausing also deactivates the manager, so rule loading stops and later language
            // requests are held as pending.
            languagesManager.Pause(true);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="elementContext"></param>
        protected override void OnLoadContext(XmlElement elementContext)
        {
        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="domainId"></param>
        /// <param name="addedInformations"></param>
        /// <param name="removedInformations"></param>
        protected override void DomainInformationsListChanged(string domainId, List<string> addedInformations, List<string> removedInformations)
        {
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="addedRemoteDomainId"></param>
        /// <param name="addedRemoteDomainInformationsList"></param>
        protected override void RemoteDomainAdded(string addedRemoteDomainId, List<string> addedRemoteDomainInformationsList)
        {
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="removedRemoteDomainId"></param>
        protected override void RemoteDomainRemoved(string removedRemoteDomainId)
        {
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="architectureElementConfiguration"></param>
        protected override void Loading(XmlDocument architectureElementConfiguration)
        {
            // The manager is created here, and the provided-port field and the forwarding members
            // below rely on it, so Loading must come first.
            languagesManager = new LanguagesManager(this, base.kernel);
        }
        #endregion
        
        #region Private methods

        /// <summary>
        /// 
        /// </summary>
        /// <param name="consumedPortId"></param>
        /// <param name="initializedFunctionalPort"></param>
        protected override void PortInitialized(string consumedPortId, IFunctionalPort initializedFunctionalPort)
        {
        }

        #endregion

        #region ILanguagesManager Members

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public IEnumerable<int> GetSupportedLanguages()
        {
            // Forwarded one-to-one, so the manager's paused and inactive states apply to callers
            // of the brick as well.
            return languagesManager.GetSupportedLanguages();
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="languageId"></param>
        public void SetCurrentLanguage(int languageId)
        {
            languagesManager.SetCurrentLanguage(languageId);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="ownerId"></param>
        /// <param name="rulesPath"></param>
        public void AddTranslationsFromFiles(string ownerId, string[] rulesPath)
        {
            languagesManager.AddTranslationsFromFiles(ownerId, rulesPath);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="languageId"></param>
        /// <param name="rulesBuffer"></param>
        public void AddTranslationsFromBuffer(int languageId, string rulesBuffer, string ownerId)
        {
            languagesManager.AddTranslationsFromBuffer(languageId, rulesBuffer, ownerId);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="ownerId"></param>
        public void RemoveTranslation(string ownerId)
        {
            languagesManager.RemoveTranslation(ownerId);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public string GetCurrentLanguageId()
        {
            return languagesManager.GetCurrentLanguageId();
        }

        /// <summary>
        /// 
        /// </summary>
        public void Activate()
        {
            // Activate sets the manager's started flag, which Start alone leaves unset.
            languagesManager.Activate();
        }

        #endregion        
    }
}
