/*
 * Holds the state shared by FDT/DTM interface managers: the container, the DTM's system tag, the
 * FDT version, the files manager and a fixed en-US culture. The services provider and message
 * executor are injected after construction. Subclasses supply external-service handling and kernel
 * event handling, and SendInternalService forwards requests to the injected provider, so
 * SetIntServicesProvider must run before it is used.
 */
using System.Globalization;

using Jigfdt.Fdt100;
using CommonTools.IO;

namespace TechnologicalKernel
{
    abstract class FdtDtmInterfaceManager
    {
        public FdtDtmInterfaceManager(IFdtContainer fdt, string systemTag, FdtDtmVersion fdtVersion, FilesManager filesManagerToUse)
        {
            this.fdt = fdt;
            this.systemTag = systemTag;
            this.filesManager = filesManagerToUse;
            this.fdtVersion = fdtVersion;
            // Fixed to en-US, independent of the machine's regional settings.
            this.defaultCulture = new CultureInfo("en-US");
        }

        /// <summary>
        /// Called by CommunicationKernel.
        /// </summary>
        /// <param name="intServicesProvider">The internal services provider.</param>
        public void SetIntServicesProvider(KernelInterfaces.Architecture.IInternalServicesProvider intServicesProvider)
        {
            this.servicesProvider = intServicesProvider;
        }

        public void SetAKMessnger(KernelInterfaces.Architecture.IMessageExecutor akMessageExecutor)
        {
            this.akMessenger = akMessageExecutor;
        }

        protected delegate string ExecuteInternalServiceDel(string serviceId, string arguments);
        

        #region FdtDtmInterfaceManager
        public abstract string ExecuteExternalService(string serviceId, string serviceArgs);
        public abstract void OnEvent(string eventId, string eventArgs);
        #endregion

        /// <summary>
        /// Casts the provider's object result to string, so null passes through and a non-string
        /// result throws InvalidCastException. A provider that has not been injected causes a
        /// NullReferenceException.
        /// </summary>
        public string SendInternalService(string serviceId, string arguments)
        {
            object ret = servicesProvider.ExecuteInternalService(serviceId, arguments);
            return (string)ret;
        }


        protected string systemTag;
        public KernelInterfaces.Architecture.IInternalServicesProvider servicesProvider;
        protected KernelInterfaces.Architecture.IMessageExecutor akMessenger;
        protected IFdtContainer fdt;
        protected FdtDtmVersion fdtVersion;
        protected FdtDtmDataConvertor fdtDtmDataConvertor;

        protected CommonTools.IO.FilesManager filesManager;
        protected CultureInfo defaultCulture;
    }

    /// <summary>
    /// Plain holder for a four-part version number, with no comparison or parsing logic.
    /// </summary>
    internal class FdtDtmVersion
    {
        public FdtDtmVersion(int major, int minor, int release, int build)
        {
            this.major = major;
            this.minor = minor;
            this.release = release;
            this.build = build;
        }

        public int major;
        public int minor;
        public int release;
        public int build;
    }    
}
