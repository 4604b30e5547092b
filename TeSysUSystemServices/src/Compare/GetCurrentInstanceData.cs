/*
 * Builds an XML snapshot of the controller sub-device's parameter values and, as a side effect,
 * refreshes static topology values. DoExecute first reads five topology attributes from the
 * owner's parameters into static fields, which the static properties expose to other code. These
 * are three commercial references and two firmware versions. It then finds the sub-device whose
 * slot is "CONTROLUNIT" and has GetInstanceData serialize that device's "conf1" parameters.
 * Finally it wraps that fragment in a DTM element carrying the kernel's domain id. Because the
 * cached values are static, every instance shares them and each run overwrites them.
 */
using System.Collections.Generic;
using ArchitectureLayer.Services;
using System.Xml;
using TeSysUUtilities;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Model;
using ParametersManager.Valorizations.Parameters;
using RENLAVO.SysDev.Architecture;
using ParametersManager.Valorizations.Attributes;

namespace TeSysUSystemServices.Compare
{
    /// <summary>
    /// Synchronous service registered as "GetCurrentInstanceData"; its only result is the XML
    /// string in element 0 of the returned array.
    /// </summary>
    class GetCurrentInstanceData : SynchronousService
    {
        #region constants

        /// <summary>
        /// Service ID
        /// </summary>
        private const string GET_INSTANCE_DATA_SERVICE_ID = "GetCurrentInstanceData";

        #region Constant Topology Paths

        private const string PATH_TMP_BASE_IDENTIFICATION = @"MDL#Topology|CFG#BASE_Temp|PRM#BASE_Identification|";
        /// <summary>
        /// Full attribute paths passed to UpdateTopologyInfo; each ends in an ATB# segment naming
        /// the attribute read from the temporary topology configurations.
        /// </summary>
        private const string PATH_TMP_BASE_IDENTIFICATION_PATH = @"MDL#Topology|CFG#BASE_Temp|PRM#BASE_Identification|ATB#BASE_CommercialReference";

        private const string PATH_TMP_CONTROLUNIT_IDENTIFICATION = @"MDL#Topology|CFG#CONTROLUNIT_Temp|PRM#CONTROLUNIT_Identification|";
        private const string PATH_TMP_CONTROLUNIT_REF_IDENTIFICATION_PATH = @"MDL#Topology|CFG#CONTROLUNIT_Temp|PRM#CONTROLUNIT_Identification|ATB#CONTROLUNIT_CommercialReference";

        private const string PATH_TMP_MODULE_IDENTIFICATION = @"MDL#Topology|CFG#MODULE_Temp|PRM#MODULE_Identification|";
        private const string PATH_TMP_MODULE_REF_IDENTIFICATION_PATH = @"MDL#Topology|CFG#MODULE_Temp|PRM#MODULE_Identification|ATB#MODULE_CommercialReference";

        private const string PATH_TMP_CONTROLUNIT_VERSION_IDENTIFICATION_PATH = @"MDL#Topology|CFG#CONTROLUNIT_Temp|PRM#CONTROLUNIT_Identification|ATB#CONTROLUNIT_FirmwareVersion";
        private const string PATH_TMP_MODULE_VERSION_IDENTIFICATION_PATH = @"MDL#Topology|CFG#MODULE_Temp|PRM#MODULE_Identification|ATB#MODULE_FirmwareVersion";

        #endregion

        private const string CONTROLLER_REFERENCE = "CONTROLUNIT";
        private const string CONFIGURATION_CONF1 = "conf1";
        private const string ATTRIBUTE_VALUE = "Value";

        private const string XML_ELEMENT_DEVICE = "device";
        private const string XML_ELEMENT_CONFIGURATION = "configuration";
        private const string XML_ELEMENT_PARAMETER = "parameter";
        private const string XML_ELEMENT_DTM = "DTM";

        #endregion

        #region variables definition


        /// <summary>
        /// Owner cast with 'as', so this is null when the owner is not an IDeviceBrick.
        /// </summary>
        private readonly IDeviceBrick systemDevice;

        /// <summary>
        /// Public and static, and set by every constructor call, so it refers to the owner of the
        /// most recently constructed instance.
        /// </summary>
        public static IDeviceBrick secondDTMSystemDevice;

        /// <summary>
        /// Static caches filled by DoExecute; they stay null until the first run and become null
        /// again whenever their attribute is absent.
        /// </summary>
        private static string referenceDTMBaseReferenceName;

        private static string referenceDTMControlUnitReferenceName;

        private static string referenceDTMModelReferenceName;

        private static string referenceDTMControlUnitVersionValue;

        private static string referenceDTMModelVersionValue;

        #region properties

        /// <summary>
        /// Read-only views of the static caches; the values come from the most recent DoExecute of
        /// any instance.
        /// </summary>
        public static string BaseReferenceName
        {
            get { return referenceDTMBaseReferenceName; }
        }

        public static string ControlUnitReferenceName
        {
            get { return referenceDTMControlUnitReferenceName; }
        }

        public static string ModelReferenceName
        {
            get { return referenceDTMModelReferenceName; }
        }

        public static string ControlUnitVersionValue
        {
            get { return referenceDTMControlUnitVersionValue; }
        }

        public static string ModelVersionValue
        {
            get { return referenceDTMModelVersionValue; }
        }

        #endregion
        #endregion

        #region constructor

        public GetCurrentInstanceData(IServiceOwner serviceOwner)
            : base(GET_INSTANCE_DATA_SERVICE_ID, serviceOwner)
        {
            systemDevice = serviceOwner as IDeviceBrick;
            secondDTMSystemDevice = systemDevice;
        }

        #endregion

