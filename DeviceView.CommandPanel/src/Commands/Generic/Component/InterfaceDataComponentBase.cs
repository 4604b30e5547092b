using System;
using System.Diagnostics;
using System.Globalization;
using System.Resources;
using System.Xml;
using System.Drawing;
using System.Windows.Forms;
using ArchitectureLayer.Services;
using DeviceView.CommandPanel.Panels.Generic;
using MsgBoxButtons = System.Windows.Forms.MessageBoxButtons;
using MsgBoxIcon = System.Windows.Forms.MessageBoxIcon;
using MsgBoxResult = System.Windows.Forms.DialogResult;
using Tools.Xml;
using static Tools.Xml.CustomNodeReader;
using ArchitectureLayer.Architecture;

namespace DeviceView.CommandPanel.Commands.Generic.Component
{
    /// <summary>
    /// Interface base of the components that gather infos (data and tool) of a data. Inherits of the IComponent
    /// interface.
    /// </summary>
    public class InterfaceDataComponentBase : IComponent, ICommandToolCustomer
    {
        #region Constructors-Destructor

        /// <summary>
        /// Constructor of InterfaceDataComponentBase.
        /// </summary>
        public InterfaceDataComponentBase(IKernel kernel)
        {
            // The five sub-components must exist before they are registered and subscribed below.
            labelDataComponent = new LabelDataComponentDefault(kernel);
            labelForeColorDataComponent = new ColorStringDataComponentDefault(kernel);
            labelBackColorDataComponent = new ColorStringDataComponentDefault(kernel);
            enabledDataComponent = new BoolDataComponentDefault(kernel);
            visibleDataComponent = new BoolDataComponentDefault(kernel);

            // Registering them lets Tool, Enabled, Activated, Initialize and Release reach all
            // five sub-components through the manager.
            this.ComponentManager.Add(_LabelComponentId, LabelComponent);
            this.ComponentManager.Add(_LabelForeColorComponentId, LabelForeColorComponent);
            this.ComponentManager.Add(_LabelBackColorComponentId, LabelBackColorComponent);
            this.ComponentManager.Add(_EnabledComponentId, EnabledComponent);
            this.ComponentManager.Add(_VisibleComponentId, VisibleComponent);

            // Each handler re-raises the sub-component change as the matching typed event of this
            // object.
            LabelComponent.ValueChanged += LabelChangedHandler;
            LabelForeColorComponent.ValueChanged += LabelForeColorChangedHandler;
            LabelBackColorComponent.ValueChanged += LabelBackColorChangedHandler;
            EnabledComponent.ValueChanged += EnabledChangedHandler;
            VisibleComponent.ValueChanged += VisibleChangedHandler;

            // Field initializers run before the constructor body, so both readers already exist
            // when the providers are built.
            this.rootXmlReaderProvider = new CustomNodeReader.StaticReaderProviderFromName(this.RootXmlReader,
                                                                                        _RootXmlNodeName);
            this.labelDataXmlReaderProvider = new CustomNodeReader.StaticReaderProviderFromName(this.LabelDataXmlReader,
                                                                                        _LabelDataXmlNodeName);

            // These names choose which child element each sub-component reads. They override the
            // names the sub-components set in their own constructors.
            LabelComponent.RootXmlReaderProvider.NodeName = _LabelDataLabelXmlNodeName;
            LabelForeColorComponent.RootXmlReaderProvider.NodeName = _LabelDataForeColorXmlNodeName;
            LabelBackColorComponent.RootXmlReaderProvider.NodeName = _LabelDataBackColorXmlNodeName;
            EnabledComponent.RootXmlReaderProvider.NodeName = _EnabledDataXmlNodeName;
            VisibleComponent.RootXmlReaderProvider.NodeName = _VisibleDataXmlNodeName;

            // Label, ForeColor and BackColor are read as children of the LabelData element.
            this.LabelDataXmlReader.RegisterChildReader(LabelComponent.RootXmlReaderProvider);
            this.LabelDataXmlReader.RegisterChildReader(LabelForeColorComponent.RootXmlReaderProvider);
            this.LabelDataXmlReader.RegisterChildReader(LabelBackColorComponent.RootXmlReaderProvider);

            // LabelData, EnabledData and VisibleData are read as direct children of the root
            // element.
            this.RootXmlReader.RegisterChildReader(this.LabelDataXmlReaderProvider);
            this.RootXmlReader.RegisterChildReader(EnabledComponent.RootXmlReaderProvider);
            this.RootXmlReader.RegisterChildReader(VisibleComponent.RootXmlReaderProvider);
        }

