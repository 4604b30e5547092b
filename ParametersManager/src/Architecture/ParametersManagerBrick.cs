/*
 * Loads parameter models from XML, turns each loaded descriptor into a live model, and serves
 * models, data types, operations and saved data through the provided parameters manager port.
 * Configuration and context documents are checked against XSD schemas first. The configuration
 * gives extension folders and an optional encoder file, and creates the port; the context gives
 * model file paths, chosen per UI culture, and inline model buffers. Initializing loads every
 * descriptor into the modelDescriptors dictionary, valorizes each into the models dictionary under
 * the same id, refreshes the supported data type list and applies saved data buffered earlier.
 * PostInitializing updates external links and may drop descriptors, and the runtime loaders repeat
 * the same load, valorize, load data, refresh types and release sequence, all relying on the port
 * already existing.
 */
using System;
using ArchitectureLayer.Architecture;
using ArchitectureLayer.Architecture.Attributes;
using ArchitectureLayer.Services;
using CommonTools.IO;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Schema;
using ParametersManager.Descriptors.DataTypes;
using ParametersManager.Descriptors.File;
using ParametersManager.Descriptors.Loaders;
using ParametersManager.Descriptors.Model;
using ParametersManager.Operations;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Groups;
using ParametersManager.Valorizations.Model;
using ParametersManager.Valorizations.Parameters;
using ParametersManager.Valorizations.RemoteAccess;
using ParametersManager.Valorizations.Serializers;
using ParametersManager.Valorizators;


namespace ParametersManager.Architecture
{
    /// <summary>
    /// This class is the Us_ParametersManager component description according to the Us_ParametersManager architecture. 
    /// It defines the provided ports its containing and its main method is the service method used by the 
    /// parameters manager clients to access the parameters manager services.
    /// </summary>
    public class ParametersManagerBrick : Brick
    {
        /// <summary>
        /// Prefix and separator for the ids of constant attributes built in BuildConstantAttribute:
        /// typeId "Int" and value "5" give the id "Constant_Int_5".
        /// </summary>
        private const string _CONSTANT_PREFIX = "Constant";
        private const string _CONSTANT_SEPARATOR = "_";

        /// <summary>
        /// Relative schema paths for the configuration and context documents; DocumentIsValid
        /// resolves each one through the kernel's data path before adding it to the document's
        /// schema set.
        /// </summary>
        protected const string _CONFIGURATION_XML_VALIDATION_BASE_SCHEMA_NAME = @".\data\Schemas\CommonFmk\ArchitectureLayer\modules.config.xsd";
        protected const string _CONFIGURATION_XML_VALIDATION_SCHEMA_NAME = @".\data\Schemas\CommonFmk\CommonDomain\ParametersManager\CD.PM.Config.xsd";
        protected const string _CONTEXT_XML_VALIDATION_SCHEMA_NAME = @".\data\Schemas\CommonFmk\CommonDomain\ParametersManager\CD.PM.context.xsd";

        /// <summary>
        /// Optional configuration element whose folder attribute names the extra data type folder;
        /// that folder is resolved against the bin path when the data type factories are
        /// initialized.
        /// </summary>
        protected const string _DATA_TYPES_FOLDER_XML_ATTRIBUTE_NAME = "folder";
        protected const string _DATA_TYPES_FOLDER_XML_NODE_NAME = "AdditionalDataTypesFolder";

        /// <summary>
        /// Child elements of the context root: every ModelBuffer element is cloned into
        /// modelBuffers, while ModelFilePath elements go through culture selection to become
        /// modelFilePaths.
        /// </summary>
        protected const string _MODEL_BUFFER_XML_NODE_NAME = "ModelBuffer";
        protected const string _MODEL_FILE_PATH_XML_NODE_NAME = "ModelFilePath";
        /// <summary>
        /// Model schema; it appears in the context, saved data and model reader schema sets, so
        /// every source of model XML is checked against it.
        /// </summary>
        protected const string _MODEL_XML_VALIDATION_SCHEMA_NAME = @".\data\Schemas\CommonFmk\CommonDomain\ParametersManager\CD.PM.ModelSchema.xsd";

        protected const string _OPERATIONS_FOLDER_XML_ATTRIBUTE_NAME = "folder";
        /// <summary>
        /// Child element of a ModelFilePath element giving a culture-specific replacement file
        /// through its culture and file attributes.
        /// </summary>
        private const String _defaultSettingsForCulturePMFile = "CulturePMFile";
        protected const string _OPERATIONS_FOLDER_XML_NODE_NAME = "AdditionalOperationsFolder";

        /// <summary>
        /// Port name bound to the parameterManagerPort field through the ProvidedPort attribute.
        /// </summary>
        protected const string _PARAMETERS_MANAGER_PORT_NAME = "ParametersManager";

        /// <summary>
        /// Boolean attribute on the context root; DoLoadContext parses it into remoteMode.
        /// </summary>
        protected const string _REMOTE_MODE_XML_ATTRIBUTE_NAME = "activateRemoteMode";

        /// <summary>
        /// Schemas for saved model data; LoadModelsDatas validates against them only after any
        /// zipped model data has been expanded.
        /// </summary>
        protected const string _SAVE_XML_VALIDATION_BASE_SCHEMA_NAME = @".\data\Schemas\CommonFmk\ArchitectureLayer\SavedData.xsd";
        protected const string _SAVE_XML_VALIDATION_SCHEMA_NAME = @".\data\Schemas\CommonFmk\CommonDomain\ParametersManager\CD.PM.SavedData.xsd";

        /// <summary>
        /// Suffix added to brick identifier in case of Configuration Xml errors. 
        /// </summary>
        protected const string BrickConfigNotValid = " : PM config not valid";
        protected const string BrickContextNotValid = " : PM context not valid";
        protected const string BrickDataNotValid = " : PM data not valid";

        /// <summary>
        /// The same "file" attribute name is read on ModelFilePath elements for the default path
        /// and on CulturePMFile elements for the culture override path.
        /// </summary>
        private const String _ContextXmlFileParametersManagerModelFilePathAttributeName = "file";
        private const String _ContextXmlFileParametersManagerModelCultureAttributeName = "culture";

