/*
 * Builds an XML snapshot of the owning device's parameter values for comparison, and records the
 * controller and expansion identification read from the topology model. DoExecute first fills four
 * static fields through UpdateTopologyInfo, and the static properties expose those fields to other
 * code. It then finds the sub-device in the CONTROLLER slot, serializes its conf1 parameters with
 * GetInstanceData, and wraps that string under a DTM root. The static fields and
 * secondDTMSystemDevice are shared by all instances, so each construction or execution overwrites
 * what an earlier one stored.
 */
using System.Xml;
using ArchitectureLayer.Services;
using RENLAVO.SysDev.Architecture;
using ParametersManager;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Parameters;

namespace TeSysTSystemServices.Compare
{
    /// <summary>
    /// This service is used to generate Xml for the given device.
    /// For Now it returns 
    /// <list type="bullet">
    /// 
    /// <item>
    /// Device Id
    /// </item>
    /// <item>
    /// Configuration
    /// </item>
    /// <item>
    /// List of parameters
    /// </item>
    /// </list>
    /// As a Part of Compare Project, this service reads the parameters value of the current device
    /// together with the commercial reference and firmware version of the controller and expansion
    /// taken from the topology.
    /// </summary>
    internal class GetCurrentInstanceData : SynchronousService
    {
        #region Constants
        private const string GET_INSTANCE_DATA_SERVICE_ID = "GetCurrentInstanceData";
        private readonly IDeviceBrick systemDevice = null;
        /// <summary>
        /// Assigned by every constructor call, so it holds the device of the most recently created
        /// instance, or null if that owner was not an IDeviceBrick.
        /// </summary>
        public static IDeviceBrick secondDTMSystemDevice;
        /// <summary>
        /// Each identification path is concatenated with an attribute key. For example, this prefix
        /// plus ATTRIBUTE_CONTROLLER_REFERENCE gives the full lookup string passed to GetAttribute.
        /// </summary>
        const string PATH_Temp_CONTROLLER_IDENTIFICATION = "MDL#Topology|CFG#CONTROLLER_Temp|PRM#CONTROLLER_Identification|";
        const string ATTRIBUTE_CONTROLLER_REFERENCE = "ATB#CONTROLLER_CommercialReference";
        const string ATTRIBUTE_CONTROLLER_VERSION = "ATB#CONTROLLER_FirmwareVersion";

        const string PATH_Temp_EXPANSION_IDENTIFICATION = "MDL#Topology|CFG#EXPANSION_Temp|PRM#EXPANSION_Identification|";
        const string ATTRIBUTE_EXPANSION_REFERENCE = "ATB#EXPANSION_CommercialReference";
        const string ATTRIBUTE_EXPANSION_VERSION = "ATB#EXPANSION_FirmwareVersion";

        /// <summary>
        /// Compared against SubDevice.SlotId to pick the controller sub-device whose parameters are
        /// exported.
        /// </summary>
        const string CONTROLLER_REFERENCE = "CONTROLLER";
        const string CONFIGURATION_CONF1 = "conf1";
        const string ATTRIBUTE_VALUE = "Value";
        private const string XML_ELEMENT_DEVICE = "device";
        private const string XML_ELEMENT_CONFIGURATION = "configuration";
        private const string XML_ELEMENT_PARAMETER = "parameter";
        private const string XML_ELEMENT_DTM = "DTM";
        /// <summary>
        /// These four values are refreshed on every DoExecute call, even when no XML is produced.
        /// They stay null when the topology attribute is absent.
        /// </summary>
        private static string referenceDTMControllerReferenceName;
        private static string referenceDTMControllerVersionValue;
        private static string referenceDTMExpansionReferenceName;
        private static string referenceDTMExpansionVersionValue;
        #endregion

        #region Properties

        /// <summary>
        /// Gets the ControllerReferenceName.
        /// </summary>
        /// <value>The ControllerReferenceName.</value>
        public static string ControllerReferenceName
        {
            get => referenceDTMControllerReferenceName;
        }

        /// <summary>
        /// Gets the ControllerVersion.
        /// </summary>
        /// <value>The ControllerVersion</value>
        public static string ControllerVersionValue
        {
            get => referenceDTMControllerVersionValue;
        }

        /// <summary>
        /// Gets the ExpansionReferenceName.
        /// </summary>
        /// <value>The ExpansionReferenceName.</value>
        public static string ExpansionReferenceName
        {
            get => referenceDTMExpansionReferenceName;
        }

        /// <summary>
        /// Gets the ExpansionVersion.
        /// </summary>
        /// <value>The ExpansionVersion</value>
        public static string ExpansionVersionValue
        {
            get => referenceDTMExpansionVersionValue;
        }
        #endregion Properties

        #region Constructor
        public GetCurrentInstanceData(IServiceOwner serviceOwner) : base(GET_INSTANCE_DATA_SERVICE_ID, serviceOwner)
        {
            systemDevice = serviceOwner as IDeviceBrick;
            // The cast yields null for owners that are not IDeviceBrick. DoExecute then returns an
            // array whose single element is null.
            secondDTMSystemDevice = systemDevice;
        }
        #endregion

     
        #region Methods

