  /*
   * Loads protocol classes from the DLLs in a folder named by the brick configuration, groups them
   * into chains keyed by their physical protocol, and routes each service, connect, disconnect and
   * abort call to the top protocol of the selected chain. Loading reads the folder and creates the
   * port. Initializing then instantiates the protocols, registers the chains read from
   * kernel.ReadPS3DBValue and applies any saved data, in that order. SetWorkingPhysicalProtocol
   * picks a chain, and a counter lock lets RequestToReleaseProtocol refuse new service calls.
   * Saving and LoadingData keep each protocol's own data as text under a ProtocolManager element.
   */
  using System;
using System.Xml;
using System.Collections.Generic;
using System.Text;
using System.Diagnostics;
using System.Threading;
using ArchitectureLayer.Architecture;
using ArchitectureLayer.Architecture.Attributes;
using System.Xml.Schema;
using System.IO;
using System.Reflection;
using RENLAVO.ProtMgr.Communication;
using Tools.Xml;

namespace RENLAVO.ProtMgr.Architecture
{
    /// <summary>
    /// Consumers reach this brick through ProtocolsManagerPort, which forwards every call here, so
    /// all state lives in the fields below.
    /// </summary>
    public class ProtocolsManagerBrick : Brick
    {

        #region TOOL FUNCTIONS
        #region Exceptions messages

        /// <summary>
        /// GetProtocolsFromFolder replaces %1 with the assembly, %2 with the DLL path and %3 with
        /// the loader's message.
        /// </summary>
        internal const string _EXCEPTION_ASSEMBLYGETTYPES =
            "Exception while trying to get types from assembly '%1' from file '%2' (%3)";
        #endregion
        #endregion

        /// <summary>
        /// Saving puts this in front of each protocol Id to name that protocol's element, and
        /// ApplyLoadedData strips it again, so both must use the same prefix.
        /// </summary>
        const string SAVE_PREFIX = "protocol_";

        #region vars

        uint i = 0;

        #region Ports
        /// Ports declaration
        /// The ports are linked to ArchitectureLayer.Architecture.FunctionalPort class
        /// Have only to be declared, instantiate et associate to Brick object is done in XML
        /// The ProvidedPort attribute allow to create the port in the Factory object
        /// Ports can be obtained in a brick object by the methods :
        /// ArchitectureLayer.Architecture.FunctionalPort GetProvidedPort(string portId);
        /// ArchitectureLayer.Architecture.FunctionalPort GetRequiredPort(string portId);
        /// and IList<FunctionalPort> GetProvidedPorts();
        /// and IList<FunctionalPort> GetRequiredPorts();
        /// And obtained from the IDranodorKernel with :
        /// Brick consumedPortProvidingBrick = kernel.GetBrickFromProvidedPort(providedPort);
        /// Then : consumedPortProvidingBrick.GetProvidedPort(_providedPortIFaceInitOk);
        /// 
        

        [ProvidedPort("ProtocolsManager")]
        public ProtocolsManagerPort protocolsManagerPort;

        #endregion

        /// <summary>
        /// Holds only protocols that are the physical end of a registered chain, keyed by lowercase
        /// id; it always has the same keys as protocolsChains.
        /// </summary>
        readonly Dictionary<string, PhysicalProtocol> physicalProtocols = new Dictionary<string,PhysicalProtocol>();
        /// <summary>
        /// Every protocol instance loaded from the folder, keyed by lowercase Id; chain
        /// registration and LinkProtocols look protocols up here.
        /// </summary>
        readonly Dictionary<string, Protocol> protocols = new Dictionary<string,Protocol>();
        /// <summary>
        /// Both stay null until SetWorkingPhysicalProtocol succeeds with a known id; the active
        /// protocol is the chain's top protocol and receives service calls.
        /// </summary>
        PhysicalProtocol workingPhysicalProtocol = null;
        Protocol activeParentProtocol = null;
        string loadProtocolsFolder = null;