        /// <summary>
        /// Root element name LoadModelFromXml positions the reader on before handing it to the
        /// model loader.
        /// </summary>
        protected const string XML_PARAMETERS_ROOT_NODE = "Model";
        /// <summary>
        /// Passed to every valorization context; it is initialized only when the configuration
        /// named an encoder file.
        /// </summary>
        protected readonly FileConverterManager fileConverterManager;
        /// <summary>
        /// One validation state shared by every DocumentIsValid call; reading its handler property
        /// resets it, so each validation starts clean.
        /// </summary>
        protected readonly XmlValidationState ConfigurationXmlValidationState = new XmlValidationState();
        protected readonly DataTypeFactoriesManager dataTypeFactoriesManager = new DataTypeFactoriesManager();
        /// <summary>
        /// Handed to each valorization context so that domain information changes received by the
        /// brick reach the valorized models as events.
        /// </summary>
        protected readonly ExternalLinkDomainChangedManager externalLinkDomainChangedManager = new ExternalLinkDomainChangedManager();
        /// <summary>
        /// Clones of the context's ModelBuffer elements, read in Initializing; DoLoadContext
        /// appends to this list instead of replacing it.
        /// </summary>
        protected readonly List<XmlNode> modelBuffers = new List<XmlNode>();
        /// <summary>
        /// Descriptors keyed by model id. A descriptor is removed here when its model releases it,
        /// so this dictionary can hold fewer entries than models.
        /// </summary>
        private readonly Dictionary<string, ModelDescriptor> modelDescriptors = new Dictionary<string, ModelDescriptor>();
        /// <summary>
        /// Absolute model file paths chosen in DoLoadContext; each context load replaces the whole
        /// list.
        /// </summary>
        protected List<String> modelFilePaths = new List<string>();
        /// <summary>
        /// Valorized models keyed by the same id as their descriptors; ValorizeModelDescriptor adds
        /// a model only the first time an id is seen.
        /// </summary>
        private readonly Dictionary<string, Model> models = new Dictionary<string, Model>();
        protected readonly OperationFactoriesManager operationFactoriesManager = new OperationFactoriesManager();
        protected List<String> configSchemas = new List<string>();
        protected List<String> contextSchemas = new List<string>();
        protected string dataTypesFolder = string.Empty;
        /// <summary>
        /// Copy of a data element received before initialization; Initializing loads it once the
        /// models exist and then sets it back to null.
        /// </summary>
        protected XmlElement datasBuffer;
        protected string operationsFolder = string.Empty;
        /// <summary>
        /// Stays null when the configuration has no FilesEncoders element, which makes Initializing
        /// skip the file converter setup.
        /// </summary>
        protected string encoderConfigFile = null;
        /// <summary>
        /// Created in DoLoadConfiguration and set to null in Releasing; loaders, serializers and
        /// notifications all use it in between.
        /// </summary>
        [ProvidedPort(_PARAMETERS_MANAGER_PORT_NAME)]
        public IParametersManagerPort parameterManagerPort;
        protected bool remoteMode;
        protected List<string> savedDataSchemas = new List<string>();
        /// <summary>
        /// Distinct data type ids from the current descriptors; UpdateDataTypesList replaces this
        /// list with a new instance instead of editing it.
        /// </summary>
        protected IList<string> supportedDataTypes = new List<string>();
        /// <summary>
        /// Copied into each new valorization context, so changing these flags affects only models
        /// valorized afterwards.
        /// </summary>
        protected bool valorizeWithoutEncoder = false;
        protected bool valorizeWithAllProperties = false;
        /// <summary>
        /// Running total of model load times, written to debug output after each load.
        /// </summary>
        protected TimeSpan totalDuration=TimeSpan.Zero;



        /// <summary>
        /// Registers the schema lists; the architecture base schemas come before the parameters
        /// manager schemas that build on them. Also increments a shared brick counter and writes it
        /// to debug output.
        /// </summary>
        public ParametersManagerBrick()
        {
            fileConverterManager = new FileConverterManager();
            configSchemas.Add(_CONFIGURATION_XML_VALIDATION_BASE_SCHEMA_NAME);
            configSchemas.Add(_CONFIGURATION_XML_VALIDATION_SCHEMA_NAME);
            contextSchemas.Add(_CONTEXT_XML_VALIDATION_SCHEMA_NAME);
            contextSchemas.Add(_MODEL_XML_VALIDATION_SCHEMA_NAME);
            savedDataSchemas.Add(_SAVE_XML_VALIDATION_BASE_SCHEMA_NAME);
            savedDataSchemas.Add(_SAVE_XML_VALIDATION_SCHEMA_NAME);
            savedDataSchemas.Add(_MODEL_XML_VALIDATION_SCHEMA_NAME);
            
            System.Diagnostics.Debug.WriteLine("ParametersManagerBrick:Constructor " + ++NbPmBrick.NUMBER_OF_PM_BRICKS);
        }

        /// <summary>
        /// Returns the list current at the time of the call; a reference kept by a caller is not
        /// updated, because UpdateDataTypesList assigns a new list.
        /// </summary>
        public IList<String> SupportedDataTypes
        {
            get { return supportedDataTypes; }
        }

        /// <summary>
        /// Sets the variable which control whether to valorize or not encoder for all the model contained in this brick
        /// </summary>
        public bool ValorizeWithoutEncoder
        {
            // Read only when a descriptor is valorized, through the valorization context.
            set { this.valorizeWithoutEncoder = value; }
        }

        /// <summary>
        /// Sets the variable which control whether to valorize or not all properties of the model contained in this brick
        /// </summary>
        public  bool ValorizeWithAllProperties
        {
            set { this.valorizeWithAllProperties = value; }
        }

        /// <summary>
        /// An invalid or null configuration is reported by DocumentIsValid and nothing is read, so
        /// the settings keep their defaults and no port is created.
        /// </summary>
        protected override void Loading(XmlDocument architectureElementConfiguration)
        {
            if (DocumentIsValid(architectureElementConfiguration, configSchemas))
            {
                DoLoadConfiguration(architectureElementConfiguration);
            }
        }

        /// <summary>
        /// Reads three optional elements of the configuration root, the data type folder, the
        /// operations folder and the encoder configuration file, keeping the defaults when an
        /// element is absent.
        /// </summary>
        protected virtual void DoLoadConfiguration(XmlDocument configDocument)
        {
            XmlNode dataTypesFolderNode = configDocument.DocumentElement.SelectSingleNode(_DATA_TYPES_FOLDER_XML_NODE_NAME);
            if (dataTypesFolderNode != null)
            {
                dataTypesFolder = dataTypesFolderNode.Attributes[_DATA_TYPES_FOLDER_XML_ATTRIBUTE_NAME].Value;
            }

            XmlNode operationsFolderNode = configDocument.DocumentElement.SelectSingleNode(_OPERATIONS_FOLDER_XML_NODE_NAME);
            if (operationsFolderNode != null)
            {
                operationsFolder = operationsFolderNode.Attributes[_OPERATIONS_FOLDER_XML_ATTRIBUTE_NAME].Value;
            }
            XmlNode encoderConfigFileNode = configDocument.DocumentElement.SelectSingleNode("FilesEncoders");
            if (encoderConfigFileNode != null)
            {
                encoderConfigFile = encoderConfigFileNode.Attributes["encoderConfigurationFile"].Value;
            }

            // The port is created only after the settings are read; every model loader,
            // valorization context and serializer receives it.
            parameterManagerPort = new ParametersManagerPort(this, this);
        }

