using System;
using System.Collections.Generic;
using ArchitectureLayer.Architecture;
using ParametersManager.Valorizations.Attributes;
using System.Xml;
using Tools.Xml;
using DeviceView.CommandPanel.Panels.Generic;
using System.Diagnostics;
using Tools;
using System.Globalization;

namespace DeviceView.CommandPanel.Commands.Generic.Component
{
    /// <summary>
    /// A component that manages a value which can be updated with an attribute.
    /// </summary>
    /// <typeparam name="DataType">The type of the value.</typeparam>
    public abstract class DataComponentBase<DataType>:IComponent, ICommandToolCustomer
    {
        #region Construction

        /// <summary>
        /// Initializes a new instance of the <see cref="DataComponentBase"/> class.
        /// </summary>
        /// <param name="kernel">The kernel.</param>
        protected DataComponentBase(IKernel kernel)
        {
            // Constructing the object creates the XML reader tree: the root reader receives one
            // child provider per configuration section, and each section reader calls its
            // Load...Configuration handler when its node is read.
            this.kernel = kernel;
            internalSenderTool = new InternalSenderTool(this);
            // The sender tool registers itself, so calls made with InternalSenderTool as sender
            // are treated as internal.
            internalSenderTool.RegisterInternalSender(internalSenderTool);

            // A provider is also created for the root reader, although the root does not register
            // it as its own child.
            rootXmlReaderProvider = new CustomNodeReader.StaticReaderProviderFromName(RootXmlReader, _RootXmlNodeName);
            valueDataXmlReaderProvider = new CustomNodeReader.StaticReaderProviderFromName(ValueDataXmlReader, _ValueDataXmlNodeName);
            attributeDataXmlReaderProvider = new CustomNodeReader.StaticReaderProviderFromName(AttributeDataXmlReader, _AttributeDataXmlNodeName);
            commandDataXmlReaderProvider = new CustomNodeReader.StaticReaderProviderFromName(CommandDataXmlReader, _CommandDataXmlNodeName);
            serviceDataXmlReaderProvider = new CustomNodeReader.StaticReaderProviderFromName(ServiceDataXmlReader, _ServiceDataXmlNodeName);
            stateDataXmlReaderProvider = new CustomNodeReader.StaticReaderProviderFromName(StateDataXmlReader, _StateDataXmlNodeName);

            RootXmlReader.RegisterChildReader(ValueDataXmlReaderProvider);
            RootXmlReader.RegisterChildReader(AttributeDataXmlReaderProvider);
            RootXmlReader.RegisterChildReader(CommandDataXmlReaderProvider);
            RootXmlReader.RegisterChildReader(ServiceDataXmlReaderProvider);
            RootXmlReader.RegisterChildReader(StateDataXmlReaderProvider);

            ValueDataXmlReader.RootRead += new CustomNodeReader.RootReadEventHandler(LoadValueDataConfiguration);
            AttributeDataXmlReader.RootRead += new CustomNodeReader.RootReadEventHandler(LoadAttributeDataConfiguration);
            CommandDataXmlReader.RootRead += new CustomNodeReader.RootReadEventHandler(LoadCommandDataConfiguration);
            ServiceDataXmlReader.RootRead += new CustomNodeReader.RootReadEventHandler(LoadServiceDataConfiguration);
            StateDataXmlReader.RootRead += new CustomNodeReader.RootReadEventHandler(LoadStateDataConfiguration);
        }