        /// <summary>
        /// Reads the attribute at the given path from the owner's parameters and returns its string
        /// form, or null when the path resolves to no attribute.
        /// </summary>
        private string UpdateTopologyInfo(string topologyDevicePath)
        {
            string tmpBaseReferenceName = null;
            IAttribute attribute = systemDevice.ParametersManager.GetAttribute(topologyDevicePath);

            if (attribute != null)
            {
                tmpBaseReferenceName = attribute.AsString();
            }
            return tmpBaseReferenceName;
        }

        /// <summary>
        /// Builds the XML instance data of the device
        /// </summary>
        /// <param name="arguments">Service arguments</param>
        /// <returns>The XML instance data</returns>
        protected override object[] DoExecute(params object[] arguments)
        {
            // Element 0 stays null when the owner or its sub-device collection is null, so callers
            // always get a one-element array.
            object[] result = new object[1];
          
            // Update the topology Reference names
            referenceDTMBaseReferenceName = UpdateTopologyInfo(PATH_TMP_BASE_IDENTIFICATION_PATH);
            referenceDTMControlUnitReferenceName = UpdateTopologyInfo(PATH_TMP_CONTROLUNIT_REF_IDENTIFICATION_PATH);
            referenceDTMModelReferenceName = UpdateTopologyInfo(PATH_TMP_MODULE_REF_IDENTIFICATION_PATH);

            // Update the topology software values
            referenceDTMControlUnitVersionValue = UpdateTopologyInfo(PATH_TMP_CONTROLUNIT_VERSION_IDENTIFICATION_PATH);
            referenceDTMModelVersionValue = UpdateTopologyInfo(PATH_TMP_MODULE_VERSION_IDENTIFICATION_PATH);

            if (systemDevice != null && systemDevice.SubDevices != null)
            {
                string innerXmlData = string.Empty;

                // Only if the requested second DTM includes the control unit, we will get data
                foreach (IDeviceBrick device in systemDevice.SubDevices.Values)
                {
                    // The scan does not break on a match, so if several sub-devices have slot
                    // "CONTROLUNIT" the last one enumerated supplies the data; if none does,
                    // innerXmlData stays empty.
                    if (device.SlotId == CONTROLLER_REFERENCE)
                    {
                        innerXmlData = GetInstanceData(device);
                    }
                }

                XmlDocument xmlDoc = new XmlDocument();

                // Create a node indicating the DTM Id
                XmlElement dtmData = xmlDoc.CreateElement(XML_ELEMENT_DTM);
                XmlAttribute dtmId = xmlDoc.CreateAttribute("id");
                // With no controller data the result is only the DTM element carrying this id,
                // with no children.
                dtmId.Value = systemDevice.Kernel.DomainId;
                dtmData.Attributes.Append(dtmId);
                xmlDoc.AppendChild(dtmData);

                // Import the SecondDTM Instance data
                // Create a node the the instance data of the second DTM
                if (!string.IsNullOrEmpty(innerXmlData))
                {
                    XmlDocument child = new XmlDocument();
                    // The fragment is parsed into its own document and then imported, because a
                    // node can only be appended within the document that owns it; ImportNode with
                    // deep set to true also copies the parameter children.
                    child.LoadXml(innerXmlData);
                    XmlNode node = xmlDoc.ImportNode(child.DocumentElement, true);
                    dtmData.AppendChild(node);
                }

                result[0] = xmlDoc.InnerXml;
            }

            
            return result;
        }

        /// <summary>
        /// Serializes one device as a device element carrying the device id; only the first model
        /// returned by GetModels is used, and only its "conf1" configuration.
        /// </summary>
        private string GetInstanceData(IDeviceBrick device)
        {
            XmlDocument xmlDoc = new XmlDocument();
            XmlElement instanceData = xmlDoc.CreateElement(XML_ELEMENT_DEVICE);

            XmlAttribute attr = xmlDoc.CreateAttribute("id");
            attr.Value = device.DeviceId;
            instanceData.Attributes.Append(attr);

            xmlDoc.AppendChild(instanceData);

            IList<IModel> models = device.ParametersManager.GetModels();
            // With no models, or no conf1 configuration, the string is just the bare device
            // element with no configuration child.
            if (models != null && models.Count > 0)
            {
                IConfiguration config = models[0].GetConfiguration(CONFIGURATION_CONF1);
                if (config != null)
                {
                    IList<IParameter> paramList = config.GetParameters();

                    XmlElement instanceConfiguration = xmlDoc.CreateElement(XML_ELEMENT_CONFIGURATION);
                    attr = xmlDoc.CreateAttribute("id");
                    attr.Value = CONFIGURATION_CONF1;
                    instanceConfiguration.Attributes.Append(attr);

                    instanceData.AppendChild(instanceConfiguration);

                    foreach (IParameter parameter in paramList)
                    {
                        XmlElement element = xmlDoc.CreateElement(XML_ELEMENT_PARAMETER);

                        XmlAttribute idAttr = xmlDoc.CreateAttribute("id");
                      
                        XmlAttribute valueAttr = xmlDoc.CreateAttribute(ATTRIBUTE_VALUE);
                        //We only add data from a path if the instance data needed are not null.

                        if (parameter.Id != null && parameter.GetAttribute(ATTRIBUTE_VALUE) != null)
                        {
                            idAttr.Value = parameter.Id;
                            // The Value attribute is fetched again here and written in its
                            // AsString form; a configuration whose parameters are all skipped
                            // stays an empty element.
                            valueAttr.Value = parameter.GetAttribute(ATTRIBUTE_VALUE).AsString();
                            element.Attributes.Append(idAttr);
                            element.Attributes.Append(valueAttr);
                            instanceConfiguration.AppendChild(element);
                        }
                    }
                }
            }

            // Returned as text and reparsed by DoExecute rather than passed as a node.
            return xmlDoc.InnerXml;
        }
    }
}