        /// <summary>
        /// Returns false for a null document. When the data folder is zipped, schema validation is
        /// skipped and a non-null document counts as valid. Otherwise every listed schema is
        /// resolved and added, and the document is validated. On failure a MAJOR error is reported
        /// that lists the schemas, the last validation message and the document's XML.
        /// </summary>
        protected virtual bool DocumentIsValid(XmlDocument xmlDocument, List<String> schemas)
        {
            bool xmlIsValid = true;
            if (xmlDocument == null)
            {
                xmlIsValid = false;
            }
            // Schemas are only attached and checked when the data folder is not zipped.
            if ((xmlIsValid) && (!(kernel.FilesManager.DataFolderZipped)))
            {                
                foreach (String xmlSchema in schemas)
                {
                	
                    String completeXmlSchema = kernel.GetFullAbsoluteDataPath(null,xmlSchema);
                    xmlDocument.Schemas.Add(null, completeXmlSchema);
                }
                // The handler property is read here, just before validation, so the shared state
                // is reset to valid and IsValid reflects only this run.
                xmlDocument.Validate(ConfigurationXmlValidationState.ValidationEventHandler);
                xmlIsValid = ConfigurationXmlValidationState.IsValid;
            }
            if (!(xmlIsValid))
            {
                XmlSchemaException exception = ConfigurationXmlValidationState.LastException;
                String exceptionMessage = "";
                if (exception != null)
                {
                    exceptionMessage = " : " + exception.Message;
                }
                String schemasString = "";
                // Schema paths are joined with trailing spaces, such as "a.xsd b.xsd ", for the
                // error message.
                foreach  (String schemasTmp in schemas) 
                {
                	schemasString+=schemasTmp +" ";
                    
                }
                // A null document is logged with empty XML.
                string documentXml = (xmlDocument != null) ? xmlDocument.InnerXml : string.Empty;
                kernel.ServicesManager.NotifyError(ErrorLevel.MAJOR, base.FullId + " : Document not valid " + 
                    "(" + schemasString + ")"     
                    + exceptionMessage + Environment.NewLine + documentXml+Environment.NewLine);
            }

            return xmlIsValid;
        }

        /// <summary>
        /// Order matters: factories first, because the model loader gets the data type factories
        /// manager; the encoder before valorization, because the context carries the file
        /// converter; buffers before files; all loading before valorization; saved data last, once
        /// the models it targets exist.
        /// </summary>
        protected override void Initializing()
        {
            // A folder left empty in the configuration is still resolved against the bin path and
            // passed on.
            dataTypeFactoriesManager.Initialize(Kernel.GetFullAbsoluteBinPath(dataTypesFolder));
            if (encoderConfigFile != null)
            {
                string encoderFile = kernel.GetFullAbsoluteBinPath(encoderConfigFile);
                
                fileConverterManager.Initialize(encoderFile,Kernel);
            }


            operationFactoriesManager.Initialize(Kernel.GetFullAbsoluteBinPath(operationsFolder));

            // Each buffer gets its own reader with the model schema settings; buffers are loaded
            // in context order.
            int nbMbs = modelBuffers.Count;
            for (int i = 0; i < nbMbs; i++)
            {
                XmlNode mb = modelBuffers[i];
                XmlReaderSettings settings = BuildModelReaderSettings();
                XmlReader xmlReader = XmlReader.Create(new XmlNodeReader(mb), settings);
                LoadModelFromXml(xmlReader);
            }

            // When a file declares a model id that an earlier buffer or file already loaded,
            // LoadModelFromXml passes the existing descriptor to the loader to be updated instead
            // of adding a second one.
            int nbPaths = modelFilePaths.Count;
            for (int i = 0; i < nbPaths; i++)
            {
                string mfp = modelFilePaths[i];
                LoadModelFromFile(mfp);
            }

            // One valorization per descriptor id, so a model built from several sources is
            // valorized once with the merged descriptor.
            foreach (ModelDescriptor md in modelDescriptors.Values)
            {
                ValorizeModelDescriptor(md);
            }
            // The port's supported types are those of the models loaded here, before PostInitializing
            // may release their descriptors.
            UpdateDataTypesList();

            if (datasBuffer != null)
            {
                
                // Data that arrived before initialization is applied now; clearing the buffer
                // afterwards keeps it from being applied again.
                LoadModelsDatas(datasBuffer.InnerXml);
                datasBuffer.RemoveAll();
                datasBuffer = null;
            }           
        }

        /// <summary>
        /// For every remaining descriptor, updates the external links of its model. Then each model
        /// that allows it drops its descriptor, which is also removed from modelDescriptors. After
        /// that, GetModelDescriptor returns null for the id, and UpdateDataTypesList stops counting
        /// its types.
        /// </summary>
        protected override void PostInitializing() 
        {
            foreach (ModelDescriptor md in modelDescriptors.Values)
            {
                PostValorizeModelDescriptor(md);
                           
            }
                   
            // The loop iterates models and removes only from modelDescriptors, so no collection is
            // changed while it is being enumerated.
            foreach (KeyValuePair<string, Model> mod in models)
            {

                if (mod.Value.DescriptorReleaseEnabled)
                {
                    if (modelDescriptors.ContainsKey(mod.Key)) modelDescriptors.Remove(mod.Key);
                    mod.Value.ReleaseDescriptor();
                }
            }
        }

        protected override void LoadingData(XmlElement dataElement)
        {
            // Data is cloned so that later changes to the caller's element do not affect it. If
            // data arrives twice before initialization, only the last copy is kept, because
            // datasBuffer is overwritten.
            if ((!(isAlreadyInitialized)) && (dataElement != null))
            {
                // If not already initialized, wait before loading datas (Data loading can lead to external links resolution wich may need external components initialization.
                datasBuffer = (XmlElement)dataElement.Clone();
            }
            else if ((isAlreadyInitialized)&&(dataElement != null))
            {
                if (dataElement != null)
                {
                    LoadModelsDatas(dataElement.InnerXml);
                }
            }
        }
				
		/// <summary>
		/// Notifies the port first, releases the extended attributes of every parameter,
		/// configuration and group, then empties both dictionaries and drops the port.
		/// </summary>
		protected override void Releasing()
        {
            // Inform IhmRemote of this end
		    ((ParametersManagerPort) parameterManagerPort).NotifyReleasing();

		    foreach (Model model in models.Values)
			{		        
		        foreach (IConfiguration configuration in model.GetConfigurations())
		        {
		            foreach (IParameter parameter in configuration.GetParameters())
		            {		                
		                ReleaseAttributes(parameter.GetAttributes());		                
		            }		            
                    ReleaseAttributes(configuration.GetAttributes());		            
		        }
		        foreach (IGroup group in model.GetGroups())
		        {		            
                    ReleaseAttributes(group.GetAttributes());		                		            
		        }
			}			
            models.Clear();
		    modelDescriptors.Clear();
            parameterManagerPort = null;
        }
		
		/// <summary>
		/// Skips a null dictionary. Entries whose key differs from the attribute's own Id are left
		/// alone, so an attribute stored under another key is released only through the entry keyed
		/// by its own Id.
		/// </summary>
		private void ReleaseAttributes(Dictionary<string, IExtendedAttribute> attributes)
		{
            if (attributes != null)
            {
                foreach (KeyValuePair<string, IExtendedAttribute> kp in attributes)
                {
                    if (kp.Key == kp.Value.Id)
                    {
                        kp.Value.Release();
                    }
                }
            }
		}

