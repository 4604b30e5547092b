/*
 * Holds a pair of doubles, X and Y, written as text in the form "(x;y)" with invariant-culture
 * numbers; its hexadecimal text wraps that same string. Writes to either half go through
 * ChangeXValue or ChangeYValue. These store under the instance lock, flag the nearest enclosing
 * parameter as modified and notify listeners, so setting a whole pair can raise two notifications.
 * Parsing comes in two forms: the instance parser throws on a bad number, while the static
 * TryParse fills a fresh pair and reports failure with false. The circular-queue attribute of
 * pairs uses TryParse and AsString to convert each of its items.
 */
namespace ParametersManager.Valorizations.Attributes {
   using System;
   using System.Globalization;
   using ParametersManager.Descriptors.DataTypes;
   using ParametersManager.Valorizations.Attributes.Ranges;
   using ParametersManager.Valorizations.Parameters;

   public class PairDoubleAttributeConstants {

      public const string StringHexadecimalFormat = "{0:x}";
   }

   /// <summary>
   /// Class used to store a pair of Double values (X and Y).
   /// </summary>
   public sealed class PairDoubleAttribute : Attribute {
      public PairDoubleAttribute(IDataType type,
                                 string myId,
                                 bool asConstant,
                                 string initialValue)
         : base(type, myId, asConstant, initialValue) {
         // Here RangeCheckRequired is whatever the base constructor left it as.
         if (RangeCheckRequired) valuesRange = new Range();
         // Initial text without the brackets leaves both halves at 0 without error; a malformed
         // number inside the brackets throws from the constructor.
         ChangeValueFromString(null, initialValue);
      }

      public PairDoubleAttribute(IDataType type,
                                 string myId,
                                 bool asConstant,
                                 string initialValue,
                                 bool rangeCheckRequired)
         : base(type, myId, asConstant, initialValue) {
         // Set before the range test, so the caller's choice decides whether a Range is created.
         RangeCheckRequired = rangeCheckRequired;
         if (RangeCheckRequired) valuesRange = new Range();
         ChangeValueFromString(null, initialValue);
      }

      public Double XValue {
         get {
            return InternalXValue;
         }

         set {
            ChangeXValue(null, value);
         }
      }

      public Double YValue {
         get {
            return InternalYValue;
         }

         set {
            ChangeYValue(null, value);
         }
      }

      private Double InternalXValue {
         get {
            lock (this) {
               return internalXValue;
            }
         }

         set {
            lock (this) {
               internalXValue = value;
            }
         }
      }

      private Double InternalYValue {
         get {
            lock (this) {
               return internalYValue;
            }
         }

         set {
            lock (this) {
               internalYValue = value;
            }
         }
      }

      private void ChangeXValue(object sender, Double newXValue) {
         // Only a real change flags the parameter and notifies; NaN always counts as a change.
         if (InternalXValue != newXValue) {
            InternalXValue = newXValue;
            // the input value has changed.
            // Do not change it on parent (which stores the Values) to avoid recursion.

            // This attribute is a sub attribut of another element ?
            IParameter parameter = Parent as IParameter;
            // Walks up from the direct parent to the first ancestor that is a parameter; a
            // free-standing pair flags nothing.
            IElement parent = Parent;
            while (parameter == null && parent != null) {
               parameter = parent as IParameter;
               parent = parent.Parent;
            }
            if (parameter != null) {
               //No control is done, the inputValue is the element of the real parameter stored into Value.
               parameter.IsModifiedFromDefault = true;
            }

            NotifyValueChanged(sender);
         }
      }
      private void ChangeYValue(object sender, Double newYValue) {
         // Same steps as ChangeXValue, applied to the Y half.
         if (InternalYValue != newYValue) {
            InternalYValue = newYValue;
            // the input value has changed.
            // Do not change it on parent (which stores the Values) to avoid recursion.

            // This attribute is a sub attribut of another element ?
            IParameter parameter = Parent as IParameter;
            IElement parent = Parent;
            while (parameter == null && parent != null) {
               parameter = parent as IParameter;
               parent = parent.Parent;
            }
            if (parameter != null) {
               //No control is done, the inputValue is the element of the real parameter stored into Value.
               parameter.IsModifiedFromDefault = true;
            }

            NotifyValueChanged(sender);
         }
      }

      public override string AsHexString() {
         // The hex form is built from the text form, so FromHexString must decode back to "(x;y)"
         // text for FromString to accept it.
         string str = AsString();
         return Utilities._ConvertToHexString(str);
      }

      public override string AsString() {
         PairStringFormatDataClass pairStringFormatData = new PairStringFormatDataClass();
         // Example: X 1.5 and Y -2 give "(1.5;-2)". A default format object is made on each call,
         // so the brackets and separator are always "(", ")" and ";".
         return pairStringFormatData.PairStartFormat
                + InternalXValue.ToString(CultureInfo.InvariantCulture)
                + pairStringFormatData.PairItemSeparator
                + InternalYValue.ToString(CultureInfo.InvariantCulture)
                + pairStringFormatData.PairEndFormat;
      }

