using System;
using System.Diagnostics;
using System.Drawing;
using ArchitectureLayer.Architecture;
using ParametersManager.Valorizations.Attributes;
using static Tools.Xml.CustomNodeReader;
using System.Globalization;

using DeviceView.CommandPanel.Commands.Generic.InterfaceComponent;

namespace DeviceView.CommandPanel.Commands.Generic.Value
{
    /// <summary>
    /// A basic class for commands that are using a value and user controls for interacting with.
    /// It defines shared concepts and common features/behaviours.
    /// </summary>
    /// <typeparam name="CommandValueType"></typeparam>
    public abstract class ValueCommandBase<CommandValueType> : CommandBase
    {
        #region LaunchCommand Params handling

        /// <summary>
        /// Manage the different arguments found in the args array used when launching a command.
        /// </summary>
        public enum LaunchCommandArgumentIds
        {
            /// <summary>
            /// The initial sender of the request.
            /// Of type object.
            /// </summary>
            Sender = 0,
            /// <summary>
            /// The label of the command to launch.
            /// Of type string.
            /// </summary>
            Command,
            /// <summary>
            /// The optionnal value for commands that are working on a value.
            /// Of type string.
            /// </summary>
            Value,
        }
        #endregion

        #region FunctionNames
        private const string _FunctionNameSetValue = "SetValue";
        private const string _FunctionNameUpdateValueLabelInterface = "UpdateValueLabelInterface";
        private const string _FunctionNameUpdateMinimumValueLabelInterface = "UpdateMinimumValueLabelInterface";
        private const string _FunctionNameUpdateMaximumValueLabelInterface = "UpdateMaximumValueLabelInterface";
        private const string _FunctionNameValueEnabled = "ValueEnabled";
        private const string _FunctionNameValueVisible = "ValueVisible";
        private const string _FunctionNameUpdateValueBackColorInterface = "UpdateValueBackColorInterface";
        private const string _FunctionNameUpdateValueForeColorInterface = "UpdateValueForeColorInterface";
        private const string _FunctionNameGraphicalInterface = "GraphicalInterface";
        private const string _FunctionNameConfigurationXsdFilePath = "ConfigurationXsdFilePath";
        private const string _FunctionNameValueCommandInterfaceComponent = "ValueCommandInterfaceComponent";
        private const string _FunctionNameLaunchCommand = "LaunchCommand";
        #endregion

        #region ErrorMessages
        private const string _ErrorMsgBadCommandGraphicalInterfaceType = "{0}-{1} : the graphical interface for this command has a bad type \"{2}\". Type \"{3}\" is expected.";
        private const string _ErrorMsgNoCommandValueInterfaceComponent = "{0}-{1} : no CommandValueInterfaceComponent has been provided. Use \"ValueCommandInterfaceComponent\" accessor to provide one.";
        private const string _ErrorMsgCommandValueInterfaceComponentAlreadySet = "{0}-{1} : the CommandValueInterfaceComponent is already set.";
        private const string _ErrorMsgCanNotChangeCommandValueInterfaceComponent = "{0}-{1} : can not change the CommandValueInterfaceComponent.";
        private const string _ErrorMsgBadArgumentsCountForFunction = "{0}-{1} : Bad arguments count : found {2} and should be {3}.";
        private const string _ErrorMsgCanNotConvertArgumentToType = "{0}-{1} : can not convert argument \"{2}\" to type \"{3}\".";
        private const string _ErrorMsgUnknownLaunchCommand = "{0}-{1} : unknown command parameter \"{2}\" in call to \"LaunchCommand\".";
        private const string _ErrorMsgNoTool = "{0}-{1} : no ICommandTool has been provided. Use \"Tool\" accessor to provide one.";
        #endregion

        #region Configuration
        /// <summary>
        /// The path to the configuration XSD file of this command object.
        /// </summary>
        protected const string _ValueCommandConfigurationXsdPath = ".\\data\\Schemas\\DtmFmk\\DeviceDomain\\DeviceView\\CommandPanel\\Commands\\Generic\\Value\\ValueCommandConfigurationSchema.xsd";

        /// <summary>
        /// The name of the configuration Xml node that is the root node of this configuration.
        /// </summary>
        private const string _RootXmlNodeName = "ValueCommandConfiguration";

        /// <summary>
        /// The name of the configuration Xml node where custom data should be added.
        /// </summary>
        private const string _CommandCustomDataXmlNodeName = "CommandCustomData";
        #endregion

        #region LaunchCommand

        /// <summary>
        /// The value of the command to set the value.
        /// </summary>
        private const string _LaunchCommandSetValueCommand = "SetValue";
        #endregion

        /// <summary>
        /// Constructs this object.
        /// </summary>
        /// <param name="commandId"> the value to set for CommandId.</param>
        /// <param name="kernel">the architecture kernel.</param>
        protected ValueCommandBase(string commandId, IKernel kernel)
            : base(commandId, kernel)
        {
            // update the ConfigurationRootNodeName accessor with the default value
            ConfigurationRootNodeName = _RootXmlNodeName;

            // as we have no child : remove the ChildReader for custom data
            RootXmlReader.UnregisterChildReader(CustomDataXmlReaderProvider);
        }

        #region GraphicalInterfaces

        /// <summary>
        /// The  implemented IValueCommandGraphicalInterface<CommandValueType> of this object.
        /// <c>null</c> if there is no graphical interface or if the Graphical interface is not derived from <c>IValueCommandGraphicalInterface<CommandValueType></c> interface.
        /// </summary>
        protected virtual IValueCommandGraphicalInterface<CommandValueType> GraphicalInterface
        {
            get
            {
                IValueCommandGraphicalInterface<CommandValueType> _graphicalInterface = null;
                ICommandBaseGraphicalInterface baseInterface = base.GraphicalInterface;
                if (baseInterface != null)
                {
                    // get the real supposed type
                    _graphicalInterface = baseInterface as IValueCommandGraphicalInterface<CommandValueType>;

                    // treat the case where the UI is not derived from IValueCommandGraphicalInterface<CommandValueType>
                    Debug.Assert(_graphicalInterface != null, String.Format(System.Globalization.CultureInfo.InvariantCulture, _ErrorMsgBadCommandGraphicalInterfaceType, GetType().FullName, _FunctionNameGraphicalInterface, baseInterface.GetType().FullName, typeof(IValueCommandGraphicalInterface<CommandValueType>).FullName));
                }

                return _graphicalInterface;
            }
        }
        #endregion

        #region ValueCommandInterfaceComponent
        /// <summary>
        /// The CommandValueInterfaceComponentBase components we are working with.
        /// </summary>
        private CommandValueInterfaceComponentBase<CommandValueType> valueCommandInterfaceComponent = null;
        #endregion