        readonly Dictionary<string, ProtocolsChainModel> protocolsChains = new Dictionary<string,ProtocolsChainModel>();

        /// <summary>
        /// Number of ExecuteCommunicationService calls currently running; RequestToReleaseProtocol
        /// succeeds only when it is zero.
        /// </summary>
        uint protocolLockCpt = 0;
        /// <summary>
        /// Once set, LockProtocol refuses every call until SetWorkingPhysicalProtocol selects a
        /// known chain.
        /// </summary>
        bool protocolReleaseRequest = false;
        string lastErrorCode = null;
        string lastError = null;
        string lastErrorDescription = string.Empty;
        /// <summary>
        /// Set only from outside through IsInTimeout/SetTimeoutFlag; while true, both Connect
        /// overloads return null without calling any protocol.
        /// </summary>
        bool timeoutOccured = false;

        /// <summary>
        /// Set at the end of Initializing so LoadingData knows whether protocols exist yet to
        /// receive saved data.
        /// </summary>
        bool initialised = false;

        /// <summary>
        /// Saved ProtocolManager element kept between LoadingData and ApplyLoadedData; cleared
        /// after it is applied.
        /// </summary>
        XmlElement loadedData = null;
        #endregion

        #region getters/setters

        /// <summary>
        /// Gets the isInTimeout value.
        /// </summary>
        public bool IsInTimeout
        {
            get { return timeoutOccured; }
            set { timeoutOccured = value; }
        }

        /// <summary>
        /// Gets the lastErrorCode value.
        /// </summary>
        public string LastErrorCode
        {
            get { return lastErrorCode; }
            set { lastErrorCode = value; }
        }

        /// <summary>
        /// Gets the lastError value.
        /// </summary>
        public string LastError
        {
            get { return lastError; }
            set { lastError = value; }
        }

        /// <summary>
        /// Gets the lastErrorDescription value.
        /// </summary>
        public string LastErrorDescription
        {
            get { return lastErrorDescription; }
            set { lastErrorDescription = value; }
        }

        /// <summary>
        /// Gets the loadProtocolsFolder value.
        /// </summary>
        public string LoadProtocolsFolder
        {
            get { return loadProtocolsFolder; }
        }

        #endregion

        #region constructor/destructor

        /// <summary>
        /// Bricks are smart components whose overall architecture is defined in a XML file. An graph of connection 
        /// is set up between instances and port  references. No explicit links is requested
        /// When the constructor is executed, those links are not available. All initialisation work must be done in 
        /// the Initialising method
        /// Brick constructor is executed withXMLConfig implementation. See buildingblocks.config for exemple.
        /// </summary>
        public ProtocolsManagerBrick()
        {
        }
        #endregion



        #region protocols

