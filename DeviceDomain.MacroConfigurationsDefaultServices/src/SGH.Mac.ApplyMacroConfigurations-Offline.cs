/*
 * Applies macro configurations from an XML file to a device's parameter model. DoExecute opens the
 * file through a reader given an XSD path, places the expected version and the model in one shared
 * context, and hands the reader to a loader for Group nodes. Each loader reads its node's label
 * and selected flag. For a selected group found in the model, it copies parameter attributes or
 * whole configurations with the one copier held by the context, then writes trigger values into
 * parameters named Trigger 1, Trigger 2 and so on. Child Group nodes are read by further loaders
 * of the same type, created through a provider over the same context.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Xml;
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
using Tools.Xml;

namespace DeviceDomain.MacroConfigurationsDefaultServices.Services
{
    /// <summary>
    /// Service to apply a set of offline configurations on the selected device in order to update its
    /// parameters values.
    /// </summary>
    [DefaultService(true)]
    public class ApplyMacroConfigurationsOfflineService : SynchronousService
    {
        #region Service __ Public Attributes

        /// <summary>
        /// The arguments associated to the service.
        /// </summary>
        public enum ServiceArg
        {
            /// <summary>
            /// Member order fixes the argument positions: Device is index 0, Hierarchy 1 and
            /// Version 2. The member count of three is the argument count DoExecute asserts.
            /// </summary>
            Device,
            Hierarchy,
            Version
        }

        /// <summary>
        /// Service definition unique identifier.
        /// </summary>
        public const string _ServiceId = "ApplyMacroConfigurationsOfflineService";

        #endregion

        #region Private consts

        /// <summary>
        /// Identifier of the parameters manager model referenced by the device for configuration files.
        /// </summary>
        private const string _MacroConfigurationsModelIdParametersManagerName = "DeviceParameters";

        /// <summary>
        /// Label of the node which contains macro configurations data.
        /// </summary>
        private const string _MacroConfigurationsXmlNodeName = "Group";

        /// <summary>
        /// Label tag which describes the name of the configuration.
        /// </summary>
        private const string _MacroConfigurationsLabelXmlAttributeName = "label";

        /// <summary>
        /// Tag which to know if configuration is already selected.
        /// </summary>
        private const string _MacroConfigurationsSelectedXmlAttributeName = "selected";

        /// <summary>
        /// Tag which describes the identifier of the macro configurations group.
        /// </summary>
        private const string _MacroConfigurationsIdXmlAttributeName = "groupId";

        /// <summary>
        /// Macro configuration for source configuration parameter manager attribute.
        /// </summary>
        private const string _MacroConfigurationsSourceConfigurationParametersManagerId =
            "MacroConfiguration_SourceConfiguration";

        /// <summary>
        /// Macro configuration for target configuration parameter manager attribute.
        /// </summary>
        private const string _MacroConfigurationsTargetConfigurationParametersManagerId =
            "MacroConfiguration_TargetConfiguration";

        /// <summary>
        /// Macro configuration for source attribute parameter manager attribute.
        /// </summary>
        private const string _MacroConfigurationsSourceAttributeIdParametersManagerId =
            "MacroConfiguration_SourceAttribute";

        /// <summary>
        /// Macro configuration for target attribute parameter manager attribute.
        /// </summary>
        private const string _MacroConfigurationsTargetAttributeIdParametersManagerId =
            "MacroConfiguration_TargetAttribute";

        /// <summary>
        /// Current version of macro configuration data xml format.
        /// </summary>
        private const string _MacroConfigurationsCurrentVersion = "1.0.0.0";

        /// <summary>
        /// Name of attribute associated to trigger configurations.
        /// </summary>
        private const string _MacroConfigurationsTriggerTargetAttribute = "Value";

        /// <summary>
        /// The path to the XML Schema file.
        /// </summary>
        private const string _MacroConfigurationsXsdPath =
            ".\\data\\Schemas\\DtmFmk\\DeviceDomain\\SystemDevice\\DD.SysDev.SGH.xsd";

        /// <summary>
        /// Function name __ DoExecute.
        /// </summary>
        private const string _FunctionNameDoExecute = "DoExecute";

        /// <summary>
        /// EM __ Bad arguments count for function.
        /// </summary>
        private const string _ErrorMsgBadArgumentsCountForFunction =
            "{0}-{1} : Bad arguments count : found {2} and should be {3}.";

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor.
        /// </summary>
        public ApplyMacroConfigurationsOfflineService(IArchitectureElement serviceOwner) : base(_ServiceId, (IServiceOwner) serviceOwner) { }

        #endregion

        #region Service __ IService Implementation

        /// <summary>
        /// Service definition.
        /// <para> Read the file which contains offline configurations macro descriptions and valorize parameters according to chosen 
        /// macro. This file has to be saved in the repertory provided by ProcessMacroConfigurationsService</para>
        /// </summary>
        /// <param name="arguments">
        /// Architecture Device <see cref="IDeviceBrick"/> which contains the device Id.
        /// <para>string : path of the file which contains the macro configurations.</para>
        /// <para>Version : version of the macro configurations data.</para>
        /// </param>
        protected override object[] DoExecute(params object[] arguments)
        {
            // Debug.Assert only runs in debug builds. In release, an array shorter than three
            // makes the indexing below throw IndexOutOfRangeException, and a wrongly typed item
            // makes the casts throw InvalidCastException.
            Debug.Assert(arguments.Length == Enum.GetValues (typeof (ServiceArg)).Length, string.Format(CultureInfo.InvariantCulture, _ErrorMsgBadArgumentsCountForFunction, GetType().FullName, _FunctionNameDoExecute, arguments.Length, Enum.GetValues(typeof(ServiceArg)).Length));

            // Retrieves parameters.
            IDeviceBrick device = (IDeviceBrick)arguments[(int)ServiceArg.Device];
            // The Hierarchy argument carries the path of the macro configurations file as a
            // string; it is passed unchanged to the XML reader factory.
            string finalConfigurationsFilePath = (string)arguments[(int)ServiceArg.Hierarchy];
            Version versionToManage = (Version)arguments[(int)ServiceArg.Version];

            // A device without a parameters manager, or whose manager has no DeviceParameters
            // model, is left untouched, and the service still returns null without error.
            IParametersManagerPort deviceModelsContainer = device.ParametersManager;

            if (deviceModelsContainer != null)
            {
                IModel model = deviceModelsContainer.GetModel (_MacroConfigurationsModelIdParametersManagerName);
                if (model != null)
                {
                    // The schema path is made absolute through the kernel with no owning element
                    // and wrapped in a one-item array; the three boolean flags are passed as they
                    // stand.
                    XmlReader macroConfigurationsReader =
                        Tools.Xml.Reading.CreateXmlReader (
                            kernel.FilesManager, finalConfigurationsFilePath,
                            false, false, true, new[] {kernel.GetFullAbsoluteDataPath ((IArchitectureElement) null, _MacroConfigurationsXsdPath)});

                    // Advances the reader onto the first node of the document before the loader
                    // takes it over.
                    macroConfigurationsReader.Read ();

                    // One context is shared by this loader and every loader the provider creates
                    // later, so all of them see the same model, version and copier instance.
                    MacroConfigurationsXmlReaderContext context =
                        new MacroConfigurationsXmlReaderContext(versionToManage, model);

                    MacroConfigurationsXmlLoader macroConfigurationsReaderTool = new MacroConfigurationsXmlLoader (context);

                    // Every change to the model happens during this call, as ReadRoot runs for
                    // each accepted node; nothing is collected or returned to the caller.
                    macroConfigurationsReaderTool.Read (macroConfigurationsReader);
                }
            }

            // The service returns null on every path, including when nothing was applied.
            return null;
        }

        #endregion

        #region Contexts

        /// <summary>
        /// Holds the state passed down the loader tree. The version and model are set once in the
        /// constructor, and a single ParametersManagerElementCopier is reused by every loader that
        /// copies.
        /// </summary>
        private class MacroConfigurationsXmlReaderContext
        {
            private readonly Version version = null;
            private readonly IModel parametersManagerModel = null;
            /// <summary>
            /// Created together with the context, so each selected group that copies reuses this
            /// one instance after calling Reset on it.
            /// </summary>
            private readonly ParametersManagerElementCopier modelCopier = new ParametersManagerElementCopier ();

            public MacroConfigurationsXmlReaderContext(Version myXmlVersion, IModel myModel)
            {
                this.version = myXmlVersion;
                this.parametersManagerModel = myModel;
            }

            public Version XmlVersion
            {
                get { return version; }
            }

            public ParametersManagerElementCopier MyModelCopier
            {
                get { return modelCopier;}
            }

            public IModel MyParametersManagerModel
            {
                get { return parametersManagerModel; }
            }

            /// <summary>
            /// Resolves a path string through the model's GetChild. Callers cast the result with
            /// as, so a path that names no element, or an element of another kind, gives null and
            /// is skipped.
            /// </summary>
            public IElement GetElement(string elementPath)
            {
                return this.parametersManagerModel.GetChild (elementPath);
            }
        }

        #endregion

        #region BaseXmlLoader

        /// <summary>
        /// Reads the label and selected attributes common to every Group node before the derived
        /// loader acts on them.
        /// </summary>
        private class BaseXmlLoader : CustomNodeContextualReader<MacroConfigurationsXmlReaderContext>
        {
            private const string _NodeLabelAttributeName = _MacroConfigurationsLabelXmlAttributeName;
            private const string _NodeSelectedAttributeName = _MacroConfigurationsSelectedXmlAttributeName;

            private string myLabel = null;
            /// <summary>
            /// Starts false, so a new loader whose node has no usable selected attribute applies
            /// nothing.
            /// </summary>
            private bool isSelected = false;

            public BaseXmlLoader(string myNodeName, MacroConfigurationsXmlReaderContext myContext) : base(myNodeName, myContext)
            {
            }

            protected string MyLabel
            {
                get { return myLabel; }
            }

            protected bool IsSelected
            {
                get { return isSelected; }
            }

            protected override void ReadRoot()
            {
                myLabel = GetAttributeValue(_NodeLabelAttributeName);

                string selectedStringValue = GetAttributeValue (_NodeSelectedAttributeName);

                bool hasValidSelectedValue = !string.IsNullOrEmpty (selectedStringValue);

                // bool.TryParse accepts true or false in any letter case, with surrounding white
                // space. For "TRUE", isSelected becomes true, while "1" or "yes" fail and set it
                // to false. When the attribute is missing or empty, TryParse is skipped and
                // isSelected keeps the value it already holds.
                if (hasValidSelectedValue)
                {
                    bool.TryParse (selectedStringValue, out isSelected);
                }
            }
        }

        #endregion

        #region MacroConfigurationsXmlReaderTool

        /// <summary>
        /// Custom configuration data reader implementation.
        /// </summary>
        private class MacroConfigurationsXmlLoader : BaseXmlLoader
        {
            /// <summary>
            /// The provider is given this same node name with name checking on, so only child nodes
            /// named Group are read by it.
            /// </summary>
            public const string _NodeName = _MacroConfigurationsXmlNodeName;
            private const string _NodeMacroConfigurationsIdAttributeName = _MacroConfigurationsIdXmlAttributeName;

            private readonly MacroConfigurationsXmlLoaderProvider macroConfigurationsXmlLoaderProvider;
            protected const string _ValidVersionNumber = _MacroConfigurationsCurrentVersion;
            /// <summary>
            /// With index 1 this gives "Parameter 1"; ReadRoot counts up from 1 until a name is
            /// missing.
            /// </summary>
            protected const string macroConfigurationParameterIdFormat = "Parameter {0}";
            protected const string _MacroConfigurationTriggerIdFormat = "Trigger {0}";
            /// <summary>
            /// Both trigger formats give the same text, so "Trigger 2" names both the parameter to
            /// change and the group attribute holding its new value.
            /// </summary>
            protected const string _MacroConfigurationTriggerValueFormat = "Trigger {0}";

            #region Exceptions Messages

            private const string _ErrorMsgCanNotFindMacroConfigurationsGroup =
                "{0}-{1} : can not find the macro configurations group \"{2}\".";
            private const string _ErrorMsgCanNotFindMacroConfigurationElement =
                "{0}-{1} : can not find the macro configuration parameter or configuration to copy.";
            
            protected const string _ErrorMsgVersionValidityError =
                "{0}-{1} : This printable datas model version is not managed : \"{2}\".";
            
            private const string _ErrorMsgCanNotFindTriggerValueElement =
                "{0}-{1} : can not find the value attribute or trigger \"{2}\".";
            private const string _ErrorMsgCanNoTFindTriggerTargetElement =
                "{0}-{1} : can not find the trigger \"{2}\" target attribute \"{3}\" for the group \"{4}\".";

            #endregion
            public MacroConfigurationsXmlLoader(MacroConfigurationsXmlReaderContext myContext) : base(_NodeName, myContext)
            {
                // Children are enabled and the provider is registered here, so each child Group
                // node gets a fresh MacroConfigurationsXmlLoader over the same context, and the
                // same ReadRoot logic applies at every depth.
                HasChilds = true;

                macroConfigurationsXmlLoaderProvider = new MacroConfigurationsXmlLoaderProvider(myContext);
                macroConfigurationsXmlLoaderProvider.NodeName = _NodeName;
                macroConfigurationsXmlLoaderProvider.MustCheckNodeName = true;
                RegisterChildReader (macroConfigurationsXmlLoaderProvider);
            }

            protected override void ReadRoot()
            {
                // The base call must come first, since IsSelected, used below, is only set by it.
                base.ReadRoot();

                Debug.Assert(Context.XmlVersion.Equals(new Version(_ValidVersionNumber)), string.Format(CultureInfo.InvariantCulture, _ErrorMsgVersionValidityError, GetType().FullName, "ReadRoot", Context.XmlVersion));

                // The group identifier in the file must name a group in the model; otherwise the
                // group is skipped, and only debug builds stop here.
                string macroConfigurationsStringId = GetAttributeValue(_NodeMacroConfigurationsIdAttributeName);
                IGroup macroConfigurationsGroup = Context.MyParametersManagerModel.GetGroup (macroConfigurationsStringId);

                Debug.Assert(macroConfigurationsGroup != null, string.Format(CultureInfo.InvariantCulture, _ErrorMsgCanNotFindMacroConfigurationsGroup, GetType().FullName, "ReadRoot", macroConfigurationsStringId));

                // Nothing is applied for a group whose selected flag is false or absent. Copies
                // come first, then triggers, and triggers run even when the source and target
                // attribute pair is missing or empty.
                if (IsSelected && macroConfigurationsGroup != null)
                {
                    // Finds the source and target configuration parameter or attribute path.
                    IAttribute sourceAttribute =
                        macroConfigurationsGroup.GetAttribute(_MacroConfigurationsSourceAttributeIdParametersManagerId);
                    IAttribute targetAttribute =
                        macroConfigurationsGroup.GetAttribute(_MacroConfigurationsTargetAttributeIdParametersManagerId);

                    // MacroConfiguration_SourceAttribute and MacroConfiguration_TargetAttribute
                    // must both exist and hold non-empty strings before any parameter or
                    // configuration copy is tried.
                    if (sourceAttribute != null &&
                        targetAttribute != null)
                    {
                        string sourceAttributePath = sourceAttribute.AsString ();
                        string targetAttributePath = targetAttribute.AsString ();

                        bool hasValidSourceId = !String.IsNullOrEmpty (sourceAttributePath);
                        bool hasValidTargetId = !String.IsNullOrEmpty (targetAttributePath);

                        if (hasValidSourceId &&
                            hasValidTargetId)
                        {
                            // Reset is called before AddAttributeToCopy because the copier is
                            // shared, through the context, by every loader in the tree.
                            this.Context.MyModelCopier.Reset ();

                            this.Context.MyModelCopier.AddAttributeToCopy (sourceAttributePath, targetAttributePath);

                            // Parameters are numbered from 1 without gaps. If a group has
                            // Parameter 1, Parameter 2 and Parameter 4, only the first two are
                            // copied, because the loop stops at the missing Parameter 3.
                            int parameterIndex = 1;

                            // Loop on parameters.
                            IParameter macroConfigurationSourceParameter =
                                macroConfigurationsGroup.GetParameter (
                                    String.Format (CultureInfo.InvariantCulture, macroConfigurationParameterIdFormat, parameterIndex));
                            // Copying configurations is the fallback only when Parameter 1 is
                            // absent; a group with numbered parameters never copies
                            // configurations.
                            if (macroConfigurationSourceParameter != null)
                            {
                                // We managed parameters.
                                do
                                {
                                    // Each parameter is passed as both the source and the target
                                    // argument of CopyParameter, after the single attribute pair
                                    // was registered above.
                                    this.Context.MyModelCopier.CopyParameter (macroConfigurationSourceParameter,macroConfigurationSourceParameter);

                                    ++parameterIndex;
                                    macroConfigurationSourceParameter =
                                        macroConfigurationsGroup.GetParameter (String.Format (CultureInfo.InvariantCulture, macroConfigurationParameterIdFormat, parameterIndex));
                                } while (macroConfigurationSourceParameter != null);
                            }
                            else
                            {
                                // The configuration paths come from two more group attributes,
                                // MacroConfiguration_SourceConfiguration and
                                // MacroConfiguration_TargetConfiguration, read as strings through
                                // IAttribute.
                                IExtendedAttribute sourceConfigurationConfigurationParameterPath =
                                    macroConfigurationsGroup.GetAttribute (
                                        _MacroConfigurationsSourceConfigurationParametersManagerId);
                                IExtendedAttribute targetConfigurationConfigurationParameterPath =
                                    macroConfigurationsGroup.GetAttribute (
                                        _MacroConfigurationsTargetConfigurationParametersManagerId);

                                if (sourceConfigurationConfigurationParameterPath != null &&
                                    targetConfigurationConfigurationParameterPath != null)
                                {
                                    IConfiguration sourceConf =
                                        Context.GetElement (((IAttribute) sourceConfigurationConfigurationParameterPath).AsString ()) as
                                        IConfiguration;
                                    IConfiguration targetConf =
                                        Context.GetElement (((IAttribute) targetConfigurationConfigurationParameterPath).AsString ()) as
                                            IConfiguration;

                                    // If either path does not resolve to an IConfiguration,
                                    // nothing is copied and no assertion fires, unlike the case of
                                    // a missing attribute below.
                                    if (sourceConf != null && targetConf != null)
                                    {
                                        this.Context.MyModelCopier.CopyConfiguration (sourceConf, targetConf);
                                    }
                                }
                                else
                                {
                                    // Debug.Fail only reports in debug builds; release builds go
                                    // on to the triggers.
                                    Debug.Fail(string.Format(CultureInfo.InvariantCulture, _ErrorMsgCanNotFindMacroConfigurationElement, GetType().FullName, "ReadRoot"));
                                }
                            }
                        }
                    }
                    
                    // Trigger is defined.
                    int triggerIndex = 1;
                    // Triggers are numbered from 1 like parameters. For index 1, the parameter
                    // "Trigger 1" receives the string held by the group attribute "Trigger 1", and
                    // the loop ends at the first index with no such parameter.
                    string currentTriggerIndetifier = string.Format(CultureInfo.InvariantCulture, _MacroConfigurationTriggerIdFormat, triggerIndex);
                    IParameter macroConfigurationTriggerParameter = macroConfigurationsGroup.GetParameter(currentTriggerIndetifier);
                    while (macroConfigurationTriggerParameter != null)
                    {
                        IAttribute newValueAttribute = macroConfigurationsGroup.GetAttribute(string.Format(CultureInfo.InvariantCulture, _MacroConfigurationTriggerValueFormat, triggerIndex));
                        if (newValueAttribute != null)
                        {
                            string triggerNewValue = newValueAttribute.AsString();
                            // The value goes into the trigger parameter's attribute named Value;
                            // ChangeFromString receives this loader as its first argument and the
                            // raw string as the new value.
                            IAttribute targetTriggerAttribute = macroConfigurationTriggerParameter.GetAttribute (_MacroConfigurationsTriggerTargetAttribute);
                            if (targetTriggerAttribute != null)
                            {
                                targetTriggerAttribute.ChangeFromString(this, triggerNewValue);
                            }
                            else
                            {
                                Debug.Fail(string.Format(CultureInfo.InvariantCulture, _ErrorMsgCanNoTFindTriggerTargetElement, GetType().FullName, "ReadRoot", currentTriggerIndetifier, _MacroConfigurationsTriggerTargetAttribute, macroConfigurationsStringId));
                            }
                        }
                        else
                        {
                            // A trigger lacking its value attribute or its Value attribute is
                            // skipped after a debug-only failure; the index still advances, so
                            // later triggers are still applied.
                            Debug.Fail(string.Format(CultureInfo.InvariantCulture, _ErrorMsgCanNotFindTriggerValueElement, GetType().FullName, "ReadRoot", currentTriggerIndetifier));
                        }

                        ++triggerIndex;
                        currentTriggerIndetifier = string.Format(CultureInfo.InvariantCulture, _MacroConfigurationTriggerIdFormat, triggerIndex);
                        macroConfigurationTriggerParameter = macroConfigurationsGroup.GetParameter(currentTriggerIndetifier);
                    }
                }
            }

            #region MacroConfigurationsXmlReaderToolProvider

            public class MacroConfigurationsXmlLoaderProvider : CustomNodeReader.ContextualDynamicReaderProviderBase<MacroConfigurationsXmlReaderContext>
            {
                public MacroConfigurationsXmlLoaderProvider(MacroConfigurationsXmlReaderContext loadingContext) : base(loadingContext)
                {
                    // AllowPersistentReader is set once here and holds for every loader this
                    // provider creates.
                    this.AllowPersistentReader = true;
                }

                protected override CustomNodeReader CreateReader()
                {
                    // Each created loader receives the provider's ReaderContext, which is the
                    // context given to the outer loader, and registers its own provider in turn.
                    return new MacroConfigurationsXmlLoader(ReaderContext);
                }

            }

            #endregion
        }

        #endregion
    }
}
