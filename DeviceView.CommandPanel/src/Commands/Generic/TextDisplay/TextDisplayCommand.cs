/*
 * Base for commands that display a text value and keep three holders of it in step: the private
 * textValue field, the text state interface component and the optional text graphical interface.
 * SetTextValue is the entry point for changes: it stores the value, pushes it to each holder that
 * did not send the change, and raises TextChanged. Initialize wires the component's change events
 * to the Update...Interface methods and the graphical interface's TextValueChanged to
 * TextChangedHandler; Release unhooks them again. After LoadConfiguration, extra-data components
 * named as a format provider and as numbered text providers are collected, and a change in any of
 * them re-formats the text and passes it through SetTextValue. Comparing the sender against each
 * holder stops an update from echoing back to its source.
 */
namespace DeviceView.CommandPanel.Commands.Generic.TextDisplay
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Globalization;
    using System.Drawing;

    using ArchitectureLayer.Architecture;

    using Tools;

    using DeviceView.CommandPanel.Commands.Generic.InterfaceComponent;
    using DeviceView.CommandPanel.Commands.Generic.GraphicalInterface;
    using DeviceView.CommandPanel.Commands.Generic.Component;

    public abstract class TextDisplayCommand
        :
        CommandBase
    {
        #region Properties

        #region Constants

        private const String _FunctionNameSetTextValue = "SetTextValue";
        private const String _FunctionNameGraphicalInterface = "GraphicalInterface";
        private const String _FunctionNameConfigurationXsdFilePath = "ConfigurationXsdFilePath";
        private const String _ParameterNameTextValue = "textValue";
        private const String _ParameterNameTextCommandInterfaceGetValue = "TextCommandInterfaceComponent.GetValue";
        private const String _ErrorMsgBadCommandGraphicalInterfaceType =
            "{0}-{1} : the graphical interface for this command has a bad type \"{2}\". Type \"{3}\" is expected.";
        private const String _ErrorMsgValueInconsistency =
            "{0}-{1} : value inconsistency between \"{2}\" and \"{3}\".";
        private const String _ErrorMsgNoTool =
            "{0}-{1} : no ICommandTool has been provided. Use \"Tool\" accessor to provide one.";

        #endregion

        #region ITextDisplayCommandGraphicalInterface Interface

        /// <summary>
        /// Returns null when no base interface is set, and also when one is set but does not
        /// implement ITextDisplayCommandGraphicalInterface. The latter case only asserts in debug
        /// builds, so every caller here checks for null.
        /// </summary>
        protected virtual ITextDisplayCommandGraphicalInterface GraphicalInterface
        {
            get
            {
                ITextDisplayCommandGraphicalInterface ret = null;
                ICommandBaseGraphicalInterface baseCommandGraphicalInterface = base.GraphicalInterface;
                if(baseCommandGraphicalInterface != null)
                {
                    ret = baseCommandGraphicalInterface
                          as ITextDisplayCommandGraphicalInterface;
                    Debug.Assert(
                        ret != null,
                        String.Format(
                            CultureInfo.InvariantCulture,
                            _ErrorMsgBadCommandGraphicalInterfaceType,
                            GetType().FullName,
                            _FunctionNameGraphicalInterface,
                            baseCommandGraphicalInterface.GetType().FullName,
                            typeof(ITextDisplayCommandGraphicalInterface).FullName));
                }

                return(ret);
            }
        }

        #endregion

        #region CommandState Interface Component

        readonly private TextDisplayCommandStateInterfaceComponentBase textCommandInterfaceComponent = null;

        protected TextDisplayCommandStateInterfaceComponentBase TextCommandInterfaceComponent
        {
            get
            {
                return textCommandInterfaceComponent;
            }
        }

        #endregion

        #endregion

        #region Constructor

        /// <summary>
        /// Creates the text state component under the TextStateData XML node, registers it with the
        /// command and hooks its XML reader below the custom data reader, so its state is read as
        /// part of a configuration whose root is TextDisplayCommandConfiguration.
        /// </summary>
        protected TextDisplayCommand(
            String commandId,
            IKernel kernel)
            : base(commandId, kernel)
        {
            textCommandInterfaceComponent = new TextDisplayCommandStateInterfaceComponentBase(_TextStateDataXmlNodeName, kernel);
            
            RegisterInterfaceComponent(TextCommandInterfaceComponent);

            CustomDataXmlReader.RegisterChildReader(TextCommandInterfaceComponent.RootXmlReaderProvider);
            ConfigurationRootNodeName = _RootXmlNodeName;
            UseCommandRequest = false;
        }

        #endregion

        #region Destructor
        ~TextDisplayCommand()
        {
	        // Terminating.
        }

        #endregion

        #region Events
        #region Types
        
        public delegate void TextEventHandler(object sender, String text);

        #endregion

        public event TextEventHandler TextChanged;

        #endregion

        #region Interface
     
        #region Text Value

        /// <summary>
        /// Starts empty rather than null because SetTextValue calls Equals on it.
        /// </summary>
        private String textValue = String.Empty;

        /// This function is automatically called when the text value of the command is changed.
        public virtual void SetTextValue(object sender, String textValue)
        {
            // A value goes further only when it differs from the stored one and the text is
            // enabled; a change that arrives while the text is disabled is dropped, not kept for
            // later.
            bool needChange = !this.textValue.Equals(textValue);

            if(needChange)
            {
                if(TextEnabled)
                {
                    this.textValue = textValue;

                    // Each holder except the sender is updated. Trace for a change from a text
                    // provider: the component is set, then the label is updated with this command
                    // as sender. When the label raises TextValueChanged with this command as
                    // sender, TextChangedHandler ignores it, which ends the round trip.
                    if(sender != TextCommandInterfaceComponent)
                    {
                        TextCommandInterfaceComponent.SetValue(this, this.textValue);
                    }

                    if(sender != GraphicalInterface)
                    {
                        if(GraphicalInterface != null)
                        {
                            UpdateTextValueInterface(this, this.textValue);
                        }
                    }

                    // Listeners receive the sender as mapped by InternalSenderTool, not
                    // necessarily the internal object that started the change.
                    if(TextChanged != null)
                    {
                        TextChanged(
                            this.InternalSenderTool.GetSenderForOutside(sender),
                            this.textValue);
                    }

                    // Invariant after each accepted change: the field and the component hold the
                    // same text.
                    Debug.Assert(
                        this.textValue.Equals(TextCommandInterfaceComponent.GetValue()),
                        String.Format(
                            CultureInfo.InvariantCulture,
                            _ErrorMsgValueInconsistency,
                            GetType().FullName,
                            _FunctionNameSetTextValue,
                            _ParameterNameTextValue,
                            _ParameterNameTextCommandInterfaceGetValue));

                }
            }
        }

        public virtual string GetTextValue()
        {
            return textValue;
        }

        /// Update the interface to take into account the change of the text value.
        protected virtual void UpdateTextValueInterface(object sender, String textValue)
        {
            // Also subscribed to the component's ValueChanged in Initialize, so it runs both from
            // SetTextValue and for changes raised by the component.
            if(GraphicalInterface != null)
            {
                if(sender != GraphicalInterface)
                {
                    // A null value is shown as an empty label.
                    if(textValue == null)
                    {
                        textValue = String.Empty;
                    }

                    GraphicalInterface.SetTextValue(sender, textValue);
                }
            }
        }

        #endregion

        #region Text Color

        protected virtual void UpdateTextBackColorInterface(object sender, Color color)
        {
            // Applied only when the component allows title updates and the colour is not
            // Color.Empty; an empty colour leaves the control's current colour in place.
            if(TextCommandInterfaceComponent.TitleInterfaceUpdateAllowed)
            {
                bool colorDefined = !color.Equals(Color.Empty);
                if(colorDefined)
                {
                    if(GraphicalInterface != null)
                    {
                        if(sender != GraphicalInterface)
                        {
                            GraphicalInterface.TextBackColor = color;
                        }
                    }
                }
            }
        }

        protected virtual void UpdateTextForeColorInterface(object sender, Color color)
        {
            // Same conditions as UpdateTextBackColorInterface, applied to the foreground colour.
            if(TextCommandInterfaceComponent.TitleInterfaceUpdateAllowed)
            {
                bool colorDefined = !color.Equals(Color.Empty);
                if(colorDefined)
                {
                    if(GraphicalInterface != null)
                    {
                        if(sender != GraphicalInterface)
                        {
                            GraphicalInterface.TextForeColor = color;
                        }
                    }
                }
            }
        }

        #endregion

        #region Text Enabled

        /// <summary>
        /// Held only in the component. SetTextValue also checks this flag, so turning it off
        /// freezes the displayed text.
        /// </summary>
        public bool TextEnabled
        {
            get
            {
                return TextCommandInterfaceComponent.GetEnabled();
            }
            protected set
            {
                TextCommandInterfaceComponent.SetEnabled(this, value);
            }
        }

        /// <summary>
        /// Runs from the component's EnabledChanged event and from UpdateInterface, and is skipped
        /// when the change came from the graphical interface itself.
        /// </summary>
        protected virtual void UpdateTextEnabledInterface(object sender, Boolean enabled)
        {
            if(GraphicalInterface != null)
            {
                if(sender != GraphicalInterface)
                {
                    GraphicalInterface.TextEnabled= enabled;
                }
            }
        }

        #endregion

        #region Text Visible

        /// <summary>
        /// Like TextEnabled, visibility is held only in the component and reaches the control
        /// through UpdateTextVisibleInterface.
        /// </summary>
        public bool TextStateVisible
        {
            get
            {
                return TextCommandInterfaceComponent.GetVisible();
            }
            protected set
            {
                TextCommandInterfaceComponent.SetVisible(this, value);
            }
        }

        protected virtual void UpdateTextVisibleInterface(object sender, Boolean visible)
        {
            if(GraphicalInterface != null)
            {
                if(sender != GraphicalInterface)
                {
                    GraphicalInterface.TextVisible = visible;
                }
            }
        }

        #endregion

        #endregion

        #region Utilities

        #region Interface Update

        /// <summary>
        /// Re-pushes the whole text state with this command as sender, which passes every sender
        /// check, in this order: colours, then text, enabled state and visibility.
        /// </summary>
        protected override void UpdateInterface()
        {
            base.UpdateInterface();

            UpdateTextBackColorInterface(this, TextCommandInterfaceComponent.GetTitleBackColor());
            UpdateTextForeColorInterface(this, TextCommandInterfaceComponent.GetTitleForeColor());
            UpdateTextValueInterface(this, GetTextValue());
            UpdateTextEnabledInterface(this, TextCommandInterfaceComponent.GetEnabled());
            UpdateTextVisibleInterface(this, TextCommandInterfaceComponent.GetVisible());
        }

        #endregion

        #region User Request Interface

        /// <summary>
        /// Receives edits reported by the graphical interface. Text this command pushed to the
        /// control comes back with this command as sender and is ignored here.
        /// </summary>
        private void TextChangedHandler(object sender, String textValue)
        {
            if(sender != this)
            {
                SetTextValue(sender, textValue);
            }
        }

        #endregion

        #region Configuration

        /// <summary>
        /// Resolves the schema path through Tool; without a Tool, debug builds fail at once and the
        /// property returns null.
        /// </summary>
        protected override String ConfigurationXsdFilePath
        {
            get
            {
                String ret = null;
                if(Tool != null)
                {
                    ret = Tool.GetFullAbsoluteDataPath(null, _TextDisplayCommandConfigurationXsdPath);
                }
                else
                {
                    Debug.Fail(String.Format(
                                   CultureInfo.InvariantCulture,
                                   _ErrorMsgNoTool,
                                   GetType().FullName,
                                   _FunctionNameConfigurationXsdFilePath));
                }

                return(ret);
            }
        }

        #endregion

        #endregion

        #region ICommand Interface
        /// The initialization function of the command.
        /// This function simply registers the State interface component event handlers.
        public override void Initialize()
        {
            base.Initialize();    

            // Subscriptions are made after base initialization. The graphical hook is only made
            // when an interface of the right type is present at this point; one attached later is
            // not subscribed by this call.
            TextCommandInterfaceComponent.ValueChanged += UpdateTextValueInterface;
            TextCommandInterfaceComponent.TitleForeColorChanged += UpdateTextForeColorInterface;
            TextCommandInterfaceComponent.TitleBackColorChanged += UpdateTextBackColorInterface;
            TextCommandInterfaceComponent.EnabledChanged += UpdateTextEnabledInterface;
            TextCommandInterfaceComponent.VisibleChanged += UpdateTextVisibleInterface;

            if(GraphicalInterface != null)
            {
                GraphicalInterface.TextValueChanged += TextChangedHandler;
            }
        }

        /// The release function of the command.
        /// This function simply unregisters the State interface component event handlers.
        public override void Release()
        {
            // Unhooks in the reverse order of Initialize, removing the graphical hook first and
            // calling base.Release last.
            if(GraphicalInterface != null)
            {
                GraphicalInterface.TextValueChanged -= TextChangedHandler;
            }

            TextCommandInterfaceComponent.ValueChanged -= UpdateTextValueInterface;
            TextCommandInterfaceComponent.TitleForeColorChanged -= UpdateTextForeColorInterface;
            TextCommandInterfaceComponent.TitleBackColorChanged -= UpdateTextBackColorInterface;
            TextCommandInterfaceComponent.EnabledChanged -= UpdateTextEnabledInterface;
            TextCommandInterfaceComponent.VisibleChanged -= UpdateTextVisibleInterface;

            base.Release();
        }

        #endregion

        #region ICommandPanelDisplayStateListener Interface

        /// Callback function called before the containter CommandPanel is going to be displayed.
        public override void CommandPanelIsGoingToBeDisplayed()
        {
            base.CommandPanelIsGoingToBeDisplayed();

            // Providers are enabled only while the panel is shown and are disabled again in
            // CommandPanelIsGoingToBeHidden.
            TextProviderComponentManager.EnabledComponents(true);
        }

        /// Callback function called before the containter CommandPanel is going to be hidden.
        public override void CommandPanelIsGoingToBeHidden()
        {
            base.CommandPanelIsGoingToBeHidden();
            
            TextProviderComponentManager.EnabledComponents(false);
        }

        #endregion

        #region IConfigurable Interface
        /// Configuration loading function.
        /// Overrides the base function to load the text providers.
        public override void LoadConfiguration(String configurationFilePath)
        {
            base.LoadConfiguration(configurationFilePath);

            // Registration runs after the base configuration load and reads the extra-data
            // components present at that point.
            RegisterExtraDataTextProviders();
        }

        #endregion

        #region Extra Data

        #region Constants
        private const String _FormatProviderComponentId = "TextFormatProvider";
        private const String _TextProviderComponentIdFormat = "TextProvider_{0}";
        private const int _TextProviderComponentStartIndex = 0;

        // The xsd file used to check the default command configuration file.
        protected const String _TextDisplayCommandConfigurationXsdPath = @".\data\Schemas\DtmFmk\DeviceDomain\DeviceView\CommandPanel\Commands\Generic\TextDisplay\TextDisplayCommandConfigurationSchema.xsd";

        private const String _RootXmlNodeName = "TextDisplayCommandConfiguration";
        private const String _TextStateDataXmlNodeName = "TextStateData";

        #endregion

        /// <summary>
        /// May hold the same component more than once; AddTextProvider and RemoveTextProvider keep
        /// one ValueChanged subscription per distinct component.
        /// </summary>
        readonly private IList<IComponent> textProviderComponents = new List<IComponent>();

        readonly private ComponentManager textProviderComponentManager = new ComponentManager();

        private IComponent formatProviderComponent = null;

        protected IList<IComponent> TextProviderComponents
        {
            get
            {
                return textProviderComponents;
            }
        }

        protected ComponentManager TextProviderComponentManager
        {
            get
            {
                return textProviderComponentManager;
            }
        }

        /// <summary>
        /// The format provider, if present, is added first. Numbered providers follow from
        /// TextProvider_0 upward, and the scan stops at the first missing index. For example, if
        /// TextProvider_0, TextProvider_1 and TextProvider_3 are configured, only the first two are
        /// registered, and they become format arguments {0} and {1}.
        /// </summary>
        private void RegisterExtraDataTextProviders()
        {
            bool isProviderPresent = ExtraDataComponentManager.ContainsKey(_FormatProviderComponentId);
            if(isProviderPresent)
            {
                IComponent temporaryComponent = ExtraDataComponentManager[_FormatProviderComponentId];

                FormatProviderComponent = ExtraDataComponentManager[_FormatProviderComponentId];

                AddTextProvider(FormatProviderComponent);
                TextProviderComponentManager.Add(_FormatProviderComponentId, temporaryComponent);
            }

            int textProviderIndex = _TextProviderComponentStartIndex;
            do
            {
                String textProviderComponentId = String.Format(CultureInfo.InvariantCulture, _TextProviderComponentIdFormat, textProviderIndex);
                isProviderPresent = ExtraDataComponentManager.ContainsKey(textProviderComponentId);
                if(isProviderPresent)
                {
                    IComponent temporaryComponent = ExtraDataComponentManager[textProviderComponentId];

                    AddTextProvider(temporaryComponent);
                    TextProviderComponentManager.Add(textProviderComponentId, temporaryComponent);

                    textProviderIndex++;
                }
            } while(isProviderPresent);
        }

        protected void AddTextProvider(IComponent textProvider)
        {
            // The list entry is always added, but the handler is attached only on the first
            // addition of a given component.
            bool alreadyAdded = TextProviderComponents.Contains(textProvider);
            if(!alreadyAdded)
            {
                textProvider.ValueChanged += TextProviderValueChangedHandler;
            }

            TextProviderComponents.Add(textProvider);
        }

        protected void RemoveTextProvider(IComponent textProvider)
        {
            // Removes one occurrence and detaches the handler only when no other occurrence
            // remains.
            TextProviderComponents.Remove(textProvider);

            bool stillListed = TextProviderComponents.Contains(textProvider);
            if(!stillListed)
            {
                textProvider.ValueChanged -= TextProviderValueChangedHandler;
            }
        }

        protected void RemoveTextProviders()
        {
            // Always removes the last entry, so the remaining entries do not shift.
            while(TextProviderComponents.Count > 0)
            {
                int lastIndex = TextProviderComponents.Count - 1;
                RemoveTextProvider(TextProviderComponents[lastIndex]);
            }
        }

        /// Text provider corresponding to the format used to concatenate all the others BEFORE concatenation.
        private IComponent FormatProviderComponent
        {
            get
            {
                return formatProviderComponent;
            }
            set
            {
                formatProviderComponent = value;
            }
        }

        protected void TextProviderValueChangedHandler(object sender, EventArgs eventArguments)
        {
            // Rebuilds the text when any provider changes, including the format provider. Nothing
            // happens without a format provider, or when its value is null or its string form is
            // empty.
            if(FormatProviderComponent != null)
            {
                object formatProvider = FormatProviderComponent.GetValueAsObject();            
                if(formatProvider != null)
                {
                    string format = formatProvider.ToString();

                    if(!String.IsNullOrEmpty(format))
                    {
                    
                        // One slot for each list entry except the format provider, filled in list
                        // order. Example: format "{0} - {1} V" with providers holding 12 and 3.5
                        // gives "12 - 3.5 V", formatted with the invariant culture.
                        object[] providerValue = new object[TextProviderComponents.Count - 1];

                        int index = 0;
                        foreach(IComponent component in TextProviderComponents)
                        {
                            if(component != FormatProviderComponent)
                            {
                                providerValue[index] = component.GetValueAsObject();
                                index++;
                            }
                        }

                        string textValue = String.Format(CultureInfo.InvariantCulture, format, providerValue);

                        // The event's sender is passed on. Unless it is the component or the
                        // control, both receive the new text.
                        SetTextValue(sender, textValue);
                    }
                }
            }
        }

        #endregion

    }
}
