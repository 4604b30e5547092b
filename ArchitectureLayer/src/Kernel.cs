using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using ArchitectureLayer.Architecture;
using ArchitectureLayer.Architecture.ElementsProvider;
using ArchitectureLayer.Architecture.Shared;
using ArchitectureLayer.Architecture.States;
using ArchitectureLayer.Informations;
using ArchitectureLayer.Messages;
using ArchitectureLayer.Services;
using CommonTools.IO;
using KernelInterfaces.Architecture;
using KernelInterfaces.Techno;
using ProductDatabaseAccess;

namespace ArchitectureLayer
{
    /// <summary>
    /// The kernel of one domain. Initialize creates the managers and starts the architecture that
    /// the kernel config file describes; GetDataToSave and SetDataToLoad save and load the
    /// modules' data; PrepareToRelease stops it. Instance is the kernel created last.
    /// </summary>
    public class Kernel : IKernel, IArchiLayer
    {
        #region Constants

        private const string _EXCEPTION_INITIALIZE_FAILED = "Kernel initialization failed : %1";
        private const string _EXCEPTION_SETDATATOLOAD_FAILED = "SetDataToLoad failed : %1";

        // Kernel config: <KernelConfig staticTopology="..." context="..." ps3db="..." ps3dbConfigKey="..."/>,
        // its paths relative to the data folder.
        private const string _STATICTOPOLOGY_ATTRIBUTE_NAME = "staticTopology";
        private const string _CONTEXT_ATTRIBUTE_NAME = "context";
        private const string _PS3DB_ATTRIBUTE_NAME = "ps3db";
        private const string _PS3DB_CONFIGKEY_ATTRIBUTE_NAME = "ps3dbConfigKey";

        private const string _PS3DB_KEY_SEPARATOR = "\\";

        #endregion

        #region Fields

        private static Kernel instance;

        private StatesManager statesManager;
        private ServicesManager servicesManager;
        private InformationsManager informationsManager;
        private ModulesManager modulesManager;
        private ElementsProvider elementsProvider;
        private MessageExecutor messageExecutor;
        private IFilesManager filesManager;
        private string systemTag;

        private string ps3dbPath;
        private string ps3dbConfigKey;
        private Dictionary<string, string> ps3dbProperties;

        #endregion

        public event Action ArchitectureUpdated;

        public Kernel()
        {
            instance = this;
        }

        public static Kernel Instance
        {
            get { return instance; }
        }

        #region Start sequence

        /// <summary>
        /// Creates the managers, then loads the static topology, the context, the modules and
        /// their bricks, initialises and starts them, and allows the techno-kernel exchanges once
        /// the architecture is running. A failure is notified to the techno layer as a fatal error.
        /// </summary>
        /// <param name="kernelConfigPath">Absolute path of the kernel config file.</param>
        /// <returns>Whether the architecture is running.</returns>
        public bool Initialize(ITechnoLayer technoLayer, IRemoteInformationProvider remoteInformationProvider, IFilesManager kernelFilesManager, string kernelSystemTag, string kernelConfigPath)
        {
            filesManager = kernelFilesManager;
            systemTag = kernelSystemTag;

            statesManager = new StatesManager();
            servicesManager = new ServicesManager(this, technoLayer);
            informationsManager = new InformationsManager(this, remoteInformationProvider);
            modulesManager = new ModulesManager(this);
            elementsProvider = new ElementsProvider();
            messageExecutor = new MessageExecutor();
            messageExecutor.Start("Kernel.MessageExecutor");

            servicesManager.Initialize();
            informationsManager.Initialize();
            modulesManager.Initialize();

            bool initialized = false;
            if (statesManager.FunctionCanBeLaunched(Functions.ArchiLayer_Initialize))
            {
                try
                {
                    statesManager.ChangeCondition(Conditions.INITIALIZATION_REQUESTED, true);

                    // The kernel config stands beside the program, never in a zipped data folder.
                    XmlDocument kernelConfigDocument = new XmlDocument();
                    kernelConfigDocument.Load(kernelConfigPath);
                    XmlElement kernelConfig = kernelConfigDocument.DocumentElement;
                    LoadProductDataBase(kernelConfig);
                    modulesManager.LoadModulesTopology(LoadDataDocument(kernelConfig, _STATICTOPOLOGY_ATTRIBUTE_NAME));
                    modulesManager.LoadModulesContext(LoadDataDocument(kernelConfig, _CONTEXT_ATTRIBUTE_NAME));
                    modulesManager.InitializeLoadedArchitectureElements();
                    modulesManager.StartAllModules();

                    // UP to RUNNING, then the techno layer may call the services.
                    statesManager.ChangeCondition(Conditions.INITIALIZATION_REQUESTED, false);
                    servicesManager.AllowTKExchanges(true);
                    initialized = true;
                }
                catch (Exception e)
                {
                    servicesManager.NotifyError(ErrorLevel.FatalError, _EXCEPTION_INITIALIZE_FAILED.Replace("%1", Services.ServicesManager.GetExceptionMessage(e)));
                }
            }
            return initialized;
        }

