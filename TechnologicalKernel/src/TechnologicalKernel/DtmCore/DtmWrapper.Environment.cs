using System.IO;
using Jigfdt.Fdt100;
using KernelInterfaces.Architecture;
using KernelInterfaces.Techno;
using TechnologicalKernel.Information;

namespace TechnologicalKernel.DtmCore
{
    /// <summary>
    /// The frame's first calls after InitNew or Load: the DTM takes its container, reads its
    /// config file, builds its managers and starts its architecture layer, whose kernel config is
    /// "&lt;appId&gt;.kernel.config" beside the program.
    /// </summary>
    public abstract partial class DtmWrapper
    {
        private const string _KERNEL_CONFIG_FILE_SUFFIX = ".kernel.config";

        public bool Environment(string systemTag, IFdtContainer container)
        {
            return StartEnvironment(DtmFunctions.Environment, systemTag, container, new FdtDtmVersion(1, 2, 0, 0));
        }

        public bool Environment2(string systemTag, IFdtContainer container, string frameInfo)
        {
            return CanLaunchFunction(DtmFunctions.Environment2)
                && StartEnvironment(DtmFunctions.Environment2, systemTag, container, GetFdtVersionFromDTMEnvironmentSchema(frameInfo));
        }

        /// <summary>
        /// A new DTM becomes enabled (InitNew then makes it run); a loaded one runs at once with
        /// its saved data. The state stays as it was when the architecture fails to start.
        /// </summary>
        private bool StartEnvironment(DtmFunctions function, string systemTag, IFdtContainer container, FdtDtmVersion fdtVersion)
        {
            bool environmentIsOk = CanLaunchFunction(function);
            if (environmentIsOk)
            {
                this.systemTag = systemTag;
                fdtContainer = container;
                dtmEvents = container as IDtmEvents;
                dtmEvents2 = container as IDtmEvents2;

                LoadConfigFile();
                InstanciateManagers(systemTag, container, fdtVersion);

                archiLayer = LoadAKByReflection();
                // Initialize and MessageExecutor are not on IArchiLayer: its files manager type is
                // not known to the interfaces' assembly.
                dynamic layer = archiLayer;
                string kernelConfigPath = Path.Combine(filesManager.BinFolderAbsolutePath, GetAppId() + _KERNEL_CONFIG_FILE_SUFFIX);
                environmentIsOk = layer.Initialize((ITechnoLayer)this, (IRemoteInformationProvider)informationManager, (CommonTools.IO.IFilesManager)filesManager, systemTag, kernelConfigPath);
                if (environmentIsOk && isLoaded)
                {
                    environmentIsOk = archiLayer.SetDataToLoad(dataToLoad);
                }
                if (environmentIsOk)
                {
                    archiLayer.ArchitectureUpdated += OnArchitectureUpdated;
                    servicesProvider = archiLayer.GetServiceProvider();
                    informationsProvider = archiLayer.GetInformationProvider();
                    akMessager = layer.MessageExecutor;
                    foreach (FdtDtmInterfaceManager manager in managers)
                    {
                        manager.SetIntServicesProvider(servicesProvider);
                        manager.SetAKMessnger(akMessager);
                    }
                    informationManager.SetInformationProvider(informationsProvider);

                    // The system device brick hands the screens' messenger as [true, messenger].
                    object[] messenger = servicesProvider.ExecuteInternalService("GetUIMessenger", new object[0]);
                    uiMessenger = messenger != null && messenger.Length > 1 ? messenger[1] as IAKUIMessaging : null;
                    // The screens' events (a panel's functional properties, linked values) reach the ActiveXs through it.
                    if (uiMessenger != null) uiMessenger.DtmSpecificEventOccured += OnEventMessagesOccured;

                    ApplyNewStateFromDtmFunction(function);
                }
            }
            return environmentIsOk;
        }
    }
}