        /// <summary>
        /// Saved data for all models is appended as one child of the element given by the
        /// architecture.
        /// </summary>
        protected override void Saving(XmlElement savedDataElement)
        {
            SaveModelsDatas(savedDataElement);
        }

        protected override void PortReleasing(
            string consumedPortId,
            IFunctionalPort releasingFunctionalPort)
        {
        }

        /// <summary>
        /// Domain notifications are forwarded to the nested manager, which turns them into events
        /// for the valorized models.
        /// </summary>
        protected override void DomainInformationsListChanged(
            string domainId, 
            List<string> addedInformations, 
            List<string> removedInformations)
        {
            this.externalLinkDomainChangedManager.DomainInformationsListChanged(domainId, addedInformations, removedInformations);
        }

        protected override void RemoteDomainAdded(
            string addedRemoteDomainId, 
            List<string> addedRemoteDomainInformationsList)
        {
            this.externalLinkDomainChangedManager.RemoteDomainAdded(addedRemoteDomainId, addedRemoteDomainInformationsList);
        }

        protected override void RemoteDomainRemoved(
            string removedRemoteDomainId)
        {
            this.externalLinkDomainChangedManager.RemoteDomainRemoved(removedRemoteDomainId);
        }

        public override void BeforeRelease()
        {
        }

        public override void Start()
        {
        }
        public override void Stop()
        {
        }

        /// <summary>
        /// The context element is copied into its own document so that schemas can be attached and
        /// validated without touching the caller's document; a null context is ignored.
        /// </summary>
        protected override void OnLoadContext(XmlElement elementContext)
        {
            if (elementContext != null)
            {
                XmlDocument contextDocument = new XmlDocument();
                contextDocument.InnerXml = elementContext.OuterXml;
                if (DocumentIsValid(contextDocument, contextSchemas))
                {
                    DoLoadContext(contextDocument);
                }
            }
        }

        /// <summary>
        /// Reads the remote mode flag, replaces the model file path list with culture-resolved
        /// paths and appends a clone of every model buffer.
        /// </summary>
        protected virtual void DoLoadContext(XmlDocument contextDocument)
        {
            XmlElement root = contextDocument.DocumentElement;
            XmlAttributeCollection atts = root.Attributes;
            XmlAttribute remoteModeAtt = atts[_REMOTE_MODE_XML_ATTRIBUTE_NAME];
            if (remoteModeAtt != null)
            {
                // If the attribute is present but cannot be parsed, TryParse sets remoteMode to
                // false.
                bool.TryParse(remoteModeAtt.Value, out remoteMode);
            }

            //chercher les fichiers de modeles
            XmlNodeList xmlNodesList = root.SelectNodes(_MODEL_FILE_PATH_XML_NODE_NAME);

            modelFilePaths = RetreiveListOfPMSortByCulture(
                xmlNodesList,
                _ContextXmlFileParametersManagerModelFilePathAttributeName);

            //chercher les ModelBuffers (a priori un seul mais on gere quand même une liste ...
            XmlNodeList mbs = root.SelectNodes(_MODEL_BUFFER_XML_NODE_NAME);
            foreach (XmlNode mb in mbs)
            {
                modelBuffers.Add(mb.Clone());
            }
        }

        /// <summary>
        /// Returns a new list each call; descriptors already released by their models are not
        /// included.
        /// </summary>
        public virtual IList<IModelDescriptor> GetModelDescriptors()
        {
            List<IModelDescriptor> modelDescriptorsList = new List<IModelDescriptor>();
            foreach (ModelDescriptor md in modelDescriptors.Values)
            {
                modelDescriptorsList.Add(md);
            }
            return modelDescriptorsList;
        }

        /// <summary>
        /// Returns null for an unknown id or a released descriptor.
        /// </summary>
        public virtual IModelDescriptor GetModelDescriptor(string modelId)
        {
            IModelDescriptor modelDescriptor = null;
            bool modelDescriptorExists = modelDescriptors.ContainsKey(modelId);
            if (modelDescriptorExists)
            {
                modelDescriptor = modelDescriptors[modelId];
            }
            return modelDescriptor;
        }

        /// <summary>
        /// Returns a new list of every valorized model, which still includes models whose
        /// descriptors were released.
        /// </summary>
        public virtual IList<IModel> GetModels()
        {
            IList<IModel> modelsList = new List<IModel>();
            foreach (Model model in models.Values)
            {
                modelsList.Add(model);
            }
            return modelsList;
        }

        /// <summary>
        /// Returns null when no model has this id.
        /// </summary>
        public virtual IModel GetModel(string modelId)
        {
            IModel model = null;
            bool modelExists = models.ContainsKey(modelId);
            if (modelExists)
            {
                model = models[modelId];
            }
            return model;
        }

        /// <summary>
        /// Only a first node of type "MDL" is resolved, as a model id; any other type or an unknown
        /// id returns null. The rest of the path, if there is any, is resolved by the model's
        /// GetChild.
        /// </summary>
        public virtual IElement GetElement(string elementFullPath)
        {
            IElement element = null;
            string firstNode = ElementPath._GetFirstNode(elementFullPath);
            string elementType = ElementPath._GetFirstElementType(firstNode);
            string elementId = ElementPath._GetFirstElementId(firstNode);
            switch (elementType)
            {
                case "MDL":
                    bool modelExists = models.ContainsKey(elementId);
                    if (modelExists)
                    {
                        element = models[elementId];
                    }
                    break;
            }
            if (element != null)
            { 
                string nextNodesPath = ElementPath._RemoveFirstNode(elementFullPath);
                bool hasMoreNode = (!(String.IsNullOrEmpty(nextNodesPath)));
                if (hasMoreNode)
                {
                    element = element.GetChild(nextNodesPath);
                }
            }
            return element;                      
        }

        public virtual IOperation GetOperation(OperationSignature signature)
        {
            return operationFactoriesManager.GetOperation(signature);
        }

        /// <summary>
        /// Builds the id "Constant_{typeId}_{value}" and looks for the type in the models first,
        /// then in the data type factories; returns null when no source knows the type or the value
        /// does not parse.
        /// </summary>
        public virtual IAttribute BuildConstantAttribute(string attributeValue, string typeId)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(_CONSTANT_PREFIX);
            sb.Append(_CONSTANT_SEPARATOR);

            sb.Append(typeId);
            sb.Append(_CONSTANT_SEPARATOR);
            sb.Append(attributeValue);