      public override string ToString() {
         return AsString();
      }

      protected override bool From(object sender, object value) {
         bool result = false;
         // Only another PairDoubleAttribute is accepted; any other object, including a plain
         // double or a string, returns false and changes nothing. X and Y are copied one after the
         // other, each with its own notification.
         PairDoubleAttribute doubleValue = value as PairDoubleAttribute;
         if (doubleValue != null) {
            ChangeXValue(null, doubleValue.XValue);
            ChangeYValue(null, doubleValue.YValue);
            result = true;
         }

         return result;
      }

      protected override bool FromString(object sender, string value) {
         return ChangeValueFromString(sender, value);
      }

      private bool ChangeValueFromString(object sender, string value) {
         // read the format of the strings.
         // get the strings of elements to decode them
         string itemValue = value.Trim();
         int startFormatIndex = 0;
         PairStringFormatDataClass pairStringFormatData = new PairStringFormatDataClass();
         int compareStartFormat = string.Compare(pairStringFormatData.PairStartFormat, 0, itemValue, startFormatIndex, pairStringFormatData.PairStartFormat.Length);
         bool isValidEndFormat = itemValue.EndsWith(pairStringFormatData.PairEndFormat);
         if (compareStartFormat == 0 && isValidEndFormat) {
            // Drops one character from each end, so "(1.5;-2)" becomes "1.5;-2".
            string itemValueWithOutStartEndFormat = itemValue.Substring(startFormatIndex + 1, itemValue.Length - startFormatIndex - pairStringFormatData.PairStartFormat.Length - pairStringFormatData.PairEndFormat.Length);
            // Text such as "()" is refused and leaves both values unchanged.
            if (!string.IsNullOrEmpty(itemValueWithOutStartEndFormat)) {
               // Extract the two substrings of itemValue, without format.
               string value2Convert;
               int beginIndex = 0;
               // IndexOf returns -1 when the text has no ";", and the Substring call then throws
               // ArgumentOutOfRangeException; _CanParse turns that into false.
               int nextEndIndex = itemValueWithOutStartEndFormat.IndexOf(pairStringFormatData.PairItemSeparator, beginIndex);
               value2Convert = itemValueWithOutStartEndFormat.Substring(beginIndex, nextEndIndex - beginIndex);
               double itemValueOfElement;
               bool isValidElementValue = double.TryParse(value2Convert, NumberStyles.Any, CultureInfo.InvariantCulture, out itemValueOfElement);
               if (isValidElementValue) {
                  // X is stored before Y is parsed, so text with a valid X and a bad Y throws
                  // after X has already changed and notified.
                  ChangeXValue(sender, itemValueOfElement);
               } else {
                  throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "error conversion from string in Point2DDoubleAttributes ", new object[] { }));
               }
               // Everything after the first separator is taken as Y, so "(1;2;3)" gives "2;3",
               // which fails to parse and throws.
               value2Convert = itemValueWithOutStartEndFormat.Substring(nextEndIndex + pairStringFormatData.PairItemSeparator.Length);
               isValidElementValue = double.TryParse(value2Convert, NumberStyles.Any, CultureInfo.InvariantCulture, out itemValueOfElement);
               if (isValidElementValue) {
                  ChangeYValue(sender, itemValueOfElement);
               } else {
                  throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "error conversion from string in Point2DDoubleAttributes ", new object[] { }));
               }
               return true;
            }
         }
         // Returns false when the brackets are missing or empty and nothing was changed.
         return false;
      }

      /// <summary>
      /// Returns true only for bracketed text that holds a separator and two numbers; any exception
      /// from parsing becomes false, as does text without brackets or the empty "()".
      /// </summary>
      public bool _CanParse(string value) {
         bool valid = true;
         try {
            // This parses into a fresh pair, as TryParse does, so a test leaves this pair as it is.
            valid = new PairDoubleAttribute(new PairDoubleType(), "", false, "(0;0)").ChangeValueFromString(null, value);
         } catch (Exception) {
            return false;
         }
         return valid;
      }

      protected override bool FromHexString(object sender, string value) {
         // Decodes the hex back to text and passes it to the normal string parser, so it succeeds,
         // fails and throws just as FromString does.
         string text = Utilities._ConvertFromHexString(value);
         return FromString(sender, text);
      }

      public override object AsObject() {
         return this;
      }

      #region private members

      /// <summary>
      /// Each new instance holds "(", ")" and ";". The copy constructor takes another instance's
      /// values, but every method of the pair creates a default instance, so the format never
      /// varies.
      /// </summary>
      public class PairStringFormatDataClass {
         private string pairStartFormat;
         private string pairEndFormat;
         private string pairItemSeparator;
         public string PairStartFormat {
            get { return pairStartFormat; }
            set { pairStartFormat = value; }
         }
         public string PairEndFormat {
            get { return pairEndFormat; }
            set { pairEndFormat = value; }
         }
         public string PairItemSeparator {
            get { return pairItemSeparator; }
            set { pairItemSeparator = value; }
         }
         public PairStringFormatDataClass() {
            pairStartFormat = "(";
            pairEndFormat = ")";
            pairItemSeparator = ";";
         }
         public PairStringFormatDataClass(PairStringFormatDataClass sourceData) {
            pairStartFormat = sourceData.pairStartFormat;
            pairEndFormat = sourceData.pairEndFormat;
            pairItemSeparator = sourceData.pairItemSeparator;
         }
      }
      /// <summary>
      /// Holds the answer of ConvertStringToItem: IsValid tells whether Item carries a parsed
      /// number.
      /// </summary>
      public class ConvertStringToItemResult {
         private double item;
         private bool isValid = false;
         public ConvertStringToItemResult() {

         }
         public ConvertStringToItemResult(bool myIsValid, double myItem) {
            isValid = myIsValid;
            item = myItem;
         }
         public bool IsValid {
            get { return isValid; }
            set { isValid = value; }
         }

         public double Item {
            get { return item; }
            set { item = value; }
         }
      }

      /// <summary>
      /// Parses one number in invariant culture; failure throws instead of returning an invalid
      /// result, so every result this method returns has IsValid set to true.
      /// </summary>
      public ConvertStringToItemResult ConvertStringToItem(string itemValue) {

         ConvertStringToItemResult result = new ConvertStringToItemResult();

         double item;
         result.IsValid = double.TryParse(itemValue, NumberStyles.Any, CultureInfo.InvariantCulture, out item);
         if (result.IsValid) {
            result.Item = item;
         } else {
            throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "error Point2DDoubleAttribute : bad string format to convert : \"{0}\"", itemValue));
         }

         return result;
      }

      public static bool TryParse(string itemValue, out PairDoubleAttribute pairDoubleValue) {
         // The out pair is always a fresh (0;0) object, so on failure the caller still gets a
         // non-null pair holding zeros.
         pairDoubleValue = new PairDoubleAttribute(new PairDoubleType(), "", false, "(0;0)");
         bool result = true;
         // read the format of the strings.
         // get the strings of elements to decode them
         string itemValueWork = itemValue.Trim();
         int startFormatIndex = 0;
         PairStringFormatDataClass pairStringFormatData = new PairStringFormatDataClass();
         int compareStartFormat = string.Compare(pairStringFormatData.PairStartFormat, 0, itemValueWork, startFormatIndex, pairStringFormatData.PairStartFormat.Length);
         result = itemValueWork.EndsWith(pairStringFormatData.PairEndFormat);
         if (compareStartFormat == 0 && result) {
            string itemValueWithOutStartEndFormat = itemValueWork.Substring(startFormatIndex + 1, itemValueWork.Length - startFormatIndex - pairStringFormatData.PairStartFormat.Length - pairStringFormatData.PairEndFormat.Length);
            result = !string.IsNullOrEmpty(itemValueWithOutStartEndFormat);
            if (result) {
               // Extract the two substrings of itemValue, without format.
               string value2Convert;
               int beginIndex = 0;
               int nextEndIndex = itemValueWithOutStartEndFormat.IndexOf(pairStringFormatData.PairItemSeparator, beginIndex);
               double xValueOfElement = 0.0;
               double yValueOfElement = 0.0;
               // A missing separator gives false here rather than an exception.
               result = nextEndIndex >= 0;
               if (result) {
                  value2Convert = itemValueWithOutStartEndFormat.Substring(beginIndex, nextEndIndex - beginIndex);
                  result = double.TryParse(value2Convert, NumberStyles.Any, CultureInfo.InvariantCulture, out xValueOfElement);
               }
               if (result) {
                  value2Convert = itemValueWithOutStartEndFormat.Substring(nextEndIndex + pairStringFormatData.PairItemSeparator.Length);
                  result = double.TryParse(value2Convert, NumberStyles.Any, CultureInfo.InvariantCulture, out yValueOfElement);
               }
               // Both halves are stored only after both have parsed, so a failure never leaves a
               // half-filled pair. Example: " ( 1e3 ; 4 ) " trims to "( 1e3 ; 4 )", and
               // NumberStyles.Any accepts the inner spaces and the exponent, giving X 1000 and Y
               // 4.
               if (result) {
                  pairDoubleValue.ChangeXValue(null, xValueOfElement);
                  pairDoubleValue.ChangeYValue(null, yValueOfElement);
               }
            }
         }
         return result;
      }

      #endregion private members

      /// <summary>
      /// Backing fields for the two halves; the lock in InternalXValue and InternalYValue guards
      /// them.
      /// </summary>
      private double internalXValue;
      private double internalYValue;

      /// <summary>
      /// Clears the limits of this values when a range check is required.
      /// </summary>
      /// <param name="newRange"></param>
      public override void UpdateRange(string newRange) {
         // Empties the range created in the constructor; a pair built without range checking has
         // no range and is left alone.
         if (RangeCheckRequired && valuesRange != null) valuesRange.Clear();
      }

   }
}
