/*
 * Loads the service objects named in a device's XML services definition and registers them with
 * the kernel's services manager, one manager per device. "Protocol" entries are only recorded as a
 * protocol id to service id to assembly path map; UpdateDeviceServices loads them once a protocol
 * is chosen. "NotProtocol" entries are loaded and registered at once. Loading finds or loads each
 * assembly, then creates every concrete synchronous or asynchronous service type in it with the
 * device as the constructor argument. Only instances whose Id was asked for are kept. Protocol
 * services are held in currentServices so that a protocol change can unregister them first.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Globalization;
using System.IO;
using System.Xml;
using ArchitectureLayer.Architecture;
using RENLAVO.SysDev.Architecture;
using ArchitectureLayer.Services;
using System.Diagnostics;

namespace RENLAVO.SysDev.DeviceServices
{
    public class DeviceServicesManager : ArchitectureLayer.Services.IServiceOwner
    {
        #region Private Declarations
        /// <summary>
        /// The %1, %2 and %3 markers are replaced in turn by the assembly name, the file path and
        /// the inner exception message.
        /// </summary>
        internal const string _EXCEPTION_ASSEMBLYGETTYPES =
            "Exception while trying to get types from assembly '%1' from file '%2' (%3)";
       
        /// <summary>
        /// Outer key is the protocol id; the inner map goes from service id to absolute assembly
        /// path. LoadProtocolServices fills it and UpdateDeviceServices reads it.
        /// </summary>
        private readonly Dictionary<string, Dictionary<string, string>> protocolServicesAssemblies = new Dictionary<string, Dictionary<string, string>>(); //search services with an efficient way
        private readonly ArchitectureLayer.Services.IServicesManager servicesManager;

        private readonly IKernel kernel;

        /// <summary>
        /// Holds only the protocol-dependent services. Its lists stay null until the first
        /// successful protocol load, which is why ClearCurrentServices checks them for null.
        /// </summary>
        private ServicesCreated currentServices;

        private IDeviceBrick associatedDevice;

        /// <summary>
        /// The struct is copied when passed, but its two lists are references, so services added by
        /// a callee are seen by the caller.
        /// </summary>
        private struct ServicesCreated
        {
            public List<AsynchronousService> asyncServices;
            public List<SynchronousService> syncServices;
        }
        #endregion

        #region public methods
        /// <summary>
        /// The device services manager is constructed for each device.
        /// </summary>
        /// <param name="kernel">architecture kernel</param>
        /// <param name="currentDevice">corresponding device</param>
        public DeviceServicesManager(IKernel kernel, IDeviceBrick currentDevice)
        {
            this.servicesManager = kernel.ServicesManager;
            this.kernel = kernel;

            this.associatedDevice = currentDevice;
        }

        /// <summary>
        /// Also empties the protocol map, so a later UpdateDeviceServices with an unknown id
        /// returns true because the map is empty.
        /// </summary>
        public void PrepareToRelease(){
            this.servicesManager.UnregisterServices(this);
            this.protocolServicesAssemblies.Clear();
        }
        #endregion



        #region private methods
        /// <summary>
        /// Gives each call fresh lists, so the result never shares lists with currentServices from
        /// an earlier load.
        /// </summary>
        private ServicesCreated LoadDeviceServices(IDictionary<string, List<string>> servicesByPath)
        {
            ServicesCreated result = new ServicesCreated();
            result.syncServices = new List<SynchronousService>();
            result.asyncServices = new List<AsynchronousService>();

            foreach (KeyValuePair<string, List<string>> entry in servicesByPath)
            {
                LoadProtocolDeviceServicesFromAssembly(entry.Key, entry.Value, result);
            }

            return result;
        }

        /// <summary>
        /// Tries to find a list of services into an assembly path.
        /// </summary>
        /// <param name="assemblyPath">path of the assembly to seek.</param>
        /// <param name="serviceIds">ids of the services to find.</param>
        /// <param name="result">The loaded services if any.</param>
        private void LoadProtocolDeviceServicesFromAssembly(string assemblyPath, IList<string> serviceIds, ServicesCreated result)
        {
            bool isFile = File.Exists(assemblyPath);
            // The assert works only in debug builds; in release a missing file is passed on and
            // Assembly.LoadFrom throws.
            Debug.Assert(isFile);

            Assembly loadedAssembly = null;
            foreach (Assembly alreadyLoadedAssembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                // Location throws NotSupportedException for dynamically generated assemblies; loc
                // then stays empty and the loop moves on.
                string loc = string.Empty;
                try
                {
                    loc = alreadyLoadedAssembly.Location;
                }
                catch (NotSupportedException)
                {
                    //ignore the exception for dynamically generated classes.
                }

                // The comparison is exact and case-sensitive, so the same file written with other
                // casing or another path form is not matched and is loaded again.
                bool same = loc.Equals(assemblyPath);
                if (same)
                {
                    loadedAssembly = alreadyLoadedAssembly;
                    break;
                }
            }

            // The idea of loading assembly multiple times is bad: 
            // 1. all classes in assembly are loaded multiple times - memory leak
            // 2. static readonly field in class loaded multipe times - instance comparition problems
            if (loadedAssembly == null)
            {
                loadedAssembly = Assembly.LoadFrom(assemblyPath);
            }

            Type[] loadedTypes;

            try
            {
                loadedTypes = loadedAssembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                // The type load failure is reported with the assembly and path filled into the
                // message; the original exception is not attached as inner exception.
                throw new global::System.TypeLoadException(_EXCEPTION_ASSEMBLYGETTYPES.Replace("%1", loadedAssembly.ToString()).Replace("%2", assemblyPath).Replace("%3", e.Message));
            }

            foreach (Type type in loadedTypes)
            {
                bool isAsyncService = typeof(AsynchronousService).IsAssignableFrom(type);
                bool isSyncService = typeof(SynchronousService).IsAssignableFrom(type);

                // Every concrete service type is created, even ones not asked for, because a
                // service's Id is known only after construction. Each such type needs a public
                // constructor that accepts the device.
                if ((isAsyncService || isSyncService) && !type.IsAbstract)
                {
                    Service service = (Service)loadedAssembly.CreateInstance(type.FullName, false,
                            BindingFlags.Instance | BindingFlags.Public, null,
                            new object[] { associatedDevice }, CultureInfo.InvariantCulture, null);

                    // Example: an assembly holds types with Ids A, B and C, and serviceIds is [A,
                    // C]; two instances are kept and the B instance is discarded.
                    if (serviceIds.Contains(service.Id))
                    {

                        if (isAsyncService)
                        {
                            result.asyncServices.Add((AsynchronousService)service);
                        }
                        else
                        {
                            result.syncServices.Add((SynchronousService)service);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A null definition is ignored, and child nodes other than "Protocol" and "NotProtocol"
        /// elements are skipped.
        /// </summary>
        public void LoadDeviceServicesDefinition(XmlElement deviceServicesDefinition, string deviceId)
        {
            if (deviceServicesDefinition == null)
                return;

            foreach (XmlNode node in deviceServicesDefinition.ChildNodes)
            {
                switch (node.Name)
                {
                    case "Protocol":
                        LoadProtocolServices(node);
                        break;

                    case "NotProtocol":
                        LoadNotProtocolServices(node);
                        break;
                }
            }
        }

        private void LoadProtocolServices(XmlNode protocolServices)
        {
            string protocolId = protocolServices.Attributes["id"].Value;
            string serviceId = null;
            string serviceAssemblyPath = null;

            // Each protocol id may be defined once; a repeat fails this assert in debug builds,
            // and in any build the Add below throws ArgumentException.
            Debug.Assert(!this.protocolServicesAssemblies.ContainsKey(protocolId));

            Dictionary<string, string> serviceAssemblyList = new Dictionary<string, string>();
            foreach (XmlNode service in protocolServices.ChildNodes)
            {
                // Skips whitespace and comment nodes, which have no attributes.
                if (service.NodeType != XmlNodeType.Element)
                    continue;
                serviceId = service.Attributes["serviceId"].Value;
                serviceAssemblyPath = service.Attributes["assemblyPath"].Value;
                serviceAssemblyPath = kernel.GetFullAbsoluteBinPath(serviceAssemblyPath);

                // A service id repeated within one protocol makes Add throw ArgumentException.
                serviceAssemblyList.Add(serviceId, serviceAssemblyPath);
            }

            this.protocolServicesAssemblies.Add(protocolId, serviceAssemblyList);
        }

        private void LoadNotProtocolServices(XmlNode notProtocols)
        {
            string serviceId = null;
            string serviceAssemblyPath = null;

            // Grouping by absolute path means each assembly is scanned once. For example, three
            // services spread over two assemblies lead to two scans.
            Dictionary<string, List<string>> listByAssemblies = new Dictionary<string, List<string>>();

            foreach (XmlNode service in notProtocols.ChildNodes)
            {
                if (service.NodeType != XmlNodeType.Element)
                    continue;
                serviceId = service.Attributes["serviceId"].Value;
                serviceAssemblyPath = service.Attributes["assemblyPath"].Value;

                serviceAssemblyPath = kernel.GetFullAbsoluteBinPath(serviceAssemblyPath);

                List<string> serviceList = null;
                if (listByAssemblies.ContainsKey(serviceAssemblyPath))
                {
                    serviceList = listByAssemblies[serviceAssemblyPath];
                }
                else
                {
                    serviceList = new List<string>();
                    listByAssemblies.Add(serviceAssemblyPath, serviceList);
                }
                serviceList.Add(serviceId);
            }

            ServicesCreated createdServices = new ServicesCreated();
            createdServices.syncServices = new List<SynchronousService>();
            createdServices.asyncServices = new List<AsynchronousService>();

            foreach (KeyValuePair<string, List<string>> entry in listByAssemblies)
            {
                LoadProtocolDeviceServicesFromAssembly(entry.Key, entry.Value, createdServices);
            }

            // These services are registered but not stored in currentServices, so later protocol
            // changes leave them registered.
            this.RegisterServices(createdServices);
        }

        /// <summary>
        /// Null or empty clears the services and returns true. An unknown protocol still clears
        /// them and returns false, unless the device names no protocol at all.
        /// </summary>
        public bool UpdateDeviceServices(string protocolId)
        {
            bool result = false;

            if (protocolId != null && protocolId != string.Empty)
            {
                // The old protocol services are unregistered before the lookup, so an unknown
                // protocol leaves the device with none.
                ClearCurrentServices();

                if (this.protocolServicesAssemblies.ContainsKey(protocolId))
                {
                    IDictionary<string, string> assemblyList = protocolServicesAssemblies[protocolId];
                    IDictionary<string, List<string>> servicesByAssembly = IndexByAssemblyPath(assemblyList);
                    this.currentServices = this.LoadDeviceServices(servicesByAssembly);
                    this.RegisterServices(this.currentServices);

                    result = true;
                }
                else
                {
                    // A device whose services name no protocol at all has no port to connect.
                    result = (this.protocolServicesAssemblies.Count == 0);
                }
            }
            else
            {
                ClearCurrentServices();
                result = true;
            }

            return result;
        }

        /// <summary>
        /// Asynchronous services are registered before synchronous ones.
        /// </summary>
        private void RegisterServices(ServicesCreated createdServices)
        {
            foreach (AsynchronousService aserv in createdServices.asyncServices)
            {
                this.servicesManager.RegisterAsynchronousService(aserv);
            }

            foreach (SynchronousService sserv in createdServices.syncServices)
            {
                this.servicesManager.RegisterSynchronousService(sserv);
            }
        }

        /// <summary>
        /// Turns a service to path map into a path to services map. For example, {S1: a.dll, S2:
        /// a.dll, S3: b.dll} becomes {a.dll: [S1, S2], b.dll: [S3]}.
        /// </summary>
        private IDictionary<string, List<string>> IndexByAssemblyPath(IDictionary<string, string> serviceAssemblies)
        {
            Dictionary<string, List<string>> result = new Dictionary<string, List<string>>();

            foreach (KeyValuePair<string, string> assemblyDesc in serviceAssemblies)
            {
                string assemblyPath = assemblyDesc.Value;
                string serviceId = assemblyDesc.Key;

                List<string> ids;
                if (result.ContainsKey(assemblyPath))
                {
                    ids = result[assemblyPath];
                }
                else {
                    ids = new List<string>();
                    result.Add(assemblyPath, ids);
                }
                ids.Add(serviceId);
            }
            return result;
        }

        private void ClearCurrentServices()
        {
            // Services are unregistered by Id with the device as owner. The lists are then
            // emptied, so a second call does nothing.
            if (this.currentServices.asyncServices != null)
            {
                foreach (AsynchronousService service in this.currentServices.asyncServices)
                {
                    this.servicesManager.UnregisterAsynchronousService(service.Id, this.associatedDevice);
                }

                this.currentServices.asyncServices.Clear();
            }

            if (this.currentServices.syncServices != null)
            {
                foreach (SynchronousService service in this.currentServices.syncServices)
                {
                    this.servicesManager.UnregisterSynchronousService(service.Id, this.associatedDevice);
                }

                this.currentServices.syncServices.Clear();
            }
        }
        #endregion
    }
}
