/*
 * Holds the title text, title colors, enabled flag and visible flag of a command's interface
 * component, and keeps each one in step with an optional bound IAttribute and with subscribers.
 * Each Set method stores a changed value and calls its On...Changed method. That method runs an
 * overridable interface hook, writes the value back to the bound attribute and raises the public
 * event. Attribute ValueChanged notifications come back in through the same Set methods.
 * Configuration arrives as XML through a tree of CustomNodeReader objects (CommandCommonData, then
 * InterfaceData, then TitleData, EnabledData and VisibleData). Their handlers register attribute
 * paths and set the title colors, and LoadConfiguration drives one read and then calls Update.
 */
namespace DeviceView.CommandPanel.Commands.Generic.InterfaceComponent
{
    using ArchitectureLayer.Architecture;
    using ParametersManager.Valorizations.Attributes;
    using System;
    using System.Diagnostics;
    using System.Drawing;
    using System.Globalization;
    using System.Xml;
    using Tools.Xml;

    /// <summary>
    /// Subclasses override the empty Update...Interface hooks to show the values in actual
    /// controls. This base class keeps only the values, their validators and their links to
    /// attributes.
    /// </summary>
    public class CommandInterfaceComponentBase : InterfaceComponentBase
    {
        /// <summary>
        /// Builds the reader tree in a fixed order. The RootRead handlers are hooked first, then
        /// each reader is wrapped in a provider keyed by its node name, and the providers are
        /// registered as children from the leaves up to the root.
        /// </summary>
        public CommandInterfaceComponentBase(IKernel kernel)
            : base(kernel)
        {
            interfaceDataTitleDataXmlReader.RootRead += LoadTitleDataConfiguration;
            interfaceDataEnabledDataXmlReader.RootRead += LoadEnabledDataConfiguration;
            interfaceDataVisibleDataXmlReader.RootRead += LoadVisibleDataConfiguration;

            // Each provider ties a reader to the node name it handles. The providers are what get
            // registered as children, and the root one is what ConfigurationRootNodeName edits.
            rootXmlReaderProvider = new CustomNodeReader.StaticReaderProviderFromName(rootXmlReader, _RootXmlNodeName);
            interfaceDataXmlReaderProvider = new CustomNodeReader.StaticReaderProviderFromName(interfaceDataXmlReader, _InterfaceDataXmlNodeName);
            interfaceDataTitleDataXmlReaderProvider = new CustomNodeReader.StaticReaderProviderFromName(interfaceDataTitleDataXmlReader, _InterfaceDataTitleDataXmlNodeName);
            interfaceDataEnabledDataXmlReaderProvider = new CustomNodeReader.StaticReaderProviderFromName(interfaceDataEnabledDataXmlReader, _InterfaceDataEnabledDataXmlNodeName);
            interfaceDataVisibleDataXmlReaderProvider = new CustomNodeReader.StaticReaderProviderFromName(interfaceDataVisibleDataXmlReader, _InterfaceDataVisibleDataXmlNodeName);

            // This must come after rootXmlReaderProvider is created, because the
            // ConfigurationXmlReader setter calls SetReader on it. The default configuration
            // reader is the class's own root reader.
            ConfigurationXmlReader = RootXmlReader;
            // TitleData, EnabledData and VisibleData become children of InterfaceData, and
            // InterfaceData in turn becomes a child of CommandCommonData.
            interfaceDataXmlReader.RegisterChildReader(interfaceDataTitleDataXmlReaderProvider);
            interfaceDataXmlReader.RegisterChildReader(interfaceDataEnabledDataXmlReaderProvider);
            interfaceDataXmlReader.RegisterChildReader(interfaceDataVisibleDataXmlReaderProvider);
            rootXmlReader.RegisterChildReader(InterfaceDataXmlReaderProvider);
        }

        /// <summary>
        /// Unbinds the three attributes through Release, then removes the three RootRead handlers
        /// that the constructor added.
        /// </summary>
        ~CommandInterfaceComponentBase()
        {
            Release();
            interfaceDataTitleDataXmlReader.RootRead -= LoadTitleDataConfiguration;
            interfaceDataEnabledDataXmlReader.RootRead -= LoadEnabledDataConfiguration;
            interfaceDataVisibleDataXmlReader.RootRead -= LoadVisibleDataConfiguration;
        }

        public bool TitleInterfaceUpdateAllowed
        {
            get { return titleInterfaceUpdateAllowed; }
            set { titleInterfaceUpdateAllowed = value; }
        }

        /// <summary>
        /// When false, UpdateTitleValueAttribute stops writing title changes back into the bound
        /// attribute. The component's own title and its TitleValueChanged event still change.
        /// </summary>
        public bool TitleValueAttributeUpdateAllowed
        {
            get { return titleValueAttributeUpdateAllowed; }
            set { titleValueAttributeUpdateAllowed = value; }
        }

