/*
 * Builds a set of architecture elements from an XML topology, connects their consumed ports to
 * provided ports of other elements, and computes an initialization order in which each element
 * follows the elements it depends on. LoadModulesTopology creates the elements and hands this
 * manager to each one as owner. It then runs BuildExternalLinks and BuildInitializationList, which
 * read the port and dependency registries filled through the public Register methods, so those
 * registries must be populated by then. LoadModulesContext and LoadModulesData then give each
 * element its context and saved data. Both compare the document name with the id read from a
 * static topology, and saved data first passes through version converters. Extra elements can be
 * loaded or unloaded at runtime under a state condition, and SaveModulesData writes only the
 * statically loaded elements as compressed XML.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Schema;
using ArchitectureLayer.Architecture.Serialization;
using ArchitectureLayer.Architecture.Shared;
using ArchitectureLayer.Architecture.States;
using ArchitectureLayer.Services;
using CommonTools;
using CommonTools.IO;


namespace ArchitectureLayer.Architecture
{
    /// <summary>
    /// Acts both as the manager of the loaded elements and as the owner object passed to each
    /// element's Load, so elements reach the registration and error-notification methods through
    /// this instance.
    /// </summary>
    internal class ModulesManager : IModulesManager, IArchitectureElementOwner
    {


        #region Fields

        /// <summary>
        /// Set by the constructor and cleared by Release; used for path resolution, file loading,
        /// the states manager and fatal error reporting.
        /// </summary>
        private IKernel kernel;
        /// <summary>
        /// Taken from the name attribute of a static topology. LoadModulesContext and
        /// LoadModulesData reject documents whose root name differs from it, and it is written back
        /// by SaveModulesData.
        /// </summary>
        private String id;


        /// <summary>
        /// Built only when a static topology is loaded; LoadModulesData asks it for the chain of
        /// converters that starts at the saved compatibility version.
        /// </summary>
        private SerializationConverterInformationsList converterInformations;

        /// <summary>
        /// Message templates use %1 to %5 placeholders, each filled with String.Replace before the
        /// exception is thrown.
        /// </summary>
        private const String _EXCEPTION_MODULESTOPOLOGY_NO_MODULE = "Modules topology does not contain modules";
        private const String _EXCEPTION_MODULE_ALREADY_LOADED = "Module (%1) is already loaded.";
        private const String _EXCEPTION_MODULE_DOES_NOT_EXIST = "Module (%1) does not exist";
        private const String _EXCEPTION_MODULES_DO_NOT_EXIST = "Modules (%1) do not exist";
        private const String _EXCEPTION_BAD_LINK_DEFINITION = "Module.config does not contain valid link definition (%1).";
        private const String _EXCEPTION_INVALID_LINK = "Module (%1) invalid link : %2/%3 ==> %4/%5";
        private const String _EXCEPTION_CIRCULAR_DEPENDENCY = "Circular dependency detected : %1";
        private const String _EXCEPTION_INCOMPATIBLE_DEPENDENCY = "Incompatible initialization sequence detected : at least between %1 and %2";
        private const String _EXCEPTION_KERNEL_CONTEXT_CORRUPTED = "Kernel.context corrupted (%1)";
        private const String _EXCEPTION_WRONG_KERNEL_CONTEXT = "Wrong kernel.context name (%1 instead of %2)";
        private const String _EXCEPTION_UNKNOWN_MODULEID = "Kernel.context : unknown moduleId (%1)";
        private const String _EXCEPTION_SAVEDDATA_CORRUPTED = "SavedData corrupted (%1)";
        private const String _EXCEPTION_WRONG_SAVEDDATA = "Wrong SavedData name (%1 instead of %2)";
        private const String _EXCEPTION_SAVEDDATA_VERSION_TOO_BIG = "SavedData version (%1) is greater than the  supported version(%2)";
        private const String _EXCEPTION_CONVERSION_CANCELED = "SavedData : canceled conversion from version %1 to version %2 (%3)";
        private const String _EXCEPTION_SAVEDDATA_UNKNOWN_MODULEID = "SavedData : unknown moduleId (%1)";

        private const String _STATICTOPOLOGY_ELEMENT_NAME = "StaticTopology";
        private const String _DYNAMICTOPOLOGY_ELEMENT_NAME = "DynamicTopology";
        /// <summary>
        /// An XPath starting with // searches the whole owning document, not only the descendants
        /// of the node it is evaluated on.
        /// </summary>
        private const String _MODULE_ELEMENTS_XPATH = "//Modules/Module";
        private const String _MODULE_ID_ATTRIBUTE_NAME = "id";
        private const String _MODULE_CONFIG_PATH_ATTRIBUTE_NAME = "module.config";
        private const String _LOADEDFROM_ELEMENTS_XPATH = "//ModuleDefinition/LoadedFrom";
        public const String _LOADEDFROM_TYPE_ATTRIBUTE_NAME = "type";
        public const String _LOADEDFROM_ASSEMBLYPATH_ATTRIBUTE_NAME = "assemblyPath";

        private const String _LINK_ELEMENTS_XPATH = "//Links/Link";
        private const String _PROVIDEDPORT_ELEMENT_NAME = "ProvidedPort";
        private const String _CONSUMEDPORT_ELEMENT_NAME = "ConsumedPort";
        private const String _PORT_OWNERID_ATTRIBUTE_NAME = "ownerId";
        private const String _PORT_FUNCTIONALPORTID_ATTRIBUTE_NAME = "functionalPortId";

        private const String _CONTEXT_ELEMENT_NAME = "Context";
        private const String _MODULECONTEXT_ELEMENTS_XPATH = "//Context/ModuleContext";
        private const String _MODULECONTEXT_NAME_ATTRIBUTE_NAME = "name";
        private const String _MODULECONTEXT_MODULEID_ATTRIBUTE_NAME = "moduleId";

        private const String _SAVEDDATA_ELEMENT_NAME = "SavedData";
        public const String _ZIPSAVEDDATA_ELEMENT_NAME = "ZippedSavedData";
        private const String _SAVEDDATA_NAME_ATTRIBUTE_NAME = "name";
        private const String _SAVEDDATA_VERSION_ATTRIBUTE_NAME = "version";
        /// <summary>
        /// The attribute is written by SaveModulesData and read by CheckDataCompatibility with this
        /// exact spelling, so both sides must keep it.
        /// </summary>
        private const String _SAVEDDATA_COMPATIBILITY_VERSION_ATTRIBUTE_NAME = "compatibiltyVersion";
        /// <summary>
        /// Relative path: only direct ModuleData children of the data element are selected.
        /// </summary>
        private const String _MODULEDATA_ELEMENTS_XPATH = "ModuleData";

        /// <summary>
        /// Read from the static topology element by LoadElementInformations to set the supported
        /// data compatibility version.
        /// </summary>
        internal const String _ELEMENT_COMPAT_VERSION_ATTRIBUTE_NAME = "savedFormatVersion";
        internal const String _ELEMENT_ELEMENT_VERSION_ATTRIBUTE_NAME = "savedElementVersion";

        /// <summary>
        /// elementVersion comes from the topology and is written on save; savedElementVersion is
        /// read from loaded data but not compared with anything.
        /// </summary>
        private System.Version elementVersion;
        private System.Version savedElementVersion;

        /// <summary>
        /// dataCompatibilityVersion is the newest format this manager accepts;
        /// savedCompatibilityVersion is the format of the data being loaded and selects the
        /// converters.
        /// </summary>
        private System.Version dataCompatibilityVersion;
        private System.Version savedCompatibilityVersion;

        #endregion

        /// <summary>
        /// Keyed by module id and holds both statically and dynamically loaded elements.
        /// </summary>
        private Dictionary<String, IArchitectureElement> loadedModules = new Dictionary<string, IArchitectureElement>();
        /// <summary>
        /// Ids of elements loaded from a dynamic topology; only these can be released by
        /// UnloadDynamicallyLoadedModules, and they are left out of SaveModulesData.
        /// </summary>
        private List<String> loadedDynamicModules = new List<string>();
        /// <summary>
        /// For each element id, maps a consumed port id to the type that any provided port linked
        /// to it must be an instance of.
        /// </summary>
        private Dictionary<string, Dictionary<string, Type>> modulesConsumedPorts = new Dictionary<string, Dictionary<string, Type>>();
        /// <summary>
        /// For each element id, maps a provided port id to the port instance that
        /// BuildExternalLinks hands to consumers.
        /// </summary>
        private Dictionary<string, Dictionary<string, IFunctionalPort>> modulesProvidedPorts = new Dictionary<string, Dictionary<string, IFunctionalPort>>();

        /// <summary>
        /// The keys drive BuildInitializationList, so an element that never registers dependencies
        /// is left out of the initialization order. A dependency that is not itself a key makes the
        /// lookup in InsertElementInInitializationList throw KeyNotFoundException.
        /// </summary>
        private Dictionary<IArchitectureElement, List<IArchitectureElement>> initializationDependencies = new Dictionary<IArchitectureElement, List<IArchitectureElement>>();
        /// <summary>
        /// The computed order, used by both InitializeLoadedArchitectureElements and
        /// PostInitializeDynamicModules.
        /// </summary>
        private List<IArchitectureElement> orderedArchitectureElementsToInitialize = new List<IArchitectureElement>();
        /// <summary>
        /// Acts as the stack of elements on the current recursive walk, used to detect cycles that
        /// do not pass through the starting element.
        /// </summary>
        private List<IArchitectureElement> elementsBeingInserted = new List<IArchitectureElement>();

        /// <summary>
        /// This is the constructor which shoud be called
        /// </summary>
        /// <param name="kernelInstance">The parent kernel</param>
        public ModulesManager(IKernel kernelInstance)
        {
            // Only stores the kernel; no topology is read until LoadModulesTopology is called.
            kernel = kernelInstance;
        }

        /// <summary>
        /// Initializes the module manager
        /// </summary>
        public void Initialize()
        {
        }

        /// <summary>
        /// Loads the the Modules Topology document
        /// </summary>
        /// <param name="modulesTopology">The XmlDocument containing the ModulesTopology definition</param>
        public void LoadModulesTopology(XmlDocument modulesTopology)
        {
            // GetElementsByTagName searches the whole document; if both kinds are present, the
            // static topology is used and the dynamic one is ignored.
            XmlNodeList staticTopologyList = modulesTopology.GetElementsByTagName(_STATICTOPOLOGY_ELEMENT_NAME);
            XmlNodeList dynamicTopologyList = modulesTopology.GetElementsByTagName(_DYNAMICTOPOLOGY_ELEMENT_NAME);

            // Decides whether the new elements are recorded in loadedDynamicModules.
            Boolean staticTopology = true;

            XmlElement moduleTopologyElement;
            if (staticTopologyList.Count > 0)
            {
                moduleTopologyElement = staticTopologyList[0] as XmlElement;
                // Only a static topology sets the id, the versions and the converters; a dynamic
                // topology keeps the values from the earlier static load.
                LoadElementInformations(moduleTopologyElement);
                LoadConverterInformations(moduleTopologyElement);
            }
            else if (dynamicTopologyList.Count > 0)
            {
                moduleTopologyElement = dynamicTopologyList[0] as XmlElement;
                staticTopology = false;
            }
            else
            {
                // The same exception is used when neither topology element exists and when the
                // chosen one has no Module elements.
                throw new XmlSchemaValidationException(_EXCEPTION_MODULESTOPOLOGY_NO_MODULE);
            }


            // Because the XPath is absolute, every Module element in the document is selected,
            // wherever it sits.
            XmlNodeList modulesList = moduleTopologyElement.SelectNodes(_MODULE_ELEMENTS_XPATH);

            if (modulesList.Count < 1)
            {
                throw new XmlSchemaValidationException(_EXCEPTION_MODULESTOPOLOGY_NO_MODULE);
            }

            foreach (XmlElement moduleElement in modulesList)
            {
                String moduleId = XmlUtils.GetSafeAttribute(moduleElement, _MODULE_ID_ATTRIBUTE_NAME);

                // Catches ids already loaded by an earlier call, including a static load. Modules
                // processed earlier in this loop stay loaded when the exception is thrown.
                if (loadedModules.ContainsKey(moduleId))
                {
                    throw new Exception(_EXCEPTION_MODULE_ALREADY_LOADED.Replace("%1", moduleId));
                }

                String moduleConfigPath = XmlUtils.GetSafeAttribute(moduleElement, _MODULE_CONFIG_PATH_ATTRIBUTE_NAME);
                // The config path is resolved to an absolute path through the kernel, while the
                // module folder below is derived from the relative path as written in the
                // topology.
                String moduleConfigAbsolutePath = kernel.GetFullAbsoluteDataPath(null, moduleConfigPath);

                String moduleFolder = FilesManager.GetFolderPathOfFile(moduleConfigPath);

                XmlDocument moduleConfig = new XmlDocument();
                // BuildXmlDocument returns the document to use, so its result replaces the empty
                // document.
                if (kernel != null)
                    moduleConfig = kernel.FilesManager.BuildXmlDocument(moduleConfigAbsolutePath, moduleConfig);

                XmlNodeList loadedFromList = moduleConfig.SelectNodes(_LOADEDFROM_ELEMENTS_XPATH);
                XmlElement loadedFromElement = null;
                // Only the first LoadedFrom element is used.
                if (loadedFromList.Count > 0)
                {
                    loadedFromElement = loadedFromList[0] as XmlElement;
                }

                IArchitectureElement architectureElement;
                // Without LoadedFrom a plain Module is created. Otherwise the element is
                // instantiated by reflection from the assembly path and type name, and the as cast
                // gives null for a type that does not implement IArchitectureElement, making the
                // Load call throw NullReferenceException.
                if (loadedFromElement == null)
                {
                    architectureElement = new Module();
                }
                else
                {
                    String type = XmlUtils.GetSafeAttribute(loadedFromElement, _LOADEDFROM_TYPE_ATTRIBUTE_NAME);
                    String assemblyPath = XmlUtils.GetSafeAttribute(loadedFromElement, _LOADEDFROM_ASSEMBLYPATH_ATTRIBUTE_NAME);

                    architectureElement = CsUtils.InstanciateByReflection(assemblyPath, type) as IArchitectureElement;
                }

                // Passes this manager as the owner; port and dependency registrations reaching the
                // Register methods during this call are what the link and ordering steps below
                // rely on.
                architectureElement.Load(this, kernel, moduleId, moduleConfig, moduleFolder);
                
                // The id is recorded only after Load returns, so an element whose Load throws is
                // not kept.
                loadedModules.Add(moduleId, architectureElement);
                if (!staticTopology)
                {
                    // The dynamic list is keyed by the element's own Id, while loadedModules uses
                    // the id from the topology.
                    loadedDynamicModules.Add(architectureElement.Id);
                }
            }

            // Links are built only after every module in the topology has loaded, so a consumer
            // can link to a provider that appears later in the list.
            BuildExternalLinks(moduleTopologyElement);

            // initialization
            BuildInitializationList();
        }


        /// <summary>
        /// A version string that System.Version cannot parse makes its constructor throw, which
        /// aborts the topology load before any module is created.
        /// </summary>
        private void LoadElementInformations(XmlElement element)
        {
            //Get the component name string
            id = XmlUtils.GetSafeAttribute(element, _SAVEDDATA_NAME_ATTRIBUTE_NAME);

            //Get the compatibility version
            String compatibilityVersionString = XmlUtils.GetSafeAttribute(element, _ELEMENT_COMPAT_VERSION_ATTRIBUTE_NAME);
            dataCompatibilityVersion = new System.Version(compatibilityVersionString);

            //Get the version of the element
            String elementVersionString = XmlUtils.GetSafeAttribute(element, _ELEMENT_ELEMENT_VERSION_ATTRIBUTE_NAME);
            elementVersion = new System.Version(elementVersionString);
        }


        /// <summary>
        /// Passes the supported compatibility version and the kernel's absolute bin folder; the
        /// list is replaced on every static load.
        /// </summary>
        private void LoadConverterInformations(XmlElement topology)
        {
            converterInformations = new SerializationConverterInformationsList();
            converterInformations.Load(topology, this.dataCompatibilityVersion, kernel.GetFullAbsoluteBinPath(""));
        }

        /// <summary>
        /// Recomputes the whole order. PrepareToInitialize is called on every loaded module before
        /// any element is placed, and each element with registered dependencies is then inserted.
        /// </summary>
        private void BuildInitializationList()
        {
            orderedArchitectureElementsToInitialize.Clear();
            elementsBeingInserted.Clear();
            foreach (IArchitectureElement moduleInfo in this.loadedModules.Values)
            {
                moduleInfo.PrepareToInitialize();
            }

            // Keys are walked in dictionary enumeration order, so elements without a dependency
            // between them keep that order.
            foreach (IArchitectureElement element in initializationDependencies.Keys)
            {
                InsertElementInInitializationList(element, element);
            }
        }

        /// <summary>
        /// Places the element right after its latest-placed dependency and returns the element's
        /// index at that moment, placing missing dependencies first by recursion. Example: A needs
        /// B and C, C needs B, B needs nothing. Walking A places B at 0, then C recurses, sees B at
        /// 0 and goes in at 1, and A goes in at 2, giving B, C, A.
        /// </summary>
        private int InsertElementInInitializationList(IArchitectureElement originalElement, IArchitectureElement element)
        {
            int indexOfElementToInsert;

            List<IArchitectureElement> dependencies = initializationDependencies[element];
            // An element with no dependencies is appended at the end, unless it is already placed.
            if (dependencies.Count < 1)
            {
                if (!orderedArchitectureElementsToInitialize.Contains(element))
                {
                    orderedArchitectureElementsToInitialize.Add(element);
                }

                indexOfElementToInsert = orderedArchitectureElementsToInitialize.IndexOf(element);
            }
            else
            {
                IArchitectureElement maxIndexElement = null;
                // Pushes the element onto the current path before visiting its dependencies.
                elementsBeingInserted.Add(element);
                foreach (IArchitectureElement dependency in dependencies)
                {
                    // A dependency that is the walk's starting element, or one still being
                    // inserted further up the current walk, closes a cycle.
                    if (originalElement == dependency || elementsBeingInserted.Contains(dependency))
                    {
                        throw new Exception(_EXCEPTION_CIRCULAR_DEPENDENCY.Replace("%1", originalElement.FullId));
                    }

                    // Only dependencies not placed yet are visited, so an element that was already
                    // ordered is not walked twice.
                    int indexOfDependency = orderedArchitectureElementsToInitialize.IndexOf(dependency);
                    if (indexOfDependency < 0)
                    {
                        indexOfDependency = InsertElementInInitializationList(originalElement, dependency);
                    }

                    // IndexOf is read again on each comparison, because recursive inserts can
                    // shift positions that were found earlier.
                    if ((maxIndexElement == null) || (orderedArchitectureElementsToInitialize.IndexOf(maxIndexElement) < indexOfDependency))
                    {
                        maxIndexElement = dependency;
                    }
                }
                // Pops the element once all of its dependencies are handled.
                elementsBeingInserted.Remove(element);

                int indexOfDependencyStartingPoint = -1;
                if (maxIndexElement != null)
                {
                    indexOfDependencyStartingPoint = orderedArchitectureElementsToInitialize.IndexOf(maxIndexElement);
                }

                if (!orderedArchitectureElementsToInitialize.Contains(element))
                {
                    // Inserting right after the latest dependency, rather than at the end, keeps
                    // the element ahead of unrelated elements that were appended later.
                    indexOfElementToInsert = (indexOfDependencyStartingPoint + 1);
                    orderedArchitectureElementsToInitialize.Insert(indexOfElementToInsert, element);
                }
                else
                {
                    // The element was already placed, for example as another element's dependency.
                    // It must not sit before its latest dependency. Example: if it is at 1 and
                    // that dependency is at 3, the sequence is rejected.
                    indexOfElementToInsert = orderedArchitectureElementsToInitialize.IndexOf(element);
                    if (indexOfElementToInsert < indexOfDependencyStartingPoint)
                    {
                        throw new Exception(_EXCEPTION_INCOMPATIBLE_DEPENDENCY.Replace("%1", element.FullId).Replace("%2", maxIndexElement.FullId));
                    }
                }
            }

            return indexOfElementToInsert;
        }


        /// <summary>
        /// Establish the various external links located in the topology
        /// </summary>
        /// <param name="topology">The Topology element</param>
        private void BuildExternalLinks(XmlNode topology)
        {
            XmlNodeList linksList = topology.SelectNodes(_LINK_ELEMENTS_XPATH);

            foreach (XmlElement link in linksList)
            {
                XmlElement providedPortElement = link.FirstChild as XmlElement;
                XmlElement consumedPortElement = link.LastChild as XmlElement;

                if ((providedPortElement == null) || link.ChildNodes.Count != 2 || (consumedPortElement == null))
                {
                    throw new XmlSchemaValidationException(_EXCEPTION_BAD_LINK_DEFINITION.Replace("%1", link.OuterXml));
                }

                if (!providedPortElement.Name.Equals(_PROVIDEDPORT_ELEMENT_NAME) || !consumedPortElement.Name.Equals(_CONSUMEDPORT_ELEMENT_NAME))
                {
                    throw new XmlSchemaValidationException(_EXCEPTION_BAD_LINK_DEFINITION.Replace("%1", link.OuterXml));
                }

                String providedPortModuleId = XmlUtils.GetSafeAttribute(providedPortElement, _PORT_OWNERID_ATTRIBUTE_NAME);
                String providedPortId = XmlUtils.GetSafeAttribute(providedPortElement, _PORT_FUNCTIONALPORTID_ATTRIBUTE_NAME);

                String consumedPortModuleId = XmlUtils.GetSafeAttribute(consumedPortElement, _PORT_OWNERID_ATTRIBUTE_NAME);
                String consumedPortId = XmlUtils.GetSafeAttribute(consumedPortElement, _PORT_FUNCTIONALPORTID_ATTRIBUTE_NAME);

                // An unknown provider element or port is reported as XmlException, while an
                // unknown consumer further down is reported as XmlSchemaValidationException.
                if (!this.modulesProvidedPorts.ContainsKey(providedPortModuleId))
                {
                    throw new XmlException(_EXCEPTION_BAD_LINK_DEFINITION.Replace("%1", link.OuterXml));
                }

                if (!this.modulesProvidedPorts[providedPortModuleId].ContainsKey(providedPortId))
                {
                    throw new XmlException(_EXCEPTION_BAD_LINK_DEFINITION.Replace("%1", link.OuterXml));
                }

                IFunctionalPort providedFunctionalPort = this.modulesProvidedPorts[providedPortModuleId][providedPortId];

                if (!this.modulesConsumedPorts.ContainsKey(consumedPortModuleId))
                {
                    throw new XmlSchemaValidationException(_EXCEPTION_BAD_LINK_DEFINITION.Replace("%1", link.OuterXml));
                }

                if (!this.modulesConsumedPorts[consumedPortModuleId].ContainsKey(consumedPortId))
                {
                    throw new XmlSchemaValidationException(_EXCEPTION_BAD_LINK_DEFINITION.Replace("%1", link.OuterXml));
                }

                Type portType = this.modulesConsumedPorts[consumedPortModuleId][consumedPortId];

                // IsInstanceOfType succeeds when the provided instance is assignable to the type
                // the consumer registered, such as an implementation of a consumed interface.
                if (!portType.IsInstanceOfType(providedFunctionalPort))
                {
                    // %1 is filled with this manager's id, not with the id of a module.
                    throw new Exception(_EXCEPTION_INVALID_LINK.Replace("%1", this.id).Replace("%2", providedPortModuleId).Replace("%3", providedPortId).Replace("%4", consumedPortModuleId).Replace("%5", consumedPortId));
                }

                // The consumer must also be a key in loadedModules; a port registered under an id
                // that was never loaded makes this indexer throw KeyNotFoundException.
                this.loadedModules[consumedPortModuleId].SetConsumedPort(consumedPortId, providedFunctionalPort);
            }
        }


        /// <summary>
        /// Load the the Modules Context document
        /// </summary>
        /// <param name="modulesContext">The XmlDocument containing the ModulesContext definition</param>
        public void LoadModulesContext(XmlDocument modulesContext)
        {
            // The root must be a Context element whose name matches the manager id. If no static
            // topology set the id, any name fails this comparison.
            XmlElement contextElement = modulesContext.DocumentElement;

            if (contextElement == null)
            {
                throw new XmlSchemaValidationException(_EXCEPTION_KERNEL_CONTEXT_CORRUPTED.Replace("%1", "null"));
            }

            if (!contextElement.Name.Equals(_CONTEXT_ELEMENT_NAME))
            {
                throw new XmlSchemaValidationException(_EXCEPTION_KERNEL_CONTEXT_CORRUPTED.Replace("%1", contextElement.OuterXml));
            }

            String name = XmlUtils.GetSafeAttribute(contextElement, _SAVEDDATA_NAME_ATTRIBUTE_NAME);
            if (!name.Equals(id))
            {
                throw new Exception(_EXCEPTION_WRONG_KERNEL_CONTEXT.Replace("%1", name).Replace("%2", id));
            }

            // The absolute XPath selects every ModuleContext under any Context element in the
            // document.
            XmlNodeList moduleContextList = modulesContext.SelectNodes(_MODULECONTEXT_ELEMENTS_XPATH);
            foreach (XmlElement moduleContextElement in moduleContextList)
            {
                String moduleId = XmlUtils.GetSafeAttribute(moduleContextElement, _MODULECONTEXT_MODULEID_ATTRIBUTE_NAME);

                if (!loadedModules.ContainsKey(moduleId))
                {
                    throw new Exception(_EXCEPTION_UNKNOWN_MODULEID.Replace("%1", moduleId));
                }

                IArchitectureElement module = loadedModules[moduleId];
                // LoadContext runs before RegisterElement for each module, and a single unknown
                // moduleId aborts the rest of the document.
                module.LoadContext(moduleContextElement);
                module.RegisterElement(moduleContextElement);
            }
        }


        /// <summary>
        /// Load the the Modules Data document
        /// </summary>
        /// <param name="modulesData">The XmlDocument containing the ModulesData definition</param>
        public bool LoadModulesData(XmlDocument modulesData)
        {
            // Stays false unless the compatibility check passes and no module reports an error
            // during LoadData.
            bool bLoadingSucceded = false;
            // Clears any error from an earlier load, because the check in the module loop tests
            // this field.
            errorMessageReceived = null;
            XmlElement dataElement = modulesData.DocumentElement;

            if (dataElement == null)
            {
                throw new XmlSchemaValidationException(_EXCEPTION_SAVEDDATA_CORRUPTED.Replace("%1", "null"));
            }

            if (!dataElement.Name.Equals(_SAVEDDATA_ELEMENT_NAME) && !dataElement.Name.Equals(_ZIPSAVEDDATA_ELEMENT_NAME))
            {
                throw new XmlSchemaValidationException(_EXCEPTION_SAVEDDATA_CORRUPTED.Replace("%1", dataElement.OuterXml));
            }

            if (dataElement.Name.Equals(_ZIPSAVEDDATA_ELEMENT_NAME))
            {
                // The compressed SavedData text replaces the caller's document content in place.
                // The resolver is cleared before parsing, so no external resources are fetched,
                // and the name checked below is the one on the decompressed root.
                String uncompressedData = FilesManager.Decompress(dataElement.InnerText);
                modulesData.RemoveChild(dataElement);
                modulesData.XmlResolver = null;
                modulesData.InnerXml = uncompressedData;
                dataElement = modulesData.DocumentElement;
            }

            // get name
            String name = XmlUtils.GetSafeAttribute(dataElement, _SAVEDDATA_NAME_ATTRIBUTE_NAME);
            if (!name.Equals(id))
            {
                throw new Exception(_EXCEPTION_WRONG_SAVEDDATA.Replace("%1", name).Replace("%2", id));
            }


            // get version
            Boolean conversionRequired = CheckDataCompatibility(dataElement);

            if (conversionRequired)
            {
                bLoadingSucceded = true;
            }

            // convert
            if (bLoadingSucceded)
            {
                // Copies the data under a private Root element so that each converted version can
                // be appended beside it without touching the caller's document.
                XmlDocument xmlDocument = new XmlDocument();
                xmlDocument.XmlResolver = null;
                XmlElement rootElement = xmlDocument.CreateElement("Root");

                xmlDocument.AppendChild(rootElement);
                rootElement.InnerXml = dataElement.OuterXml;

                dataElement = rootElement.FirstChild as XmlElement;

                XmlElement previousConvertedElement = dataElement;
                // Converters run in the order returned, each output becoming the next input.
                // Example: saved 1.0 with converters 1.0 to 2.0 and 2.0 to 3.0 adds SavedData
                // elements versioned 2.0 and 3.0, and the last one is loaded.
                List<SerializationConverterInformation> converters = converterInformations.GetConverters(savedCompatibilityVersion);
                foreach (SerializationConverterInformation converter in converters)
                {
                    XmlElement toConvert = previousConvertedElement;
                    previousConvertedElement = xmlDocument.CreateElement(_SAVEDDATA_ELEMENT_NAME);
                    rootElement.AppendChild(previousConvertedElement);

                    previousConvertedElement.SetAttribute(_SAVEDDATA_VERSION_ATTRIBUTE_NAME, converter.ToVersion.ToString());
                    previousConvertedElement.SetAttribute(_SAVEDDATA_NAME_ATTRIBUTE_NAME, id);

                    ISerializationConverter serializationConverter = converter.LoadConverter();
                    try
                    {
                        serializationConverter.Convert(toConvert, previousConvertedElement, kernel);
                    }
                    catch (Exception exception)
                    {
                        // Only the converter exception's message is kept in the new exception; no
                        // further converters run.
                        throw new Exception(_EXCEPTION_CONVERSION_CANCELED.Replace("%1", converter.FromVersion.ToString()).Replace("%2", converter.ToVersion.ToString()).Replace("%3", exception.Message));
                    }
                }

                // Reference comparison: after at least one conversion the last output replaces the
                // copied original; with no converters the copy is loaded as is.
                if (!previousConvertedElement.Equals(dataElement))
                {
                    dataElement = previousConvertedElement;
                }

                XmlNodeList moduleDataList = dataElement.SelectNodes(_MODULEDATA_ELEMENTS_XPATH);
                foreach (XmlElement moduleDataElement in moduleDataList)
                {
                    String moduleId = XmlUtils.GetSafeAttribute(moduleDataElement, _MODULECONTEXT_MODULEID_ATTRIBUTE_NAME);

                    if (!loadedModules.ContainsKey(moduleId))
                    {
                        throw new Exception(_EXCEPTION_SAVEDDATA_UNKNOWN_MODULEID.Replace("%1", moduleId));
                    }

                    // Each module gets its own ModuleData element; elements that have no
                    // ModuleData are not called.
                    loadedModules[moduleId].LoadData(moduleDataElement);

                    // errorMessageReceived is set by NotifyErrorMessage, which a module's LoadData
                    // may call. Once it is set, loading stops and PostLoadData is skipped for
                    // every module. It is cleared at the start of each load, so an earlier error
                    // does not stop later loads.
                    if (errorMessageReceived != null)
                    {
                        bLoadingSucceded = false;
                        break;
                    }
                }

                // The second pass starts only after every LoadData has finished, so no
                // PostLoadData runs while another module's data is still unloaded.
                if (bLoadingSucceded)
                {
                    // call post load data on all modules
                    foreach (XmlElement moduleDataElement in moduleDataList)
                    {
                        string moduleId = XmlUtils.GetSafeAttribute(moduleDataElement, _MODULECONTEXT_MODULEID_ATTRIBUTE_NAME);
                        if (!loadedModules.ContainsKey(moduleId))
                        {
                            throw new Exception(_EXCEPTION_SAVEDDATA_UNKNOWN_MODULEID.Replace("%1", moduleId));
                        }
                        loadedModules[moduleId].PostLoadData();
                    }
                }
            }

            return bLoadingSucceded;
        }

        /// <summary>
        /// Returns false when the saved format is newer than the supported one, and reports two
        /// fatal messages through NotifyErrorMessage, which also sets errorMessageReceived.
        /// </summary>
        private bool CheckDataCompatibility(XmlElement dataToCheck)
        {
            bool dataOk = true;

            // get version
            String versionString = XmlUtils.GetSafeAttribute(dataToCheck, _SAVEDDATA_VERSION_ATTRIBUTE_NAME);
            this.savedElementVersion = new Version(versionString);

            // get compatibility version
            String compVersionString = dataToCheck.GetAttribute(_SAVEDDATA_COMPATIBILITY_VERSION_ATTRIBUTE_NAME);
            // GetAttribute returns an empty string for a missing attribute, so data without the
            // attribute is treated as version 1.0.0.0.
            compVersionString = (string.IsNullOrEmpty(compVersionString)) ? "1.0.0.0" : compVersionString; 
            this.savedCompatibilityVersion = new Version(compVersionString);

            // check version compatibility
            if (this.savedCompatibilityVersion.CompareTo(this.dataCompatibilityVersion) > 0) //if saved data compatibility is greater than current supported data compatibility
            {
                dataOk = false;

                ErrorMessage errorMessage = null;

                // show the DTM notification
                errorMessage = new ErrorMessage(null, false, ErrorMessage.MessageType.ERRROR,
                                                Properties.Resources.ERROR_DURING_LOADING_OF_DATA_FULLID.Replace("%1", FullId)
                                                + " " + Properties.Resources.EXCEPTION_SAVEDDATA_VERSION_TOO_BIG.Replace("%1", savedCompatibilityVersion.ToString()).Replace("%2", dataCompatibilityVersion.ToString()));

                this.NotifyErrorMessage(errorMessage);

                // close the SD
                errorMessage = new ErrorMessage(null, false, ErrorMessage.MessageType.ERRROR, "ERROR:" + Properties.Resources.ERROR_DURING_LOADING_OF_DATA
                    + "\n" + Properties.Resources.EXCEPTION_DATA_VERSION_GREATER.Replace("%1", savedCompatibilityVersion.ToString()).Replace("%2", dataCompatibilityVersion.ToString())
                    + "\n" + Properties.Resources.PLEASE_DOWNLOAD_DTM_MESSAGE.Replace("%1", kernel.DomainId));

                this.NotifyErrorMessage(errorMessage);
            }

            return dataOk;
        }

        #region ========== Call for ModulesInitialize and include the associate methods ==========

        /// <summary>
        /// Initializes the loaded ArchitectureElements (including modules)
        /// </summary>
        public void InitializeLoadedArchitectureElements()
        {
            // Elements are initialized strictly in the computed order; an exception from one stops
            // the remaining initializations.
            for (int indexToInitialize = 0; indexToInitialize < this.orderedArchitectureElementsToInitialize.Count; indexToInitialize++)
            {
                IArchitectureElement elementToInitialize = this.orderedArchitectureElementsToInitialize[indexToInitialize];
                elementToInitialize.Initialize();
            }
        }

        /// <summary>
        /// Registers the initialization dependencies of an ArchitectureElement. The ArchitectureLayer ensure that required elements are initialized before the dependent one.
        /// </summary>
        /// <param name="architectureElement">The ArchitectureElement requiring one or more ArchitectureElements to be initialized before him.</param>
        /// <param name="requiredInitializedElements">The list of ArchitectureElements that need to be initialized before 'architectureElement'. Those elements must be registered using <see cref="RegisterInitializationDependencies"/> method.</param>
        public void RegisterInitializationDependencies(IArchitectureElement architectureElement, List<IArchitectureElement> requiredInitializedElements)
        {
            // Replaces any earlier list for this element, and stores the caller's list object,
            // which UnregisterInitializationDependencies later edits in place.
            initializationDependencies[architectureElement] = requiredInitializedElements;
        }

        /// <summary>
        /// Removes any initialization dependency for the specified 'architectureElement'.
        /// </summary>
        /// <param name="architectureElement">The ArchitectureElement that have to be removed from the initialization list and the dependencies lists.</param>
        public void UnregisterInitializationDependencies(IArchitectureElement architectureElement)
        {
            // Removes the element as a key, from the computed order and from every other element's
            // dependency list, so later rebuilds no longer wait for it.
            initializationDependencies.Remove(architectureElement);
            orderedArchitectureElementsToInitialize.Remove(architectureElement);

            foreach (List<IArchitectureElement> dependencies in this.initializationDependencies.Values)
            {
                if (dependencies.Contains(architectureElement))
                {
                    dependencies.Remove(architectureElement);
                }
            }
        }


        #endregion

        #region ========== Propagation des notifications aux Modules ==========

        /// <summary>
        /// Notifies that a particular domain informations list has changed
        /// </summary>
        /// <param name="domainId">The domainId</param>
        /// <param name="addedInformations">The lis of added informations</param>
        /// <param name="removedInformations">The list of removed informations</param>
        public void NotifyDomainInformationsListChanged(string domainId, List<string> addedInformations, List<string> removedInformations)
        {
            // Every loaded element, static or dynamic, gets the notification, in dictionary
            // enumeration order.
            foreach (IArchitectureElement module in loadedModules.Values )
            {
                module.NotifyDomainInformationsListChanged(domainId, addedInformations, removedInformations);
            }
        }

        /// <summary>
        /// Notifies that a particular domain was added
        /// </summary>
        /// <param name="addedRemoteDomainId">The added remote domain id</param>
        /// <param name="addedRemoteDomainInformationsList">The list of content of the added domain</param>
        public void NotifyDomainAdded(string addedRemoteDomainId, List<string> addedRemoteDomainInformationsList)
        {
            foreach (IArchitectureElement module in loadedModules.Values)
            {
                module.NotifyDomainAdded(addedRemoteDomainId, addedRemoteDomainInformationsList);
            }
        }

        /// <summary>
        /// Notifies that a particular domain was removed
        /// </summary>
        /// <param name="removedRemoteDomainId">The removed remote domain id</param>
        public void NotifyDomainRemoved(string removedRemoteDomainId)
        {
            foreach (IArchitectureElement module in loadedModules.Values)
            {
                module.NotifyDomainRemoved(removedRemoteDomainId);
            }
        }

        #endregion

        #region ========== Update dynamique des modules ==========

        /// <summary>
        /// Permet de mettre a jour les modules en chargeant et dechargeant des modules suivant la topologie soumise
        /// </summary>
        /// <param name="modulesToUnload">Les identifiants des modules a decharger</param>
        /// <param name="modulesToLoad">L'XML decrivant la topologie des modules a charger</param>
        /// <param name="modulesContext">L'XML decrivant les modules du context</param>
        public bool UpdateDynamicModules(List<String> modulesToUnload, String modulesToLoad, String modulesContext)
        {
            bool bSucceeded = true;

            // When the states manager refuses the function, nothing changes and the method still
            // returns true.
            if (kernel.StatesManager.FunctionCanBeLaunched(Functions.ArchiLayer_UpdateDynamicModules))
            {
                kernel.StatesManager.ChangeCondition(Conditions.TOPOLOGY_CHANGE_REQUESTED, true);

                // DoUpdateDynamicModules catches its own exceptions, so the condition is always
                // reset to false after the update.
                bSucceeded = DoUpdateDynamicModules(modulesToUnload, modulesToLoad, modulesContext);

                kernel.StatesManager.ChangeCondition(Conditions.TOPOLOGY_CHANGE_REQUESTED, false);
            }

            return bSucceeded;
        }

        /// <summary>
        /// Called by the first ArchitectureElement requesting TOPOLOGY_CHANGE_REQUESTED to call Update of all dynamically loaded architecture elements after StatesUpdate
        /// </summary>
        public void PostInitializeDynamicModules()
        {
            // Calls PostInitialize on every element in the computed order, not only the
            // dynamically loaded ones.
            for (int indexToUpdate = 0; indexToUpdate < this.orderedArchitectureElementsToInitialize.Count; indexToUpdate++)
            {
                IArchitectureElement elementToUpdate = this.orderedArchitectureElementsToInitialize[indexToUpdate];
                elementToUpdate.PostInitialize();
            }
        }

        private const String _EXCEPTION_UPDATE_DYNAMIC_MODULES_FAILED = "UpdateDynamicModules : %1";

        private bool DoUpdateDynamicModules(List<String> modulesToUnload, String modulesToLoad, String modulesContext)
        {
            bool bSucceeded = true;
            try
            {
                // Unloading runs before loading, so an id unloaded here can be loaded again by the
                // same call; a null argument skips its step.
                if (modulesToUnload != null)
                {
                    UnloadDynamicallyLoadedModules(modulesToUnload);
                }

                if (modulesToLoad != null)
                {
                    LoadDynamicModulesTopology(modulesToLoad, modulesContext, true);
                }
            }
            catch (Exception exception)
            {
                // Any failure is reported as fatal with the full chain of messages, and changes
                // made before the failure are kept.
                kernel.ServicesManager.NotifyError(ErrorLevel.FatalError, _EXCEPTION_UPDATE_DYNAMIC_MODULES_FAILED.Replace("%1", GetExceptionMessage(exception)));
                bSucceeded = false;
            }

            return bSucceeded;
        }

        /// <summary>
        /// Gets the exception message with all inner exception messages up to the highest level.
        /// </summary>
        /// <param name="exception">The caugth exception</param>
        /// <returns>The full exception message</returns>
        private string GetExceptionMessage(Exception exception)
        {
            string exceptionMessage = string.Empty;
            if (exception != null)
            {
                if (exception.InnerException != null)
                {
                    exceptionMessage += GetExceptionMessage(exception.InnerException);
                }

                exceptionMessage = exceptionMessage + Environment.NewLine + exception.Message + Environment.NewLine + exception.StackTrace;
            }

            return exceptionMessage;
        }

        private void UnloadDynamicallyLoadedModules(IEnumerable<string> modulesIdsToUnload)
        {
            List<IArchitectureElement> architectureElementsToRelease = new List<IArchitectureElement>();

            foreach (String moduleId in modulesIdsToUnload)
            {
                // Only ids that are loaded and were loaded dynamically are released.
                if (this.loadedModules.ContainsKey(moduleId) && this.loadedDynamicModules.Contains(moduleId))
                {
                    architectureElementsToRelease.Add(this.loadedModules[moduleId]);
                }
            }

            // Every element gets BeforeRelease before any element gets PrepareToRelease.
            NotifyReleaseRequested(architectureElementsToRelease);
            PrepareToRelease(architectureElementsToRelease);

            // The ids are then removed from both collections; Remove on an absent key does
            // nothing.
            foreach (String moduleId in modulesIdsToUnload)
            {
                this.loadedModules.Remove(moduleId);
                this.loadedDynamicModules.Remove(moduleId);
            }
        }

        /// <summary>
        /// Loads the the Modules Topology document
        /// </summary>
        /// <param name="modulesTopology">The XML string containing the ModulesTopology definition</param>
        public void LoadDynamicModulesTopology(String modulesTopology, String modulesContext, bool initialize)
        {
            XmlDocument topology = new XmlDocument();
            topology.XmlResolver = null;
            // An empty string leaves the document without nodes, and that part is skipped below.
            if (!modulesTopology.Equals(String.Empty))
            {
                topology.InnerXml = modulesTopology;
            }

            XmlDocument context = new XmlDocument();
            context.XmlResolver = null;
            if (!modulesContext.Equals(String.Empty))
            {
                context.InnerXml = modulesContext;
            }

            // Both documents are checked against each other before anything is loaded, so an
            // inconsistent pair leaves the loaded modules untouched.
            this.CheckModulesConsistency(topology, context);

            if (topology.ChildNodes.Count > 0)
            {
                LoadModulesTopology(topology);
            }

            if (context.ChildNodes.Count > 0)
            {
                LoadModulesContext(context);
            }

            if (initialize)
            {
                // Runs Initialize over the whole computed order, including elements that were
                // initialized by earlier loads.
                this.InitializeLoadedArchitectureElements();
            }
        }


        private const String _EXCEPTION_MISSING_MODULES = "Module (%1) declared in topology is absent from context";

        /// <summary>
        /// Requires a one-to-one match between topology Module ids and context ModuleContext ids.
        /// Example: topology A, B, C with context A, C fails listing B; a context naming D fails on
        /// D; a second A in the context fails because A was already removed.
        /// </summary>
        private void CheckModulesConsistency(XmlNode modulesTopology, XmlNode modulesContext)
        {
            XmlNodeList moduleIdList = modulesTopology.SelectNodes(_MODULE_ELEMENTS_XPATH);
            XmlNodeList contextIdList = modulesContext.SelectNodes(_MODULECONTEXT_ELEMENTS_XPATH);

            List<string> moduleIdsFromTopology = new List<string>();
            foreach (XmlElement moduleIdElement in moduleIdList)
            {
                String moduleId = XmlUtils.GetSafeAttribute(moduleIdElement, _MODULE_ID_ATTRIBUTE_NAME);

                // Duplicate ids within the topology itself are rejected with the already-loaded
                // message.
                if (moduleIdsFromTopology.Contains(moduleId))
                {
                    throw new Exception(_EXCEPTION_MODULE_ALREADY_LOADED.Replace("%1", moduleId));
                }

                moduleIdsFromTopology.Add(moduleId);
            }

            foreach (XmlElement contextIdElement in contextIdList)
            {
                String moduleId = XmlUtils.GetSafeAttribute(contextIdElement, _MODULECONTEXT_MODULEID_ATTRIBUTE_NAME);

                if (!moduleIdsFromTopology.Contains(moduleId))
                {
                    throw new Exception(_EXCEPTION_MODULE_DOES_NOT_EXIST.Replace("%1", moduleId));
                }

                moduleIdsFromTopology.Remove(moduleId);
            }

            if (moduleIdsFromTopology.Count > 0)
            {
                const String LIST_SEPARATOR = ", ";
                string displayedList = string.Empty;
                // Joins the leftover ids with the separator, giving for example "B, D".
                moduleIdsFromTopology.ForEach(delegate(string name)
                {
                    if (!displayedList.Equals(String.Empty))
                    {
                        displayedList += LIST_SEPARATOR;
                    }

                    displayedList += name;
                });
                throw new Exception(_EXCEPTION_MODULES_DO_NOT_EXIST.Replace("%1", displayedList));
            }
        }


        #endregion

        #region ========== Implementation de l'interface IModulesManager ==========


        /// <summary>
        /// Gets the Modules Manager Id
        /// </summary>
        public string Id {
            get { return this.id; }
            // The setter replaces the name that context and data documents are checked against.
            set { this.id = value; }
        }

        /// <summary>
        /// Gets the Id with parents
        /// </summary>
        public String FullId
        {
            // Returns the plain id, with no parent prefix.
            get { return this.id; }
        }


        /// <summary>
        /// Registers the ports declared by the specified IArchitectureElement
        /// </summary>
        /// <param name="architectureElementId">The architectureElementId</param>
        /// <param name="consumedPortId">The consumedPortId</param>
        /// <param name="consumedportType">The port's type</param>
        public void RegisterConsumedPort(string architectureElementId, string consumedPortId, Type consumedportType)
        {
            // The inner dictionary is created on the first port registered for an element; a
            // repeated port id keeps the first type and silently ignores the new one.
            if (!this.modulesConsumedPorts.ContainsKey(architectureElementId))
            {
                this.modulesConsumedPorts[architectureElementId] = new Dictionary<string, Type>();
            }

            Dictionary<string, Type> consumedPortsList = this.modulesConsumedPorts[architectureElementId];
            if (!consumedPortsList.ContainsKey(consumedPortId))
            {
                consumedPortsList.Add(consumedPortId, consumedportType);
            }
        }

        /// <summary>
        /// Registers the ports declared by the specified IArchitectureElement
        /// </summary>
        /// <param name="architectureElementId">The architectureElementId</param>
        /// <param name="providedPortId">The providedPortId</param>
        /// <param name="providedPort">The portInstance</param>
        public void RegisterProvidedPort(string architectureElementId, string providedPortId, IFunctionalPort providedPort)
        {
            // A repeated provided port id keeps the first instance; the new one is ignored without
            // an error.
            if (!this.modulesProvidedPorts.ContainsKey(architectureElementId))
            {
                this.modulesProvidedPorts[architectureElementId] = new Dictionary<string, IFunctionalPort>();
            }

            Dictionary<string, IFunctionalPort> providedPorts = this.modulesProvidedPorts[architectureElementId];
            if (!providedPorts.ContainsKey(providedPortId))
            {
                providedPorts.Add(providedPortId, providedPort);
            }
        }

        /// <summary>
        /// UnRegisters the consumedports declared by the specified IArchitectureElement
        /// </summary>
        /// <param name="architectureElementId">The architectureElementId</param>
        public void UnregisterConsumedPorts(String architectureElementId)
        {
            // Removes every consumed port of the element at once; an unknown id does nothing.
            if (this.modulesConsumedPorts.ContainsKey(architectureElementId))
            {
                this.modulesConsumedPorts.Remove(architectureElementId);
            }
        }

        /// <summary>
        /// UnRegisters the providedPorts declared by the specified IArchitectureElement
        /// </summary>
        /// <param name="architectureElementId">The architectureElementId</param>
        public void UnregisterProvidedPorts(String architectureElementId)
        {
            // Removes every provided port of the element at once, so later links to them fail as
            // bad link definitions.
            if (this.modulesProvidedPorts.ContainsKey(architectureElementId))
            {
                this.modulesProvidedPorts.Remove(architectureElementId);
            }
        }


        /// <summary>
        /// Stops all the modules
        /// </summary>
        public void StopAllModules()
        {
            // Stop is called on every loaded element, static or dynamic, in dictionary order.
            foreach (IArchitectureElement module in this.loadedModules.Values)
            {
                module.Stop();
            }
        }

        /// <summary>
        /// Restarts all the modules
        /// </summary>
        public void StartAllModules()
        {
            // Iterating a copy means a Start that adds or removes modules does not invalidate the
            // loop's enumerator.
            Dictionary<string, IArchitectureElement> modulesToStart = new Dictionary<string, IArchitectureElement>(this.loadedModules);

            foreach (IArchitectureElement module in modulesToStart.Values)
            {
                // The cast assumes every loaded element is a Module. Modules already started
                // are skipped, and the modules after them are still started.
                if (!((Module)module).IsStarted)
                {
                    module.Start();
                }
                else
                {
                    continue;
                }
            }
        }


        /// <summary>
        /// Build the Modules Data document
        /// </summary>
        public XmlDocument SaveModulesData()
        {
            // Builds a plain SavedData element, then wraps its compressed XML as text inside a
            // ZippedSavedData root carrying the same name and versions; LoadModulesData
            // decompresses that text again.
            XmlDocument xmlDocument = new XmlDocument();
            XmlElement dataElement = xmlDocument.CreateElement(_SAVEDDATA_ELEMENT_NAME);

            dataElement.SetAttribute(_SAVEDDATA_NAME_ATTRIBUTE_NAME, this.id);
            dataElement.SetAttribute(_SAVEDDATA_VERSION_ATTRIBUTE_NAME, elementVersion.ToString());
            dataElement.SetAttribute(_SAVEDDATA_COMPATIBILITY_VERSION_ATTRIBUTE_NAME, this.dataCompatibilityVersion.ToString());

            foreach (string key in this.loadedModules.Keys)
            {
                // Dynamically loaded modules are not saved, so their data is not restored by
                // LoadModulesData.
                if (!loadedDynamicModules.Contains(key))
                {
                    this.loadedModules[key].Save(dataElement);
                }
            }

            string compressedData = FilesManager.Compress(dataElement.OuterXml);

            XmlDocument compressedDocument = new XmlDocument();
            XmlElement rootElement = compressedDocument.CreateElement(_ZIPSAVEDDATA_ELEMENT_NAME);
            rootElement.SetAttribute(_SAVEDDATA_NAME_ATTRIBUTE_NAME, this.id);
            rootElement.SetAttribute(_SAVEDDATA_VERSION_ATTRIBUTE_NAME, this.elementVersion.ToString());
            rootElement.SetAttribute(_SAVEDDATA_COMPATIBILITY_VERSION_ATTRIBUTE_NAME, this.dataCompatibilityVersion.ToString());
            XmlText savedDataText = compressedDocument.CreateTextNode(compressedData);
            rootElement.AppendChild(savedDataText);
            compressedDocument.AppendChild(rootElement);

            return compressedDocument;
        }

        /// <summary>
        /// Unload all modules
        /// </summary>
        public void UnloadModules()
        {
            // Releases all elements in two passes, BeforeRelease first and then PrepareToRelease,
            // and only afterwards clears every registry and the converter list.
            List<IArchitectureElement> architectureElements = new List<IArchitectureElement>(this.loadedModules.Values);

            NotifyReleaseRequested(architectureElements);
            PrepareToRelease(architectureElements);

            architectureElements.Clear();
            this.loadedModules.Clear();
            this.loadedDynamicModules.Clear();

            this.modulesConsumedPorts.Clear();
            this.modulesProvidedPorts.Clear();

            this.initializationDependencies.Clear();
            this.orderedArchitectureElementsToInitialize.Clear();
            this.converterInformations.Clean();
        }

        private void NotifyReleaseRequested(IEnumerable<IArchitectureElement> listOfModulesToUnload)
        {
            foreach (IArchitectureElement module in listOfModulesToUnload)
            {
                module.BeforeRelease();
            }
        }

        private void PrepareToRelease(IEnumerable<IArchitectureElement> listOfModulesToUnload)
        {
            foreach (IArchitectureElement module in listOfModulesToUnload)
            {
                string elementName = module.FullId;
                // Debug output brackets each PrepareToRelease call, so a call that hangs shows
                // only the start line.
                System.Diagnostics.Debug.WriteLine("Module %1 PrepareToRelease started ...".Replace("%1", elementName));

                module.PrepareToRelease();

                System.Diagnostics.Debug.WriteLine("Module %1 PrepareToRelease ended".Replace("%1", elementName));
            }
        }


        /// <summary>
        /// Release the subtree (Cleanup without call any inherited methods)
        /// </summary>
        public void Release()
        {
            // Only the kernel reference is dropped; any later call that uses the kernel throws
            // NullReferenceException.
            this.kernel = null;
        }


        #endregion


        #region IArchitectureElementOwner Membres

        public String DataFolderRelativePath
        {
            get
            {
                // Always returns an empty string.
                return String.Empty;
            }
        }

        #endregion

        /// <summary>
        /// Holds the last message passed to NotifyErrorMessage; LoadModulesData clears it on entry
        /// and stops at the first module that sets it.
        /// </summary>
        private ErrorMessage errorMessageReceived;

        public void NotifyErrorMessage(ErrorMessage errorMessage)
        {
            // The message is stored before being forwarded, so LoadModulesData sees it even though
            // the kernel reports it as a fatal error.
            this.errorMessageReceived = errorMessage;
            kernel.ServicesManager.NotifyError(ErrorLevel.FatalError, this.errorMessageReceived.Message);
        }
    }
}