        /// <summary>
        /// Gets the protocols list from a given folder (contained in xml config file) .
        /// </summary>
        /// <returns>The protocols list.</returns>
        private IList<Protocol> GetProtocolsFromFolder()
        {
            // init
            List<Protocol> protocols = new List<Protocol>();

            // A missing folder yields an empty list, so no protocols are loaded and any chain
            // registration will find nothing.
            if (Directory.Exists(loadProtocolsFolder))
            {
                // get all informations about current loader
                DirectoryInfo protocolLocationFolderInfo = new DirectoryInfo(loadProtocolsFolder);
                // get files with dll extension from download folder
                FileInfo[] protocolModules = protocolLocationFolderInfo.GetFiles("*.dll");

                // loop in founded dll files...
                foreach (FileInfo module in protocolModules)
                {
                    string domainFileName = module.FullName;

                    // search if the assembly has already be loaded
                    Assembly protocolAssembly = null;
                    // An assembly already in the domain with the same full path is reused, so a
                    // DLL is never loaded a second time by LoadFrom.
                    Assembly[] loadedAssemblies = AppDomain.CurrentDomain.GetAssemblies();
                    foreach (Assembly loadedAssembly in loadedAssemblies)
                    {
                        // Stays empty for dynamic assemblies, whose Location throws, so they can
                        // never match a file path.
                        string loadedAssemblyFileName = "";

                        try
                        {
                            loadedAssemblyFileName = loadedAssembly.Location;
                        }
                        catch (NotSupportedException)
                        {
                            // exception in this catch is ok, because of dynamic
                            // assembly, which doesn't have location properties
                        }

                        if (loadedAssemblyFileName.Equals(domainFileName))
                        {
                            protocolAssembly = loadedAssembly;

                            break;
                        }
                    }

                    // load assembly
                    if (protocolAssembly == null)
                    {
                        protocolAssembly = Assembly.LoadFrom(domainFileName);
                    }

                    // search in assembly
                    Type[] types = null;

                    try
                    {
                        types = protocolAssembly.GetTypes();
                    }
                    catch (ReflectionTypeLoadException theReflectionTypeLoadException)
                    {
                        // A single unloadable type fails the whole scan with a message built from
                        // the template above.
                        throw new TypeLoadException(
                            _EXCEPTION_ASSEMBLYGETTYPES.Replace("%1", protocolAssembly.ToString()).Replace("%2", domainFileName).
                                                                Replace("%3", theReflectionTypeLoadException.Message));
                    }

                    // .. in types founded ..
                    foreach (Type type in types)
                    {
                        // .. if the type is an instanciable protocolDefinition implementation..
                        if ((typeof(Protocol).IsAssignableFrom(type) ||
                            typeof(PhysicalProtocol).IsAssignableFrom(type)) &&
                            !type.IsAbstract)
                        {
                            // ..create instance..
                            object[] constructorParameters = new object[2] {kernel, (object)this};
                            // Each protocol class must have a constructor taking the kernel and
                            // this brick, in that order.
                            object instance = protocolAssembly.CreateInstance(type.FullName, false, BindingFlags.Default,
                                                                              null, constructorParameters, null, null);
                            {
                                // ..and attach protocolDefinition to its domain
                                protocols.Add((Protocol)instance);
                            }
                        }
                    }
                }
            }
            // The local list shadows the protocols field; LoadProtocols copies it into the
            // dictionary.
            return protocols;
        }

        private void LoadProtocols()
        {
            IList<Protocol> modules = GetProtocolsFromFolder();
            string protocolId;
            foreach( Protocol p in modules)
            {
                // Ids are lowercased so lookups are case-insensitive; for a duplicate id the first
                // instance found is kept and later ones are dropped.
                protocolId = p.Id.ToLower();
                if (!protocols.ContainsKey(protocolId))
                    protocols.Add(protocolId, p);
            }
        }

        /// <param name="xmlProtocolsChains"></param>
        public void AddProtocolChains(string xmlProtocolsChains)
        {
            XmlReaderSettings readerSettings = null;

            // The schema path comes from the kernel data folder; with reader settings built from
            // it, the XML reader validates the input as it reads.
            string pathSchema = kernel.GetFullAbsoluteDataPath(null, @".\data\Schemas\DtmFmk\DeviceDomain\ProtocolsManager\ProtocolsChains.xsd");
            if (kernel != null)
            {
                readerSettings = kernel.FilesManager.BuildXmlReaderSettings(pathSchema,
                                                                          null);
            }

            StringReader sr = new StringReader(xmlProtocolsChains);
            XmlReader chainsReader = XmlReader.Create(sr, readerSettings);
            List<string> chain = null;
            chainsReader.ReadToFollowing("Chains");
            string id;
            XmlReader protocolDefinitionsReader = null;
            // Each Chain element gives one list of Protocol id attributes in document order; for
            // example Chains/Chain with Protocol ids A then B gives the list [A, B].
            while (chainsReader.ReadToFollowing("Chain"))
            {
                chain = new List<string>();
                protocolDefinitionsReader = chainsReader.ReadSubtree();
                while(protocolDefinitionsReader.ReadToFollowing("Protocol"))
                {
                    id = protocolDefinitionsReader.GetAttribute("id");
                    chain.Add(id);
                }
                AddOneProtocolsChain(chain);
            }
        }

