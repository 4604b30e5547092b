using System;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Xml;
using ArchitectureLayer.Architecture;
using DeviceView.CommandPanel.Commands.Generic.Component;
using DeviceView.CommandPanel.Commands.Generic.InterfaceComponent;
using DeviceView.CommandPanel.Panels.Generic;
using ParametersManager.Valorizations.Attributes;
using Tools.Xml;


namespace DeviceView.CommandPanel.Commands.Generic
{
	#region class CommandBase

	/// <summary>
	/// This class is the base for every command. 
	/// </summary>
	public abstract class CommandBase : ICommand, ICommandToolCustomer
	{
		#region Constants and static members ********************************

		#region Errors messages constants.

		/// <summary>Name of the function used in error messages.</summary>
		private const string _FunctionNameLoadConfiguration = "LoadConfiguration";
		/// <summary>Name of the function used in error messages.</summary>
		private const string _FunctionNameConfigurationXsdFilePath = "ConfigurationXsdFilePath";
		/// <summary>Name of the function used in error messages.</summary>
		private const string _FunctionNameCommandRequestStateChangedHandler = "CommandRequestStateChangedHandler";

		/// <summary>Name of the parameter used in error messages.</summary>
		private const string _ParameterNameConfigurationReader = "configurationReader";
		/// <summary>Name of the parameter used in error messages.</summary>
		private const string _ParameterNameEventArguments = "eventArguments";

		/// <summary>Error message used when a parameter can not be null.</summary>
		private const string _ErrorMsgParameterCanNotBeNull = 
			"{0}-{1} : parameter \"{2}\" can not be null.";
		/// <summary>Error message used when a configuration reader is missing.</summary>
		private const string _ErrorMsgNoConfigurationReader = 
			"{0}-{1} : no configuration reader has been provided. " + 
			"Use \"ConfigurationXmlReader\" accessor to provide one.";
		/// <summary>Error message used when a ICommandTool is reader is missing.</summary>
		private const string _ErrorMsgNoTool =
			"{0}-{1} : no ICommandTool has been provided. " +
			"Use \"Tool\" accessor to provide one.";
		/// <summary>Error message used when a parameter type is bad.</summary>
		private const string _ErrorMsgBadParamaterType = 
			"{0}-{1} : parameter \"{2}\" has type \"{3}\", type \"{4}\" is expected.";

		#endregion

		#region Component id constants.
	
		/// <summary>
		/// This is the key of the request-state component in the command data manager.
		/// </summary>
		private const string _CommandRequestStateComponentId = "CommandRequestStateDataComponent";

		#endregion

		#region Command request state constants.

		/// <summary>
		/// These are the values CommandRequestState can hold. 0 means no request, 1 means pending,
		/// 2 means executed and -1 means error.
		/// </summary>
		protected const int _CommandRequestStateError = -1;
		protected const int _CommandRequestStatePending = 1;
		protected const int _CommandRequestStateExecuted = 2;
		protected const int _CommandRequestStateNull = 0;
	
		#endregion

		/// <summary>
		/// The path of the command XML schema.
		/// </summary>
		private const string _CommandConfigurationXsdPath =	@".\data\Schemas\DtmFmk\DeviceDomain\DeviceView\CommandPanel\Commands\Generic\CommandBaseConfigurationSchema.xsd";

		#region Configuration file names.

		/// <summary>
		/// The name of the root XML node. 
		/// </summary>
		private const string _RootXmlNodeName = "CommandConfiguration";

		/// <summary>
		/// The name of the common data XML node.
		/// </summary>
		private const string _CommonDataXmlNodeName = "CommandCommonData";

		/// <summary>
		/// The name of the behaviour data XML node.
		/// </summary>
		private const string _CommonDataBehaviourDataXmlNodeName = "BehaviourData";
		/// <summary>
		/// The name of the behaviour data request state data XML node.
		/// </summary>
		private const string _CommonDataBehaviourDataRequestDataXmlNodeName = "RequestStateData";
		/// <summary>
		/// The name of the behaviour data custom XML node.
		/// </summary>
		private const string _CustomDataXmlNodeName = "CommandCustomData";

		/// <summary>
		/// The name of the extra data list XML node.
		/// </summary>
		private const string _CommonDataExtraDataListXmlNodeName = "ExtraDataList";
		/// <summary>
		/// The name of the extra data XML node.
		/// </summary>
		private const string _CommonDataExtraDataListExtraDataXmlNodeName = "ExtraData";
		/// <summary>
		/// The name of the extra data component id XML attribute.
		/// </summary>
		private const string _CommonDataExtraDataListExtraDataComponentIdXmlAttributeName = "extraDataId";
		/// <summary>
		/// The name of the boolean data XML node.
		/// </summary>
		private const string _CommonDataExtraDataListExtraDataBooleanDataXmlNodeName = "BooleanData";
		/// <summary>
		/// The name of the enum yes no data XML node.
		/// </summary>
		private const string _CommonDataExtraDataListExtraDataEnumYesNoDataXmlNodeName = "EnumYesNoData";
		/// <summary>
		/// The name of the string data XML node.
		/// </summary>
		private const string _CommonDataExtraDataListExtraDataStringDataXmlNodeName = "StringData";
		/// <summary>
		/// The name of the color string data XML node.
		/// </summary>
		private const string _CommonDataExtraDataListExtraDataColorStringDataXmlNodeName = "ColorStringData";
		/// <summary>
		/// The name of the unsigned short data XML node.
		/// </summary>
		private const string _CommonDataExtraDataListExtraDataUnsignedShortDataXmlNodeName = "UnsignedShortData";

		#endregion

		#endregion

		#region Interface *****************************************************

