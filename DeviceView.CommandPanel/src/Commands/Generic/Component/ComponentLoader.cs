/*
 * Loads components from XML configuration by building a tree of named node readers: a
 * ComponentList root reader with a ComponentContainer child reader, which has one child reader for
 * each of five descriptor element types. LoadConfiguration starts the read.
 * LoadComponentContainer, subscribed to the container reader's RootRead event, stores the
 * container's id attribute in CurrentComponentId. Each descriptor handler then uses that id to
 * update a component of the matching type already held by ComponentManager, or to create a new
 * one, and passes the XML reader to that component's own LoadConfiguration. Because DEBUG is
 * defined here, the Debug.Assert and Debug.Fail calls in this file run in every build
 * configuration.
 */
#define DEBUG

using System;
using System.Diagnostics;
using System.Globalization;

using ArchitectureLayer.Architecture;
using Tools.Xml;

namespace DeviceView.CommandPanel.Commands.Generic.Component
{
	/// <summary>
	/// This class declares tools to manage IComponent objects loaded from XML data. Used to load command component managers.
	/// </summary>
	public class ComponentLoader
	{
		#region Static Memebers
		/// <summary>
		/// Method names that are inserted into the diagnostic messages below.
		/// </summary>
		private const string _FunctionNameLoadBoolDataComponent					= "LoadBoolDataComponent";
		private const string _FunctionNameLoadEnumYesNoDataComponent			= "LoadEnumYesNoDataComponent";
		private const string _FunctionNameLoadStringDataComponent				= "LoadStringDataComponent";
		private const string _FunctionNameLoadColorStringDataComponent			= "LoadColorStringDataComponent";
		private const string _FunctionNameLoadUnsignedShortDataComponent		= "LoadUnsignedShortDataComponent";
		private const string _FunctionNameLoadConfiguration						= "LoadConfiguration";
		private const string _ParameterNameConfigurationReader					= "configurationReader";
		/// <summary>
		/// Format arguments: {0} loader type, {1} method name, {2} component id, {3} full name of
		/// the type already stored, {4} full name of the type the handler expected.
		/// </summary>
		private const string _ErrorMsgBadComponentTypeToUpdate					= "{0}-{1} : a component of id \"{2}\" and type \"{3}\" already exists, but component to load has type \"{4}\".";
		private const string _ErrorMsgParameterCanNotBeNull							= "{0}-{1} : parameter \"{2}\" can not be null.";
		/// <summary>
		/// Public element and attribute names that make up the accepted XML layout: ComponentList,
		/// then ComponentContainer elements, each holding one descriptor element.
		/// </summary>
		public const string _RootXmlNodeName																		= "ComponentList";
		public const string _ComponentContainerXmlNodeName															= "ComponentContainer";
		public const string _BoolDataComponentDescriptorXmlNodeName													= "BoolDataComponentDescriptor";
		public const string _EnumYesNoDataComponentDescriptorXmlNodeName											= "EnumYesNoDataComponentDescriptor";
		public const string _StringDataComponentDescriptorXmlNodeName												= "StringDataComponentDescriptor";
		public const string _ColorStringDataComponentDescriptorXmlNodeName											= "ColorStringDataComponentDescriptor";
		public const string _UnsignedShortDataComponentDescriptorXmlNodeName										= "UnsignedShortDataComponentDescriptor";
		public const string _ComponentIdXmlAttributeName															= "ComponentId";
		#endregion Static Memebers

		#region Protected Memebers
		/// <summary>
		/// Kernel handed to the constructor of every component this loader creates.
		/// </summary>
		protected readonly IKernel											kernel;
		#endregion Protected Memebers

