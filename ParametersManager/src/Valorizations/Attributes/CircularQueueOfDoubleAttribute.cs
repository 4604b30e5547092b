namespace ParametersManager.Valorizations.Attributes {
   using System;
   using System.Globalization;
   using ParametersManager.Descriptors.DataTypes;
   using ParametersManager.Valorizations.Attributes.Ranges;

   /// <summary>
   /// Class used to store a queue of fix size.
   /// The values stored are simple Double.
   /// Here the values are accepted in the range [double.MinValue, double.MaxValue] , defined in _ErrorMsgBadValue.
   /// </summary>
   public sealed class CircularQueueOfDoubleAttribute : CircularQueueTemplateAttribute<Double> {
      public const string _CircularQueueAppendFormat = "+";
      public const string _CircularQueueStartFormat = "{";
      public const string _CircularQueueEndFormat = "}";
      public const string _ItemSeparator = "§";

      public CircularQueueOfDoubleAttribute(IDataType type,
                                            string myId,
                                            bool asConstant,
                                            string initialValue)
         : base(_StringCircularQueueConverter, type, myId, asConstant, initialValue) {
         // The base constructor receives the static converter, so the initial text is parsed here
         // once the fields of this class exist.
         ChangeValueFromString(this, initialValue);
      }

      public override object AsObject() {
         return this;
      }

      /// <summary>
      /// Tests whether the string is a valid circular queue of doubles.
      /// </summary>
      /// <param name="value">Value to be tested.</param>
      /// <returns>true if it's valid string for this attribut</returns>
      public static bool _CanParse(string value) {
         // The second argument is passed as true for a validity test only; the result reports
         // validity rather than the converter throwing on a bad item.
         CircularQueueConverter.CircularQueueData circularQueueData = _StringCircularQueueConverter.ConvertStringToCircularQueueData(value, true);
         return circularQueueData.IsValid;
      }

      #region private members
      /// <summary>
      /// Built once per type load; {0} is left in place and filled with the offending item text
      /// when a parse fails.
      /// </summary>
      private static readonly string _ErrorMsgBadValue = "{0} should be a number in range [" + string.Format(CultureInfo.InvariantCulture, "{0:E}", Double.MinValue)
                                                         + ";" + string.Format(CultureInfo.InvariantCulture, "{0:E}", Double.MaxValue) + "].";

      /// <summary>
      /// Shared by every instance and by _CanParse, so it must hold no per-queue state.
      /// </summary>
      private static readonly CircularQueueOfDoubleConverter _StringCircularQueueConverter = new CircularQueueOfDoubleConverter();

      /// <summary>
      /// A double has a string format.
      /// </summary>
      private class CircularQueueOfDoubleConverter : CircularQueueConverter {
         public CircularQueueOfDoubleConverter() {
            // The format object is created before its fields are set; the base converter reads
            // these markers to split and join the queue text.
            CircularQueueStringFormatData = new CircularQueueStringFormatDataClass();

            // For double, no specific string format, use default
            CircularQueueStringFormatData.CircularQueueAppendFormat = CircularQueueOfDoubleAttribute._CircularQueueAppendFormat;
            CircularQueueStringFormatData.CircularQueueStartFormat = CircularQueueOfDoubleAttribute._CircularQueueStartFormat;
            CircularQueueStringFormatData.CircularQueueEndFormat = CircularQueueOfDoubleAttribute._CircularQueueEndFormat;
            CircularQueueStringFormatData.CircularQueueItemSeparator = CircularQueueOfDoubleAttribute._ItemSeparator;
         }

         /// <summary>
         /// Convertit l'item à une suite de caractères.
         /// </summary>
         /// <param name="item">item à convertir</param>
         /// <returns>la suite de caractère de l'item</returns>
         public override string ConvertItemToString(double item) {
            // Invariant culture keeps the decimal point as '.', so the text reads back the same on
            // any machine locale.
            return item.ToString(CultureInfo.InvariantCulture);
         }

         /// <summary>
         /// Convertit la suite de caractère à un item.
         /// </summary>
         /// <param name="itemValue">suite de caractère à convertir</param>
         /// <returns>résultat de la conversion</returns>
         public override ConvertStringToItemResult ConvertStringToItem(string itemValue) {
            ConvertStringToItemResult result = new ConvertStringToItemResult();

            double item;
            // NumberStyles.Any accepts signs, exponents, thousands separators and currency
            // symbols, so "1,000" parses as 1000.
            result.IsValid = Double.TryParse(itemValue, NumberStyles.Any, CultureInfo.InvariantCulture, out item);
            if (result.IsValid) {
               result.Item = item;
            } else {
               // An unparsable item throws instead of returning IsValid false, so callers see an
               // exception with the offending text.
               throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, _ErrorMsgBadValue, itemValue));
            }

            return result;
         }
      }
      #endregion private members
   }
}