		/// <summary>
		/// This method is invoked when the command is to be acknowledged.
		/// </summary>
		/// <param name="sender">The class that changed the acknowledge requested state.</param>
		/// <param name="requestState">The new acknowledge requested state.</param>
		protected abstract void OnCommandRequestStateChanged(object sender, int requestState);

		/// <summary>
		/// This function launches the command.
		/// This function will execute the Execute() action.
		/// </summary>
		/// <param name="arguments">The array of commands to execute.</param>
		public abstract void LaunchCommand(params object[] arguments);

		/// <summary>
		/// This abstract function Initialize the graphical interface of the command.
		/// </summary>
		/// <returns>The graphical interface of the command.</returns>
		protected abstract ICommandBaseGraphicalInterface CreateGraphicalInterface();

		#endregion

		#region Constructors and destructor*************************************

		/// <summary>
		/// This constructor initialize the base part of the command.
		/// </summary>
		/// <param name="commandId">The id of the command.</param>
		/// <param name="kernel">The kernel to use.</param>
		protected CommandBase(
			string commandId, IKernel kernel
			) 
		{
			// Initializes data.
			id = commandId;
			// The kernel is kept because LoadConfiguration later opens the file through
			// kernel.FilesManager.
			this.kernel = kernel;
			commandInterfaceComponent = new CommandInterfaceComponentBase(
				kernel
				);
			commandRequestStateDataComponent = new IntegerDataComponentDefault(
				kernel
				);
			extraDataComponentLoader = new ComponentLoader(
				kernel
				);
			// The sender tool is given this command and then registers itself. After that,
			// interface components and the graphical interface are added to it as they are
			// registered.
			internalSenderTool = new InternalSenderTool(this);

			// Registrations.
			internalSenderTool.RegisterInternalSender(internalSenderTool);

			// Events.
			CustomDataXmlReader.RootRead+=LoadCustomConfiguration;


			// Interfaces components.
			RegisterInterfaceComponent(commandInterfaceComponent);
			// Both managers are registered as tool customers while Tool is still null. They get a
			// real tool later, when the Tool setter copies the new value to every registered
			// customer.
			RegisterCommandToolCustomer(ExtraDataComponentManager);
			// The command data manager gets the same handling as the extra data manager. It
			// receives the tool each time Tool is assigned, and its components are switched on or
			// off in the Enabled setter.
			RegisterCommandToolCustomer(CommandDataComponentManager);

			// Names.
			commandInterfaceComponent.ConfigurationRootNodeName = _CommonDataXmlNodeName;
			// This passes the field default to the interface component so both start out the same.
			// With the field defaults this is false, so the command starts disabled until Enabled
			// is set.
			commandInterfaceComponent.SetEnabled(
				this, 
				enabled
				);
			// This passes the field default, true, to the interface component, so a new command
			// starts out visible.
			commandInterfaceComponent.SetVisible(
				this, 
				visible
				);
			// The request-state component reads its value from the "RequestStateData" node. That
			// node is reached through the behaviour data reader registered further down.
			CommandRequestStateDataComponent
				.RootXmlReaderProvider.NodeName = 
				_CommonDataBehaviourDataRequestDataXmlNodeName;
			// The request-state component is stored in the command data manager under this id.
			// This lets the Enabled setter enable and activate it together with the other command
			// data components.
			CommandDataComponentManager.Add(
				_CommandRequestStateComponentId, 
				CommandRequestStateDataComponent
				);
			// The loader puts each extra data component it reads from the "ExtraDataList" node
			// into this manager. The node names set below decide which XML elements it accepts.
			ExtraDataComponentLoader.ComponentManager = ExtraDataComponentManager;
			ExtraDataComponentLoader.RootXmlReaderProvider.NodeName = 
			_CommonDataExtraDataListXmlNodeName;
			ExtraDataComponentLoader.ComponentContainerXmlReaderProvider.NodeName = 
				_CommonDataExtraDataListExtraDataXmlNodeName;
			ExtraDataComponentLoader.ComponentIdXmlAttributeName = 
				_CommonDataExtraDataListExtraDataComponentIdXmlAttributeName;
			ExtraDataComponentLoader.BoolDataComponentDescriptorXmlReaderProvider
				.NodeName = 
				_CommonDataExtraDataListExtraDataBooleanDataXmlNodeName;
			ExtraDataComponentLoader.EnumYesNoDataComponentDescriptorXmlReaderProvider
				.NodeName = 
				_CommonDataExtraDataListExtraDataEnumYesNoDataXmlNodeName;
			ExtraDataComponentLoader.StringDataComponentDescriptorXmlReaderProvider
				.NodeName = 
				_CommonDataExtraDataListExtraDataStringDataXmlNodeName;
			ExtraDataComponentLoader.ColorStringDataComponentDescriptorXmlReaderProvider
				.NodeName = 
				_CommonDataExtraDataListExtraDataColorStringDataXmlNodeName;
			ExtraDataComponentLoader.UnsignedShortDataComponentDescriptorXmlReaderProvider
				.NodeName = 
				_CommonDataExtraDataListExtraDataUnsignedShortDataXmlNodeName;

			// Events.
			CommandRequestStateDataComponent.ValueChanged+=
				CommandRequestStateChangedHandler;

			// Helpers of common XML readers.
			rootXmlReaderProvider  = new CustomNodeReader.StaticReaderProviderFromName(
				RootXmlReader, _RootXmlNodeName
				);
			// The three reader providers must exist before the last statement of the constructor.
			// Assigning ConfigurationXmlReader calls rootXmlReaderProvider.SetReader, which needs
			// a provider that is not null.
			customDataXmlReaderProvider = new CustomNodeReader.StaticReaderProviderFromName(
				CustomDataXmlReader, _CustomDataXmlNodeName
				);
			behaviourDataXmlReaderProvider = new CustomNodeReader.StaticReaderProviderFromName(
				BehaviourDataXmlReader, _CommonDataBehaviourDataXmlNodeName
				);

			// The root XML reader is connected to common XML readers
			commandInterfaceComponent.RootXmlReader.RegisterChildReader(
				ExtraDataComponentLoader.RootXmlReaderProvider
				);
			// Under the root node, the common data node is handled by the interface component's
			// reader. The extra data list and the behaviour data are registered as children of
			// that same reader.
			RootXmlReader.RegisterChildReader(commandInterfaceComponent.RootXmlReaderProvider);
			// The custom data node is a direct child of the root. Its RootRead event calls
			// LoadCustomConfiguration, so derived classes can parse their own section there.
			RootXmlReader.RegisterChildReader(customDataXmlReaderProvider);

			// The behaviour XML reader is connected to common XML readers
			commandInterfaceComponent.RootXmlReader.RegisterChildReader(
				BehaviourDataXmlReaderProvider
				);
			// The behaviour data reader passes its "RequestStateData" child to the request-state
			// component. That reader is itself a child of the interface component's reader.
			BehaviourDataXmlReader.RegisterChildReader(
				CommandRequestStateDataComponent.RootXmlReaderProvider
				);

			// The XML readerused for configuration is setted.
			ConfigurationXmlReader = RootXmlReader;
		}