		#region Contructors And Destructor
		/// <summary>
		/// Builds the provider tree and subscribes the handlers. The reader fields are already set
		/// by their field initializers, which run before this body, so the providers can wrap them
		/// here. The providers are assigned in the constructor because a field initializer cannot
		/// refer to other instance members.
		/// </summary>
		public ComponentLoader(IKernel kernel)
		{
			this.kernel																= kernel;
			rootXmlReaderProvider													= new CustomNodeReader.StaticReaderProviderFromName(RootXmlReader, _RootXmlNodeName);
			componentContainerXmlReaderProvider										= new CustomNodeReader.StaticReaderProviderFromName(ComponentContainerXmlReader, _ComponentContainerXmlNodeName);
			boolDataComponentDescriptorXmlReaderProvider							= new CustomNodeReader.StaticReaderProviderFromName(BoolDataComponentDescriptorXmlReader, _BoolDataComponentDescriptorXmlNodeName);
			enumYesNoDataComponentDescriptorXmlReaderProvider						= new CustomNodeReader.StaticReaderProviderFromName(EnumYesNoDataComponentDescriptorXmlReader, _EnumYesNoDataComponentDescriptorXmlNodeName);
			stringDataComponentDescriptorXmlReaderProvider							= new CustomNodeReader.StaticReaderProviderFromName(StringDataComponentDescriptorXmlReader, _StringDataComponentDescriptorXmlNodeName);
			colorStringDataComponentDescriptorXmlReaderProvider						= new CustomNodeReader.StaticReaderProviderFromName(ColorStringDataComponentDescriptorXmlReader, _ColorStringDataComponentDescriptorXmlNodeName);
			unsignedShortDataComponentDescriptorXmlReaderProvider					= new CustomNodeReader.StaticReaderProviderFromName(UnsignedShortDataComponentDescriptorXmlReader, _UnsignedShortDataComponentDescriptorXmlNodeName);

			// The five descriptor readers become children of the container reader, so descriptors
			// are recognised only inside a ComponentContainer element.
			ComponentContainerXmlReader.RegisterChildReader(BoolDataComponentDescriptorXmlReaderProvider);
			ComponentContainerXmlReader.RegisterChildReader(EnumYesNoDataComponentDescriptorXmlReaderProvider);
			ComponentContainerXmlReader.RegisterChildReader(StringDataComponentDescriptorXmlReaderProvider);			
			ComponentContainerXmlReader.RegisterChildReader(ColorStringDataComponentDescriptorXmlReaderProvider);
			ComponentContainerXmlReader.RegisterChildReader(UnsignedShortDataComponentDescriptorXmlReaderProvider);

			// The container reader becomes a child of the root reader. This completes the
			// ComponentList, ComponentContainer, descriptor nesting.
			RootXmlReader.RegisterChildReader(ComponentContainerXmlReaderProvider);

			// The container handler sets CurrentComponentId. The descriptor handlers below read
			// it, so they depend on the container node having been handled first. The root reader
			// gets no RootRead handler.
			ComponentContainerXmlReader.RootRead									+= LoadComponentContainer;
			BoolDataComponentDescriptorXmlReader.RootRead							+= LoadBoolDataComponent;
			EnumYesNoDataComponentDescriptorXmlReader.RootRead						+= LoadEnumYesNoDataComponent;
			StringDataComponentDescriptorXmlReader.RootRead							+= LoadStringDataComponent;
			ColorStringDataComponentDescriptorXmlReader.RootRead					+= LoadColorStringDataComponent;
			UnsignedShortDataComponentDescriptorXmlReader.RootRead					+= LoadUnsignedShortDataComponent;

		}
		/// <summary>
		/// Without a manager, descriptors still create and configure components, but nothing stores
		/// them.
		/// </summary>
		public ComponentLoader(ComponentManager componentManager, IKernel kernel): this(kernel)
		{
			ComponentManager														= componentManager;
		}
		/// <summary>
		/// Reverses the constructor: removes the six RootRead subscriptions and detaches the child
		/// readers from the container and root readers.
		/// </summary>
		~ComponentLoader()
		{
			ComponentContainerXmlReader.RootRead									-= LoadComponentContainer;
			BoolDataComponentDescriptorXmlReader.RootRead							-= LoadBoolDataComponent;
			EnumYesNoDataComponentDescriptorXmlReader.RootRead						-= LoadEnumYesNoDataComponent;
			StringDataComponentDescriptorXmlReader.RootRead							-= LoadStringDataComponent;
			ColorStringDataComponentDescriptorXmlReader.RootRead					-= LoadColorStringDataComponent;
			UnsignedShortDataComponentDescriptorXmlReader.RootRead					-= LoadUnsignedShortDataComponent;

			ComponentContainerXmlReader.UnregisterChildReaders();
			RootXmlReader.UnregisterChildReaders();
		}
		#endregion Contructors And Destructor