        #region Value

        /// <summary>
        /// The current value of the controller.
        /// </summary>
        private CommandValueType value;

        /// <summary>
        /// <c>true</c> once a value has been set at least once.
        /// </summary>
        private bool valueIsInitialized = false;

        /// <summary>
        /// The value to use when using arrows.
        /// </summary>
        private CommandValueType valueMinimumStep;

        /// <summary>
        /// The value to use when using arrows with shift key pressed.
        /// </summary>
        private CommandValueType valueMaximumStep;

        /// <summary>
        /// Indicates if the Value can automatically update its DisplayedValue from the Value changes.
        /// </summary>
        private bool autoUpdateDisplayedValueFromValue = true;

        /// <summary>
        /// Indicates if the value can automatically update its Value from the DisplayedValue changes.
        /// </summary>
        private bool autoUpdateValueFromDisplayedValue = true;
        #endregion

        #region PreviousValue

        /// <summary>
        /// The previous value of the widget.
        /// </summary>
        private CommandValueType previousValue;

        /// <summary>
        /// <c>true</c> if we have internally restore a previous value from undo process
        /// </summary>
        private bool restoringPreviousCommandValue = false;
        #endregion

        #region DisplayedValue

        /// <summary>
        /// The value displayed by the controller.
        /// </summary>
        private string displayedValue = null;
        #endregion

        #region Enabled

        /// <summary>
        /// true if the command has to disabled itself when the value of a Value
        /// is set to "no value" (attribute.HasValue == false).
        /// </summary>
        private bool disableOnNoValueAttribute = true;
        /// <summary>
        /// le <see cref="DisableOnNoValueAttribute"/>
        /// </summary>
        private bool DisableOnNoValueAttribute
        {
            get { return this.disableOnNoValueAttribute; }
            set
            {
                this.disableOnNoValueAttribute = value;
                // We've just changed a parameter of our state machine => update it now
                this.UpdateInternalEnabled();
            }
        }
        /// <summary>
        /// true if the command attribute has been disabled from
        /// attribute.HasValue == false for its value
        /// (note: it does not take into account disableOnNoValueAttribute value)
        /// </summary>
        private bool disabledFromNoValueAttribute = true;
        /// <summary>
        /// le <see cref="DisabledFromNoValueAttribute"/>
        /// </summary>
        protected bool DisabledFromNoValueAttribute
        {
            get { return this.disabledFromNoValueAttribute; }
        }



        /// <summary>
        /// Internal value of the MainEnabled state of the widget.
        /// </summary>
        private bool mainEnabled = true;

        /// <summary>
        /// Get/Sets the MainEnabled state of the widget.
        /// </summary>
        protected bool MainEnabled
        {
            get { return mainEnabled; }
            set
            {
                mainEnabled = value;
                // When the internal state disables the command, a new main value is only stored.
                // It is applied later when InternalEnabled becomes true again.
                if (InternalEnabled)
                { // the State machine indicate that we can apply the new value
                    base.Enabled = mainEnabled;
                }
            }
        }

        /// <summary>
        /// Internal value of the InternalEnabled state of the widget.
        /// </summary>
        private bool internalEnabled = true;
        /// <summary>
        /// This variable stores the value of the internal Enabled attribute of this page
        /// element.
        /// "internal Enabled attribute" represents a state machine that takes into account :
        /// the enabled state of the main application
        ///   AND the visible state of the tab page
        ///   AND the (optionnal ?) disabled state of the command due to "attribute.HasValue == false"
        ///   AND the value of the main command Enabled property.
        /// <p> If it's <c>false</c> an important thing is hapenning about the graphical
        /// interface of this command : the graphical interface is no longuer responding to
        /// modification of the ValueCommandInterfaceComponent properties Enabled, Value...
        /// It's because greying the command or restore old values has priority against the ValueCommandInterfaceComponent
        /// values.</p>
        /// </summary>
        protected bool InternalEnabled
        {
            get { return internalEnabled; }
            set
            {
                internalEnabled = value;
                // The effective state is InternalEnabled and MainEnabled. Turning internal
                // enabling off always disables; turning it on enables only when the main state
                // allows it.
                if (InternalEnabled)
                {
                    // we've been enabled => update our state
                    if (MainEnabled)
                    { // we are allowed ( that is the main Enabled property of the object  
                        // is enabled too )
                        base.Enabled = true;
                    }
                }
                else
                {
                    // we ve been disabled => can not be restored immediatly
                    base.Enabled = false;
                }
            }
        }

        /// <summary>
        /// Sets the InternalEnabled state of this widget.
        /// </summary>
        protected virtual void UpdateInternalEnabled()
        {
            if (DisabledFromNoValueAttribute)
            {
                InternalEnabled = false;
            }
            else
            {
                InternalEnabled = true;
            }
        }
        /// <summary>
        /// Updates the state of this command. This method is called after
        /// potential changes of the state of the command : 
        /// method called from a Value event update :
        /// <c>AttributeEventHandler</c>
        /// </summary>
        protected virtual void UpdateInternalEnabledFromValueAttribute()
        {
            // The flag is cleared first and set again only when no component or no value attribute
            // is present. With DisableOnNoValueAttribute false it therefore always ends false.
            this.disabledFromNoValueAttribute = false;
            // if our state machine is influenced by the Value.Attribute.HasValue property
            if (DisableOnNoValueAttribute)
            {
                if (ValueCommandInterfaceComponent != null)
                {
                    if (ValueCommandInterfaceComponent.ValueAttribute == null)
                    {
                        // we have no Value.
                        // they are no pending action
                        // disable the command
                        this.disabledFromNoValueAttribute = true;
                    }
                }
                else
                {
                    // there are no pending action
                    // disable the command
                    this.disabledFromNoValueAttribute = true;
                }
            }

            // now update us
            this.UpdateInternalEnabled();
        }
        #endregion

        #region Event handling

        /// <summary>
        /// Restore the previously saved value.
        /// </summary>
        private void RestorePreviousValue()
        {
            // set a flag to change the request phase to notify but keep the State
            this.restoringPreviousCommandValue = true;
            this.SetValue(this, this.previousValue);
            this.restoringPreviousCommandValue = false;
        }

        #region ValueChanged
        /// <summary>
        /// Signs of a ValueChanged event
        /// </summary>
        /// <param name="sender">the sender of the event</param>
        /// <param name="value">the new value</param>
        /// <note>
        /// The event is fired only when the value is changed
        /// </note>
        public delegate void ValueChangedEventHandler(object sender, CommandValueType value);

        /// <summary>
        /// Will be fired when the value has changed.
        /// </summary>
        /// <note>
        /// The event is fired only when the value is changed.
        /// </note>
        public event ValueChangedEventHandler ValueChanged;
        #endregion