            IAttribute attribute = null;
            bool parsingSucceeded = true;
            // The first model in dictionary order that defines the type decides. If that model's
            // type cannot parse the value, the search stops, parsingSucceeded is false, and the
            // factories are not tried, so the result is null.
            foreach (Model model in models.Values)
            {
                DataType dataType=model.GetDataType(typeId) as DataType;               
                if (dataType != null)
                {                
                    bool canParse = dataType.CanParse(attributeValue);
                    if (canParse)
                    {
                        attribute = dataType.InstantiateAttribute(sb.ToString(), true, attributeValue);
                    }
                    else parsingSucceeded = false;
                    break;
                }
            }
            // The factories are tried only when no model defined the type; a factory type that
            // cannot parse the value also leads to null.
            if ((attribute == null)&(parsingSucceeded))
            {
                bool dataTypeExists = dataTypeFactoriesManager.DataTypeFactories.ContainsKey(typeId);
                if (dataTypeExists)
                {
                    IDataTypeFactory dataTypeFactory = dataTypeFactoriesManager.DataTypeFactories[typeId];
                    DataType dataType = dataTypeFactory.InstantiateDataType(typeId) as DataType;
                    if (dataType != null)
                    {
                        bool canParse = dataType.CanParse(attributeValue);
                        if (canParse)
                        {
                            attribute = dataType.InstantiateAttribute(sb.ToString(), true, attributeValue);
                        }
                    }
                }
            }            
            return attribute;
        }

        public virtual IList<OperationSignature> GetSupportedOperations()
        {
            return operationFactoriesManager.GetSupportedOperations();
        }

        /// <summary>
        /// Returns null for a null or empty path, or when there is no kernel to build a reader. The
        /// reader is closed even if loading throws. The descriptor is only loaded, not valorized,
        /// so callers must valorize it.
        /// </summary>
        internal ModelDescriptor LoadModelFromFile(string modelFilePath)
        {
            DateTime debutTimer = DateTime.Now;                   
            ModelDescriptor md = null;
            XmlReader xr = null;
            try
            {
                if (modelFilePath != null)
                {
                    if (!(String.IsNullOrEmpty(modelFilePath)))
                    {   
                        if (kernel != null)
                        {
                            // Use Files manager to read model file path. In case of zip file activation enabled the model xml will be found inside the zip
                            // otherwise The XML will be found on relative file /data/parameters/{zz}/model.xml
                            xr = kernel.FilesManager.BuildXmlReader(modelFilePath, BuildModelReaderSettings());
                        }
                        md = LoadModelFromXml(xr);
                    }
                }
            }
            finally
            {
                if (xr != null)
                {
                    xr.Close();
                }
            }
            DateTime finTimer = DateTime.Now;
            TimeSpan duration = finTimer - debutTimer;
            // The elapsed time is added to the total even when nothing was loaded.
            totalDuration += duration;
            System.Diagnostics.Debug.WriteLine("ParametersManager:LoadModelFromFile ;" + modelFilePath + "; Duration :;" + duration.TotalSeconds.ToString());
            System.Diagnostics.Debug.WriteLine("ParametersManager:LoadModelFromFile ;" + modelFilePath + "; TotalDuration :;" + totalDuration.TotalSeconds.ToString());
            return md;
        }

        /// <summary>
        /// Loads every file before valorizing any of them, so several files for the same id are
        /// merged into one descriptor first. Then it applies each data buffer, refreshes the data
        /// types and releases the descriptors of models that allow it.
        /// </summary>
        public virtual void LoadModelsFromFiles(IList<String> modelFilePathsList, IList<String> modelDataBuffersList)
        {
            if (modelFilePathsList != null)
            {
                IList<ModelDescriptor> modelDescriptorsList = new List<ModelDescriptor>();
                foreach (string modelFilePath in modelFilePathsList)
                {
                    // Files that yield no descriptor are skipped without stopping the others.
                    ModelDescriptor modelDescriptor = LoadModelFromFile(modelFilePath);
                    if (modelDescriptor != null)
                    {
                        modelDescriptorsList.Add(modelDescriptor);
                    }
                }
                foreach (ModelDescriptor modelDescriptor in modelDescriptorsList)
                {
                    ValorizeModelDescriptor(modelDescriptor);
                }
            }
            // Data buffers are applied after valorization because saved data targets models that
            // must already exist.
            if (modelDataBuffersList != null)
            {
                foreach (string modelDataBuffer in modelDataBuffersList)
                {
                    LoadModelsDatas(modelDataBuffer);
                }
            }
            UpdateDataTypesList();

            foreach (KeyValuePair<string, Model> mod in models)
            {

                if (mod.Value.DescriptorReleaseEnabled)
                {
                    if (modelDescriptors.ContainsKey(mod.Key)) modelDescriptors.Remove(mod.Key);
                    mod.Value.ReleaseDescriptor();
                }
            }

        }

        /// <summary>
        /// Rebuilds the ids from the descriptors still held, without duplicates, and reports the
        /// differences. For example, old ids [A, B] and descriptor types [B, C] give added [C] and
        /// removed [A]; removals are notified first. Types of released descriptors drop out and are
        /// reported as removed on the next call.
        /// </summary>
        protected virtual void UpdateDataTypesList()
        {
            IList<string> oldSupportedDataTypes = new List<String>(supportedDataTypes);
            IList<string> addedTypes = new List<string>();
            IList<String> removedTypes = new List<string>();
            IList<String> newSupportedDataTypes = new List<string>();
            foreach (IModelDescriptor modelDescriptor in modelDescriptors.Values)
            {            
                foreach(IDataType dataType in modelDescriptor.GetDataTypes())
                {
                    string dtId = dataType.Id;

                    //Warning ->no overload
                    if (!newSupportedDataTypes.Contains(dtId))
                    {
                        newSupportedDataTypes.Add(dtId);
                        if(!oldSupportedDataTypes.Contains(dtId)) addedTypes.Add(dtId);
                    }
                }                  
            }

            foreach (String oldSupportedType in oldSupportedDataTypes)
            {
                if (!(newSupportedDataTypes.Contains(oldSupportedType)))
                {
                    removedTypes.Add(oldSupportedType);
                }
            }
            supportedDataTypes = newSupportedDataTypes;
            if(removedTypes.Count > 0) NotifyRemovedTypes(removedTypes);
            if(addedTypes.Count > 0) NotifyAddedTypes(addedTypes);
        }

        /// <summary>
        /// Goes through the concrete port type; this call needs the port to exist.
        /// </summary>
        protected virtual void NotifyAddedTypes(IList<string> addedDataTypesList)
        {            
            ((ParametersManagerPort)this.parameterManagerPort).NotifyAddedTypes(addedDataTypesList);
        }

        protected virtual void NotifyRemovedTypes(IList<string> removedDataTypesList)
        {            
            ((ParametersManagerPort)this.parameterManagerPort).NotifyRemovedTypes(removedDataTypesList);
        }