        public string GetTitleValue()
        {
            return titleValue;
        }

        /// <summary>
        /// A null title counts as a change only when a title is currently set, and a non-null title
        /// only when it differs by string equality. For example, with the current title "Run",
        /// passing "Run" does nothing. Passing null clears the title and fires OnTitleValueChanged
        /// once, and passing null again does nothing.
        /// </summary>
        public void SetTitleValue(Object sender, string title)
        {
            if (title != null ? !title.Equals(GetTitleValue()) : GetTitleValue() != null)
            {
                titleValue = title;
                OnTitleValueChanged(sender, GetTitleValue());
            }
        }

        /// <summary>
        /// Binding an attribute moves the ValueChanged subscription from the old attribute to the
        /// new one. It then copies the new attribute's string into the title, with the attribute as
        /// sender. Assigning null only unbinds and leaves the current title in place.
        /// </summary>
        public IAttribute TitleValueAttribute
        {
            get
            {
                return titleValueAttribute;
            }
            set
            {
                if (value != titleValueAttribute)
                {
                    if (titleValueAttribute != null)
                    {
                        titleValueAttribute.ValueChanged -= TitleAttributeValueChanged;
                    }

                    // The field is cleared before any new attribute is stored, so a null value
                    // leaves the component unbound.
                    titleValueAttribute = null;

                    if (value != null)
                    {
                        titleValueAttribute = value;
                        titleValueAttribute.ValueChanged += TitleAttributeValueChanged;
                        // Because the attribute is the sender, UpdateTitleValueAttribute skips
                        // writing this same value back into it.
                        SetTitleValue(titleValueAttribute, titleValueAttribute.AsString());
                    }
                }
            }
        }

        /// <summary>
        /// Writes a title change back into the bound attribute unless writing is switched off or
        /// nothing is bound. It also skips the write when the change came from that attribute
        /// itself, which would only echo the attribute's own value.
        /// </summary>
        protected virtual void UpdateTitleValueAttribute(Object sender, string title)
        {
            if (titleValueAttributeUpdateAllowed)
            {
                if (titleValueAttribute != null)
                {
                    if (sender != titleValueAttribute)
                    {
                        titleValueAttribute.ChangeFromString(sender, title);
                    }
                }
            }
        }

        /// <summary>
        /// Empty hook for subclasses. It runs before the attribute write-back and before the
        /// TitleValueChanged event.
        /// </summary>
        protected virtual void UpdateTitleValueInterface(Object sender, string title) { }

        public delegate void TitleValueEventHandler(Object sender, string title);

        public event TitleValueEventHandler TitleValueChanged;

        /// <summary>
        /// The order is interface hook, then attribute write-back, then public event. So when
        /// TitleValueChanged subscribers run, the bound attribute already holds the new title
        /// whenever write-back applies.
        /// </summary>
        protected virtual void OnTitleValueChanged(Object sender, string title)
        {
            UpdateTitleValueInterface(sender, title);
            UpdateTitleValueAttribute(sender, title);

            if (TitleValueChanged != null)
            {
                TitleValueChanged(sender, title);
            }
        }

        /// <summary>
        /// Notifications whose sender is this component are skipped. Otherwise the attribute's
        /// string is applied as the title, and the notification's sender is kept as the sender of
        /// the change.
        /// </summary>
        private void TitleAttributeValueChanged(Object sender, IAttribute attribute)
        {
            if (sender != this)
            {
                SetTitleValue(sender, attribute.AsString());
            }
        }

        public Color GetTitleBackColor()
        {
            return titleBackColor;
        }

        /// <summary>
        /// Uses Color.Equals, so only a real change stores the color and runs
        /// OnTitleBackColorChanged. Title colors have no bound attribute, so a change goes only to
        /// the interface hook and the event.
        /// </summary>
        public void SetTitleBackColor(Object sender, Color color)
        {
            if (!color.Equals(GetTitleBackColor()))
            {
                titleBackColor = color;
                OnTitleBackColorChanged(sender, GetTitleBackColor());
            }
        }

        protected virtual void UpdateTitleBackColorInterface(Object sender, Color color) { }

        public delegate void ColorEventHandler(Object sender, Color color);

        public event ColorEventHandler TitleBackColorChanged;

        protected virtual void OnTitleBackColorChanged(Object sender, Color color)
        {
            UpdateTitleBackColorInterface(sender, color);

            if (TitleBackColorChanged != null)
            {
                TitleBackColorChanged(sender, color);
            }
        }

        public Color GetTitleForeColor()
        {
            return titleForeColor;
        }