        /// <summary>
        /// Destructor of InterfaceDataComponentBase.
        /// </summary>
        ~InterfaceDataComponentBase()
        {
            // The finalizer unsubscribes and clears the manager only when this object is
            // collected.
            LabelComponent.ValueChanged -= LabelChangedHandler;
            LabelForeColorComponent.ValueChanged -= LabelForeColorChangedHandler;
            LabelBackColorComponent.ValueChanged -= LabelBackColorChangedHandler;
            EnabledComponent.ValueChanged -= EnabledChangedHandler;
            VisibleComponent.ValueChanged -= VisibleChangedHandler;
            this.ComponentManager.Clear();
        }

        #endregion Constructors-Destructor

        #region Fields

        /// <summary>
        /// Delegate of the ColorChanged event.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="color">Color changed.</param>
        public delegate void ColorChangedDelegate(object sender, Color color);

        /// <summary>
        /// Delegate of the LabelChanged event.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="label">Label changed.</param>
        public delegate void LabelChangedDelegate(object sender, string label);
         
        /// <summary>
        /// Delegate of the EnabledChanged and VisibleChanged events.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="state">State changed.</param>
        public delegate void StateChangedDelegate(object sender, bool state);

        /// <summary>
        /// Name of the function "LoadConfiguration".
        /// </summary>
        private const String _FunctionNameLoadConfiguration = "LoadConfiguration";

        /// <summary>
        /// Name of the parameter "configurationReader".
        /// </summary>
        private const String _ParameterNameConfigurationReader = "configurationReader";

        /// <summary>
        /// Template of the error message ParameterCanNotBeNull.
        /// </summary>
        private const String _ErrorMsgParameterCanNotBeNull = "{0}-{1} : parameter \"{2}\" can not be null.";

        /// <summary>
        /// Component manager.
        /// </summary>
        ComponentManager componentManager = new ComponentManager();

        /// <summary>
        /// Tool customized.
        /// </summary>
        ICommandTool tool = null;

        /// <summary>
        /// Is the component initialized?.
        /// </summary>
        bool isInitialized = false;

        /// <summary>
        /// Is the tool enabled?
        /// </summary>
        bool enabled = false;

        /// <summary>
        /// Is the tool activated?
        /// </summary>
        bool activated = false;

        /// <summary>
        /// Root Xml reader.
        /// </summary>
        CustomNodeReader rootXmlReader = new CustomNodeReader(_RootXmlNodeName);

        /// <summary>
        /// Root Xml reader provider.
        /// </summary>
        CustomNodeReader.StaticReaderProviderFromName rootXmlReaderProvider = null;

        /// <summary>
        /// Xml reader.
        /// </summary>
        CustomNodeReader labelDataXmlReader = new CustomNodeReader(_LabelDataXmlNodeName);

        /// <summary>
        /// Xml reader provider.
        /// </summary>
        CustomNodeReader.StaticReaderProviderFromName labelDataXmlReaderProvider = null;

        #region Components

        /// <summary>
        /// Label data component.
        /// </summary>
        LabelDataComponentDefault labelDataComponent;

        /// <summary>
        /// Label data component id.
        /// </summary>
        private const String _LabelComponentId = "Label";

        /// <summary>
        /// Label "Fore Color" data component.
        /// </summary>
        ColorStringDataComponentDefault labelForeColorDataComponent;

        /// <summary>
        /// Label "Fore Color" data component id.
        /// </summary>
        private const String _LabelForeColorComponentId = "LabelForeColor";

        /// <summary>
        /// Label "Back Color" data component.
        /// </summary>
        ColorStringDataComponentDefault labelBackColorDataComponent;

        /// <summary>
        /// Label "Back Color" data component id.
        /// </summary>
        private const String _LabelBackColorComponentId = "LabelBackColor";

        /// <summary>
        /// Enabled data component.
        /// </summary>
        BoolDataComponentDefault enabledDataComponent;

        /// <summary>
        /// Enabled data component id.
        /// </summary>
        private const String _EnabledComponentId = "Enabled";

        /// <summary>
        /// Visible data component.
        /// </summary>
        BoolDataComponentDefault visibleDataComponent;

        /// <summary>
        /// Visible data component id.
        /// </summary>
        private const String _VisibleComponentId = "Visible";

        #endregion Components

        /// <summary>
        /// Name of the root configuration XML node.
        /// </summary>
        private const String _RootXmlNodeName = "InterfaceComponentBaseConfiguration";

        /// <summary>
        /// Name of the Xml node that gather infos (data and tool) of a label data.
        /// </summary>
        private const String _LabelDataXmlNodeName = "LabelData";

        /// <summary>
        /// Xml node name for reading the label of the data.
        /// </summary>
        private const String _LabelDataLabelXmlNodeName = "Label";

        /// <summary>
        /// Xml node name for reading the "color" of the label.
        /// </summary>
        private const String _LabelDataForeColorXmlNodeName = "ForeColor";