        /// <summary>
        /// Loads one model from an XML string, valorizes it, applies its data, refreshes the types
        /// and releases its descriptor if the model allows it. A null buffer yields no descriptor;
        /// the valorization and null-data steps then do nothing, but the types are still refreshed.
        /// </summary>
        public virtual void LoadModelFromResource(string modelBuffer, string modelDataBuffer)
        {
            DateTime debutTimer = DateTime.Now;
            ModelDescriptor modelDescriptor = LoadModelFromResource(modelBuffer);
            ValorizeModelDescriptor(modelDescriptor);
            LoadModelsDatas(modelDataBuffer);
            UpdateDataTypesList();
            // Timing is logged only when a descriptor was loaded.
            if (modelDescriptor != null)
            {
                DateTime finTimer = DateTime.Now;
                TimeSpan duration = finTimer - debutTimer;
                totalDuration += duration;
                System.Diagnostics.Debug.WriteLine("ParametersManager:LoadModelFromResource ;" + modelDescriptor.Id + "; Duration ;" + duration.TotalSeconds.ToString());
                System.Diagnostics.Debug.WriteLine("ParametersManager:LoadModelFromResource ;" + modelDescriptor.Id + "; TotalDuration ;" + totalDuration.TotalSeconds.ToString());
            }
            if (modelDescriptor != null)
            {
                Model model=models.ContainsKey(modelDescriptor.Id) ? models[modelDescriptor.Id] : null;
                if ((model != null) && (model.DescriptorReleaseEnabled))
                {
                    model.ReleaseDescriptor();
                    if (modelDescriptors.ContainsKey(modelDescriptor.Id)) modelDescriptors.Remove(modelDescriptor.Id);
                }
            }

        }

        /// <summary>
        /// Loads a model file after CheckAndUpdateModuleId has checked it against the model schema,
        /// resolved here through the bin path, and given back a reader. Any isolated storage file
        /// it reports is deleted after loading, whether or not loading succeeded. Valorization,
        /// data loading and type refresh run only when a descriptor was loaded.
        /// </summary>
        public virtual void LoadModelFromResource(string moduleId, string modelFilePath, string modelDataBuffer)
        {
            DateTime debutTimer = DateTime.Now;
            // Check whether file is valid and build a unique valid file name
            string modelFullPath = Kernel.GetFullAbsoluteBinPath(_MODEL_XML_VALIDATION_SCHEMA_NAME);
            string modelFileNotValidErrorMessage = string.Format(
                "Model file {0} is not valid against the schema {1}",
                modelFilePath,
                modelFullPath);

            string isolatedFile = null;
            XmlReader xmlReader=this.CheckAndUpdateModuleId(
                moduleId,
                modelFilePath,
                modelFullPath,
                modelFileNotValidErrorMessage,
                out isolatedFile);

                
            ModelDescriptor modelDescriptor = null;
            try
            {
                modelDescriptor = LoadModelFromXml(xmlReader);
            }
            finally
            {
                if (xmlReader != null)
                {
                    xmlReader.Close();
                }
                if (isolatedFile != null)
                {
                    this.DeleteIsolatedStorageFile(isolatedFile);
                }
            }

            if (modelDescriptor != null)
            {
                ValorizeModelDescriptor(modelDescriptor);
                LoadModelsDatas(modelDataBuffer);
                UpdateDataTypesList();
                DateTime finTimer = DateTime.Now;
                TimeSpan duration = finTimer - debutTimer;
                totalDuration += duration;
                System.Diagnostics.Debug.WriteLine("ParametersManager:LoadModelFromResource ;" + modelDescriptor.Id + "; Duration ;" + duration.TotalSeconds.ToString());
                System.Diagnostics.Debug.WriteLine("ParametersManager:LoadModelFromResource ;" + modelDescriptor.Id + "; TotalDuration ;" + totalDuration.TotalSeconds.ToString());
                Model model = models.ContainsKey(modelDescriptor.Id) ? models[modelDescriptor.Id] : null;
                if ((model != null) && (model.DescriptorReleaseEnabled))
                {                    
                    model.ReleaseDescriptor();
                    if (modelDescriptors.ContainsKey(modelDescriptor.Id)) modelDescriptors.Remove(modelDescriptor.Id);
                }
            }
        }

        /// <summary>
        /// Returns null when no kernel is set; otherwise returns the files manager's reader
        /// settings bound to the model schema.
        /// </summary>
        protected virtual XmlReaderSettings BuildModelReaderSettings()
        {
            XmlReaderSettings settings = null;
            if (Kernel != null)
            {
                settings = Kernel.FilesManager.BuildXmlReaderSettings(
                    Kernel.GetFullAbsoluteBinPath(
                    _MODEL_XML_VALIDATION_SCHEMA_NAME),
                    null);
            }
            return settings;
        }

        /// <summary>
        /// Moves the reader to the Model root element and reads its id; if a descriptor with that
        /// id exists, it is passed to the loader to be updated. The loader reads only the root's
        /// subtree, and a descriptor it returns is added only when it is a new instance. Returns
        /// null for a null reader or XML the loader rejects.
        /// </summary>
        internal ModelDescriptor LoadModelFromXml(XmlReader xmlReader)
        {
            ModelDescriptor modelDescriptor = null;
            if (xmlReader != null)
            {
                // The first read may land on a declaration or whitespace, in which case the reader
                // skips ahead to the first Model element.
                xmlReader.Read();
                if (xmlReader.Name != XML_PARAMETERS_ROOT_NODE)
                {
                    xmlReader.ReadToFollowing(XML_PARAMETERS_ROOT_NODE);
                }
                ModelLoader loader = new ModelLoader(new Loader.LoadingContext(kernel.DomainId, this.parameterManagerPort, this.dataTypeFactoriesManager));
                bool canLoad = loader.CanLoad(xmlReader);
                if (canLoad)
                {
                    ModelDescriptor modelToUpdate = null;
                    string modelId = loader.ReadItemId(xmlReader);
                    bool modelTodUpdateExists = modelDescriptors.ContainsKey(modelId);
                    if (modelTodUpdateExists)
                    {
                        modelToUpdate = modelDescriptors[modelId];
                    }

                    // A subtree reader keeps the loader inside the Model element; it must be read
                    // once to be positioned on the root before loading.
                    XmlReader subtreeReader = xmlReader.ReadSubtree();
                    bool readSucceeded = subtreeReader.Read();
                    if (readSucceeded)
                    {
                        modelDescriptor = loader.LoadModel(modelToUpdate, subtreeReader);
                    }
                    subtreeReader.Close();
                    if (modelDescriptor != null)
                    {
                        if (modelDescriptor != modelToUpdate)
                        {
                            modelDescriptors.Add(modelDescriptor.Id, modelDescriptor);
                        }
                    }
                }
            }
            return modelDescriptor;
        }