        /// <summary>
        /// The chain model names its physical protocol; that protocol instance must already be in
        /// protocols, and the chain is stored under its lowercase Id. Dictionary.Add throws if the
        /// physical protocol already has a chain.
        /// </summary>
        private void AddOneProtocolsChain(IEnumerable<string> chain)
        {
            ProtocolsChainModel protChain = new ProtocolsChainModel(chain);
            Debug.Assert(!physicalProtocols.ContainsKey(protChain.PhysicalProtocol));
            Debug.Assert( protocols.ContainsKey(protChain.PhysicalProtocol));
            PhysicalProtocol physProtocol = (PhysicalProtocol)protocols[protChain.PhysicalProtocol];
            physicalProtocols.Add(physProtocol.Id.ToLower(), physProtocol);
            protocolsChains.Add(physProtocol.Id.ToLower(), protChain);
        }

        public void RemoveProtocolChains(string xmlProtocolsChains)
        {
            // These asserts hold only in debug builds; in release, removal proceeds even while a
            // chain is selected.
            Debug.Assert(activeParentProtocol == null);
            Debug.Assert(workingPhysicalProtocol == null);

            // Each Chain element here names only the physical protocol id in its physProtocolId
            // attribute, unlike the full chain format used by AddProtocolChains.
            string pathSchema = kernel.GetFullAbsoluteDataPath(null, @".\data\Schemas\DtmFmk\DeviceDomain\ProtocolsManager\ChainsToRemove.xsd");
            XmlReaderSettings readerSettings = kernel.FilesManager.BuildXmlReaderSettings(pathSchema, null);
            StringReader sr = new StringReader(xmlProtocolsChains);
            XmlReader chainsReader = XmlReader.Create(sr, readerSettings);
            chainsReader.ReadToFollowing("ChainsToRemove");
            while (chainsReader.ReadToFollowing("Chain"))
            {
                string physicalProtocol = chainsReader.GetAttribute("physProtocolId");
                RemoveOneProtocolChain(physicalProtocol);
            }
        }

        /// <summary>
        /// Only the chain and physical-protocol entries are removed; the protocol instances stay in
        /// protocols and can be reused by a later AddProtocolChains.
        /// </summary>
        private void RemoveOneProtocolChain(string lastProtocol)
        {
            lastProtocol = lastProtocol.ToLower();
            Debug.Assert(protocolsChains.ContainsKey(lastProtocol));
            Debug.Assert(physicalProtocols.ContainsKey(lastProtocol));
            physicalProtocols.Remove(lastProtocol);
            protocolsChains.Remove(lastProtocol);
        }

        public ICollection<string> GetPhysicalProtocolsList()
        {
            // Returns the dictionary's live key view, so callers see lowercase ids and later
            // additions or removals.
            return physicalProtocols.Keys;
        }

        /// <summary>
        /// Sets the working protocol.
        /// </summary>
        /// <param name="physicalProtocolId">The protocol id.</param>
        /// <returns>true if OK, false otherwise.</returns>
        public bool SetWorkingPhysicalProtocol(string physicalProtocolId)
        {
            bool retVal = false;

            // When the active top protocol differs from the working physical protocol, the current
            // working protocol's default connection is closed before the selection changes.
            if (activeParentProtocol != workingPhysicalProtocol)
            {
                // we switch the physical protocol : close communication
                workingPhysicalProtocol.CloseDefaultConnection();
            }
            // is the protocol id is null, the working protocol is reset
            if (physicalProtocolId == null || physicalProtocolId == string.Empty)
            {
                activeParentProtocol = null;
                workingPhysicalProtocol = null;
                retVal = true;
            }
            else
            {
                physicalProtocolId = physicalProtocolId.ToLower();
                // An unknown id returns false at once, before any lookup or flag change.
                if (!physicalProtocols.ContainsKey(physicalProtocolId))
                {
                    return retVal;
                }
                retVal = true;
                Debug.Assert(protocolsChains.ContainsKey(physicalProtocolId));

                // Selecting a chain clears any pending release request, so service calls are
                // accepted again.
                protocolReleaseRequest = false;
                ProtocolsChainModel chain = protocolsChains[physicalProtocolId];
                // The chain links its protocol instances from the full protocols dictionary before
                // the top protocol is taken as active.
                chain.LinkProtocols(protocols);
                workingPhysicalProtocol = physicalProtocols[physicalProtocolId];
                // The top protocol id reported by the chain is used as-is as a key into protocols.
                activeParentProtocol = protocols[chain.TopProtocol];
            }




            return retVal;
        }