		#region Implementation
		void Initialize()
		{
		}
		#endregion Implementation

		#region Private Members
		/// <summary>
		/// Backing fields. currentComponentId is the shared state that passes from
		/// LoadComponentContainer to the descriptor handlers.
		/// </summary>
		private ComponentManager componentManager																	= null;
		/// <summary>
		/// If this is set to null or empty, no id is ever read. Each descriptor then creates a
		/// fresh component that is configured but not stored.
		/// </summary>
		private String componentIdXmlAttributeName																	= _ComponentIdXmlAttributeName;
		private String currentComponentId																			= null;
		/// <summary>
		/// When true, components that already exist under an id are still reconfigured, but newly
		/// created components are not added to the manager.
		/// </summary>
		private bool skipNewComponents																				= false;
		#endregion Private Members

		#region Public Properties
		public ComponentManager ComponentManager																	{ get { return componentManager; } set { componentManager = value; } }
		public String ComponentIdXmlAttributeName																	{ get { return componentIdXmlAttributeName; } set { componentIdXmlAttributeName = value; } }
		private String CurrentComponentId																			{ get { return currentComponentId; } set { currentComponentId = value; } }
		public bool SkipNewComponents																				{ get { return skipNewComponents; } set { skipNewComponents = value; } }
		#endregion Public Properties

		/// <summary>
		/// Entry point for a whole component list. A null reader fails the assert, and because
		/// DEBUG is defined here, the assert is active.
		/// </summary>
		public virtual void LoadConfiguration(System.Xml.XmlReader configurationReader)
		{
			Debug.Assert(configurationReader != null, String.Format(CultureInfo.InvariantCulture, _ErrorMsgParameterCanNotBeNull, GetType(), _FunctionNameLoadConfiguration, _ParameterNameConfigurationReader));
			RootXmlReader.Read(configurationReader);
		}

		/// <summary>
		/// Runs for each ComponentContainer element and records its id for the descriptor that
		/// follows.
		/// </summary>
		public virtual void LoadComponentContainer(System.Xml.XmlReader configurationReader)
		{
			// Reset first so that a container without an id does not inherit the previous
			// container's id. Example: a container with ComponentId="x", then one with no
			// attribute, gives null here. Its descriptor then creates an unstored component and
			// leaves "x" unchanged.
			CurrentComponentId						= null;
			if (!String.IsNullOrEmpty(ComponentIdXmlAttributeName))
			{
				String componentId					= configurationReader[ComponentIdXmlAttributeName];
				if (!String.IsNullOrEmpty(componentId))
				{
					CurrentComponentId				= componentId;
				}
			}
		}

		/// <summary>
		/// Find or create: an existing BoolDataComponentDefault stored under CurrentComponentId is
		/// reused and reconfigured. Otherwise a new one is created, initialised and, with a
		/// manager, an id and SkipNewComponents off, stored under that id. The other four
		/// descriptor handlers follow the same steps with their own component type.
		/// </summary>
		public virtual void LoadBoolDataComponent(System.Xml.XmlReader configurationReader)
		{
			BoolDataComponentDefault				boolDataComponent = null;
			bool hasComponentId																		= !String.IsNullOrEmpty(CurrentComponentId);
			if (ComponentManager != null)
			{
				if (hasComponentId)
				{
					bool containsComponent															= ComponentManager.ContainsKey(CurrentComponentId);
					if (containsComponent)
					{
						// The "as" cast yields null when the stored component has another type.
						boolDataComponent												= ComponentManager[CurrentComponentId] as BoolDataComponentDefault;
						if (boolDataComponent == null)
						{
							// Reports the type mismatch. Execution then goes on to create a new
							// component. Adding it under the id that is already present reaches
							// Dictionary.Add, which throws ArgumentException unless
							// SkipNewComponents is set.
							Debug.Fail(String.Format(CultureInfo.InvariantCulture, _ErrorMsgBadComponentTypeToUpdate, GetType().FullName, _FunctionNameLoadBoolDataComponent, CurrentComponentId, ComponentManager[CurrentComponentId].GetType().FullName, typeof(BoolDataComponentDefault).FullName));
						}
					}
				}
			}
			if (boolDataComponent == null)
			{
				// Initialize is called before the component is added to the manager and before it
				// reads its configuration.
				boolDataComponent												= new BoolDataComponentDefault(kernel);
				boolDataComponent.Initialize();
				if ((componentManager != null) && (hasComponentId))
				{
					if (!SkipNewComponents)
						ComponentManager.Add(CurrentComponentId, boolDataComponent);
				}
			}
			// Sets the component's root reader provider to this descriptor's element name before
			// the component reads from the same reader. A reused component is configured again in
			// place.
			boolDataComponent.RootXmlReaderProvider.NodeName						= BoolDataComponentDescriptorXmlReaderProvider.NodeName;
			boolDataComponent.LoadConfiguration(configurationReader);
		}

