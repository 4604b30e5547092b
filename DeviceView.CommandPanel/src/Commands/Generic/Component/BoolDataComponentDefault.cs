using System;
using System.Diagnostics;
using System.Globalization;
using System.Xml;
using ArchitectureLayer.Architecture;
using Tools.Xml;

namespace DeviceView.CommandPanel.Commands.Generic.Component
{
/// <summary>
/// <code>BoolDataComponentDefault</code> class definition.
/// </summary>
public class BoolDataComponentDefault :
ValueDataComponentBase<bool>
{
    #region Attributes

    #region Constants

    /// <summary>
    /// <code>ConvertValueFromString</code> function name.
    /// </summary>
    protected const string _FunctionNameConvertValueFromString = "ConvertValueFromString";

    /// <summary>
    /// <code>LoadBehaviourDataAttributeDataConfiguration</code> function name.
    /// </summary>
    private const string _FunctionNameLoadBehaviourDataAttributeDataConfiguration = "LoadBehaviourDataAttributeDataConfiguration";

    /// <summary>
    /// <code>LoadBehaviourDataServiceDataConfiguration</code> function name.
    /// </summary>
    private const string _FunctionNameLoadBehaviourDataServiceDataConfiguration = "LoadBehaviourDataServiceDataConfiguration";

    /// <summary>
    /// <code>can not convert the value "{2}" to the type "{3}"</code> error message.
    /// </summary>
    /// <remarks>
    /// <code>{0}</code>: class name.
    /// <code>{1}</code>: function name.
    /// Thrown when the component given as argument is not a parameter value component.
    /// </remarks>
    protected const string _ErrorMsgCanNotConvertValueToType = "{0}-{1} : can not convert the value \"{2}\" to the type \"{3}\".";

    /// <summary>
    /// <code>BoolDataComponentBaseConfiguration></code> XML construction entities name.
    /// </summary>
    private const string _RootXmlNodeName = "BoolDataComponentBaseConfiguration";

    /// <summary>
    /// <code>BehaviourData></code> XML construction entities name.
    /// </summary>
    private const string _BehaviourDataXmlNodeName = "BehaviourData";

    /// <summary>
    /// <code>AttributeData></code> XML construction entities name.
    /// </summary>
    private const string _BehaviourDataAttributeDataXmlNodeName = "AttributeData";

    /// <summary>
    /// <code>reverseAttributeValue</code> XML construction entities name.
    /// </summary>
    private const string _BehaviourDataAttributeDataReverseAttributeValueXmlAttributeName = "reverseAttributeValue";

    /// <summary>
    /// <code>updateAttributeOnSet</code> XML construction entities name.
    /// </summary>
    private const string _BehaviourDataAttributeDataUpdateAttributeOnSetXmlAttributeName = "updateAttributeOnSet";

    /// <summary>
    /// <code>updateAttributeOnReset</code> XML construction entities name.
    /// </summary>
    private const string _BehaviourDataAttributeDataUpdateAttributeOnResetXmlAttributeName = "updateAttributeOnReset";

    /// <summary>
    /// <code>ServiceData></code> XML construction entities name.
    /// </summary>
    private const string _BehaviourDataServiceDataXmlNodeName = "ServiceData";

    /// <summary>
    /// <code>useValueChangedServiceOnSet</code> XML construction entities name.
    /// </summary>
    private const string _BehaviourDataServiceDataUseValueChangedServiceOnSetXmlAttributeName = "useValueChangedServiceOnSet";

    /// <summary>
    /// <code>useValueChangedServiceOnReset</code> XML construction entities name.
    /// </summary>
    private const string _BehaviourDataServiceDataUseValueChangedServiceOnResetXmlAttributeName = "useValueChangedServiceOnReset";
    #endregion

    #region Variables and default values

    /// <summary>
    /// Indicate if the attribute value must be reverted when updated from value.
    /// </summary>
    private bool reverseAttributeValue = false;

    /// <summary>
    /// Indicate if the attribute associated to the value can be updated when the new value is true.
    /// </summary>
    /// <value>
    /// If <code>true</code>, the attribute associated to the value can be updated when the new value is true ;
    /// else the new value of the attribute will not be updated.
    /// Default value is <code>true</code>.
    /// </value>
    private bool updateAttributeOnSetAllowed = true;

    /// <summary>
    /// Indicate if the attribute associated to the value can be updated when the new value is false.
    /// </summary>
    /// <value>
    /// If <code>true</code>, the attribute associated to the value can be updated when the new value is false ;
    /// else the new value of the attribute will not be updated.
    /// Default value is <code>true</code>.
    /// </value>
    private bool updateAttributeOnResetAllowed = true;

    /// <summary>
    /// Indicate if the value changed service must be used when the value is true.
    /// </summary>
    /// <value>
    /// If <code>true</code>, the value changed service can be used when the new value is true ;
    /// else the value changed service is not called.
    /// Default value is <code>true</code>.
    /// </value>
    private bool useValueChangedServiceOnSetAllowed = true;

    /// <summary>
    /// Indicate if the value changed service must be used when the value is false.
    /// </summary>
    /// <value>
    /// If <code>true</code>, the value changed service can be used when the new value is false ;
    /// else the value changed service is not called.
    /// Default value is <code>true</code>.
    /// </value>
    private bool useValueChangedServiceOnResetAllowed = true;
    #endregion

    /// <summary>
    /// Protected XML reader of <code>BehaviourData</code> child node of the root node of the component.
    /// </summary>
    private readonly CustomNodeReader behaviourDataXmlReader = new CustomNodeReader( _BehaviourDataXmlNodeName);

    /// <summary>
    /// Protected XML reader provider of <code>BehaviourData</code> child node of the root node of the component.
    /// </summary>
    private readonly CustomNodeReader.StaticReaderProviderFromName behaviourDataXmlReaderProvider = null;

    /// <summary>
    /// Protected XML reader of <code>AttributeData</code> child node of the <code>BehaviourData</code> node of the component.
    /// </summary>
    private readonly CustomNodeReader behaviourDataAttributeDataXmlReader = new CustomNodeReader(
        _BehaviourDataAttributeDataXmlNodeName);

    /// <summary>
    /// Protected XML reader provider of <code>AttributeData</code> child node of the <code>BehaviourData</code> node of the component.
    /// </summary>
    private readonly CustomNodeReader.StaticReaderProviderFromName behaviourDataAttributeDataXmlReaderProvider = null;

    /// <summary>
    /// Protected XML reader of <code>ServiceData</code> child node of the <code>BehaviourData</code> node of the component.
    /// </summary>
    private readonly CustomNodeReader behaviourDataServiceDataXmlReader = new CustomNodeReader(_BehaviourDataServiceDataXmlNodeName);

    /// <summary>
    /// Protected XML reader provider of <code>ServiceData</code> child node of the <code>BehaviourData</code> node of the component.
    /// </summary>
    private readonly CustomNodeReader.StaticReaderProviderFromName behaviourDataServiceDataXmlReaderProvider = null;
    #endregion

    #region Constructor/Destructor

    /// <summary>
    /// Default constructor of <code>BoolDataComponentDefault</code> class.
    /// </summary>
    /// <param name="kernel">
    /// Product specific kernel.
    /// </param>
    public BoolDataComponentDefault(IKernel kernel) :
    base(kernel)
    {
        // Define the behaviour of the component
        behaviourDataXmlReaderProvider = new CustomNodeReader.StaticReaderProviderFromName(BehaviourDataXmlReader,
            _BehaviourDataXmlNodeName);
        // Each provider pairs a reader with the element name it answers to. The parent reader uses
        // the provider to hand the matching child element to that reader.
        behaviourDataAttributeDataXmlReaderProvider =
            new CustomNodeReader.StaticReaderProviderFromName(
            BehaviourDataAttributeDataXmlReader,
            _BehaviourDataAttributeDataXmlNodeName);
        behaviourDataServiceDataXmlReaderProvider = new CustomNodeReader.StaticReaderProviderFromName(
            BehaviourDataServiceDataXmlReader,
            _BehaviourDataServiceDataXmlNodeName);

        // Define the behaviour of the component
        behaviourDataAttributeDataXmlReader.RootRead += LoadBehaviourDataAttributeDataConfiguration;
        // Parsing takes place only through these RootRead handlers. Until the configuration is
        // read, all five flags keep their field defaults: false for reversal and true for the four
        // permissions.
        behaviourDataServiceDataXmlReader.RootRead += LoadBehaviourDataServiceDataConfiguration;

        // The root element name must be set before any configuration is read, so the base reader
        // looks for BoolDataComponentBaseConfiguration instead of its own default.
        RootXmlReaderProvider.NodeName = _RootXmlNodeName;

        // Define the children
        BehaviourDataXmlReader.RegisterChildReader(behaviourDataAttributeDataXmlReaderProvider);
        // The children are registered on BehaviourData before BehaviourData is registered on the
        // root, so the tree is complete by the time it is attached.
        BehaviourDataXmlReader.RegisterChildReader(behaviourDataServiceDataXmlReaderProvider);

        // This builds the tree root > BehaviourData > { AttributeData, ServiceData }. An element
        // outside this path is never passed to the load methods.
        RootXmlReader.RegisterChildReader(BehaviourDataXmlReaderProvider);
    }

    /// <summary>
    /// Default destructor of <code>BoolDataComponentDefault</code> class.
    /// </summary>
    ~BoolDataComponentDefault()
    {
        // Define the behaviour of the component
        behaviourDataAttributeDataXmlReader.RootRead -= LoadBehaviourDataAttributeDataConfiguration;
        // This runs in the finalizer, when the readers are no longer reachable from elsewhere, so
        // it only detaches the handlers from objects that are already being collected.
        behaviourDataServiceDataXmlReader.RootRead -= LoadBehaviourDataServiceDataConfiguration;
    }
    #endregion

    #region Getters/Setters

    #region Behaviour getters/setters

    /// <summary>
    /// Retrieve/set the reverse state of the value equals to attribute value
    /// for the attribtue updating.
    /// </summary>
    /// <value>
    /// If <code>true</code>, the value will not be equals to the value of associated attribute
    /// when the component update attribute values, else value will be equals to the value of
    /// associated attribute.
    /// </value>
    public bool ReverseAttributeValue
    {
        get
        {
            return reverseAttributeValue;
        }

        set
        {
            reverseAttributeValue = value;
        }
    }

    /// <summary>
    /// Set/retrieve if the attribute associated to the value can be updated when the new value is true.
    /// </summary>
    /// <value>
    /// If <code>true</code>, the attribute associated to the value can be updated when the new value is true ;
    /// else the new value of the attribute will not be updated.
    /// Default value is <code>true</code>.
    /// </value>
    public bool UpdateAttributeOnSetAllowed
    {
        get
        {
            return updateAttributeOnSetAllowed;
        }

        set
        {
            updateAttributeOnSetAllowed = value;
        }
    }

    /// <summary>
    /// Set/retrieve if the attribute associated to the value can be updated when the new value is false.
    /// </summary>
    /// <value>
    /// If <code>true</code>, the attribute associated to the value can be updated when the new value is false ;
    /// else the new value of the attribute will not be updated.
    /// Default value is <code>true</code>.
    /// </value>
    public bool UpdateAttributeOnResetAllowed
    {
        get
        {
            return updateAttributeOnResetAllowed;
        }

        set
        {
            updateAttributeOnResetAllowed = value;
        }
    }

    /// <summary>
    /// Set/retrieve if the value changed service must be used when the value is true.
    /// </summary>
    /// <value>
    /// If <code>true</code>, the value changed service can be used when the new value is true ;
    /// else the value changed service is not called.
    /// Default value is <code>true</code>.
    /// </value>
    public bool UseValueChangedServiceOnSetAllowed
    {
        get
        {
            return useValueChangedServiceOnSetAllowed;
        }

        set
        {
            useValueChangedServiceOnSetAllowed = value;
        }
    }

    /// <summary>
    /// Set/retrieve if the value changed service must be used when the value is false.
    /// </summary>
    /// <value>
    /// If <code>true</code>, the value changed service can be used when the new value is false ;
    /// else the value changed service is not called.
    /// Default value is <code>true</code>.
    /// </value>
    public bool UseValueChangedServiceOnResetAllowed
    {
        get
        {
            return useValueChangedServiceOnResetAllowed;
        }

        set
        {
            useValueChangedServiceOnResetAllowed = value;
        }
    }
    #endregion

    #region Specific getters

    /// <summary>
    /// Function name : Get the xml reader of the <code>Behaviour</code> node of the
    /// configuration XML file.
    /// </summary>
    /// <returns>
    /// xml reader of the <code>Behaviour</code> node of the configuration XML file.
    /// </returns>
    public CustomNodeReader BehaviourDataXmlReader
    {
        get
        {
            return behaviourDataXmlReader;
        }
    }

    /// <summary>
    /// Get protected XML reader provider of <code>BehaviourData</code> child node of the root node of the component.
    /// </summary>
    /// <value>
    /// XML reader provider of <code>BehaviourData</code> child node of the root node of the component.
    /// </value>
    public CustomNodeReader.StaticReaderProviderFromName BehaviourDataXmlReaderProvider
    {
        get
        {
            return behaviourDataXmlReaderProvider;
        }
    }

    /// <summary>
    /// Function name : Get the xml reader of the <code>AttributeData</code> node of the
    /// <code>Behaviour</code> node of the configuration XML file.
    /// </summary>
    /// <returns>
    /// xml reader of the <code>AttributeData</code> node of the
    /// <code>BehaviourData</code> node of the configuration XML file.
    /// </returns>
    public CustomNodeReader BehaviourDataAttributeDataXmlReader
    {
        get
        {
            return behaviourDataAttributeDataXmlReader;
        }
    }

    /// <summary>
    /// Get protected XML reader provider of <code>AttributeData</code> child node
    /// of the <code>BehaviourData</code> node of the component.
    /// </summary>
    /// <value>
    /// XML reader provider of <code>AttributeData</code> child node
    /// of the <code>BehaviourData</code> node of the component.
    /// </value>
    public CustomNodeReader.StaticReaderProviderFromName BehaviourDataAttributeDataXmlReaderProvider
    {
        get
        {
            return behaviourDataAttributeDataXmlReaderProvider;
        }
    }

    /// <summary>
    /// Function name : Get the xml reader of the <code>ServiceData</code> node of the
    /// <code>Behaviour</code> node of the configuration XML file.
    /// </summary>
    /// <returns>
    /// xml reader of the <code>ServiceData</code> node of the
    /// <code>BehaviourData</code> node of the configuration XML file.
    /// </returns>
    public CustomNodeReader BehaviourDataServiceDataXmlReader
    {
        get
        {
            return behaviourDataServiceDataXmlReader;
        }
    }

    /// <summary>
    /// Get protected XML reader provider of <code>ServiceData</code> child node
    /// of the <code>BehaviourData</code> node of the component.
    /// </summary>
    /// <value>
    /// XML reader provider of <code>ServiceData</code> child node
    /// of the <code>BehaviourData</code> node of the component.
    /// </value>
    public CustomNodeReader.StaticReaderProviderFromName BehaviourDataServiceDataXmlReaderProvider
    {
        get
        {
            return behaviourDataServiceDataXmlReaderProvider;
        }
    }
    #endregion
    #endregion

    #region Methods

    #region Functions

    /// <summary>
    /// Function name : Compare two values of the value component.
    /// </summary>
    /// <param name="value1">
    /// First value to compare.
    /// </param>
    /// <param name="value2">
    /// Second value to compare.
    /// </param>
    /// <returns>
    /// If <code>true</code>, the two values are the same ; else, the two values are different.
    /// </returns>
    public override bool ValuesAreEquals(bool value1, bool value2)
    {
        // Plain boolean equality is used. Any reversal is applied during conversion, not during
        // comparison.
        return value1 == value2;
    }

    /// <summary>
    /// Convert a string value to the type of the data managed by the component.
    /// </summary>
    /// <param name="valueString">
    /// String value to convert to the type of the data managed by the component.
    /// </param>
    /// <returns>
    /// The string value converted to the type of the data managed by the component.
    /// </returns>
    public override bool ConvertValueFromString(string valueString)
    {
        bool valueConverted = false;
        // A null or empty string counts as a failure without being parsed.
        bool valueConvertionSucceded = !string.IsNullOrEmpty(valueString);

        if (valueConvertionSucceded)
        {
            // bool.TryParse accepts only "True" or "False", ignoring case and surrounding white
            // space. "1", "0", "yes" and similar values fail.
            valueConvertionSucceded = bool.TryParse(valueString, out valueConverted);

            if (!valueConvertionSucceded)
            {
                Debug.Fail(
                 string.Format(CultureInfo.InvariantCulture, _ErrorMsgCanNotConvertValueToType,
                 GetType().FullName, _FunctionNameConvertValueFromString, valueString, typeof(bool).FullName));
            }
        }
        else
        {
            // An empty or null input triggers Debug.Fail only in debug builds. In release builds
            // it quietly returns false.
            Debug.Fail(
             string.Format(CultureInfo.InvariantCulture, _ErrorMsgCanNotConvertValueToType,
             GetType().FullName, _FunctionNameConvertValueFromString, valueString, typeof(bool).FullName));
        }

        // On any failure the result is false. A caller cannot tell a parsed "false" from a string
        // that could not be read.
        return valueConverted;
    }
    #endregion

    #region Event Handlers

    /// <summary>
    /// Update the attribute according to the new value of the client.
    /// </summary>
    /// <param name="sender">
    /// Reference of the sender object.
    /// </param>
    /// <param name="newValue">
    /// New value of the data in the component.
    /// </param>
    protected override void UpdateAttributeFromValue(object sender, bool newValue)
    {
        // The attribute is written only when the flag for this direction allows it. For example,
        // with updateAttributeOnReset="false" a true value is sent but a false value is dropped.
        // With both flags false, the attribute is never updated.
        if ((UpdateAttributeOnSetAllowed && newValue) ||
            (UpdateAttributeOnResetAllowed && (!newValue)))
        {
            base.UpdateAttributeFromValue(sender, newValue);
        }
    }
    #endregion

    #region Generic methods

    /// <summary>
    /// Convert a value in the type of the attribute value to the value to the type of the value (generic implementation from base class).
    /// Used when the attribute value changed. The value will change only if the new value is different.
    /// </summary>
    /// <param name="attributeValue">
    /// Value in the type of the attribute, to convert to the value type.
    /// </param>
    /// <returns>
    /// The value converted in the value type.
    /// </returns>
    protected override bool ConvertValueFromAttributeValue(object attributeValue)
    {
        // The base conversion runs first and the inversion is applied afterwards. Reading and
        // writing both invert, so a value read and then written back comes out unchanged.
        bool value = base.ConvertValueFromAttributeValue(attributeValue);

        if (reverseAttributeValue)
        {
            value = !value;
        }

        return value;
    }

    /// <summary>
    /// Convert a value to the type of the attribute value to the value to the type of the value (generic implementation from base class).
    /// Used when the attribute value changed. The value will change only if the new value is different.
    /// </summary>
    /// <param name="value">
    /// Value to convert in the type of the attribute.
    /// </param>
    /// <returns>
    /// The value converted in the value type of the attribute.
    /// </returns>
    protected override object ConvertValueToAttributeValue(bool value)
    {
        // The value is inverted before the base conversion, mirroring
        // ConvertValueFromAttributeValue. With reversal on, a component value of true is written
        // as false.
        if (reverseAttributeValue)
        {
            value = !value;
        }

        return base.ConvertValueToAttributeValue(value);
    }

    /// <summary>
    /// Launch the value changed service.
    /// </summary>
    protected override void LaunchValueChangedService()
    {
        // The permission is checked against the current value, read at launch time, rather than
        // against the value that caused the change.
        bool value = GetValue();

        // The service runs only if the flag for the current value allows it. With both flags
        // false, the service is never launched.
        if ((UseValueChangedServiceOnSetAllowed && value) ||
            (UseValueChangedServiceOnResetAllowed && (!value)))
        {
            base.LaunchValueChangedService();
        }
    }
    #endregion

    #region Configuration loading methods

    /// <summary>
    /// Function name : Load the XML configuration information within the <code>AttributeData</code> element.
    /// </summary>
    /// <param name="configurationReader">
    /// <code>XmlReader</code>xml internal node reader.
    /// </param>
    public virtual void LoadBehaviourDataAttributeDataConfiguration(XmlReader configurationReader)
    {
        // An attribute that is missing or empty keeps the property's current value. Only an
        // attribute that is present but cannot be parsed raises a debug failure, and even then it
        // changes nothing.
        string xmlValue = configurationReader[_BehaviourDataAttributeDataReverseAttributeValueXmlAttributeName];
        bool conversionSucceded = !string.IsNullOrEmpty(xmlValue);

        if (conversionSucceded)
        {
            bool booleanValue = false;
            conversionSucceded = bool.TryParse(xmlValue, out booleanValue);

            if (conversionSucceded)
            {
                ReverseAttributeValue = booleanValue;
            }
            else
            {
                Debug.Fail(
                 string.Format(CultureInfo.InvariantCulture, _ErrorMsgCanNotConvertValueToType,
                 GetType().FullName, _FunctionNameLoadBehaviourDataAttributeDataConfiguration,
                 xmlValue, typeof(bool).FullName));
            }
        }

        // The three attributes are read on their own, so a bad value in one does not stop the
        // others from being applied.
        xmlValue = configurationReader[_BehaviourDataAttributeDataUpdateAttributeOnSetXmlAttributeName];
        conversionSucceded = !string.IsNullOrEmpty(xmlValue);

        if (conversionSucceded)
        {
            bool booleanValue = false;
            conversionSucceded = bool.TryParse(xmlValue, out booleanValue);

            if (conversionSucceded)
            {
                UpdateAttributeOnSetAllowed = booleanValue;
            }
            else
            {
                Debug.Fail(
                 string.Format(CultureInfo.InvariantCulture, _ErrorMsgCanNotConvertValueToType,
                 GetType().FullName, _FunctionNameLoadBehaviourDataAttributeDataConfiguration,
                 xmlValue, typeof(bool).FullName));
            }
        }

        xmlValue = configurationReader[_BehaviourDataAttributeDataUpdateAttributeOnResetXmlAttributeName];
        conversionSucceded = !string.IsNullOrEmpty(xmlValue);

        if (conversionSucceded)
        {
            bool booleanValue = false;
            conversionSucceded = bool.TryParse(xmlValue, out booleanValue);

            if (conversionSucceded)
            {
                UpdateAttributeOnResetAllowed = booleanValue;
            }
            else
            {
                Debug.Fail(
                 string.Format(CultureInfo.InvariantCulture, _ErrorMsgCanNotConvertValueToType,
                 GetType().FullName, _FunctionNameLoadBehaviourDataAttributeDataConfiguration,
                 xmlValue, typeof(bool).FullName));
            }
        }
    }

    /// <summary>
    /// Function name : Load the XML configuration information within the <code>ServiceData</code> element.
    /// </summary>
    /// <param name="configurationReader">
    /// <code>XmlReader</code>xml internal node reader.
    /// </param>
    public virtual void LoadBehaviourDataServiceDataConfiguration(XmlReader configurationReader)
    {
        // This follows the same rule as the AttributeData loader: when the attribute is absent,
        // the current setting is kept.
        string xmlValue = configurationReader[_BehaviourDataServiceDataUseValueChangedServiceOnSetXmlAttributeName];
        bool conversionSucceded = !string.IsNullOrEmpty(xmlValue);

        if (conversionSucceded)
        {
            bool booleanValue = false;
            conversionSucceded = bool.TryParse(xmlValue, out booleanValue);

            if (conversionSucceded)
            {
                UseValueChangedServiceOnSetAllowed = booleanValue;
            }
            else
            {
                Debug.Fail(
                 string.Format(CultureInfo.InvariantCulture, _ErrorMsgCanNotConvertValueToType,
                 GetType().FullName, _FunctionNameLoadBehaviourDataServiceDataConfiguration,
                 xmlValue, typeof(bool).FullName));
            }
        }

        // The reset flag is read separately, so it can stay at its default of true even when the
        // set flag was given.
        xmlValue = configurationReader[_BehaviourDataServiceDataUseValueChangedServiceOnResetXmlAttributeName];
        conversionSucceded = !string.IsNullOrEmpty(xmlValue);

        if (conversionSucceded)
        {
            bool booleanValue = false;
            conversionSucceded = bool.TryParse(xmlValue, out booleanValue);

            if (conversionSucceded)
            {
                UseValueChangedServiceOnResetAllowed = booleanValue;
            }
            else
            {
                Debug.Fail(
                 string.Format(CultureInfo.InvariantCulture, _ErrorMsgCanNotConvertValueToType,
                 GetType().FullName, _FunctionNameLoadBehaviourDataServiceDataConfiguration,
                 xmlValue, typeof(bool).FullName));
            }
        }
    }
    #endregion
    #endregion
}
}