        private XmlDocument LoadDataDocument(XmlElement kernelConfig, string pathAttributeName)
        {
            string path = GetFullAbsoluteDataPath(null, XmlUtils.GetSafeAttribute(kernelConfig, pathAttributeName));
            XmlDocument document = new XmlDocument();
            document.XmlResolver = null;
            return filesManager.BuildXmlDocument(path, document);
        }

        private void LoadProductDataBase(XmlElement kernelConfig)
        {
            ps3dbPath = GetFullAbsoluteDataPath(null, XmlUtils.GetSafeAttribute(kernelConfig, _PS3DB_ATTRIBUTE_NAME));
            ps3dbConfigKey = XmlUtils.GetSafeAttribute(kernelConfig, _PS3DB_CONFIGKEY_ATTRIBUTE_NAME);

            XmlReaderSettings settings = new XmlReaderSettings();
            settings.IgnoreComments = true;
            settings.IgnoreWhitespace = true;
            using (XmlReader reader = filesManager.BuildXmlReader(ps3dbPath, settings))
            {
                ps3dbProperties = ProductDataBaseAccess.RetrievePropertiesAndValuesFromXmlReader(reader);
            }
        }

        #endregion

        #region IArchiLayer Members

        /// <summary>
        /// The services of the running architecture, or null when the state refuses them.
        /// </summary>
        public IInternalServicesProvider GetServiceProvider()
        {
            return statesManager.FunctionCanBeLaunched(Functions.ArchiLayer_GetServiceProvider) ? servicesManager : null;
        }

        /// <summary>
        /// The public informations of the running architecture, or null when the state refuses them.
        /// </summary>
        public IInformationsProvider GetInformationProvider()
        {
            return statesManager.FunctionCanBeLaunched(Functions.ArchiLayer_GetInformationProvider) ? informationsManager : null;
        }

        /// <summary>
        /// The modules' data as a ZippedSavedData document, or null when the state refuses a save.
        /// </summary>
        public string GetDataToSave()
        {
            string dataToSave = null;
            if (statesManager.FunctionCanBeLaunched(Functions.ArchiLayer_GetDataToSave))
            {
                statesManager.ChangeCondition(Conditions.SAVE_REQUESTED, true);
                try
                {
                    dataToSave = modulesManager.SaveModulesData().OuterXml;
                }
                finally
                {
                    statesManager.ChangeCondition(Conditions.SAVE_REQUESTED, false);
                }
            }
            return dataToSave;
        }

        /// <summary>
        /// Loads data that GetDataToSave gave; false when the state refuses it or the modules
        /// could not load it, in which case the error is notified.
        /// </summary>
        public bool SetDataToLoad(string dataToLoad)
        {
            bool loaded = false;
            if (statesManager.FunctionCanBeLaunched(Functions.ArchiLayer_SetDataToLoad))
            {
                try
                {
                    XmlDocument modulesData = new XmlDocument();
                    modulesData.XmlResolver = null;
                    modulesData.LoadXml(dataToLoad);
                    loaded = modulesManager.LoadModulesData(modulesData);
                }
                catch (Exception e)
                {
                    servicesManager.NotifyError(ErrorLevel.FatalError, _EXCEPTION_SETDATATOLOAD_FAILED.Replace("%1", Services.ServicesManager.GetExceptionMessage(e)));
                }
            }
            return loaded;
        }

        /// <summary>
        /// Stops the exchanges, unloads every module, then releases the managers; the states
        /// manager stays in RELEASED, where every function is refused.
        /// </summary>
        public void PrepareToRelease()
        {
            if (statesManager.FunctionCanBeLaunched(Functions.ArchiLayer_PrepareToRelease))
            {
                statesManager.ChangeCondition(Conditions.RELEASE_REQUESTED, true);
                // Running domain actions hold the architecture in RUNNING until they stop.
                statesManager.WaitForState(States.RELEASING);
                servicesManager.AllowTKExchanges(false);
                modulesManager.UnloadModules();
                statesManager.ChangeCondition(Conditions.RELEASE_REQUESTED, false);

                servicesManager.Release();
                informationsManager.Release();
                modulesManager.Release();
                messageExecutor.Stop();
            }
        }