        #endregion

        #region Communications

        public string GetWorkingPhysicalProtocol()
        {
            if (workingPhysicalProtocol != null)
            {
                return workingPhysicalProtocol.Id;
            }
            return null;
        }

        public string GetActiveProtocol()
        {
            if (activeParentProtocol != null)
            {
                return activeParentProtocol.Id;
            }
            return null;
        }

        /// <summary>
        /// Executes a communication service.
        /// </summary>
        /// <param name="serviceId">The identifier.</param>
        /// <param name="arguments">The arguments.</param>
        /// <returns></returns>
        public object[] ExecuteCommunicationService( string  serviceId, params object[] arguments)
        {
            i++;
            object[] results = null;
            Debug.WriteLineIf(Thread.CurrentThread.ManagedThreadId == 1, "Communication called from thread ! Timeout issue possible.");
            if (activeParentProtocol != null)
            {
                // With no active protocol or a refused lock the result is null; the lock count is
                // always given back in finally, even if the protocol throws.
                if (LockProtocol())
                {
                    try
                    {
                        results = activeParentProtocol.ExecuteCommunicationRequest( serviceId,arguments );
                    }
                    finally
                    {
                        ReleaseProtocolLock();
                    }
                }
            }
            return results;
        }

        public object[] ExecutePhysicalRequest(string serviceId, params object[] arguments)
        {
            // Goes straight to the working physical protocol, with no lock count and no
            // release-request check.
            return workingPhysicalProtocol.ExecuteCommunicationRequest(serviceId, arguments);
        }
        #region Connect/Disconnect
        /// <summary>
        /// Connects protocol according to given arguments.
        /// </summary>
        /// <param name="arguments">Protocol connection parameters.</param>
        /// <returns>null if OK, else the list of unconnected protocol.</returns>
        public object[] Connect(bool isPhysicalRequest, params object[] arguments)
        {
            // All connect, disconnect and abort calls share the same monitor as the lock counter
            // methods, so they run one at a time.
            lock (this)
            {
                object[] retVal = null;
                if (IsInTimeout==false)
                {
                    Debug.Assert(activeParentProtocol != null);
                    if (isPhysicalRequest)
                    {
                        // With isPhysicalRequest, only the last sub-protocol of the active chain
                        // is connected, not the whole stack.
                        PhysicalProtocol physicalProtocol = activeParentProtocol.GetLastSubProtocol();
                        retVal = physicalProtocol.Connect(arguments);
                    }
                    else
                    {
                        retVal = activeParentProtocol.Connect(arguments);
                    }
                }
                // A set timeout flag also gives null here, the same value the documentation gives
                // for a successful connect.
                return retVal;
            }
        }

