/*
 * Holds a typed value with its minimum and maximum, three display texts and three labels, and
 * keeps each of them in step both ways with an optional bound parameter attribute. A change comes
 * in through a public SetX call or through an attribute's ValueChanged event. It is stored only
 * when it differs from the current one, then passes through an OnXChanged method that runs the
 * interface hook, writes back to the bound attribute unless the change came from that attribute,
 * and raises the public event. Typed value changes are also published to Tool.CommandData and may
 * launch a configured internal service, and minimum or maximum changes can clamp the value. Nested
 * XML node readers bind the attributes and the service id from configuration, and Release detaches
 * every binding.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Windows.Forms;
using System.IO;
using System.Globalization;

using ArchitectureLayer.Architecture;
using ArchitectureLayer.Services;

using ParametersManager;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Services;

using Tools;
using Tools.Xml;

namespace DeviceView.CommandPanel.Commands.Generic.InterfaceComponent
{
    /// <summary>
    /// Base for a widget holding a typed value with minimum and maximum, display texts and labels.
    /// Each part is synced both ways with an optional parameter attribute. Subclasses supply the
    /// comparisons and the interface update hooks.
    /// </summary>
    public abstract class CommandValueInterfaceComponentBase<CommandValueType> : CommandInterfaceComponentBase
    {
        /// <summary>
        /// Member names put into the error messages, so an assertion text shows which setter or
        /// handler failed to convert an attribute value.
        /// </summary>
        private const string _FunctionNameValueAttribute = "ValueAttribute";
        private const string _FunctionNameMinimumValueAttribute = "MinimumValueAttribute";
        private const string _FunctionNameMaximumValueAttribute = "MaximumValueAttribute";
        
        /// <summary>
        /// Same role as the setter names above, for the three attribute change handlers of the
        /// typed value, minimum and maximum.
        /// </summary>
        private const string _FunctionNameValueAttributeValueChanged = "ValueAttributeValueChanged";
        private const string _FunctionNameMinimumValueAttributeValueChanged = "MinimumValueAttributeValueChanged";
        private const string _FunctionNameMaximumValueAttributeValueChanged = "MaximumValueAttributeValueChanged";
        
        /// <summary>
        /// Identifies LaunchValueChangeService in the no-Tool assertion text.
        /// </summary>
        private const string _FunctionNameLaunchValueChangeService = "LaunchValueChangeService";

        // erreur message
        private const string _ErrorMsgCanNotConvertValueFromAttribute = "{0}-{1} : can not convert the value from the attribute \"{2}\" to the type \"{3}\".";
        /// <summary>
        /// Formatted with the concrete type's full name and a member-name constant. It is used only
        /// when a value change service id is set but no Tool is available to run it.
        /// </summary>
        private const string _ErrorMsgNoTool = "{0}-{1} : no ICommandTool has been provided. Use \"Tool\" accessor to provide one.";

        /// <summary>
        /// Fallback that the typed value, minimum and maximum take when their attribute is
        /// detached. Until a subclass assigns ValueTypeDefaultValue, it is
        /// default(CommandValueType).
        /// </summary>
        private CommandValueType valueTypeDefaultValue;
        /// <summary>
        /// The value and its bounds start at default(CommandValueType), not at
        /// ValueTypeDefaultValue, because field initialisation does not go through any setter. For
        /// an int type all three start at 0, so the first range check sees [0, 0].
        /// </summary>
        private CommandValueType value;
        private CommandValueType minimumValue;
        private CommandValueType maximumValue;
        /// <summary>
        /// Display texts and labels start as null. A later null assignment is then no change,
        /// because the setters compare a null new text with String.IsNullOrEmpty.
        /// </summary>
        private string displayedValue;
        private string displayedMinimumValue;
        private string displayedMaximumValue;
        private string valueLabel;
        private string minimumValueLabel;
        private string maximumValueLabel;

        /// <summary>
        /// Internal service id used both to read the display text of an attribute and to write an
        /// edit-mode text to it.
        /// </summary>
        private const string _ParametersManagerServicesServiceId = "ParametersManagerServices";
        /// <summary>
        /// Position of the display text in the array that the GetDisplayModeValueOfAttribute call
        /// returns.
        /// </summary>
        private const int _GetDisplayModeValueOfAttributeResultValueIndex = 0;
        
        /// <summary>
        /// Handed to the base in the constructor as ConfigurationRootNodeName, so configuration is
        /// read under this element.
        /// </summary>
        private const string _RootXmlNodeName = "CommandValueInterfaceComponentBaseConfiguration";
        /// <summary>
        /// Child of the root node that carries the typed value bindings and the service id.
        /// </summary>
        private const string _BehaviourDataXmlNodeName = "BehaviourData";
        /// <summary>
        /// Under InterfaceData, this element binds the three display text attributes, not the typed
        /// values.
        /// </summary>
        private const string _InterfaceDataValueDataXmlNodeName = "ValueData";

        /// <summary>
        /// Each XML attribute holds a full attribute path. An absent or empty path leaves the
        /// matching binding as it is.
        /// </summary>
        private const string _InterfaceDataValueDataValueAttributeFullPathXmlAttributeName = "valueAttributeFullPath";
        private const string _InterfaceDataValueDataMinimumValueAttributeFullPathXmlAttributeName = "minimumValueAttributeFullPath";
        private const string _InterfaceDataValueDataMaximumValueAttributeFullPathXmlAttributeName = "maximumValueAttributeFullPath";

        /// <summary>
        /// Under InterfaceData, this element carries the paths of the three label attributes.
        /// </summary>
        private const string _InterfaceDataValueLabelDataXmlNodeName = "ValueLabelData";

        private const string _InterfaceDataValueLabelDataValueLabelAttributeFullPathXmlAttributeName = "valueLabelAttributeFullPath";
        private const string _InterfaceDataValueLabelDataMinimumValueLabelAttributeFullPathXmlAttributeName = "minimumValueLabelAttributeFullPath";
        private const string _InterfaceDataValueLabelDataMaximumValueLabelAttributeFullPathXmlAttributeName = "maximumValueLabelAttributeFullPath";

        /// <summary>
        /// Same element name as the InterfaceData one. Only the parent node decides whether a
        /// ValueData path binds the typed value or its display text.
        /// </summary>
        private const string _BehaviourDataValueDataXmlNodeName = "ValueData";

        /// <summary>
        /// The names repeat the InterfaceData ones, so the same XML attribute means a typed binding
        /// under BehaviourData and a display binding under InterfaceData.
        /// </summary>
        private const string _BehaviourDataValueDataValueAttributeFullPathXmlAttributeName = "valueAttributeFullPath";
        private const string _BehaviourDataValueDataMinimumValueAttributeFullPathXmlAttributeName = "minimumValueAttributeFullPath";
        private const string _BehaviourDataValueDataMaximumValueAttributeFullPathXmlAttributeName = "maximumValueAttributeFullPath";

        /// <summary>
        /// Child of BehaviourData that names the internal service launched on each value change.
        /// </summary>
        private const string _BehaviourDataServiceDataXmlNodeName = "ServiceData";

        /// <summary>
        /// Read by LoadBehaviourDataServiceDataConfiguration into ValueChangeServiceId.
        /// </summary>
        private const string _BehaviourDataServiceDataServiceIdXmlAttributeName = "valueChangeServiceId";

        /// <summary>
        /// Raised for the typed value, minimum and maximum with the new value. The sender is
        /// usually first passed through GetSenderForOutside.
        /// </summary>
        public delegate void ValueEventHandler(object sender, CommandValueType value);

        public delegate void DisplayedValueEventHandler(object sender, string value);

        public delegate void ValueLabelEventHandler(object sender, string value);

        /// <summary>
        /// Raised by the ValueAttribute setter with the newly stored attribute, or with null once
        /// it is detached.
        /// </summary>
        public delegate void AttributeEventHandler(object sender, IAttribute attribute);

        #region es class

        /// <summary>
        /// Used for change detection and for the range clamp; it must be consistent with
        /// ValueIsGreater and ValueIsLower.
        /// </summary>
        public abstract bool ValuesAreEquals(CommandValueType value1, CommandValueType value2);

        /// <summary>
        /// Strict comparison. The range check joins it with ValuesAreEquals to get "at least the
        /// minimum".
        /// </summary>
        public abstract bool ValueIsGreater(CommandValueType value1, CommandValueType value2);

        /// <summary>
        /// Strict comparison. The range check joins it with ValuesAreEquals to get "at most the
        /// maximum".
        /// </summary>
        public abstract bool ValueIsLower(CommandValueType value1, CommandValueType value2);

        #endregion es class

        #region value management

        /// <summary>
        /// The one attribute whose ValueChanged feeds ValueAttributeValueChanged. It is replaced or
        /// cleared only through the ValueAttribute setter.
        /// </summary>
        private IAttribute valueAttribute = null;
        /// <summary>
        /// Turns true on the first ValueAttribute assignment and never turns back. Before that, any
        /// assignment, even of null, counts as a change.
        /// </summary>
        private bool valueAttributeInitialized = false;
        private bool valueInterfaceUpdateAllowed = true;
        /// <summary>
        /// When false, UpdateValueAttribute writes nothing, so widget changes stay local while
        /// attribute changes still come in.
        /// </summary>
        private bool valueAttributeUpdateAllowed = true;

        /// <summary>
        /// Gates reading the attribute's value both at binding time and in
        /// ValueAttributeValueChanged. When false, the widget keeps its own value.
        /// </summary>
        private bool updateValueFromAttributeAllowed = true;
        /// <summary>
        /// Gates the reset to ValueTypeDefaultValue when the value attribute is detached. The
        /// finalizer clears it so that Release keeps the value.
        /// </summary>
        private bool updateValueFromNoAttributeAllowed = true;

        /// <summary>
        /// Key of the value in Tool.CommandData. While it is null, nothing is published or removed.
        /// </summary>
        private string valueCommandDataId = null;
        /// <summary>
        /// False by default, so no entry reaches Tool.CommandData until
        /// UpdateValueCommandDataAllowed is set.
        /// </summary>
        private bool updateValueCommandDataAllowed = false;

        #region minimumValue

        /// <summary>
        /// Bound source of the minimum. Its changes go to MinimumValueAttributeValueChanged.
        /// </summary>
        private IAttribute minimumValueAttribute = null;
        private bool minimumValueInterfaceUpdateAllowed = true;
        /// <summary>
        /// When false, minimum changes made in the widget are not written back to the minimum
        /// attribute.
        /// </summary>
        private bool minimumValueAttributeUpdateAllowed = true;

        #endregion minimumValue

        #region maximumValue

        /// <summary>
        /// Bound source of the maximum. Its changes go to MaximumValueAttributeValueChanged.
        /// </summary>
        private IAttribute maximumValueAttribute = null;
        private bool maximumValueInterfaceUpdateAllowed = true;
        /// <summary>
        /// When false, maximum changes made in the widget are not written back to the maximum
        /// attribute.
        /// </summary>
        private bool maximumValueAttributeUpdateAllowed = true;

        #endregion maximumValue

        #region DisplayedValue

        /// <summary>
        /// Attribute whose display-mode text, obtained through the parameters manager service,
        /// feeds displayedValue.
        /// </summary>
        private IAttribute displayedValueAttribute = null;
        private bool displayedValueInterfaceUpdateAllowed = true;
        /// <summary>
        /// Checked by UpdateDisplayedValueAttribute before a display text is pushed to the
        /// attribute.
        /// </summary>
        private bool displayedValueAttributeUpdateAllowed = true;

        #endregion DisplayedValue

        #region DisplayedMinimumValue

        /// <summary>
        /// Attribute whose display text feeds displayedMinimumValue.
        /// </summary>
        private IAttribute displayedMinimumValueAttribute = null;
        private bool displayedMinimumValueInterfaceUpdateAllowed = true;
        private bool displayedMinimumValueAttributeUpdateAllowed = true;

        #endregion DisplayedMinimumValue

        #region DisplayedMaximumValue

        /// <summary>
        /// Attribute whose display text feeds displayedMaximumValue.
        /// </summary>
        private IAttribute displayedMaximumValueAttribute = null;
        private bool displayedMaximumValueInterfaceUpdateAllowed = true;
        private bool displayedMaximumValueAttributeUpdateAllowed = true;

        #endregion DisplayedMaximumValue

        #region ValueLabel

        /// <summary>
        /// Label source. Unlike the display texts, it is read with AsString and written with
        /// ChangeFromString directly, not through the service.
        /// </summary>
        private IAttribute valueLabelAttribute = null;
        private bool valueLabelInterfaceUpdateAllowed = true;
        private bool valueLabelAttributeUpdateAllowed = true;

        #endregion ValueLabel

        #region MinimumValueLabel

        /// <summary>
        /// Label source for the minimum, read and written as a plain string.
        /// </summary>
        private IAttribute minimumValueLabelAttribute = null;
        private bool minimumValueLabelInterfaceUpdateAllowed = true;
        private bool minimumValueLabelAttributeUpdateAllowed = true;

        #endregion MinimumValueLabel

        #region MaximumValueLabel

        /// <summary>
        /// Label source for the maximum, read and written as a plain string.
        /// </summary>
        private IAttribute maximumValueLabelAttribute = null;
        private bool maximumValueLabelInterfaceUpdateAllowed = true;
        private bool maximumValueLabelAttributeUpdateAllowed = true;

        #endregion MaximumValueLabel

        /// <summary>
        /// True by default, so each accepted minimum or maximum change clamps the value afterwards.
        /// </summary>
        private bool hasToCheckValueInRangeAndUpdate = true;

        /// <summary>
        /// Null by default. A null or empty id means no service runs on a value change.
        /// </summary>
        private string valueChangeServiceId = null;
        /// <summary>
        /// Raw flag. The public getter also requires the widget to be enabled.
        /// </summary>
        private bool valueChangeServiceLaunchAllowed = true;

        #endregion value managemnt

        /// <summary>
        /// Reads the BehaviourData element. Its ValueData and ServiceData children are registered
        /// on it in the constructor.
        /// </summary>
        private readonly CustomNodeReader behaviourDataXmlReader = new CustomNodeReader(_BehaviourDataXmlNodeName);
        /// <summary>
        /// Readonly, yet assigned in the constructor, which the language allows for readonly
        /// instance fields.
        /// </summary>
        private readonly CustomNodeReader.StaticReaderProviderFromName behaviourDataXmlReaderProvider = null;

        /// <summary>
        /// Reads BehaviourData/ValueData. Its RootRead event runs
        /// LoadBehaviourDataValueDataConfiguration.
        /// </summary>
        private readonly CustomNodeReader behavourDataValueDataXmlReader = new CustomNodeReader(_BehaviourDataValueDataXmlNodeName);
        private readonly CustomNodeReader.StaticReaderProviderFromName behaviourDataValueDataXmlReaderProvider = null;

        /// <summary>
        /// Reads BehaviourData/ServiceData. Its RootRead event runs
        /// LoadBehaviourDataServiceDataConfiguration.
        /// </summary>
        private readonly CustomNodeReader behaviourDataServiceDataXmlReader = new CustomNodeReader(_BehaviourDataServiceDataXmlNodeName);
        private readonly CustomNodeReader.StaticReaderProviderFromName serviceDataXmlReaderProvider = null;

        /// <summary>
        /// Reads InterfaceData/ValueData. Its RootRead event runs
        /// LoadInterfaceDataValueDataConfiguration.
        /// </summary>
        private readonly CustomNodeReader interfaceDataValueDataXmlReader = new CustomNodeReader(_InterfaceDataValueDataXmlNodeName);
        private readonly CustomNodeReader.StaticReaderProviderFromName interfaceDataValueDataXmlReaderProvider = null;

        /// <summary>
        /// Reads InterfaceData/ValueLabelData. Its RootRead event runs
        /// LoadInterfaceDataValueLabelDataConfiguration.
        /// </summary>
        private readonly CustomNodeReader interfaceDataValueLabelDataXmlReader = new CustomNodeReader(_InterfaceDataValueLabelDataXmlNodeName);
        private readonly CustomNodeReader.StaticReaderProviderFromName interfaceDataValueLabelDataXmlReaderProvider = null;

        /// <summary>
        /// Created once per instance in the constructor. Every bound attribute is registered with
        /// it, and outgoing senders are mapped through its GetSenderForOutside.
        /// </summary>
        private readonly InternalSenderTool internalSenderTool = null;

        /// <summary>
        /// The child readers are registered under BehaviourData before BehaviourData is attached to
        /// the root reader. InterfaceData is provided by the base.
        /// </summary>
        protected CommandValueInterfaceComponentBase(IKernel kernel)
            : base(kernel)
        {
            // Set first, so the root reader built by the base looks for this element name before
            // any child readers are attached.
            ConfigurationRootNodeName = _RootXmlNodeName;

            // The field initialisers have already built the node readers, so only the providers
            // and the sender tool are created here.
            internalSenderTool = new InternalSenderTool(this);
            // The component registers its own InternalSenderTool as an internal sender, so resets
            // sent with it as sender are mapped by GetSenderForOutside.
            internalSenderTool.RegisterInternalSender(internalSenderTool);

            #region Data

            #region Behaviour

            // The provider ties the reader to its element name so the parent reader can hand that
            // element to it.
            behaviourDataValueDataXmlReaderProvider = new CustomNodeReader.StaticReaderProviderFromName(this.BehaviourDataValueDataXmlReader, _BehaviourDataValueDataXmlNodeName);
            this.BehaviourDataValueDataXmlReader.RootRead += new CustomNodeReader.RootReadEventHandler(LoadBehaviourDataValueDataConfiguration);
            
            // The ServiceData provider is built the same way and is attached under BehaviourData
            // just below.
            serviceDataXmlReaderProvider = new CustomNodeReader.StaticReaderProviderFromName(this.BehaviourDataServiceDataXmlReader, _BehaviourDataServiceDataXmlNodeName);
            this.BehaviourDataServiceDataXmlReader.RootRead += new CustomNodeReader.RootReadEventHandler(LoadBehaviourDataServiceDataConfiguration);

            // BehaviourData gets both children before it is registered on the root, so a
            // configuration read afterwards reaches all three readers.
            behaviourDataXmlReaderProvider = new CustomNodeReader.StaticReaderProviderFromName(this.BehaviourDataXmlReader, _BehaviourDataXmlNodeName);
            this.BehaviourDataXmlReader.RegisterChildReader(behaviourDataValueDataXmlReaderProvider);
            this.BehaviourDataXmlReader.RegisterChildReader(serviceDataXmlReaderProvider);

            // From here, reading the root element also drives the BehaviourData reader and,
            // through it, ValueData and ServiceData.
            this.RootXmlReader.RegisterChildReader(BehaviourDataXmlReaderProvider);

            #endregion Behaviour

            #region Interface

            // The field and the InterfaceDataValueDataXmlReader property refer to the same reader
            // object, so subscribing on the field affects the reader wrapped by the provider.
            interfaceDataValueDataXmlReaderProvider = new CustomNodeReader.StaticReaderProviderFromName(this.InterfaceDataValueDataXmlReader, _InterfaceDataValueDataXmlNodeName);
            this.interfaceDataValueDataXmlReader.RootRead += new CustomNodeReader.RootReadEventHandler(LoadInterfaceDataValueDataConfiguration);
            
            interfaceDataValueLabelDataXmlReaderProvider = new CustomNodeReader.StaticReaderProviderFromName(this.InterfaceDataValueLabelDataXmlReader, _InterfaceDataValueLabelDataXmlNodeName);
            this.interfaceDataValueLabelDataXmlReader.RootRead += new CustomNodeReader.RootReadEventHandler(LoadInterfaceDataValueLabelDataConfiguration);

            // Both InterfaceData children hang on the base's InterfaceData reader, not on
            // BehaviourData.
            this.InterfaceDataXmlReader.RegisterChildReader(interfaceDataValueDataXmlReaderProvider);
            this.InterfaceDataXmlReader.RegisterChildReader(interfaceDataValueLabelDataXmlReaderProvider);

            #endregion Interface

            #endregion Data
        }

        #region finalize

        /// <summary>
        /// Release detaches every attribute and event handler before the reader handlers are
        /// removed; here it keeps the value, so no change reaches the command and its screen,
        /// whose UI thread may be gone.
        /// </summary>
        ~CommandValueInterfaceComponentBase()
        {
            UpdateValueFromNoAttributeAllowed = false;
            Release();

            // Removing a newly created delegate works because delegate removal matches on target
            // and method, not on the delegate instance.
            this.interfaceDataValueDataXmlReader.RootRead -= new CustomNodeReader.RootReadEventHandler(LoadInterfaceDataValueDataConfiguration);
            this.interfaceDataValueLabelDataXmlReader.RootRead -= new CustomNodeReader.RootReadEventHandler(LoadInterfaceDataValueLabelDataConfiguration);

            this.BehaviourDataValueDataXmlReader.RootRead -= new CustomNodeReader.RootReadEventHandler(LoadBehaviourDataValueDataConfiguration);
            this.BehaviourDataServiceDataXmlReader.RootRead -= new CustomNodeReader.RootReadEventHandler(LoadBehaviourDataServiceDataConfiguration);
        }

        #endregion finalize

        #region HasToCheckValueIsInRangeAndUpdate

        /// <summary>
        /// Read by OnMinimumValueChanged and OnMaximumValueChanged after their events. Setting it
        /// false lets the value sit outside its bounds.
        /// </summary>
        public bool HasToCheckValueIsInRangeAndUpdate
        {
            get { return hasToCheckValueInRangeAndUpdate; }
            set { hasToCheckValueInRangeAndUpdate = value; }
        }

        /// <summary>
        /// Clamps the value into [minimum, maximum] using the subclass comparisons. For example,
        /// with minimum 10, maximum 20 and value 5, the value becomes 10; with value 25 it becomes
        /// 20. Equal bounds count as in range.
        /// </summary>
        protected void CheckValueIsInRangeAndUpdate(object sender)
        {
            // Value and minimum are read once, so the maximum test uses the value as it was before
            // any clamp to the minimum.
            CommandValueType value = GetValue();
            CommandValueType minimumValue = GetMinimumValue();

            // With inverted bounds, minimum 10, maximum 3 and value 5, the value is first set to
            // 10. The stored 5 is then still compared with 3 and set to 3, so the maximum wins.
            bool inRange = (ValuesAreEquals(value, minimumValue)) || (ValueIsGreater(value, minimumValue));
            // The clamp goes through the full SetValue path, so the interface, the attribute, the
            // command data, the service and ValueChanged all see it like any other change.
            if (!(inRange))
            { SetValue(sender, minimumValue); }

            CommandValueType maximumValue = GetMaximumValue();
            inRange = (ValuesAreEquals(value, maximumValue)) || (ValueIsLower(value, maximumValue));
            if (!(inRange))
            { SetValue(sender, maximumValue); }
        }

        #endregion HasToCheckValueIsInRangeAndUpdate

        /// <summary>
        /// Exposed so subclasses can send resets with a sender that SetValue does not reject, since
        /// SetValue drops a sender equal to this.
        /// </summary>
        protected InternalSenderTool InternalSenderTool
        {
            get { return internalSenderTool; }
        }

        #region ValueTypeDefaultVaue

        /// <summary>
        /// Subclasses set it to the value that detached value, minimum and maximum attributes fall
        /// back to.
        /// </summary>
        protected CommandValueType ValueTypeDefaultValue
        {
            get { return valueTypeDefaultValue; }
            set { valueTypeDefaultValue = value; }
        }

        #endregion ValueTypeDefaultVaue

        #region value

        #region flags

        public bool ValueInterfaceUpdateAllowed
        {
            get { return valueInterfaceUpdateAllowed; }
            set { valueInterfaceUpdateAllowed = value; }
        }

        /// <summary>
        /// Read-only. Only the ValueAttribute setter turns it on.
        /// </summary>
        public bool ValueAttributeInitialized
        {
            get { return valueAttributeInitialized; }
        }

        /// <summary>
        /// Read by UpdateValueAttribute. Switching it does not push the current value.
        /// </summary>
        public bool ValueAttributeUpdateAllowed
        {
            get { return valueAttributeUpdateAllowed; }
            set { valueAttributeUpdateAllowed = value; }
        }

        public bool UpdateValueFromAttributeAllowed
        {
            get { return updateValueFromAttributeAllowed; }
            set { updateValueFromAttributeAllowed = value; }
        }

        /// <summary>
        /// Checked only when ValueAttribute is set to null after an attribute was bound.
        /// </summary>
        public bool UpdateValueFromNoAttributeAllowed
        {
            get { return updateValueFromNoAttributeAllowed; }
            set { updateValueFromNoAttributeAllowed = value; }
        }

        public string ValueCommandDataId
        {
            get { return valueCommandDataId; }
            // Switching to another id first removes the entry under the old id, but only while
            // publishing is allowed. It then publishes under the new id or removes it. A null id
            // counts as no change when the current id is null or empty.
            set
            {
                // For example, changing the id from "a" to "b" counts as a change. If publishing
                // is allowed, "a" is removed from Tool.CommandData, "b" is stored, and
                // UpdateValueCommandData then writes the value under "b" when the widget is
                // enabled.
                bool changement = false;
                if (value != null)
                { changement = !value.Equals(this.ValueCommandDataId); }
                else
                { changement = !String.IsNullOrEmpty(this.ValueCommandDataId); }

                if (changement)
                {
                    if (UpdateValueCommandDataAllowed)
                    {
                        if (this.ValueCommandDataId != null)
                        {
                            if (Tool != null)
                            {
                                // ContainsKey is checked first, so an old id that was never
                                // published is simply skipped.
                                if (Tool.CommandData.ContainsKey(ValueCommandDataId))
                                {
                                    Tool.CommandData.Remove(ValueCommandDataId);
                                }
                            }
                        }
                    }

                    // Stored before UpdateValueCommandData, which reads the key through
                    // ValueCommandDataId.
                    valueCommandDataId = value;

                    UpdateValueCommandData();
                }
            }
        }

        public bool UpdateValueCommandDataAllowed
        {
            get { return updateValueCommandDataAllowed; }
            set
            {
                // Toggling the flag immediately publishes the current value or removes it from
                // Tool.CommandData.
                bool changement = !(value == updateValueCommandDataAllowed);
                if (changement)
                {
                    // Stored before the update, because UpdateValueCommandData reads the property
                    // to choose between publishing and removing.
                    updateValueCommandDataAllowed = value;

                    UpdateValueCommandData();
                }
            }
        }

        #endregion flags

        /// <summary>
        /// Keeps Tool.CommandData in step with the widget: while publishing is allowed and the
        /// widget is enabled, the entry under ValueCommandDataId holds the current value. Otherwise
        /// the entry is removed. Nothing happens without an id or a Tool.
        /// </summary>
        protected void UpdateValueCommandData()
        {
            // GetEnabled is checked here too, so disabling the widget takes its value out of
            // Tool.CommandData. OnEnabledChanged calls this method again on every enabled change.
            if (UpdateValueCommandDataAllowed && GetEnabled())
            {
                if (this.ValueCommandDataId != null)
                {
                    if (Tool != null)
                    {
                        if (Tool.CommandData.ContainsKey(ValueCommandDataId))
                        {
                            // The indexer replaces an existing entry. Add is used only for a new
                            // key, because Add fails on a duplicate key.
                            Tool.CommandData[ValueCommandDataId] = GetValue();
                        }
                        else
                        {
                            // GetValue is read at call time, so the entry always holds the value
                            // stored just before OnValueChanged ran.
                            Tool.CommandData.Add(ValueCommandDataId, GetValue());
                        }
                    }
                }
            }
            else
            {
                // Reached when publishing is off or the widget is disabled. Any existing entry
                // under the id is dropped.
                if (this.ValueCommandDataId != null)
                {
                    if (Tool != null)
                    {
                        if (Tool.CommandData.ContainsKey(ValueCommandDataId))
                        {
                            Tool.CommandData.Remove(ValueCommandDataId);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the stored field. Clamping and attribute reads change it only through SetValue.
        /// </summary>
        public CommandValueType GetValue()
        {
            return value;
        }

        /// <summary>
        /// Public changes pass fromAttribute as false, so they are written back to the bound
        /// attribute as well.
        /// </summary>
        public void SetValue(object sender, CommandValueType newValue)
        {
            SetValue(sender, newValue, false);
        }

        protected void SetValue(object sender, CommandValueType newValue, bool fromAttribute)
        {
            // Ignores changes that this instance reports as coming from itself, which stops an
            // attribute write from echoing back into SetValue. Equal values are dropped too, so
            // OnValueChanged runs only on a real change.
            if (sender != this)
            {
                // Uses the subclass ValuesAreEquals, so two values it treats as equal produce no
                // events at all.
                bool changement = !(ValuesAreEquals(GetValue(), newValue));

                if (changement)
                {
                    // Stored before OnValueChanged so the hooks, the command data and the service
                    // all read the new value through GetValue.
                    value = newValue;

                    OnValueChanged(sender, GetValue(), fromAttribute);
                }
            }
        }

        #region ValueAttribute

        public IAttribute ValueAttribute
        {
            get { return valueAttribute; }
            set
            {
                // The first assignment always counts as a change, even when the same attribute or
                // null is passed again, so the initial value is read from the attribute once.
                // Later assignments of the same attribute do nothing.
                bool change = ((this.ValueAttribute != value) || (!this.ValueAttributeInitialized));

                // Set before the change test is acted on, so a second assignment of the same
                // attribute is skipped.
                valueAttributeInitialized = true;

                if (change)
                {
                    // Unsubscribes the previous attribute before the new one is attached, so at
                    // most one attribute feeds ValueAttributeValueChanged.
                    if (valueAttribute != null)
                    {
                        // Unregistering first means the old attribute is no longer treated as one
                        // of this widget's internal senders.
                        this.InternalSenderTool.UnregisterInternalSender(valueAttribute);
                        valueAttribute.ValueChanged -= new IAttributeValueChangedHandler(ValueAttributeValueChanged);
                    }

                    if (value != null)
                    {
                        // When null is assigned, the old reference stays in valueAttribute until
                        // the reset branch below clears it.
                        valueAttribute = value;

                        // Subscribing after registering means the first event from the new
                        // attribute already finds it known to InternalSenderTool.
                        this.InternalSenderTool.RegisterInternalSender(valueAttribute);
                        valueAttribute.ValueChanged += new IAttributeValueChangedHandler(ValueAttributeValueChanged);
                    }

                    // Raised after the new attribute is stored but before its value is read, so
                    // listeners see the new attribute while GetValue still holds the old value.
                    if (ValueAttributeChanged != null)
                    { ValueAttributeChanged(this.InternalSenderTool.GetSenderForOutside(this), valueAttribute); }

                    if (value != null)
                    {
                        try
                        {
                            // When false, binding an attribute keeps the widget's current value
                            // and does not adopt the attribute's value.
                            if (UpdateValueFromAttributeAllowed)
                            {
                                // Conversion goes through ReadValueFromAttribute, so a subclass
                                // override of ConvertValueFromAttributeValue also applies at
                                // binding time.
                                CommandValueType localValue = ReadValueFromAttribute(this.ValueAttribute);

                                // The attribute is passed as sender and fromAttribute is true, so
                                // the value just read is not written back to the same attribute.
                                SetValue(valueAttribute, localValue, true);
                            }
                        }
                        catch (InvalidCastException ex)
                        {
                            // Debug.Fail asserts only in debug builds. After that, the error goes
                            // to the services manager when a Tool exists, and otherwise the
                            // exception leaves the setter.
                            System.Diagnostics.Debug.Fail(String.Format(CultureInfo.InvariantCulture, _ErrorMsgCanNotConvertValueFromAttribute, GetType().FullName, _FunctionNameValueAttribute, valueAttribute.Path, typeof(CommandValueType)));
                            if (Tool != null)
                            { Tool.Kernel.ServicesManager.NotifyError(ErrorLevel.Error, ex.Message); }
                            else
                            { throw ex; }
                        }
                    }
                    else
                    {
                        // Detaching a previously set attribute resets the value to
                        // ValueTypeDefaultValue. InternalSenderTool is used as sender because
                        // SetValue ignores a sender equal to this.
                        if (valueAttribute != null)
                        {
                            // Cleared before the reset, so the reset does not see an attached
                            // attribute.
                            valueAttribute = null;
                            // The finalizer sets this flag to false, so the detach during Release
                            // leaves the value unchanged.
                            if (UpdateValueFromNoAttributeAllowed)
                            { SetValue(this.InternalSenderTool, this.ValueTypeDefaultValue); }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Virtual, so subclasses can change how widget changes reach the attribute. The gates here
        /// are the sender, the flag and the bound attribute.
        /// </summary>
        protected virtual void UpdateValueAttribute(object sender, CommandValueType newValue)
        {
            if (sender != this)
            {
                if (valueAttributeUpdateAllowed)
                {
                    if (this.ValueAttribute != null)
                    {
                        // Skips writing back to the attribute that produced the change, which
                        // would otherwise loop through ValueAttributeValueChanged.
                        if (sender != this.ValueAttribute)
                        { WriteValueToAttribute(newValue, this.ValueAttribute, this.InternalSenderTool.GetSenderForOutside(sender)); }
                    }
                }
            }
        }

        #endregion ValueAttribute

        /// <summary>
        /// Empty hook. OnValueChanged calls it first, so an override refreshes the control before
        /// anything else reacts.
        /// </summary>
        protected virtual void UpdateValueInterface(object sender, CommandValueType newValue)
        {
        }

        /// <summary>
        /// The arguments are ignored. It routes to the parameterless method, which reads the
        /// current value and the enabled state itself.
        /// </summary>
        protected virtual void UpdateValueCommandData(object sender, CommandValueType newValue)
        {
            UpdateValueCommandData();
        }

        #region ValueChanged Event

        /// <summary>
        /// Raised last in OnValueChanged, after the attribute, the command data and the service
        /// have been updated.
        /// </summary>
        public event ValueEventHandler ValueChanged = null;
        public event AttributeEventHandler ValueAttributeChanged = null;

        /// <summary>
        /// The order matters: the interface first, then the attribute unless the change came from
        /// it, then the shared command data, and only then the service. This way the service
        /// receives Tool.CommandData that already holds the new value. Listeners are notified last.
        /// </summary>
        protected virtual void OnValueChanged(object sender, CommandValueType newValue, bool fromAttribute)
        {
            // update interface
            UpdateValueInterface(sender, newValue);

            // update attribute
            if (!fromAttribute)
            { UpdateValueAttribute(sender, newValue); }

            // update command data
            UpdateValueCommandData(sender, newValue);

            // launch service
            LaunchValueChangeService();

            // Listeners receive the mapped sender, so an internal sender such as a bound attribute
            // can be shown differently outside.
            if (ValueChanged != null)
            {
                // send event
                ValueChanged(InternalSenderTool.GetSenderForOutside(sender), newValue);
            }
        }

        #endregion ValueChanged Event

        #region attributeValueChanged

        /// <summary>
        /// Called when the bound attribute changes. Changes reported as sent by this instance are
        /// ignored, and fromAttribute is true, so the attribute is not written back.
        /// </summary>
        private void ValueAttributeValueChanged(object sender, IAttribute attribute)
        {
            // A change that the widget itself reports as coming from this is dropped here, before
            // the attribute is read.
            if (sender != this)
            {
                try
                {
                    if (UpdateValueFromAttributeAllowed)
                    {
                        // Reads the attribute passed with the event, which is the subscribed
                        // valueAttribute since only that one is attached to this handler.
                        CommandValueType localValue = ReadValueFromAttribute(attribute);

                        // The event's sender is kept. Because fromAttribute is true,
                        // OnValueChanged skips the write back, and the sender stays visible to
                        // listeners.
                        SetValue(sender, localValue, true);
                    }
                }
                catch (InvalidCastException ex)
                {
                    // The message uses the stored valueAttribute path, not the path of the
                    // attribute argument.
                    System.Diagnostics.Debug.Fail(String.Format(CultureInfo.InvariantCulture, _ErrorMsgCanNotConvertValueFromAttribute, GetType().FullName, _FunctionNameValueAttributeValueChanged, valueAttribute.Path, typeof(CommandValueType)));
                    if (Tool != null)
                    { Tool.Kernel.ServicesManager.NotifyError(ErrorLevel.Error, ex.Message); }
                    else
                    { throw ex; }
                }
            }
        }

        #endregion attributeValueChanged

        #region converter

        /// <summary>
        /// The default is a plain cast, which throws InvalidCastException when the attribute holds
        /// another type. The attribute setters and the change handler catch this. Subclasses
        /// override it to convert instead.
        /// </summary>
        protected virtual CommandValueType ConvertValueFromAttributeValue(object attributeValue)
        {
            // The cast unboxes, so it needs the exact type. For example, an attribute holding a
            // boxed int read as double throws InvalidCastException even though an int-to-double
            // conversion exists.
            return (CommandValueType)attributeValue;
        }

        protected virtual CommandValueType ReadValueFromAttribute(IAttribute attribute)
        {
            // AsObject gives the attribute's raw value, which the converter then turns into
            // CommandValueType.
            object attributeValue = attribute.AsObject();

            return ConvertValueFromAttributeValue(attributeValue);
        }

        /// <summary>
        /// The default passes the value through unchanged. Override it together with
        /// ConvertValueFromAttributeValue so that a write followed by a read gives the same value
        /// back.
        /// </summary>
        protected virtual object ConvertValueToAttributeValue(CommandValueType value)
        {
            // Returned boxed. The attribute's ChangeFrom receives it as an object.
            return value;
        }

        /// <summary>
        /// The sender is forwarded to ChangeFrom so the attribute's ValueChanged can be recognised
        /// by the sender checks here.
        /// </summary>
        protected virtual void WriteValueToAttribute(CommandValueType value, IAttribute attribute, object sender)
        {
            // Conversion runs before ChangeFrom, so the attribute receives its own representation
            // and not CommandValueType.
            object newAttributeValue = ConvertValueToAttributeValue(value);

            attribute.ChangeFrom(sender, newAttributeValue);
        }

        #endregion converter

        #endregion value

        #region minimumValue

        #region flags

        public bool MinimumValueInterfaceUpdateAllowed
        {
            get { return minimumValueInterfaceUpdateAllowed; }
            set { minimumValueInterfaceUpdateAllowed = value; }
        }

        public bool MinimumValueAttributeUpdateAllowed
        {
            get { return minimumValueAttributeUpdateAllowed; }
            set { minimumValueAttributeUpdateAllowed = value; }
        }

        #endregion flags

        /// <summary>
        /// Returns the stored minimum. CheckValueIsInRangeAndUpdate reads it once per check.
        /// </summary>
        public CommandValueType GetMinimumValue()
        {
            return minimumValue;
        }

        public void SetMinimumValue(object sender, CommandValueType newValue)
        {
            SetMinimumValue(sender, newValue, false);
        }

        /// <summary>
        /// Same sender and equality rules as SetValue, with no command data or service step.
        /// </summary>
        protected void SetMinimumValue(object sender, CommandValueType newValue, bool fromAttribute)
        {
            if (sender != this)
            {
                bool change = !(ValuesAreEquals(GetMinimumValue(), newValue));

                if (change)
                {
                    // Stored before OnMinimumValueChanged so that its range check already uses the
                    // new bound.
                    minimumValue = newValue;

                    OnMinimumValueChanged(sender, GetMinimumValue(), fromAttribute);
                }
            }
        }

        #region MinimumValueAttribute

        /// <summary>
        /// Unlike ValueAttribute, there is no change test. Assigning the same attribute again
        /// unsubscribes it, subscribes it again and rereads its value.
        /// </summary>
        public IAttribute MinimumValueAttribute
        {
            get { return minimumValueAttribute; }
            set
            {
                // Runs on every assignment, so binding the same attribute again unsubscribes it
                // before subscribing it anew.
                if (minimumValueAttribute != null)
                {
                    this.InternalSenderTool.UnregisterInternalSender(minimumValueAttribute);
                    minimumValueAttribute.ValueChanged -= new IAttributeValueChangedHandler(MinimumValueAttributeValueChanged);
                }

                if (value != null)
                {
                    minimumValueAttribute = value;

                    this.InternalSenderTool.RegisterInternalSender(minimumValueAttribute);
                    minimumValueAttribute.ValueChanged += new IAttributeValueChangedHandler(MinimumValueAttributeValueChanged);

                    // Unlike ValueAttribute, no UpdateValueFromAttributeAllowed check applies
                    // here, so the minimum attribute's value is always adopted.
                    try
                    { SetMinimumValue(minimumValueAttribute, ReadValueFromAttribute(minimumValueAttribute), true); }
                    catch (InvalidCastException ex)
                    {
                        System.Diagnostics.Debug.Fail(String.Format(CultureInfo.InvariantCulture, _ErrorMsgCanNotConvertValueFromAttribute, GetType().FullName, _FunctionNameMinimumValueAttribute, minimumValueAttribute.Path, typeof(CommandValueType)));
                        if (Tool != null)
                        { Tool.Kernel.ServicesManager.NotifyError(ErrorLevel.Error, ex.Message); }
                        else
                        { throw ex; }
                    }
                }
                else
                {
                    // Only an actual detach resets. Assigning null while nothing is bound does
                    // nothing.
                    if (minimumValueAttribute != null)
                    {
                        minimumValueAttribute = null;
                        // Detaching resets the minimum to ValueTypeDefaultValue. This can trigger
                        // the range clamp.
                        SetMinimumValue(this.InternalSenderTool, this.ValueTypeDefaultValue);
                    }
                }
            }
        }

        /// <summary>
        /// Same gates as UpdateValueAttribute, using minimumValueAttributeUpdateAllowed and the
        /// bound minimum attribute.
        /// </summary>
        protected virtual void UpdateMinimumValueAttribute(object sender, CommandValueType newValue)
        {
            if (sender != this)
            {
                if (minimumValueAttributeUpdateAllowed)
                {
                    if (this.MinimumValueAttribute != null)
                    {
                        if (sender != this.MinimumValueAttribute)
                        { this.MinimumValueAttribute.ChangeFrom(this.InternalSenderTool.GetSenderForOutside(sender), newValue); }
                    }
                }
            }
        }

        #endregion MinimumValueAttribute

        /// <summary>
        /// Empty hook that runs first in OnMinimumValueChanged, before the attribute write and the
        /// range check.
        /// </summary>
        protected virtual void UpdateMinimumValueInterface(object sender, CommandValueType newValue)
        {
        }

        #region MinimumValueChanged Event

        public event ValueEventHandler MinimumValueChanged = null;

        /// <summary>
        /// Sequence: interface hook, attribute write unless the change came from it, event, then
        /// the optional clamp of the value.
        /// </summary>
        protected virtual void OnMinimumValueChanged(object sender, CommandValueType newValue, bool fromAttribute)
        {
            // update interface
            UpdateMinimumValueInterface(sender, newValue);

            // update attribute
            if (!fromAttribute)
            { UpdateMinimumValueAttribute(sender, newValue); }

            // send event
            if (MinimumValueChanged != null)
            { MinimumValueChanged(InternalSenderTool.GetSenderForOutside(sender), newValue); }

            // Runs after listeners have seen the new minimum, so a clamp raises ValueChanged after
            // MinimumValueChanged.
            if (HasToCheckValueIsInRangeAndUpdate)
            { CheckValueIsInRangeAndUpdate(sender); }
        }

        #endregion MinimumValueChanged Event

        #region attributeValueChanged

        /// <summary>
        /// The event sender is passed on, so a clamp triggered by this change reaches SetValue with
        /// the attribute as sender.
        /// </summary>
        private void MinimumValueAttributeValueChanged(object sender, IAttribute attribute)
        {
            if (sender != this)
            {
                try
                { SetMinimumValue(sender, ReadValueFromAttribute(attribute), true); }
                catch (InvalidCastException ex)
                {
                    System.Diagnostics.Debug.Fail(String.Format(CultureInfo.InvariantCulture, _ErrorMsgCanNotConvertValueFromAttribute, GetType().FullName, _FunctionNameMinimumValueAttributeValueChanged, minimumValueAttribute.Path, typeof(CommandValueType)));
                    if (Tool != null)
                    { Tool.Kernel.ServicesManager.NotifyError(ErrorLevel.Error, ex.Message); }
                    else
                    { throw ex; }
                }
            }
        }

        #endregion attributeValueChanged

        #endregion minimumValue

        #region maximumValue

        #region flags

        public bool MaximumValueInterfaceUpdateAllowed
        {
            get { return maximumValueInterfaceUpdateAllowed; }
            set { maximumValueInterfaceUpdateAllowed = value; }
        }

        public bool MaximumValueAttributeUpdateAllowed
        {
            get { return maximumValueAttributeUpdateAllowed; }
            set { maximumValueAttributeUpdateAllowed = value; }
        }

        #endregion flags

        /// <summary>
        /// Returns the stored maximum. The range check reads it after the minimum step has run.
        /// </summary>
        public CommandValueType GetMaximumValue()
        {
            return maximumValue;
        }

        public void SetMaximumValue(object sender, CommandValueType newValue)
        {
            SetMaximumValue(sender, newValue, false);
        }

        /// <summary>
        /// Mirrors SetMinimumValue. An accepted change always ends in OnMaximumValueChanged.
        /// </summary>
        protected void SetMaximumValue(object sender, CommandValueType newValue, bool fromAttribute)
        {
            if (sender != this)
            {
                bool change = !(ValuesAreEquals(GetMaximumValue(), newValue));

                if (change)
                {
                    maximumValue = newValue;

                    OnMaximumValueChanged(sender, GetMaximumValue(), fromAttribute);
                }
            }
        }

        #region MaximumValueAttribute

        /// <summary>
        /// Unlike ValueAttribute, there is no change test. Assigning the same attribute again
        /// unsubscribes it, subscribes it again and rereads its value.
        /// </summary>
        public IAttribute MaximumValueAttribute
        {
            get { return maximumValueAttribute; }
            set
            {
                // Runs on every assignment, so the same attribute is unsubscribed and subscribed
                // again.
                if (maximumValueAttribute != null)
                {
                    this.InternalSenderTool.UnregisterInternalSender(maximumValueAttribute);
                    maximumValueAttribute.ValueChanged -= new IAttributeValueChangedHandler(MaximumValueAttributeValueChanged);
                }

                if (value != null)
                {
                    maximumValueAttribute = value;

                    this.InternalSenderTool.RegisterInternalSender(maximumValueAttribute);
                    maximumValueAttribute.ValueChanged += new IAttributeValueChangedHandler(MaximumValueAttributeValueChanged);

                    // The attribute itself is the sender, so the UpdateMaximumValueAttribute step
                    // would skip it anyway, and fromAttribute is true.
                    try
                    { SetMaximumValue(maximumValueAttribute, ReadValueFromAttribute(maximumValueAttribute), true); }
                    catch (InvalidCastException ex)
                    {
                        System.Diagnostics.Debug.Fail(String.Format(CultureInfo.InvariantCulture, _ErrorMsgCanNotConvertValueFromAttribute, GetType().FullName, _FunctionNameMaximumValueAttribute, maximumValueAttribute.Path, typeof(CommandValueType)));
                        if (Tool != null)
                        { Tool.Kernel.ServicesManager.NotifyError(ErrorLevel.Error, ex.Message); }
                        else
                        { throw ex; }
                    }
                }
                else
                {
                    // Only an actual detach resets the maximum to ValueTypeDefaultValue.
                    if (maximumValueAttribute != null)
                    {
                        maximumValueAttribute = null;
                        // Detaching resets the maximum to ValueTypeDefaultValue. This can trigger
                        // the range clamp.
                        SetMaximumValue(this.InternalSenderTool, this.ValueTypeDefaultValue);
                    }
                }
            }
        }

        protected virtual void UpdateMaximumValueAttribute(object sender, CommandValueType newValue)
        {
            if (sender != this)
            {
                if (maximumValueAttributeUpdateAllowed)
                {
                    if (this.MaximumValueAttribute != null)
                    {
                        // The sender is passed to ChangeFrom as given, without
                        // GetSenderForOutside.
                        if (sender != this.MaximumValueAttribute)
                        { this.MaximumValueAttribute.ChangeFrom(sender, newValue); }
                    }
                }
            }
        }

        #endregion MaximumValueAttribute

        /// <summary>
        /// Empty hook that runs first in OnMaximumValueChanged.
        /// </summary>
        protected virtual void UpdateMaximumValueInterface(object sender, CommandValueType newValue)
        {
        }

        #region MaximumValueChanged Event

        public event ValueEventHandler MaximumValueChanged = null;

        /// <summary>
        /// Sequence: interface hook, attribute write unless the change came from it, event, then
        /// the optional clamp of the value.
        /// </summary>
        protected virtual void OnMaximumValueChanged(object sender, CommandValueType newValue, bool fromAttribute)
        {
            // update interface
            UpdateMaximumValueInterface(sender, newValue);

            // update attribute
            if (!fromAttribute)
            { UpdateMaximumValueAttribute(sender, newValue); }

            // send event
            if (MaximumValueChanged != null)
            { MaximumValueChanged(sender, newValue); }

            // Runs after listeners have seen the new maximum, so a clamp raises ValueChanged after
            // MaximumValueChanged.
            if (HasToCheckValueIsInRangeAndUpdate)
            { CheckValueIsInRangeAndUpdate(sender); }
        }

        #endregion MaximumValueChanged Event

        #region attributeValueChanged

        /// <summary>
        /// Mirrors the minimum handler. Conversion errors are reported the same way.
        /// </summary>
        private void MaximumValueAttributeValueChanged(object sender, IAttribute attribute)
        {
            if (sender != this)
            {
                try
                { SetMaximumValue(sender, ReadValueFromAttribute(attribute), true); }
                catch (InvalidCastException ex)
                {
                    System.Diagnostics.Debug.Fail(String.Format(CultureInfo.InvariantCulture, _ErrorMsgCanNotConvertValueFromAttribute, GetType().FullName, _FunctionNameMaximumValueAttributeValueChanged, maximumValueAttribute.Path, typeof(CommandValueType)));
                    if (Tool != null)
                    { Tool.Kernel.ServicesManager.NotifyError(ErrorLevel.Error, ex.Message); }
                    else
                    { throw ex; }
                }
            }
        }

        #endregion attributeValueChanged

        #endregion maximumValue

        /// <summary>
        /// Writes a display text to an attribute through the parameters manager service. A null
        /// attribute or a null text is ignored. Service failures are swallowed, so the attribute
        /// can keep its previous text without any notice.
        /// </summary>
        protected void SetAttributeDisplayedValue(object sender, IAttribute attribute, string displayedValue)
        {
            if (displayedMinimumValueAttributeUpdateAllowed)
            {
                // A null attribute or a null text leaves the attribute untouched.
                if (attribute != null)
                {
                    if (displayedValue != null)
                    {
                        IServicesManager servicesManager = this.Kernel.ServicesManager;
                        if (servicesManager != null)
                        {
                            // The array order is fixed by the parameters manager service: the
                            // operation kind, the target attribute, then the text.
                            object[] values = new object[] { 
                                        PMServicesType.WriteEditModeValueToAttribute, 
                                        attribute, 
                                        displayedValue
                                    };
                            try
                            {
                                // The sender argument is not passed to the service. Only the
                                // attribute and the text are sent.
                                servicesManager.ExecuteInternalService(_ParametersManagerServicesServiceId, values);
                            }
                            catch
                            { }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Asks the parameters manager for the display text of an attribute; the result is at index
        /// 0 of the returned array. The method always returns a string: an empty one when there is
        /// no services manager, the call throws, or the result is empty or null.
        /// </summary>
        protected string GetAttributeDisplayedValue(IAttribute attribute)
        {
            // Starts empty, so every failure path below returns "" and never null.
            string displayedValue = "";
            IServicesManager servicesManager = this.Kernel.ServicesManager;
            if (servicesManager != null)
            {
                object[] values = new object[] { 
                            PMServicesType.GetDisplayModeValueOfAttribute, 
                            attribute
                        };
                object[] resultValues;
                try
                {
                    // Any exception from the service is treated like a null result.
                    resultValues = servicesManager.ExecuteInternalService(_ParametersManagerServicesServiceId, values);
                }
                catch
                { resultValues = null; }
                if (resultValues != null)
                {
                    // An empty result array leaves the text empty, so index 0 is read only when it
                    // exists.
                    if (resultValues.Length > 0)
                    {
                        // ToString turns any object the service returns into the display text.
                        object valueObj = resultValues[_GetDisplayModeValueOfAttributeResultValueIndex];
                        if (valueObj != null)
                        { displayedValue = valueObj.ToString(); }
                    }
                }
            }
            return displayedValue;
        }

        #region displayValue

        #region flags

        public bool DisplayedValueInterfaceUpdateAllowed
        {
            get { return displayedValueInterfaceUpdateAllowed; }
            set { displayedValueInterfaceUpdateAllowed = value; }
        }

        public bool DisplayedValueAttributeUpdateAllowed
        {
            get { return displayedValueAttributeUpdateAllowed; }
            set { displayedValueAttributeUpdateAllowed = value; }
        }

        #endregion flags

        /// <summary>
        /// Returns the stored text, which may be null until a setter or an attribute has supplied
        /// one.
        /// </summary>
        public string GetDisplayedValue()
        {
            return displayedValue;
        }

        /// <summary>
        /// Public changes pass fromAttribute as false, so they are pushed to the display attribute
        /// through the service.
        /// </summary>
        public void SetDisplayedValue(object sender, string newValue)
        {
            SetDisplayedValue(sender, newValue, false);
        }

        protected void SetDisplayedValue(object sender, string newValue, bool fromAttribute)
        {
            if (sender != this)
            {
                // Null and an empty string are treated as the same text. For example, setting null
                // while the current text is "" raises no change.
                bool changement = true;
                // Only a null new text is folded into empty. A non-null text uses Equals, so ""
                // against a current null still counts as a change and is stored.
                if (newValue != null)
                { changement = !newValue.Equals(GetDisplayedValue()); }
                else
                { changement = !String.IsNullOrEmpty(GetDisplayedValue()); }

                if (changement)
                {
                    // Stored before OnDisplayedValueChanged so the hooks read the new text through
                    // GetDisplayedValue.
                    displayedValue = newValue;

                    OnDisplayedValueChanged(sender, GetDisplayedValue(), fromAttribute);
                }
            }
        }

        #region DisplayedValueAttribute

        public IAttribute DisplayedValueAttribute
        {
            get { return displayedValueAttribute; }
            set
            {
                // Runs on every assignment, so the same attribute is unsubscribed and subscribed
                // again.
                if (displayedValueAttribute != null)
                {
                    this.InternalSenderTool.UnregisterInternalSender(displayedValueAttribute);
                    displayedValueAttribute.ValueChanged -= new IAttributeValueChangedHandler(DisplayedValueAttributeValueChanged);
                }

                if (value != null)
                {
                    displayedValueAttribute = value;

                    this.InternalSenderTool.RegisterInternalSender(displayedValueAttribute);
                    displayedValueAttribute.ValueChanged += new IAttributeValueChangedHandler(DisplayedValueAttributeValueChanged);

                    // update value
                    string displayedValue = this.GetAttributeDisplayedValue(this.displayedValueAttribute);
                    // GetAttributeDisplayedValue never returns null, so an unavailable text
                    // arrives here as "".
                    SetDisplayedValue(displayedValueAttribute, displayedValue, true);
                }
                else
                {
                    if (displayedValueAttribute != null)
                    {
                        displayedValueAttribute = null;
                        // Detaching clears the text to an empty string rather than null.
                        SetDisplayedValue(this.InternalSenderTool, String.Empty);
                    }
                }
            }
        }

        /// <summary>
        /// Same sender and flag gates as the typed value path, except that the write goes through
        /// the parameters manager service.
        /// </summary>
        protected virtual void UpdateDisplayedValueAttribute(object sender, string newValue)
        {
            if (sender != this)
            {
                if (displayedValueAttributeUpdateAllowed)
                {
                    if (this.DisplayedValueAttribute != null)
                    {
                        // Skips the attribute that produced the change, so a service write does
                        // not come back as a fresh change.
                        if (sender != this.DisplayedValueAttribute)
                        {
                            // A null text is never written to the attribute.
                            if (newValue != null)
                            { this.SetAttributeDisplayedValue(this.InternalSenderTool.GetSenderForOutside(sender), this.DisplayedValueAttribute, newValue); }
                        }
                    }
                }
            }
        }

        #endregion DisplayedValueAttribute

        /// <summary>
        /// Empty hook that runs first in OnDisplayedValueChanged.
        /// </summary>
        protected virtual void UpdateDisplayedValueInterface(object sender, string newValue)
        {
        }

        #region DisplayedValueChanged Event

        public event DisplayedValueEventHandler DisplayedValueChanged = null;

        /// <summary>
        /// Has no clamp or service step. Display texts only reach the interface, the attribute and
        /// listeners.
        /// </summary>
        protected virtual void OnDisplayedValueChanged(object sender, string newValue, bool fromAttribute)
        {
            // update interface
            UpdateDisplayedValueInterface(sender, newValue);

            // update attribute
            if (!fromAttribute)
            { UpdateDisplayedValueAttribute(sender, newValue); }

            // send event
            if (DisplayedValueChanged != null)
            { DisplayedValueChanged(InternalSenderTool.GetSenderForOutside(sender), newValue); }
        }

        #endregion DisplayedValueChanged Event

        #region attributeValueChanged

        /// <summary>
        /// The text is fetched again through the service rather than taken from the attribute
        /// argument directly.
        /// </summary>
        private void DisplayedValueAttributeValueChanged(object sender, IAttribute attribute)
        {
            if (sender != this)
            {
                // Reading through the service gives the display-mode text, not the raw value.
                string newValue = this.GetAttributeDisplayedValue(attribute);
                SetDisplayedValue(sender, newValue, true);
            }
        }

        #endregion attributeValueChanged

        #endregion displayedValue

        #region displayedMinimumValue

        #region flags

        public bool DisplayedMinimumValueInterfaceUpdateAllowed
        {
            get { return displayedMinimumValueInterfaceUpdateAllowed; }
            set { displayedMinimumValueInterfaceUpdateAllowed = value; }
        }

        public bool DisplayedMinimumValueAttributeUpdateAllowed
        {
            get { return displayedMinimumValueAttributeUpdateAllowed; }
            set { displayedMinimumValueAttributeUpdateAllowed = value; }
        }

        #endregion flags

        /// <summary>
        /// Returns the stored minimum text, which may be null before any binding.
        /// </summary>
        public string GetDisplayedMinimumValue()
        {
            return displayedMinimumValue;
        }

        public void SetDisplayedMinimumValue(object sender, string newValue)
        {
            SetDisplayedMinimumValue(sender, newValue, false);
        }

        /// <summary>
        /// Same comparison as SetDisplayedValue: a null new text equals a null or empty current
        /// text.
        /// </summary>
        protected void SetDisplayedMinimumValue(object sender, string newValue, bool fromAttribute)
        {
            if (sender != this)
            {
                bool changement = true;
                if (newValue != null)
                { changement = !newValue.Equals(GetDisplayedMinimumValue()); }
                else
                { changement = !String.IsNullOrEmpty(GetDisplayedMinimumValue()); }

                if (changement)
                {
                    // Stored before OnDisplayedMinimumValueChanged so the hooks see the new text.
                    displayedMinimumValue = newValue;

                    OnDisplayedMinimumValueChanged(sender, GetDisplayedMinimumValue(), fromAttribute);
                }
            }
        }

        #region DisplayedMinimumValueAttribute

        public IAttribute DisplayedMinimumValueAttribute
        {
            get { return displayedMinimumValueAttribute; }
            set
            {
                // Runs on every assignment, so the same attribute is re-subscribed.
                if (displayedMinimumValueAttribute != null)
                {
                    this.InternalSenderTool.UnregisterInternalSender(displayedMinimumValueAttribute);
                    displayedMinimumValueAttribute.ValueChanged -= new IAttributeValueChangedHandler(DisplayedMinimumValueAttributeValueChanged);
                }

                if (value != null)
                {
                    displayedMinimumValueAttribute = value;

                    this.InternalSenderTool.RegisterInternalSender(displayedMinimumValueAttribute);
                    displayedMinimumValueAttribute.ValueChanged += new IAttributeValueChangedHandler(DisplayedMinimumValueAttributeValueChanged);

                    // update value
                    string displayedValue = this.GetAttributeDisplayedValue(this.displayedMinimumValueAttribute);
                    // The attribute is passed as sender, so UpdateDisplayedMinimumValueAttribute
                    // would skip it, and fromAttribute is true.
                    SetDisplayedMinimumValue(displayedMinimumValueAttribute, displayedValue, true);
                }
                else
                {
                    if (displayedMinimumValueAttribute != null)
                    {
                        displayedMinimumValueAttribute = null;
                        // Detach clears the text to String.Empty through InternalSenderTool, a
                        // sender that SetDisplayedMinimumValue accepts.
                        SetDisplayedMinimumValue(this.InternalSenderTool, String.Empty);
                    }
                }
            }
        }

        /// <summary>
        /// A null text is dropped inside SetAttributeDisplayedValue, since that method ignores
        /// null.
        /// </summary>
        protected virtual void UpdateDisplayedMinimumValueAttribute(object sender, string newValue)
        {
            if (sender != this)
            {
                if (displayedMinimumValueAttributeUpdateAllowed)
                {
                    if (this.DisplayedMinimumValueAttribute != null)
                    {
                        if (sender != this.DisplayedMinimumValueAttribute)
                        { this.SetAttributeDisplayedValue(this.InternalSenderTool.GetSenderForOutside(sender), this.DisplayedMinimumValueAttribute, newValue); }
                    }
                }
            }
        }

        #endregion DisplayedMinimumValueAttribute

        /// <summary>
        /// Empty hook that runs first in OnDisplayedMinimumValueChanged.
        /// </summary>
        protected virtual void UpdateDisplayedMinimumValueInterface(object sender, string newValue)
        {
        }

        #region DisplayedMinimumValueChanged Event

        public event DisplayedValueEventHandler DisplayedMinimumValueChanged = null;

        /// <summary>
        /// Sequence: interface hook, service write unless the change came from the attribute, then
        /// the event.
        /// </summary>
        protected virtual void OnDisplayedMinimumValueChanged(object sender, string newValue, bool fromAttribute)
        {
            // update interface
            UpdateDisplayedMinimumValueInterface(sender, newValue);

            // update attribute
            if (!fromAttribute)
            { UpdateDisplayedMinimumValueAttribute(sender, newValue); }

            // send event
            if (DisplayedMinimumValueChanged != null)
            { DisplayedMinimumValueChanged(InternalSenderTool.GetSenderForOutside(sender), newValue); }
        }

        #endregion DisplayedMinimumValueChanged Event

        #region attributeValueChanged

        private void DisplayedMinimumValueAttributeValueChanged(object sender, IAttribute attribute)
        {
            if (sender != this)
            {
                // The text is read again through the service, as for the displayed value.
                string newValue = this.GetAttributeDisplayedValue(attribute);
                SetDisplayedMinimumValue(sender, newValue, true);
            }
        }

        #endregion attributeValueChanged

        #endregion displayedMinimumValue

        #region displayedMaximumValue

        #region flags

        public bool DisplayedMaximumValueInterfaceUpdateAllowed
        {
            get { return displayedMaximumValueInterfaceUpdateAllowed; }
            set { displayedMaximumValueInterfaceUpdateAllowed = value; }
        }

        public bool DisplayedMaximumValueAttributeUpdateAllowed
        {
            get { return displayedMaximumValueAttributeUpdateAllowed; }
            set { displayedMaximumValueAttributeUpdateAllowed = value; }
        }

        #endregion flags

        /// <summary>
        /// Returns the stored maximum text, which may be null before any binding.
        /// </summary>
        public string GetDisplayedMaximumValue()
        {
            return displayedMaximumValue;
        }

        public void SetDisplayedMaximumValue(object sender, string newValue)
        {
            SetDisplayedMaximumValue(sender, newValue, false);
        }

        /// <summary>
        /// Same comparison rules as the other display texts.
        /// </summary>
        protected void SetDisplayedMaximumValue(object sender, string newValue, bool fromAttribute)
        {
            if (sender != this)
            {
                bool changement = true;
                if (newValue != null)
                { changement = !newValue.Equals(GetDisplayedMaximumValue()); }
                else
                { changement = !String.IsNullOrEmpty(GetDisplayedMaximumValue()); }

                if (changement)
                {
                    displayedMaximumValue = newValue;

                    OnDisplayedMaximumValueChanged(sender, GetDisplayedMaximumValue(), fromAttribute);
                }
            }
        }

        #region DisplayedMaximumValueAttribute

        public IAttribute DisplayedMaximumValueAttribute
        {
            get { return displayedMaximumValueAttribute; }
            set
            {
                // Runs on every assignment, so the same attribute is re-subscribed.
                if (displayedMaximumValueAttribute != null)
                {
                    this.InternalSenderTool.UnregisterInternalSender(displayedMaximumValueAttribute);
                    displayedMaximumValueAttribute.ValueChanged -= new IAttributeValueChangedHandler(DisplayedMaximumValueAttributeValueChanged);
                }

                if (value != null)
                {
                    displayedMaximumValueAttribute = value;

                    this.InternalSenderTool.RegisterInternalSender(displayedMaximumValueAttribute);
                    displayedMaximumValueAttribute.ValueChanged += new IAttributeValueChangedHandler(DisplayedMaximumValueAttributeValueChanged);

                    // update value
                    string displayedValue = this.GetAttributeDisplayedValue(this.DisplayedMaximumValueAttribute);
                    // The property and the field are the same here, since it was just assigned.
                    SetDisplayedMaximumValue(displayedMaximumValueAttribute, displayedValue, true);
                }
                else
                {
                    if (displayedMaximumValueAttribute != null)
                    {
                        displayedMaximumValueAttribute = null;
                        // Detach clears the text to String.Empty.
                        SetDisplayedMaximumValue(this.InternalSenderTool, String.Empty);
                    }
                }
            }
        }

        /// <summary>
        /// A null text is dropped inside SetAttributeDisplayedValue.
        /// </summary>
        protected virtual void UpdateDisplayedMaximumValueAttribute(object sender, string newValue)
        {
            if (sender != this)
            {
                if (displayedMaximumValueAttributeUpdateAllowed)
                {
                    if (this.DisplayedMaximumValueAttribute != null)
                    {
                        if (sender != this.DisplayedMaximumValueAttribute)
                        { this.SetAttributeDisplayedValue(this.InternalSenderTool.GetSenderForOutside(sender), this.DisplayedMaximumValueAttribute, newValue); }
                    }
                }
            }
        }

        #endregion DisplayedMaximumValueAttribute

        protected virtual void UpdateDisplayedMaximumValueInterface(object sender, string newValue)
        {
        }

        #region DisplayedMaximumValueChanged Event

        public event DisplayedValueEventHandler DisplayedMaximumValueChanged = null;

        /// <summary>
        /// Sequence: interface hook, service write unless the change came from the attribute, then
        /// the event.
        /// </summary>
        protected virtual void OnDisplayedMaximumValueChanged(object sender, string newValue, bool fromAttribute)
        {
            // update interface
            UpdateDisplayedMaximumValueInterface(sender, newValue);

            // update attribute
            if (!fromAttribute)
            { UpdateDisplayedMaximumValueAttribute(sender, newValue); }

            // send event
            if (DisplayedMaximumValueChanged != null)
            { DisplayedMaximumValueChanged(InternalSenderTool.GetSenderForOutside(sender), newValue); }
        }

        #endregion DisplayedMaximumValueChanged Event

        #region attributeValueChanged

        private void DisplayedMaximumValueAttributeValueChanged(object sender, IAttribute attribute)
        {
            if (sender != this)
            {
                // The text is read again through the service, as for the other display texts.
                string newValue = this.GetAttributeDisplayedValue(attribute);
                SetDisplayedMaximumValue(sender, newValue, true);
            }
        }

        #endregion attributeValueChanged

        #endregion displayedMaximumValue

        #region label

        #region valueLabel

        #region flags

        public bool ValueLabelInterfaceUpdateAllowed
        {
            get { return valueLabelInterfaceUpdateAllowed; }
            set { valueLabelInterfaceUpdateAllowed = value; }
        }

        public bool ValueLabelAttributeUpdateAllowed
        {
            get { return valueLabelAttributeUpdateAllowed; }
            set { valueLabelAttributeUpdateAllowed = value; }
        }

        #endregion flags

        /// <summary>
        /// Returns the stored label, which may be null before a binding.
        /// </summary>
        public string GetValueLabel()
        {
            return valueLabel;
        }

        /// <summary>
        /// No fromAttribute overload exists. The sender alone decides whether OnValueLabelChanged
        /// writes back.
        /// </summary>
        public void SetValueLabel(object sender, string newValue)
        {
            if (sender != this)
            {
                // Null and an empty string are treated as the same label.
                bool changement = true;
                if (newValue != null)
                { changement = !newValue.Equals(GetValueLabel()); }
                else
                { changement = !String.IsNullOrEmpty(GetValueLabel()); }

                if (changement)
                {
                    // Stored before OnValueLabelChanged so the hooks read the new label.
                    valueLabel = newValue;

                    OnValueLabelChanged(sender, GetValueLabel());
                }
            }
        }

        #region ValueLabelAttribute

        public IAttribute ValueLabelAttribute
        {
            get { return valueLabelAttribute; }
            set
            {
                // Runs on every assignment, so the same attribute is re-subscribed.
                if (valueLabelAttribute != null)
                {
                    this.InternalSenderTool.UnregisterInternalSender(valueLabelAttribute);
                    valueLabelAttribute.ValueChanged -= new IAttributeValueChangedHandler(ValueLabelAttributeValueChanged);
                }

                if (value != null)
                {
                    valueLabelAttribute = value;

                    this.InternalSenderTool.RegisterInternalSender(valueLabelAttribute);
                    // The subscription is in place before the initial read, so later attribute
                    // changes also reach ValueLabelAttributeValueChanged.
                    valueLabelAttribute.ValueChanged += new IAttributeValueChangedHandler(ValueLabelAttributeValueChanged);

                    // update value
                    SetValueLabel(valueLabelAttribute, valueLabelAttribute.AsString());
                }
                else
                {
                    if (valueLabelAttribute != null)
                    {
                        valueLabelAttribute = null;
                        // Detach clears the label to String.Empty through InternalSenderTool.
                        SetValueLabel(this.InternalSenderTool, String.Empty);
                    }
                }
            }
        }

        protected virtual void UpdateValueLabelAttribute(object sender, string newValue)
        {
            if (sender != this)
            {
                if (valueLabelAttributeUpdateAllowed)
                {
                    if (this.ValueLabelAttribute != null)
                    {
                        // ChangeFromString hands the label to the attribute as text, with the
                        // sender mapped for outside use.
                        if (sender != this.ValueLabelAttribute)
                        { this.ValueLabelAttribute.ChangeFromString(this.InternalSenderTool.GetSenderForOutside(sender), newValue); }
                    }
                }
            }
        }

        #endregion ValueLabelAttribute

        /// <summary>
        /// Empty hook that runs first in OnValueLabelChanged.
        /// </summary>
        protected virtual void UpdateValueLabelInterface(object sender, string newValue)
        {
        }

        #region ValueLabelChanged Event

        public event ValueLabelEventHandler ValueLabelChanged = null;

        /// <summary>
        /// Labels have no fromAttribute flag. An echo back to the source attribute is avoided only
        /// because UpdateValueLabelAttribute skips a sender equal to that attribute.
        /// </summary>
        protected virtual void OnValueLabelChanged(object sender, string newValue)
        {
            // update interface
            UpdateValueLabelInterface(sender, newValue);

            // update attribute
            UpdateValueLabelAttribute(sender, newValue);

            // send event
            if (ValueLabelChanged != null)
            { ValueLabelChanged(InternalSenderTool.GetSenderForOutside(sender), newValue); }
        }

        #endregion ValueLabelChanged Event

        #region attrbiuteChanged

        /// <summary>
        /// The label is taken directly with AsString and never through the parameters manager
        /// service.
        /// </summary>
        private void ValueLabelAttributeValueChanged(object sender, IAttribute attribute)
        {
            if (sender != this)
            { SetValueLabel(sender, attribute.AsString()); }
        }

        #endregion attrbiuteChanged

        #endregion valueLabel

        #region minimumValueLabel

        #region flags

        public bool MinimumValueLabelInterfaceUpdateAllowed
        {
            get { return minimumValueLabelInterfaceUpdateAllowed; }
            set { minimumValueLabelInterfaceUpdateAllowed = value; }
        }

        public bool MinimumValueLabelAttributeUpdateAllowed
        {
            get { return minimumValueLabelAttributeUpdateAllowed; }
            set { minimumValueLabelAttributeUpdateAllowed = value; }
        }

        #endregion flags

        public string GetMinimumValueLabel()
        {
            return minimumValueLabel;
        }

        /// <summary>
        /// Same rules as SetValueLabel: a null new label equals a null or empty current label.
        /// </summary>
        public void SetMinimumValueLabel(object sender, string newValue)
        {
            if (sender != this)
            {
                // Null and an empty string are treated as the same label.
                bool changement = true;
                if (newValue != null)
                { changement = !newValue.Equals(GetMinimumValueLabel()); }
                else
                { changement = !String.IsNullOrEmpty(GetMinimumValueLabel()); }

                if (changement)
                {
                    minimumValueLabel = newValue;

                    OnMinimumValueLabelChanged(sender, GetMinimumValueLabel());
                }
            }
        }

        #region MinimumValueLabelAttribute

        public IAttribute MinimumValueLabelAttribute
        {
            get { return minimumValueLabelAttribute; }
            set
            {
                // Runs on every assignment, so the same attribute is re-subscribed.
                if (minimumValueLabelAttribute != null)
                {
                    this.InternalSenderTool.UnregisterInternalSender(minimumValueLabelAttribute);
                    minimumValueLabelAttribute.ValueChanged -= new IAttributeValueChangedHandler(MinimumValueLabelAttributeValueChanged);
                }

                if (value != null)
                {
                    minimumValueLabelAttribute = value;

                    this.InternalSenderTool.RegisterInternalSender(minimumValueLabelAttribute);
                    minimumValueLabelAttribute.ValueChanged += new IAttributeValueChangedHandler(MinimumValueLabelAttributeValueChanged);

                    // update value
                    SetMinimumValueLabel(minimumValueLabelAttribute, minimumValueLabelAttribute.AsString());
                }
                else
                {
                    if (minimumValueLabelAttribute != null)
                    {
                        minimumValueLabelAttribute = null;
                        // Detach clears the label to String.Empty.
                        SetMinimumValueLabel(this.InternalSenderTool, String.Empty);
                    }
                }
            }
        }

        protected virtual void UpdateMinimumValueLabelAttribute(object sender, string newValue)
        {
            if (sender != this)
            {
                if (minimumValueLabelAttributeUpdateAllowed)
                {
                    if (this.MinimumValueLabelAttribute != null)
                    {
                        // Written as text with ChangeFromString, like the other labels.
                        if (sender != this.MinimumValueLabelAttribute)
                        { this.MinimumValueLabelAttribute.ChangeFromString(this.InternalSenderTool.GetSenderForOutside(sender), newValue); }
                    }
                }
            }
        }

        #endregion MinimumValueLabelAttribute

        protected virtual void UpdateMinimumValueLabelInterface(object sender, string newValue)
        {
        }

        #region MinimumValueLabelChanged Event

        public event ValueLabelEventHandler MinimumValueLabelChanged = null;

        /// <summary>
        /// Sequence: interface hook, attribute write when the sender is not the attribute, then the
        /// event.
        /// </summary>
        protected virtual void OnMinimumValueLabelChanged(object sender, string newValue)
        {
            // update interface
            UpdateMinimumValueLabelInterface(sender, newValue);

            // update attribute
            UpdateMinimumValueLabelAttribute(sender, newValue);

            // send event
            if (MinimumValueLabelChanged != null)
            { MinimumValueLabelChanged(InternalSenderTool.GetSenderForOutside(sender), newValue); }
        }

        #endregion MinimumValueLabelChanged Event

        #region attrbiuteChanged

        private void MinimumValueLabelAttributeValueChanged(object sender, IAttribute attribute)
        {
            // Reads the attribute from the event argument, which is the one subscribed in the
            // setter.
            if (sender != this)
            { SetMinimumValueLabel(sender, attribute.AsString()); }
        }

        #endregion attrbiuteChanged

        #endregion minimumValueLabel

        #region maximumValueLabel

        #region flags

        public bool MaximumValueLabelInterfaceUpdateAllowed
        {
            get { return maximumValueLabelInterfaceUpdateAllowed; }
            set { maximumValueLabelInterfaceUpdateAllowed = value; }
        }

        public bool MaximumValueLabelAttributeUpdateAllowed
        {
            get { return maximumValueLabelAttributeUpdateAllowed; }
            set { maximumValueLabelAttributeUpdateAllowed = value; }
        }

        #endregion flags

        public string GetMaximumValueLabel()
        {
            return maximumValueLabel;
        }

        /// <summary>
        /// Same rules as SetValueLabel for null and empty labels.
        /// </summary>
        public void SetMaximumValueLabel(object sender, string newValue)
        {
            if (sender != this)
            {
                // Null and an empty string are treated as the same label.
                bool changement = true;
                if (newValue != null)
                { changement = !newValue.Equals(GetMaximumValueLabel()); }
                else
                { changement = !String.IsNullOrEmpty(GetMaximumValueLabel()); }

                if (changement)
                {
                    maximumValueLabel = newValue;

                    OnMaximumValueLabelChanged(sender, GetMaximumValueLabel());
                }
            }
        }

        #region MaximumValueLabelAttribute

        public IAttribute MaximumValueLabelAttribute
        {
            get { return maximumValueLabelAttribute; }
            set
            {
                // Runs on every assignment, so the same attribute is re-subscribed.
                if (maximumValueLabelAttribute != null)
                {
                    this.InternalSenderTool.UnregisterInternalSender(maximumValueLabelAttribute);
                    maximumValueLabelAttribute.ValueChanged -= new IAttributeValueChangedHandler(MaximumValueLabelAttributeValueChanged);
                }

                if (value != null)
                {
                    maximumValueLabelAttribute = value;

                    this.InternalSenderTool.RegisterInternalSender(maximumValueLabelAttribute);
                    maximumValueLabelAttribute.ValueChanged += new IAttributeValueChangedHandler(MaximumValueLabelAttributeValueChanged);

                    // update value
                    SetMaximumValueLabel(maximumValueLabelAttribute, maximumValueLabelAttribute.AsString());
                }
                else
                {
                    if (maximumValueLabelAttribute != null)
                    {
                        maximumValueLabelAttribute = null;
                        // Detach clears the label to String.Empty.
                        SetMaximumValueLabel(this.InternalSenderTool, String.Empty);
                    }
                }
            }
        }

        protected virtual void UpdateMaximumValueLabelAttribute(object sender, string newValue)
        {
            if (sender != this)
            {
                if (maximumValueLabelAttributeUpdateAllowed)
                {
                    if (this.MaximumValueLabelAttribute != null)
                    {
                        // Written as text with ChangeFromString, like the other labels.
                        if (sender != this.MaximumValueLabelAttribute)
                        { this.MaximumValueLabelAttribute.ChangeFromString(this.InternalSenderTool.GetSenderForOutside(sender), newValue); }
                    }
                }
            }
        }

        #endregion MaximumValueLabelAttribute

        protected virtual void UpdateMaximumValueLabelInterface(object sender, string newValue)
        {
        }

        #region MaximumValueLabelChanged Event

        public event ValueLabelEventHandler MaximumValueLabelChanged = null;

        /// <summary>
        /// Sequence: interface hook, attribute write when the sender is not the attribute, then the
        /// event.
        /// </summary>
        protected virtual void OnMaximumValueLabelChanged(object sender, string newValue)
        {
            // update interface
            UpdateMaximumValueLabelInterface(sender, newValue);

            // update attribute
            UpdateMaximumValueLabelAttribute(sender, newValue);

            // send event
            if (MaximumValueLabelChanged != null)
            { MaximumValueLabelChanged(InternalSenderTool.GetSenderForOutside(sender), newValue); }
        }

        #endregion MaximumValueLabelChanged Event

        #region attrbiuteChanged

        private void MaximumValueLabelAttributeValueChanged(object sender, IAttribute attribute)
        {
            // Reads the attribute from the event argument.
            if (sender != this)
            { SetMaximumValueLabel(sender, attribute.AsString()); }
        }

        #endregion attrbiuteChanged

        #endregion maximumValueLabel

        #endregion label

        #region ValueChangeService

        /// <summary>
        /// Checked by LaunchValueChangeService on every value change, including clamps.
        /// </summary>
        public bool ValueChangeServiceLaunchAllowed
        {
            // A disabled widget never launches the value change service, whatever the flag says.
            get { return valueChangeServiceLaunchAllowed && GetEnabled(); }
            set { valueChangeServiceLaunchAllowed = value; }
        }

        /// <summary>
        /// Set from configuration. The value is not checked when assigned, only for null or empty
        /// at launch time.
        /// </summary>
        public string ValueChangeServiceId
        {
            get { return valueChangeServiceId; }
            set { valueChangeServiceId = value; }
        }

        /// <summary>
        /// Runs the configured internal service with Tool.CommandData and the current value as
        /// arguments. A null or empty id launches nothing. A missing Tool only raises a debug
        /// assertion.
        /// </summary>
        protected virtual void LaunchValueChangeService()
        {
            // The getter includes the enabled state, so a disabled widget never runs the service.
            if (ValueChangeServiceLaunchAllowed)
            {
                bool definedServiceId = !(String.IsNullOrEmpty(ValueChangeServiceId));
                if (definedServiceId)
                {
                    if (Tool != null)
                    {
                        // The service receives the shared command data dictionary and then the new
                        // value. UpdateValueCommandData has already placed the value in the
                        // dictionary when publishing is on.
                        Tool.Kernel.ServicesManager.ExecuteInternalService(ValueChangeServiceId, new object[] { Tool.CommandData, GetValue() });
                    }
                    else
                    {
                        // No exception is thrown here, so the value change still completes and
                        // ValueChanged is still raised.
                        System.Diagnostics.Debug.Fail(String.Format(CultureInfo.InvariantCulture, _ErrorMsgNoTool, GetType().FullName, _FunctionNameLaunchValueChangeService));
                    }
                }
            }
        }

        #endregion ValueChangeService

        #region Settings

        /// <summary>
        /// Each path attribute is optional. A missing or empty path leaves that binding untouched.
        /// Bindings are resolved through RegisterUpdatableAttribute, which calls the matching
        /// setter with the attribute.
        /// </summary>
        public virtual void LoadInterfaceDataValueDataConfiguration(XmlReader configurationReader)
        {
            // The XmlReader indexer returns null for an absent attribute, and IsNullOrEmpty treats
            // that the same as an empty path.
            string valueAttributeFullPath = configurationReader[_InterfaceDataValueDataValueAttributeFullPathXmlAttributeName];
            bool definedValueAttributeFullPath = !(String.IsNullOrEmpty(valueAttributeFullPath));
            if (definedValueAttributeFullPath)
            {
                // Under InterfaceData, the value path binds DisplayedValueAttribute, not the typed
                // ValueAttribute.
                RegisterUpdatableAttribute(valueAttributeFullPath, UpdateDisplayedValueAttributeObject);
            }

            valueAttributeFullPath = configurationReader[_InterfaceDataValueDataMinimumValueAttributeFullPathXmlAttributeName];
            definedValueAttributeFullPath = !(String.IsNullOrEmpty(valueAttributeFullPath));
            if (definedValueAttributeFullPath)
            {
                // Binds DisplayedMinimumValueAttribute.
                RegisterUpdatableAttribute(valueAttributeFullPath, UpdateDisplayedMinimumValueAttributeObject);
            }

            valueAttributeFullPath = configurationReader[_InterfaceDataValueDataMaximumValueAttributeFullPathXmlAttributeName];
            definedValueAttributeFullPath = !(String.IsNullOrEmpty(valueAttributeFullPath));
            if (definedValueAttributeFullPath)
            {
                // Binds DisplayedMaximumValueAttribute.
                RegisterUpdatableAttribute(valueAttributeFullPath, UpdateDisplayedMaximumValueAttributeObject);
            }
        }

        /// <summary>
        /// Each label path is optional. A missing or empty path leaves that label binding as it is.
        /// </summary>
        public virtual void LoadInterfaceDataValueLabelDataConfiguration(XmlReader configurationReader)
        {
            string valueAttributeFullPath = configurationReader[_InterfaceDataValueLabelDataValueLabelAttributeFullPathXmlAttributeName];
            bool definedValueAttributeFullPath = !(String.IsNullOrEmpty(valueAttributeFullPath));
            if (definedValueAttributeFullPath)
            {
                // Binds ValueLabelAttribute, whose text is then read with AsString.
                RegisterUpdatableAttribute(valueAttributeFullPath, UpdateValueLabelAttributeObject);
            }

            valueAttributeFullPath = configurationReader[_InterfaceDataValueLabelDataMinimumValueLabelAttributeFullPathXmlAttributeName];
            definedValueAttributeFullPath = !(String.IsNullOrEmpty(valueAttributeFullPath));
            if (definedValueAttributeFullPath)
            {
                RegisterUpdatableAttribute(valueAttributeFullPath, UpdateMinimumValueLabelAttributeObject);
            }

            valueAttributeFullPath = configurationReader[_InterfaceDataValueLabelDataMaximumValueLabelAttributeFullPathXmlAttributeName];
            definedValueAttributeFullPath = !(String.IsNullOrEmpty(valueAttributeFullPath));
            if (definedValueAttributeFullPath)
            {
                RegisterUpdatableAttribute(valueAttributeFullPath, UpdateMaximumValueLabelAttributeObject);
            }
        }

        /// <summary>
        /// Binds the typed value, minimum and maximum. A missing or empty path leaves the binding
        /// as it is.
        /// </summary>
        public virtual void LoadBehaviourDataValueDataConfiguration(XmlReader configurationReader)
        {
            string valueAttributeFullPath = configurationReader[_BehaviourDataValueDataValueAttributeFullPathXmlAttributeName];
            bool definedValueAttributeFullPath = !(String.IsNullOrEmpty(valueAttributeFullPath));
            if (definedValueAttributeFullPath)
            {
                // Binds the typed ValueAttribute, so its first assignment always adopts the
                // attribute's value when reading is allowed.
                RegisterUpdatableAttribute(valueAttributeFullPath, UpdateValueAttributeObject);
            }

            valueAttributeFullPath = configurationReader[_BehaviourDataValueDataMinimumValueAttributeFullPathXmlAttributeName];
            definedValueAttributeFullPath = !(String.IsNullOrEmpty(valueAttributeFullPath));
            if (definedValueAttributeFullPath)
            {
                // Binding the minimum can clamp the value through OnMinimumValueChanged.
                RegisterUpdatableAttribute(valueAttributeFullPath, UpdateMinimumValueAttributeObject);
            }

            valueAttributeFullPath = configurationReader[_BehaviourDataValueDataMaximumValueAttributeFullPathXmlAttributeName];
            definedValueAttributeFullPath = !(String.IsNullOrEmpty(valueAttributeFullPath));
            if (definedValueAttributeFullPath)
            {
                // Binding the maximum can clamp the value through OnMaximumValueChanged.
                RegisterUpdatableAttribute(valueAttributeFullPath, UpdateMaximumValueAttributeObject);
            }
        }

        /// <summary>
        /// Only a missing XML attribute keeps the current id. An empty value is stored and disables
        /// the service launch.
        /// </summary>
        public virtual void LoadBehaviourDataServiceDataConfiguration(XmlReader configurationReader)
        {
            // Holds the service id despite the variable's name. The indexer returns null only when
            // the XML attribute is absent.
            string valueAttributeFullPath = configurationReader[_BehaviourDataServiceDataServiceIdXmlAttributeName];
            if (valueAttributeFullPath != null)
            {
                ValueChangeServiceId = valueAttributeFullPath;
            }
        }

        #region Configuration node name

        /// <summary>
        /// Exposed so subclasses can register further children under BehaviourData.
        /// </summary>
        protected CustomNodeReader BehaviourDataXmlReader
        {
            get { return behaviourDataXmlReader; }
        }

        protected CustomNodeReader.StaticReaderProviderFromName BehaviourDataXmlReaderProvider
        {
            get { return behaviourDataXmlReaderProvider; }
        }

        /// <summary>
        /// Exposed so subclasses can add handlers for the BehaviourData/ValueData element.
        /// </summary>
        protected CustomNodeReader BehaviourDataValueDataXmlReader
        {
            get { return behavourDataValueDataXmlReader; }
        }

        protected CustomNodeReader BehaviourDataServiceDataXmlReader
        {
            get { return behaviourDataServiceDataXmlReader; }
        }

        /// <summary>
        /// Exposed so subclasses can extend the InterfaceData/ValueData reading.
        /// </summary>
        protected CustomNodeReader InterfaceDataValueDataXmlReader
        {
            get { return interfaceDataValueDataXmlReader; }
        }

        protected CustomNodeReader InterfaceDataValueLabelDataXmlReader
        {
            get { return interfaceDataValueLabelDataXmlReader; }
        }

        #endregion Configuration node name

        /// <summary>
        /// Callback handed to RegisterUpdatableAttribute. Assigning through the property runs all
        /// the subscription and initial-read logic.
        /// </summary>
        private void UpdateValueAttributeObject(IAttribute attribute)
        {
            this.ValueAttribute = attribute;
        }

        private void UpdateMinimumValueAttributeObject(IAttribute attribute)
        {
            this.MinimumValueAttribute = attribute;
        }

        private void UpdateMaximumValueAttributeObject(IAttribute attribute)
        {
            this.MaximumValueAttribute = attribute;
        }

        /// <summary>
        /// Interface-side callback, bound to the display text of the value rather than the typed
        /// value.
        /// </summary>
        private void UpdateDisplayedValueAttributeObject(IAttribute attribute)
        {
            this.DisplayedValueAttribute = attribute;
        }

        private void UpdateDisplayedMinimumValueAttributeObject(IAttribute attribute)
        {
            this.DisplayedMinimumValueAttribute = attribute;
        }

        private void UpdateDisplayedMaximumValueAttributeObject(IAttribute attribute)
        {
            this.DisplayedMaximumValueAttribute = attribute;
        }

        /// <summary>
        /// Label callbacks assign through the label setters, which subscribe and read AsString.
        /// </summary>
        private void UpdateValueLabelAttributeObject(IAttribute attribute)
        {
            this.ValueLabelAttribute = attribute;
        }

        private void UpdateMinimumValueLabelAttributeObject(IAttribute attribute)
        {
            this.MinimumValueLabelAttribute = attribute;
        }

        private void UpdateMaximumValueLabelAttributeObject(IAttribute attribute)
        {
            this.MaximumValueLabelAttribute = attribute;
        }

        #endregion Settings

        #region enabled

        /// <summary>
        /// The base handles the enabled change first, so GetEnabled already returns the new state
        /// when the command data is published or removed.
        /// </summary>
        protected override void OnEnabledChanged(object sender, bool enabled)
        {
            // Base first, so GetEnabled returns the new state before the command data is updated.
            base.OnEnabledChanged(sender, enabled);

            // Publishes the value on enable and removes it on disable, whether or not the value
            // itself changed.
            UpdateValueCommandData();
        }

        #endregion enabled

        #region liberation des resources

        /// <summary>
        /// Each setter assigned null resets its value or text to the default and unsubscribes from
        /// its attribute. This raises the matching change events.
        /// </summary>
        public override void Release()
        {
            // The base release runs before the attributes here are detached.
            base.Release();

            // The value is detached first. With an int ValueTypeDefaultValue of 0 and all three
            // attributes bound, the value resets to 0, then the minimum and the maximum reset to
            // 0, and each clamp finds 0 already in range.
            ValueAttribute = null;

            MinimumValueAttribute = null;

            MaximumValueAttribute = null;

            // Display texts and labels are detached after the typed values. Each one bound is
            // cleared to String.Empty.
            DisplayedValueAttribute = null;

            DisplayedMinimumValueAttribute = null;

            DisplayedMaximumValueAttribute = null;

            ValueLabelAttribute = null;

            MinimumValueLabelAttribute = null;

            MaximumValueLabelAttribute = null;
        }

        #endregion liberation des resources
    }
}