        #endregion

        #region IKernel Members

        public IModulesManager ModulesManager
        {
            get { return modulesManager; }
        }

        public IInformationsManager InformationsManager
        {
            get { return informationsManager; }
        }

        public IServicesManager ServicesManager
        {
            get { return servicesManager; }
        }

        public IStatesManager StatesManager
        {
            get { return statesManager; }
        }

        public IFilesManager FilesManager
        {
            get { return filesManager; }
        }

        public IMessageExecutor MessageExecutor
        {
            get { return messageExecutor; }
        }

        /// <summary>
        /// The name of the static topology.
        /// </summary>
        public string DomainId
        {
            get { return modulesManager.Id; }
        }

        public ElementsProvider ElementsProvider
        {
            get { return elementsProvider; }
        }

        public string SystemTag
        {
            get { return systemTag; }
        }

        public UserLevel UserLevel { get; set; }

        /// <summary>
        /// Never determined by this kernel.
        /// </summary>
        public bool? ModuleIdUpdateRequired
        {
            get { return null; }
        }

        /// <summary>
        /// Data folder, then the element's own data folder (already relative to the data folder),
        /// then dataRelativePath.
        /// </summary>
        public string GetFullAbsoluteDataPath(IArchitectureElement archiElement, string dataRelativePath)
        {
            string elementFolder = (archiElement == null) ? string.Empty : archiElement.DataFolderRelativePath;
            return Path.Combine(filesManager.DataFolderAbsolutePath, elementFolder, dataRelativePath);
        }

        public string GetFullAbsoluteBitmapsPath(string bitmapRelativePath)
        {
            return Path.Combine(filesManager.BitmapsFolderAbsolutePath, bitmapRelativePath);
        }

        public string GetFullAbsoluteBinPath(string binRelativePath)
        {
            return Path.Combine(filesManager.BinFolderAbsolutePath, binRelativePath);
        }

        /// <summary>
        /// Reads a key under the domain's config key of the product database; null when absent.
        /// </summary>
        public string ReadPS3DBValue(string relativePath)
        {
            return ReadPS3DBValueFromRoot(ps3dbConfigKey + _PS3DB_KEY_SEPARATOR + relativePath);
        }

        /// <summary>
        /// Reads a full key of the product database, its parts split by '\' or ':'; null when absent.
        /// </summary>
        public string ReadPS3DBValueFromRoot(string path)
        {
            string value;
            ps3dbProperties.TryGetValue(path.Replace(":", _PS3DB_KEY_SEPARATOR), out value);
            return value;
        }

        /// <summary>
        /// Sets a key under the domain's config key and writes the product database file back;
        /// false when it could not be written, as from a zipped data folder.
        /// </summary>
        public bool WritePS3DBValue(string relativePath, string propertyValue)
        {
            bool written = false;
            if (!filesManager.DataFolderZipped)
            {
                try
                {
                    ps3dbProperties[ps3dbConfigKey + _PS3DB_KEY_SEPARATOR + relativePath] = propertyValue;
                    File.WriteAllText(ps3dbPath, ProductDataBaseAccess.WritePropertiesToXML(ps3dbProperties));
                    written = true;
                }
                catch (Exception)
                {
                    written = false;
                }
            }
            return written;
        }

        /// <summary>
        /// The keys one level under the property (under the domain's config key), with their values.
        /// </summary>
        public Dictionary<string, string> GetPS3DBSubProperties(string propertyName)
        {
            string prefix = ps3dbConfigKey + _PS3DB_KEY_SEPARATOR + propertyName + _PS3DB_KEY_SEPARATOR;
            Dictionary<string, string> subProperties = new Dictionary<string, string>();
            foreach (KeyValuePair<string, string> property in ps3dbProperties)
            {
                if (property.Key.StartsWith(prefix) && property.Key.IndexOf(_PS3DB_KEY_SEPARATOR, prefix.Length) < 0)
                {
                    subProperties.Add(property.Key, property.Value);
                }
            }
            return subProperties;
        }

        public List<string> GetPS3DBSubPropertiesKeys(string propertyName)
        {
            return new List<string>(GetPS3DBSubProperties(propertyName).Keys);
        }

        public void NotifyArchitectureUpdated()
        {
            if (ArchitectureUpdated != null)
            {
                ArchitectureUpdated();
            }
        }

        #endregion
    }
}