        public object[] Connect(params object[] arguments)
        {
            lock (this)
            {
                object[] retVal = null;
                if (IsInTimeout == false)
                {
                    Debug.Assert(activeParentProtocol != null);
                    retVal = activeParentProtocol.Connect(arguments);
                }
                return retVal;
            }
        }
        /// <summary>
        /// Disconnects protocol according to given arguments.
        /// </summary>
        /// <param name="arguments">Protocol disconnection parameters.</param>
        /// <returns>null if OK, else the list of unconnected protocol</returns>
        public object[] Disconnect(bool isPhysicalRequest, params object[] arguments)
        {
            lock (this)
            {
                object[] retVal = null;

                Debug.Assert(activeParentProtocol != null);
                // Unlike Connect, disconnection is not skipped when the timeout flag is set.
                if (isPhysicalRequest)
                {
                    PhysicalProtocol physicalProtocol = activeParentProtocol.GetLastSubProtocol();
                    retVal = physicalProtocol.Disconnect(arguments);
                }
                else
                {
                    retVal = activeParentProtocol.Disconnect(arguments);
                }
                return retVal;
            }
        }
        /// <summary>
        /// Disconnects protocol according to given arguments.
        /// </summary>
        /// <param name="arguments">Protocol disconnection parameters.</param>
        /// <returns>null if OK, else the list of unconnected protocol</returns>
        public object[] Disconnect(params object[] arguments)
        {
            lock (this)
            {
                Debug.Assert(activeParentProtocol != null);
                return activeParentProtocol.Disconnect( arguments);
            }
        }



        #endregion

        public void Abort(params object[] arguments)
        {
            lock (this)
            {
                Debug.Assert(activeParentProtocol != null);
                activeParentProtocol.Abort(arguments);
            }
        }

        #endregion
        #region Migration Methodes
        protected override void Loading(System.Xml.XmlDocument architectureElementConfiguration)
        {
            const string RULES_CONFIG_NODE_NAME = "BrickDefinition";
            const string RULES_CONFIG_SCHEMA_LOCATION = @".\data\Schemas\DtmFmk\DeviceDomain\ProtocolsManager\ProtocolsManagerConfig.xsd";
            const string MODULES_SCHEMA_LOCATION = @".\data\Schemas\CommonFmk\ArchitectureLayer\modules.config.xsd";
            const string LOAD_PROTOCOLS_NODE_NAME = "LoadProtocolFolder";
            const string LOAD_PROTOCOLS_FOLDER_ATTRIBUTE_NAME = "folder";

            // The port is created here, before Initializing, so consumers can receive it during
            // port setup.
            protocolsManagerPort = new ProtocolsManagerPort(this);

            // validation du xml (via le schema) : la méthode _OnSchemaValidationFailed sera appelé en cas d'erreur
            // on ne fait pas le contrôle de la validité de la configuration si les fichiers zip des
            // ressources sont utilisées
            if (!Kernel.FilesManager.DataFolderZipped)
            {
                // ajout du schema du fichier XML
                architectureElementConfiguration.Schemas.Add(null, Kernel.GetFullAbsoluteDataPath(null,
                    MODULES_SCHEMA_LOCATION));


                // ajout du schema du fichier XML
                architectureElementConfiguration.Schemas.Add(null, Kernel.GetFullAbsoluteDataPath(null,
                    RULES_CONFIG_SCHEMA_LOCATION));

                // validation
                architectureElementConfiguration.Validate(_OnSchemaValidationFailed);
            }
            // Only the first BrickDefinition child and, inside it, the first LoadProtocolFolder
            // child are read; the folder attribute is resolved against the binary path.
            foreach (XmlNode childNode in architectureElementConfiguration.ChildNodes)
            {
                if (childNode.Name == RULES_CONFIG_NODE_NAME)
                {
                    XmlNode brickDefinition = childNode;
                    XmlNode loadProtocolsNode;
                    foreach (XmlNode brickDefinitionChildNode in brickDefinition.ChildNodes)
                    {
                        if (brickDefinitionChildNode.Name == LOAD_PROTOCOLS_NODE_NAME)
                        {
                            loadProtocolsNode = brickDefinitionChildNode;
                            string loadProtocolsFolderFromConfig = loadProtocolsNode.Attributes[LOAD_PROTOCOLS_FOLDER_ATTRIBUTE_NAME].Value;
                            loadProtocolsFolder = kernel.GetFullAbsoluteBinPath(loadProtocolsFolderFromConfig);
                            break;
                        }
                    }
                    break;
                }
            }
            Debug.Assert(loadProtocolsFolder != null);
        }