        /// <summary>
        /// Xml node name for reading the "color" of the label.
        /// </summary>
        private const String _LabelDataBackColorXmlNodeName = "BackColor";

        /// <summary>
        /// Xml node name for reading the data of the enabled state.
        /// </summary>
        private const String _EnabledDataXmlNodeName = "EnabledData";

        /// <summary>
        /// Xml node name for reading the data of the visible state.
        /// </summary>
        private const String _VisibleDataXmlNodeName = "VisibleData";

        #endregion Fields

        #region Properties

        /// <summary>
        /// Get the component manager.
        /// </summary>
        protected ComponentManager ComponentManager
        {
            get
            {
                return (componentManager);
            }
        }

        /// <summary>
        /// Tool component.
        /// </summary>
        public ICommandTool Tool
        {
            get
            {
                return (tool);
            }

            // The tool is stored and also handed to the manager, so every registered sub-component
            // sees the same tool.
            set
            {
                // set the customer tool
                this.tool = value;

                // set the tool for the component manager
                this.ComponentManager.Tool = tool;
            }
        }

        /// <summary>
        /// Initialized state of the tool.
        /// </summary>
        public bool Initialized
        {
            get
            {
                return (isInitialized);
            }
        }

        /// <summary>
        /// Enable of the tool.
        /// </summary>
        public bool Enabled
        {
            get
            {
                return (enabled);
            }

            // This only forwards the state to the registered components. It does not change the
            // value held by EnabledComponent.
            set
            {
                // set the enable state
                enabled = value;

                // enabled the components
                this.ComponentManager.EnabledComponents(enabled);
            }
        }

        /// <summary>
        /// Activate of the tool.
        /// </summary>
        public bool Activated
        {
            get
            {
                return (activated);
            }

            set
            {
                // set the activate state
                activated = value;

                // activate the components
                this.ComponentManager.ActivateComponents(activated);
            }
        }

        /// <summary>
        /// Event handler for value changed in generic component mode.
        /// </summary>
        public event ComponentValueChangedDelegate ValueChanged;

        /// <summary>
        /// Label property.
        /// </summary>
        /// <remarks>
        /// Occurs if :
        ///  - the label component has changed (Event ValueChanged).
        /// </remarks>
        public event LabelChangedDelegate LabelChanged;

        /// <summary>
        /// Label's fore color property.
        /// </summary>
        /// <remarks>
        /// Occurs if :
        ///  - the label's fore color component has changed (Event ValueChanged).
        /// </remarks>
        public event ColorChangedDelegate LabelForeColorChanged;

        /// <summary>
        /// Label's back color property.
        /// </summary>
        /// <remarks>
        /// Occurs if :
        ///  - the label's back color component has changed (Event ValueChanged).
        /// </remarks>
        public event ColorChangedDelegate LabelBackColorChanged;

        /// <summary>
        /// Tool Enabled property.
        /// </summary>
        public event StateChangedDelegate EnabledChanged;

        /// <summary>
        /// Tool Visible property.
        /// </summary>
        public event StateChangedDelegate VisibleChanged;

        #endregion Properties

        #region Events Handlers

        /// <summary>
        /// Label changed handler.
        /// </summary>
        private void LabelChangedHandler(object sender, EventArgs eventArguments)
        {
            // Arguments of any other type are ignored. A sub-component raising a different generic
            // argument type is silently dropped.
            if (LabelChanged != null)
            {
                DataComponentBase<String>.ValueChangedEventArguments args =
                    eventArguments as DataComponentBase<String>.ValueChangedEventArguments;

                if (args != null)
                {
                    LabelChanged(sender, args.DataValue);
                }
            }
        }

        /// <summary>
        /// Label's fore color changed handler.
        /// </summary>
        private void LabelForeColorChangedHandler(object sender, EventArgs eventArguments)
        {
            // Fore color changes forward only when the arguments carry a Color value.
            if (LabelForeColorChanged != null)
            {
                DataComponentBase<Color>.ValueChangedEventArguments args =
                    eventArguments as DataComponentBase<Color>.ValueChangedEventArguments;

                if (args != null)
                {
                    LabelForeColorChanged(sender, args.DataValue);
                }
            }
        }

        /// <summary>
        /// Label's back color changed handler.
        /// </summary>
        private void LabelBackColorChangedHandler(object sender, EventArgs eventArguments)
        {
            if (LabelBackColorChanged != null)
            {
                DataComponentBase<Color>.ValueChangedEventArguments args =
                    eventArguments as DataComponentBase<Color>.ValueChangedEventArguments;

                if (args != null)
                {
                    LabelBackColorChanged(sender, args.DataValue);
                }
            }
        }

