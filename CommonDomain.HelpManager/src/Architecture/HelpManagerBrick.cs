/*
 * An architecture brick that loads help data and answers help lookups through its provided port.
 * RegisterHelpBrick loads the help model into the consumed parameters port, builds a HelpAccessor
 * from that model and from the help menu XML, and records the owner id. GetHelpData later reads
 * the current language, resolves the sub device and topic from a display id, and packs path,
 * navigation type, context and MIME type into an array. Loading must run first so that the port
 * exists, and registration must come before lookups, because GetHelpData returns null while no
 * accessor is held. UnRegisterHelp drops the accessor.
 */
using System;
using System.Collections.Generic;
using ArchitectureLayer.Architecture;
using ArchitectureLayer.Architecture.Attributes;
using ParametersManager.Architecture;
using CommonDomain.HelpManager.Common;
using CommonDomain.HelpManager.Descriptors;
using System.Xml;
using System.Diagnostics;
using ArchitectureLayer.Services;
using System.Linq;
using ArchitectureLayer.Languages;


namespace CommonDomain.HelpManager.Architecture
{
    public class HelpManagerBrick : Brick
    {
        #region Member Variables

        /// <summary>
        /// Holds all parsed help tables. It is created lazily on the first registration, reused by
        /// later ones, and cleared by UnRegisterHelp.
        /// </summary>
        HelpAccessor objHelpAccessor = null;
        IParametersManagerPort extraDataParametersManager = null;

        #endregion

        #region Consumed and Required ports
        /// <summary>
        /// The parameters manager used to load and fetch the help model; its port id matches
        /// Constants._PARAMETER_MANAGER_PORT_ID.
        /// </summary>
        [ConsumedPort("HelpBrickPm", InitializationRequired.Yes)]
        public IParametersManagerPort parameterPort;

        #endregion

        #region Provided Ports

        /// <summary>
        /// Set in Loading; callers reach RegisterHelpBrick and GetHelpData through it.
        /// </summary>
        [ProvidedPort("HelpManagerPort")]
        public IHelpManagerPort iHelpManagerPort;

        #endregion

        // Methods
        #region Port Methods

        private string OwnerID;
        /// <summary>
        /// Each call overwrites OwnerID, so GetHelpData always looks up tables under the most
        /// recently registered owner. The menu XML is used only when HelpXmlBuffer is non-empty. A
        /// repeated registration adds into the same accessor, where a configuration or device id
        /// that is already present makes Dictionary.Add throw.
        /// </summary>
        public void RegisterHelpBrick(IArchitectureElement owner, string HelpXmlBuffer, string HelpMenuXmlBuffer)
        {
            if (this.objHelpAccessor == null)
            {
                this.objHelpAccessor = new HelpAccessor();
            }

            Debug.Assert(!String.IsNullOrEmpty(HelpXmlBuffer));
            OwnerID = owner.Id;
            if (!String.IsNullOrEmpty(HelpXmlBuffer))
            {
                Debug.Assert(parameterPort != null);

                if (parameterPort != null)
                {
                    parameterPort.LoadModelFromResource(HelpXmlBuffer, null);
                    // Reads back the model under the id "Help"; GetHelpData later looks up the
                    // configurations in it by owner id.
                    this.objHelpAccessor.InitializeHelpParameters(this.parameterPort.GetModel(Constants._HELPMODEL_ID));
                    XmlDocument doc = new XmlDocument();
                    // With no resolver, external entities and DTDs referenced by the menu XML are
                    // not fetched.
                    doc.XmlResolver = null;
                    doc.LoadXml(HelpMenuXmlBuffer);
                    // The menu is serialized back to text and parsed again inside the accessor.
                    this.objHelpAccessor.InitializeHelpMenu(doc.OuterXml);
                }
                else
                {
                    // Reached in release builds, where the assert above is compiled out; the error
                    // goes to the kernel's services manager.
                    Notify(ErrorLevel.Error, new ArgumentNullException(Constants._EXCEPTION_PARAMETERPORT).Message);
                }
            }
        }

        internal void UnRegisterHelp(IArchitectureElement owner)
        {
            // The owner argument is not consulted: all help tables are dropped, and GetHelpData
            // returns null until the next registration.
            this.objHelpAccessor = null;
        }