		/// <summary>
		/// Same find-or-create steps as LoadBoolDataComponent, for EnumYesNoDataComponentDefault.
		/// </summary>
		public virtual void LoadEnumYesNoDataComponent(System.Xml.XmlReader configurationReader)
		{
			EnumYesNoDataComponentDefault			enumYesNoDataComponent = null;
			bool hasComponentId																		= !String.IsNullOrEmpty(CurrentComponentId);
			if (ComponentManager != null)
			{
				if (hasComponentId)
				{
					bool containsComponent															= ComponentManager.ContainsKey(CurrentComponentId);
					if (containsComponent)
					{
						enumYesNoDataComponent											= ComponentManager[CurrentComponentId] as EnumYesNoDataComponentDefault;
						if (enumYesNoDataComponent == null)
						{
							// Type mismatch report. Creation then goes ahead as in the bool
							// handler.
							Debug.Fail(String.Format(CultureInfo.InvariantCulture, _ErrorMsgBadComponentTypeToUpdate, GetType().FullName, _FunctionNameLoadEnumYesNoDataComponent, CurrentComponentId, ComponentManager[CurrentComponentId].GetType().FullName, typeof(EnumYesNoDataComponentDefault).FullName));
						}
					}
				}
			}
			if (enumYesNoDataComponent == null)
			{
				enumYesNoDataComponent											= new EnumYesNoDataComponentDefault(kernel);
				enumYesNoDataComponent.Initialize();
				if ((componentManager != null) && (hasComponentId))
				{
					if (!SkipNewComponents)
						ComponentManager.Add(CurrentComponentId, enumYesNoDataComponent);
				}
			}
			// Name the component's root reader after the EnumYesNo descriptor element before it
			// reads.
			enumYesNoDataComponent.RootXmlReaderProvider.NodeName					= EnumYesNoDataComponentDescriptorXmlReaderProvider.NodeName;
			enumYesNoDataComponent.LoadConfiguration(configurationReader);
		}

		/// <summary>
		/// Same find-or-create steps, for StringDataComponentDefault.
		/// </summary>
		public virtual void LoadStringDataComponent(System.Xml.XmlReader configurationReader)
		{
			StringDataComponentDefault				stringDataComponent = null;
			bool hasComponentId																		= !String.IsNullOrEmpty(CurrentComponentId);
			if (ComponentManager != null)
			{
				if (hasComponentId)
				{
					bool containsComponent															= ComponentManager.ContainsKey(CurrentComponentId);
					if (containsComponent)
					{
						stringDataComponent												= ComponentManager[CurrentComponentId] as StringDataComponentDefault;
						if (stringDataComponent == null)
						{
							// Type mismatch report for an id that already holds a non-string
							// component.
							Debug.Fail(String.Format(CultureInfo.InvariantCulture, _ErrorMsgBadComponentTypeToUpdate, GetType().FullName, _FunctionNameLoadStringDataComponent, CurrentComponentId, ComponentManager[CurrentComponentId].GetType().FullName, typeof(StringDataComponentDefault).FullName));
						}
					}
				}
			}
			if (stringDataComponent == null)
			{
				stringDataComponent												= new StringDataComponentDefault(kernel);
				stringDataComponent.Initialize();
				if ((componentManager != null) && (hasComponentId))
				{
					if (!SkipNewComponents)
						ComponentManager.Add(CurrentComponentId, stringDataComponent);
				}
			}
			// Name the component's root reader after the String descriptor element before it
			// reads.
			stringDataComponent.RootXmlReaderProvider.NodeName						= StringDataComponentDescriptorXmlReaderProvider.NodeName;
			stringDataComponent.LoadConfiguration(configurationReader);
		}