        protected override void Initializing()
        {
            // Order matters: chains look up protocols that must already be loaded, and saved data
            // can only go to protocols that exist.
            LoadProtocols();
            string pifStr = LoadProtocolChainsFromDB();
            AddProtocolChains(pifStr);
            ApplyLoadedData();
            initialised = true;
        }

        private void ApplyLoadedData()
        {
            // For example, an element named protocol_Abc has the 9-character prefix removed and
            // gives the key abc, which is then looked up in protocols.
            int savePrefixLen = SAVE_PREFIX.Length;
            if (loadedData != null)
            {
                string protId;
                Protocol prot;
                foreach (XmlElement elt in loadedData.ChildNodes)
                {
                    protId = elt.Name;
                    if (protId.StartsWith(SAVE_PREFIX))
                    {
                        protId = protId.Substring(savePrefixLen, protId.Length - savePrefixLen).ToLower();
                        // Saved elements whose protocol is no longer loaded, or without the
                        // prefix, are ignored.
                        if (protocols.ContainsKey(protId))
                        {
                            prot = protocols[protId];
                            prot.LoadSavedData(elt.InnerText);
                        }
                    }
                }

                // Cleared so the same saved data is never applied twice.
                loadedData = null;
            }
        }

        private string LoadProtocolChainsFromDB()
        {
            return kernel.ReadPS3DBValue(@"Protocols\Chains");
        }

        protected override void LoadingData(System.Xml.XmlElement dataElement)
        {
            XmlElement protocolManagerElement = null;
            // for each saved element
            foreach (XmlElement elt in dataElement.ChildNodes)
            {
                // Only the first ProtocolManager child is kept.
                if (elt.Name == "ProtocolManager")
                {
                    protocolManagerElement = elt;
                    break;
                }
            }
            Debug.Assert(protocolManagerElement != null);
            loadedData = protocolManagerElement;
            
            // Before Initializing, the element is only stored and Initializing applies it;
            // afterwards it is applied at once.
            if (initialised)
                ApplyLoadedData();
        }

        protected override void Releasing()
        {
        }

        protected override void Saving(System.Xml.XmlElement savedDataElement)
        {
            XmlDocument doc = savedDataElement.OwnerDocument;
            XmlElement protocolMgrElt = doc.CreateElement("ProtocolManager");
            savedDataElement.AppendChild(protocolMgrElt);
            string savedData;
            foreach (Protocol prot in protocols.Values)
            {
                savedData = prot.GetDataToSave();
                // The element name uses the Id's original case; ApplyLoadedData lowercases it when
                // reading back.
                XmlElement eltToSave = doc.CreateElement(SAVE_PREFIX + prot.Id);
                eltToSave.InnerText = savedData;
                protocolMgrElt.AppendChild(eltToSave);
            }
        }


        #region PortsInitialization
        #endregion
        protected override void PortReleasing(string consumedPortId, IFunctionalPort releasingFunctionalPort)
        {
        }

        protected override void DomainInformationsListChanged(string domainId, List<string> addedInformations, List<string> removedInformations)
        {

        }
        protected override void RemoteDomainAdded(string addedRemoteDomainId, List<string> addedRemoteDomainInformationsList)
        {
        }

        protected override void RemoteDomainRemoved(string removedRemoteDomainId)
        {
        }

        #region implementation


        public override void BeforeRelease()
        {
        }

        /// <summary>
        /// Method called when the Brick is started
        /// </summary>
        public override void Start()
        {
        }

        /// <summary>
        /// Method called when the Brick is stopped
        /// </summary>
        public override void Stop()
        {
        }



        #endregion
        #endregion
        #region unused
        protected override void OnLoadContext(System.Xml.XmlElement architectureElementConfiguration)
        {
            Debug.Assert(architectureElementConfiguration.ChildNodes.Count == 0);
        }