        /// <summary>
        /// Recherche les fichiers PM à charger en fonction de la culture chargée. Sinon on charge le fichier PM par défaut.
        /// </summary>
        private List<string> RetreiveListOfPMSortByCulture(XmlNodeList xmlNodesList,string PMFileAttribute)
        {
            CultureInfo cultureInfo = kernel.ServicesManager.GetUICulture();
            string cultureId = "unknown";
            if (cultureInfo != null)
            {
                cultureId = cultureInfo.LCID.ToString();                    
            }
            List<string> pathsList = new List<string>();

            int nbMfps = xmlNodesList.Count;
            for (int i = 0; i < nbMfps; i++)
            {
                string modelFilePath = string.Empty;
                string overrideModelFilePath = null;

                XmlNode xn = xmlNodesList[i];
                XmlAttributeCollection atts = xn.Attributes;
                XmlAttribute pathAtt = atts[PMFileAttribute];
                XmlNode xn2;
                XmlAttribute xna;
                if (pathAtt != null)
                {
                    modelFilePath = pathAtt.Value;
                }

                XmlNodeList cultureMfpOverrides = xn.SelectNodes(_defaultSettingsForCulturePMFile);
                int nbCmfpo = cultureMfpOverrides.Count;
                for (int j = 0; j < nbCmfpo; j++)
                {
                    xn2 = cultureMfpOverrides[j];
                    XmlAttributeCollection atts2 = xn2.Attributes;

                    String overrideCultureId = string.Empty;
                    xna = atts2[_ContextXmlFileParametersManagerModelCultureAttributeName];
                    if (xna != null)
                    {
                        overrideCultureId = xna.Value;
                    }
                    if (overrideCultureId == cultureId)
                    {

                        xna = atts2[_ContextXmlFileParametersManagerModelFilePathAttributeName];
                        if (xna != null)
                        {
                            string pmFileInCulture = xna.Value;
                            string completeFileName = Kernel.GetFullAbsoluteDataPath(this, pmFileInCulture);
                            // With a zipped data folder, existence is checked inside the archive
                            // through the files manager; otherwise it is checked on disk.
                            if (kernel.FilesManager.DataFolderZipped ?kernel.FilesManager.IsFileExist(completeFileName):  File.Exists(completeFileName))
                            {
                                overrideModelFilePath = completeFileName;
                            }
                            else
                            {
                                System.Diagnostics.Debug.WriteLine("ParameterManagerBrick : cannot load file for translation:" + completeFileName);
                            }
                        }
                    }
                }

                if (overrideModelFilePath == null)
                {
                    string completeModelFilePath = Kernel.GetFullAbsoluteDataPath(this, modelFilePath);
                    pathsList.Add(completeModelFilePath);
                }
                else
                {
                    pathsList.Add(overrideModelFilePath);
                }


            }
            return pathsList;
        }

        /// <summary>
        /// Parses the buffer with the model reader settings; returns null for a null buffer and
        /// leaves valorization to the caller.
        /// </summary>
        internal ModelDescriptor LoadModelFromResource(string buffer)
        {
            ModelDescriptor modelDescriptor = null;
            if (buffer != null)
            {
                XmlReader xmlReader = XmlReader.Create(new StringReader(buffer), BuildModelReaderSettings());
                modelDescriptor = LoadModelFromXml(xmlReader);
            }
            return modelDescriptor;
        }

        /// <summary>
        /// Removes the descriptor and the model for the id if present, then refreshes the data
        /// types so that the port reports any types no longer provided; a null id only triggers the
        /// refresh.
        /// </summary>
        public virtual void UnloadModel(string modelId)
        {
            if (modelId != null)
            {
                bool modelDescriptorExists = modelDescriptors.ContainsKey(modelId);
                if (modelDescriptorExists)
                {
                    modelDescriptors.Remove(modelId);
                }
                modelDescriptorExists = models.ContainsKey(modelId);
                if (modelDescriptorExists)
                {
                    models.Remove(modelId);
                }
            }
            UpdateDataTypesList();
        }

        /// <summary>
        /// External resolution is turned off before parsing; LoadXml throws on malformed text, and
        /// the parsed root is handed to the element overload.
        /// </summary>
        public virtual void LoadModelsDatas(string modelDatas)
        {
            if (modelDatas != null)
            {
                XmlDocument xmlDocument = new XmlDocument();
                xmlDocument.XmlResolver = null;
                xmlDocument.LoadXml(modelDatas);
                LoadModelsDatas(xmlDocument.DocumentElement);
            }
        }

        /// <summary>
        /// Copies the element into a new document. If its root is ParametersManagerData, each
        /// ZippedModelData element is replaced by a ModelData element with the same modelId holding
        /// the decompressed XML. The result is then validated against the saved data schemas and
        /// loaded if valid.
        /// </summary>
        public virtual void LoadModelsDatas(XmlElement xmlElement)
        {
            if (xmlElement != null)
            {
                XmlDocument xmlDocument = new XmlDocument();
                xmlDocument.InnerXml = xmlElement.OuterXml;

                if (xmlDocument.HasChildNodes)
                {
                    XmlElement parametersManagerDataElement = xmlDocument.ChildNodes[0] as XmlElement;
                    if ((parametersManagerDataElement != null) && (parametersManagerDataElement.Name == "ParametersManagerData"))
                    {
                        // GetElementsByTagName returns a live list, so replacements are collected
                        // first and the tree is changed only after the loop.
                        XmlNodeList xnl = parametersManagerDataElement.GetElementsByTagName("ZippedModelData");
                        List<XmlElement> newNodes = new List<XmlElement>();
                        List<XmlElement> oldElements = new List<XmlElement>();
                        foreach (XmlNode xn in xnl)
                        {
                            XmlElement xe = xn as XmlElement;
                            if (xe == null)
                            {
                                continue;
                            }
                            string uzip = CommonTools.IO.FilesManager.Decompress(xn.InnerText);
                            XmlElement newElt = xmlDocument.CreateElement("ModelData");
                            newElt.SetAttribute("modelId", xe.GetAttribute("modelId"));
                            newElt.InnerXml = uzip;
                            oldElements.Add(xe);
                            newNodes.Add(newElt);
                        }
                        foreach (XmlElement ze in oldElements)
                        {
                            parametersManagerDataElement.RemoveChild(ze);
                        }
                        foreach (XmlElement xo in newNodes)
                        {
                            // Expanded ModelData elements are appended at the end of the root,
                            // after any other children.
                            parametersManagerDataElement.AppendChild(xo);
                        }
                    }
                }


                if (DocumentIsValid(xmlDocument, savedDataSchemas))
                {                    
                    DoLoadModelDatas(xmlDocument);
                }
            }
        }

        /// <summary>
        /// The serializer works on the validated document and reaches models through the port; data
        /// it cannot load is ignored.
        /// </summary>
        protected virtual void DoLoadModelDatas(XmlDocument savedDataDocument)
        {
            XmlElement savedDataElement = savedDataDocument.DocumentElement;
            ParametersManagerSerializer serializer = new ParametersManagerSerializer(
                new Serializer.SerializationContext(
                    savedDataDocument,
                    this.parameterManagerPort));
            bool canLoad = serializer.CanLoad(savedDataElement);
            if (canLoad)
            {
                serializer.Load(savedDataElement);
            }
        }

        /// <summary>
        /// The serializer is built on the target's owner document, so the element it returns can be
        /// appended directly; a null result appends nothing.
        /// </summary>
        protected virtual void SaveModelsDatas(XmlElement xmlElement)
        {
            if (xmlElement != null)
            {
                ParametersManagerSerializer serializer = new ParametersManagerSerializer(
                    new Serializer.SerializationContext(
                        xmlElement.OwnerDocument,
                        this.parameterManagerPort));
                XmlElement savedElement = serializer.Save();
                if (savedElement != null)
                {
                    xmlElement.AppendChild(savedElement);
                }
            }
        }

