namespace RENLAVO.SysDev.System
{
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Diagnostics;
    using global::System.IO;
    using global::System.Xml;
    using global::System.Xml.Xsl;
    using ArchitectureLayer.Architecture;
    using ArchitectureLayer.Architecture.Attributes;
    using ArchitectureLayer.Services;
    using CommonTools.IO;

    /// <summary>
    /// <para>Category:		Service</para>
    /// <para>Description:	Import the data saved by a source DTM 
    /// and convert it into the system device.</para>
    /// </summary>
    [DefaultService(true)]
    public class ImportConversionData : SynchronousService
    {
        /// <summary>
        /// Set the topology
        /// </summary>
        public const string _SetTopologyServiceId = "DeviceConversion.SetTopology";

        /// <summary>
        /// BeforeSystemConvert
        /// </summary>
        public const string _BeforeSystemConvertServiceId = "DeviceConversion.BeforeSystemConvert";

        /// <summary>
        /// SystemConvert service
        /// </summary>
        public const string _SystemConvertServiceId = "DeviceConversion.SystemConvert";

        /// <summary>
        /// AfterSystemConvert
        /// </summary>
        public const string _AfterSystemConvertServiceId = "DeviceConversion.AfterSystemConvert";

        /// <summary>
        /// Service Identifier.
        /// </summary>
        public const string _ServiceId = "ImportConversionData";

        /// <summary>
        /// Device conversion tag in the import XML string
        /// </summary>
        private const string _DeviceConversion = "DeviceConversion";

        /// <summary>
        /// Target DTM Application type tag in the import XML string
        /// </summary>
        private const string _TargetDTMApplicationType = "TargetDTMApplicationType";

        /// <summary>
        /// Target DTM Application type id attibute in the import XML string
        /// </summary>
        private const string _IdAttribute = "id";

        /// <summary>
        /// Source DTM information tag in the import XML string
        /// </summary>
        private const string _SourceDTMInformation = "SourceDTMInformation";

        /// <summary>
        /// System device
        /// </summary>
        private readonly RENLAVO.SysDev.Architecture.SystemDeviceBrick systemDevice;

        /// <summary>
        /// Store the source Id and version
        /// </summary>
        private string                                    sourceDTMId;
        private Version                                   sourceDTMVersion;

        /// <summary>
        /// Stored data 
        /// </summary>
        private string storedData = null;

        /// <summary>
        /// Target application type Id
        /// </summary>
        private Guid guidTargetApplicationType = Guid.Empty;

        /// <summary>
        /// Topology models
        /// </summary>
        private List<DeviceSavedPMStructure> topologyModelList = new List<DeviceSavedPMStructure>();

        /// <summary>
        /// Device models
        /// </summary>
        private List<DeviceSavedPMStructure> deviceModelList = new List<DeviceSavedPMStructure>();
        
        /// <summary>
        /// Initializes a new instance of the ImportConversionData class.
        /// </summary>
        /// <param name="serviceOwner">
        /// <para>The ownber of the service.</para>
        /// </param>
        public ImportConversionData(RENLAVO.SysDev.Architecture.SystemDeviceBrick serviceOwner)
            : base (_ServiceId, serviceOwner)
        {
            systemDevice = serviceOwner;
        }
        
        /// <summary>
        /// Load a model in Device Conversion Module
        /// </summary>
        /// <param name="savedModelNode">saved model node</param>
        /// <param name="xslTransform">xsltransform to convert the saved data node to pm format</param>
        private void LoadModelFromSavedXmlNode(XmlNode savedModelNode, XslCompiledTransform xslTransform)
        {
            // Allocate the StringWriter
            TextWriter modelNodeString = new StringWriter();

            // Compressed models are rebuilt as a plain "ModelData" element carrying the same
            // modelId, so the XSLT only ever sees the uncompressed form.
            if (savedModelNode.Name == "ZippedModelData")
            {
                XmlDocument zippedModelDoc = new XmlDocument();
                zippedModelDoc.InnerXml = savedModelNode.OuterXml;
                XmlElement elemToReplace = savedModelNode as XmlElement;

                // The inner text holds the compressed payload; its decompressed XML becomes the
                // children of the new element.
                string innerXml = CommonTools.IO.FilesManager.Decompress(savedModelNode.InnerText);

                XmlElement decompressedDeviceNode = zippedModelDoc.CreateElement("ModelData");
                decompressedDeviceNode.SetAttribute("modelId", elemToReplace.GetAttribute("modelId"));
                decompressedDeviceNode.InnerXml = innerXml;

                savedModelNode = decompressedDeviceNode;
            }

            // in order to support the old DTM for FDT0.5, they have put a valorisation history with a "&#x0;" caracter in the XML
            // The transformation crash because of this caracter, so we remove it.
            savedModelNode.InnerXml = savedModelNode.InnerXml.Replace("&#x0;", "");

            // Transform my Xml onto a Stream
            xslTransform.Transform(savedModelNode, null, modelNodeString);
            // Each model is loaded into the conversion parameters manager under the internal id
            // already written into the modelId attribute, which DeviceSavedPMStructure later uses
            // to fetch it.
            this.systemDevice.deviceConversionPMPort.LoadModelFromResource(modelNodeString.ToString(), null);
        }