		#endregion

		#region Id and kernel ************************************************

		/// <summary>
		/// This method gets the internal sender tools.
		/// </summary>
		/// <value>The internal sender tools.</value>
		protected InternalSenderTool InternalSenderTool
		{
			get { return internalSenderTool; }
		}


		/// <summary>
		/// This methods registers an IInterfaceComponent.
		/// </summary>
		/// <param name="interfaceComponent">The interface component to register.</param>
		protected void RegisterInterfaceComponent(
			IInterfaceComponent interfaceComponent
			)
		{
			// Checks params.
			bool alreadyRegistered = interfaceComponents.Contains(interfaceComponent);
			// Registering the same component twice does nothing. This means it is never
			// initialised, updated or released more than once by the loops below.
			if(!alreadyRegistered)
			{
				interfaceComponents.Add(interfaceComponent);
				RegisterCommandToolCustomer(interfaceComponent);
				InternalSenderTool.RegisterInternalSender(interfaceComponent);
			}
		}

		/// <summary>
		/// This method Initialize the interfaces components.
		/// </summary>
		protected void InitializeInterfaceComponents()
		{
			// The count is read only once, so components added while the loop runs are not
			// initialised in this pass.
			for(int i=0,icsCount=interfaceComponents.Count;i<icsCount;i++)
			{
				interfaceComponents[i].Initialize();
			}
		}

		/// <summary>
		/// This methods releases all the interfaces components.
		/// </summary>
		protected void ReleaseInterfaceComponents()
		{
			for(int i=0,icsCount=interfaceComponents.Count;i<icsCount;i++)
			{
				interfaceComponents[i].Release();
			}
		}

		/// <summary>
		/// This method updates the interface components.
		/// </summary>
		protected void UpdatesInterfaceComponents()
		{
			for(int i=0,icsCount=interfaceComponents.Count;i<icsCount;i++)
			{
				interfaceComponents[i].Update();
			}
		}

		/// <summary>
		/// The interface component that manages interface data like the title, 
		/// the availability, ...
		/// </summary>
		/// <seealso cref="CommandInterfaceComponentBase"/>
		protected virtual CommandInterfaceComponentBase CommandInterfaceComponent
		{
			get { return commandInterfaceComponent; }
		}

		/// <summary>
		/// Le graphical interface.
		/// </summary>
		/// <seealso cref="ICommandBaseGraphicalInterface"/>
		protected virtual ICommandBaseGraphicalInterface GraphicalInterface
		{
			get { return graphicalInterface; }
		}

		/// <summary>
		/// Indicates whether the command uses a command request data component. By 
		/// default, this is "true".
		/// </summary>
		protected bool UseCommandRequest
		{
			get { return useCommandRequest; }
			set { useCommandRequest=value; }
		}

		# region Command Request state

		/// <summary>
		/// Used to get and to set the command request state.
		/// </summary>
		protected int CommandRequestState
		{
			get { return CommandRequestStateDataComponent.GetValue(); }
			set
			{
				// The value is only written when it differs. Writing the same value again would
				// raise ValueChanged and call OnCommandRequestStateChanged once more.
				if (CommandRequestState!=value)
					CommandRequestStateDataComponent.SetValue(this,value);
			}
		}

		/// <summary>
		/// This is the command request state changed handler.
		/// </summary>
		/// <param name="sender">The component that has changed the state.</param>
		/// <param name="eventArguments">The state changed event arguments.</param>
		private void CommandRequestStateChangedHandler(
			object sender, 
			EventArgs eventArguments
			)
		{
			// Only the typed arguments of DataComponentBase<int> carry the new value. With any
			// other argument type, the debug build reports it and the override is not called.
			DataComponentBase<int>.ValueChangedEventArguments valueChangedEventArguments =
				eventArguments as DataComponentBase<int>.ValueChangedEventArguments;
			if(valueChangedEventArguments != null)
			{
				OnCommandRequestStateChanged(sender, valueChangedEventArguments.DataValue);
			}
			else
			{
				System.Diagnostics.Debug.Fail(
					string.Format(
					CultureInfo.InvariantCulture,
					_ErrorMsgBadParamaterType, 
					GetType().FullName,
					_FunctionNameCommandRequestStateChangedHandler,
					_ParameterNameEventArguments,
					eventArguments.GetType().FullName,
					typeof(DataComponentBase<int>.ValueChangedEventArguments).FullName
					)
					);
			}
		}