        /// <summary>
        /// Enabled changed handler.
        /// </summary>
        private void EnabledChangedHandler(object sender, EventArgs eventArguments)
        {
            // The enabled value is forwarded as a bool. Tool enablement is not changed here.
            if (EnabledChanged != null)
            {
                DataComponentBase<Boolean>.ValueChangedEventArguments args =
                    eventArguments as DataComponentBase<Boolean>.ValueChangedEventArguments;

                if (args != null)
                {
                    EnabledChanged(sender, args.DataValue);
                }
            }
        }

        /// <summary>
        /// Visible changed handler.
        /// </summary>
        private void VisibleChangedHandler(object sender, EventArgs eventArguments)
        {
            if (VisibleChanged != null)
            {
                DataComponentBase<Boolean>.ValueChangedEventArguments args =
                    eventArguments as DataComponentBase<Boolean>.ValueChangedEventArguments;
                if (args != null)
                {
                    VisibleChanged(sender, args.DataValue);
                }
            }
        }

        #endregion Events Handlers

        #region Methods

        /// <summary>
        /// Initialize the component.
        /// </summary>
        public void Initialize()
        {
            // initialize the components
            this.ComponentManager.InitializeComponents();

            // state of tool for initialized
            isInitialized = true;
        }

        /// <summary>
        /// Release the component.
        /// </summary>
        public void Release()
        {
            // state of the tool for not initialized
            isInitialized = false;

            // release the components
            this.ComponentManager.ReleaseComponents();
        }

        /// <summary>
        /// Load the configuration of the component.
        /// </summary>
        /// <param name="configurationReader">Configuration reader.</param>
        public void LoadConfiguration(XmlReader configurationReader)
        {
            // This check runs only in debug builds. In release a null reader is passed straight to
            // RootXmlReader.Read.
            Debug.Assert(configurationReader != null,
                        string.Format(CultureInfo.InvariantCulture,
                                      _ErrorMsgParameterCanNotBeNull,
                                      this.GetType(),
                                      _FunctionNameLoadConfiguration,
                                      _ParameterNameConfigurationReader));

            // get the RootXmlReader
            RootXmlReader.Read(configurationReader);
        }

        #region Overridable Methods

        /// <summary>
        /// Get the value of the value data component as an object.
        /// </summary>
        /// <returns>value of the value data component as an object.</returns>
        public virtual object GetValueAsObject()
        {
            // The base class holds no value of its own and returns null. Derived types supply the
            // value.
            return (null);
        }

        /// <summary>
        /// Set the value of the value data component from an object.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="newValue">New value.</param>
        /// <returns>true if the value is valid, else false.</returns>
        public virtual bool SetValueFromObject(object sender, object newValue)
        {
            // The base class rejects every value, so callers get false unless a derived type
            // overrides this.
            return (false);
        }

        #endregion Overridable Methods

        #endregion Methods


        #region Components' properties

        /// <summary>
        /// Property of the label component.
        /// </summary>
        public LabelDataComponentDefault LabelComponent
        {
            get
            {
                return (labelDataComponent);
            }
        }

        /// <summary>
        /// Property of the label's fore color data component.
        /// </summary>
        public ColorStringDataComponentDefault LabelForeColorComponent
        {
            get
            {
                return (labelForeColorDataComponent);
            }
        }

        /// <summary>
        /// Property of the label's back color data component.
        /// </summary>
        public ColorStringDataComponentDefault LabelBackColorComponent
        {
            get
            {
                return (labelBackColorDataComponent);
            }
        }

        /// <summary>
        /// Property of the label's enabled data component.
        /// </summary>
        public BoolDataComponentDefault EnabledComponent
        {
            get
            {
                return (enabledDataComponent);
            }
        }

        /// <summary>
        /// Property of the label's visible data component.
        /// </summary>
        public BoolDataComponentDefault VisibleComponent
        {
            get
            {
                return (visibleDataComponent);
            }
        }

        #endregion Components' properties

        #region Xml Reader properties

        /// <summary>
        /// Get the root Xml reader.
        /// </summary>
        public CustomNodeReader RootXmlReader
        {
            get
            {
                return (rootXmlReader);
            }
        }

        /// <summary>
        /// Get the root Xml reader provider.
        /// </summary>
        public CustomNodeReader.StaticReaderProviderFromName RootXmlReaderProvider
        {
            get
            {
                return (rootXmlReaderProvider);
            }
        }

        /// <summary>
        /// Get the Xml reader for the label data component.
        /// </summary>
        public CustomNodeReader LabelDataXmlReader
        {
            get
            {
                return (labelDataXmlReader);
            }
        }

        /// <summary>
        /// Get the Xml reader for the label data component.
        /// </summary>
        public CustomNodeReader.StaticReaderProviderFromName LabelDataXmlReaderProvider
        {
            get
            {
                return (labelDataXmlReaderProvider);
            }
        }

        #endregion Xml Reader properties
    }


}