        protected override object[] DoExecute(params object[] arguments)
        {
            // The single slot stays null unless the device and its sub-devices exist.
            var returnArgs = new object[1];

            // This is used to identify all the topological parameters which
            // should be considered before comparing the DTM
            referenceDTMControllerReferenceName = UpdateTopologyInfo(PATH_Temp_CONTROLLER_IDENTIFICATION + ATTRIBUTE_CONTROLLER_REFERENCE);
            // The topology values are read before the null check below; a null systemDevice
            // yields null topology values.
            referenceDTMControllerVersionValue = UpdateTopologyInfo(PATH_Temp_CONTROLLER_IDENTIFICATION + ATTRIBUTE_CONTROLLER_VERSION);

            referenceDTMExpansionReferenceName = UpdateTopologyInfo(PATH_Temp_EXPANSION_IDENTIFICATION + ATTRIBUTE_EXPANSION_REFERENCE);
            referenceDTMExpansionVersionValue = UpdateTopologyInfo(PATH_Temp_EXPANSION_IDENTIFICATION + ATTRIBUTE_EXPANSION_VERSION);


            // Serialization only runs with a device and sub-devices. Otherwise the caller receives
            // the array with a null element.
            if (systemDevice != null && systemDevice.SubDevices != null)
            {
                string instanceData = string.Empty;

                foreach (var d in systemDevice.SubDevices.Values)
                {
                    // Every matching sub-device is serialized, but only the last match is kept.
                    if (d.SlotId == CONTROLLER_REFERENCE)
                    {
                        instanceData = GetInstanceData(d);
                    }
                }

                var xmlDocument = new XmlDocument();
                // With no resolver, loading or building the XML does not fetch external DTDs or
                // entities.
                xmlDocument.XmlResolver = null;
                var root = xmlDocument.CreateElement(XML_ELEMENT_DTM);
                XmlAttribute id = xmlDocument.CreateAttribute("id");
                id.Value = systemDevice.Kernel.DomainId;
                root.Attributes.Append(id);
                xmlDocument.AppendChild(root);

                // With no controller slot, the result is just an empty DTM element carrying its
                // id.
                if (!string.IsNullOrEmpty(instanceData))
                {
                    var toInsert = new XmlDocument();
                    toInsert.XmlResolver = null;
                    toInsert.LoadXml(instanceData);
                    // The device XML is parsed into its own document and must be imported before
                    // it can be appended, because nodes cannot move between XmlDocument instances.
                    var imported = xmlDocument.ImportNode(toInsert.DocumentElement, true);
                    root.AppendChild(imported);
                }

                returnArgs[0] = xmlDocument.InnerXml;
            }

            return returnArgs;
        }

        /// <summary>
        /// Reads one topology attribute as a string. It returns null when the device or the
        /// attribute is missing.
        /// </summary>
        private string UpdateTopologyInfo(string topologyDevicePath)
        {
            string referenceDTMCommercialValue = null;
            IAttribute comReferenceAttribute = systemDevice?.ParametersManager.GetAttribute(topologyDevicePath);
            if (comReferenceAttribute != null)
            {
                referenceDTMCommercialValue = comReferenceAttribute.AsString();

            }

            return referenceDTMCommercialValue;
        }

        /// <summary>
        /// Serializes one device as a device element holding its conf1 parameter ids and values.
        /// The returned string is parsed again by DoExecute.
        /// </summary>
        private string GetInstanceData(IDeviceBrick device)
        {
            var xmlDocument = new XmlDocument();
            xmlDocument.XmlResolver = null;
            var root = xmlDocument.CreateElement(XML_ELEMENT_DEVICE);
            XmlAttribute id = xmlDocument.CreateAttribute("id");
            id.Value = device.DeviceId;
            root.Attributes.Append(id);
            xmlDocument.AppendChild(root);

            var models = device.ParametersManager.GetModels();

            if (models != null && models.Count > 0)
            {
                // Only the first model is read. If there are no models or no conf1 configuration,
                // the result is a device element with no children.
                IConfiguration configuration = models[0].GetConfiguration(CONFIGURATION_CONF1);
                if (configuration != null)
                {
                    var parameters = configuration.GetParameters();
                    var configurationRoot = xmlDocument.CreateElement(XML_ELEMENT_CONFIGURATION);
                    id = xmlDocument.CreateAttribute("id");
                    id.Value = CONFIGURATION_CONF1;
                    configurationRoot.Attributes.Append(id);
                    root.AppendChild(configurationRoot);

                    foreach (var parameter in parameters)
                    {

                        var xmlParameter = xmlDocument.CreateElement(XML_ELEMENT_PARAMETER);
                        var parameterIdAttr = xmlDocument.CreateAttribute("id");
                        var parameterValueAttr = xmlDocument.CreateAttribute(ATTRIBUTE_VALUE);
                        // Parameters without an id or without a Value attribute are skipped. Their
                        // element is created but never appended, so it does not appear in the
                        // output.
                        if (parameter.Id != null && parameter.GetAttribute(ATTRIBUTE_VALUE) != null)
                        {
                            parameterIdAttr.Value = parameter.Id;
                            parameterValueAttr.Value = parameter.GetAttribute(ATTRIBUTE_VALUE).AsString();
                            xmlParameter.Attributes.Append(parameterIdAttr);
                            xmlParameter.Attributes.Append(parameterValueAttr);
                            configurationRoot.AppendChild(xmlParameter);
                        }
                    }
                }
            }

            return xmlDocument.InnerXml;
        }
        #endregion

    }
}