        /// <summary>
        /// Gets or Sets the CommandValueInterfaceComponentBase components we are working with this command.
        /// </summary>
        /// <note>This accessor may be set only once and is set by derived classes</note>
        protected CommandValueInterfaceComponentBase<CommandValueType> ValueCommandInterfaceComponent
        {
            get { return valueCommandInterfaceComponent; }
            set
            {
                // The component can be set only once and never to null. Both cases fail a debug
                // assertion and leave the current component in place.
                if (valueCommandInterfaceComponent == null)
                {
                    if (value != null)
                    {
                        // keep a reference
                        valueCommandInterfaceComponent = value;
                        // have this command allow this update
                        valueCommandInterfaceComponent.EnabledAttributeUpdateAllowed = Enabled && Visible;

                        // update the value has it has existing configuration node
                        ValueCommandInterfaceComponent.ConfigurationRootNodeName = _CommandCustomDataXmlNodeName;

                        // add a new ChildReader for the component parameters
                        RegisterInterfaceComponent(ValueCommandInterfaceComponent);

                        InternalSenderTool.RegisterInternalSender(ValueCommandInterfaceComponent);

                        RootXmlReader.RegisterChildReader(ValueCommandInterfaceComponent.RootXmlReaderProvider);

                        // treatments of events from the valueCommandInterfaceComponent
                        ValueCommandInterfaceComponent.ValueChanged += UpdateValueInterface;
                        ValueCommandInterfaceComponent.MinimumValueChanged += UpdateMinimumValueInterface;
                        ValueCommandInterfaceComponent.MaximumValueChanged += UpdateMaximumValueInterface;
                        ValueCommandInterfaceComponent.ValueAttributeChanged += ValueAttributeChangedHandler;
                        ValueCommandInterfaceComponent.ValueLabelChanged += UpdateValueLabelInterface;
                        ValueCommandInterfaceComponent.MinimumValueLabelChanged += UpdateMinimumValueLabelInterface;
                        ValueCommandInterfaceComponent.MaximumValueLabelChanged += UpdateMaximumValueLabelInterface;
                        ValueCommandInterfaceComponent.EnabledChanged += ValueComponentValueEnabledChangeDelegate;
                        ValueCommandInterfaceComponent.VisibleChanged += UpdateValueVisibleInterface;
                        ValueCommandInterfaceComponent.DisplayedValueChanged += SetDisplayedValue;
                        ValueCommandInterfaceComponent.DisplayedMinimumValueChanged += UpdateDisplayedMinimumValueInterface;
                        ValueCommandInterfaceComponent.DisplayedMaximumValueChanged += UpdateDisplayedMaximumValueInterface;
                        ValueCommandInterfaceComponent.TitleForeColorChanged += UpdateValueForeColorInterface;
                        ValueCommandInterfaceComponent.TitleBackColorChanged += UpdateValueBackColorInterface;



                        // Update the value from component
                        UpdateInterface();
                    }
                    else
                    {
                        Debug.Fail(String.Format(System.Globalization.CultureInfo.InvariantCulture, _ErrorMsgCanNotChangeCommandValueInterfaceComponent, GetType().FullName, _FunctionNameValueCommandInterfaceComponent));
                    }
                }
                else
                {
                    Debug.Fail(String.Format(System.Globalization.CultureInfo.InvariantCulture, _ErrorMsgCommandValueInterfaceComponentAlreadySet, GetType().FullName, _FunctionNameValueCommandInterfaceComponent));
                }
            }
        }

        /// <summary>
        /// Gets the ValueCommandInterfaceComponent supplied in constructor. Derived classes must
        /// provide a function for that.
        /// </summary>
        /// <returns></returns>
        protected abstract CommandValueInterfaceComponentBase<CommandValueType> GetValueCommandInterfaceComponent();

        /// <summary>
        /// Sets the new value for the command
        /// </summary>
        /// <param name="sender">the value sender</param>
        /// <param name="newValue">the new value</param>
        /// <note>
        /// Fires the <c>ValueChanged</c> event.
        /// The event is fired only when the value is changed
        /// </note>
        public virtual void SetValue(object sender, CommandValueType newValue)
        {
            Debug.Assert(ValueCommandInterfaceComponent != null, String.Format(System.Globalization.CultureInfo.InvariantCulture, _ErrorMsgNoCommandValueInterfaceComponent, GetType().FullName, _FunctionNameSetValue));

            // Clamping happens before the equality test, so a value outside the limits that clamps
            // to the current value counts as no change. Example: with limits 0 to 100 and a
            // current value of 100, SetValue(150) is clamped to 100 and fires nothing.
            newValue = BoundValue(newValue);

            // The value is committed on the first call regardless of equality, so the first
            // SetValue always initializes it. Later calls need a real change, and when the value
            // component is disabled only this command itself or the backing component may change
            // it; calls from the graphical interface or outside are then ignored.
            bool hasToUpdateValue = !this.valueIsInitialized ||
                (!ValueCommandInterfaceComponent.ValuesAreEquals(GetValue(), newValue) &&
                (
                 !(!this.ValueEnabled && sender != this) || // disabled value are setable only from the command
                 sender == ValueCommandInterfaceComponent // component is bypassing disabled/hidden state for update (important for auto update window sequences)
                ));

            if (hasToUpdateValue)
            {
                // if nothing is already in progress ...
                if (CommandRequestState == RequestStateIds.NoMemorizedRequest)
                {
                    previousValue = value;
                }
                this.value = newValue;

                this.valueIsInitialized = true;
            }


            // fire regardless the ValueCommandInterfaceComponent.SetValue to update interface before possibly a window flow process 
            // in callback SetDisplayedValue 

            // value is apdapted to fit to the Value
            // => set it regardless oif it's changed as a widget may have changed
            if (sender != this.ValueCommandInterfaceComponent)
            { // the Value component has not been the source of this setValue() :
                // => update Value.
                ValueCommandInterfaceComponent.SetValue(this, GetValue());
            }

            // graphicalInterface and updateDisplayedValueInterface has to be
            // be done first : else internalValue update from SetDisplayedValue
            // will be overwritten
            if (sender != this.GraphicalInterface)
            { // this methid has not been called from the graphical interface
                // => update interface
                if (this.GraphicalInterface != null)
                {
                    UpdateValueInterface(this, GetValue());
                }
            }

            // The event, the text update and the request memorization depend on the same flag. A
            // call that sets no new value therefore notifies no one and starts no device request.
            if (hasToUpdateValue)
            {
                if (ValueChanged != null)
                {
                    // Listeners outside see the sender as mapped by InternalSenderTool, so
                    // internal components are not exposed as senders.
                    ValueChanged(InternalSenderTool.GetSenderForOutside(sender), GetValue());
                }

                if (AutoUpdateDisplayedValueFromValue)
                {
                    // the user wants that DisplayedValue should follow every
                    // Value changes.
                    // Do the job.
                    SetDisplayedValue(sender, GetStringValueFromValue(GetValue()));
                }
                // Changes made by the command itself or by a restore after a failed request never
                // memorize a request. Without this rule, restoring the previous value would start
                // a new request that could fail again in a loop.
                if ((sender != this) && (!restoringPreviousCommandValue) && (UseCommandRequest))
                {
                    CommandRequestState = RequestStateIds.Memorized;
                }
            }
        }