        /// <summary>
        /// Same flow as SetTitleBackColor, applied to the title text color.
        /// </summary>
        public void SetTitleForeColor(Object sender, Color color)
        {
            if (!color.Equals(GetTitleForeColor()))
            {
                titleForeColor = color;
                OnTitleForeColorChanged(sender, GetTitleForeColor());
            }
        }

        protected virtual void UpdateTitleForeColorInterface(Object sender, Color color) { }

        public event ColorEventHandler TitleForeColorChanged;

        protected virtual void OnTitleForeColorChanged(Object sender, Color color)
        {
            UpdateTitleForeColorInterface(sender, color);

            if (TitleForeColorChanged != null)
            {
                TitleForeColorChanged(sender, color);
            }
        }

        public bool EnabledInterfaceUpdateAllowed
        {
            get { return enabledInterfaceUpdateAllowed; }
            set { enabledInterfaceUpdateAllowed = value; }
        }

        /// <summary>
        /// When false, enabled changes are no longer written back into the bound attribute. The
        /// field and the EnabledChanged event still update.
        /// </summary>
        public bool EnabledAttributeUpdateAllowed
        {
            get { return enabledAttributeUpdateAllowed; }
            set { enabledAttributeUpdateAllowed = value; }
        }

        public bool GetEnabled()
        {
            return enabled;
        }

        /// <summary>
        /// Nothing happens when the value is unchanged. Otherwise the optional
        /// EnableChangedValidator can veto the change, and a veto leaves the field, the attribute
        /// and the events all untouched. For example, with enabled true and a validator that
        /// returns false, SetEnabled(x, false) leaves the component enabled and raises nothing.
        /// </summary>
        public void SetEnabled(Object sender, bool enabled)
        {
            if (GetEnabled() != enabled)
            {
                bool validated = true;

                if (EnableChangedValidator != null)
                {
                    validated = EnableChangedValidator(sender, enabled);
                }

                if (validated)
                {
                    this.enabled = enabled;
                    OnEnabledChanged(sender, GetEnabled());
                }
            }
        }