        /// <summary>
        /// Load parameters models
        /// </summary>
        private void LoadParameterModels()
        {
            XmlDocument storedDoc = new XmlDocument();
            // No resolver, so DTDs or external entities in the stored data are not fetched.
            storedDoc.XmlResolver = null;
            storedDoc.LoadXml(storedData);

            XmlNode savedDataNode = storedDoc.SelectSingleNode("SavedData");
            if(savedDataNode != null)
            {
                // Both attributes must exist when SavedData is present: a missing one throws
                // NullReferenceException and a malformed version throws from the Version
                // constructor.
                sourceDTMId      = savedDataNode.Attributes["name"].Value;
                sourceDTMVersion = new Version(savedDataNode.Attributes["version"].Value);
            }

            // Initialize the transformation
            XslCompiledTransform transform = new XslCompiledTransform();

            // Create the stylesheet object using the Load method.
            string dataSavedPath   = this.kernel.GetFullAbsoluteDataPath(null, "data/DeviceConversionModule/DeviceConversionSavedDataToPM.xslt");
            string[] IsolateStoragePath = new string[2];
            // When the data folder is zipped the stylesheet is first extracted to isolated storage
            // and loaded from the extracted path in the first array slot.
            if ((kernel != null) && kernel.FilesManager.DataFolderZipped)
            {
                // Prepare isolate storage
                IsolateStoragePath = kernel.FilesManager.ExtractFileToIsoLatedStorage(dataSavedPath);
                dataSavedPath = IsolateStoragePath[0];
            }

            transform.Load(dataSavedPath);

            // Search all the models with old format
            XmlNodeList nodesToConverts = storedDoc.SelectNodes("SavedData/ModuleData/BrickData/ParametersManagerData/ModelData");
            // Uncompressed and compressed forms are not mixed: zipped models are searched only
            // when no plain ModelData node exists at that level.
            if (nodesToConverts.Count == 0)
            {
                // Search all the models in compressed format
                nodesToConverts = storedDoc.SelectNodes("SavedData/ModuleData/BrickData/ParametersManagerData/ZippedModelData");
            }

            foreach (XmlNode savedModelNode in nodesToConverts)
            {
                // Search the model Id
                XmlAttribute modelIdAttribute = savedModelNode.Attributes["modelId"];
                // Nodes without a modelId are skipped silently.
                if (modelIdAttribute != null)
                {
                    // Get the device id
                    string deviceId = savedModelNode.ParentNode.ParentNode.ParentNode.ParentNode.Attributes["name"].Value + "#" +
                                                             savedModelNode.ParentNode.ParentNode.ParentNode.Attributes["moduleId"].Value + "#" +
                                                             savedModelNode.ParentNode.ParentNode.Attributes["brickId"].Value;

                    string modelId = modelIdAttribute.Value;
                    string internalId = DeviceSavedPMStructure.InternalModelId(deviceId, modelId);
                    // Rewritten before loading so the converted model gets the id InternalModelId
                    // produces, for example "{Drive#M1#B2}Topology".
                    modelIdAttribute.Value = internalId;
                    this.LoadModelFromSavedXmlNode(savedModelNode, transform);

                    // Only models named exactly "Topology" feed SetTopology; every other model
                    // goes to the device conversion list.
                    if (modelId == "Topology")
                    {
                        this.topologyModelList.Add(new DeviceSavedPMStructure(deviceId, modelId, this.systemDevice.deviceConversionPMPort));
                    }
                    else
                    {
                        this.deviceModelList.Add(new DeviceSavedPMStructure(deviceId, modelId, this.systemDevice.deviceConversionPMPort));
                    }
                }
            }

            // Search all the models for the sub-device with old format
            nodesToConverts = storedDoc.SelectNodes("SavedData/ModuleData/BrickData/DeviceData/DeviceData/ModuleData/BrickData/ParametersManagerData/ModelData");
            if (nodesToConverts.Count == 0)
            {
                // Search all the models in compressed format
                nodesToConverts = storedDoc.SelectNodes("SavedData/ModuleData/BrickData/DeviceData/DeviceData/ModuleData/BrickData/ParametersManagerData/ZippedModelData");
            }

            foreach (XmlNode savedModelNode in nodesToConverts)
            {
                // Search the model Id
                XmlAttribute modelIdAttribute = savedModelNode.Attributes["modelId"];
                if (modelIdAttribute != null)
                {
                    // Get the device id
                    string deviceId = savedModelNode.ParentNode.ParentNode.ParentNode.ParentNode.Attributes["deviceId"].Value;

                    string modelId = modelIdAttribute.Value;
                    string internalId = DeviceSavedPMStructure.InternalModelId(deviceId, modelId);
                    modelIdAttribute.Value = internalId;
                    this.LoadModelFromSavedXmlNode(savedModelNode, transform);
                    this.deviceModelList.Add(new DeviceSavedPMStructure(deviceId, modelId, this.systemDevice.deviceConversionPMPort));
                }
            }
        }