        /// <summary>
        /// Gets the value
        /// </summary>
        /// <returns>the value</returns>
        public CommandValueType GetValue()
        {
            return value;
        }

        /// <summary>
        /// Verifies that the value is correct in relation with constraints of the Value (i.e. the minimum and maximum values that the component can contains).
        /// If the value is too Low or too great, it's internal value is adapted the range boundaries.
        /// </summary>
        /// <param name="value">the value to bound</param>
        /// <returns>the value of the boundedvalue</returns>
        protected virtual CommandValueType BoundValue(CommandValueType value)
        {
            CommandValueType boundedValue = value;

            CommandValueType limitInRange = ValueCommandInterfaceComponent.GetMinimumValue();
            if (ValueCommandInterfaceComponent.ValueIsLower(value, limitInRange))
            { // this value if too low to fit in constraints
                // use the lowest value in range.
                boundedValue = limitInRange;
            }
            else
            {
                limitInRange = ValueCommandInterfaceComponent.GetMaximumValue();
                // we are OK with the minimum boundary
                // => verify the maximum boundary
                if (ValueCommandInterfaceComponent.ValueIsGreater(value, limitInRange))
                { // this value if too great to fit in constraints
                    // use the highest value in range.
                    boundedValue = limitInRange;
                }
            }

            return boundedValue;
        }
        #endregion

        #region Value steps
        /// <summary>
        /// Sets or Gets the value to use when using arrows.
        /// </summary>
        public CommandValueType ValueMinimumStep
        {
            get
            {
                return valueMinimumStep;
            }
            set
            {
                valueMinimumStep = value;
                if (GraphicalInterface != null)
                {
                    GraphicalInterface.ValueMinimumStep = ValueMinimumStep;
                }
            }
        }

        /// <summary>
        /// Sets or Gets the value to use when using arrows with shift key pressed.
        /// </summary>
        public CommandValueType ValueMaximumStep
        {
            get
            {
                return valueMaximumStep;
            }
            set
            {
                valueMaximumStep = value;
                if (GraphicalInterface != null)
                {
                    GraphicalInterface.ValueMaximumStep = ValueMaximumStep;
                }
            }
        }
        #endregion

        #region DisplayedValue
        /// <summary>
        /// Sets the DisplayedValue.
        /// </summary>
        /// <param name="sender">the initial sender</param>
        /// <param name="newValue">the value displayed</param>
        /// <note>
        /// <p>
        /// The user can type directly a numeric representation in the GUI.
        /// As he may type wrong representations we want to filter that
        /// to only fire representation change on a Valid Numeric value.
        /// </p>
        /// </note>
        public virtual void SetDisplayedValue(object sender, string newValue)
        {
            Debug.Assert(ValueCommandInterfaceComponent != null, String.Format(System.Globalization.CultureInfo.InvariantCulture, _ErrorMsgNoCommandValueInterfaceComponent, GetType().FullName, _FunctionNameSetValue));

            // Invalid text never changes the stored text. It only refreshes the control so that
            // rejected input does not stay shown. See the else branch.
            if (StringValueIsValid(newValue))
            {
                bool hasToUpdateInternalValue = true;

                // Null and empty are treated as equal. A null text is a change only when the
                // stored text is non-empty; a non-null text with no stored text is always a
                // change.
                if (newValue != null)
                {
                    if (GetDisplayedValue() != null)
                    {
                        hasToUpdateInternalValue = !newValue.Equals(GetDisplayedValue());
                    }
                }
                else
                {
                    hasToUpdateInternalValue = !String.IsNullOrEmpty(GetDisplayedValue());
                }

                if (hasToUpdateInternalValue)
                {
                    // While the value component is disabled, only the component can change the
                    // stored text. The component and the interface are still refreshed below with
                    // the text already stored.
                    if (ValueEnabled || sender == ValueCommandInterfaceComponent)
                    {
                        displayedValue = newValue;
                    }
                }
                // else false it ignores the update force done in request to a componentUpdate => 
                // graphicalInterface update will have priority on componentUpdate (false for initialisation purpose)
                // note: value being update is going to be update anyway
                if (sender != ValueCommandInterfaceComponent)
                { // the Value component has not been the source of this setValue() :
                    // => update Value.
                    ValueCommandInterfaceComponent.SetDisplayedValue(this, GetDisplayedValue());
                }

                // graphicalInterface and updateDisplayedValueInterface has to be
                // be done first : else internalValue update from SetValue 
                // will be overwritten
                if (sender != this.GraphicalInterface)
                { // this methid has not been called from the graphical interface
                    // => update interface
                    if (this.GraphicalInterface != null)
                    {
                        UpdateDisplayedValueInterface(this, GetDisplayedValue());
                    }
                }

                // Parsing back to a value happens last, after the component and the interface are
                // refreshed. SetValue with AutoUpdateDisplayedValueFromValue set then calls back
                // into SetDisplayedValue, but with equal text it changes nothing, so the recursion
                // ends.
                if (hasToUpdateInternalValue)
                {
                    if (AutoUpdateValueFromDisplayedValue)
                    {
                        // the user want that the Value value follows the value he types
                        SetValue(sender, GetValueFromStringValue(GetDisplayedValue()));
                    }
                }
            } // text is correct
            else
            {
                // update interface : else a badText may be keep in graphicalContext without true notification
                if (this.GraphicalInterface != null)
                {
                    UpdateDisplayedValueInterface(this, GetDisplayedValue());
                }
            }
        }

        /// <summary>
        /// Gets the DisplayedValue
        /// </summary>
        /// <returns>a string representing the DisplayedValue</returns>
        public string GetDisplayedValue()
        {
            return displayedValue;
        }

        /// <summary>
        /// Get notification about characters comminng from the graphical interface.
        /// </summary>
        /// <param name="newChar">the new char anticipate to fill the graphical interface texte</param>
        /// <returns>true if the new char is finally accepted</returns>
        /// <note>
        /// This method is called by the graphicalInterface when the user is typing to
        /// edit the value directly from the interface.
        /// </note>
        protected virtual bool DisplayedValueCheckNewCharHandler(object sender, char newChar)
        {
            return true;
        }