		#endregion Command Request state

		#endregion

		#region Extra datas  ************************************************

		/// <summary>
		/// The extra data component manager.
		/// This manager is a registration for commands extra data components.
		/// An extra data component describes a constraint on the way the command has to
		/// be launched.
		/// </summary>
		/// <seealso cref="ComponentManager"/>
		protected ComponentManager ExtraDataComponentManager
		{
			get { return extraDataComponentManager; }
		}

		/// <summary>
		/// The command data component manager.
		/// This manager is a registration for commands data components.
		/// A command data component describes the behaviour of the interface and of the
		/// command.
		/// </summary>
		/// <seealso cref="ComponentManager"/>
		protected ComponentManager CommandDataComponentManager
		{
			get { return commandDataComponentManager; }
		}

		/// <summary>
		/// The data component that indicates whether the command request state.
		/// This is an IntegerDataComponentDefault.
		/// </summary>
		/// <seealso cref="IntegerDataComponentDefault"/>
		protected IntegerDataComponentDefault CommandRequestStateDataComponent
		{
			get { return commandRequestStateDataComponent; }
		}

		/// <summary>
		/// The extra data component manager's loader.
		/// The loader aims to load an component manager from an XML file.
		/// </summary>
		/// <seealso cref="ComponentLoader"/>
		protected ComponentLoader ExtraDataComponentLoader
		{
			get { return extraDataComponentLoader; }
		}

		#endregion

		#region Tools *******************************************************

		/// <summary>
		/// Gets and sets the tool concerning the command.
		/// </summary>
		/// <value>
		/// Type : <see cref="ICommandTool"/>
		/// </value>
		/// <seealso cref="ICommandTool"/>
		public ICommandTool Tool
		{
			get { return tool; }
			set
			{
				tool=value;
				for(int i=0,commandToolCustomersCount=commandToolCustomers.Count;
					i<commandToolCustomersCount;i++)
				{
					// Every customer registered so far gets the new tool, and that can be null.
					// Customers registered later get the value that is current at the time they
					// register.
					commandToolCustomers[i].Tool=Tool;
				}
			}
		}

		#endregion

		#region ICommand attributes ****************************************

		/// <summary>
		/// Gets the control of the command.
		/// </summary>
		/// <value>
		/// Type : <see cref="Control"/>
		/// </value>
		public virtual System.Windows.Forms.Control Control
		{
			get
			{
				// This is null before Initialize has created the graphical interface, and null
				// again after Release.
				System.Windows.Forms.Control control = null;
				if(GraphicalInterface!=null)
				{
					control=GraphicalInterface.Control;
				}
				return control;
			}
		}

		/// <summary>
		/// Gets the id of the command.
		/// </summary>
		/// <value>
		/// Type : <see cref="string"/>
		/// </value>
		public string Id
		{
			get { return id; }
		}

		/// <summary>
		/// Gets and sets the title that have to be displayed.
		/// </summary>
		/// <value>
		/// Type : <see cref="string"/>
		/// </value>
		public virtual string Title
		{
			get
			{
				return CommandInterfaceComponent.GetTitleValue();
			}
			protected set
			{
				CommandInterfaceComponent.SetTitleValue(this,value);
			}
		}

		/// <summary>
		/// Returns true if the command have to be enabled.
		/// </summary>
		/// <value>
		/// Type : <see cref="bool"/>
		/// </value>
		public virtual bool Enabled
		{
			get { return enabled; }
			set 
			{
				enabled=value;
				// The command data components, including the request-state one, follow the enabled
				// state. They are enabled and activated together before the interface is updated.
				CommandDataComponentManager.EnabledComponents(value);
				CommandDataComponentManager.ActivateComponents(value);
				CommandInterfaceComponent.SetEnabled(this,enabled);
				// The picture is chosen after the state changes because UpdateTitlePicture reads
				// Enabled to decide between the disabled image and the enabled images.
				UpdateTitlePicture();
			}
		}

		/// <summary>
		/// Returns true if the command have to be visible.
		/// </summary>
		/// <value>
		/// Type : <see cref="bool"/>
		/// </value>
		public virtual bool Visible
		{
			get { return visible; }
			set 
			{
				visible=value;
				CommandInterfaceComponent.SetVisible(this,visible);
				// Visibility does not change which picture is chosen. It only triggers a refresh.
				UpdateTitlePicture();
			}
		}
		
		#endregion

		#region Configuration file ******************************************


		/// <summary>
		/// This property gets the path of the command configuration xsd file.
		/// </summary>
		protected virtual string ConfigurationXsdFilePath
		{
			get 
			{ 
				string path = null;
				if(Tool!=null)
				{
					// Without a tool the path is null. Because of that, Tool must be assigned
					// before LoadConfiguration(string) is called.
					path = Tool.GetFullAbsoluteDataPath(null,_CommandConfigurationXsdPath);
				}
				else
				{
					Debug.Fail(
						string.Format(
						CultureInfo.InvariantCulture,
						_ErrorMsgNoTool, 
						GetType().FullName,
						_FunctionNameConfigurationXsdFilePath
						)
						);
				}
				return path;
			}
		}

		/// <summary>
		/// This method loads the configuration of the command.
		/// </summary>
		/// <param name="configurationFilePath">The path of the configuration file.</param>
		/// <seealso cref="ICommand"/>
		public virtual void LoadConfiguration(string configurationFilePath )
		{
			string xsdFilePath = ConfigurationXsdFilePath;
			// The file is opened through the kernel's file manager and checked against the schema
			// path. That path is null if no tool has been assigned.
			using (XmlReader configurationReader = Reading.CreateXmlReaderFromFile(
				kernel.FilesManager,
				configurationFilePath,
				true, 
				true, 
				new string[]
				{
					xsdFilePath,
				}
				))
			{
				// The readers registered in the constructor fill in the components while this call
				// reads the file. Once it returns, the interface components are updated.
				LoadConfiguration(configurationReader);
				// The reader is closed explicitly, and it is also disposed when the using block
				// ends.
				configurationReader.Close();
			}
		}

