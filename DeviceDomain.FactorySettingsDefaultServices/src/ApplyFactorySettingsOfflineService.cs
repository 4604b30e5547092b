    #region PUBLIC
    namespace DeviceDomain.FactorySettingsDefaultServices.Services
    {
        using ArchitectureLayer.Architecture;
        using ArchitectureLayer.Architecture.Attributes;
        using ArchitectureLayer.Services;
        using RENLAVO.SysDev.Architecture;
        using ParametersManager.Architecture;
        using ParametersManager.Tools;
        using ParametersManager.Valorizations;
        using ParametersManager.Valorizations.Attributes;
        using ParametersManager.Valorizations.Configurations;
        using ParametersManager.Valorizations.Groups;
        using ParametersManager.Valorizations.Model;
        using ParametersManager.Valorizations.Parameters;
        using System;
        using System.Diagnostics;
        using System.Globalization;
        using System.Xml;
        using Tools.Xml;
      
        /// <summary>
        /// This service schedule the apply of the factory settings to the device in offline state.
        /// </summary>
        /// <seealso cref="DeviceDomain.FactorySettingsDefaultServices.Services.ApplyFactorySettingsService"/>
	    [DefaultService(true)]
	    public class ApplyFactorySettingsOfflineService:SynchronousService
        {
            #region PUBLIC
            #region CONSTANTS
            #region Service identifier
            /// <summary>
            /// Identifier of the service.
            /// </summary>
            public const string _ServiceId = "ApplyFactorySettingsOfflineService";        
            #endregion
            #endregion
            #endregion

            #region INTERNAL
            #region CONSTANTS
            #region Parameters manager
            #region Model
            /// <summary>
            /// Identifier of the model for printing parameters in the parameters manager.
            /// </summary>
            private const string _FactorySettingsModelIdParametersManagerName = "DeviceParameters";
            #endregion

            #region Group
            /// <summary>
            /// Identifier of the source configuration in the parameters manager.
            /// </summary>
            private const string _FactorySettingsSourceConfigurationParametersManagerId = "FactorySetting_SourceConfiguration";

            /// <summary>
            /// Identifier of the target configuration in the parameters manager.
            /// </summary>
            private const string _FactorySettingsTargetConfigurationParametersManagerId = "FactorySetting_TargetConfiguration";

            /// <summary>
            /// Identifier of the source attribute in the parameters manager.
            /// </summary>
            private const string _FactorySettingsSourceAttributeIdParametersManagerId = "FactorySetting_SourceAttribute";

            /// <summary>
            /// Identifier of the target attribute in the parameters manager.
            /// </summary>
            private const string _FactorySettingsTargetAttributeIdParametersManagerId = "FactorySetting_TargetAttribute";

            /// <summary>
            /// Identifier of the exclusion group in the parameters manager model.
            /// </summary>
            private const string _FactorySettingsExcludeGroupIdParametersManagerId = "FactorySettingExclusionGroups";

            /// <summary>
            /// Identifier of the exclusion group attribute in the parameters manager.
            /// </summary>
            private const string _FactorySettingsExcludeAttributeIdParametersManagerId = "FactorySetting_ExclusionGroup";
            #endregion
            #endregion

            #region Xml
            #region Version
            /// <summary>
            /// Current version in the XML of the factory settings.
            /// </summary>
            private const string _FactorySettingsCurrentVersion = "1.0.0.0";
            #endregion

            #region Description
            #region Node
            /// <summary>
            /// Name of the xml node describing a factory setting group.
            /// </summary>
            private const string _FactorySettingsXmlNodeName = "Group";
            #endregion

            #region Attribute
            /// <summary>
            /// Name of the attribute that give the title of the factory settings group.
            /// </summary>
            private const string _FactorySettingsLabelXmlAttributeName = "label";

            /// <summary>
            /// Name of the attribute that tell if the factory setting is selected.
            /// </summary>
            private const string _FactorySettingsSelectedXmlAttributeName = "selected";

            /// <summary>
            /// Name of the attribute that giving the GUID of the factory setting group within the parameters manager
            /// model.
            /// </summary>
            private const string _FactorySettingsIdXmlAttributeName = "groupId";
            #endregion
            #endregion

            #region Files path
            /// <summary>
            /// Path to the xsd that describe the structure of the factory settings xml file.
            /// </summary>
            private const string _FactorySettingsXsdPath = ".\\data\\Schemas\\DtmFmk\\DeviceDomain\\SystemDevice\\DD.SysDev.SGH.xsd";
            #endregion
            #endregion

            #region Functions name
            /// <summary>
            /// Name of the function 'DoExecute'.
            /// </summary>
            private const string _FunctionNameDoExecute = "DoExecute";
            #endregion

            #region Error messages
            /// <summary>
            /// Format of the error message when arguments count differs from what's expected.
            /// </summary>
            private const string _ErrorMsgBadArgumentsCountForFunction =
                "{0}-{1} : Bad arguments count : found {2} and should be {3}.";
            #endregion
            #endregion

            #region CLASSES
            #region Factory settings xml reader context
            /// <summary>
            /// FactorySettingsXmlReaderContext is a part of FactorySettingsXmlReader.
            /// </summary>
            private class FactorySettingsXmlReaderContext
            {
                #region INTERNAL
                #region FIELDS
                #region Version

                /// <summary>
                /// Version of the current Xml file.
                /// </summary>
                private Version version = null;
        
                #endregion

                #region ParametersManager model
                /// <summary>
                /// ParametersManager model 
                /// </summary>
                private readonly IModel parametersManagerModel = null;
                #endregion

                #region BrickModelCopier
                /// <summary>
                /// BrickModel copier, valuate ParametersManageModel with file loaded.
                /// </summary>
                private readonly ParametersManagerElementCopier modelCopier = new ParametersManagerElementCopier();
                #endregion
                #endregion

                #region FactorySettingsXmlReaderContext
                /// <summary>
                /// Create a new instance of FactorySettingsXmlReaderContext.
                /// </summary>
                /// <param name="myXmlVersion">
                /// Version of the xml we read.
                /// </param>
                /// <param name="myModel">
                /// Model containing informations.
                /// </param>
                public FactorySettingsXmlReaderContext(Version myXmlVersion, IModel myModel)
                {
                    // The version is only kept here; the loader compares it with the managed file
                    // version in a debug assertion and does nothing else with it.
                    this.version = myXmlVersion;
                    // The model is fixed for the whole read, so every group node in one file
                    // resolves its group, parameters and configurations against this same model.
                    this.parametersManagerModel = myModel;
                }
                #endregion

                #region PROPERTIES
                #region XmlVersion
                /// <summary>
                /// Return the xml version of our context.
                /// </summary>
                public Version XmlVersion
                {
                    get
                    {
                        return this.version;
                    }
                }
                #endregion

                #region MyBrickModelCopier
                /// <summary>
                /// Return the MyBrickModelCopier 
                /// </summary>
                public ParametersManagerElementCopier MyModelCopier
                {
                    get
                    {
                        // One copier is shared by every group reader in the file. Each selected
                        // group calls Reset on it before use, so settings left by an earlier group
                        // do not carry over.
                        return this.modelCopier;
                    }
                }
                #endregion

                #region MyParametersManagerModel
                /// <summary>
                /// Return the MyParametersManagerModel.
                /// </summary>
                public IModel MyParametersManagerModel
                {
                    get
                    {
                        return this.parametersManagerModel;
                    }
                }
                #endregion
                #endregion

                #region METHODS
                #region GetElement
                /// <summary>
                /// Get an Element by reading the full path declaration.
                /// </summary>
                /// <param name="elementPath">
                /// Full path.
                /// </param>
                /// <returns>
                /// Element found.
                /// </returns>
                public IElement GetElement(string elementPath)
                {
                    // The argument is a full path read from a group attribute, and the result may
                    // be null; callers cast it with "as" and skip the copy when it is not a
                    // configuration.
                    return this.parametersManagerModel.GetChild(elementPath);
                }
                #endregion
                #endregion
                #endregion
            }
            #endregion

            #region FactorySettingsBaseXmlLoader
            /// <summary>
            /// Common xml loader for factory settings
            /// </summary>
            private class BaseXmlLoader : CustomNodeContextualReader<FactorySettingsXmlReaderContext>
            {
            #region INTERNAL
            #region PROPERTIES
                #region MyLabel
                /// <summary>
                /// Label of the factory settings group.
                /// </summary>
                protected string MyLabel
                {
                    get
                    {
                        return this.myLabel;
                    }
                }
                #endregion

                #region IsSelected
                /// <summary>
                /// Gets a value indicating whether this instance is selected.
                /// </summary>
                /// <value><c>true</c> if this instance is selected; otherwise, <c>false</c>.</value>
                protected bool IsSelected
                {
                    get
                    {
                        return this.isSelected;
                    }
                }
                #endregion
            #endregion
            #region CONSTANTS
            #region Xml nodes
            /// <summary>
            /// Name of the attribute that give the title of the factory settings group.
            /// </summary>
            private const string _NodeLabelAttributeName = "label";

            /// <summary>
            /// Name of the attribute that tell if the factory setting is selected.
            /// </summary>
            private const string _NodeSelectedAttributeName = "selected";
            #endregion
            #endregion
            #endregion
            #region INTERNAL
            #region FIELDS
            #region MyLabel
            /// <summary>
            /// Label of the factory settings group.
            /// </summary>
            private string myLabel = null;
            #endregion

            #region isSelected
            /// <summary>
            /// Determinate if the current factory setting is selected.
            /// </summary>
            private bool isSelected = false;
            #endregion
            #endregion

            #region METHODS
            #region BaseXmlLoader
            /// <summary>
            /// Create a new instance of FactorySettingsBaseXmlLoader.
            /// </summary>
            /// <param name="myNodeName">
            /// The name of the node describe in this reader.
            /// </param>
            /// <param name="myContext">
            /// The context for this reader.
            /// </param>
            public BaseXmlLoader(string myNodeName,
                                 FactorySettingsXmlReaderContext myContext)
                    : base(myNodeName, myContext)
            {                
            }
            #endregion
            #region ReadRoot
            /// <summary>
            /// Read the xml.
            /// </summary>
            protected override void ReadRoot()
            {
                // The label is read only to be exposed through MyLabel; nothing in this loader
                // acts on it.
                this.myLabel = GetAttributeValue(_NodeLabelAttributeName);

                string selected = GetAttributeValue(_NodeSelectedAttributeName);
                // A missing or empty "selected" attribute leaves the group unselected, and the
                // group is then read but never applied.
                bool isNullOrEmpty = string.IsNullOrEmpty(selected);
                if (!isNullOrEmpty)
                {
                    // The TryParse result is ignored. Text that does not parse, such as "yes",
                    // sets isSelected to false, and parsing ignores case, so "True" and "true"
                    // both select the group.
                    bool.TryParse(selected, out this.isSelected);
                }
            }
            #endregion
            #endregion
            #endregion
            }
            #endregion

            #region FactorySettingsXmlLoader
            /// <summary>
            /// Factory settings xml loader.
            /// </summary>
	        private class FactorySettingsXmlLoader : BaseXmlLoader
            {
            #region PUBLIC
            #region CONSTANTS
            #region Xml nodes
                /// <summary>
                /// Name of the xml node referencing a factory setting group.
                /// </summary>
                public const string _NodeName = "Group";
            #endregion
            #endregion
            #endregion

            #region INTERNAL
            #region CONSTANTS
            #region Xml nodes
            /// <summary>
            /// Name of the xml attribute that provide the factory settings group identifier within
            /// the parameters manager.
            /// </summary>
            private const string _NodeFactorySettingsIdAttributeName = "groupId";

            #endregion

            #region Attribute name
            /// <summary>
            /// Like in the name of the subgroup.
            /// </summary>
            protected const string _ValidVersionNumber = _FactorySettingsCurrentVersion;

            /// <summary>
            /// Prefix of a factory setting parameter.
            /// </summary>
            protected const string _FactorySettingParameterIdFormat = "Parameter {0}";

            /// <summary>
            /// Prefix of a factory setting trigger.
            /// </summary>
            protected const string _FactorySettingTriggerIdFormat = "Trigger {0}";

            /// <summary>
            /// Prefix of a factory setting trigger.
            /// </summary>
            protected const string _FactorySettingTriggerValueFormat = "Trigger {0}";

            /// <summary>
            /// Name of the trigger target.
            /// </summary>
            private const string _FactorySettingsTriggerTargetAttribute = "Value";

            #endregion
            #endregion
            #region Error messages

            /// <summary>
            /// Message sent when can not find the group.
            /// </summary>
            private const string _ErrorMsgCanNotFindFactorySettingsGroup
                = "{0}-{1} : can not find the factory settings group \"{2}\".";

            /// <summary>
            /// Message sent when can not find the element.
            /// </summary>
            private const string _ErrorMsgCanNotFindFactorySettingElement
                = "{0}-{1} : can not find the factory setting parameter or configuration to copy.";

            /// <summary>
            /// Message sent when the version is not right.
            /// </summary>
            protected const string _ErrorMsgVersionValidityError =
                "{0}-{1} : This printable datas model version is not managed : \"{2}\".";

            /// <summary>
            /// Message sent when can not find the value to change.
            /// </summary>
            private const string _ErrorMsgCanNotFindTriggerValueElement 
                = "{0}-{1} : can not find the value attribute or trigger \"{2}\".";

            /// <summary>
            /// Message sent when the trigger target is not fund.
            /// </summary>
            private const string _ErrorMsgCanNoTFindTriggerTargetElement 
                = "{0}-{1} : can not find the trigger \"{2}\" target attribute \"{3}\" for the group \"{4}\".";

            #endregion

            #region FIELDS
            /// <summary>
            /// Provider of the readers for the child factory setting groups.
            /// </summary>
            private readonly FactorySettingsXmlLoaderProvider factorySettingsXmlLoaderProvider;
            #endregion
            #endregion

            #region CONSTRUCTORS
            #region FactorySettingsXmlLoader
            /// <summary>
            /// Initialize a new instance of FactorySettingsXmlLoader.
            /// </summary>
            /// <param name="myContext">
            /// Context to use to load the xml.
            /// </param>
		    public FactorySettingsXmlLoader(FactorySettingsXmlReaderContext myContext)
                :base(_NodeName,myContext)
		    {
                // HasChilds and the provider below let the base reader go on to nested "Group"
                // nodes. Each nested node gets its own FactorySettingsXmlLoader that shares the
                // same context.
                HasChilds = true;

                this.factorySettingsXmlLoaderProvider =
                  new FactorySettingsXmlLoaderProvider(myContext);
                this.factorySettingsXmlLoaderProvider.NodeName =
                    _NodeName;
                // Only child nodes named exactly "Group" are handed to the provider, which keeps
                // other child elements out of the factory settings logic.
                this.factorySettingsXmlLoaderProvider.MustCheckNodeName = true;

                RegisterChildReader(this.factorySettingsXmlLoaderProvider);
            }

            #endregion
            #endregion

            #region METHODS
            #region ReadRoot
            /// <summary>
            /// Start the read xml process at the root level.
            /// </summary>
            protected override void ReadRoot()
            {
                //Don't forget to call 
                base.ReadRoot();

                Debug.Assert(Context.XmlVersion.Equals(new Version(_ValidVersionNumber)),
                    string.Format(CultureInfo.InvariantCulture,
                            _ErrorMsgVersionValidityError,
                            this.GetType().FullName,
                            "ReadRoot",
                            Context.XmlVersion));

                // groupId is the key of the group in the parameters manager model, not a path. If
                // it is not found, the group is null.
                string factorySettingsGroupId = GetAttributeValue(_NodeFactorySettingsIdAttributeName);

                IGroup myFactorySettingsGroup = Context.MyParametersManagerModel.GetGroup(factorySettingsGroupId);
                // Only debug builds stop here. In release, a missing group is skipped whether it
                // is selected or not.
                Debug.Assert(myFactorySettingsGroup != null,
                    string.Format(CultureInfo.InvariantCulture,
                            _ErrorMsgCanNotFindFactorySettingsGroup,
                            this.GetType().FullName,
                            "ReadRoot",
                            factorySettingsGroupId));

                // Unselected groups are still parsed, and their child groups are still read by the
                // provider; only the copy and the trigger steps are skipped.
                if (IsSelected && myFactorySettingsGroup != null)
                {
                    IAttribute sourceAttribute = myFactorySettingsGroup.GetAttribute(_FactorySettingsSourceAttributeIdParametersManagerId);
                    IAttribute targetAttribute = myFactorySettingsGroup.GetAttribute(_FactorySettingsTargetAttributeIdParametersManagerId);

                    // Reset must come before groupToExclude and AddAttributeToCopy are set, or it
                    // would clear what this group just configured.
                    Context.MyModelCopier.Reset();

                    IAttribute excludeAttribute = myFactorySettingsGroup.GetAttribute(_FactorySettingsExcludeAttributeIdParametersManagerId);
                    // The exclusion is optional. It is applied only when the attribute, the shared
                    // exclusion group and the named subgroup all exist. Otherwise the copier keeps
                    // the cleared state from Reset.
                    if (excludeAttribute != null)
                    {
                        string excludeSubgroupKey = excludeAttribute.AsString();
                        IGroup groupToExclude = Context.MyParametersManagerModel.GetGroup(_FactorySettingsExcludeGroupIdParametersManagerId);
                        if (groupToExclude != null)
                        {
                            IGroup subgroup = groupToExclude.GetSubgroup(excludeSubgroupKey);
                            if (subgroup != null)
                                    Context.MyModelCopier.groupToExclude = subgroup;
                        }
                    }

                    if (sourceAttribute != null && targetAttribute != null)
                    {
                        string sourceAttributeId = sourceAttribute.AsString();
                        string targetAttributeId = targetAttribute.AsString();

                        // Both attribute ids must be non-empty, or nothing is copied. The trigger
                        // step below still runs either way.
                        if (!string.IsNullOrEmpty(sourceAttributeId) && !string.IsNullOrEmpty(targetAttributeId))
                        {
                            Context.MyModelCopier.AddAttributeToCopy(sourceAttributeId, targetAttributeId);

                            // Parameters are looked up as "Parameter 1", "Parameter 2" and so on.
                            // The scan stops at the first missing index, so with 1, 2 and 4
                            // declared, only 1 and 2 are copied.
                            int myFactorySettingParameterIndex = 1;
                            IParameter sourceParameter = myFactorySettingsGroup.GetParameter(string.Format(CultureInfo.InvariantCulture, _FactorySettingParameterIdFormat, myFactorySettingParameterIndex));

                            //l'algo attend la déclaration des parametre allant de 1 à n
                            if (sourceParameter != null)
                            {
                                do
                                {
                                    // The same parameter is passed as source and target. The copy
                                    // moves the value from the source attribute id to the target
                                    // attribute id within that one parameter, as set by
                                    // AddAttributeToCopy.
                                    Context.MyModelCopier.CopyParameter(sourceParameter, sourceParameter);

                                    myFactorySettingParameterIndex++;

                                    sourceParameter = myFactorySettingsGroup.GetParameter(
                                    string.Format(
                                        CultureInfo.InvariantCulture,
                                        _FactorySettingParameterIdFormat,
                                        myFactorySettingParameterIndex));
                                } while (sourceParameter != null);
                            }
                            else
                            {
                                // The configuration route is taken only when there is no
                                // "Parameter 1". A group that lists parameters never copies a
                                // configuration.
                                IExtendedAttribute sourceConfigurationAttribute = myFactorySettingsGroup.GetAttribute(_FactorySettingsSourceConfigurationParametersManagerId) as IExtendedAttribute;
                                IExtendedAttribute targetConfigurationAttribute = myFactorySettingsGroup.GetAttribute(_FactorySettingsTargetConfigurationParametersManagerId) as IExtendedAttribute;


                                if (sourceConfigurationAttribute != null && targetConfigurationAttribute != null)
                                {
                                    // The attribute values are full element paths in the model. A
                                    // path that does not resolve, or that names an element that is
                                    // not a configuration, skips the copy without any assertion.
                                    IConfiguration sourceConfiguration = Context.GetElement(sourceConfigurationAttribute.AsString()) as IConfiguration;
                                    IConfiguration targetConfiguration = Context.GetElement(targetConfigurationAttribute.AsString()) as IConfiguration;

                                    if(sourceConfiguration != null && targetConfiguration != null)
                                    {
                                        Context.MyModelCopier.CopyConfiguration(sourceConfiguration, targetConfiguration);   
                                    }
                                }
                                else
                                {
                                    Debug.Fail(
                                       string.Format(
                                           CultureInfo.InvariantCulture,
                                           _ErrorMsgCanNotFindFactorySettingElement,
                                           this.GetType().FullName,
                                           "ReadRoot"));
                                }
                            }
                        }
                    }

                    // Triggers are set after the copy for every selected group. They are numbered
                    // from 1 and the scan stops at the first missing "Trigger n" parameter, the
                    // same way as the parameters.
                    int triggerIndex = 1;
                    string triggerId = string.Format(CultureInfo.InvariantCulture, _FactorySettingTriggerIdFormat, triggerIndex);
                    IParameter triggerParameter = myFactorySettingsGroup.GetParameter(triggerId);

                    while(triggerParameter != null)
                    {
                        // The value attribute uses the same name as the trigger parameter
                        // ("Trigger n"); the two are told apart only because one is looked up as
                        // an attribute and the other as a parameter.
                        IAttribute triggerValueAttribute = myFactorySettingsGroup.GetAttribute(string.Format(CultureInfo.InvariantCulture, _FactorySettingTriggerValueFormat, triggerIndex));
                        if(triggerValueAttribute != null)
                        {
                            string value = triggerValueAttribute.AsString();
                            IAttribute targetAttributeInTrigger = triggerParameter.GetAttribute(_FactorySettingsTriggerTargetAttribute);

                            if (targetAttributeInTrigger != null)
                            {
                                // The value is written as text into the trigger's "Value"
                                // attribute, with this loader passed as the one making the change.
                                targetAttributeInTrigger.ChangeFromString(this, value);
                            }
                            else
                            {
                                Debug.Fail(
                                       string.Format(
                                       CultureInfo.InvariantCulture,
                                       _ErrorMsgCanNoTFindTriggerTargetElement,
                                       GetType().FullName,
                                       "ReadRoot",
                                       triggerId,
                                       _FactorySettingsTriggerTargetAttribute,
                                       factorySettingsGroupId));
                            } 
                        }
                        else
                        {
                            Debug.Fail(
                                   string.Format(
                                       CultureInfo.InvariantCulture,
                                       _ErrorMsgCanNotFindTriggerValueElement,
                                       this.GetType().FullName,
                                       "ReadRoot",
                                       triggerId));
                        }

                        // The index moves on even when the value or the target is missing, so one
                        // bad trigger does not stop the triggers after it.
                        triggerIndex++;
                        triggerId = string.Format(CultureInfo.InvariantCulture, _FactorySettingTriggerIdFormat, triggerIndex);
                        triggerParameter = myFactorySettingsGroup.GetParameter(triggerId);
                    }

                }
            }
            #endregion
            #endregion

            #region PUBLIC
            #region CLASSES
            /// <summary>
            /// FactorySettingsXmlLoader is a FactorySettingsReaderProvider.
            /// </summary>
            public class FactorySettingsXmlLoaderProvider : ContextualDynamicReaderProviderBase<FactorySettingsXmlReaderContext>
            {
                #region METHODS
                #region FactorySettingsXmlLoaderProvider
                /// <summary>
                /// Create a new instance of FactorySettingsXmlLoaderProvider.
                /// </summary>
                /// <param name="loadingContext">
                /// Context of the reader.
                /// </param>
                public FactorySettingsXmlLoaderProvider(FactorySettingsXmlReaderContext loadingContext)
                    : base(loadingContext)
		        {
                    // Persistent readers are allowed for this provider.
                    AllowPersistentReader = true;
                }
                #endregion
                #region CreateReader
                /// <summary>
                /// Create a new instance of FactorySettingsXmlLoader.
                /// </summary>
                /// <returns>
                /// A new instance of FactorySettingsXmlLoader.
                /// </returns>
                protected override CustomNodeReader CreateReader()
                {
                    // Each nested group gets a loader built on the same context, so all nested
                    // groups share the model and the copier.
                    return new FactorySettingsXmlLoader(this.ReaderContext);
                }
                #endregion
                #endregion
            }
            #endregion
            #endregion
            }
            #endregion
            #endregion

            #region SERVICE ARGUMENTS
            /// <summary>
            /// Enumeration of the arguments for the service 'ApplyFactorySettingsOfflineService'.
            /// </summary>
            public enum ServiceArg
            {
                /// <summary>
                /// Device that owns the service.
                /// </summary>
                Device = 0,

                /// <summary>
                /// Identifier of the factory settings hierarchy.
                /// </summary>
                Hierarchy = 1,

                /// <summary>
                /// Version of the factory settings.
                /// </summary>
                Version = 2,
            }
            #endregion

            #region CONSTRUCTORS
            #region ApplyFactorySettingsService
            /// <summary>
            /// Create a new instance of the service 'ApplyFactorySettingsOfflineService'.
            /// </summary>
            /// <param name="serviceOwner">Owner of the service.</param>
            public ApplyFactorySettingsOfflineService(IArchitectureElement serviceOwner)
                : base(_ServiceId, (IServiceOwner)serviceOwner)
            {
            }
            #endregion
            #endregion

            #region METHODS
            #region DoExecute
            /// <summary>
            /// Offline service executed by ApplyFactorySettingsService who is online.
            /// </summary>
            /// <param name="arguments">
            /// Device that owns the service.
            /// </param>        
            /// <returns>
            /// null.
            /// </returns>
            protected override object[] DoExecute(params object[] arguments)
            {
                // Exactly three arguments, in ServiceArg order, are expected. A count mismatch is
                // reported only in debug builds, and in release the casts below throw if the count
                // or the types are wrong.
                Debug.Assert(arguments.Length == Enum.GetValues(typeof(ServiceArg)).Length,
                    string.Format(CultureInfo.InvariantCulture,
                        _ErrorMsgBadArgumentsCountForFunction,
                        this.GetType().FullName,
                        _FunctionNameDoExecute,
                        arguments.Length,
                        Enum.GetValues(typeof(ServiceArg)).Length));

                IDeviceBrick device = (IDeviceBrick)arguments[(int)ServiceArg.Device];
                // The Hierarchy argument is used as the path of the factory settings file.
                string factorySettingsFilePath = (string)arguments[(int)ServiceArg.Hierarchy];
                Version version = (Version)arguments[(int)ServiceArg.Version];

                IParametersManagerPort port = device.ParametersManager;
                // A device with no parameters manager, or without the "DeviceParameters" model,
                // makes the service do nothing and still return null.
                if (port != null)
                {
                    IModel model = port.GetModel(_FactorySettingsModelIdParametersManagerName);
                    if (model != null)
                    {
                        // The file is checked against the schema under the data folder, which is
                        // resolved through the kernel, so a file that does not match the schema
                        // fails while it is being read.
                        using (XmlReader reader = Tools.Xml.Reading.CreateXmlReader(this.kernel.FilesManager, factorySettingsFilePath, false, false, true, this.kernel.GetFullAbsoluteDataPath(null, _FactorySettingsXsdPath)))
                        {
                            // This first Read moves the reader onto the root node before the loader
                            // takes over.
                            reader.Read();                 
                            FactorySettingsXmlReaderContext context = new FactorySettingsXmlReaderContext(version, model);

                            //Load the brick data from the factory settings file
                            FactorySettingsXmlLoader factorySettingsLoader = new FactorySettingsXmlLoader(context);
                            factorySettingsLoader.Read(reader);
                        }
                    }                     
                }

                // The service always returns null. Callers get no result or status back from it.
                return null;
            }
            #endregion
            #endregion
            #endregion
        }
    }
    #endregion