        /// <summary>
        /// Get notification about the new value of the text box from graphical interface.
        /// </summary>
        /// <param name="newValue">the new text from the graphical interface</param>
        /// <note>
        /// This method is called by the graphicalInterface when the user has typed
        /// a character in the interface.
        /// </note>
        protected virtual void DisplayedValueChangedHandler(object sender, string newValue)
        {
        }
        #endregion DisplayedValue

        #region LaunchCommand
        /// <summary>
        /// This function allows to launch the command from other objects. It's mainly added to simplify test program stimuli generation.
        /// </summary>
        /// <param name="arguments">the command parameters</param>
        public override void LaunchCommand(params object[] arguments)
        {
            // Exactly three arguments are expected, in the order of LaunchCommandArgumentIds:
            // sender, command and value.
            Debug.Assert(arguments.Length == Enum.GetValues(typeof(LaunchCommandArgumentIds)).Length, String.Format(System.Globalization.CultureInfo.InvariantCulture, _ErrorMsgBadArgumentsCountForFunction, GetType().FullName, _FunctionNameLaunchCommand, arguments.Length, Enum.GetValues(typeof(LaunchCommandArgumentIds)).Length));

            object sender = null;
            try
            {
                sender = arguments[(int)LaunchCommandArgumentIds.Sender];
            }
            catch (System.InvalidCastException)
            {
                Debug.Fail(String.Format(System.Globalization.CultureInfo.InvariantCulture, _ErrorMsgCanNotConvertArgumentToType, GetType().FullName, _FunctionNameLaunchCommand, LaunchCommandArgumentIds.Sender, typeof(object).FullName));
                throw;
            }

            string command = null;
            try
            {
                command = (string)arguments[(int)LaunchCommandArgumentIds.Command];
            }
            catch (System.InvalidCastException)
            {
                Debug.Fail(String.Format(System.Globalization.CultureInfo.InvariantCulture, _ErrorMsgCanNotConvertArgumentToType, GetType().FullName, _FunctionNameLaunchCommand, LaunchCommandArgumentIds.Command, typeof(string).FullName));
                throw;
            }

            // The command name is compared without regard to case. Any other name only fails a
            // debug assertion and does nothing.
            if (string.Compare(_LaunchCommandSetValueCommand, command, true /*ignoreCase*/) == 0)
            {
                string value = null;
                try
                {
                    value = (string)arguments[(int)LaunchCommandArgumentIds.Value];
                }
                catch (System.InvalidCastException)
                {
                    Debug.Fail(String.Format(System.Globalization.CultureInfo.InvariantCulture, _ErrorMsgCanNotConvertArgumentToType, GetType().FullName, _FunctionNameLaunchCommand, LaunchCommandArgumentIds.Value, typeof(string).FullName));
                    throw;
                }

                // The text is parsed without calling StringValueIsValid, so handling of bad text
                // depends on GetValueFromStringValue.
                CommandValueType newValue = GetValueFromStringValue(value);
                SetValue(sender, newValue);
            }
            else
            {
                Debug.Fail(String.Format(System.Globalization.CultureInfo.InvariantCulture, _ErrorMsgUnknownLaunchCommand, GetType().FullName, _FunctionNameLaunchCommand, command));
            }

        }
        #endregion LaunchCommand

        #region Update command interface
        /// <summary>
        /// Specifies if the value commmand should be automaticaly updated by the SetDisplayedValue when the value is set.
        /// </summary>
        protected bool AutoUpdateDisplayedValueFromValue
        {
            get { return autoUpdateDisplayedValueFromValue; }
            set
            {
                autoUpdateDisplayedValueFromValue = value;
                if (ValueCommandInterfaceComponent != null)
                {
                    // Changing the flag refreshes the text from the current value at once,
                    // whatever value the flag now has.
                    SetDisplayedValue(this, GetStringValueFromValue(GetValue()));
                }
            }
        }

        /// <summary>
        /// Specifies if the value Value should be automaticaly updated from the value commmand value when the DisplayedValue is set.
        /// </summary>
        protected bool AutoUpdateValueFromDisplayedValue
        {
            get { return autoUpdateValueFromDisplayedValue; }
            set
            {
                autoUpdateValueFromDisplayedValue = value;
                if (ValueCommandInterfaceComponent != null)
                {
                    // Changing the flag sets the value from the current text at once, whatever
                    // value the flag now has.
                    SetValue(this, GetValueFromStringValue(GetDisplayedValue()));
                }
            }
        }
        #region minimum and maximum step
        /// <summary>
        /// Update the MinimumValue in the command interface.
        /// </summary>
        /// <param name="sender">the initial sender</param>
        /// <param name="value">the new MinimumValue to set in the command interface</param>
        protected virtual void UpdateMinimumValueInterface(object sender, CommandValueType value)
        {
            if (GraphicalInterface != null)
            {
                if (sender != GraphicalInterface)
                { // this method has not been called from the graphical interface
                    // => update interface
                    GraphicalInterface.MinimumValue = value;
                }
            }
        }

        /// <summary>
        /// Update the MaximumValue in the command interface.
        /// </summary>
        /// <param name="sender">the initial sender</param>
        /// <param name="value">the new MaximumValue to set in the command interface</param>
        protected virtual void UpdateMaximumValueInterface(object sender, CommandValueType value)
        {
            if (GraphicalInterface != null)
            {
                if (sender != GraphicalInterface)
                { // this method has not been called from the graphical interface
                    // => update interface
                    GraphicalInterface.MaximumValue = value;
                }
            }
        }
        #endregion
        /// <summary>
        /// Update the Value in the command interface.
        /// </summary>
        /// <param name="sender">the initial sender</param>
        /// <param name="value">the new Value to set in the command interface</param>
        protected virtual void UpdateValueInterface(object sender, CommandValueType value)
        {
            if (GraphicalInterface != null)
            {
                if (sender != GraphicalInterface)
                { // this method has not been called from the graphical interface
                    // => update interface
                    GraphicalInterface.SetValue(sender, value);
                }
            }
        }

        /// <summary>
        /// Update the ValueLabel of the command interface.
        /// </summary>
        /// <param name="sender">the initial sender</param>
        /// <param name="title">the ValueLabel to use</param>
        protected virtual void UpdateValueLabelInterface(object sender, string title)
        {
            Debug.Assert(ValueCommandInterfaceComponent != null, String.Format(System.Globalization.CultureInfo.InvariantCulture, _ErrorMsgNoCommandValueInterfaceComponent, GetType().FullName, _FunctionNameUpdateValueLabelInterface));

            if ((ValueCommandInterfaceComponent.ValueLabelInterfaceUpdateAllowed))
            {// a update is allowed
                if (GraphicalInterface != null)
                {
                    if (sender != GraphicalInterface)
                    { // this method has not been called from the graphical interface
                        // => update interface
                        if (title == null)
                        {
                            title = string.Empty;
                        }
                        GraphicalInterface.ValueLabel = title;
                    }
                }
            }

        }