		#endregion

		#region ICommandBase functions ***************************************

		/// <summary>
		/// This function Initialize the command state.
		/// </summary>
		public virtual void Initialize()
		{
			// The components are initialised before the graphical interface is created, so
			// CreateGraphicalInterface can use components that are already set up.
			InitializeInterfaceComponents();
			ExtraDataComponentManager.InitializeComponents();
			CommandDataComponentManager.InitializeComponents();
			graphicalInterface = CreateGraphicalInterface();

			// The handlers are attached only after the graphical interface exists. Before that,
			// the callbacks would find GraphicalInterface null and do nothing.
			CommandInterfaceComponent.TitleValueChanged+=
				UpdateTitleValueInterface;
			commandInterfaceComponent.TitleBackColorChanged+=
				UpdateTitleBackColorInterface;
			commandInterfaceComponent.TitleForeColorChanged+=
				UpdateTitleForeColorInterface;
			CommandInterfaceComponent.EnabledChanged+=
				UpdateEnabledInterface;
			CommandInterfaceComponent.VisibleChanged+=
				UpdateVisibleInterface;
			
			// CreateGraphicalInterface may return null. In that case the command keeps running
			// without a control.
			if(GraphicalInterface != null)
			{
				InternalSenderTool.RegisterInternalSender(GraphicalInterface);
				GraphicalInterface.Initialize();
			}

			// The current title, colours, enabled state and visible state are copied once, because
			// the handlers above only react to later changes.
			UpdateInterface();
		}

		/// <summary>
		/// This function releases the command.
		/// </summary>
		public virtual void Release()
		{
			// The steps of Initialize are undone in reverse order. The handlers are detached
			// first, so a component that changes during release no longer reaches the graphical
			// interface being removed.
			CommandInterfaceComponent.TitleValueChanged-=
				UpdateTitleValueInterface;
			commandInterfaceComponent.TitleBackColorChanged-=
				UpdateTitleBackColorInterface;
			commandInterfaceComponent.TitleForeColorChanged-=
				UpdateTitleForeColorInterface;
			CommandInterfaceComponent.EnabledChanged-=
				UpdateEnabledInterface;
			CommandInterfaceComponent.VisibleChanged-=
				UpdateVisibleInterface;

			if(GraphicalInterface!=null)
			{
				GraphicalInterface.Release();
				// The field is cleared so that Control, TitlePicture and the update callbacks
				// treat the command as having no interface until the next Initialize.
				graphicalInterface=null;
			}
			CommandDataComponentManager.ReleaseComponents();
			ExtraDataComponentManager.ReleaseComponents();
			ReleaseInterfaceComponents();
		}


		/// <summary>
		/// This function is called once the command panel has been initialised.
		/// </summary>
		public virtual void CommandPanelIsInitialized()
		{
		}

		/// <summary>
		/// This function is called before the command panel is to be released.
		/// </summary>
		public virtual void CommandPanelIsGoingToBeReleased()
		{
		}

		/// <summary>
		/// This function is called before the command panel is to be displayed.
		/// </summary>
		public virtual void CommandPanelIsGoingToBeDisplayed()
		{
			// Just before the panel is shown, the components are refreshed and the picture is
			// chosen again, so the display reflects the current state.
			UpdatesInterfaceComponents();
			UpdateTitlePicture();
		}

		/// <summary>
		/// This function is called before the command panel is to be hidden.
		/// </summary>
		public virtual void CommandPanelIsGoingToBeHidden()
		{
		}

		/// <summary>
		/// This function is called before the command panel is to be activated.
		/// </summary>
		public virtual void CommandPanelIsGoingToBeActivated()
		{
			UpdateTitlePicture();
		}

		/// <summary>
		/// This function is called before the command panel is to be deactivated.
		/// </summary>
		public virtual void CommandPanelIsGoingToBeDeactivated()
		{
		}

		#endregion

		#region Xml reading functions ****************************************

		/// <summary>
		/// This method loads the configuration of the command.
		/// </summary>
		/// <param name="configurationReader">The configuration reader to use.</param>
		/// <seealso cref="ICommand"/>
		public virtual void LoadConfiguration(XmlReader configurationReader)
		{
			Debug.Assert(
				configurationReader != null,
				string.Format(
				CultureInfo.InvariantCulture,
				_ErrorMsgParameterCanNotBeNull, 
				GetType(),
				_FunctionNameLoadConfiguration,
				_ParameterNameConfigurationReader
				)
				);
			Debug.Assert(
				ConfigurationXmlReader != null,
				string.Format(
				CultureInfo.InvariantCulture,
				_ErrorMsgNoConfigurationReader, 
				GetType(),
				_FunctionNameLoadConfiguration
				)
				);
			// The reader given to LoadConfiguration is only the input. The node readers built in
			// the constructor decide what is read from it.
			ConfigurationXmlReader.Read(configurationReader);
			UpdatesInterfaceComponents();
		}

		/// <summary>
		/// This method loads the custom configuration of command.
		/// It is called when the root parser has read the whole file.
		/// </summary>
		/// <param name="configurationReader">The configuration reader.</param>
		public virtual void LoadCustomConfiguration(XmlReader configurationReader)
		{
		}
		#endregion

		#region UpdateInterface functions ************************************

