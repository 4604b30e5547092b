/*
 * Restricts a PSText text box to numbers of one chosen type. Key presses are filtered against the
 * current culture's separators and the flags that NumericType sets. Validation parses the text,
 * clamps it to the type's range, rewrites it, and then notifies the handler. NumericType drives
 * the other state: the range, the separator and sign flags, and the attribute type of the PSText
 * model. GetPropertyValue returns the text parsed as that type, so when it is read the text must
 * be in a form the type accepts.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Globalization;
using GUILibrary.Common;
using GUILibrary.Controls.WindowsForms;

namespace GUILibrary.Controls.WindowsForms
{
    public class PSNumericTextBox : PSTextBox
    {
        private NumericDataTypes numericType;
        protected decimal minValue;
        protected decimal maxValue;
        /// <summary>
        /// The last validated value, boxed as a decimal, a double or the int 0 depending on how
        /// OnValidating parsed the text. Its ToString becomes the new text.
        /// </summary>
        protected Object value;
        private bool allowSpace = false;
        private bool allowDecimalSeparator = false;
        private bool allowNegativeSign = true;
        /// <summary>
        /// Starts as Int16: the range is -32768 to 32767, the negative sign is allowed and the
        /// decimal separator is refused, matching the Int16 case of NumericType.
        /// </summary>
        public PSNumericTextBox()
        {
            Text = "0";
            // Assigns the field directly, so the PSText attribute type stays unset until
            // NumericType is assigned through the property.
            numericType = NumericDataTypes.Int16;
            minValue = new decimal(Int16.MinValue);
            maxValue = new decimal(Int16.MaxValue);
            Refresh();
        }   
        
        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            // Runs the standard KeyPress handling through TextBox's own OnKeyPress and skips
            // PSTextBox's override. This way Enter validates only once, from the branch below.
            BaseKeyPress(e);
            NumberFormatInfo numberFormatInfo = CultureInfo.CurrentCulture.NumberFormat;
            string decimalSeparator = numberFormatInfo.NumberDecimalSeparator;
            string groupSeparator = numberFormatInfo.NumberGroupSeparator;
            string negativeSeparator = numberFormatInfo.NegativeSign;
            String keyInput = e.KeyChar.ToString();
            // Because && binds tighter than ||, a typed "." is replaced only when the culture has
            // a decimal separator. For example, in a culture that uses ",", typing "." inserts
            // ",".
            if (keyInput.Equals(Keys.Delete) || keyInput.Equals(Keys.Decimal) || keyInput.Equals(".") && decimalSeparator.Length > 0)
            {
                e.KeyChar = decimalSeparator[0];
                keyInput = e.KeyChar.ToString();
            }
            // Accepted keys pass through untouched, and every other key is dropped by setting
            // e.Handled. The decimal separator is accepted only when allowed and not yet in the
            // text. The negative sign is accepted only when allowed and the caret is at position
            // 0. The group separator is always accepted. Enter runs validation and is not marked
            // handled.
            if (Char.IsDigit(e.KeyChar))
            {
                // Digits are OK
            }
            else if (keyInput.Equals(decimalSeparator) && allowDecimalSeparator && !Text.Contains(decimalSeparator)
                || (keyInput.Equals(negativeSeparator) && allowNegativeSign && SelectionStart==0 ) || keyInput.Equals(groupSeparator))
            {
                // Decimal separator is OK
            }
            else if (e.KeyChar == '\b')
            {
                // Backspace key is OK
            }
            else if (allowSpace && e.KeyChar == ' ')
            {
                // Space key is OK
            }
            else if (e.KeyChar.Equals('\r'))
            {
                // Auto-validation sample by calling overrided methodbase.OnValidating                                
                OnValidating(this, null);
            }
            else 
            {            
                // If we got this far, discard the key press event            
                e.Handled = true;            
            }
        }
        
        /// <summary>
        /// Setting the type also resets AllowDecimalSeparator and AllowNegativeSign, so custom
        /// flags must be set after it. The attribute type stored is the enum name, such as
        /// "UInt32".
        /// </summary>
        [Category("PSSettings"),Description("Specify the type of the TexBox")]
        public NumericDataTypes NumericType
        {
            get
            {
                return this.numericType;
            }
            set
            {
                this.numericType = value;
                propertiesList[_PSTEXT_PROPERTY_NAME].AttributeType = numericType.ToString();             
                switch (numericType)
                {
                    case NumericDataTypes.Decimal:
                        // Decimal and Double both use the full decimal range as their bounds.
                        minValue = decimal.MinValue;
                        maxValue = decimal.MaxValue;
                        this.AllowDecimalSeparator = true;
                        AllowNegativeSign=true;
                        break;
                    case NumericDataTypes.Int16:
                        minValue = new decimal(Int16.MinValue);
                        maxValue = new decimal(Int16.MaxValue);
                        this.AllowDecimalSeparator = false;
                        this.AllowNegativeSign=true;
                        break;
                    case NumericDataTypes.UInt16:
                        // Unsigned types refuse the minus key and have a lower bound of 0.
                        minValue = new decimal(UInt16.MinValue);
                        maxValue = new decimal(UInt16.MaxValue);
                        this.AllowDecimalSeparator = false;
                        this.AllowNegativeSign = false;
                        break;
                    case NumericDataTypes.Int32:
                        minValue = new decimal(Int32.MinValue);
                        maxValue = new decimal(Int32.MaxValue);
                        this.AllowDecimalSeparator = false;
                        this.AllowNegativeSign = true;
                        break;
                    case NumericDataTypes.UInt32:
                        minValue = new decimal(UInt32.MinValue);
                        maxValue = new decimal(UInt32.MaxValue);
                        this.AllowDecimalSeparator = false;
                        this.AllowNegativeSign = false;
                        break;
                    case NumericDataTypes.Double:
                        minValue = decimal.MinValue;
                        maxValue = decimal.MaxValue;
                        this.AllowDecimalSeparator = true;
                        this.AllowNegativeSign = true;
                        break;
                }
            }
        }

        public int IntValue
        {
            // int.Parse throws a FormatException when the text is not an integer, for example when
            // it is empty or reads "1.5".
            get { return int.Parse(this.Text); }
        }

        public decimal DecimalValue
        {
            // decimal.Parse also throws on text that does not parse, and it does not accept
            // exponent notation.
            get { return decimal.Parse(this.Text); }
        }

        /// <summary>
        /// Read by OnKeyPress to let the space key through.
        /// </summary>
        public bool AllowSpace
        {
            get
            {
                return this.allowSpace;
            }
            set
            {
                this.allowSpace = value;
            }
        }

        public bool AllowDecimalSeparator
        {
            get
            {
                return this.allowDecimalSeparator;
            }

            set
            {
                this.allowDecimalSeparator = value;
            }
        }

        public bool AllowNegativeSign
        {
            get
            {
                return this.allowNegativeSign;
            }

            set
            {
                this.allowNegativeSign = value;
            }
        }

        /// <summary>
        /// Runs on the Validating event wired in PSTextBox, and from Enter in OnKeyPress, where e
        /// is null; e is never read here.
        /// </summary>
        protected override void OnValidating(Object sender, CancelEventArgs e)
        {
            decimal value;
            double doubleValue;
            bool parsed;            
            if (this.numericType != NumericDataTypes.Double)
            {
                // Clamping example for Int16: "40000" parses to 40000, which is above maxValue
                // 32767, so the text becomes "32767"; likewise "-40000" becomes "-32768".
                parsed = decimal.TryParse(this.Text, out value);
                if (parsed)
                {
                    this.value = value;                                        
                    if (value<minValue)
                            this.value = minValue;
                    if (value>maxValue)
                        this.value = maxValue;                    
                }
                        
            }
            else
            {
                // Double text is parsed as double, so validation keeps values such as "1e5" that
                // the decimal path would reject.
                parsed = double.TryParse(this.Text, out doubleValue);
                if (parsed)
                {
                    this.value = doubleValue;
                    if (doubleValue < double.MinValue)
                        this.value = minValue;
                    if (doubleValue > double.MaxValue)
                        this.value = maxValue;                    
                }
                    
            }
            // Text that does not parse at all, including empty text, is reset to 0.
            if (!parsed)
            {
                this.value = 0; 
            }
            // The text is rewritten in the value's own current-culture format before the handler
            // is told, so the handler sees the cleaned value.
            this.Text = this.value.ToString();
            Refresh();           
            NotifyOnTextChanged();
        }

        /// <summary>
        /// Names other than PSText return null. Parse throws when the text does not fit the type,
        /// for example "-5" for UInt16 or "70000" for Int16.
        /// </summary>
        public override object GetPropertyValue(string propertyName)
        {
            Object obj = null;
            if (propertyName == _PSTEXT_PROPERTY_NAME)
            {
                switch (numericType)
                {
                    case NumericDataTypes.Decimal:                        
                        obj = decimal.Parse(this.Text);
                        break;
                    case NumericDataTypes.Int16:
                        obj = Int16.Parse(this.Text);
                        break;
                    case NumericDataTypes.UInt16:
                        obj = UInt16.Parse(this.Text);
                        break;
                    case NumericDataTypes.Int32:
                        obj = Int32.Parse(this.Text);
                        break;
                    case NumericDataTypes.UInt32:
                        obj = UInt32.Parse(this.Text);
                        break;
                    case NumericDataTypes.Double:
                        // Double is returned as a double, so exponent notation parses.
                        obj = double.Parse(this.Text);
                        break;
                }
            }
            return obj;
        }
    }
}
