/*
 * Wraps a NumericUpDown as a widget whose maximum, minimum and current value are exposed as named
 * properties to a UI handler. SetPropertyValue and GetPropertyValue map those names onto the
 * control. The setter moves onto the UI thread, and the getter converts the decimal result into
 * the type chosen by NumericType. Setting NumericType fixes the range and decimal places, decides
 * whether a minus sign may be typed, and tags each property model with the type name. Every change
 * of Value is reported to the subscribed handler, and key presses are filtered against the current
 * culture's number symbols.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;
using GUILibraryInterfaces.Architecture;
using GUILibraryInterfaces.Common;
using GUILibraryInterfaces.LinkerWidgetToPM;
using GUILibrary;

namespace GUILibrary.Controls.WindowsForms
{
    /// <summary>
    /// Spin box that holds its value as a decimal internally but hands it out as the numeric type
    /// selected through NumericType.
    /// </summary>
    public class PSSpinEdit : NumericUpDown, IWidgetControl
    {
        #region Fields

        //Gui Handler
        protected IUIHandler uiHandler;
        /// <summary>
        /// Selects both the range set by NumericType and the conversion done in CastValue, so
        /// getter results depend on it.
        /// </summary>
        private GUILibrary.Common.NumericDataTypes numericType;
        //Properties
        protected const string _PSMAXIMUM_PROPERTY_NAME = "PSMaximum";
        protected const string _PSMINIMUM_PROPERTY_NAME = "PSMinimum";
        protected const string _PSCURRENTVALUE_PROPERTY_NAME = "PSCurrentValue";
        /// <summary>
        /// Keyed by the three property names with indices 0, 1 and 2, in the order maximum,
        /// minimum, current value.
        /// </summary>
        protected Dictionary<string, PropertyModel> propertiesList = new Dictionary<string, PropertyModel>();
        /// <summary>
        /// Recomputed from DecimalPlaces on every key press, so its initial value never matters.
        /// </summary>
        private bool allowDecimalSeparator = false;
        /// <summary>
        /// Only the NumericType setter changes this, so the minus key is rejected until a signed
        /// type has been chosen.
        /// </summary>
        private bool allowNegativeSign = false;
        private System.ComponentModel.IContainer components = null;

        #endregion Fields

        #region Constructeur


        public PSSpinEdit()
        {
            InitializeComponent();
            // Filters typed characters before they reach the text box; see OnKeyPress.
            KeyPress += new KeyPressEventHandler(OnKeyPress);
            Validating += new System.ComponentModel.CancelEventHandler(OnValidating);
            //PropertiesList
            int index = 0;
            //Widget Properties 
            propertiesList.Add(_PSMAXIMUM_PROPERTY_NAME, new PropertyModel(index++));
            propertiesList.Add(_PSMINIMUM_PROPERTY_NAME, new PropertyModel(index++));
            // Any other property name given to SetPropertyValue still goes through the decimal
            // conversion but then matches no case and changes nothing.
            propertiesList.Add(_PSCURRENTVALUE_PROPERTY_NAME, new PropertyModel(index++));
            //Evenements /Actions
            this.ValueChanged += new EventHandler(OnValueChanged);
        }

        #endregion

        private void OnValidating(object sender, CancelEventArgs e)
        {
        }

        #region Properties

        /// <summary>
        /// determine the minimum
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Description("Specify the minimum value of the PSSpinEdit")]
        [Browsable(true)]
        public PropertyModel PSMinimum
        {
            get
            {
                return propertiesList[_PSMINIMUM_PROPERTY_NAME];
            }
            set
            {
                propertiesList[_PSMINIMUM_PROPERTY_NAME] = value;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Description("Specify the maximum value of the PSSpinEdit")]
        [Browsable(true)]
        public PropertyModel PSMaximum
        {
            get
            {
                return propertiesList[_PSMAXIMUM_PROPERTY_NAME];
            }
            set
            {
                propertiesList[_PSMAXIMUM_PROPERTY_NAME] = value;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Description("Specify the value of the PSSpinEdit")]
        [Browsable(true)]
        public PropertyModel PSCurrentValue
        {
            get
            {
                return propertiesList[_PSCURRENTVALUE_PROPERTY_NAME];
            }
            set
            {
                propertiesList[_PSCURRENTVALUE_PROPERTY_NAME] = value;
            }
        }

        #endregion

        #region IWidgetControl Members

        public Dictionary<string, PropertyModel> GetAttributesPropertiesList()
        {
            return propertiesList;
        }

        public void SetPropertiesSubscriber(IUIHandler guiHandler)
        {
            this.uiHandler = guiHandler;
        }

        public virtual void SetPropertyValue(string propertyName, object propertyValue)
        {
            if (this.InvokeRequired)    // if we are not on the UI thread
            {
                // BeginInvoke is asynchronous, so the caller returns before the value is applied;
                // the re-entered call then takes the UI-thread branch.
                BeginInvoke((MethodInvoker)delegate { SetPropertyValue(propertyName, propertyValue); });    // get back on it
            }
            else //if on the UI thread
            {

                // Conversion runs before the switch and uses CurrentUICulture, so a string such as
                // "1,5" is read by that culture's rules. A value that cannot be converted throws
                // here for every property name, and a null converts to zero.
                decimal newNumericValue = Convert.ToDecimal(propertyValue, CultureInfo.CurrentUICulture);

                switch (propertyName)
                {
                    case _PSMAXIMUM_PROPERTY_NAME:
                        this.Maximum = newNumericValue;
                        break;
                    case _PSMINIMUM_PROPERTY_NAME:
                        this.Minimum = newNumericValue;
                        break;
                    case _PSCURRENTVALUE_PROPERTY_NAME:
                        // Out-of-range values are dropped, not clamped: with Minimum 0 and Maximum
                        // 65535, a request for -1 leaves Value unchanged and raises no
                        // ValueChanged.
                        if ((this.Minimum <= newNumericValue) && (newNumericValue <= this.Maximum))
                            this.Value = newNumericValue;
                        break;
                    default:
                        break;
                }
            }       // else: end      
        }
        public virtual object GetPropertyValue(string propertyName)
        {
            object propertyValue = null;
            switch (propertyName)
            {
                case _PSMAXIMUM_PROPERTY_NAME:
                    // Each bound is returned through CastValue, so it comes back as the type
                    // NumericType selected rather than as the control's decimal.
                    propertyValue = CastValue(Maximum);
                    break;
                case _PSMINIMUM_PROPERTY_NAME:
                    propertyValue = CastValue(Minimum);
                    break;
                case _PSCURRENTVALUE_PROPERTY_NAME:
                    propertyValue = CastValue(Value);
                    break;
            }
            return propertyValue;
        }

        private object CastValue(decimal valueToConvert)
        {
            object resultValue = null;
            // The value is formatted and re-parsed with the same culture; a numericType matching
            // no case leaves the result null.
            switch (numericType)
            {
                case GUILibrary.Common.NumericDataTypes.Decimal:
                    resultValue = decimal.Parse(valueToConvert.ToString());
                    break;
                case GUILibrary.Common.NumericDataTypes.Int16:
                    resultValue = short.Parse(valueToConvert.ToString());
                    break;
                case GUILibrary.Common.NumericDataTypes.UInt16:
                    resultValue = ushort.Parse(valueToConvert.ToString());
                    break;
                case GUILibrary.Common.NumericDataTypes.Int32:
                    resultValue = int.Parse(valueToConvert.ToString());
                    break;
                case GUILibrary.Common.NumericDataTypes.UInt32:
                    resultValue = uint.Parse(valueToConvert.ToString());
                    break;
                // Decimal and Double both produce a boxed decimal here.
                case GUILibrary.Common.NumericDataTypes.Double:
                    resultValue = decimal.Parse(valueToConvert.ToString());
                    break;
            }
            return resultValue;
        }

        /// <summary>
        /// Gets or sets the numeric type of the spin edit.
        /// </summary>
        /// <remarks>
        /// Setting the type also sets the range, the decimal places and
        /// whether a negative sign may be typed.
        /// </remarks>
        [Category("PSSettings")]
        [Description("Specify the type of the SpinEditBox")]
        public GUILibrary.Common.NumericDataTypes NumericType
        {
            get { return numericType; }
            set
            {
                numericType = value;
                // AttributeType receives the enum member name, for example "UInt16", on all three
                // property models.
                propertiesList[_PSMAXIMUM_PROPERTY_NAME].AttributeType = numericType.ToString();
                propertiesList[_PSMINIMUM_PROPERTY_NAME].AttributeType = numericType.ToString();
                propertiesList[_PSCURRENTVALUE_PROPERTY_NAME].AttributeType = numericType.ToString();

                // Minimum is assigned before Maximum in every case; each case also sets
                // DecimalPlaces and the minus-sign flag together, so the key filter matches the
                // range.
                switch (numericType)
                {
                    case GUILibrary.Common.NumericDataTypes.Decimal:
                        this.Minimum = decimal.MinValue;
                        this.Maximum = decimal.MaxValue;
                        this.DecimalPlaces = 1;
                        allowNegativeSign = true;
                        break;
                    case GUILibrary.Common.NumericDataTypes.Int16:
                        this.Minimum = Int16.MinValue;
                        this.Maximum = Int16.MaxValue;
                        this.DecimalPlaces = 0;
                        allowNegativeSign = true;
                        break;
                    case GUILibrary.Common.NumericDataTypes.UInt16:
                        // Unsigned types start at zero and refuse the minus key, e.g. UInt16 gives
                        // 0 to 65535 with no decimals.
                        this.Minimum = 0;
                        this.Maximum = UInt16.MaxValue;
                        this.DecimalPlaces = 0;
                        allowNegativeSign = false;
                        break;
                    case GUILibrary.Common.NumericDataTypes.Int32:
                        this.Minimum = Int32.MinValue;
                        this.Maximum = Int32.MaxValue;
                        this.DecimalPlaces = 0;
                        allowNegativeSign = true;
                        break;
                    case GUILibrary.Common.NumericDataTypes.UInt32:
                        this.Minimum = 0;
                        this.Maximum = UInt32.MaxValue;
                        this.DecimalPlaces = 0;
                        allowNegativeSign = false;
                        break;
                    // Double is given the decimal range and one decimal place, the same settings
                    // as Decimal.
                    case GUILibrary.Common.NumericDataTypes.Double:
                        this.Minimum = decimal.MinValue;
                        this.Maximum = decimal.MaxValue;
                        this.DecimalPlaces = 1;
                        allowNegativeSign = true;
                        break;
                }
            }
        }

        /// <summary>
        /// Get name of object bind with resource.
        /// </summary>
        /// <remarks>
        /// This member is required in order to know wich is the projet to look.
        /// Return null on all controls except the widget control.
        /// </remarks>
        public Type PropertyObjectType
        {
            // Always null; the setter discards its value.
            get { return null; }
            set
            {
            }
        }

        #endregion IWidgetControl Members

        #region Default event and method

        /// <summary>
        /// OnValueChanged : notify the handler that the current value changed
        /// </summary>
        private void OnValueChanged(object sender, EventArgs e)
        {
            // Raised for every change of Value, including those made by SetPropertyValue, and
            // skipped while no handler is subscribed.
            if (this.uiHandler != null)
                this.uiHandler.OnWidgetPropertyChanged(this, _PSCURRENTVALUE_PROPERTY_NAME);
        }

        #endregion Default event and method

        protected void OnKeyPress(object sender, KeyPressEventArgs e)
        {
            // Key filtering reads CurrentCulture, while SetPropertyValue parses with
            // CurrentUICulture.
            NumberFormatInfo numberFormatInfo = CultureInfo.CurrentCulture.NumberFormat;

            string decimalSeparator = numberFormatInfo.NumberDecimalSeparator;

            string groupSeparator = numberFormatInfo.NumberGroupSeparator;

            string negativeSign = numberFormatInfo.NegativeSign;

            // The decimal separator may be typed only when the control shows decimals, which
            // NumericType sets to 1 for Decimal and Double.
            if (this.DecimalPlaces > 0)
            {
                this.allowDecimalSeparator = true;
            }
            else
            {
                this.allowDecimalSeparator = false;
            }

            String keyInput = e.KeyChar.ToString();

            // A typed "." is replaced by the first character of the culture's decimal separator.
            // In a culture using "," the key "." reaches the control as ",".
            if (keyInput.Equals(Keys.Delete) || keyInput.Equals(Keys.Decimal) || (keyInput.Equals(".") && decimalSeparator.Length > 0))
            {
                e.KeyChar = decimalSeparator[0];
                keyInput = e.KeyChar.ToString();
            }

            // Digits, backspace and Enter, plus an allowed separator or sign, all leave Handled
            // false, so the character reaches the text. The decimal separator counts only if
            // decimals are allowed and the text lacks one, the minus sign only if
            // allowNegativeSign is set, and the group separator always.
            if (Char.IsDigit(e.KeyChar))
            {
                // Digits are OK
            }
            else if ((keyInput.Equals(decimalSeparator) && allowDecimalSeparator && !this.Text.Contains(decimalSeparator))
                               || (keyInput.Equals(negativeSign) && allowNegativeSign) || keyInput.Equals(groupSeparator))
            {
                // Ignore; do nothing
                return;
            }
            else if (e.KeyChar == 8) // Backspace
            {
                // Ignore; do nothing
                return;
            }
            else if (e.KeyChar.Equals('\r')) // Enter
            {
                // Enter calls the validating handler with null arguments and the key is not marked
                // handled.
                this.OnValidating(this, null);
            }
            else
            {
                // Marking the event handled discards the character, e.g. a letter typed into the
                // box never appears.
                e.Handled = true;
            }

        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
    }
}