        /// <summary>
        /// Set the topology
        /// </summary>
        /// <returns>If the service completed well</returns>
        private bool SetTopology()
        {
            bool ret   = true;
            // The arguments must match what the SetTopology conversion service expects, and their
            // order matters.
            object[] result  = this.systemDevice.ExecuteSynchronousDeviceService(_SetTopologyServiceId, new object[] {this.sourceDTMId, this.sourceDTMVersion, this.guidTargetApplicationType, this.topologyModelList});

            try
            {
                // Always return bool
                ret = (bool) result[0];
            }
            catch
            {
                // If result itself is null, result.ToString() throws inside the catch, so that
                // exception escapes to the caller.
                this.kernel.ServicesManager.NotifyError(ErrorLevel.Warning, "Unable to launch the service '" + _SetTopologyServiceId + "': " + result.ToString());
                ret = false;
            }

            return ret;
        }

        /// <summary>
        /// Before system convert
        /// </summary>
        /// <returns>If the service completed well</returns>
        private bool BeforeSystemConvert()
        {
            bool ret        = true;
            object[] result = this.systemDevice.ExecuteSynchronousDeviceService(_BeforeSystemConvertServiceId, new object[] { });

            try
            {
                // Always return bool
                ret = (bool) result[0];
            }
            catch
            {
                this.kernel.ServicesManager.NotifyError(ErrorLevel.Warning, "Unable to launch the service '" + _BeforeSystemConvertServiceId + "': " + result.ToString());
                ret = false;
            }

            return ret;
        }

        /// <summary>
        /// Convert system
        /// </summary>
        /// <returns>If the service completed well</returns>
        private bool SystemConvert()
        {
            bool ret = true;
            object[] result = this.systemDevice.ExecuteSynchronousDeviceService(_SystemConvertServiceId, new object[] { this.sourceDTMId, this.sourceDTMVersion, this.guidTargetApplicationType, this.deviceModelList });

            try
            {
                // Always return bool
                ret = (bool) result[0];
            }
            catch
            {
                this.kernel.ServicesManager.NotifyError(ErrorLevel.Warning, "Unable to launch the service '" + _SystemConvertServiceId + "': " + result.ToString());
                ret = false;
            }

            return ret;
        }

        /// <summary>
        /// After system convert
        /// </summary>
        /// <returns>If the service completed well</returns>
        private bool AfterSystemConvert()
        {
            bool ret = true;
            object[] result = this.systemDevice.ExecuteSynchronousDeviceService(_AfterSystemConvertServiceId, new object[] { });

            try
            {
                // Always return bool
                ret = (bool) result[0];
            }
            catch
            {
                this.kernel.ServicesManager.NotifyError(ErrorLevel.Warning, "Unable to launch the service '" + _AfterSystemConvertServiceId + "': " + result.ToString());
                ret = false;
            }

            return ret;
        }


        /// <summary>
        /// Does the execute of the service.
        /// </summary>
        /// <param name="arguments">Arguments.</param>
        /// <returns>
        /// <para>An object array containing the 1 result of the service:.</para>
        /// <para>- the data to export and import.</para>
        /// </returns>
        protected override object[] DoExecute(params object[] arguments)
        {
            bool ret = true;

            // A non-string first argument throws InvalidCastException here, before any decoding.
            string dataToImport    = (string)arguments[0];

            // Decode the arguments information to set the attribute values
            DecodeArguments(arguments);
            // storedData stays null when the XML is malformed or lacks a SourceDTMInformation
            // element, and the import is then reported as a bad buffer.
            if (this.storedData != null)
            {
                this.systemDevice.LoadConversionModule();
                this.LoadParameterModels();

                // The topology must be editable before SetTopology and is applied before the
                // per-device conversion steps run.
                this.systemDevice.PrepareForEditTopology(true);

                ret = this.SetTopology();
                if(ret)
                {
                    this.systemDevice.ApplyTopology(true);
                    ret = this.BeforeSystemConvert();
                    if(ret)
                    {
                        ret = this.SystemConvert();
                        // AfterSystemConvert runs even when SystemConvert failed, and the overall
                        // result is true only if both succeed.
                        ret = this.AfterSystemConvert() && ret;
                    }
                }

                // The conversion module is unloaded on every path where it was loaded, unless an
                // exception is thrown first.
                this.systemDevice.UnloadConversionModule();
            }
            else
            {
                kernel.ServicesManager.NotifyError(ErrorLevel.Warning, "Invalid buffer format:" +
                    "\tBUFFER TO IMPORT: " + dataToImport);
                ret = false;
            }

            return new object[] { ret };
        }