		/// <summary>
		/// Updates the interface.
		/// </summary>
		protected virtual void UpdateInterface()
		{
			// Each callback is called with this command as sender. This command is never the
			// graphical interface, so every value is passed on, as long as the matching update
			// permission is set.
			UpdateTitleValueInterface(this,CommandInterfaceComponent.GetTitleValue());
			UpdateTitleBackColorInterface(this,CommandInterfaceComponent.GetTitleBackColor());
			UpdateTitleForeColorInterface(this,commandInterfaceComponent.GetTitleForeColor());
			UpdateEnabledInterface(this,CommandInterfaceComponent.GetEnabled());
			UpdateVisibleInterface(this,CommandInterfaceComponent.GetVisible());
		}

		/// <summary>
		/// This callback is called when the command component title have changed
		/// and is to update the interface.
		/// </summary>
		/// <param name="sender">The changed component.</param>
		/// <param name="title">The title to display.</param>
		protected virtual void UpdateTitleValueInterface(
			object sender, 
			string title
			)
		{
			// Checks the rights on the interface update.
			if(CommandInterfaceComponent.TitleInterfaceUpdateAllowed)
			{
				// Checks params.
				if(this.GraphicalInterface!=null)
				{
					// Updates the interface.
					if (sender!=GraphicalInterface)
					{
						// A null title is shown as an empty string.
						if (title==null)
							title=string.Empty;
						GraphicalInterface.Title=title;
					}
				}
			}
		}

		/// <summary>
		/// This callback is called when the command component title background
		/// color have changed and is to update the interface.
		/// </summary>
		/// <param name="sender">The changed component.</param>
		/// <param name="color">The background color to display.</param>
		protected virtual void UpdateTitleBackColorInterface(
			object sender, 
			Color color
			)
		{
			// Checks the rights on the interface update.
			if(CommandInterfaceComponent.TitleInterfaceUpdateAllowed)
			{
				// Color.Empty means no colour has been set. The displayed colour is then left as
				// it is, not cleared.
				bool colorDefined = !color.Equals(Color.Empty);
				if (colorDefined)
				{
					// Checks params.
					if(this.GraphicalInterface!=null)
					{
						// A change that came from the graphical interface is not written back to
						// it. This avoids setting the control from its own event.
						if (sender!=GraphicalInterface)
							GraphicalInterface.TitleBackColor=color;
					}
				}
			}
		}

		/// <summary>
		/// This callback is called when the command component title foreground
		/// color have changed and is to update the interface.
		/// </summary>
		/// <param name="sender">The changed component.</param>
		/// <param name="color">The foreground color to display.</param>
		protected virtual void UpdateTitleForeColorInterface(
			object sender, 
			Color color
			)
		{
			// Checks the rights on the interface update.
			if(CommandInterfaceComponent.TitleInterfaceUpdateAllowed)
			{
				// Color.Empty leaves the displayed foreground colour unchanged.
				bool colorDefined = !color.Equals(Color.Empty);
				if (colorDefined)
				{
					// Checks params.
					if(this.GraphicalInterface!=null)
					{
						if (sender!=GraphicalInterface)
							GraphicalInterface.TitleForeColor=color;
					}
				}
			}
		}

		/// <summary>
		/// This callback is called when the command component enabled state have 
		/// changed and is to update the interface.
		/// </summary>
		/// <param name="sender">The changed component.</param>
		/// <param name="enabled">The enabled state to display.</param>
		protected virtual void UpdateEnabledInterface(
			object sender, 
			bool enabled
			)
		{
			// Checks the rights on the interface update.
			if(commandInterfaceComponent.EnabledInterfaceUpdateAllowed)
			{
				// Checks params.
				if(this.GraphicalInterface!=null)
				{
					// Updates the interface.
					if (sender!=GraphicalInterface)
						GraphicalInterface.Enabled=enabled;
				}
			}
		}

		/// <summary>
		/// This callback is called when the command component visible state 
		/// have changed and is to update the interface.
		/// </summary>
		/// <param name="sender">The changed component.</param>
		/// <param name="visible">The visible state to display.</param>
		protected virtual void UpdateVisibleInterface(
			object sender, 
			bool visible
			)
		{
			// Checks the rights on the interface update.
			if(commandInterfaceComponent.VisibleInterfaceUpdateAllowed)
			{
				// Checks params.
				if(this.GraphicalInterface!=null)
				{
					// Updates the interface.
					if (sender!=GraphicalInterface)
						GraphicalInterface.Visible=visible;
				}
			}
		}

		#endregion

		#region Title Picture management *************************************

		/// <summary>
		/// Indicates if the title picture have to be used.
		/// </summary>
		/// <value>
		/// Type : <see cref="Boolean"/>
		/// </value>
		protected bool UseTitlePictureUpdate
		{
			get { return useTitlePictureUpdate; }
			set { useTitlePictureUpdate=value; }
		}

		/// <summary>
		/// Gets and sets the title picture values.
		/// </summary>
		/// <value>
		/// Type : <see cref="Image"/>
		/// </value>
		protected Image TitlePicture
		{
			get 
			{ 
				Image titlePicture = null;
				if(GraphicalInterface!=null)
				{
					titlePicture = GraphicalInterface.TitlePicture;
				}
				return titlePicture; 
			}
			set 
			{ 
				if(GraphicalInterface!=null)
				{
					GraphicalInterface.TitlePicture=value;
				}
			}
		}

		/// <summary>
		/// Gets and sets the title picture visible state.
		/// </summary>
		/// <value>
		/// Type : <see cref="Boolean"/>
		/// </value>
		protected bool TitlePictureVisible
		{
			get 
			{ 
				bool visible = false;
				if(GraphicalInterface!=null)
				{
					visible = GraphicalInterface.TitlePictureVisible;
				}
				return visible;
			}
			set 
			{
				if(GraphicalInterface!=null)
				{
					GraphicalInterface.TitlePictureVisible = value;
				}
			}
		}