		/// <summary>
		/// Same find-or-create steps, for ColorStringDataComponentDefault.
		/// </summary>
		public virtual void LoadColorStringDataComponent(System.Xml.XmlReader configurationReader)
		{
			ColorStringDataComponentDefault			colorStringDataComponent = null;
			bool hasComponentId																		= !String.IsNullOrEmpty(CurrentComponentId);
			if (ComponentManager != null)
			{
				if (hasComponentId)
				{
					bool containsComponent															= ComponentManager.ContainsKey(CurrentComponentId);
					if (containsComponent)
					{
						// An existing StringDataComponentDefault under this id is reused here only
						// if it is also a ColorStringDataComponentDefault.
						colorStringDataComponent										= ComponentManager[CurrentComponentId] as ColorStringDataComponentDefault;
						if (colorStringDataComponent == null)
						{
							Debug.Fail(String.Format(CultureInfo.InvariantCulture, _ErrorMsgBadComponentTypeToUpdate, GetType().FullName, _FunctionNameLoadColorStringDataComponent, CurrentComponentId, ComponentManager[CurrentComponentId].GetType().FullName, typeof(ColorStringDataComponentDefault).FullName));
						}
					}
				}
			}
			if (colorStringDataComponent == null)
			{
				colorStringDataComponent										= new ColorStringDataComponentDefault(kernel);
				colorStringDataComponent.Initialize();
				if ((componentManager != null) && (hasComponentId))
				{
					if (!SkipNewComponents)
						ComponentManager.Add(CurrentComponentId, colorStringDataComponent);
				}
			}
			// Name the component's root reader after the ColorString descriptor element before it
			// reads.
			colorStringDataComponent.RootXmlReaderProvider.NodeName					= ColorStringDataComponentDescriptorXmlReaderProvider.NodeName;
			colorStringDataComponent.LoadConfiguration(configurationReader);
		}

		/// <summary>
		/// Same find-or-create steps, for UnsignedShortDataComponentDefault.
		/// </summary>
		public virtual void LoadUnsignedShortDataComponent(System.Xml.XmlReader configurationReader)
		{
			UnsignedShortDataComponentDefault		unsignedShortDataComponent = null;
			bool hasComponentId																		= !String.IsNullOrEmpty(CurrentComponentId);
			if (ComponentManager != null)
			{
				if (hasComponentId)
				{
					bool containsComponent															= ComponentManager.ContainsKey(CurrentComponentId);
					if (containsComponent)
					{
						unsignedShortDataComponent										= ComponentManager[CurrentComponentId] as UnsignedShortDataComponentDefault;
						if (unsignedShortDataComponent == null)
						{
							// Type mismatch report for an id that already holds another component
							// type.
							Debug.Fail(String.Format(CultureInfo.InvariantCulture, _ErrorMsgBadComponentTypeToUpdate, GetType().FullName, _FunctionNameLoadUnsignedShortDataComponent, CurrentComponentId, ComponentManager[CurrentComponentId].GetType().FullName, typeof(UnsignedShortDataComponentDefault).FullName));
						}
					}
				}
			}
			if (unsignedShortDataComponent == null)
			{
				unsignedShortDataComponent										= new UnsignedShortDataComponentDefault(kernel);
				unsignedShortDataComponent.Initialize();
				if ((componentManager != null) && (hasComponentId))
				{
					if (!SkipNewComponents)
						ComponentManager.Add(CurrentComponentId, unsignedShortDataComponent);
				}
			}
			// Name the component's root reader after the UnsignedShort descriptor element before
			// it reads.
			unsignedShortDataComponent.RootXmlReaderProvider.NodeName				= UnsignedShortDataComponentDescriptorXmlReaderProvider.NodeName;
			unsignedShortDataComponent.LoadConfiguration(configurationReader);
		}