        /// <summary>
        /// Releases an instance of the <see cref="DataComponentBase"/> class.
        /// </summary>
        ~DataComponentBase()
        {
            // The finaliser calls the virtual Release, so overrides run during finalisation.
            Release();

            ValueDataXmlReader.RootRead -= new CustomNodeReader.RootReadEventHandler(LoadValueDataConfiguration);
            AttributeDataXmlReader.RootRead -= new CustomNodeReader.RootReadEventHandler(LoadAttributeDataConfiguration);
            CommandDataXmlReader.RootRead -= new CustomNodeReader.RootReadEventHandler(LoadCommandDataConfiguration);
            ServiceDataXmlReader.RootRead -= new CustomNodeReader.RootReadEventHandler(LoadServiceDataConfiguration);
            StateDataXmlReader.RootRead -= new CustomNodeReader.RootReadEventHandler(LoadStateDataConfiguration);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Occurs when the value changed.
        /// </summary>
        public event ComponentValueChangedDelegate ValueChanged;

        /// <summary>
        /// Gets the default value which was provided before the configuration was readed.
        /// </summary>
        /// <value>The default value before configuration.</value>
        protected DataType InternalDefaultValue
        { 
            get 
            {
                return defaultValue;
            }
            set
            {
                defaultValue = value;
            }
        }
        /// <summary>
        /// Gets the real value of the component. Its a direct access to the value in order to avoid an update from the attribute.
        /// Care must be taken by this property (writing and reading). Use only if you know what you do !
        /// </summary>
        /// <value>The real value of the component (direct access).</value>
        protected DataType InternalValue
        { 
            get 
            {
                return value; 
            }
            set
            {
                this.value = value;
            }
        }

        /// <summary>
        /// Gets or sets the default value that component has, in case of no value could be obtain by the attribute.
        /// </summary>
        /// <value>The default value.</value>
        public virtual DataType DefaultValue 
        {
            get
            {
                return ExternalCopyValue(InternalDefaultValue);
            }
            set 
            {
                InternalDefaultValue = InternalCopyValue(value, InternalDefaultValue);
            } 
        }
        /// <summary>
        /// Gets the value the component manages.
        /// </summary>
        /// <returns>The value the component manages.</returns>
        public virtual object GetValueAsObject()
        {
            return GetValue();
        }
        /// <summary>
        /// Gets the value the component manages.
        /// </summary>
        /// <returns>The value the component manages.</returns>
        public virtual DataType GetValue()
        {
            // When ReadFromAttributeValue is set, the value is pulled from the attribute on every
            // read instead of through a subscription. This can raise the change path, including
            // the command data update, the service and the ValueChanged event, from inside a
            // getter.
            if (ReadFromAttributeValue)
                UpdateValueFromAttribute(this.InternalSenderTool);

            // The caller always gets a copy made by ExternalCopyValue, never the stored instance.
            return ExternalCopyValue(InternalValue);
        }
        /// <summary>
        /// Sets the value the component manages.
        /// </summary>
        /// <param name="newValue">The new value.</param>
        public virtual bool SetValueFromObject(object sender, object newValue)
        {
            bool bReturn = false;

            try
            {
                DataType dataValue = (DataType)newValue;
                bReturn = SetValue(sender, dataValue);
            }
            catch (InvalidCastException e)
            {
                // The format arguments call newValue.GetType(). A null newValue converted to a
                // value type throws NullReferenceException rather than InvalidCastException, so it
                // never reaches this handler.
                Debug.Fail(string.Format(CultureInfo.InvariantCulture, _ErrorMsgCanNotConvertObjectToValue, GetType().FullName, _FunctionNameSetValueFromObject, newValue, newValue.GetType().FullName, typeof(DataType).ToString()));

                // Notify the error if it is possible...
                if (Tool != null)
                    Tool.Kernel.ServicesManager.NotifyError(ArchitectureLayer.Services.ErrorLevel.Critical, e.Message);
                else
                    throw e;
            }

            return bReturn;
        }
        /// <summary>
        /// Sets the value the component manages.
        /// </summary>
        /// <param name="newValue">The new value.</param>
        public virtual bool SetValue(object sender, DataType newValue)
        {
            return SetValue(sender, newValue, false);
        }
        /// <summary>
        /// Sets the value the component manages.
        /// </summary>
        /// <param name="newValue">The new value.</param>
        /// <param name="fromAttribute">If true, indicates that the new value comes from an attribute (and not from a setter).</param>
        protected virtual bool SetValue(object sender, DataType newValue, bool fromAttribute)
        {
            bool bReturn = false;

            // While the component is uninitialized or disabled, every set is dropped and false is
            // returned. Callers can tell a rejected value apart from an accepted one only by this
            // result.
            if (Initialized && Enabled)
            {
                // A sender equal to the component itself is accepted but ignored, so a call made
                // by this component never re-enters its own change path. The method still returns
                // true in that case.
                if(sender!=this)
                {
                    // If the new value is not equal to the current value, notify the change...
                    bool hasValueChanged = (!ValuesAreEquals(InternalValue, newValue)) || (!ValueIsInitialized);

                    if(hasValueChanged)
                        ValueIsInitialized = true;

                    if (hasValueChanged)
                    {
                        // The incoming value is stored through InternalCopyValue, so the caller's
                        // instance is not aliased when a subclass copies. OnValueChanged then
                        // receives the stored value, not the argument.
                        InternalValue = InternalCopyValue(newValue, InternalValue);
                        OnValueChanged(sender, InternalValue, fromAttribute);
                    }
                }

                bReturn = true;
            }

            return bReturn;
        }
        /// <summary>
        /// Called when value has changed.
        /// </summary>
        /// <param name="newValue">The new value.</param>
        /// <param name="fromAttribute">If true, indicates that the new value comes from an attribute (and not from a setter).</param>
        protected virtual void OnValueChanged(object sender, DataType newValue, bool fromAttribute)
        {
            // A value that arrived from the attribute is not written back to it, which stops a
            // write-notify-write loop between the component and the attribute.
            if (!fromAttribute)
                UpdateAttributeFromValue(sender, newValue);

            // The steps run in a fixed order: the attribute is written, then the command data is
            // published, then the service is launched with the command data, and the event is
            // raised last. The service launched here reads Tool.CommandData, so that data has to
            // be refreshed before the launch.
            UpdateValueCommandData();
            
            LaunchValueChangedService();
            if (ValueChanged != null)
            {
                // Listeners receive a copy made by ExternalCopyValue, so they cannot change the
                // stored value through the event arguments.
                ValueChangedEventArguments args = new ValueChangedEventArguments(ExternalCopyValue(newValue));
                // The sender is passed through GetSenderForOutside before it reaches listeners.
                ValueChanged(this.InternalSenderTool.GetSenderForOutside(sender), args);
            }
        }
        
        protected virtual void OnEnabledChanged()
        {
            // A change of Enabled re-runs the full Update, so the attribute link and the value are
            // re-established when the component is enabled.
            Update();
        }
        protected virtual void OnActivatedChanged()
        {
            UpdateValueCommandData();

            // Deactivation only updates the command data, which removes the entry. The service is
            // started again only on activation.
            if(Activated)
                LaunchValueChangedService();
        }

        /// <summary>
        /// The delegate of the ValueAttributeChanged event.
        /// </summary>
        public delegate void ValueAttributeChangedDelegate(object sender, IAttribute attribute);
        /// <summary>
        /// Occurs when ValueAttribute changed.
        /// </summary>
        public event ValueAttributeChangedDelegate ValueAttributeChanged;

        /// <summary>
        /// Gets or sets the full path of the attribute used as the value of the component.
        /// </summary>
        /// <value>The full path of the attribute used as the value of the component.</value>
        public string ValueAttributeFullPath
        {
            get { return valueAttributeFullPath; }
            set 
            {
                // Before Initialize the path is ignored, so configuration has to be loaded after
                // Initialize or the attribute is never resolved.
                if (Initialized)
                {
                    bool changed = true;

                    // As with the command data id, setting null only counts as a change when the
                    // old path is non-empty.
                    if (value != null)
                        changed = !value.Equals(ValueAttributeFullPath);
                    else
                        changed = (!string.IsNullOrEmpty(ValueAttributeFullPath));

                    if (changed)
                    {
                        valueAttributeFullPath = value;
                        UpdateAttribute();
                    }
                }
            }
        }
        /// <summary>
        /// Gets or sets the attribute used as the value of the component.
        /// </summary>
        /// <value>The attribute used as the value of the component.</value>
        public virtual IAttribute ValueAttribute
        {
            get { return valueAttribute; }
            set 
            {
                if (Initialized)
                {
                    // Like the value, the attribute is treated as changed on the first assignment
                    // after Initialize even when it is the same reference, so the subscription and
                    // the initial read always run once.
                    bool changed = (ValueAttribute != value) || (!ValueAttributeIsInitialized);
                    if (changed)
                    {
                        ValueAttributeIsInitialized = true;

                        // Unsubscribe from the event if value attribute has subscribed from the event.
                        if (valueAttribute != null)
                        {
                            // The handler is removed only if this component subscribed, because in
                            // read-on-get mode it never did.
                            if (HasSubscribeToAttribute)
                            {
                                InternalSenderTool.UnregisterInternalSender(valueAttribute);
                                valueAttribute.ValueChanged -= new IAttributeValueChangedHandler(ValueAttributeValueChanged);
                            }
                        }

                        if (value != null)
                        {
                            valueAttribute = value;
                            // The attribute is registered as an internal sender so that changes it
                            // originates can be recognised when they come back.
                            InternalSenderTool.RegisterInternalSender(valueAttribute);

                            // In read-on-get mode the value is pulled in GetValue, so no change
                            // subscription is made. HasSubscribeToAttribute records which of the
                            // two modes applies, so that a later change can undo it correctly.
                            if (!ReadFromAttributeValue)
                            {
                                valueAttribute.ValueChanged += new IAttributeValueChangedHandler(ValueAttributeValueChanged);
                                HasSubscribeToAttribute = true;
                            }
                            else
                                HasSubscribeToAttribute = false;
                        }
                        else
                        {
                            valueAttribute = null;
                            HasSubscribeToAttribute = false;
                        }
                        
                        if (ValueAttributeChanged != null)
                            ValueAttributeChanged(this.InternalSenderTool.GetSenderForOutside(this), ValueAttribute);

                        // The notification runs after the field is set, so overrides see the new
                        // attribute through ValueAttribute.
                        OnValueAttributeChanged(ValueAttribute);
                    }
                }
            }
        }
        /// <summary>
        /// Called when value attribute has changed.
        /// </summary>
        protected virtual void OnValueAttributeChanged(IAttribute newValueAttribute)
        {
            if (Enabled)
            {
                if (newValueAttribute != null)
                {
                    // Update value with the value attribute, if allowed...
                    if (UpdateValueFromAttributeAllowed)
                    {
                        try
                        {
                            DataType value = ReadValueFromAttribute(ValueAttribute);
                            // The attribute is passed as sender, so UpdateAttributeFromValue skips
                            // the write back to the attribute the value came from.
                            SetValue(valueAttribute, value);
                        }
                        catch (InvalidCastException e)
                        {
                            Debug.Fail(string.Format(CultureInfo.InvariantCulture, _ErrorMsgCanNotConvertValueFromAttribute, GetType().FullName, _FunctionNameOnValueAttributeChanged, valueAttribute.Path, typeof(DataType).ToString()));

                            // Notify the error if it is possible...
                            if (Tool != null)
                                Tool.Kernel.ServicesManager.NotifyError(ArchitectureLayer.Services.ErrorLevel.Error, e.Message);
                            else
                                throw e;
                        }
                    }
                }
                else
                {
                    // Update the value with the default one, if allowed...
                    if (UpdateValueWithDefaultIfNoAttributeAllowed)
                        SetValue(this.InternalSenderTool, InternalDefaultValue);
                }
            }
        }

        /// <summary>
        /// Virtual method that notifies the change of the value to the attribute.
        /// </summary>
        /// <param name="newValue">The new value.</param>
        protected virtual void UpdateAttributeFromValue(Object sender, DataType newValue)
        {
            if (Enabled)
            {
                if (sender != this)
                {
                    if (UpdateAttributeFromValueAllowed)
                    {
                        if (ValueAttribute != null)
                        {
                            // A value that originated from this same attribute is never written
                            // back to it.
                            if (sender != ValueAttribute)
                            {
                                // The sender handed to the attribute is the outside form, so the
                                // attribute's own change event reports the original source.
                                WriteValueToAttribute(this.InternalSenderTool.GetSenderForOutside(sender), ValueAttribute, newValue);
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Virtual method that updates the value of the component with the value attribute.
        /// </summary>
        protected virtual void UpdateValueFromAttribute(Object sender)
        {
            if (Enabled)
            {
                if (sender != this)
                {
                    if (UpdateValueFromAttributeAllowed)
                    {
                        try
                        {
                            if (ValueAttribute != null)
                            {
                                DataType value = ReadValueFromAttribute(ValueAttribute);
                                SetValue(sender, value);
                            }
                        }
                        catch (InvalidCastException e)
                        {
                            Debug.Fail(string.Format(CultureInfo.InvariantCulture, _ErrorMsgCanNotConvertValueFromAttribute, GetType().FullName, _FunctionNameUpdateValueFromAttribute, valueAttribute.Path, typeof(DataType).ToString()));

                            // Notify the error if it is possible...
                            if (Tool != null)
                                Tool.Kernel.ServicesManager.NotifyError(ArchitectureLayer.Services.ErrorLevel.Error, e.Message);
                            else
                                throw e;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// This is true only while ValueAttributeValueChanged is attached to the current attribute.
        /// The ValueAttribute and ReadFromAttributeValue setters keep it in step.
        /// </summary>
        protected bool HasSubscribeToAttribute
        {
            get { return hasSubscribeToAttribute; }
            private set { hasSubscribeToAttribute = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the value must be updated from the attribute when the getter is called. ReadFromAttributeValue is false by default, even if ValueAttribute is not null: this allow the synchronization of the component value with the attribute without requestiong the getter.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance read from attribute value; otherwise, <c>false</c>.
        /// </value>
        public bool ReadFromAttributeValue
        {
            get { return readFromAttributeValue; }
            set 
            {
                if (Initialized)
                {
                    // The field is assigned before the branch, so the branch tests the new mode.
                    // The subscription is swapped only when the mode actually flips, to avoid
                    // attaching the handler twice.
                    bool changed = ReadFromAttributeValue != value;
                    readFromAttributeValue = value;
                    if (changed)
                    {
                        if (ReadFromAttributeValue)
                        {
                            if (ValueAttribute != null)
                                if (HasSubscribeToAttribute)
                                {
                                    ValueAttribute.ValueChanged -= new IAttributeValueChangedHandler(ValueAttributeValueChanged);
                                    HasSubscribeToAttribute = false;
                                }
                        }
                        else
                        {
                            if (ValueAttribute != null)
                                if (!HasSubscribeToAttribute)
                                {
                                    ValueAttribute.ValueChanged += new IAttributeValueChangedHandler(ValueAttributeValueChanged);
                                    HasSubscribeToAttribute = true;
                                }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Gets or sets a value indicating whether the attribute must be updated when the value of the component changes.
        /// </summary>
        /// <value>
        /// <c>true</c> if [update attribute from value allowed]; otherwise, <c>false</c>.
        /// </value>
        public bool UpdateAttributeFromValueAllowed
        {
            get { return updateAttributeFromValueAllowed; }
            set 
            {
                // Changes are ignored while the component is disabled. A configuration load
                // applies this only if StateData enabled the component earlier or it was already
                // enabled.
                if (Enabled)
                {
                    bool changed = UpdateAttributeFromValueAllowed != value;
                    updateAttributeFromValueAllowed = value;
                    if (changed)
                    {
                        // Enabling the flag does not write the current value to the attribute at
                        // once, because this is passed as sender and UpdateAttributeFromValue
                        // ignores the component's own calls.
                        if(UpdateAttributeFromValueAllowed)
                            UpdateAttributeFromValue(this,InternalValue);
                    }
                }
            }
        }
        /// <summary>
        /// Gets or sets a value indicating whether the value must be updated automatically from the attribute when the value attribute has changed.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [update on value attribute changed allowed]; otherwise, <c>false</c>.
        /// </value>
        public bool UpdateValueFromAttributeAllowed
        {
            get { return updateValueFromAttributeAllowed; }
            set 
            {
                if (Enabled)
                {
                    bool changed = UpdateValueFromAttributeAllowed != value;
                    updateValueFromAttributeAllowed = value;
                    if (changed)
                    {
                        // Enabling the flag pulls the current attribute value at once.
                        if(UpdateValueFromAttributeAllowed)
                            UpdateValueFromAttribute(this.InternalSenderTool);
                    }
                }
            }
        }
        /// <summary>
        /// Gets or sets a value indicating whether the value must be updated to the default one in case of the value attribute is null.
        /// </summary>
        /// <value>
        /// <c>true</c> if [update value with default if no attribute allowed]; otherwise, <c>false</c>.
        /// </value>
        public bool UpdateValueWithDefaultIfNoAttributeAllowed
        {
            get { return updateValueWithDefaultIfNoAttributeAllowed; }
            set 
            {
                bool changed = UpdateValueWithDefaultIfNoAttributeAllowed != value;
                updateValueWithDefaultIfNoAttributeAllowed = value;
                if (changed)
                {
                    // Turning the flag on with no attribute applies the default immediately.
                    // DefaultValue returns a copy, so the stored default is not shared with the
                    // value.
                    if (UpdateValueWithDefaultIfNoAttributeAllowed && ValueAttribute==null)
                        SetValue(this.InternalSenderTool, DefaultValue);
                }
            }
        }

        /// <summary>
        /// Updates the value attribute from its path.
        /// </summary>
        protected void UpdateAttribute() 
        {
            // The provider is read before the Enabled check, so Kernel must not be null even when
            // the component is disabled.
            ArchitectureLayer.Architecture.ElementsProvider.ElementsProvider providerElement = Kernel.ElementsProvider;

            if (Enabled)
            {
                if (!string.IsNullOrEmpty(ValueAttributeFullPath))
                {
                    IAttribute attribute=null;

                    // The first node of the full path names the parameters manager, and the rest
                    // is the attribute path inside it.
                    string parametersManagerName = ParametersManager.Valorizations.ElementPath._GetFirstNode(ValueAttributeFullPath);
                    if (!string.IsNullOrEmpty(parametersManagerName))
                    {
                        // An unknown manager name leaves attribute null without asserting, so the
                        // component silently ends up with no attribute.
                        if (providerElement.ContainsElement(parametersManagerName))
                        {
                            ParametersManager.Architecture.ParametersManagerBrick parametersManager = providerElement.GetElement<ParametersManager.Architecture.ParametersManagerBrick>(parametersManagerName);

                            if (parametersManager != null)
                            {
                                string attributeRelativePath = ParametersManager.Valorizations.ElementPath._RemoveFirstNode(ValueAttributeFullPath);

                                if (!string.IsNullOrEmpty(attributeRelativePath))
                                {
                                    attribute = parametersManager.GetElement(attributeRelativePath) as IAttribute;
                                    Debug.Assert(attribute != null, string.Format(CultureInfo.InvariantCulture, _ErrorMsgCanNotRetrieveAttributeFromFullPath, GetType().FullName, _FunctionNameUpdateAttribute, ValueAttributeFullPath));
                                }
                                else 
                                {
                                    Debug.Fail(string.Format(CultureInfo.InvariantCulture, _ErrorMsgCanNotRetrieveAttributeRelativePathFromFullPath, GetType(), _FunctionNameUpdateAttribute, ValueAttributeFullPath));
                                }
                            }
                        }
                    }
                    else 
                    {
                        Debug.Fail(string.Format(CultureInfo.InvariantCulture, _ErrorMsgCanNotRetrieveParametersManagerFromPath, GetType(), _FunctionNameUpdateAttribute, ValueAttributeFullPath));
                    }
                    // This runs on every failed lookup as well, so an unresolved path clears any
                    // previously linked attribute.
                    ValueAttribute = attribute;
                }
            }
        }

        /// <summary>
        /// Converts a value given as an object from the value attribute to the type of the component value.
        /// </summary>
        /// <param name="attributeValue">The value object given from the attribute.</param>
        /// <returns>The calue converted from attribute.</returns>
        protected virtual DataType ConvertValueFromAttributeValue(object attributeValue)
        {
            // A plain cast is the default conversion. It throws InvalidCastException on a type
            // mismatch, which the callers catch and report.
            return (DataType)attributeValue;
        }
        /// <summary>
        /// Reads the value from the attribute.
        /// </summary>
        /// <param name="attribute">The attribute.</param>
        /// <returns>The value of the attribute.</returns>
        protected virtual DataType ReadValueFromAttribute(IAttribute attribute) 
        {
            object attributeValue = GetAttributeValue(attribute);
            return ConvertValueFromAttributeValue(attributeValue);
        }

        /// <summary>
        /// Gets the value of the attribute.
        /// </summary>
        /// <param name="attribute">The attribute to get the value from.</param>
        /// <returns>The value o the attribute.</returns>
        protected virtual object GetAttributeValue(IAttribute attribute)
        {
            return attribute.AsObject();
        }
        /// <summary>
        /// Converts the value of component value as an object that can be setted as an attribute value.
        /// </summary>
        /// <param name="value">The value to convert.</param>
        /// <returns>The value converted as an attribute value</returns>
        protected virtual object ConvertValueToAttributeValue(DataType value)
        {
            return value;
        }
        /// <summary>
        /// Writes the value to an attribute.
        /// </summary>
        /// <param name="attribute">The attribute to modify.</param>
        /// <param name="value">The value to write.</param>
        protected virtual void WriteValueToAttribute(Object sender, IAttribute attribute, DataType value)
        {
            object convertedValue = ConvertValueToAttributeValue(value);
            SetAttributeValue(sender, attribute, convertedValue);
        }
        /// <summary>
        /// Sets the attribute value.
        /// </summary>
        /// <param name="attribute">The attribute.</param>
        /// <param name="value">The value.</param>
        protected virtual void SetAttributeValue(Object sender, IAttribute attribute, object value)
        {
            attribute.ChangeFrom(sender, value);
        }

        /// <summary>
        /// Called when when attribute value changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="attribute">The value attribute.</param>
        void ValueAttributeValueChanged(Object sender, IAttribute attribute)
        {
            if (Enabled)
            {
                if (sender != this)
                {
                    if (UpdateValueFromAttributeAllowed)
                    {
                        try
                        {
                            DataType value = ReadValueFromAttribute(attribute);
                            // The true flag marks this as coming from the attribute, so the value
                            // is not written back to the attribute that just changed.
                            SetValue(sender, value, true);
                        }
                        catch (InvalidCastException e)
                        {
                            // The message uses the field valueAttribute, not the attribute
                            // argument, so it names whichever attribute is current.
                            Debug.Fail(string.Format(CultureInfo.InvariantCulture, _ErrorMsgCanNotConvertValueFromAttribute, GetType().FullName, _FunctionNameValueAttributeValueChanged, valueAttribute.Path, typeof(DataType).ToString()));

                            // Notify the error if it is possible...
                            if (Tool != null)
                                Tool.Kernel.ServicesManager.NotifyError(ArchitectureLayer.Services.ErrorLevel.Error, e.Message);
                            else
                                throw e;
                        }
                    }
                }
            }
        }

        #endregion

        #region Value command data management

        /// <summary>
        /// Gets or sets the value specific command data identifier.
        /// </summary>
        /// <value>The value specific command data identifier.</value>
        public string ValueCommandDataId
        {
            get
            {
                return valueCommandDataId;
            }
            set
            {
                // A null id counts as a change only when the old id is non-empty. A null id and an
                // empty id are treated as the same.
                bool changed = false;
                if (value != null)
                    changed = !value.Equals(ValueCommandDataId);
                else
                    changed = !string.IsNullOrEmpty(ValueCommandDataId);

                if (changed)
                {
                    // Remove existing value command data
                    if (ValueCommandDataId != null)
                    {
                        if (Tool != null)
                        {
                            // The entry under the old id is removed before the id is replaced, so
                            // a rename never leaves a stale key behind.
                            if (Tool.CommandData.ContainsKey(ValueCommandDataId))
                            {
                                Tool.CommandData.Remove(ValueCommandDataId);
                            }
                        }
                    }

                    valueCommandDataId = value;
                    UpdateValueCommandData();
                }
            }
        }
        /// <summary>
        /// Updates the value command data.
        /// </summary>
        protected virtual void UpdateValueCommandData()
        {
            // Nothing happens while Update is in progress; Update calls this method again once it
            // has finished.
            if (!ForbidExternalManagement)
            {
                if (ValueCommandDataId != null)
                {
                    if (Tool != null)
                    {
                        // The entry is present only while the component is enabled and activated,
                        // publishing is allowed, and an attribute exists if one is required. In
                        // every other state an existing entry is removed.
                        bool removeIt = true;
                        bool itExists = Tool.CommandData.ContainsKey(ValueCommandDataId);

                        if (Enabled && Activated)
                        {
                            if (UpdateValueCommandDataAllowed)
                            {
                                // When DisableValueCommandDataIfNoAttributeAllowed is false, the
                                // entry is published even without an attribute.
                                if (!DisableValueCommandDataIfNoAttributeAllowed || ValueAttribute != null)
                                {
                                    if (itExists)
                                        Tool.CommandData[ValueCommandDataId] = GetValueCommandData();
                                    else
                                        Tool.CommandData.Add(ValueCommandDataId, GetValueCommandData());

                                    removeIt = false;
                                }
                            }
                        }

                        if (removeIt)
                            if (itExists)
                                Tool.CommandData.Remove(ValueCommandDataId);
                    }
                }
            }
        }
        protected virtual object GetValueCommandData()
        {
            // Publishing goes through GetValue, so in read-on-get mode it also pulls from the
            // attribute.
            return GetValue();
        }
        /// <summary>
        /// Gets or sets a value indicating whether the command data must be updated with the value of the component.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [update command data allowed]; otherwise, <c>false</c>.
        /// </value>
        public bool UpdateValueCommandDataAllowed
        {
            get { return updateValueCommandDataAllowed; }
            set
            {
                bool changed = UpdateValueCommandDataAllowed != value;

                if (changed)
                {
                    updateValueCommandDataAllowed = value;
                    UpdateValueCommandData();
                }
            }
        }
        /// <summary>
        /// Gets or sets a value indicating whether the value command data must be removed in case of no value attribute is affected to the component.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [disable command data if no attribute allowed]; otherwise, <c>false</c>.
        /// </value>
        public bool DisableValueCommandDataIfNoAttributeAllowed
        {
            get { return disableValueCommandDataIfNoAttributeAllowed; }
            set 
            {
                bool changed = DisableValueCommandDataIfNoAttributeAllowed != value;

                if (changed)
                {
                    disableValueCommandDataIfNoAttributeAllowed = value;
                    UpdateValueCommandData();
                }
            }
        }

        #endregion

        #region Value changed service management

        /// <summary>
        /// Gets or sets the value changed service id.
        /// </summary>
        /// <value>The value changed service id.</value>
        public string ValueChangedServiceId
        {
            get { return valueChangedServiceId; }
            set { valueChangedServiceId = value; }
        }
        /// <summary>
        /// Gets or sets a value indicating whether the value changed service must be used when value changed.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [use value changed service allowed]; otherwise, <c>false</c>.
        /// </value>
        public bool ValueChangedServiceAllowed
        {
            get { return valueChangedServiceAllowed; }
            set { valueChangedServiceAllowed = value; }
        }
        /// <summary>
        /// Gets or sets a value indicating whether the value changed service must be used in case of no attribute value is affected to the component.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [use value changed service if no attribute allowed]; otherwise, <c>false</c>.
        /// </value>
        public bool ValueChangedServiceIfNoAttributeAllowed
        {
            get { return valueChangedServiceIfNoAttributeAllowed; }
            set { valueChangedServiceIfNoAttributeAllowed = value; }
        }
        
        /// <summary>
        /// Launches the value changed serviceID.
        /// </summary>
        protected virtual void LaunchValueChangedService()
        {
            // Nothing happens during Update, nor while the component is disabled or deactivated.
            // Update launches the service itself afterwards.
            if (Enabled && Activated && !ForbidExternalManagement)
            {
                if (!string.IsNullOrEmpty(ValueChangedServiceId))
                {
                    if (ValueChangedServiceAllowed)
                    {
                        if (ValueChangedServiceIfNoAttributeAllowed || ValueAttribute != null)
                        {
                            if (Tool != null)
                                Tool.Kernel.ServicesManager.ExecuteInternalService(ValueChangedServiceId, Tool.CommandData, GetValue());
                            else
                                Debug.Fail(string.Format(CultureInfo.InvariantCulture, _ErrorMsgNoTool, GetType().FullName, _FunctionNameLaunchValueChangedService));
                        }
                    }
                }
            }
        }

        #endregion

        #region Configuration management

        /// <summary>
        /// Loads the value data
        /// </summary>
        /// <param name="configurationReader">The configuration reader.</param>
        public virtual void LoadValueDataConfiguration(XmlReader configurationReader)
        {
            // An absent or empty defaultValue attribute keeps the current default, and the string
            // is parsed by the subclass.
            string str = configurationReader[_ValueDataDefaultValueXmlAttributeName];
            if (!string.IsNullOrEmpty(str))
            {
                DefaultValue = ConvertValueFromString(str);
            }
        }
        /// <summary>
        /// Loads the attribute data.
        /// </summary>
        /// <param name="configurationReader">The configuration reader.</param>
        public virtual void LoadAttributeDataConfiguration(XmlReader configurationReader)
        {
            string str = configurationReader[_AttributeDataReadFromAttributeXmlAttributeName];
            if (!string.IsNullOrEmpty(str))
            {
                bool bVal;
                if (bool.TryParse(str, out bVal))
                    ReadFromAttributeValue = bVal;
                else
                    Debug.Fail(string.Format(CultureInfo.InvariantCulture, _ErrorMsgCanNotConvertValueToType, GetType().FullName, _FunctionNameLoadAttributeDataConfiguration, str, typeof(bool).FullName));

            }

            str = configurationReader[_AttributeDataUpdateAttributeFromValueXmlAttributeName];
            if (!string.IsNullOrEmpty(str))
            {
                bool bVal;
                if (bool.TryParse(str, out bVal))
                    UpdateAttributeFromValueAllowed = bVal;
                else
                    Debug.Fail(string.Format(CultureInfo.InvariantCulture, _ErrorMsgCanNotConvertValueToType, GetType().FullName, _FunctionNameLoadAttributeDataConfiguration, str, typeof(bool).FullName));
            }

            str = configurationReader[_AttributeDataUpdateValueFromAttributeXmlAttributeName];
            if (!string.IsNullOrEmpty(str))
            {
                bool bVal;
                if (bool.TryParse(str, out bVal))
                    UpdateValueFromAttributeAllowed = bVal;
                else
                    Debug.Fail(string.Format(CultureInfo.InvariantCulture, _ErrorMsgCanNotConvertValueToType, GetType().FullName, _FunctionNameLoadAttributeDataConfiguration, str, typeof(bool).FullName));
            }

            str = configurationReader[_AttributeDataUpdateWithDefaultValueIfNoAttributeXmlAttributeName];
            if (!string.IsNullOrEmpty(str))
            {
                bool bVal;
                if (bool.TryParse(str, out bVal))
                    UpdateValueWithDefaultIfNoAttributeAllowed = bVal;
                else
                    Debug.Fail(string.Format(CultureInfo.InvariantCulture, _ErrorMsgCanNotConvertValueToType, GetType().FullName, _FunctionNameLoadAttributeDataConfiguration, str, typeof(bool).FullName));
            }

            // The path is applied last, after the read-mode and update flags, so that resolving
            // the attribute follows the flags set just above.
            str = configurationReader[_AttributeDataValueAttributeXmlAttributeName];
            if (!string.IsNullOrEmpty(str))
                ValueAttributeFullPath = str;
        }
        /// <summary>
        /// Loads the command data.
        /// </summary>
        /// <param name="configurationReader">The configuration reader.</param>
        public virtual void LoadCommandDataConfiguration(XmlReader configurationReader)
        {
            string str = configurationReader[_CommandDataUpdateValueCommandDataXmlAttributeName];
            if (!string.IsNullOrEmpty(str))
            {
                bool bVal;
                if (bool.TryParse(str, out bVal))
                    UpdateValueCommandDataAllowed = bVal;
                else
                    Debug.Fail(string.Format(CultureInfo.InvariantCulture, _ErrorMsgCanNotConvertValueToType, GetType().FullName, _FunctionNameLoadAttributeDataConfiguration, str, typeof(bool).FullName));

            }

            str = configurationReader[_CommandDataDisableValueCommandDataIfNoAttributeXmlAttributeName];
            if (!string.IsNullOrEmpty(str))
            {
                bool bVal;
                if (bool.TryParse(str, out bVal))
                    DisableValueCommandDataIfNoAttributeAllowed = bVal;
                else
                    Debug.Fail(string.Format(CultureInfo.InvariantCulture, _ErrorMsgCanNotConvertValueToType, GetType().FullName, _FunctionNameLoadAttributeDataConfiguration, str, typeof(bool).FullName));
            }

            // The id is set after the two flags, so the first publication already reflects them.
            str = configurationReader[_CommandDataValueCommandDataIdXmlAttributeName];
            if (!string.IsNullOrEmpty(str))
                ValueCommandDataId = str;
        }

        /// <summary>
        /// Loads the service data.
        /// </summary>
        /// <param name="configurationReader">The configuration reader.</param>
        public virtual void LoadServiceDataConfiguration(XmlReader configurationReader)
        {
            string str = configurationReader[_ServiceDataUseValueChangedServiceXmlAttributeName];
            if (!string.IsNullOrEmpty(str))
            {
                bool bVal;
                if (bool.TryParse(str, out bVal))
                    ValueChangedServiceAllowed = bVal;
                else
                    Debug.Fail(string.Format(CultureInfo.InvariantCulture, _ErrorMsgCanNotConvertValueToType, GetType().FullName, _FunctionNameLoadAttributeDataConfiguration, str, typeof(bool).FullName));

            }

            str = configurationReader[_ServiceDataUseValueChangedServiceIfNoAttributeXmlAttributeName];
            if (!string.IsNullOrEmpty(str))
            {
                bool bVal;
                if (bool.TryParse(str, out bVal))
                    ValueChangedServiceIfNoAttributeAllowed = bVal;
                else
                    Debug.Fail(string.Format(CultureInfo.InvariantCulture, _ErrorMsgCanNotConvertValueToType, GetType().FullName, _FunctionNameLoadAttributeDataConfiguration, str, typeof(bool).FullName));
            }

            str = configurationReader[_ServiceDataValueChangedServiceIdXmlAttributeName];
            // This assigns the field directly, bypassing the property; both are plain storage, so
            // the effect is the same.
            if (!string.IsNullOrEmpty(str))
                valueChangedServiceId = str;
        }

        /// <summary>
        /// Loads the state data.
        /// </summary>
        /// <param name="configurationReader">The configuration reader.</param>
        public virtual void LoadStateDataConfiguration(XmlReader configurationReader)
        {
            // Setting Enabled or Activated here triggers Update or a command data refresh
            // immediately, while configuration reading is still in progress.
            string str = configurationReader[_StateDataEnabledXmlAttributeName];
            if (!string.IsNullOrEmpty(str))
            {
                bool bVal;
                if (bool.TryParse(str, out bVal))
                    Enabled = bVal;
                else
                    Debug.Fail(string.Format(CultureInfo.InvariantCulture, _ErrorMsgCanNotConvertValueToType, GetType().FullName, _FunctionNameLoadAttributeDataConfiguration, str, typeof(bool).FullName));
            }

            str = configurationReader[_StateDataActivatedXmlAttributeName];
            if (!string.IsNullOrEmpty(str))
            {
                bool bVal;
                if (bool.TryParse(str, out bVal))
                    Activated = bVal;
                else
                    Debug.Fail(string.Format(CultureInfo.InvariantCulture, _ErrorMsgCanNotConvertValueToType, GetType().FullName, _FunctionNameLoadAttributeDataConfiguration, str, typeof(bool).FullName));
            }
        }

        #endregion

        #region ICommandToolCustomer Members

        /// <summary>
        /// Gets or sets the tool the component works with.
        /// </summary>
        /// <value>The tool the component works with.</value>
        public DeviceView.CommandPanel.Panels.Generic.ICommandTool Tool
        {
            get { return tool; }
            set { tool = value; }
        }

        #endregion

        #region IComponent Members

        /// <summary>
        /// Initializes the component.
        /// </summary>
        public virtual void Initialize()
        {
            // Both "initialized" flags are reset, so the next value and the next attribute
            // assignment notify even if they are unchanged.
            Initialized = true;
            ValueIsInitialized = false;
            ValueAttributeIsInitialized = false;
        }
        
        /// <summary>
        /// Releases the component.
        /// </summary>
        public virtual void Release()
        {
            // Initialized is cleared first, so the ValueAttribute setter that follows returns
            // without doing anything. The change handler is therefore detached from the attribute
            // here, which then no longer holds the released component nor calls it.
            if (HasSubscribeToAttribute)
            {
                valueAttribute.ValueChanged -= new IAttributeValueChangedHandler(ValueAttributeValueChanged);
                HasSubscribeToAttribute = false;
            }
            Initialized = false; 
            ValueAttribute = null;
            ValueIsInitialized = false;
        }
        
        /// <summary>
        /// Gets a value indicating whether this <see cref="IComponent"/> is initialized.
        /// </summary>
        /// <value><c>true</c> if initialized; otherwise, <c>false</c>.</value>
        public bool Initialized
        {
            get { return initialized; }
            protected set { initialized = value; }
        }
        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="IComponent"/> is enabled.
        /// </summary>
        /// <value><c>true</c> if enabled; otherwise, <c>false</c>.</value>
        public bool Enabled
        {
            get { return enabled; }
            set 
            {
                // The field is updated before the callback, so OnEnabledChanged and Update see the
                // new state.
                bool changed = Enabled != value;
                enabled = value;
                if (changed)
                {
                    OnEnabledChanged();
                }
            }
        }
        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="IComponent"/> is activated.
        /// </summary>
        /// <value><c>true</c> if activated; otherwise, <c>false</c>.</value>
        public bool Activated
        {
            get { return activated; }
           set 
            {
                bool changed = Activated != value;
                // Activated is stored first, so OnActivatedChanged publishes or removes the
                // command data according to the new state.
                activated = value;
                if (changed)
                {
                    OnActivatedChanged();
                }
            }
        }

        /// <summary>
        /// Loads the configuration.
        /// </summary>
        /// <param name="configurationReader">The configuration reader.</param>
        public virtual void LoadConfiguration(XmlReader configurationReader)
        {
            // This is only a debug assertion. A null reader in release builds fails inside
            // RootXmlReader.Read.
            Debug.Assert(configurationReader != null, string.Format(CultureInfo.InvariantCulture, _ErrorMsgParameterCanNotBeNull, GetType(), _FunctionNameLoadConfiguration, _ParameterNameConfigurationReader));

            // Reading dispatches each child node to its Load...Configuration handler, and Update
            // then reconciles the result once.
            RootXmlReader.Read(configurationReader);
            Update();
        }

        #endregion

        #region Updates

        /// <summary>
        /// Updates the component. Has to be called when modifications of the component state (activated, enabled) or sub-elements has been made.
        /// </summary>
        protected virtual void Update()
        {
            // While this flag is set, the attribute lookup, the read from the attribute and the
            // write back to it run without touching command data or launching the service. Those
            // side effects then happen exactly once, in the two steps after the flag is cleared,
            // so the command data and the service see the final reconciled value.
            ForbidExternalManagement = true;

            if (Enabled)
            {
                // The order matters here. The attribute is resolved from its path first, then the
                // value is pulled from it, and only then is the value pushed back. Reversing the
                // last two would overwrite the attribute with a stale value before it had been
                // read.
                UpdateAttribute();
                UpdateValueFromAttribute(this.InternalSenderTool);
                // Passing this as sender is needed because UpdateAttributeFromValue ignores calls
                // whose sender is the component itself. When Update runs, this call therefore
                // never writes to the attribute; the write happens only through other senders.
                UpdateAttributeFromValue(this,InternalValue);
            }

            // The flag is cleared before UpdateValueCommandData, because that method does nothing
            // while the flag is set.
            ForbidExternalManagement = false;
            UpdateValueCommandData();

            if (Enabled)
            {
                LaunchValueChangedService();
            }
        }
        #endregion

        #region Configration XmlReader management

        /// <summary>
        /// Gets the xml root reader.
        /// </summary>
        /// <value>The root reader.</value>
        public CustomNodeReader RootXmlReader
        {
            get { return rootXmlReader; }
        }
        /// <summary>
        /// Gets the xml root reader provider.
        /// </summary>
        /// <value>The root reader provider.</value>
        public CustomNodeReader.StaticReaderProviderFromName RootXmlReaderProvider
        {
            get { return rootXmlReaderProvider; }
        }

        /// <summary>
        /// Gets the xml value data reader.
        /// </summary>
        /// <value>The value data reader.</value>
        public CustomNodeReader ValueDataXmlReader
        {
            get { return valueDataXmlReader; }
        }
        /// <summary>
        /// Gets the xml value data reader provider.
        /// </summary>
        /// <value>The value data reader provider.</value>
        public CustomNodeReader.StaticReaderProviderFromName ValueDataXmlReaderProvider
        {
            get { return valueDataXmlReaderProvider; }
        }

        /// <summary>
        /// Gets the xml attribute data reader.
        /// </summary>
        /// <value>The attribute data reader.</value>
        public CustomNodeReader AttributeDataXmlReader
        {
            get { return attributeDataXmlReader; }
        }
        /// <summary>
        /// Gets the xml attribute data reader provider.
        /// </summary>
        /// <value>The attribute data reader provider.</value>
        public CustomNodeReader.StaticReaderProviderFromName AttributeDataXmlReaderProvider
        {
            get { return attributeDataXmlReaderProvider; }
        }

        /// <summary>
        /// Gets the xml command data reader.
        /// </summary>
        /// <value>The command data reader.</value>
        public CustomNodeReader CommandDataXmlReader
        {
            get { return commandDataXmlReader; }
        }
        /// <summary>
        /// Gets the xml command data reader provider.
        /// </summary>
        /// <value>The command data reader provider.</value>
        public CustomNodeReader.StaticReaderProviderFromName CommandDataXmlReaderProvider
        {
            get { return commandDataXmlReaderProvider; }
        }

        /// <summary>
        /// Gets the xml service data reader.
        /// </summary>
        /// <value>The service data reader.</value>
        public CustomNodeReader ServiceDataXmlReader
        {
            get { return serviceDataXmlReader; }
        }
        /// <summary>
        /// Gets the xml service data reader provider.
        /// </summary>
        /// <value>The service data reader provider.</value>
        public CustomNodeReader.StaticReaderProviderFromName ServiceDataXmlReaderProvider
        {
            get { return serviceDataXmlReaderProvider; }
        }

        /// <summary>
        /// Gets the xml state data reader.
        /// </summary>
        /// <value>The state data reader.</value>
        public CustomNodeReader StateDataXmlReader
        {
            get { return stateDataXmlReader; }
        }
        /// <summary>
        /// Gets the xml state data reader provider.
        /// </summary>
        /// <value>The state data reader provider.</value>
        public CustomNodeReader.StaticReaderProviderFromName StateDataXmlReaderProvider
        {
            get { return stateDataXmlReaderProvider; }
        }

        #endregion

        #region Constant

        private const string _RootXmlNodeName = "DataComponentBaseConfiguration";
        private const string _ValueDataXmlNodeName = "ValueData";
        private const string _ValueDataDefaultValueXmlAttributeName = "defaultValue";
        private const string _AttributeDataXmlNodeName = "AttributeData";
        private const string _AttributeDataValueAttributeXmlAttributeName = "valueAttribute";
        private const string _AttributeDataReadFromAttributeXmlAttributeName = "readFromAttribute";
        private const string _AttributeDataUpdateAttributeFromValueXmlAttributeName = "updateAttributeFromValue";
        private const string _AttributeDataUpdateValueFromAttributeXmlAttributeName = "updateValueFromAttribute";
        private const string _AttributeDataUpdateWithDefaultValueIfNoAttributeXmlAttributeName = "updateWithDefaultValueIfNoAttribute";
        private const string _CommandDataXmlNodeName = "CommandData";
        private const string _CommandDataValueCommandDataIdXmlAttributeName = "valueCommandDataId";
        private const string _CommandDataUpdateValueCommandDataXmlAttributeName = "updateValueCommandData";
        private const string _CommandDataDisableValueCommandDataIfNoAttributeXmlAttributeName = "disableValueCommandDataIfNoAttribute";
        private const string _ServiceDataXmlNodeName = "ServiceData";
        private const string _ServiceDataValueChangedServiceIdXmlAttributeName = "valueChangedServiceId";
        private const string _ServiceDataUseValueChangedServiceXmlAttributeName = "useValueChangedService";
        private const string _ServiceDataUseValueChangedServiceIfNoAttributeXmlAttributeName = "useValueChangedServiceIfNoAttribute";
        private const string _StateDataXmlNodeName = "StateData";
        private const string _StateDataEnabledXmlAttributeName = "enabled";
        private const string _StateDataActivatedXmlAttributeName = "activated";

        private const string _FunctionNameOnValueAttributeChanged = "OnValueAttributeChanged";
        private const string _FunctionNameValueAttributeValueChanged = "ValueAttributeValueChanged";
        private const string _FunctionNameUpdateAttribute = "UpdateAttribute";
        private const string _FunctionNameLaunchValueChangedService = "LaunchValueChangedService";
        private const string _FunctionNameLoadAttributeDataConfiguration = "LoadAttributeDataConfiguration";
        private const string _FunctionNameLoadConfiguration = "LoadConfiguration";
        private const string _FunctionNameSetValueFromObject = "SetValueFromObject";
        private const string _FunctionNameUpdateValueFromAttribute = "UpdateValueFromAttribute";

        private const string _ParameterNameConfigurationReader = "configurationReader";
        private const string _ErrorMsgCanNotConvertValueFromAttribute = "{0}-{1} : can not convert the value from the attribute \"{2}\" to the type \"{3}\".";
        private const string _ErrorMsgCanNotConvertValueToType = "{0}-{1} : can not convert the value \"{2}\" to the type \"{3}\".";
        private const string _ErrorMsgCanNotConvertObjectToValue = "{0}-{1} : can not convert object \"{2}\" of type \"{3}\" to the value type \"{4}\".";
        private const string _ErrorMsgNoTool = "{0}-{1} : no ICommandTool has been provided. Use \"Tool\" accessor to provide one.";
        private const string _ErrorMsgCanNotRetrieveAttributeFromFullPath = "{0}-{1} : can not retrieve the attribute with full path \"{2}\".";
        private const string _ErrorMsgCanNotRetrieveAttributeRelativePathFromFullPath = "{0}-{1} : can not retrieve the attribute relative path from full path \"{2}\".";
        private const string _ErrorMsgCanNotRetrieveParametersManagerFromPath = "{0}-{1} : can not retrieve the parameters manager from attribute path \"{2}\".";
        private const string _ErrorMsgParameterCanNotBeNull = "{0}-{1} : parameter \"{2}\" can not be null.";

        #endregion

        #region Class arguments

        /// <summary>
        /// Arguments given to Value changed event.
        /// </summary>
        public class ValueChangedEventArguments : EventArgs
        {
            public ValueChangedEventArguments(DataType value)
            {
                this.dataValue = value;
            }
            public DataType DataValue
            {
                get
                {
                    return dataValue;
                }
            }

            readonly DataType dataValue;
        }
        #endregion

        #region Variables

        /// <summary>
        /// The default value.
        /// </summary>
        DataType defaultValue;
        /// <summary>
        /// The value.
        /// </summary>
        DataType value;

        bool initialized = false;
        bool enabled = false;
        bool activated = false;

        string valueAttributeFullPath = null;
        IAttribute valueAttribute = null;

        bool hasSubscribeToAttribute = false;

        bool readFromAttributeValue = false;

        bool updateAttributeFromValueAllowed = true;

        bool updateValueFromAttributeAllowed = true;

        bool updateValueWithDefaultIfNoAttributeAllowed = true;

        string valueCommandDataId = null;

        bool updateValueCommandDataAllowed = true;

        bool disableValueCommandDataIfNoAttributeAllowed = true;

        string valueChangedServiceId = null;

        bool valueChangedServiceAllowed = true;

        bool valueChangedServiceIfNoAttributeAllowed = true;


        readonly CustomNodeReader rootXmlReader = new CustomNodeReader(_RootXmlNodeName);
        readonly CustomNodeReader.StaticReaderProviderFromName rootXmlReaderProvider = null;

        readonly CustomNodeReader valueDataXmlReader = new CustomNodeReader(_ValueDataXmlNodeName);
        readonly CustomNodeReader.StaticReaderProviderFromName valueDataXmlReaderProvider = null;

        readonly CustomNodeReader attributeDataXmlReader = new CustomNodeReader(_AttributeDataXmlNodeName);
        readonly CustomNodeReader.StaticReaderProviderFromName attributeDataXmlReaderProvider = null;

        readonly CustomNodeReader commandDataXmlReader = new CustomNodeReader(_CommandDataXmlNodeName);
        readonly CustomNodeReader.StaticReaderProviderFromName commandDataXmlReaderProvider = null;

        readonly CustomNodeReader serviceDataXmlReader = new CustomNodeReader(_ServiceDataXmlNodeName);
        readonly CustomNodeReader.StaticReaderProviderFromName serviceDataXmlReaderProvider = null;

        readonly CustomNodeReader stateDataXmlReader = new CustomNodeReader(_StateDataXmlNodeName);
        readonly CustomNodeReader.StaticReaderProviderFromName stateDataXmlReaderProvider = null;


        readonly InternalSenderTool internalSenderTool = null;

        DeviceView.CommandPanel.Panels.Generic.ICommandTool tool = null;

        bool forbidExternalManagement = false;

        bool valueIsInitialized = false;
        bool valueAttributeIsInitialized = false;
        #endregion

        #region Protected properties

        protected InternalSenderTool InternalSenderTool
        {
            get { return internalSenderTool; }
        }

        protected bool ForbidExternalManagement
        {
            get { return forbidExternalManagement; }
            set { forbidExternalManagement = value; }
        }

        protected bool ValueIsInitialized
        {
            get { return valueIsInitialized; }
            set { valueIsInitialized = value; }
        }
        protected bool ValueAttributeIsInitialized
        {
            get { return valueAttributeIsInitialized; }
            set { valueAttributeIsInitialized = value; }
        }
        protected IKernel Kernel
        {
            get { return kernel; }
        }

        readonly IKernel kernel = null;
        #endregion

        #region Implementation abstract methods

        /// <summary>
        /// Converts a value from a string.
        /// </summary>
        /// <param name="valueString">The value string.</param>
        /// <returns>The string converted in the component value type.</returns>
        public abstract DataType ConvertValueFromString(string valueString);
        /// <summary>
        /// Determines whether specified values are equals.
        /// </summary>
        /// <param name="value1">The value1.</param>
        /// <param name="value2">The value2.</param>
        /// <returns>
        /// 	<c>true</c> if values are equals; otherwise, <c>false</c>.
        /// </returns>
        public abstract bool ValuesAreEquals(DataType value1, DataType value2);
        /// <summary>
        /// Copies the value for the public use ; return the copy of the value.
        /// </summary>
        /// <param name="value">The value to copy.</param>
        /// <returns>The copy of the value</returns>
        protected abstract DataType ExternalCopyValue(DataType value);
        /// <summary>
        /// Copies the value for the internal use ; returns the internal value.
        /// </summary>
        /// <param name="value">The value to copy.</param>
        /// <param name="oldInternalValue">The old internal value.</param>
        /// <returns>The internal value.</returns>
        protected abstract DataType InternalCopyValue(DataType value, DataType oldInternalValue);

        #endregion
    }
}