        /// <summary>
        /// Decode the arguments given to the service
        /// </summary>
        /// <param name="arguments"> The arguments given to the service</param>
        private void DecodeArguments(object[] arguments)
        {
            string dataToImport    = (string)arguments[0];

            //empty the variable initially.
            this.storedData = null;
            this.guidTargetApplicationType = Guid.Empty;
            this.topologyModelList = new List<DeviceSavedPMStructure>();
            this.deviceModelList = new List<DeviceSavedPMStructure>();

            try
            {
                XmlDocument docData = new XmlDocument();
                docData.XmlResolver = null;

                docData.LoadXml(dataToImport);
                if (docData.DocumentElement != null)
                {
                    XmlNode serviceParameters = docData.DocumentElement;
                    if (serviceParameters.Name == _DeviceConversion)
                    {
                        // Search the target DTM application type attribute
                        serviceParameters = serviceParameters.FirstChild;
                        if (serviceParameters != null && serviceParameters.Name == _TargetDTMApplicationType)
                        {
                            // Get the attribute
                            XmlNode applicationGuidAttribute = serviceParameters.Attributes.GetNamedItem(_IdAttribute);
                            if (applicationGuidAttribute != null)
                            {
                                // A malformed GUID throws FormatException, which the XmlException
                                // handler below does not catch.
                                this.guidTargetApplicationType = new Guid(applicationGuidAttribute.Value);
                                Trace.WriteLine("ImportConversionData Service: TargetDTMApplicationType=" + guidTargetApplicationType.ToString());
                            }

                            // Scan to the next node
                            serviceParameters = serviceParameters.NextSibling;
                        }

                        // Extract the stored data
                        if (serviceParameters != null && serviceParameters.Name == _SourceDTMInformation)
                        {
                            // This assumes SourceDTMInformation has at least one child; an empty
                            // element throws NullReferenceException.
                            if(serviceParameters.FirstChild.Name == "ZippedSavedData")
                            {
                                this.storedData = CommonTools.IO.FilesManager.Decompress(serviceParameters.FirstChild.InnerText);
                            }
                            else
                            {
                                this.storedData = serviceParameters.InnerXml;
                            }
                        }
                    }
                }
            }
            catch (XmlException exc)
            {
                // Only XML parse errors are reported here; storedData is then left null.
                kernel.ServicesManager.NotifyError(ErrorLevel.Warning, exc.Message + 
                    "\tBUFFER TO IMPORT: " + dataToImport);
            }
        }
    }

    /// <summary>
    /// Import conversion model
    /// </summary>
    public class DeviceSavedPMStructure
    {
        /// <summary>
        /// Get the device id
        /// </summary>
        public string DeviceId { get; private set; }

        /// <summary>
        /// Get the model id
        /// </summary>
        public string ModelId { get; private set; }

        /// <summary>
        /// Get the model
        /// </summary>
        public ParametersManager.Valorizations.Model.IModel Model {get; private set;}

        /// <summary>
        /// Device saved pm structure
        /// </summary>
        /// <param name="deviceId">Device id</param>
        /// <param name="modelId">Model id</param>
        /// <param name="internalPMPort">internal PM port</param>
        public DeviceSavedPMStructure(string deviceId, string modelId, ParametersManager.Architecture.IParametersManagerPort internalPMPort)
        {
            this.DeviceId = deviceId;
            this.ModelId = modelId;
            this.Model = internalPMPort.GetModel(InternalModelId(deviceId, modelId));
        }

        /// <summary>
        /// Get the internal model id
        /// </summary>
        /// <param name="deviceId">Device id</param>
        /// <param name="modelId">Model id</param>
        /// <returns>Model id</returns>
        public static string InternalModelId(string deviceId, string modelId)
        {
            // Wraps the device id in braces and appends the model id: "A#B#C" and "Param" give
            // "{A#B#C}Param".
            return "{" + deviceId + "}" + modelId;
        }
    }
}