		#region Readers
		#region Reader Providers
		/// <summary>
		/// Each reader is built with its element name in a field initializer. The matching provider
		/// field starts null and is assigned once in the constructor, which readonly allows.
		/// </summary>
		private readonly CustomNodeReader											rootXmlReader								= new CustomNodeReader(_RootXmlNodeName);
		private readonly CustomNodeReader.StaticReaderProviderFromName				rootXmlReaderProvider						= null;
		private readonly CustomNodeReader											componentContainerXmlReader					= new CustomNodeReader(_ComponentContainerXmlNodeName);
		private readonly CustomNodeReader.StaticReaderProviderFromName				componentContainerXmlReaderProvider			= null;
		private readonly CustomNodeReader											boolDataComponentDescriptorXmlReader		= new CustomNodeReader(_BoolDataComponentDescriptorXmlNodeName);
		private readonly CustomNodeReader.StaticReaderProviderFromName				boolDataComponentDescriptorXmlReaderProvider= null;
		private readonly CustomNodeReader											enumYesNoDataComponentDescriptorXmlReader	= new CustomNodeReader(_EnumYesNoDataComponentDescriptorXmlNodeName);
		private readonly CustomNodeReader.StaticReaderProviderFromName				enumYesNoDataComponentDescriptorXmlReaderProvider= null;
		private readonly CustomNodeReader											stringDataComponentDescriptorXmlReader		= new CustomNodeReader(_StringDataComponentDescriptorXmlNodeName);
		private readonly CustomNodeReader.StaticReaderProviderFromName				stringDataComponentDescriptorXmlReaderProvider= null;
		private readonly CustomNodeReader											colorStringDataComponentDescriptorXmlReader	= new CustomNodeReader(_ColorStringDataComponentDescriptorXmlNodeName);
		private readonly CustomNodeReader.StaticReaderProviderFromName				colorStringDataComponentDescriptorXmlReaderProvider= null;
		private readonly CustomNodeReader											unsignedShortDataComponentDescriptorXmlReader= new CustomNodeReader(_UnsignedShortDataComponentDescriptorXmlNodeName);
		private readonly CustomNodeReader.StaticReaderProviderFromName				unsignedShortDataComponentDescriptorXmlReaderProvider= null;
		#endregion Reader Providers

		#region Public Property
		/// <summary>
		/// Read-only access to the readers and providers. Further child readers or RootRead
		/// handlers can be attached through these.
		/// </summary>
		public CustomNodeReader														RootXmlReader								{ get { return rootXmlReader; } }
		public CustomNodeReader.StaticReaderProviderFromName						RootXmlReaderProvider						{ get { return rootXmlReaderProvider; } }
		public CustomNodeReader														ComponentContainerXmlReader					{ get { return componentContainerXmlReader; } }
		public CustomNodeReader.StaticReaderProviderFromName						ComponentContainerXmlReaderProvider			{ get { return componentContainerXmlReaderProvider; } }
		public CustomNodeReader														BoolDataComponentDescriptorXmlReader		{ get { return boolDataComponentDescriptorXmlReader; } }
		public CustomNodeReader.StaticReaderProviderFromName						BoolDataComponentDescriptorXmlReaderProvider{ get { return boolDataComponentDescriptorXmlReaderProvider; } }
		public CustomNodeReader														EnumYesNoDataComponentDescriptorXmlReader	{ get { return enumYesNoDataComponentDescriptorXmlReader; } }
		public CustomNodeReader.StaticReaderProviderFromName						EnumYesNoDataComponentDescriptorXmlReaderProvider{ get { return enumYesNoDataComponentDescriptorXmlReaderProvider; } }
		public CustomNodeReader														StringDataComponentDescriptorXmlReader		{ get { return stringDataComponentDescriptorXmlReader; } }
		public CustomNodeReader.StaticReaderProviderFromName						StringDataComponentDescriptorXmlReaderProvider{ get { return stringDataComponentDescriptorXmlReaderProvider; } }
		public CustomNodeReader														ColorStringDataComponentDescriptorXmlReader	{ get { return colorStringDataComponentDescriptorXmlReader; } }
		public CustomNodeReader.StaticReaderProviderFromName						ColorStringDataComponentDescriptorXmlReaderProvider{ get { return colorStringDataComponentDescriptorXmlReaderProvider; } }
		public CustomNodeReader														UnsignedShortDataComponentDescriptorXmlReader{ get { return unsignedShortDataComponentDescriptorXmlReader; } }
		public CustomNodeReader.StaticReaderProviderFromName						UnsignedShortDataComponentDescriptorXmlReaderProvider{ get { return unsignedShortDataComponentDescriptorXmlReaderProvider; } }
		#endregion Public Property
		#endregion Readers

	}
}
