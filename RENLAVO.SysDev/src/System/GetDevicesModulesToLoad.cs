namespace RENLAVO.SysDev.System
{
    using global::System;
    using global::System.Collections;
    using global::System.Collections.Generic;
    using global::System.Diagnostics;
    using ArchitectureLayer.Services;
    using RENLAVO.SysDev.Architecture;
    using RENLAVO.SysDev.Device;
    using ParametersManager.Valorizations.Attributes;

    /// <summary>
    /// This is the base class for services to load specific modules upon certain topology changes.
    /// </summary>
    public abstract class GetDevicesModulesToLoad : SynchronousService
    {
        #region Members
        
        protected const string SERVICE_ID = "GetDevicesModulesToLoad";

        protected readonly SystemDeviceBrick systemDevice;

        /// <summary>
        /// Filled through AddModuleWithSupportedValues; a second registration of the same module
        /// name throws.
        /// </summary>
        private Dictionary<string, Dictionary<string, List<string>>> modulesAndSupportedValues =
           new Dictionary<string, Dictionary<string, List<string>>>();

        protected List<TopologyModule> topologyModulesList = new List<TopologyModule>();
        #endregion

        #region Constructor
        /// <summary>
        /// Primary constructor.
        /// </summary>
        /// <param name="serviceOwner">The standard device.</param>
        public GetDevicesModulesToLoad(IDeviceBrick serviceOwner)
            : base("GetDevicesModulesToLoad", serviceOwner)
        {
            this.systemDevice = (SystemDeviceBrick)serviceOwner;
        }
        #endregion

        #region Overriden methods
        /// <summary>
        /// Executed when the service receives a request.
        /// </summary>
        /// <param name="arguments">Arguments of the request.</param>
        /// <returns>Results of the request.</returns>
        protected override object[] DoExecute(params object[] arguments)
        {
            bool modulesFound;
            DateTime startTime = DateTime.Now;

            // Topology data is registered lazily on the first request only; an implementation that
            // adds nothing gets called again every time.
            if (topologyModulesList.Count == 0)
            {
                RegisterTopologyData();
            }

            modulesFound = AnalyseModulesToLoad();

            DateTime endTime = DateTime.Now;
            TimeSpan diff = endTime - startTime;

            Debug.WriteLine("GetDevicesModulesToLoad:DoExecute() duration + " + diff.TotalSeconds);
            return new object[] { modulesFound };
        }

        /// <summary>
        /// The argument must really be a Dictionary&lt;string, List&lt;string&gt;&gt;, otherwise
        /// the cast throws InvalidCastException.
        /// </summary>
        protected void AddModuleWithSupportedValues(String moduleName, IEnumerable moduleAndSupportedValues)
        {
            if (!modulesAndSupportedValues.ContainsKey(moduleName))
            {
                modulesAndSupportedValues.Add(moduleName, (Dictionary<string, List<string>>)moduleAndSupportedValues);
            }
            else
            {
                // module already registered
                throw new Exception("GetDevicesModulesToLoad Service:AddModuleWithSupportedValues - module already registered");
            }
        }

        /// <summary>
        /// Every target list is cleared first so modules selected by an earlier topology do not
        /// remain once it changes.
        /// </summary>
        private bool AnalyseModulesToLoad()
        {
            bool modulesFound = false;

            // Empty all modules
            foreach (TopologyModule topologyModule in topologyModulesList)
            {
                // Fetch modules target parameter.
                ListOfStringsAttribute modulePathParameter = (ListOfStringsAttribute)systemDevice.parametersManager.GetAttribute(topologyModule.modulePath);
                // A missing target parameter only asserts here, but throws on the Add in the
                // second loop if the module matches.
                if (modulePathParameter != null)
                {
                    modulePathParameter.Clear();
                }
                else
                {
                    // module path not found
                    Debug.Assert(false, "GetDevicesModulesToLoad:AnalyseModulesToLoad() Module path not found! " + topologyModule.modulePath);
                }
            }

            // Seek modules to load
            foreach (TopologyModule topologyModule in topologyModulesList)
            {
                // A module is loaded only when every listed parameter value is among its supported
                // values; with no parameters it always loads.
                bool analysisOk = true;

                // Fetch modules target parameter.
                ListOfStringsAttribute modulePathParameter = (ListOfStringsAttribute)systemDevice.parametersManager.GetAttribute(topologyModule.modulePath);

                // Loop through all supported topology parameters to check if the target module must be loaded.
                foreach (TopologyParameter topologyParametersSupportedValues in topologyModule.topologyConfiguration.supportedTopologyParametersList)
                {
                    IAttribute attribute = systemDevice.parametersManager.GetAttribute(topologyParametersSupportedValues.parameterPath);
                    String attributeValue = null;
                    if (attribute != null)
                    {
                        attributeValue = attribute.AsString();
                    }
                    else
                    {
                        Debug.Assert(false, "GetDevicesModulesToLoad:AnalyseModulesToLoad() Parameter path not found! " + topologyParametersSupportedValues.parameterPath);
                        analysisOk = false;
                    }

                  
                                        
                    // A missing parameter leaves the value null, which matches only when null is
                    // among the supported values.
                    if (!topologyParametersSupportedValues.supportedValues.Contains(attributeValue))
                    {
                        analysisOk = false;
                        break;
                    }
                }

                // Add module to target parameter if matched.
                if (analysisOk)
                {
                    // The same target parameter can collect several modules, each stored as
                    // "data\\" plus the module name.
                    modulePathParameter.Add("data\\" + topologyModule.moduleName);
                    modulesFound = true;
                }
            }
            return modulesFound;
        }
        #endregion

        #region Abstract methods
        /// <summary>
        /// This method is meant to declare the union of the device topology and the module to load against the values to search.
        /// </summary>
        protected abstract void RegisterTopologyData();
        #endregion

        #region Nested classes
        /// <summary>
        /// A <c>TopologyParameter</c> is a map that associates a topology parameter 
        /// to a list of supported parameter values.
        /// </summary>
        public class TopologyParameter
        {
            public readonly string parameterPath;

            public readonly List<String> supportedValues;

            public TopologyParameter(string parameterPath, IEnumerable supportedValues)
            {
                this.parameterPath = parameterPath;
                // Casts rather than copies, so a non-List argument throws and later changes to the
                // caller's list are seen here.
                this.supportedValues = (List<String>)supportedValues;
            }
        }

        /// <summary>
        /// The topology configuration defines a list of supported topology parameter. 
        /// These parameters are used to select the module to load upon topology change.
        /// </summary>
        public class TopologyConfiguration
        {
            public readonly List<TopologyParameter> supportedTopologyParametersList;

            public TopologyConfiguration(IEnumerable supportedTopologyParametersList)
            {
                // Same rule as TopologyParameter: the argument must already be a
                // List<TopologyParameter>.
                this.supportedTopologyParametersList = (List<TopologyParameter>)supportedTopologyParametersList;
            }
        }

        /// <summary>
        /// Defines the module and the parameter to load the module in (forces the module upload).
        /// </summary>
        public class TopologyModule
        {
            public readonly string moduleName, modulePath;

            public TopologyConfiguration topologyConfiguration;

            public TopologyModule(String moduleName, String modulePath, TopologyConfiguration topologyConfiguration)
            {
                this.moduleName = moduleName;
                this.modulePath = modulePath;
                this.topologyConfiguration = topologyConfiguration;
            }
        }
        #endregion Nested classes
    }
}