        /// <summary>
        /// Update the MinimumValueLabel of the command interface.
        /// </summary>
        /// <param name="sender">the initial sender</param>
        /// <param name="title">the MinimumValueLabel to use</param>
        protected virtual void UpdateMinimumValueLabelInterface(object sender, string title)
        {
            Debug.Assert(ValueCommandInterfaceComponent != null, String.Format(System.Globalization.CultureInfo.InvariantCulture, _ErrorMsgNoCommandValueInterfaceComponent, GetType().FullName, _FunctionNameUpdateMinimumValueLabelInterface));

            if ((ValueCommandInterfaceComponent.ValueLabelInterfaceUpdateAllowed))
            {// a update is allowed
                if (GraphicalInterface != null)
                {
                    if (sender != GraphicalInterface)
                    { // this method has not been called from the graphical interface
                        // => update interface
                        if (title == null)
                        {
                            title = string.Empty;
                        }
                        GraphicalInterface.MinimumValueLabel = title;
                    }
                }
            }

        }

        /// <summary>
        /// Update the MaximumValueLabel of the command interface.
        /// </summary>
        /// <param name="sender">the initial sender</param>
        /// <param name="title">the MaximumValueLabel to use</param>
        protected virtual void UpdateMaximumValueLabelInterface(object sender, string title)
        {
            Debug.Assert(ValueCommandInterfaceComponent != null, String.Format(System.Globalization.CultureInfo.InvariantCulture, _ErrorMsgNoCommandValueInterfaceComponent, GetType().FullName, _FunctionNameUpdateMaximumValueLabelInterface));

            if ((ValueCommandInterfaceComponent.ValueLabelInterfaceUpdateAllowed))
            {// a update is allowed
                if (GraphicalInterface != null)
                {
                    if (sender != GraphicalInterface)
                    { // this method has not been called from the graphical interface
                        // => update interface
                        if (title == null)
                        {
                            title = string.Empty;
                        }
                        GraphicalInterface.MaximumValueLabel = title;
                    }
                }
            }
        }

        /// <summary>
        /// Gets or Sets the Enabled property of the Value.
        /// </summary>
        public bool ValueEnabled
        {
            get
            {
                Debug.Assert(ValueCommandInterfaceComponent != null, String.Format(System.Globalization.CultureInfo.InvariantCulture, _ErrorMsgNoCommandValueInterfaceComponent, GetType().FullName, _FunctionNameValueEnabled));

                return ValueCommandInterfaceComponent.GetEnabled();
            }

            protected set
            {
                Debug.Assert(ValueCommandInterfaceComponent != null, String.Format(System.Globalization.CultureInfo.InvariantCulture, _ErrorMsgNoCommandValueInterfaceComponent, GetType().FullName, _FunctionNameValueEnabled));

                ValueCommandInterfaceComponent.SetEnabled(this, value);
            }
        }

        /// <summary>
        /// React to value Enabled changes : reset value to update the interface.
        /// <param name="sender">the sender of the request</param>
        /// <param name="enabled">new state of the enabled attribute</param>
        /// </summary>
        protected virtual void ValueComponentValueEnabledChangeDelegate(object sender, bool enabled)
        {
            // when Value turns into enabled state =>
            // verify that value is in the acceptable range
            if (enabled)
            {
                // The value is read from the component and not from this command, because the
                // component may hold a value set while it was disabled and outside the current
                // limits.
                CommandValueType valueToCheck = ValueCommandInterfaceComponent.GetValue();
                CommandValueType boundedValue = BoundValue(valueToCheck);
                bool hasToRebound = !ValueCommandInterfaceComponent.ValuesAreEquals(valueToCheck, boundedValue);
                if (hasToRebound)
                {
                    // The sender is mapped, so it is not this command. A value that changes is
                    // then memorized as a request when requests are used.
                    SetValue(InternalSenderTool.GetSenderForOutside(this), boundedValue);
                }
            }
            UpdateValueEnabledInterface(sender, enabled);
        }

        /// <summary>
        /// Update the ValueEnabled attribute in the command interface.
        /// </summary>
        /// <param name="sender">the initial sender</param>
        /// <param name="enabled">the ValueEnabled state to use</param>
        protected virtual void UpdateValueEnabledInterface(object sender, bool enabled)
        {
            if (GraphicalInterface != null)
            {
                if (sender != GraphicalInterface)
                { // this method has not been called from the graphical interface
                    // => update interface
                    GraphicalInterface.DisplayedValueEnabled = enabled;
                }
            }
        }

        /// <summary>
        /// Gets or Sets the Visible property of the Value.
        /// </summary>
        public bool ValueVisible
        {
            get
            {
                Debug.Assert(ValueCommandInterfaceComponent != null, String.Format(System.Globalization.CultureInfo.InvariantCulture, _ErrorMsgNoCommandValueInterfaceComponent, GetType().FullName, _FunctionNameValueVisible));

                return ValueCommandInterfaceComponent.GetVisible();
            }

            protected set
            {
                Debug.Assert(ValueCommandInterfaceComponent != null, String.Format(System.Globalization.CultureInfo.InvariantCulture, _ErrorMsgNoCommandValueInterfaceComponent, GetType().FullName, _FunctionNameValueVisible));

                ValueCommandInterfaceComponent.SetVisible(this, value);
            }
        }

        /// <summary>
        /// React to value Visible changes : reset value to update the interface.
        /// <param name="sender">the sender of the request</param>
        /// <param name="visible">new state of the visible attribute</param>
        /// </summary>
        protected virtual void UpdateValueVisibleInterface(object sender, bool visible)
        {
            if (GraphicalInterface != null)
            {
                if (sender != GraphicalInterface)
                { // this method has not been called from the graphical interface
                    // => update interface
                    GraphicalInterface.DisplayedValueVisible = visible;
                }
            }
        }

        /// <summary>
        /// Update the value of DisplayedValue in the command interface.
        /// </summary>
        /// <param name="sender">the initial sender</param>
        /// <param name="value">the value to use</param>
        protected virtual void UpdateDisplayedValueInterface(object sender, string value)
        {
            if (GraphicalInterface != null)
            {
                if (sender != GraphicalInterface)
                { // this method has not been called from the graphical interface
                    // => update interface
                    GraphicalInterface.SetDisplayedValue(sender, value);
                }
            }
        }

