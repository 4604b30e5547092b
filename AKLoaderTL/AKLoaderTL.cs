using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using ArchitectureLayer;
using ArchitectureLayer.Architecture;
using ArchitectureLayer.Architecture.Attributes;
using ArchitectureLayer.Services;
using CommonTools.IO;
using KernelInterfaces.Architecture;
using KernelInterfaces.Techno;

namespace AKLoaderTechnoLayer
{
    /// <summary>
    /// Techno layer of the architecture loader: starts the kernel from the kernel.config of the
    /// frame's folder, hands the frame's calls to it, and passes the kernel's external services,
    /// events and informations on to the frame.
    /// </summary>
    public class AKLoaderTL : MarshalByRefObject, IAKLoaderTL, ITechnoLayer, IRemoteInformationProvider, IAsynchronousServiceLauncher
    {
        /// <summary>
        /// The frame that shows what the architecture does.
        /// </summary>
        public interface IDemoFrame
        {
            void LogMessage(string messageGroup, string message);

            string ExecuteExternalService(string serviceId, string arguments);
        }

        private const string KERNEL_CONFIG_FILE_NAME = "kernel.config";
        private const string APPLICATION_ID = "AKLoader";
        private const string ERROR_EVENT_ID = "KI_ErrorOccured";

        private IDemoFrame demoFrame;
        private Kernel kernel;

        #region IAKLoaderTL Members

        /// <summary>
        /// Starts the architecture, then loads the saved data if any; false when either failed,
        /// the kernel having logged why.
        /// </summary>
        public bool StartArchi(IDemoFrame frame, string configFolder, string savedData)
        {
            demoFrame = frame;
            kernel = new Kernel();
            bool started = kernel.Initialize(this, this, new FilesManager(APPLICATION_ID), APPLICATION_ID, Path.Combine(configFolder, KERNEL_CONFIG_FILE_NAME));
            if (started && savedData != null)
            {
                started = kernel.SetDataToLoad(savedData);
            }
            return started;
        }

        public bool StopArchi()
        {
            kernel.PrepareToRelease();
            return true;
        }

        public string Save()
        {
            return kernel.GetDataToSave();
        }

        public string ExecuteInternalService(string serviceId, string arguments)
        {
            return kernel.GetServiceProvider().ExecuteInternalService(serviceId, arguments);
        }

        public object[] ExecuteInternalService(string serviceId, params object[] arguments)
        {
            return kernel.GetServiceProvider().ExecuteInternalService(serviceId, arguments);
        }

        /// <summary>
        /// Says whether the service started; its results are logged when it finishes.
        /// </summary>
        public string ExecuteAsynchronousService(string serviceId, string arguments)
        {
            return kernel.ServicesManager.Start(serviceId, this, arguments).ToString();
        }

        public List<string> GetSynchronousServices()
        {
            return GetProvidedServices(typeof(SynchronousService));
        }

        public List<string> GetAsynchronousServices()
        {
            return GetProvidedServices(typeof(AsynchronousService));
        }

        /// <summary>
        /// The kernel's graphical services build their screen on the HMI side and only say whether
        /// they did: no screen comes back here, the HMI's panel loader gives it (Launch HMI).
        /// </summary>
        public IScreen GetGraphicalServiceScreen(string serviceId)
        {
            kernel.GetServiceProvider().GetGraphicalServiceScreen(serviceId);
            return null;
        }

        /// <summary>
        /// The ids of the services that the bricks provide, as each brick registers them.
        /// </summary>
        private List<string> GetProvidedServices(Type serviceType)
        {
            List<string> services = new List<string>();
            foreach (Brick brick in kernel.ElementsProvider.GetElements<Brick>())
            {
                foreach (FieldInfo field in brick.GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Instance))
                {
                    Service service = field.GetValue(brick) as Service;
                    if (field.IsDefined(typeof(ProvidedService), true) && serviceType.IsInstanceOfType(service))
                    {
                        services.Add(service.Id);
                    }
                }
            }
            return services;
        }

        #endregion

        #region IAsynchronousServiceLauncher Members

        public void NotifyAsynchronousServiceExecutionFinished(string serviceId, IServiceOwner owner, object[] result)
        {
            demoFrame.LogMessage("Service", serviceId + " finished :\n" + string.Join("\n", result ?? new object[0]) + "\n");
        }

        #endregion

        #region ITechnoLayer Members

        public string ExecuteExternalService(string serviceId, string serviceArguments)
        {
            return demoFrame.ExecuteExternalService(serviceId, serviceArguments);
        }

        public void OnEvent(string eventId, string eventArguments)
        {
            demoFrame.LogMessage(eventId == ERROR_EVENT_ID ? "Error" : "Event", eventId + " : " + eventArguments);
        }

        #endregion

        #region IRemoteInformationProvider Members

        public string GetDtmID()
        {
            return APPLICATION_ID;
        }

        /// <summary>
        /// The loader runs one domain: no other domain answers.
        /// </summary>
        public string GetRemoteInformation(string domainId, string infoId)
        {
            return null;
        }

        public string GetRemoteInformationList(string domainId)
        {
            return null;
        }

        public void NotifyInformationChanged(string infoId, string newValue)
        {
            demoFrame.LogMessage("NotifyInformationChanged", infoId + " = " + newValue);
        }

        public void NotifyInformationListChanged(string newValue)
        {
            demoFrame.LogMessage("NotifyInformationListChanged", newValue);
        }

        public bool SubscribeToRemoteInformationChange(string domainId, string infoId)
        {
            demoFrame.LogMessage("InformationSubscribe", "Subscribe to " + domainId + "/" + infoId);
            return false;
        }

        public bool UnsubscribeToRemoteInformationChange(string domainId, string infoId)
        {
            demoFrame.LogMessage("InformationSubscribe", "Unsubscribe from " + domainId + "/" + infoId);
            return false;
        }

        #endregion
    }
}