		/// <summary>
		/// The command title picture when the command is disabled.
		/// </summary>
		protected Image TitlePictureCommandDisabled
		{
			get { return titlePictureCommandDisabled; }
			set
			{
				titlePictureCommandDisabled = value;
				// Assigning any of the three pictures refreshes the displayed one at once.
				UpdateTitlePicture();
			}
		}

		/// <summary>
		/// The command title picture when the command is enabled.
		/// </summary>
		protected Image TitlePictureCommandEnabled
		{
			get { return titlePictureCommandEnabled; }
			set
			{
				titlePictureCommandEnabled = value;
				UpdateTitlePicture();
			}
		}

		/// <summary>
		/// The command title picture when the command state is unknown.
		/// </summary>
		protected Image TitlePictureUnknownState
		{
			get { return titlePictureUnknownState; }
			set
			{
				titlePictureUnknownState = value;
				UpdateTitlePicture();
			}
		}

		/// <summary>
		/// The command attribute used to fix the title picture.
		/// </summary>
		protected IAttribute TitlePictureAttribute
		{
			get { return titlePictureAttribute; }
			set
			{
				// The handler is detached from the previous attribute before the swap. Without
				// this, the old attribute would keep refreshing the picture, and setting the same
				// attribute again would attach the handler twice.
				if(titlePictureAttribute != null)
				{
					titlePictureAttribute.ValueChanged-=
						TitlePictureAttributeHandler;
				}
				titlePictureAttribute=value;
				if(titlePictureAttribute != null)
				{
					titlePictureAttribute.ValueChanged+=
						TitlePictureAttributeHandler;
				}
			}
		}

		/// <summary>
		/// This is the event handler of the title picture attribute.
		/// It is called when the attribute value changed.
		/// </summary>
		/// <param name="sender">The attribute that changed.</param>
		/// <param name="attribute">The attribute that changed.</param>
		private void TitlePictureAttributeHandler(object sender, IAttribute attribute)
		{
			UpdateTitlePicture();
		}

		/// <summary>
		/// This method returns the attribute value used for the selection of the title
		/// picture.
		/// </summary>
		/// <param name="attribute">The attribute.</param>
		/// <returns>The string value of the attribute.</returns>
		protected virtual string GetTitlePictureAttributeValue(IAttribute attribute)
		{
			string value = null;
			if(attribute != null)
			{
				// The string form of the attribute's value is the key used to look up
				// TitlePictures.
				value = attribute.AsObject().ToString();
			}
			return value;
		}

		/// <summary>
		/// This method updates the title picture.
		/// </summary>
		protected virtual void UpdateTitlePicture()
		{
			// This does nothing unless UseTitlePictureUpdate is true, and that is false by
			// default.
			if(UseTitlePictureUpdate)
			{
				Image picture = null;
				// Take an enabled command with an attribute whose value is "3". If TitlePictures
				// has the key "3", that image is shown. If the key is missing, the value is null
				// or the dictionary is null, the unknown-state image is shown. If there is no
				// attribute at all, the enabled image is shown. A disabled command always shows
				// the disabled image.
				if(!Enabled)
				{
					picture = TitlePictureCommandDisabled;
				}
				else
				{
					picture = TitlePictureCommandEnabled;
					if(TitlePictureAttribute != null)
					{
						picture = TitlePictureUnknownState;
						string value = GetTitlePictureAttributeValue(
							TitlePictureAttribute
							);
						if(value != null)
						{
							if (TitlePictures != null)
							{
								bool titlePictureValueFound = TitlePictures.ContainsKey(
									value
									);
								if (titlePictureValueFound)
								{
									picture = TitlePictures[value];
								}
							}
						}
					}
				}
				// A null result is assigned as well, so the displayed picture is cleared when no
				// image applies.
				TitlePicture = picture;
			}
		}

		/// <summary>
		/// The command title pictures known when the command is enabled.
		/// </summary>
		public System.Collections.Generic.IDictionary<string, Image> TitlePictures
		{
			get { return titlePictures; }
			set { titlePictures = value; }
		}

		#endregion

		#region Command tool customers ***************************************

		/// <summary>
		/// This method registers a ICommandToolCustomer.
		/// </summary>
		/// <param name="commandToolCustomer">The customer.</param>
		protected void RegisterCommandToolCustomer(
			ICommandToolCustomer commandToolCustomer
			)
		{
			// Registering the same customer again does nothing, so it is only in the list once.
			bool alreadyBeenRegistered = commandToolCustomers.Contains(
				commandToolCustomer
				);
			if (!alreadyBeenRegistered)
			{
				// A new customer receives the current tool straight away. If Tool has not been set
				// yet, that is null.
				commandToolCustomer.Tool = Tool;
				commandToolCustomers.Add(commandToolCustomer);
			}
		}

		/// <summary>
		/// This methods unregisters a ICommandToolCustomer.
		/// </summary>
		/// <param name="commandToolCustomer">The customer.</param>
		protected void UnregisterCommandToolCustomer(
			ICommandToolCustomer commandToolCustomer
			)
		{
			bool alreadyBeenRegistered = commandToolCustomers.Contains(
				commandToolCustomer
				);
			if (alreadyBeenRegistered)
			{
				commandToolCustomers.Remove(commandToolCustomer);
			}
		}

		/// <summary>
		/// This method unregisters all the ICommandToolCustomers.
		/// </summary>
		protected void UnregisterCommandToolCustomers()
		{
			commandToolCustomers.Clear();
		}

		#endregion

		#region Attributes **************************************************