        /// <summary>
        /// Update the minimum value of DisplayedValue in the command interface.
        /// </summary>
        /// <param name="sender">the initial sender</param>
        /// <param name="value">the value to use</param>
        protected virtual void UpdateDisplayedMinimumValueInterface(object sender, string value)
        {
            if (GraphicalInterface != null)
            {
                if (sender != GraphicalInterface)
                { // this method has not been called from the graphical interface
                    // => update interface
                    GraphicalInterface.DisplayedMinimumValue = value;
                }
            }
        }

        /// <summary>
        /// Update the maximum value of DisplayedValue in the command interface.
        /// </summary>
        /// <param name="sender">the initial sender</param>
        /// <param name="value">the value to use</param>
        protected virtual void UpdateDisplayedMaximumValueInterface(object sender, string value)
        {
            if (GraphicalInterface != null)
            {
                if (sender != GraphicalInterface)
                { // this method has not been called from the graphical interface
                    // => update interface
                    GraphicalInterface.DisplayedMaximumValue = value;
                }
            }
        }


        /// <summary>
        /// Update the GraphicalInterface backColor
        /// </summary>
        /// <param name="sender">the initial sender</param>
        /// <param name="color">the new backColor to set in the ValueCommandInterfaceComponent</param>
        protected virtual void UpdateValueBackColorInterface(object sender, Color color)
        {
            Debug.Assert(ValueCommandInterfaceComponent != null, String.Format(System.Globalization.CultureInfo.InvariantCulture, _ErrorMsgNoCommandValueInterfaceComponent, GetType().FullName, _FunctionNameUpdateValueBackColorInterface));

            if ((ValueCommandInterfaceComponent.ValueInterfaceUpdateAllowed))
            {// a update is allowed
                // An empty colour means "not set" and leaves the current colour of the control
                // unchanged.
                if (!color.Equals(Color.Empty))
                {
                    if (GraphicalInterface != null)
                    {
                        if (sender != GraphicalInterface)
                        {
                            GraphicalInterface.DisplayedValueBackColor = color;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Update the GraphicalInterface foreColor
        /// </summary>
        /// <param name="sender">the initial sender</param>
        /// <param name="color">the new foreColor to set in the ValueCommandInterfaceComponent</param>
        protected virtual void UpdateValueForeColorInterface(object sender, Color color)
        {
            Debug.Assert(ValueCommandInterfaceComponent != null, String.Format(System.Globalization.CultureInfo.InvariantCulture, _ErrorMsgNoCommandValueInterfaceComponent, GetType().FullName, _FunctionNameUpdateValueForeColorInterface));

            if ((ValueCommandInterfaceComponent.ValueInterfaceUpdateAllowed))
            {// a update is allowed
                if (!color.Equals(Color.Empty))
                {
                    if (GraphicalInterface != null)
                    {
                        if (sender != GraphicalInterface)
                        {
                            GraphicalInterface.DisplayedValueForeColor = color;
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Gets the value as a string corresponding to the type.
        /// </summary>
        /// <param name="value">the value to convert to a string</param>
        /// <returns>the corresponding string</returns>
        protected abstract string GetStringValueFromValue(CommandValueType value);

        /// <summary>
        /// Gets the value corresponding to the string
        /// </summary>
        /// <param name="textValue">The string to convert in a value</param>
        /// <returns>The corresponding value</returns>
        protected abstract CommandValueType GetValueFromStringValue(string textValue);

        /// <summary>
        /// Filters a string value to see if it could be converted to the type.
        /// </summary>
        /// <param name="textValue">the string to check</param>
        /// <returns><c>true</c> if the string value is accepted for this type</returns>
        protected abstract bool StringValueIsValid(string textValue);

        /// <summary>
        /// Updates all the interface with the defined backings provided by the value component.
        /// </summary>
        protected override void UpdateInterface()
        {
            base.UpdateInterface();

            if (ValueCommandInterfaceComponent != null)
            {
                // The component is passed as sender, so SetValue takes the value even while it is
                // disabled and does not push it back to the component.
                SetValue(ValueCommandInterfaceComponent, ValueCommandInterfaceComponent.GetValue());
                UpdateValueInterface(this, GetValue());
                UpdateMinimumValueInterface(this, ValueCommandInterfaceComponent.GetMinimumValue());
                UpdateMaximumValueInterface(this, ValueCommandInterfaceComponent.GetMaximumValue());
                UpdateValueLabelInterface(this, ValueCommandInterfaceComponent.GetTitleValue());
                UpdateMinimumValueLabelInterface(this, ValueCommandInterfaceComponent.GetMinimumValueLabel());
                UpdateMaximumValueLabelInterface(this, ValueCommandInterfaceComponent.GetMaximumValueLabel());
                UpdateValueEnabledInterface(this, ValueCommandInterfaceComponent.GetEnabled());
                UpdateValueVisibleInterface(this, ValueCommandInterfaceComponent.GetVisible());
                // The displayed text is refreshed after SetValue above, which may have changed it.
                UpdateDisplayedValueInterface(this, GetDisplayedValue());
                UpdateDisplayedMinimumValueInterface(this, ValueCommandInterfaceComponent.GetDisplayedMinimumValue());
                UpdateDisplayedMaximumValueInterface(this, ValueCommandInterfaceComponent.GetDisplayedMaximumValue());
                UpdateValueBackColorInterface(this, ValueCommandInterfaceComponent.GetTitleBackColor());
                UpdateValueForeColorInterface(this, ValueCommandInterfaceComponent.GetTitleForeColor());
            }
        }
        #endregion

        #region Event delegates
        /// <summary>
        /// React to value Attribute modifications : disable the command if it can not be used.
        /// <param name="sender">the sender of the event</param>
        /// <param name="attribute">the new value attribute</param>
        /// </summary>
        private void ValueAttributeChangedHandler(object sender, IAttribute attribute)
        {
            UpdateInternalEnabledFromValueAttribute();
        }
        #endregion

        #region Event handling from interface components

        /// <summary>
        /// React to value Value changes.
        /// <param name="sender">the sender of the request</param>
        /// <param name="value">new value</param>
        ///</summary>
        private void ValueChangedHandler(object sender, CommandValueType value)
        {
            // Requests that this command sent come back through the interface and are ignored
            // here, so they do not loop.
            if (sender != this) // not my sent request
            {
                SetValue(sender, value);
            }
        }

        /// <summary>
        /// React to value DisplayedValue changes.
        /// <param name="sender">the sender of the request</param>
        /// <param name="textValue">new value</param>
        /// </summary>
        protected virtual void DisplayedValueValidatedHandler(object sender, string textValue)
        {
            if (sender != this) // not my sent request
            {
                SetDisplayedValue(sender, textValue);
            }
        }

        #endregion

        #region configuration

        /// <summary>
        /// Gets the configuration schema of this object.
        /// </summary>
        protected override string ConfigurationXsdFilePath
        {
            get
            {
                string xsdFullPath = null;
                if (Tool != null)
                {
                    // The schema path is relative and is resolved through the tool. Without a tool
                    // the property returns null after a debug assertion.
                    xsdFullPath = Tool.GetFullAbsoluteDataPath(null, _ValueCommandConfigurationXsdPath);
                }
                else
                {
                    Debug.Fail(String.Format(System.Globalization.CultureInfo.InvariantCulture, _ErrorMsgNoTool, GetType().FullName, _FunctionNameConfigurationXsdFilePath));
                }
                return xsdFullPath;
            }
        }
        #endregion

        #region Enabled

        /// <summary>
        /// En/Dis-able the object.
        /// </summary>
        /// <note>
        /// The change will be valid only if the tab page was visible.
        /// <p>If app is disabled the enable is propagated only on opening</p>
        /// <p>A modification to the state of the tab has no effect 
        /// if the state is to be disabled and the app is not</p>
        /// </note>
        public override bool Enabled
        {
            set
            {
                MainEnabled = value;
                if (ValueCommandInterfaceComponent != null)
                {
                    // The component receives the effective Enabled state read back after the
                    // internal state is applied, not the value that was requested.
                    ValueCommandInterfaceComponent.SetEnabled(this, Enabled);
                }
            }
        }

        /// <summary>
        /// En/Hide the object.
        /// </summary>
        /// <note>
        /// <p>A modification to the state of the tab has no effect 
        /// if the state is to be hided and the app is not</p>
        /// </note>
        public override bool Visible
        {
            set
            {
                // a modification to the value of the tab has no effect 
                // if the state is to be hided and the app is not
                base.Visible = value; //Visible will not be lock if parent is not visible
                if (ValueCommandInterfaceComponent != null)
                {
                    ValueCommandInterfaceComponent.SetVisible(this, Visible);
                }
            }
        }
        #endregion

        #region ICommand interface
        /// <summary>
        /// Notifies the command that it has just been initialized.
        /// After this call, the command can do its own initializations just after all the others commands have been
        /// initialized.
        /// </summary>
        public override void Initialize()
        {
            // The component is attached before base initialization, so its configuration reader is
            // registered before the configuration is read.
            ValueCommandInterfaceComponent = GetValueCommandInterfaceComponent();

            base.Initialize();

            // initialize the graphical command interface callback in case the configuration has not updated them all.
            if (this.GraphicalInterface != null)
            {
                GraphicalInterface.ValueChanged += ValueChangedHandler;
                GraphicalInterface.DisplayedValueValidated += DisplayedValueValidatedHandler;
                GraphicalInterface.DisplayedValueCheckChar = DisplayedValueCheckNewCharHandler;
                GraphicalInterface.DisplayedValueChanged += DisplayedValueChangedHandler;
                // The steps are pushed again because they may have been set before the graphical
                // interface existed.
                GraphicalInterface.ValueMinimumStep = ValueMinimumStep;
                GraphicalInterface.ValueMaximumStep = ValueMaximumStep;
            }
        }

        /// <summary>
        /// Notifies the command that it has been released.
        /// After this call, the command can do its own releases just before all the others commands will be released.
        /// </summary>
        public override void Release()
        {
            // remove the graphical command interface callback
            if (this.GraphicalInterface != null)
            {
                GraphicalInterface.ValueChanged -= ValueChangedHandler;
                GraphicalInterface.DisplayedValueValidated -= DisplayedValueValidatedHandler;
                // The character filter is a single delegate and not an event, so it is cleared by
                // assignment.
                GraphicalInterface.DisplayedValueCheckChar = null;
                GraphicalInterface.DisplayedValueChanged -= DisplayedValueChangedHandler;
            }

            if (ValueCommandInterfaceComponent != null)
            {
                // treatments of events from the valueCommandInterfaceComponent
                ValueCommandInterfaceComponent.ValueChanged -= UpdateValueInterface;
                ValueCommandInterfaceComponent.MinimumValueChanged -= UpdateMinimumValueInterface;
                ValueCommandInterfaceComponent.MaximumValueChanged -= UpdateMaximumValueInterface;
                ValueCommandInterfaceComponent.ValueAttributeChanged -= ValueAttributeChangedHandler;
                ValueCommandInterfaceComponent.ValueLabelChanged -= UpdateValueLabelInterface;
                ValueCommandInterfaceComponent.MinimumValueLabelChanged -= UpdateMinimumValueLabelInterface;
                ValueCommandInterfaceComponent.MaximumValueLabelChanged -= UpdateMaximumValueLabelInterface;
                ValueCommandInterfaceComponent.EnabledChanged -= ValueComponentValueEnabledChangeDelegate;
                ValueCommandInterfaceComponent.VisibleChanged -= UpdateValueVisibleInterface;
                ValueCommandInterfaceComponent.DisplayedValueChanged -= SetDisplayedValue;
                ValueCommandInterfaceComponent.DisplayedMinimumValueChanged -= UpdateDisplayedMinimumValueInterface;
                ValueCommandInterfaceComponent.DisplayedMaximumValueChanged -= UpdateDisplayedMaximumValueInterface;
                ValueCommandInterfaceComponent.TitleForeColorChanged -= UpdateValueForeColorInterface;
                ValueCommandInterfaceComponent.TitleBackColorChanged -= UpdateValueBackColorInterface;
            }

            base.Release();
        }

        /// <summary>
        /// Notifies the command that the request it was waiting for has just been terminated (with success or not).
        /// This function is called synchronously in the context of the ICommandsContainer which has initated the command request.
        /// </summary>
        /// <param name="sender">the sender which has treated the request</param>
        /// <param name="requestState">the new request state</param>
        protected override void OnCommandRequestStateChanged(object sender, int requestState)
        {
            if (UseCommandRequest)
            {
                switch (requestState)
                {
                    // Nothing changes while a request is in progress; previousValue stays as
                    // captured when the edit started.
                    case RequestStateIds.RequestInProgress:
                        {
                            break;
                        }
                    case RequestStateIds.RequestTerminated:
                        {
                            // save the value in case we have some undo process at hand
                            previousValue = GetValue();

                            // go back to no memorized request because we've got some anwser from the request
                            CommandRequestState = RequestStateIds.NoMemorizedRequest;

                            break;
                        }
                    case RequestStateIds.NoMemorizedRequest:
                        //nothing to do
                        break;
                    case RequestStateIds.FailedToMemorizeRequest:
                        {
                            // The restore runs with restoringPreviousCommandValue set, so it does
                            // not memorize a new request. The state is then reset to allow the
                            // next edit.
                            RestorePreviousValue();
                            CommandRequestState = RequestStateIds.NoMemorizedRequest;
                            break;
                        }
                }
            }
        }
        #endregion ICommand interface
    }
}
