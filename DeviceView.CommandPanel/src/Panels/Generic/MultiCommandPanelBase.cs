/*
 * Builds a Windows Forms panel that hosts several child command panels and configures them from an
 * XML file. The constructor chains one CustomNodeReader per element: MultiCommandPanelDescription
 * at the root, with CommandPanelDescriptions holding CommandPanelDescription entries, and
 * BehaviourData holding InterfaceData. Each reader's RootRead event calls a load method. Those
 * methods bind the title, enabled and visible state to parameter attributes in both directions,
 * and they look up, initialize and configure the child panels by id. Child activation changes are
 * forwarded into IsActive. SetPropertyValue is the external command entry, and Release unhooks the
 * children this panel initialized, and its attributes, once.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Globalization;

using ArchitectureLayer.Architecture;

using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Attributes;

using GUILibraryInterfaces.BaseClassContainer;
using GUILibraryInterfaces.FunctionalPanel;

using KernelInterfaces.Techno;

using System.Xml;

using Tools.Xml;


namespace DeviceView.CommandPanel.Panels.Generic
{
	public class MultiCommandPanelBase : FunctionalPanel, IScreenContainer, ICommandPanel
	{
		/// <summary>
		/// Function names used only to build debug messages, so a failure report names the member
		/// that raised it.
		/// </summary>
		private const string _FunctionNameEnabledAttributeValueChanged = "EnabledAttributeValueChanged";
		private const string _FunctionNameEnabledAttribute = "EnabledAttribute";
		private const string _FunctionNameVisibleAttributeValueChanged = "VisibleAttributeValueChanged";
		private const string _FunctionNameVisibleAttribute = "VisibleAttribute";
		private const string _FunctionNameLoadConfiguration = "LoadConfiguration";
		private const string _FunctionNameRelease = "Release";
		private const string _FunctionNameSetPropertyValue = "SetPropertyValue";
		private const string _FunctionNameLoadRootDataConfiguration = "LoadRootDataConfiguration";
		private const string _FunctionNameLoadCommandPanelConfigurationData = "LoadCommandPanelConfigurationData";
		private const string _FunctionNameLoadBehaviourDataInterfaceDataConfiguration = "LoadBehaviourDataInterfaceDataConfiguration";
		private const string _FunctionNameGetAttribute = "GetAttribute";

		private const string _ParameterNameConfigurationReader = "configurationReader";

		/// <summary>
		/// Message formats: {0} is the type name, {1} the function name, and the remaining slots
		/// hold the parameter, path, id or types involved.
		/// </summary>
		private const string _ErrorMsgParameterCanNotBeNull = "{0}-{1} : parameter \"{2}\" can not be null.";
		private const string _ErrorMsgCanNotFindAttribute = "{0}-{1} : can not find the attribute \"{2}\".";
		private const string _ErrorMsgCanNotGetValueTypeFromAttribute = "{0}-{1} : can not get a \"{2}\" value type from the attribute \"{3}\".";
		private const string _ErrorMsgIsAlreadyReleased = "{0}-{1} : command panel \"{2}\" is already released.";
		private const string _ErrorMsgPropertyHasBadType = "{0}-{1} : the given property value for \"{2}\" has the bad type \"{3}\" : type \"{4}\" is expected.";
		private const string _ErrorMsgNoConfigurationReader = "{0}-{1} : no configuration reader has been provided. Use \"ConfigurationXmlReader\" accessor to provide one.";
		private const string _ErrorMsgCanNotGetCommandPanel = "{0}-{1} : can not get the command panel of id \"{2}\".";
		private const string _ErrorMsgInvalidCommandPanelId = "{0}-{1} : invalid command panel id : \"{2}\".";
		private const string _ErrorMsgCanNotRetrieveParametersManagerFromPath = "{0}-{1} : can not retrieve the parameters manager from attribute path \"{2}\".";
		private const string _ErrorMsgCanNotRetrieveParametersManagerFromId = "{0}-{1} : can not retrieve the parameters manager with id \"{2}\".";
		private const string _ErrorMsgCanNotRetrieveAttributeRelativePathFromFullPath = "{0}-{1} : can not retrieve the attribute relative path from full path \"{2}\".";
		private const string _ErrorMsgCanNotRetrieveAttributeFromFullPath = "{0}-{1} : can not retrieve the attribute with full path \"{2}\".";
		private const string _ErrorMsgCanNotGetCommandPanelConfigurationFileFullPath = "{0}-{1} : can not get the configuration file full path for the command panel \"{2}\".";

		/// <summary>
		/// The order below matters. The readers exist before the providers that wrap them, the
		/// providers exist before they are registered as children, and rootXmlReaderProvider exists
		/// before ConfigurationXmlReader is assigned, because that setter calls SetReader on it.
		/// </summary>
		protected MultiCommandPanelBase()
			: base()
		{
			// Starting state: empty title, disabled, hidden, no owner, neither initialized nor
			// released.
			this.title									= string.Empty;
			this.titleAttribute							= null;
			this.titleChangedFromAttribute				= false;

			this.enabled								= false;
			this.enabledAttribute						= null;
			this.enabledChangedFromAttribute			= false;

			this.visible								= false;
			this.visibleAttribute						= null;
			this.visibleChangedFromAttribute			= false;

			this.architectureElementOwner				= null;
			this.isInitialized							= false;
			this.isReleased								= false;

			// Descriptors are keyed by panel id, while the list keeps the panels in the order
			// their descriptions were read.
			this.commandPanelDescriptors				= new Dictionary<string, CommandPanelDescripor>();
			this.commandPanels							= new List<ICommandPanel>();
			this.commandPanelDescriptorTools			= new CommandPanelDescriptorTools();
			this.isActive								= false;

			this.configurationXmlReader					= null;
			// Each reader is built for one XML element name.
			this.rootXmlReader							= new CustomNodeReader(_RootXmlNodeName);
			this.rootXmlReaderProvider					= null;
			this.behaviourDataXmlReader					= new CustomNodeReader(_BehaviourDataXmlNodeName);
			this.behaviourDataXmlReaderProvider			= null;
			this.behaviourDataInterfaceDataXmlReader	= new CustomNodeReader(_BehaviourDataInterfaceDataXmlNodeName);
			this.behaviourDataInterfaceDataXmlReaderProvider = null;
			this.commandPanelDescriptionsXmlReader		= new CustomNodeReader(_CommandPanelDescriptionsXmlNodeName);
			this.commandPanelDescriptionsXmlReaderProvider = null;
			this.commandPanelDescriptionXmlReader		= new CustomNodeReader(_CommandPanelDescriptionsCommandPanelDescriptionXmlNodeName);
			this.commandPanelDescriptionXmlReaderProvider = null;

			this.components								= null;

			//
			// Required for Windows Form Designer support
			//
			this.InitializeComponent();

			// Descriptors resolve child panels through this delegate. It must be set before any
			// descriptor's CommandPanel is read, or the tools object calls a null delegate and
			// throws NullReferenceException.
			this.commandPanelDescriptorTools.GetPanelDelegate = GetPanel;

			// Each provider pairs a reader with the node name it answers to, so a parent reader
			// can hand that element to it.
			this.rootXmlReaderProvider = new CustomNodeReader.StaticReaderProviderFromName(this.RootXmlReader, _RootXmlNodeName);
			this.commandPanelDescriptionsXmlReaderProvider = new CustomNodeReader.StaticReaderProviderFromName(this.CommandPanelDescriptionsXmlReader,
				_CommandPanelDescriptionsXmlNodeName);
			this.behaviourDataXmlReaderProvider = new CustomNodeReader.StaticReaderProviderFromName(this.behaviourDataXmlReader,
				_BehaviourDataXmlNodeName);
			this.behaviourDataInterfaceDataXmlReaderProvider = new CustomNodeReader.StaticReaderProviderFromName(this.behaviourDataInterfaceDataXmlReader,
				_BehaviourDataInterfaceDataXmlNodeName);
			this.commandPanelDescriptionXmlReaderProvider = new CustomNodeReader.StaticReaderProviderFromName(this.CommandPanelDescriptionXmlReader,
				_CommandPanelDescriptionsCommandPanelDescriptionXmlNodeName);

			// This builds the tree: root to CommandPanelDescriptions to CommandPanelDescription,
			// and root to BehaviourData to InterfaceData.
			RootXmlReader.RegisterChildReader(this.commandPanelDescriptionsXmlReaderProvider);
			RootXmlReader.RegisterChildReader(this.behaviourDataXmlReaderProvider);
			this.commandPanelDescriptionsXmlReader.RegisterChildReader(this.commandPanelDescriptionXmlReaderProvider);
			this.behaviourDataXmlReader.RegisterChildReader(this.behaviourDataInterfaceDataXmlReaderProvider);

			// This makes the root reader the entry point used by LoadConfiguration(XmlReader), and
			// it points the root provider at the same reader.
			this.ConfigurationXmlReader = RootXmlReader;
			// RootRead on each reader runs the matching load method with the XmlReader. The
			// handlers read XML attributes through its indexer.
			this.RootXmlReader.RootRead += LoadRootDataConfiguration;
			this.commandPanelDescriptionsXmlReader.RootRead += LoadCommandPanelsConfigurationData;
			this.CommandPanelDescriptionXmlReader.RootRead += LoadCommandPanelConfigurationData;
			this.behaviourDataInterfaceDataXmlReader.RootRead += LoadBehaviourDataInterfaceDataConfiguration;
		}

		/// <summary>
		/// Detaches the four RootRead handlers that the constructor attached.
		/// </summary>
		~MultiCommandPanelBase()
		{
			this.RootXmlReader.RootRead -= LoadRootDataConfiguration;
			this.commandPanelDescriptionsXmlReader.RootRead -= LoadCommandPanelsConfigurationData;
			this.CommandPanelDescriptionXmlReader.RootRead -= LoadCommandPanelConfigurationData;
			this.behaviourDataInterfaceDataXmlReader.RootRead -= LoadBehaviourDataInterfaceDataConfiguration;
		}

		#region Others

		/// <summary>
		/// Read-only wrapper over the live list. Callers see later loads but cannot add or remove
		/// panels.
		/// </summary>
		protected IList<ICommandPanel> CommandPanels
		{
			get { return this.commandPanels.AsReadOnly(); }
		}

		/// <summary>
		/// Taken from the "KERNEL" property each time. The `as` cast yields null when the property
		/// is not an IKernel, and every caller then dereferences it, so the kernel must be set
		/// before configuration is loaded.
		/// </summary>
		protected IKernel Kernel
		{
			get { return GetPropertyValue("KERNEL") as IKernel; }
		}

		protected IArchitectureElement ArchitectureElementOwner
		{
			get	{ return this.architectureElementOwner; }
			set	{ this.architectureElementOwner = value; }
		}

		/// <summary>
		/// Splits the full path into a first node, which is the id of a parameters manager
		/// registered with the kernel, and the rest, which is the attribute path inside that
		/// manager. Each failure step leaves the result null and reports through Debug.Fail or
		/// Debug.Assert, which act only in debug builds. Callers therefore always get either an
		/// IAttribute or null.
		/// </summary>
		protected IAttribute GetAttribute(string attributeFullPath)
		{
			IAttribute result = null;
			string firstNode = ElementPath._GetFirstNode(attributeFullPath);
			if (!string.IsNullOrEmpty(firstNode))
			{
				// ContainsElement is checked first, so an unknown manager id yields null instead
				// of reaching GetElement.
				if (this.Kernel.ElementsProvider.ContainsElement(firstNode))
				{
					ParametersManager.Architecture.ParametersManagerBrick parametersManager = this.Kernel.ElementsProvider.GetElement<ParametersManager.Architecture.ParametersManagerBrick>(firstNode);
					if (parametersManager != null)
					{
						string attributeRelativePath = ElementPath._RemoveFirstNode(attributeFullPath);
						if (!string.IsNullOrEmpty(attributeRelativePath))
						{
							// The `as` cast turns an element that exists but is not an IAttribute
							// into null.
							result = parametersManager.GetElement(attributeRelativePath) as IAttribute;
							System.Diagnostics.Debug.Assert(result != null,
								string.Format(CultureInfo.InvariantCulture, _ErrorMsgCanNotRetrieveAttributeFromFullPath,
									this.GetType().FullName, _FunctionNameGetAttribute, attributeFullPath));
						}
						else
						{
							System.Diagnostics.Debug.Fail(
								string.Format(CultureInfo.InvariantCulture, _ErrorMsgCanNotRetrieveAttributeRelativePathFromFullPath,
									this.GetType(), _FunctionNameGetAttribute, attributeFullPath));
						}
					}
					else
					{
						System.Diagnostics.Debug.Fail(
							string.Format(CultureInfo.InvariantCulture, _ErrorMsgCanNotRetrieveParametersManagerFromId,
								this.GetType(), _FunctionNameGetAttribute, firstNode));
					}
				}
				else
				{
					System.Diagnostics.Debug.Fail(
						string.Format(CultureInfo.InvariantCulture, _ErrorMsgCanNotRetrieveParametersManagerFromId,
							this.GetType(), _FunctionNameGetAttribute, firstNode));
				}
			}
			else
			{
				System.Diagnostics.Debug.Fail(
					string.Format(CultureInfo.InvariantCulture, _ErrorMsgCanNotRetrieveParametersManagerFromPath,
						this.GetType(), _FunctionNameGetAttribute, attributeFullPath));
			}

			return result;
		}

		#region Overridden methods

		/// <summary>
		/// The setter raises ActivatedChanged only on a real change. Reporting the same state twice
		/// fires once.
		/// </summary>
		protected bool IsActive
		{
			get { return this.isActive; }
			set
			{
				if (IsActive != value)
				{
					this.isActive = value;
					this.OnActivatedChanged();
				}
			}
		}

		/// <summary>
		/// Listeners receive the state after it is stored, so IsActive and the argument agree.
		/// </summary>
		protected virtual void OnActivatedChanged()
		{
			if (this.ActivatedChanged != null)
			{
				this.ActivatedChanged(IsActive);
			}
		}

		#endregion

		#endregion

		#region Specific loading methods

		#region Others

		/// <summary>
		/// The schema path is resolved through the kernel with a null owner element, unlike child
		/// configuration paths, which use ArchitectureElementOwner.
		/// </summary>
		protected virtual string ConfigurationXsdFilePath
		{
			get
			{
				return this.Kernel.GetFullAbsoluteDataPath(null, _CommandPanelConfigurationXsdPath);
			}
		}

		/// <summary>
		/// This method must be surcharged to access specific configuration element.
		/// </summary>
		/// <param name="configurationFilePath"></param>
		public virtual void LoadConfiguration(string configurationFilePath)
		{
			// Opens a reader over the file with the schema path, moves it onto its first node, and
			// passes it to the reader tree. The using block disposes it even if loading throws.
			string configurationXsdPath = this.ConfigurationXsdFilePath;
			using (XmlReader configurationReader = Reading.CreateXmlReaderFromFile(configurationFilePath, true, true, configurationXsdPath))
			{
				configurationReader.Read();
				LoadConfiguration(configurationReader);
				configurationReader.Close();
			}
		}

		/// <summary>
		/// Debug.Assert acts only in debug builds. In release, a null argument or a missing
		/// ConfigurationXmlReader reaches the Read call unchecked.
		/// </summary>
		protected virtual void LoadConfiguration(XmlReader configurationReader)
		{
			System.Diagnostics.Debug.Assert(configurationReader != null,
				string.Format(CultureInfo.InvariantCulture, _ErrorMsgParameterCanNotBeNull,
					this.GetType(), _FunctionNameLoadConfiguration, _ParameterNameConfigurationReader));
			System.Diagnostics.Debug.Assert(this.ConfigurationXmlReader != null,
				string.Format(CultureInfo.InvariantCulture, _ErrorMsgNoConfigurationReader,
				this.GetType(), _FunctionNameLoadConfiguration));
			// The reader tree walks the document and raises RootRead on each reader whose element
			// it meets, which runs the load methods wired in the constructor.
			this.ConfigurationXmlReader.Read(configurationReader);
		}

		#endregion

		#region Root general data

		/// <summary>
		/// The title binding is optional. Without titleAttributeFullPath the title keeps its
		/// current value and any earlier binding stays in place.
		/// </summary>
		protected virtual void LoadRootDataConfiguration(XmlReader configurationReader)
		{
			// Loading of the title data using title attribute.
			string titleAttributeFullPath = configurationReader[_RootTitleXmlAttributeName];
			if (!String.IsNullOrEmpty(titleAttributeFullPath))
			{
				// GetAttribute returns null for an unresolvable path. Assigning null still unbinds
				// a previous title attribute, and the assert then reports the path.
				IAttribute titleAttribute = GetAttribute(titleAttributeFullPath);
				this.TitleAttribute = titleAttribute;
				System.Diagnostics.Debug.Assert(titleAttribute != null, string.Format(CultureInfo.InvariantCulture, _ErrorMsgCanNotFindAttribute,
					this.GetType().FullName, _FunctionNameLoadRootDataConfiguration, titleAttributeFullPath));
			}
		}

		#endregion

		#region Behaviour interface data

		/// <summary>
		/// The enabled and visible bindings are independent and each is optional. Either one, both
		/// or neither may be set by one InterfaceData element.
		/// </summary>
		protected virtual void LoadBehaviourDataInterfaceDataConfiguration(XmlReader configurationReader)
		{
			// Loading of the enabled state data using enabled attribute.
			string enabledAttributeFullPath = configurationReader[_BehaviourDataInterfaceDataEnabledAttributeFullPathXmlAttributeName];
			if (!String.IsNullOrEmpty(enabledAttributeFullPath))
			{
				IAttribute enabledAttribute = GetAttribute(enabledAttributeFullPath);
				this.EnabledAttribute = enabledAttribute;
				System.Diagnostics.Debug.Assert(enabledAttribute != null, string.Format(CultureInfo.InvariantCulture, _ErrorMsgCanNotFindAttribute,
					this.GetType().FullName, _FunctionNameLoadBehaviourDataInterfaceDataConfiguration, enabledAttributeFullPath));
			}

			// Loading of the visible state data using visible attribute.
			string visibleAttributeFullPath = configurationReader[_BehaviourDataInterfaceDataVisibleAttributeFullPathXmlAttributeName];
			if (!String.IsNullOrEmpty(visibleAttributeFullPath))
			{
				IAttribute visibleAttribute = GetAttribute(visibleAttributeFullPath);
				this.VisibleAttribute = visibleAttribute;
				System.Diagnostics.Debug.Assert(visibleAttribute != null, string.Format(CultureInfo.InvariantCulture, _ErrorMsgCanNotFindAttribute,
					this.GetType().FullName, _FunctionNameLoadBehaviourDataInterfaceDataConfiguration, visibleAttributeFullPath));
			}
		}

		#endregion

		#region Command panels data

		/// <summary>
		/// Runs for the CommandPanelDescriptions element and clears both collections, so loading a
		/// configuration again rebuilds the child set instead of appending to it.
		/// </summary>
		protected virtual void LoadCommandPanelsConfigurationData(XmlReader configurationReader)
		{
			this.commandPanelDescriptors.Clear();
			this.commandPanels.Clear();
		}

		/// <summary>
		/// For each CommandPanelDescription this resolves the panel by id through the descriptor,
		/// which calls GetPanel. Only a panel that is not yet initialized is initialized and
		/// configured here, and only such a panel is marked IsManaged. Release later frees the
		/// panels marked IsManaged and leaves panels initialized elsewhere alone.
		/// </summary>
		protected virtual void LoadCommandPanelConfigurationData(XmlReader configurationReader)
		{
			string commandPanelId = configurationReader[_CommandPanelDescriptionsCommandPanelDescriptionCommandIdXmlAttributeName];
			if (!string.IsNullOrEmpty(commandPanelId))
			{
				CommandPanelDescripor commandPanelDescripor = new CommandPanelDescripor(commandPanelId, this.commandPanelDescriptorTools);
				commandPanelDescripor.IsManaged = false;

				string commandPanelConfigurationPath = configurationReader[_CommandPanelDescriptionsCommandPanelDescriptionCommandConfigurationFilePathXmlAttributeName];
				ICommandPanel commandPanel = commandPanelDescripor.CommandPanel;
				if (commandPanel != null)
				{
					if (!commandPanel.IsInitialized)
					{
						commandPanelDescripor.IsManaged = true;
						commandPanel.Initialize();

						// A missing configurationFilePath is reported in debug builds. The panel
						// stays initialized but unconfigured and is still added below.
						bool commandPanelFullPathIsSet = !string.IsNullOrEmpty(commandPanelConfigurationPath);
						if (commandPanelFullPathIsSet)
						{
							// The relative path is resolved against ArchitectureElementOwner, so
							// the ARCHITECTURE_ELEMENT_OWNER property should be set before
							// CONFIGURE. If the kernel returns an empty path, configuration is
							// skipped without a report.
							string absoluteCommandPanelConfigurationPath = this.Kernel.GetFullAbsoluteDataPath(this.ArchitectureElementOwner, commandPanelConfigurationPath);
							commandPanelFullPathIsSet = !string.IsNullOrEmpty(absoluteCommandPanelConfigurationPath);
							if (commandPanelFullPathIsSet)
							{
								commandPanel.LoadConfiguration(absoluteCommandPanelConfigurationPath);
							}
						}
						else
						{
							System.Diagnostics.Debug.Fail(
								string.Format(CultureInfo.InvariantCulture, _ErrorMsgCanNotGetCommandPanelConfigurationFileFullPath,
									this.GetType().FullName, _FunctionNameLoadCommandPanelConfigurationData, commandPanelDescripor.CommandPanelId));
						}
					}
					// Every resolved panel is added, managed or not. With a duplicate id, for
					// example two descriptions with id "A", the list holds the panel twice while
					// the dictionary keeps only the last descriptor.
					this.commandPanels.Add(commandPanel);
					this.commandPanelDescriptors[commandPanelId] = commandPanelDescripor;
					// A child's activation change is copied into this panel's IsActive by
					// CommandPanelActivatedChangeHandler.
					commandPanel.ActivatedChanged += CommandPanelActivatedChangeHandler;
					// Each child starts disabled, whatever state its own configuration gave it.
					commandPanel.Enabled = false;
				}
				else
				{
					System.Diagnostics.Debug.Fail(
						string.Format(CultureInfo.InvariantCulture, _ErrorMsgCanNotGetCommandPanel,
							this.GetType().FullName, _FunctionNameLoadCommandPanelConfigurationData, commandPanelDescripor.CommandPanelId));
				}
			}
			else
			{
				System.Diagnostics.Debug.Fail(
					string.Format(CultureInfo.InvariantCulture, _ErrorMsgInvalidCommandPanelId,
						this.GetType().FullName, _FunctionNameLoadCommandPanelConfigurationData, commandPanelId));
			}
		}

		#endregion

		#endregion

		#region Title

		/// <summary>
		/// The setter swaps the ValueChanged subscription from the old attribute to the new one,
		/// then copies the attribute's string into Title. The flag is set during that copy so
		/// UpdateTitleAttribute does not write the same value back. Assigning null only unbinds,
		/// and Title keeps its last value.
		/// </summary>
		protected IAttribute TitleAttribute
		{
			get { return this.titleAttribute; }
			set
			{
				if (this.titleAttribute != null)
				{
					this.titleAttribute.ValueChanged -= TitleAttributeValueChanged;
				}

				this.titleAttribute = value;

				if (this.titleAttribute != null)
				{
					this.titleAttribute.ValueChanged += TitleAttributeValueChanged;
					this.titleChangedFromAttribute = true;
					this.Title = this.titleAttribute.AsString();
					this.titleChangedFromAttribute = false;
				}
			}
		}

		#region Overridable methods

		/// <summary>
		/// Pushes a local title change into the bound attribute. Passing this as the sender lets
		/// TitleAttributeValueChanged ignore the notification the write causes.
		/// </summary>
		protected virtual void UpdateTitleAttribute()
		{
			if (this.titleAttribute != null)
			{
				if (!this.titleChangedFromAttribute)
				{
					// Updates the attribute only if necessary.
					this.titleAttribute.ChangeFromString(this, this.Title);
				}
			}
		}

		/// <summary>
		/// Empty hook for derived panels to show the new title.
		/// </summary>
		protected virtual void UpdateTitleInterface()
		{
		}

		/// <summary>
		/// Order: the interface is updated first, then the attribute, and listeners are notified
		/// last with the stored title.
		/// </summary>
		protected virtual void OnTitleChanged(EventArgs eventArguments)
		{
			this.UpdateTitleInterface();
			this.UpdateTitleAttribute();
			if (this.TitleChanged != null)
			{
				this.TitleChanged(this.title);
			}
		}

		#endregion

		#region Event response

		#endregion

		#region Closing methods

		#endregion

		#endregion

		#region Enabled

		/// <summary>
		/// The value is stored in this class's own field, and OnEnabledChanged runs only when the
		/// value really changes.
		/// </summary>
		public virtual bool Enabled
		{
			get { return this.enabled; }
			set
			{
				bool enabledValueIsChanged = Enabled != value;
				if (enabledValueIsChanged)
				{
					this.enabled = value;
					this.OnEnabledChanged(new EventArgs());
				}
			}
		}

		#region Over ridable methods

		/// <summary>
		/// The attribute's string is parsed with bool.TryParse, which accepts "True" or "false" in
		/// any case, with surrounding spaces. A value such as "1" fails. Enabled is then left
		/// unchanged, but the ValueChanged subscription stays active.
		/// </summary>
		protected IAttribute EnabledAttribute
		{
			get { return this.enabledAttribute; }
			set
			{
				if (this.enabledAttribute != null)
				{
					this.enabledAttribute.ValueChanged -= EnabledAttributeValueChanged;
				}

				this.enabledAttribute = value;

				if (this.enabledAttribute != null)
				{
					this.enabledAttribute.ValueChanged += EnabledAttributeValueChanged;
					bool convertionIsSuccessful = bool.TryParse(this.enabledAttribute.AsString(), out bool newValue);
					if (convertionIsSuccessful)
					{
						this.enabledChangedFromAttribute = true;
						this.Enabled = newValue;
						this.enabledChangedFromAttribute = false;
					}
					else
					{
						System.Diagnostics.Debug.Fail(
							string.Format(CultureInfo.InvariantCulture, _ErrorMsgCanNotGetValueTypeFromAttribute,
								this.GetType().FullName, _FunctionNameEnabledAttribute, typeof(bool), this.enabledAttribute.Path));
					}
				}
			}
		}

		/// <summary>
		/// Enabled.ToString() yields "True" or "False". That is skipped while the flag marks a
		/// change that came from the attribute itself, which avoids a write-back loop.
		/// </summary>
		protected virtual void UpdateEnabledAttribute()
		{
			if (this.enabledAttribute != null)
			{
				if (!this.enabledChangedFromAttribute)
				{
					string newValue = Enabled.ToString();
					this.enabledAttribute.ChangeFromString(this, newValue);
				}
			}
		}

		/// <summary>
		/// Empty hook for derived panels to apply the enabled state to their controls.
		/// </summary>
		protected virtual void UpdateEnabledInterface()
		{
		}

		/// <summary>
		/// Unlike the title, no public event is raised for an enabled change.
		/// </summary>
		protected virtual void OnEnabledChanged(EventArgs eventArguments)
		{
			this.UpdateEnabledInterface();
			this.UpdateEnabledAttribute();
		}

		#endregion

		#region Event response

		#endregion

		#region Closing methods

		#endregion

		#endregion

		#region Visible brick control

		//
		// Visible
		//

		public virtual bool Visible
		{
			// Visible works like Enabled: it is stored in its own field, and OnVisibleChanged runs
			// only when the value changes.
			get { return this.visible; }
			set
			{
				bool visibleValueIsChanged = Visible != value;
				if (visibleValueIsChanged)
				{
					this.visible = value;
					this.OnVisibleChanged(new EventArgs());
				}
			}
		}

		#region Overridable methods

		/// <summary>
		/// Same binding rules as EnabledAttribute: the old subscription is swapped for the new one,
		/// the value is parsed with bool.TryParse, and a parse failure leaves Visible unchanged
		/// while keeping the subscription.
		/// </summary>
		protected IAttribute VisibleAttribute
		{
			get { return this.visibleAttribute; }
			set
			{
				if (this.visibleAttribute != null)
				{
					this.visibleAttribute.ValueChanged -= VisibleAttributeValueChanged;
				}

				this.visibleAttribute = value;

				if (this.visibleAttribute != null)
				{
					this.visibleAttribute.ValueChanged += VisibleAttributeValueChanged;
					bool convertionIsSuccessful = bool.TryParse(this.visibleAttribute.AsString(), out bool newValue);
					if (convertionIsSuccessful)
					{
						this.visibleChangedFromAttribute = true;
						this.Visible = newValue;
						this.visibleChangedFromAttribute = false;
					}
					else
					{
						System.Diagnostics.Debug.Fail(
							string.Format(CultureInfo.InvariantCulture, _ErrorMsgCanNotGetValueTypeFromAttribute,
								this.GetType().FullName, _FunctionNameVisibleAttribute, typeof(bool), this.visibleAttribute.Path));
					}
				}
			}
		}

		/// <summary>
		/// Writes "True" or "False" to the attribute, except while the current change came from the
		/// attribute.
		/// </summary>
		protected virtual void UpdateVisibleAttribute()
		{
			if (this.visibleAttribute != null)
			{
				if (!this.visibleChangedFromAttribute)
				{
					string newValue = Visible.ToString();
					this.visibleAttribute.ChangeFromString(this, newValue);
				}
			}
		}

		/// <summary>
		/// Empty hook for derived panels to apply the visible state to their controls.
		/// </summary>
		protected virtual void UpdateVisibleInterface()
		{
		}

		/// <summary>
		/// Order: the interface first, then the attribute. No public event is raised.
		/// </summary>
		protected virtual void OnVisibleChanged(EventArgs eventArguments)
		{
			this.UpdateVisibleInterface();
			this.UpdateVisibleAttribute();
		}

		#endregion

		#region Event response

		#endregion

		#region Closing methods

		#endregion

		#endregion

		#region Event response

		/// <summary>
		/// Changes this instance wrote itself arrive with sender == this and are ignored. Changes
		/// from elsewhere, including another panel bound to the same attribute, are copied in with
		/// the flag set so they are not written back.
		/// </summary>
		private void TitleAttributeValueChanged(object sender, IAttribute attribute)
		{
			if (sender != this)
			{
				// If the new value does not come from the same instance (could come from the same attribute of another instance).
				this.titleChangedFromAttribute = true;
				this.Title = attribute.AsString();
				this.titleChangedFromAttribute = false;
			}
		}

		/// <summary>
		/// A string that does not parse as a boolean leaves Enabled unchanged. The failure message
		/// names the path of this panel's bound attribute.
		/// </summary>
		private void EnabledAttributeValueChanged(object sender, IAttribute attribute)
		{
			if (sender != this)
			{
				// If the new value does not come from the same instance (could come from the same attribute of another instance).
				bool convertionIsSuccessful = bool.TryParse(attribute.AsString(), out bool newValue);
				if (convertionIsSuccessful)
				{
					this.enabledChangedFromAttribute = true;
					this.Enabled = newValue;
					this.enabledChangedFromAttribute = false;
				}
				else
				{

					System.Diagnostics.Debug.Fail(
						string.Format(CultureInfo.InvariantCulture, _ErrorMsgCanNotGetValueTypeFromAttribute,
							this.GetType().FullName, _FunctionNameEnabledAttributeValueChanged, typeof(bool), this.enabledAttribute.Path));
				}
			}
		}

		/// <summary>
		/// Same filtering and parsing as EnabledAttributeValueChanged, applied to Visible.
		/// </summary>
		private void VisibleAttributeValueChanged(object sender, IAttribute attribute)
		{
			if (sender != this)
			{
				// If the new value does not come from the same instance (could come from the same attribute of another instance).
				bool convertionIsSuccessful = bool.TryParse(attribute.AsString(), out bool newValue);
				if (convertionIsSuccessful)
				{
					this.visibleChangedFromAttribute = true;
					this.Visible = newValue;
					this.visibleChangedFromAttribute = false;
				}
				else
				{

					System.Diagnostics.Debug.Fail(
						string.Format(CultureInfo.InvariantCulture, _ErrorMsgCanNotGetValueTypeFromAttribute,
							this.GetType().FullName, _FunctionNameVisibleAttributeValueChanged, typeof(bool), this.visibleAttribute.Path));
				}
			}
		}

		/// <summary>
		/// The child that reported last decides the state. If child A reports true and then child B
		/// reports false, IsActive ends as false even though A never reported a change.
		/// </summary>
		protected virtual void CommandPanelActivatedChangeHandler(bool activated)
		{
			this.IsActive = activated;
		}

		#endregion

		#region 

		/// <summary>
		/// propertyHandled set to true means "also forward to the base class".
		/// ARCHITECTURE_ELEMENT_OWNER and every unknown name reach base.SetPropertyValue.
		/// INITIALIZE, RELEASE and CONFIGURE are consumed here.
		/// </summary>
		public override void SetPropertyValue(string propertyName, object propertyValue)
		{
			bool propertyHandled = true;
			switch (propertyName)
			{
				// The value must be an IArchitectureElement. A null or wrongly typed value leaves
				// the owner unchanged and is reported only in debug builds.
				case _ArchitectureElementOwnerGuiPropertyId:
					{
						if (propertyValue != null)
						{
							if (propertyValue is IArchitectureElement)
							{
								this.ArchitectureElementOwner = (IArchitectureElement)propertyValue;
							}
							else
							{
								System.Diagnostics.Debug.Fail(
									string.Format(CultureInfo.InvariantCulture, _ErrorMsgPropertyHasBadType,
										this.GetType().FullName, _FunctionNameSetPropertyValue,
										_ArchitectureElementOwnerGuiPropertyId, propertyValue.GetType().FullName, typeof(IArchitectureElement).FullName));
							}
						}
						else
						{
							System.Diagnostics.Debug.Fail(
								string.Format(CultureInfo.InvariantCulture, _ErrorMsgParameterCanNotBeNull,
									this.GetType().FullName, _FunctionNameSetPropertyValue, _ArchitectureElementOwnerGuiPropertyId ));
						}
					}
					break;
				// Initialize is virtual and does nothing at this level. Derived panels supply the
				// work.
				case _InitializeGuiPropertyId:
					{
						this.Initialize();
						propertyHandled = false;
					}
					break;
				// Release reports a second call in debug builds instead of releasing twice.
				case _ReleaseGuiPropertyId:
					{
						this.Release();
						propertyHandled = false;
					}
					break;
				// The value is a configuration file path and is loaded through the file overload,
				// which validates against ConfigurationXsdFilePath.
				case _ConfigureGuiPropertyId:
					{
						if (propertyValue != null)
						{
							if (propertyValue is string)
							{
								this.LoadConfiguration((string)propertyValue);
							}
							else
							{
								System.Diagnostics.Debug.Fail(
									string.Format(CultureInfo.InvariantCulture, _ErrorMsgPropertyHasBadType,
										this.GetType().FullName, _FunctionNameSetPropertyValue, 
										_ConfigureGuiPropertyId, propertyValue.GetType().FullName, typeof(string).FullName));
							}
						}
						else
						{
							System.Diagnostics.Debug.Fail(
								string.Format(CultureInfo.InvariantCulture, _ErrorMsgParameterCanNotBeNull,
									this.GetType().FullName, _FunctionNameSetPropertyValue, _ConfigureGuiPropertyId));
						}
						propertyHandled = false;
					}
					break;
			}

			if (propertyHandled)
			{
				base.SetPropertyValue(propertyName, propertyValue);
			}
		}

		#endregion

		#region ICommandPanel Members

		/// <summary>
		/// The comparison is ordinal string inequality. Assigning the same text does nothing, while
		/// null against the initial empty string counts as a change.
		/// </summary>
		public string Title
		{
			get
			{
				return this.title;
			}

			set
			{
				bool titleValueIsChanged = Title != value;
				if (titleValueIsChanged)
				{
					this.title = value;
					OnTitleChanged(new EventArgs());
				}
			}
		}

		public event CommandPanelTitleChangeDelegate TitleChanged;

		/// <summary>
		/// The setter is protected, so only this class and derived classes record initialization.
		/// LoadCommandPanelConfigurationData reads this flag on children to decide whether to
		/// initialize them.
		/// </summary>
		public bool IsInitialized
		{
			get	{ return this.isInitialized; }
			protected set	{ this.isInitialized = value; }
		}

		public bool IsReleased
		{
			get
			{
				return this.isReleased;
			}

			protected set
			{
				this.isReleased = value;
			}
		}

		public virtual void Initialize()
		{
			// NOTHING TO DO.
		}

		/// <summary>
		/// Releases only the children this panel initialized, after detaching its activation
		/// handler from each one. It then unbinds the three attributes, which drops their
		/// ValueChanged subscriptions, and marks the panel as released. A second call does nothing
		/// beyond a debug report.
		/// </summary>
		public virtual void Release()
		{
			if (!this.IsReleased)
			{
				foreach (CommandPanelDescripor descripor in this.commandPanelDescriptors.Values)
				{
					if (descripor.IsManaged)
					{
						ICommandPanel commandPanel = descripor.CommandPanel;
						commandPanel.ActivatedChanged -= CommandPanelActivatedChangeHandler;
						commandPanel.Release();
					}
				}

				this.TitleAttribute = null;
				this.EnabledAttribute = null;
				this.VisibleAttribute = null;
				this.IsReleased = true;
			}
			else
			{
				System.Diagnostics.Debug.Fail(
					string.Format(CultureInfo.InvariantCulture, _ErrorMsgIsAlreadyReleased,
						this.GetType().FullName, _FunctionNameRelease, this.Title));
			}
		}

		/// <summary>
		/// The panel is its own control, so hosts can place it directly.
		/// </summary>
		public Control CommandPanelControl
		{
			get { return this; }
		}

		public event CommandPanelActivatedChangeDelegate ActivatedChanged;

		#endregion

		#region IScreenContainer Members

		/// <summary>
		/// Default: no work before release.
		/// </summary>
		public virtual void OnReadyToRelease()
		{
		}

		/// <summary>
		/// Default: always allows the screen to be released.
		/// </summary>
		public virtual bool RequestToReleaseScreen()
		{
			return true;
		}

		#endregion

		#region Configuration

		/// <summary>
		/// Gets the reader allowing configurations.
		/// </summary>
		/// <remarks>
		/// Used to configure a device parameter panel class.
		/// </remarks>
		protected CustomNodeReader ConfigurationXmlReader
		{
			get { return this.configurationXmlReader; }
			// The root provider is pointed at the same reader, so the entry reader and the root
			// provider never diverge.
			set
			{
				this.configurationXmlReader = value;
				this.rootXmlReaderProvider.SetReader(this.configurationXmlReader);
			}
		}

		/// <summary>
		/// The root element name is read from and written to the root provider.
		/// </summary>
		protected string CommandPanelConfigurationRootNodeName
		{
			get { return this.rootXmlReaderProvider.NodeName; }
			set { this.rootXmlReaderProvider.NodeName = value; }
		}

		protected CustomNodeReader RootXmlReader
		{
			get { return this.rootXmlReader; }
		}

		protected CustomNodeReader.IReaderProvider RootXmlReaderProvider
		{
			get { return this.rootXmlReaderProvider; }
		}

		protected CustomNodeReader BehaviourDataXmlReader
		{
			get { return this.behaviourDataXmlReader; }
		}

		protected CustomNodeReader BehaviourDataInterfaceDataXmlReader
		{
			get { return this.behaviourDataInterfaceDataXmlReader; }
		}

		protected CustomNodeReader CommandPanelDescriptionsXmlReader
		{
			get { return this.commandPanelDescriptionsXmlReader; }
		}

		protected CustomNodeReader CommandPanelDescriptionXmlReader
		{
			get { return this.commandPanelDescriptionXmlReader; }
		}

		#endregion

		#region Private access

		/// <summary>
		/// Adapter that lets a descriptor look up panels without holding this panel. GetPanel calls
		/// the delegate directly, so the delegate must be assigned first, as the constructor does.
		/// </summary>
		private class CommandPanelDescriptorTools : CommandPanelDescripor.ITools
		{
			public delegate IPanelContainer GetPanelDelegateDefinition(string thePanelId);

			private GetPanelDelegateDefinition getPanelDelegate = null;

			public GetPanelDelegateDefinition GetPanelDelegate
			{
				get { return this.getPanelDelegate; }
				set { this.getPanelDelegate = value; }
			}

			public IPanelContainer GetPanel(string thePanelId)
			{
				return this.getPanelDelegate(thePanelId);
			}
		}

		/// <summary>
		/// Holds one child's id and resolves its panel lazily. The first non-null lookup is cached.
		/// A null lookup is not cached, so the next access tries again.
		/// </summary>
		private class CommandPanelDescripor
		{
			private const string _FunctionNameCommandPanel = "CommandPanel";

			private const string _ErrorMsgCanNotGetCommandPanel = "{0}-{1} : can not get the command panel of id \"{2}\".";

			public interface ITools
			{
				IPanelContainer GetPanel(string thePanelId);
			}

			private ICommandPanel commandPanel;

			/// <summary>
			/// With null tools, CommandPanel returns null and no lookup is attempted.
			/// </summary>
			private readonly CommandPanelDescripor.ITools tools = null;
			private readonly string commandPanelId = null;
			private bool managed = false;

			public CommandPanelDescripor(string commandPanelId, ITools tools)
			{
				this.commandPanelId = commandPanelId;
				this.tools = tools;
			}

			public string CommandPanelId
			{
				get { return this.commandPanelId; }
			}

			public ICommandPanel CommandPanel
			{
				get
				{
					if (this.commandPanel == null)
					{
						if (this.tools != null)
						{
							// The `as` cast turns a container that is not an ICommandPanel into
							// null, which the caller then reports.
							this.commandPanel = this.tools.GetPanel(this.commandPanelId) as ICommandPanel;
							System.Diagnostics.Debug.Assert(this.commandPanel != null,
								string.Format(CultureInfo.InvariantCulture, _ErrorMsgCanNotGetCommandPanel,
									this.GetType().FullName, _FunctionNameCommandPanel, this.commandPanelId));
						}
					}
					return this.commandPanel;
				}
			}

			/// <summary>
			/// True only when the parent initialized this child. Release uses it to decide
			/// ownership.
			/// </summary>
			public bool IsManaged
			{
				get { return this.managed; }
				set { this.managed = value; }
			}
		}

		#endregion

		#region Constructors & destructors

		#endregion

		#region Properties

		#endregion

		#region Accessor/Mutator

		#endregion

		#region Externally visible methods

		#endregion

		#region Overridable methods

		#endregion

		#region Internal event response

		#endregion

		#region Private methods

		#endregion

		#region Attributes

		/// <summary>
		/// Maps each child's id to its descriptor. Only descriptors whose panel was resolved are
		/// stored.
		/// </summary>
		private readonly Dictionary<string, CommandPanelDescripor> commandPanelDescriptors;
		private readonly List<ICommandPanel> commandPanels;
		private readonly CommandPanelDescriptorTools commandPanelDescriptorTools;
		private bool isActive;

		/// <summary>
		/// The entry reader used by LoadConfiguration. It can be replaced through
		/// ConfigurationXmlReader.
		/// </summary>
		private CustomNodeReader configurationXmlReader;
		private readonly CustomNodeReader rootXmlReader;
		private readonly CustomNodeReader.StaticReaderProviderFromName rootXmlReaderProvider;
		private readonly CustomNodeReader behaviourDataXmlReader;
		private readonly CustomNodeReader.StaticReaderProviderFromName behaviourDataXmlReaderProvider;
		private readonly CustomNodeReader behaviourDataInterfaceDataXmlReader;
		private readonly CustomNodeReader.StaticReaderProviderFromName behaviourDataInterfaceDataXmlReaderProvider;
		private readonly CustomNodeReader commandPanelDescriptionsXmlReader;
		private readonly CustomNodeReader.StaticReaderProviderFromName commandPanelDescriptionsXmlReaderProvider;
		private readonly CustomNodeReader commandPanelDescriptionXmlReader;
		private readonly CustomNodeReader.StaticReaderProviderFromName commandPanelDescriptionXmlReaderProvider;

		/// <summary>
		/// Each *ChangedFromAttribute flag is true only while a value is being copied from its
		/// attribute. That is how each Update*Attribute method tells an incoming change from a
		/// local one.
		/// </summary>
		private string title = string.Empty;
		private IAttribute titleAttribute = null;
		private bool titleChangedFromAttribute = false;

		private bool enabled = false;
		private IAttribute enabledAttribute = null;
		private bool enabledChangedFromAttribute = false;

		private bool visible = false;
		private IAttribute visibleAttribute = null;
		private bool visibleChangedFromAttribute = false;

		/// <summary>
		/// Base element for resolving child configuration paths, set through the
		/// ARCHITECTURE_ELEMENT_OWNER property.
		/// </summary>
		private IArchitectureElement architectureElementOwner = null;
		private bool isInitialized = false;
		private bool isReleased = false;

		/// <summary>
		/// Contains all the control created at runtime by code and not definend
		/// with the winform designer
		/// </summary>
		private System.ComponentModel.IContainer components;

		#region Configuration

		#region Root

		/// <summary>
		/// Element and attribute names must match the XML file. The element names also decide which
		/// reader receives each node.
		/// </summary>
		private const string _RootXmlNodeName = "MultiCommandPanelDescription";

		private const string _RootTitleXmlAttributeName = "titleAttributeFullPath";

		#endregion

		#region Behaviour

		/// <summary>
		/// Source path of the configuration XML-Schema file.
		/// </summary>
		private const string _CommandPanelConfigurationXsdPath = @".\data\Schemas\DtmFmk\DeviceDomain\DeviceView\CommandPanel\Panels\Generic\MultiCommandPanelBaseConfigurationSchema.xsd";

		/// <summary>
		/// BehaviourData is only a container. Its InterfaceData child carries the enabled and
		/// visible attribute paths.
		/// </summary>
		private const string _BehaviourDataXmlNodeName = "BehaviourData";

		private const string _BehaviourDataInterfaceDataXmlNodeName = "InterfaceData";
		private const string _BehaviourDataInterfaceDataEnabledAttributeFullPathXmlAttributeName = "enabledAttributeFullPath";
		private const string _BehaviourDataInterfaceDataVisibleAttributeFullPathXmlAttributeName = "visibleAttributeFullPath";

		#endregion

		#region Command panels

		// Command panel descriptions
		private const string _CommandPanelDescriptionsXmlNodeName = "CommandPanelDescriptions";
		/// <summary>
		/// Each CommandPanelDescription gives a child id and an optional configuration file path,
		/// relative to the owner element.
		/// </summary>
		private const string _CommandPanelDescriptionsCommandPanelDescriptionXmlNodeName = "CommandPanelDescription";
		private const string _CommandPanelDescriptionsCommandPanelDescriptionCommandIdXmlAttributeName = "id";
		private const string _CommandPanelDescriptionsCommandPanelDescriptionCommandConfigurationFilePathXmlAttributeName = "configurationFilePath";

		#endregion

		#endregion

		#region GUI generic commands identifiers

		/// <summary>
		/// Property names accepted by SetPropertyValue. Callers outside the class use them to drive
		/// setup and release.
		/// </summary>
		public const string _ArchitectureElementOwnerGuiPropertyId = "ARCHITECTURE_ELEMENT_OWNER";
		public const string _InitializeGuiPropertyId = "INITIALIZE";
		public const string _ReleaseGuiPropertyId = "RELEASE";
		public const string _ConfigureGuiPropertyId = "CONFIGURE";
		#endregion

        #endregion

        #region Methods

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
		{
			// The designer container is disposed only during explicit disposal, not from the
			// finalizer path.
			if (disposing && (this.components != null))
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// This method is required for Windows Forms designer support.
		/// Do not change the method contents inside the source code editor. The Forms designer might
		/// need to load it to maintain it.
		/// </summary>
		/// <remarks>
		/// Necessary method used by the GUI designer.
		/// </remarks>
		private void InitializeComponent()
		{
			SuspendLayout();
			// 
			// MultiCommandPanelBase
			// 
			AutoScaleDimensions = new SizeF(6F, 13F);
			Margin = new Padding(0);
			Name = "MultiCommandPanelBase";
			PSWidgetIdentifer.AttributeName = "";
			PSWidgetIdentifer.AttributeType = "";
			Size = new Size(1010, 120);
			ResumeLayout(false);
		}

        #endregion
    }
}