        void iHelpManagerPort_HelpManualActionEvents(string TopicId)
        {
        }

        /// <summary>
        /// provides the Help Data From xml required to display random help
        /// </summary>
        /// <param name="displayID"></param>
        /// <returns></returns>
        public object[] GetHelpData(string displayID)
        {
            // The slots are 0 path, 1 navigation type, 2 help context and 3 MIME type; all four
            // stay null when no localized info matches.
            object[] helpData = new object[4];
  
                if (this.objHelpAccessor == null)
                {
                    return null;
                }
                // The language must be set before the calls below, because both the sub device
                // lookup and the id rewrite read it.
                objHelpAccessor.SetCurrentLanguage(GetCurrentLanguageSet());
                // The sub device id comes from the original display id, before its language part
                // is replaced; for example, "Pump::Start::1031" gives "Pump".
                string deviceId = objHelpAccessor.GetSubDeviceId(displayID);
                // The owner id keys the top menu device and the first id part keys its sub device;
                // a null result leaves the array empty.
                ILocalizedInfo info = objHelpAccessor.GetSubDeviceHelpPath(OwnerID, deviceId);
                // With current language 1033, "Pump::Start::1031" becomes "Pump::Start::1033",
                // which is the key searched in the owner's configuration.
                displayID = objHelpAccessor.ChangeIdToCurrentLanguage(displayID);

                if (info != null)
                {
                    helpData[0] = info.Path;
                    // Overwritten by GetHelpContext, which itself falls back to the topic id type
                    // when no entry matches.
                    UInt32 navigationType = Constants._NAVIGATION_TYPE_TOPICID;
                    string helpContext = objHelpAccessor.GetHelpContext(OwnerID, displayID, out navigationType);
                    helpData[1] = navigationType;
                    helpData[2] = helpContext;
                    helpData[3] = info.MimeType;
                }    
            return helpData;
        }

        private string GetCurrentLanguageSet()
        {
            // This fallback is used unless exactly one languages manager is found.
            string LCID = "1033";
            //Retrieve the LCID of the current language from SLM
            IList<ILanguagesManager> logManagerList = kernel.ElementsProvider.GetElements<ILanguagesManager>();
            if (logManagerList.Count == 1)//There should be only 1 SLM.
            {
                LCID = logManagerList[0].GetCurrentLanguageId();
            }
            return LCID;
        }
        #endregion

        #region Brick methods

        protected override void Loading(XmlDocument architectureElementConfiguration)
        {
            iHelpManagerPort = new HelpManagerPort(this);
            // The handler is empty, so DisplayManualHelp always finds a listener and the topic id
            // is discarded.
            iHelpManagerPort.HelpManualActionEvents += new Delegates.HelpManualActionHandler(iHelpManagerPort_HelpManualActionEvents);
        }

        protected override void Initializing() { }

        protected override void LoadingData(XmlElement dataElement) { }

        protected override void Releasing()
        {
            // A new delegate instance still removes the earlier one, because delegates compare
            // equal by target and method.
            iHelpManagerPort.HelpManualActionEvents -= new Delegates.HelpManualActionHandler(iHelpManagerPort_HelpManualActionEvents);
        }

        protected override void Saving(XmlElement savedDataElement) { }

        protected override void PortReleasing(string consumedPortId, IFunctionalPort releasingFunctionalPort) { }

        protected override void PortInitialized(string consumedPortId, IFunctionalPort initializedFunctionalPort)
        {

        }
        protected override void DomainInformationsListChanged(string domainId, List<string> addedInformations, List<string> removedInformations) { }

        protected override void RemoteDomainAdded(string addedRemoteDomainId, List<string> addedRemoteDomainInformationsList) { }

        protected override void RemoteDomainRemoved(string removedRemoteDomainId) { }

        public override void BeforeRelease()
        {
        }

        public override void Start() { }

        public override void Stop() { }
        protected override void OnLoadContext(XmlElement elementContext) { }
        #endregion

        #region Private Methods

        private void Notify(ErrorLevel errorLevel, string message)
        {
            kernel.ServicesManager.NotifyError(errorLevel, message);
        }

        #endregion
    }
}