        /// <summary>
        /// Serializes a single model into its own document and returns the XML text; a null id, an
        /// unknown id or a null serialization result gives an empty string.
        /// </summary>
        public virtual string SaveModelDatas(string modelId)
        {
            string buffer = string.Empty;
            if (modelId != null)
            {
                bool modelExists = models.ContainsKey(modelId);
                if (modelExists)
                {
                    Model model = models[modelId];
                    ModelSerializer serializer = new ModelSerializer(
                        new Serializer.SerializationContext(new XmlDocument(),
                        this.parameterManagerPort));
                    XmlElement savedModelXmlElement = serializer.Save(model);
                    if (savedModelXmlElement != null)
                    {
                        buffer = savedModelXmlElement.OuterXml;
                    }
                }
            }
            return buffer;
        }

        /// <summary>
        /// Builds a valorization context from the brick's services and current flags, and hands it
        /// the existing model for the id, if there is one, to update. A model instance not seen
        /// before is added under its id. Links are then updated and the port is notified, also when
        /// an existing model was re-valorized.
        /// </summary>
        internal void ValorizeModelDescriptor(ModelDescriptor modelDescriptor)
        {
            if (modelDescriptor != null)
            {
                Valorizator.ValorizationContext context = new Valorizator.ValorizationContext(fileConverterManager);
                context.ParametersManager = this.parameterManagerPort;
                context.InformationsManager = kernel.InformationsManager;
                context.ServicesManager = kernel.ServicesManager;
                context.ArchitectureOwner = this;
                context.ExternalLinkDomainChangedManager = this.externalLinkDomainChangedManager;
                context.WithoutEncoder = valorizeWithoutEncoder;
                context.ValorizeWithAllProperties = valorizeWithAllProperties;
                ModelValorizator modelValorizator = new ModelValorizator(context);

                Model model = null;
                bool modelExists = models.ContainsKey(modelDescriptor.Id);
                if (modelExists)
                {
                    model = models[modelDescriptor.Id];
                }
                Model valorizedModel = modelValorizator.Valorize(model, modelDescriptor, base.FullId);

                if (valorizedModel != null)
                {
                    if (valorizedModel != model)
                    {
                        models.Add(valorizedModel.Id, valorizedModel);
                    }
                }
                valorizedModel.UpdateLinks();
                ((ParametersManagerPort)this.parameterManagerPort).NotifyModelLoaded(valorizedModel);
            }
        }

        /// <summary>
        /// Updates the external links of the model built from this descriptor, passing the brick;
        /// descriptors without a model are skipped.
        /// </summary>
        internal void PostValorizeModelDescriptor(ModelDescriptor modelDescriptor)
        {
            if (modelDescriptor != null)
            {                
                Model model = null;
                bool modelExists = models.ContainsKey(modelDescriptor.Id);
                if (modelExists)
                {
                    model = models[modelDescriptor.Id];
                    model.UpdateExternalLinks(this);
                }
                
            }
        }

        protected override void PortInitialized(string consumedPortId, IFunctionalPort initializedFunctionalPort)
        {
        }

        /// <summary>
        /// Turns domain notifications into DomainChangedEvent events. Nothing is raised while there
        /// are no subscribers, and empty information lists raise no event. When both lists are
        /// non-empty, two events are raised, added before removed; a removed remote domain always
        /// raises one event with a null list.
        /// </summary>
        protected class ExternalLinkDomainChangedManager : Valorizator.IExternalLinkDomainChangedManager
        {
            public event ExternalLinkManagerRemote.DomainChangedHandler DomainChangedEvent;

            #region IExternalLinkDomainChangedManager Members

            public void DomainInformationsListChanged(string domainId, IList<string> addedInformations, IList<string> removedInformations)
            {
                if (this.DomainChangedEvent != null)
                {
                    if (addedInformations.Count != 0)
                    {
                        this.DomainChangedEvent(this,
                            new ExternalLinkManagerRemote.DomainChangedDefaultEventArgs(
                            ExternalLinkManagerRemote.DomainChangedBaseEventArgs.ChangeType.InformationsAdded,
                            domainId,
                            addedInformations));
                    }
                    if (removedInformations.Count != 0)
                    {
                        this.DomainChangedEvent(this,
                            new ExternalLinkManagerRemote.DomainChangedDefaultEventArgs(
                            ExternalLinkManagerRemote.DomainChangedBaseEventArgs.ChangeType.InformationsRemoved,
                            domainId,
                            removedInformations));
                    }
                }
            }

            public void RemoteDomainAdded(
                string addedRemoteDomainId,
                IList<string> addedRemoteDomainInformationsList)
            {
                if (this.DomainChangedEvent != null)
                {
                    if (addedRemoteDomainInformationsList.Count != 0)
                    {
                        this.DomainChangedEvent(this,
                            new ExternalLinkManagerRemote.DomainChangedDefaultEventArgs(
                            ExternalLinkManagerRemote.DomainChangedBaseEventArgs.ChangeType.InformationsAdded,
                            addedRemoteDomainId,
                            addedRemoteDomainInformationsList));
                    }
                }
            }

            public void RemoteDomainRemoved(
                string removedRemoteDomainId)
            {
                if (this.DomainChangedEvent != null)
                {
                    this.DomainChangedEvent(this,
                        new ExternalLinkManagerRemote.DomainChangedDefaultEventArgs(
                        ExternalLinkManagerRemote.DomainChangedBaseEventArgs.ChangeType.DomainRemoved,
                        removedRemoteDomainId,
                        null));
                }
            }

            #endregion
        }

        /// <summary>
        /// Utility class containing validation method for an XmlDocument.
        /// </summary>
        protected class XmlValidationState
        {
            /// <summary>
            /// isValid and lastException are reset each time the handler is fetched and set by
            /// every validation event reported afterwards.
            /// </summary>
            private bool isValid;
            private XmlSchemaException lastException;

            /// <summary>
            /// The validation method to pass to Validate method of an XmlDocument.
            /// </summary>
            public ValidationEventHandler ValidationEventHandler
            {
                get
                {
                    // Resetting inside the getter ties the reset to the start of each validation
                    // run, since the handler is fetched right before Validate.
                    this.isValid = true;
                    this.lastException = null;
                    return new ValidationEventHandler(this.InternalValidationEventHandler);
                }
            }
            /// <summary>
            /// Indicate if configurationXmlDocument is valid.
            /// This condition is verified after a call on Validate.
            /// </summary>
            public bool IsValid
            {
                get
                {
                    return this.isValid;
                }
            }

            /// <summary>
            /// Validation handler.
            /// </summary>
            /// <param name="sender"></param>
            /// <param name="eventArguments"></param>
            private void InternalValidationEventHandler(Object sender, ValidationEventArgs eventArguments)
            {
                // Any reported event makes the document invalid, and only the latest exception is
                // kept, so the error message shows the last problem found.
                this.isValid = false;
                this.lastException = eventArguments.Exception;
            }

            public XmlSchemaException LastException 
            {
                // Null when the latest validation raised no event.
                get { return this.lastException; }
            }
        }
    }
}