        protected override void PortInitialized(string consumedPortId, IFunctionalPort initializedFunctionalPort)
        {
        }

        #endregion





        #region TOOL FUNCTIONS

        #region Configuration loading

        /// <summary>
        /// Méthode appelée lorsque la validation du XML échoue
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void _OnSchemaValidationFailed(object sender, ValidationEventArgs e)
        {
            throw new XmlSchemaValidationException("Error occurred while parsing XML buffer : " + e.Exception);
        }
        #endregion
        #endregion

        #region Coms

        /// <summary>
        /// Counts one more user unless a release was requested; the return value tells the caller
        /// whether it may proceed and must later call ReleaseProtocolLock.
        /// </summary>
        public bool LockProtocol()
        {
            lock(this)
            {
                if (protocolReleaseRequest == false)
                {
                    protocolLockCpt++;
                }
                return protocolReleaseRequest == false;
            }
        }

        public void ReleaseProtocolLock()
        {
            lock (this)
            {
                // The counter never goes below zero, so an extra release is ignored.
                if (protocolLockCpt != 0)
                {
                    protocolLockCpt--;
                }
            }
        }

        /// <summary>
        /// Example: with two service calls running the count is 2 and this returns false; once both
        /// release it is 0, this returns true, and later ExecuteCommunicationService calls return
        /// null.
        /// </summary>
        public bool RequestToReleaseProtocol()
        {
            bool retVal;
            lock (this)
            {
                if (protocolLockCpt == 0)
                {
                    protocolReleaseRequest = true;
                    retVal = true;
                }
                else
                {
                    retVal = false;
                }
            }
            return retVal;
        }

        public string GetLastErrorCode()
        {
            return lastErrorCode;
        }

        public string GetLastError()
        {
            return lastError;
        }

        public string GetLastErrorDescription()
        {
            return lastErrorDescription;
        }


        public void SetUserConnectionInfo(string connectionInfoBuffer)
        {
            XmlReader reader = Tools.Xml.Reading.CreateXmlReader(connectionInfoBuffer,true,true,true);
            // The first node must carry a protocolId attribute naming a registered physical
            // protocol, matched case-insensitively.
            reader.Read();
            // get protocol id
            string protocolId = reader.GetAttribute("protocolId");
            Debug.Assert(protocolId != null);
            Debug.Assert(protocolId != string.Empty);

            protocolId = protocolId.ToLower();

            Debug.Assert(physicalProtocols.ContainsKey(protocolId));
           // Moves the reader back from the attribute to its element so the protocol reads from
           // the element itself.
           reader.MoveToElement();

            physicalProtocols[protocolId].SetUserConnectionInfo(reader);
        }

        public string GetUserConnectionInfoAsString()
        {
            Debug.Assert(physicalProtocols != null);
            StringBuilder sb = new StringBuilder();
            XmlWriter wrtr = Tools.Xml.Writing.CreateXmlWriter(true, true, sb);
            // Writes one Protocol element per registered physical protocol under a
            // UserConnectionInfo root; each protocol's XML text is inserted raw, without escaping.
            Tools.Xml.Writing.StartBuffer(wrtr, "UserConnectionInfo", null);

            string connInfoBuffer = null;
            foreach (PhysicalProtocol p in physicalProtocols.Values)
            {
                connInfoBuffer = p.GetUserConnectionInfoAsXml();
                wrtr.WriteStartElement("Protocol");
                wrtr.WriteAttributeString("id", p.Id);
                wrtr.WriteRaw(connInfoBuffer);
                wrtr.WriteEndElement();
            }
            Tools.Xml.Writing.CloseBuffer(wrtr);
            return sb.ToString();
        }

        public object[] GetUserConnectionInfoAsObjects()
        {
            Debug.Assert(workingPhysicalProtocol != null);
            // Only the working physical protocol is asked, so a chain must have been selected
            // first.
            return workingPhysicalProtocol.GetUserConnectionInfoAsObjects();
        }
        #endregion
    }
}
