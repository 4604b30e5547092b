/*
 * Base for the valorizators that fill descriptor-driven objects with data, holding a shared
 * valorization context and the root valorizator that subclasses pass on to the helpers they
 * create. The constructor copies the context's informations manager, architecture owner and
 * domain-changed manager into two link tool providers, which BuildExternalLinkManager hands to a
 * public or remote link manager according to the link type. ValorizationContext keeps one stack
 * per nesting level (model, configuration, group, set, parameter, attribute, property); each
 * valorizator pushes its descriptor before filling and pops it after, so code deeper in the walk
 * can Peek at its current ancestors. Configurations and groups are also pushed onto a common set
 * stack, so pushes and pops must stay in matching order.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Collections.Generic;
using ArchitectureLayer.Architecture;
using ArchitectureLayer.Informations;
using ArchitectureLayer.Services;
using ParametersManager.Architecture;
using ParametersManager.Descriptors.Attributes;
using ParametersManager.Descriptors.Configurations;
using ParametersManager.Descriptors.File;
using ParametersManager.Descriptors.Parameters;
using ParametersManager.Descriptors.Groups;
using ParametersManager.Descriptors.Properties;
using ParametersManager.Descriptors.Model;
using ParametersManager.Descriptors.RemoteAccess;
using ParametersManager.Valorizations.RemoteAccess;
using ParametersManager.Valorizations.Model;

#pragma warning disable 1591

namespace ParametersManager.Valorizators
{
    /// <summary>
    /// The objects of this class provide Interfaces to valorize the objects with their datas
    /// </summary>
    internal class Valorizator : IValorizator
    {
        /// <summary>
        /// Debug message formats: {0} is the runtime type's full name, {1} the method name and {2}
        /// a parameter name or link type name.
        /// </summary>
        protected const string _DebugErrorMsgUnexpectedNullParameter = "{0}-{1} : the parameter \"{2}\" can not be null.";
        protected const string _DebugErrorMsgUnexpectedExternalLinkType = "{0}-{1} : can not manage the external link type \"{2}\".";

        protected const string _FunctionNameValorizator = "Valorizator";
        protected const string _FunctionNameBuildExternalLinkManager = "BuildExternalLinkManager";

        protected const string _ParameterNameMyValorizationContext = "myValorizationContext";
        protected const string _ParameterNameLinkData = "linkData";
        
        /// <summary>
        /// Passed by subclasses to the valorizators and descriptors they create, so a whole nested
        /// walk refers to the same root.
        /// </summary>
        protected Valorizator rootValorizator;
        /// <summary>
        /// Context shared with every valorizator that receives it, so their pushes and pops act on
        /// the same stacks.
        /// </summary>
        protected readonly IValorizationContext valorizationContext = null;
        /// <summary>
        /// Each valorizator instance owns its own pair of providers, created by these initializers
        /// before the constructor body runs, so the constructor can assign to them.
        /// </summary>
        private readonly ExternalPublicLinkToolsProviderClass externalPublicLinkToolsProvider = new ExternalPublicLinkToolsProviderClass();
        private readonly ExternalRemoteLinkToolsProviderClass externalRemoteLinkToolsProvider = new ExternalRemoteLinkToolsProviderClass();

        /// <summary>
        /// Starts false and is only read here through IsRootValorized; being protected, it can be
        /// set by derived classes.
        /// </summary>
        protected bool isRootValorized = false;

        protected Valorizator(IValorizationContext myValorizationContext, Valorizator myRootValorizator)
        {
            Debug.Assert(myValorizationContext != null, string.Format(CultureInfo.InvariantCulture, _DebugErrorMsgUnexpectedNullParameter, GetType().FullName, _FunctionNameValorizator, _ParameterNameMyValorizationContext));

            valorizationContext = myValorizationContext;
            rootValorizator = myRootValorizator;

            // The providers copy the manager references at construction time, so later changes to
            // the context's managers do not reach a valorizator that was already built.
            ExternalPublicLinkToolsProvider.InformationsManager = valorizationContext.InformationsManager;

            ExternalRemoteLinkToolsProvider.InformationsManager = valorizationContext.InformationsManager;
            ExternalRemoteLinkToolsProvider.LinkOwner = valorizationContext.ArchitectureOwner;
            ExternalRemoteLinkToolsProvider.ExternalLinkDomainChangedManager = valorizationContext.ExternalLinkDomainChangedManager;
        }

        public IValorizationContext Context
        {
            get { return valorizationContext; }
        }

        public bool IsRootValorized
        {
            get { return isRootValorized; }
        }

        public IServicesManager ServicesManager
        {
            get { return Context.ServicesManager; }
        }

        /// <summary>
        /// Returns a public or remote link manager for the link data, or null for LinkType.None and
        /// for any unlisted type; for an unlisted type Debug.Fail also reports the type name in
        /// debug builds.
        /// </summary>
        protected IExternalLinkManager BuildExternalLinkManager(ExternalLinkData linkData)
        {
            Debug.Assert(linkData != null, string.Format(CultureInfo.InvariantCulture, _DebugErrorMsgUnexpectedNullParameter, GetType().FullName, _FunctionNameBuildExternalLinkManager, _ParameterNameLinkData));

            IExternalLinkManager linkManager = null;
            switch (linkData.Type)
            {
                case ExternalLinkData.LinkType.Public :
                    // The cast relies on the Type tag matching the concrete data class; a Public
                    // tag on any other class throws InvalidCastException.
                    linkManager = new ExternalLinkManagerPublic(ExternalPublicLinkToolsProvider, (ExternalLinkDataPublic)linkData);
                    break;
                case ExternalLinkData.LinkType.Remote :
                    linkManager = new ExternalLinkManagerRemote(ExternalRemoteLinkToolsProvider, (ExternalLinkDataRemote)linkData);
                    break;
                case ExternalLinkData.LinkType.None :
                    break;
                default:
                    Debug.Fail( string.Format(CultureInfo.InvariantCulture, _DebugErrorMsgUnexpectedExternalLinkType, GetType().FullName, _FunctionNameBuildExternalLinkManager, Enum.GetName(typeof(ExternalLinkData.LinkType), linkData.Type)));
                    break;
            }

            return linkManager;
        }

        protected ExternalPublicLinkToolsProviderClass ExternalPublicLinkToolsProvider
        {
            get { return externalPublicLinkToolsProvider; }
        }

        protected ExternalRemoteLinkToolsProviderClass ExternalRemoteLinkToolsProvider
        {
            get { return externalRemoteLinkToolsProvider; }
        }


        /// <summary>
        /// Provider handed to public link managers, carrying only the informations manager.
        /// </summary>
        protected class ExternalPublicLinkToolsProviderClass:ExternalLinkManagerPublic.ILinkToolsProvider
        {
            private IInformationsManager informationsManager = null;

            public IInformationsManager InformationsManager
            {
                get { return informationsManager; }
                set { informationsManager = value; }
            }
        }

        /// <summary>
        /// Provider handed to remote link managers, carrying the informations manager, the element
        /// that owns the link and the source of domain-changed events.
        /// </summary>
        protected class ExternalRemoteLinkToolsProviderClass:ExternalLinkManagerRemote.ILinkToolsProvider
        {
            private IInformationsManager informationsManager = null;
            private IArchitectureElement linkOwner = null;
            private IExternalLinkDomainChangedManager externalLinkDomainChangedManager = null;

            public IExternalLinkDomainChangedManager ExternalLinkDomainChangedManager
            {
                get { return externalLinkDomainChangedManager; }
                set { externalLinkDomainChangedManager = value; }
            }
            

            public IArchitectureElement LinkOwner
            {
                get { return linkOwner; }
                set { linkOwner = value; }
            }

            public IInformationsManager InformationsManager
            {
                get { return informationsManager; }
                set { informationsManager = value; }
            }

            /// <summary>
            /// Subscriptions are forwarded to the domain-changed manager; if that manager is still
            /// null, adding or removing a handler throws NullReferenceException.
            /// </summary>
            public event ExternalLinkManagerRemote.DomainChangedHandler DomainChangedEvent
            {
                add { externalLinkDomainChangedManager.DomainChangedEvent += value; }
                remove { externalLinkDomainChangedManager.DomainChangedEvent -= value; }
            }
        }

        /// <summary>
        /// This object is the context of a valorizator
        /// </summary>
        public class ValorizationContext : IValorizationContext
        {
            // managers
            private IParametersManagerPort parametersManager = null;
            /// <summary>
            /// All manager references start null and are set through the setters after
            /// construction; only the file converter manager comes through the constructor.
            /// </summary>
            private IInformationsManager informationsManager = null;
            private IServicesManager servicesManager = null;
            private IArchitectureElement architectureOwner = null;
            private IExternalLinkDomainChangedManager externalLinkDomainChangedManager;
            
            // parents
            private readonly Stack<IParameterDescriptor> parametersStack = new Stack<IParameterDescriptor>();
            /// <summary>
            /// Each stack's top is the descriptor currently being read at that level; the
            /// Peek-based getters throw InvalidOperationException when their stack is empty.
            /// </summary>
            private readonly Stack<IAttributeDescriptor> attributesStack = new Stack<IAttributeDescriptor>();
            private readonly Stack<IAttributeDescriptor> propertiesStack = new Stack<IAttributeDescriptor>();
            private readonly Stack<IConfigurationDescriptor> configurationsStack = new Stack<IConfigurationDescriptor>();
            private readonly Stack<IGroupDescriptor> groupsStack = new Stack<IGroupDescriptor>();
            /// <summary>
            /// Holds both configurations and groups in push order, so Set returns whichever of the
            /// two was pushed last.
            /// </summary>
            private readonly Stack<IAttributeSetDescriptor> setsStack = new Stack<IAttributeSetDescriptor>();
            private readonly Stack<Valorizations.Model.Model> modelsStack = new Stack<Valorizations.Model.Model>();

            // specific
            private readonly FileConverterManager fileEncoderManager;
            /// <summary>
            /// Plain flags set by callers; the context itself does not read them.
            /// </summary>
            private bool withoutEncoder = false;
            private bool valorizeWithAllProperties = false;

            public ValorizationContext(FileConverterManager fileEncoder)
            {
                fileEncoderManager = fileEncoder;
            }

            public IParametersManagerPort ParametersManager
            {
                get { return parametersManager; }
                set { parametersManager = value; }
            }

            public IInformationsManager InformationsManager
            {
                get { return informationsManager; }
                set { informationsManager = value; }
            }

            public IServicesManager ServicesManager
            {
                get { return servicesManager; }
                set { servicesManager = value; }
            }

            public IArchitectureElement ArchitectureOwner
            {
                get { return architectureOwner; }
                set { architectureOwner = value; }
            }

            public IExternalLinkDomainChangedManager ExternalLinkDomainChangedManager
            {
                get { return externalLinkDomainChangedManager; }
                set { externalLinkDomainChangedManager = value; }
            }

            public Valorizations.Model.Model Model
            {
                get
                {
                    Valorizations.Model.Model model = null;

                    if (modelsStack != null)
                    {
                        // The null check never fails because the stack is created by its
                        // initializer, so an empty model stack still reaches Peek, which throws
                        // InvalidOperationException.
                        model = modelsStack.Peek();
                    }

                    return model;
                }
            }

            public void PushModel(Valorizations.Model.Model model)
            {
                modelsStack.Push(model);
            }

            public void PopModel()
            {
                modelsStack.Pop();
            }

            public IConfigurationDescriptor Configuration
            {
                get { return configurationsStack.Peek(); }
            }

            /// <summary>
            /// Pushes onto both the configuration stack and the set stack, so PopConfiguration must
            /// be called only when the configuration is the latest set pushed.
            /// </summary>
            public void PushConfiguration(IConfigurationDescriptor configuration)
            {
                configurationsStack.Push(configuration);
                setsStack.Push(configuration);
            }

            public void PopConfiguration()
            {
                configurationsStack.Pop();
                setsStack.Pop();
            }

            public IGroupDescriptor Group
            {
                get { return groupsStack.Peek(); }
            }

            /// <summary>
            /// For example, PushConfiguration(C) then PushGroup(G) makes Set return G; PopGroup
            /// then makes Set return C again. Popping the configuration first would leave G on top
            /// of the set stack while C is gone from the configuration stack.
            /// </summary>
            public void PushGroup(IGroupDescriptor group)
            {
                groupsStack.Push(group);
                setsStack.Push(group);
            }

            public void PopGroup()
            {
                groupsStack.Pop();
                setsStack.Pop();
            }

            public IAttributeSetDescriptor Set
            {
                get { return setsStack.Peek(); }
            }

            public IParameterDescriptor Parameter
            {
                get { return parametersStack.Peek(); }
            }

            public void PushParameter(IParameterDescriptor parameter)
            {
                parametersStack.Push(parameter);
            }

            public void PopParameter()
            {
                parametersStack.Pop();
            }

            public IAttributeDescriptor Attribute
            {
                get { return attributesStack.Peek(); }
            }

            public void PushAttribute(IAttributeDescriptor attribute)
            {
                attributesStack.Push(attribute);
            }

            public void PopAttribute()
            {
                attributesStack.Pop();
            }

            public IAttributeDescriptor Property
            {
                get { return propertiesStack.Peek(); }
            }

            /// <summary>
            /// Same forwarding as the remote provider's event: it goes straight to the
            /// domain-changed manager and throws if that manager is null.
            /// </summary>
            public event ExternalLinkManagerRemote.DomainChangedHandler externalLinkDomainChangedEvent
            {
                add { externalLinkDomainChangedManager.DomainChangedEvent += value; }
                remove { externalLinkDomainChangedManager.DomainChangedEvent -= value; }
            }

            public void PushProperty(IAttributeDescriptor property)
            {
                propertiesStack.Push(property);
            }

            public void PopProperty()
            {
                propertiesStack.Pop();
            }

            /// <summary>
            /// Builds an independent context whose stacks hold the same descriptors in the same
            /// order, so later pushes and pops on either context do not affect the other. The
            /// descriptors and managers themselves are shared as references.
            /// </summary>
            public IValorizationContext Clone()
            {
                int index = 0;
                ValorizationContext newContext = new ValorizationContext(fileEncoderManager);

                IAttributeDescriptor[] copiedAttributes = attributesStack.ToArray();
                // ToArray lists the stack from top to bottom, so the copy is pushed from the last
                // index back to the first. For example, pushing A then B gives [B, A], and the
                // loop pushes A then B, leaving B on top as in the source.
                for (index = copiedAttributes.Length - 1; index >= 0; index--)
                {
                    newContext.attributesStack.Push(copiedAttributes[index]);
                }

                IConfigurationDescriptor[] copiedConfigurations = configurationsStack.ToArray();
                for (index = copiedConfigurations.Length - 1; index >= 0; index--)
                {
                    newContext.configurationsStack.Push(copiedConfigurations[index]);
                }

                IGroupDescriptor[] copiedGroups = groupsStack.ToArray();
                for (index = copiedGroups.Length - 1; index >= 0; index--)
                {
                    newContext.groupsStack.Push(copiedGroups[index]);
                }

                IAttributeSetDescriptor[] copiedSets = setsStack.ToArray();
                for (index = copiedSets.Length - 1; index >= 0; index--)
                {
                    newContext.setsStack.Push(copiedSets[index]);
                }

                Valorizations.Model.Model[] copiedModels = modelsStack.ToArray();
                for (index = copiedModels.Length - 1; index >= 0; index--)
                {
                    newContext.modelsStack.Push(copiedModels[index]);
                }

                IParameterDescriptor[] copiedParameters = parametersStack.ToArray();
                for (index = copiedParameters.Length - 1; index >= 0; index--)
                {
                    newContext.parametersStack.Push(copiedParameters[index]);
                }

                IAttributeDescriptor[] copiedProperties = propertiesStack.ToArray();
                for (index = copiedProperties.Length - 1; index >= 0; index--)
                {
                    newContext.propertiesStack.Push(copiedProperties[index]);
                }

                // Managers and ValorizeWithAllProperties are copied directly; the file converter
                // manager was already passed to the new context's constructor.
                newContext.parametersManager = parametersManager;
                newContext.informationsManager = informationsManager;
                newContext.servicesManager = servicesManager;
                newContext.architectureOwner = architectureOwner; 
                newContext.externalLinkDomainChangedManager = externalLinkDomainChangedManager;
                newContext.ValorizeWithAllProperties = valorizeWithAllProperties;

                return newContext;
            }

            public FileConverterManager FileConverterManager
            {
                get { return fileEncoderManager; }
            }

            public bool WithoutEncoder
            {
                get { return withoutEncoder; }
                set { withoutEncoder = value; }
            }

            public bool ValorizeWithAllProperties
            {
                get { return valorizeWithAllProperties; }
                set { valorizeWithAllProperties = value; }
            }

        }

        /// <summary>
        /// This interface allow its implementor to notify the changes of the domain of an external link
        /// </summary>
        public interface IExternalLinkDomainChangedManager
        {
            /// <summary>
            /// Event raised when an external data is changed
            /// </summary>
            event ExternalLinkManagerRemote.DomainChangedHandler DomainChangedEvent;
        }

        /// <summary>
        /// This interface must be used value the values of attributes
        /// </summary>
        public interface IValorizationContext
        {
            // managers
            /// <summary>
            /// Gets the parameters manager
            /// </summary>
            IParametersManagerPort ParametersManager { get; }
            /// <summary>
            /// Gets the informations manager
            /// </summary>
            IInformationsManager InformationsManager { get; }
            /// <summary>
            /// Gets the services manager
            /// </summary>
            IServicesManager ServicesManager { get; }
            /// <summary>
            /// Gets the owner of the architecture
            /// </summary>
            IArchitectureElement ArchitectureOwner { get; }
            /// <summary>
            /// Gets the external link domain changed manager
            /// </summary>
            IExternalLinkDomainChangedManager ExternalLinkDomainChangedManager { get; }
            
            // parents
            /// <summary>
            /// Gets the currently read model
            /// </summary>
            Valorizations.Model.Model Model { get; }
            /// <summary>
            /// Gets the currently read configuration
            /// </summary>
            IConfigurationDescriptor Configuration { get; }
            /// <summary>
            /// Gets the currently read group
            /// </summary>
            IGroupDescriptor Group { get; }
            /// <summary>
            /// Gets the currently read set
            /// </summary>
            IAttributeSetDescriptor Set { get; }
            /// <summary>
            /// Gets the currently read parameter
            /// </summary>
            IParameterDescriptor Parameter { get; }
            /// <summary>
            /// Gets the currently read attribute
            /// </summary>
            IAttributeDescriptor Attribute { get; }
            /// <summary>
            /// Gets the currently read property
            /// </summary>
            IAttributeDescriptor Property { get; }

            // methods
            /// <summary>
            /// Push a model in the context
            /// </summary>
            /// <param name="model">The model</param>
            void PushModel(Valorizations.Model.Model model);
            /// <summary>
            /// Pop the currently read model
            /// </summary>
            void PopModel();
            /// <summary>
            /// Push a configuration in the context
            /// </summary>
            /// <param name="configuration">The configuration</param>
            void PushConfiguration(IConfigurationDescriptor configuration);
            /// <summary>
            /// Pop the currently read configuration
            /// </summary>
            void PopConfiguration();
            /// <summary>
            /// Push a group in the context
            /// </summary>
            /// <param name="group">The group</param>
            void PushGroup(IGroupDescriptor group);
            /// <summary>
            /// Pop the currently read group
            /// </summary>
            void PopGroup();
            /// <summary>
            /// Push a parameter in the context
            /// </summary>
            /// <param name="parameter">The parameter</param>
            void PushParameter(IParameterDescriptor parameter);
            /// <summary>
            /// Pop the currently read parameter
            /// </summary>
            void PopParameter();
            /// <summary>
            /// Push an attribute in the context
            /// </summary>
            /// <param name="attribute">The attribute</param>
            void PushAttribute(IAttributeDescriptor attribute);
            /// <summary>
            /// Pop the currently read attribute
            /// </summary>
            void PopAttribute();
            /// <summary>
            /// Push a property in the context
            /// </summary>
            /// <param name="property">The property</param>
            void PushProperty(IAttributeDescriptor property);
            /// <summary>
            /// Pop the currently read property
            /// </summary>
            void PopProperty();
            /// <summary>
            /// Clone the context
            /// </summary>
            /// <returns>The clone</returns>
            IValorizationContext Clone();

            // others services
            /// <summary>
            /// Gets the file encoder manager of the parameters manager
            /// </summary>
            FileConverterManager FileConverterManager { get; }
            /// <summary>
            /// Gets or sets a value indicating whether the encoder is used to get some informations from the files
            /// </summary>
            bool WithoutEncoder { get; set; }
            /// <summary>
            /// Gets or sets a value indicating if the valorization need to valorize all the properties, even if they are valorized at their default value
            /// </summary>
            bool ValorizeWithAllProperties { get; set; }

        }
    }
}