        /// <summary>
        /// A new attribute is bound only if its current string parses as a bool, and bool.TryParse
        /// accepts "True" or "false" in any letter case. A string such as "1" fails, so the
        /// attribute stays unbound and Debug.Fail reports its Path. Debug.Fail is compiled only
        /// into debug builds.
        /// </summary>
        protected IAttribute EnabledAttribute
        {
            get
            {
                return enabledAttribute;
            }
            set
            {
                if (value != enabledAttribute)
                {
                    if (enabledAttribute != null)
                    {
                        enabledAttribute.ValueChanged -= EnabledAttributeValueChanged;
                    }

                    enabledAttribute = null;

                    if (value != null)
                    {
                        bool valueConverted;

                        if (bool.TryParse(value.AsString(), out valueConverted))
                        {
                            enabledAttribute = value;
                            enabledAttribute.ValueChanged += EnabledAttributeValueChanged;
                            // The attribute's value becomes the component's value with the
                            // attribute as sender, so it is not written back into that attribute.
                            // The validator can still reject it, which leaves the attribute bound
                            // but the component unchanged.
                            SetEnabled(enabledAttribute, valueConverted);
                        }
                        else
                        {
                            Debug.Fail(String.Format(CultureInfo.InvariantCulture, _ErrorMsgCanNotGetValueTypeFromAttribute, GetType().FullName, _FunctionNameEnabledAttribute, typeof(bool), value.Path));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// enabled.ToString() gives "True" or "False", which the EnabledAttribute setter and
        /// EnabledAttributeValueChanged parse back with bool.TryParse.
        /// </summary>
        protected virtual void UpdateEnabledAttribute(object sender, bool enabled)
        {
            if (enabledAttributeUpdateAllowed)
            {
                if (enabledAttribute != null)
                {
                    if (sender != enabledAttribute)
                    {
                        string enabledInString = enabled.ToString();
                        enabledAttribute.ChangeFromString(sender, enabledInString);
                    }
                }
            }
        }

        protected virtual void UpdateEnabledInterface(Object sender, bool enabled) { }

        public delegate void EnabledEventHandler(Object sender, bool enabled);

        public event EnabledEventHandler EnabledChanged;

        /// <summary>
        /// Returns whether a proposed enabled state may be applied. SetEnabled calls it only for a
        /// real change, before anything is stored.
        /// </summary>
        public delegate bool EnableChangedValidatorHandler(object sender, bool enable);

        public EnableChangedValidatorHandler EnableChangedValidator
        {
            get { return enableChangedValidator; }
            set { enableChangedValidator = value; }
        }

        /// <summary>
        /// Same order as OnTitleValueChanged: interface hook, then attribute write-back, then the
        /// EnabledChanged event.
        /// </summary>
        protected virtual void OnEnabledChanged(Object sender, bool enabled)
        {
            UpdateEnabledInterface(sender, enabled);
            UpdateEnabledAttribute(sender, enabled);

            if (EnabledChanged != null)
            {
                EnabledChanged(sender, enabled);
            }
        }

        /// <summary>
        /// Ignores notifications sent by this component. A value that does not parse as a bool is
        /// reported through Debug.Fail and leaves the component unchanged.
        /// </summary>
        private void EnabledAttributeValueChanged(Object sender, IAttribute attribute)
        {
            if (sender != this)
            {
                bool valueConverted;

                if (bool.TryParse(attribute.AsString(), out valueConverted))
                {
                    SetEnabled(sender, valueConverted);
                }
                else
                {
                    Debug.Fail(String.Format(CultureInfo.InvariantCulture, _ErrorMsgCanNotGetValueTypeFromAttribute, GetType().FullName, _FunctionNameEnabledAttributeValueChanged, typeof(bool), attribute.Path));
                }
            }
        }

        public bool VisibleInterfaceUpdateAllowed
        {
            get { return visibleInterfaceUpdateAllowed; }
            set { visibleInterfaceUpdateAllowed = value; }
        }

        /// <summary>
        /// When false, visible changes are no longer written back into the bound attribute. The
        /// field and the VisibleChanged event still update.
        /// </summary>
        public bool VisibleAttributeUpdateAllowed
        {
            get { return visibleAttributeUpdateAllowed; }
            set { visibleAttributeUpdateAllowed = value; }
        }

        public bool GetVisible()
        {
            return visible;
        }

        /// <summary>
        /// Same rules as SetEnabled, with VisibleChangedValidator as the veto. Unchanged values and
        /// vetoed changes raise nothing.
        /// </summary>
        public void SetVisible(Object sender, bool visible)
        {
            if (GetVisible() != visible)
            {
                bool validated = true;

                if (VisibleChangedValidator != null)
                {
                    validated = VisibleChangedValidator(sender, visible);
                }

                if (validated)
                {
                    this.visible = visible;
                    OnVisibleChanged(sender, GetVisible());
                }
            }
        }

        /// <summary>
        /// Binds in the same way as EnabledAttribute. The attribute is kept only if its string
        /// parses as a bool, and its value is then applied through SetVisible.
        /// </summary>
        protected IAttribute VisibleAttribute
        {
            get
            {
                return visibleAttribute;
            }
            set
            {
                if (value != visibleAttribute)
                {
                    if (visibleAttribute != null)
                    {
                        visibleAttribute.ValueChanged -= VisibleAttributeValueChanged;
                    }

                    visibleAttribute = null;

                    if (value != null)
                    {
                        bool valueConverted;

                        if (bool.TryParse(value.AsString(), out valueConverted))
                        {
                            visibleAttribute = value;
                            visibleAttribute.ValueChanged += VisibleAttributeValueChanged;
                            SetVisible(visibleAttribute, valueConverted);
                        }
                        else
                        {
                            Debug.Fail(String.Format(CultureInfo.InvariantCulture, _ErrorMsgCanNotGetValueTypeFromAttribute, GetType().FullName, _FunctionNameVisibleAttribute, typeof(bool), value.Path));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes "True" or "False" back into the bound attribute under the same three conditions
        /// as UpdateEnabledAttribute.
        /// </summary>
        protected virtual void UpdateVisibleAttribute(object sender, bool visible)
        {
            if (visibleAttributeUpdateAllowed)
            {
                if (visibleAttribute != null)
                {
                    if (sender != visibleAttribute)
                    {
                        string visibleInString = visible.ToString();
                        visibleAttribute.ChangeFromString(sender, visibleInString);
                    }
                }
            }
        }

        protected virtual void UpdateVisibleInterface(Object sender, bool visible) { }

        public delegate void VisibleEventHandler(Object sender, bool visible);

        public event VisibleEventHandler VisibleChanged;

        public delegate bool VisibleChangedValidatorHandler(object sender, bool visible);

        public VisibleChangedValidatorHandler VisibleChangedValidator
        {
            get { return visibleChangedValidator; }
            set { visibleChangedValidator = value; }
        }

        /// <summary>
        /// Interface hook first, then attribute write-back, then the VisibleChanged event.
        /// </summary>
        protected virtual void OnVisibleChanged(Object sender, bool visible)
        {
            UpdateVisibleInterface(sender, visible);
            UpdateVisibleAttribute(sender, visible);

            if (VisibleChanged != null)
            {
                VisibleChanged(sender, visible);
            }
        }

        /// <summary>
        /// Mirrors EnabledAttributeValueChanged for the visible flag.
        /// </summary>
        private void VisibleAttributeValueChanged(Object sender, IAttribute attribute)
        {
            if (sender != this)
            {
                bool valueConverted;

                if (bool.TryParse(attribute.AsString(), out valueConverted))
                {
                    SetVisible(sender, valueConverted);
                }
                else
                {
                    Debug.Fail(String.Format(CultureInfo.InvariantCulture, _ErrorMsgCanNotGetValueTypeFromAttribute, GetType().FullName, _FunctionNameVisibleAttributeValueChanged, typeof(bool), attribute.Path));
                }
            }
        }

        /// <summary>
        /// Both checks are Debug.Assert calls, so they exist only in debug builds. The steps run in
        /// this order: earlier attribute registrations are dropped, then the reader tree reads the
        /// XML, then Update runs. The Load...DataConfiguration handlers may register new attribute
        /// paths during the read.
        /// </summary>
        public virtual void LoadConfiguration(XmlReader configurationReader)
        {
            Debug.Assert(configurationReader != null, String.Format(CultureInfo.InvariantCulture, _ErrorMsgParameterCanNotBeNull, GetType(), _FunctionNameLoadConfiguration, _ParameterNameConfigurationReader));
            Debug.Assert(ConfigurationXmlReader != null, String.Format(CultureInfo.InvariantCulture, _ErrorMsgNoConfigurationReader, GetType(), _FunctionNameLoadConfiguration));
            UnregisterUpdatableAttributes();
            ConfigurationXmlReader.Read(configurationReader);
            Update();
        }
        /// <summary>
        /// Reads the titleAttributeFullPath, titleBackColor and titleForeColor XML attributes of
        /// the TitleData node. Any that are missing or empty are skipped, so the matching title
        /// setting keeps its current value.
        /// </summary>
        public virtual void LoadTitleDataConfiguration(XmlReader configurationReader)
        {
            string titleAttributeFullPath = configurationReader[_InterfaceDataTitleAttributeFullPathXmlAttributeName];

            if (!String.IsNullOrEmpty(titleAttributeFullPath))
            {
                // The callback assigns the found attribute to TitleValueAttribute, so the binding
                // and the first title copy happen in that property's setter.
                RegisterUpdatableAttribute(titleAttributeFullPath, new AttributeUpdateEventHandler(UpdateTitleValueAttributeObject));
            }

            string backColor = configurationReader[_InterfaceDataTitleBackColorXmlAttributeName];

            if (!String.IsNullOrEmpty(backColor))
            {
                Color backColorAsColor = GetColorFromConfiguration(backColor);
                // A color string with fewer than four parts yields Color.Empty, which is then
                // applied like any other color. A part that is not an integer makes
                // GetColorFromConfiguration throw, and the exception propagates out of this
                // method.
                SetTitleBackColor(this, backColorAsColor);
            }

            string foreColor = configurationReader[_InterfaceDataTitleForeColorXmlAttributeName];

            if (!String.IsNullOrEmpty(foreColor))
            {
                Color foreColorAsColor = GetColorFromConfiguration(foreColor);
                SetTitleForeColor(this, foreColorAsColor);
            }
        }

        /// <summary>
        /// Only registers the enabledAttributeFullPath attribute. The callback sends it to
        /// EnabledAttribute, which binds it only if its string is a bool.
        /// </summary>
        public virtual void LoadEnabledDataConfiguration(XmlReader configurationReader)
        {
            string enabledAttributeFullPath = configurationReader[_InterfaceDataEnabledAttributeFullPathXmlAttributeName];

            if (!String.IsNullOrEmpty(enabledAttributeFullPath))
            {
                RegisterUpdatableAttribute(enabledAttributeFullPath, new AttributeUpdateEventHandler(UpdateEnabledAttributeObject));
            }
        }

        /// <summary>
        /// Same as LoadEnabledDataConfiguration, using visibleAttributeFullPath and
        /// VisibleAttribute.
        /// </summary>
        public virtual void LoadVisibleDataConfiguration(XmlReader configurationReader)
        {
            string visibleAttributeFullPath = configurationReader[_InterfaceDataVisibleAttributeFullPathXmlAttributeName];

            if (!String.IsNullOrEmpty(visibleAttributeFullPath))
            {
                RegisterUpdatableAttribute(visibleAttributeFullPath, new AttributeUpdateEventHandler(UpdateVisibleAttributeObject));
            }
        }

        /// <summary>
        /// Positions of the color parts in a configuration string, alpha first, as
        /// GetColorFromConfiguration reads them.
        /// </summary>
        public enum ConfigurationColorComponentIds
        {
            Alpha = 0,
            Red = 1,
            Green = 2,
            Blue = 3
        }

        /// <summary>
        /// Expects "alpha;red;green;blue" written as decimal integers. For example, "255;0;128;255"
        /// gives an opaque color with red 0, green 128 and blue 255. A null or empty string, or one
        /// with fewer than four parts, returns Color.Empty.
        /// </summary>
        protected Color GetColorFromConfiguration(string colorString)
        {
            Color color = Color.Empty;

            if (!String.IsNullOrEmpty(colorString))
            {
                // The split is capped at four parts, so any extra separators stay inside the last
                // part. For example, "255;1;2;3;4" gives a blue part of "3;4", which then fails to
                // parse.
                string[] colorComponents = colorString.Split(interfaceDataTitleColorComponentSeparator, _InterfaceDataTitleColorComponentsCount);

                if (colorComponents.Length == _InterfaceDataTitleColorComponentsCount)
                {
                    string componentAsString = colorComponents[(int)ConfigurationColorComponentIds.Alpha];
                    int alpha;
                    
                    try
                    {
                        // Int32.Parse uses the current culture. A failure is reported with
                        // Debug.Fail and then rethrown, so callers receive the original exception;
                        // the same handling repeats for red, green and blue.
                        alpha = Int32.Parse(componentAsString);
                    }
                    catch (ArgumentNullException)
                    {
                        Debug.Fail(string.Format(CultureInfo.InvariantCulture, _ErrorMsgCanNotGetColorComponentFromConfiguration, GetType().FullName, _FunctionNameGetColorFromConfiguration, ConfigurationColorComponentIds.Alpha, colorString));
                        throw;
                    }
                    catch (FormatException)
                    {
                        Debug.Fail(string.Format(CultureInfo.InvariantCulture, _ErrorMsgCanNotGetColorComponentFromConfiguration, GetType().FullName, _FunctionNameGetColorFromConfiguration, ConfigurationColorComponentIds.Alpha, colorString));
                        throw;
                    }
                    catch (OverflowException)
                    {
                        Debug.Fail(string.Format(CultureInfo.InvariantCulture, _ErrorMsgCanNotGetColorComponentFromConfiguration, GetType().FullName, _FunctionNameGetColorFromConfiguration, ConfigurationColorComponentIds.Alpha, colorString));
                        throw;
                    }

                    componentAsString = colorComponents[(int)ConfigurationColorComponentIds.Red];
                    int red;
                    
                    try
                    {
                        red = Int32.Parse(componentAsString);
                    }
                    catch (ArgumentNullException)
                    {
                        Debug.Fail(string.Format(CultureInfo.InvariantCulture, _ErrorMsgCanNotGetColorComponentFromConfiguration, GetType().FullName, _FunctionNameGetColorFromConfiguration, ConfigurationColorComponentIds.Red, colorString));
                        throw;
                    }
                    catch (FormatException)
                    {
                        Debug.Fail(string.Format(CultureInfo.InvariantCulture, _ErrorMsgCanNotGetColorComponentFromConfiguration, GetType().FullName, _FunctionNameGetColorFromConfiguration, ConfigurationColorComponentIds.Red, colorString));
                        throw;
                    }
                    catch (OverflowException)
                    {
                        Debug.Fail(string.Format(CultureInfo.InvariantCulture, _ErrorMsgCanNotGetColorComponentFromConfiguration, GetType().FullName, _FunctionNameGetColorFromConfiguration, ConfigurationColorComponentIds.Red, colorString));
                        throw;
                    }

                    componentAsString = colorComponents[(int)ConfigurationColorComponentIds.Green];
                    int green;

                    try
                    {
                        green = Int32.Parse(componentAsString);
                    }
                    catch (ArgumentNullException)
                    {
                        Debug.Fail(string.Format(CultureInfo.InvariantCulture, _ErrorMsgCanNotGetColorComponentFromConfiguration, GetType().FullName, _FunctionNameGetColorFromConfiguration, ConfigurationColorComponentIds.Green, colorString));
                        throw;
                    }
                    catch (FormatException)
                    {
                        Debug.Fail(string.Format(CultureInfo.InvariantCulture, _ErrorMsgCanNotGetColorComponentFromConfiguration, GetType().FullName, _FunctionNameGetColorFromConfiguration, ConfigurationColorComponentIds.Green, colorString));
                        throw;
                    }
                    catch (OverflowException)
                    {
                        Debug.Fail(string.Format(CultureInfo.InvariantCulture, _ErrorMsgCanNotGetColorComponentFromConfiguration, GetType().FullName, _FunctionNameGetColorFromConfiguration, ConfigurationColorComponentIds.Green, colorString));
                        throw;
                    }

                    componentAsString = colorComponents[(int)ConfigurationColorComponentIds.Blue];
                    int blue;

                    try
                    {
                        blue = Int32.Parse(componentAsString);
                    }
                    catch (ArgumentNullException)
                    {
                        Debug.Fail(string.Format(CultureInfo.InvariantCulture, _ErrorMsgCanNotGetColorComponentFromConfiguration, GetType().FullName, _FunctionNameGetColorFromConfiguration, ConfigurationColorComponentIds.Blue, colorString));
                        throw;
                    }
                    catch (FormatException)
                    {
                        Debug.Fail(string.Format(CultureInfo.InvariantCulture, _ErrorMsgCanNotGetColorComponentFromConfiguration, GetType().FullName, _FunctionNameGetColorFromConfiguration, ConfigurationColorComponentIds.Blue, colorString));
                        throw;
                    }
                    catch (OverflowException)
                    {
                        Debug.Fail(string.Format(CultureInfo.InvariantCulture, _ErrorMsgCanNotGetColorComponentFromConfiguration, GetType().FullName, _FunctionNameGetColorFromConfiguration, ConfigurationColorComponentIds.Blue, colorString));
                        throw;
                    }

                    // Color.FromArgb throws ArgumentException when any part lies outside 0 to 255,
                    // as with "256;0;0;0".
                    color = Color.FromArgb(alpha, red, green, blue);
                }
            }

            return color;
        }

        /// <summary>
        /// The base release runs first. The three attributes are then unbound through their
        /// setters, which drop the ValueChanged subscriptions but leave the current title, enabled
        /// and visible values unchanged.
        /// </summary>
        public override void Release()
        {
            base.Release();
            TitleValueAttribute = null;
            EnabledAttribute = null;
            VisibleAttribute = null;
        }

        /// <summary>
        /// Setting a reader also points the root provider at it, so the CommandCommonData position
        /// in the tree can be served by a different reader.
        /// </summary>
        public CustomNodeReader ConfigurationXmlReader
        {
            get
            {
                return configurationXmlReader;
            }
            set
            {
                configurationXmlReader = value;
                rootXmlReaderProvider.SetReader(configurationXmlReader);
            }
        }

        /// <summary>
        /// Changes the node name that the root provider matches, without replacing the reader.
        /// </summary>
        public string ConfigurationRootNodeName
        {
            get
            {
                return rootXmlReaderProvider.NodeName;
            }
            set
            {
                rootXmlReaderProvider.NodeName = value;
            }
        }

        /// <summary>
        /// Always the reader built with this object, even after ConfigurationXmlReader is replaced.
        /// Its InterfaceData child stays registered on it.
        /// </summary>
        public CustomNodeReader RootXmlReader
        {
            get
            {
                return rootXmlReader;
            }
        }

        public CustomNodeReader.IReaderProvider RootXmlReaderProvider
        {
            get
            {
                return rootXmlReaderProvider;
            }
        }

        protected CustomNodeReader InterfaceDataXmlReader
        {
            get
            {
                return interfaceDataXmlReader;
            }
        }

        protected CustomNodeReader.StaticReaderProviderFromName InterfaceDataXmlReaderProvider
        {
            get
            {
                return interfaceDataXmlReaderProvider;
            }
        }

        protected CustomNodeReader InterfaceDataTitleDataXmlReader
        {
            get
            {
                return interfaceDataTitleDataXmlReader;
            }
        }

        protected CustomNodeReader InterfaceDataEnabledDataXmlReader
        {
            get
            {
                return interfaceDataEnabledDataXmlReader;
            }
        }

        protected CustomNodeReader InterfaceDataVisibleDataXmlReader
        {
            get
            {
                return interfaceDataVisibleDataXmlReader;
            }
        }

        // Manage attributes

        private void UpdateTitleValueAttributeObject(IAttribute attribute)
        {
            // This is the callback given to RegisterUpdatableAttribute. Assigning through the
            // property rather than the field swaps the ValueChanged subscription and copies the
            // attribute's value into the title.
            TitleValueAttribute = attribute;
        }

        private void UpdateEnabledAttributeObject(IAttribute attribute)
        {
            // Going through EnabledAttribute means a value that is not a bool leaves the attribute
            // unbound.
            EnabledAttribute = attribute;
        }

        private void UpdateVisibleAttributeObject(IAttribute attribute)
        {
            VisibleAttribute = attribute;
        }

        // Constants

        private const string _FunctionNameLoadConfiguration = "LoadConfiguration";
        private const string _FunctionNameGetAttribute = "GetAttribute";
        private const string _FunctionNameEnabledAttribute = "EnabledAttribute";
        private const string _FunctionNameVisibleAttribute = "VisibleAttribute";
        private const string _FunctionNameEnabledAttributeValueChanged = "EnabledAttributeValueChanged";
        private const string _FunctionNameVisibleAttributeValueChanged = "VisibleAttributeValueChanged";
        private const string _FunctionNameGetColorFromConfiguration = "GetColorFromConfiguration";
        private const string _ParameterNameConfigurationReader = "configurationReader";
        private const string _ErrorMsgParameterCanNotBeNull = "{0}-{1} : parameter \"{2}\" can not be null.";
        private const string _ErrorMsgNoConfigurationReader = "{0}-{1} : no configuration reader has been provided. Use \"ConfigurationXmlReader\" accessor to provide one.";
        private const string _ErrorMsgNoTool = "{0}-{1} : no ICommandTool has been provided. Use \"Tool\" accessor to provide one.";
        private const string _ErrorMsgCanNotGetValueTypeFromAttribute = "{0}-{1} : can not get a \"{2}\" value type from the attribute \"{3}\".";
        private const string _ErrorMsgCanNotGetColorComponentFromConfiguration = "{0}-{1} : error while getting the \"{2}\" color component from the color description \"{3}\".";
        /// <summary>
        /// Node names of the reader tree. TitleData, EnabledData and VisibleData are read inside
        /// InterfaceData, which is read inside CommandCommonData.
        /// </summary>
        private const string _RootXmlNodeName = "CommandCommonData";
        private const string _InterfaceDataXmlNodeName = "InterfaceData";
        private const string _InterfaceDataTitleDataXmlNodeName = "TitleData";
        /// <summary>
        /// XML attribute names read from the TitleData node.
        /// </summary>
        private const string _InterfaceDataTitleAttributeFullPathXmlAttributeName = "titleAttributeFullPath";
        private const string _InterfaceDataTitleBackColorXmlAttributeName = "titleBackColor";
        private const string _InterfaceDataTitleForeColorXmlAttributeName = "titleForeColor";
        /// <summary>
        /// Number of parts a title color string must have after splitting on the separator.
        /// </summary>
        private const int _InterfaceDataTitleColorComponentsCount = 4;
        private const string _InterfaceDataEnabledDataXmlNodeName = "EnabledData";
        private const string _InterfaceDataEnabledAttributeFullPathXmlAttributeName = "enabledAttributeFullPath";
        private const string _InterfaceDataVisibleDataXmlNodeName = "VisibleData";
        private const string _InterfaceDataVisibleAttributeFullPathXmlAttributeName = "visibleAttributeFullPath";

        // Members

        private string titleValue = null;
        private Color titleBackColor = Color.Empty;
        private Color titleForeColor = Color.Empty;
        private IAttribute titleValueAttribute = null;
        private bool titleInterfaceUpdateAllowed = true;
        private bool titleValueAttributeUpdateAllowed = true;
        /// <summary>
        /// Enabled and visible start as true. So a first SetEnabled(true) or SetVisible(true) does
        /// nothing, and binding an attribute that holds "True" raises no event.
        /// </summary>
        private bool enabled = true;
        private IAttribute enabledAttribute = null;
        private bool enabledInterfaceUpdateAllowed = true;
        private bool enabledAttributeUpdateAllowed = true;
        /// <summary>
        /// A null validator means every real change is accepted.
        /// </summary>
        private EnableChangedValidatorHandler enableChangedValidator = null;
        private bool visible = true;
        private IAttribute visibleAttribute = null;
        private bool visibleInterfaceUpdateAllowed = true;
        private bool visibleAttributeUpdateAllowed = true;
        private VisibleChangedValidatorHandler visibleChangedValidator = null;
        private CustomNodeReader configurationXmlReader = null;
        /// <summary>
        /// The readers are created with the fields, while their providers are built in the
        /// constructor, where the readonly provider fields may still be assigned.
        /// </summary>
        private readonly CustomNodeReader rootXmlReader = new CustomNodeReader(_RootXmlNodeName);
        private CustomNodeReader.StaticReaderProviderFromName rootXmlReaderProvider = null;
        private readonly CustomNodeReader interfaceDataXmlReader = new CustomNodeReader(_InterfaceDataXmlNodeName);
        private readonly CustomNodeReader.StaticReaderProviderFromName interfaceDataXmlReaderProvider = null;
        private readonly CustomNodeReader interfaceDataTitleDataXmlReader = new CustomNodeReader(_InterfaceDataTitleDataXmlNodeName);
        private readonly CustomNodeReader.StaticReaderProviderFromName interfaceDataTitleDataXmlReaderProvider = null;
        private readonly CustomNodeReader interfaceDataEnabledDataXmlReader = new CustomNodeReader(_InterfaceDataEnabledDataXmlNodeName);
        private readonly CustomNodeReader.StaticReaderProviderFromName interfaceDataEnabledDataXmlReaderProvider = null;
        private readonly CustomNodeReader interfaceDataVisibleDataXmlReader = new CustomNodeReader(_InterfaceDataVisibleDataXmlNodeName);
        private readonly CustomNodeReader.StaticReaderProviderFromName interfaceDataVisibleDataXmlReaderProvider = null;
        /// <summary>
        /// Separator for the title color parts, used by GetColorFromConfiguration.
        /// </summary>
        private readonly char[] interfaceDataTitleColorComponentSeparator = new char[] { ';' };
    }
}