		protected CustomNodeReader ConfigurationXmlReader
		{
			get { return configurationXmlReader; }
			set
			{
				configurationXmlReader=value;
				// Whatever reader is assigned here also becomes the reader that the root provider
				// hands out. The provider is created in the constructor, so this setter must not
				// run before that point.
				rootXmlReaderProvider.SetReader(
					configurationXmlReader
					);
			}
		}

		/// <summary>
		/// Changing this changes which element name the root provider looks for, when it is used as
		/// a child reader.
		/// </summary>
		protected string ConfigurationRootNodeName
		{
			get { return rootXmlReaderProvider.NodeName; }
			set { rootXmlReaderProvider.NodeName=value; }
		}

		protected CustomNodeReader RootXmlReader
		{
			get { return rootXmlReader; }
		}

		protected CustomNodeReader.IReaderProvider RootXmlReaderProvider
		{
			get { return rootXmlReaderProvider; }
		}

		protected CustomNodeReader BehaviourDataXmlReader
		{
			get { return behaviourDataXmlReader; }
		}

		protected CustomNodeReader.IReaderProvider BehaviourDataXmlReaderProvider
		{
			get { return behaviourDataXmlReaderProvider; }
		}

		protected CustomNodeReader CustomDataXmlReader
		{
			get { return customDataXmlReader; }
		}

		protected CustomNodeReader.StaticReaderProviderFromName CustomDataXmlReaderProvider
		{
			get { return customDataXmlReaderProvider; }
		}

		#endregion

		#region attributes

		#region Command attributes.

		// Basic data.
		/// <summary>The id of the command.</summary>
		private readonly string		id								= null;
		/// <summary>The kernel used by the command.</summary>
		protected IKernel			kernel;
		/// <summary>The graphical interface.</summary>
		private ICommandBaseGraphicalInterface graphicalInterface	= null;
		/// <summary>Whether the command is enabled.</summary>
		private bool				enabled							= false;
		/// <summary>Whether the element is visible.</summary>
		private bool				visible							= true;
		/// <summary>The tool of the element.</summary>
		private ICommandTool		tool							= null;

		// Interface components.
		/// <summary>The interface.</summary>
		private readonly CommandInterfaceComponentBase 
									commandInterfaceComponent;
		/// <summary>The interface components.</summary>
		private readonly System.Collections.Generic.List<IInterfaceComponent> 
									interfaceComponents				= 
			new System.Collections.Generic.List<IInterfaceComponent>();

		// Extra data components.
		/// <summary>The extra data components manager.</summary>
		private readonly ComponentManager	extraDataComponentManager	= new ComponentManager();

		// Command data components.
		/// <summary>The command data components manager.</summary>
		private readonly ComponentManager	commandDataComponentManager	= new ComponentManager();

		// Command request state data component.
		/// <summary>The command request state data component.</summary>
		private readonly IntegerDataComponentDefault commandRequestStateDataComponent;

		// Command request state management.
		/// <summary>Indicates if the command uses command request.</summary>
		private bool				useCommandRequest					= true;

		// Pictures title management.
		/// <summary>Indicates if the title picture have to be updated.</summary>
		private bool				useTitlePictureUpdate				= false;
		/// <summary>The title picture if the command is disabled.</summary>
		private Image				titlePictureCommandDisabled			= null;
		/// <summary>The title picture if the command is enabled.</summary>
		private Image				titlePictureCommandEnabled			= null;
		/// <summary>The title picture if the command state is unknown.</summary>
		private Image				titlePictureUnknownState			= null;
		/// <summary>The title picture attribute.</summary>
		private IAttribute			titlePictureAttribute				= null;
		/// <summary>The title pictures if the command is enabled.</summary>
		private System.Collections.Generic.IDictionary<string,Image>
									titlePictures						= null;

		#endregion

		#region Loaders.

		/// <summary>The extra data components loader.</summary>
		private readonly ComponentLoader
									extraDataComponentLoader			= null;

		#endregion

		#region Configuration file management.

		/// <summary>
		/// The root XML reader used in configuration.
		/// </summary>
		private CustomNodeReader configurationXmlReader = null;
		/// <summary>
		/// The root XML reader.
		/// </summary>
		private readonly CustomNodeReader rootXmlReader = 
			new CustomNodeReader(_RootXmlNodeName);

		/// <summary>
		/// The root XML reader provider.
		/// </summary>
		private CustomNodeReader.StaticReaderProviderFromName rootXmlReaderProvider 
			= null;

		/// <summary>
		/// The behaviour data XML reader.
		/// </summary>
		private readonly CustomNodeReader behaviourDataXmlReader = 
			new CustomNodeReader(_CommonDataBehaviourDataXmlNodeName);

		/// <summary>
		/// The behaviour data XML reader provider.
		/// </summary>
		private CustomNodeReader.StaticReaderProviderFromName behaviourDataXmlReaderProvider 
			= null;

		/// <summary>
		/// The custom data XML reader.
		/// </summary>
		private readonly CustomNodeReader customDataXmlReader = 
			new CustomNodeReader(_CustomDataXmlNodeName);

		/// <summary>
		/// The custom data XML reader provider.
		/// </summary>
		private CustomNodeReader.StaticReaderProviderFromName customDataXmlReaderProvider 
			= null;

		#endregion

		#region Command tool.

		/// <summary>The internal sender tools.</summary>
		private readonly InternalSenderTool internalSenderTool = null;

		/// <summary>The command tool customers.</summary>
		private readonly System.Collections.Generic.IList<ICommandToolCustomer> 
			commandToolCustomers = 
			new System.Collections.Generic.List<ICommandToolCustomer>();

		#endregion

		#endregion
	}

	#endregion // CommandBase
}
