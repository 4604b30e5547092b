namespace ParametersManager.Valorizations.Attributes {
   using System;
   using System.Globalization;
   using ParametersManager.Descriptors.DataTypes;
   using ParametersManager.Valorizations.Attributes.Ranges;

   /// <summary>
   /// Class used to store a queue of fix size.
   /// The values stored are PairD
   /// Here the values are accepted in the range [double.MinValue, double.MaxValue] , defined in _ErrorMsgBadValue.
   /// </summary>
   public sealed class CircularQueueOfPairDoubleAttribute : CircularQueueTemplateAttribute<PairDoubleAttribute> {
      public CircularQueueOfPairDoubleAttribute(IDataType type,
                                                string myId,
                                                bool asConstant,
                                                string initialValue)
         : base(_StringCircularQueueConverter, type, myId, asConstant, initialValue) {
         // This instance gets its own converter, replacing the shared static one handed to the
         // base constructor, before the initial text is parsed.
         MyCircularQueueConverter = new CircularQueueOfPairDoubleConverter();
         ChangeValueFromString(this, initialValue);
      }

      public override object AsObject() {
         // Unlike the double queue, this type returns null here rather than itself.
         return null;
      }

      /// <summary>
      /// Tests whether the string is a valid circular queue of pairs of doubles.
      /// </summary>
      /// <param name="value">Value to be tested.</param>
      /// <returns>true if it's valid string for this attribute</returns>
      public static bool _CanParse(string value) {
         // Validation goes through the shared static converter, so no attribute instance is
         // needed.
         CircularQueueConverter.CircularQueueData circularQueueData = _StringCircularQueueConverter.ConvertStringToCircularQueueData(value, true);
         return circularQueueData.IsValid;
      }

      #region private members
      /// <summary>
      /// {0} is filled with the item text; the message names the pair format and the double range
      /// of each half.
      /// </summary>
      private static readonly string _ErrorMsgBadValue = "{0} should be a PairDoubleAttribut (value of pair in range [" + string.Format(CultureInfo.InvariantCulture, "{0:E}", Double.MinValue)
                                                         + ";" + string.Format(CultureInfo.InvariantCulture, "{0:E}", Double.MaxValue) + "].";

      private static readonly CircularQueueOfPairDoubleConverter _StringCircularQueueConverter = new CircularQueueOfPairDoubleConverter();
      #endregion private members
      public const string _CircularQueueAppendFormat = "+";
      public const string _CircularQueueStartFormat = "{";
      public const string _CircularQueueEndFormat = "}";
      public const string _ItemSeparator = "§";
      internal const string _CircularQueueMaxSizeStart = "[";
      internal const string _CircularQueueQueueMaxSizeEnd = "]";

      /// <summary>
      /// Items are pairs written as "(x;y)", so the queue separator "§" must not be ";" or the pair
      /// separator would split items.
      /// </summary>
      public class CircularQueueOfPairDoubleConverter : CircularQueueConverter {
         public CircularQueueOfPairDoubleConverter() {
            CircularQueueStringFormatData = new CircularQueueStringFormatDataClass();

            // For double, no specific string format, use default
            CircularQueueStringFormatData.CircularQueueAppendFormat = CircularQueueOfPairDoubleAttribute._CircularQueueAppendFormat;
            CircularQueueStringFormatData.CircularQueueStartFormat = CircularQueueOfPairDoubleAttribute._CircularQueueStartFormat;
            CircularQueueStringFormatData.CircularQueueEndFormat = CircularQueueOfPairDoubleAttribute._CircularQueueEndFormat;
            CircularQueueStringFormatData.CircularQueueItemSeparator = CircularQueueOfPairDoubleAttribute._ItemSeparator;
         }

         /// <summary>
         /// Convertit l'item à une suite de caractères.
         /// </summary>
         /// <param name="item">item à convertir</param>
         /// <returns>la suite de caractère de l'item</returns>
         public override string ConvertItemToString(PairDoubleAttribute item) {
            // Each item serialises as "(x;y)" with invariant culture, as produced by
            // PairDoubleAttribute.AsString.
            return item.AsString();
         }

         /// <summary>
         /// Convertit la suite de caractère à un item.
         /// </summary>
         /// <param name="itemValue">suite de caractère à convertir</param>
         /// <returns>résultat de la conversion</returns>
         public override ConvertStringToItemResult ConvertStringToItem(string itemValue) {
            ConvertStringToItemResult result = new ConvertStringToItemResult();
            // This placeholder is replaced by the out argument of TryParse; range checking is off
            // for it.
            PairDoubleAttribute item = new PairDoubleAttribute(new PairDoubleType(), "", false, "(0;0)", false);
            // A bad item yields IsValid false with no exception, unlike the double queue
            // converter.
            result.IsValid = PairDoubleAttribute.TryParse(itemValue, out item);
            if (result.IsValid) {
               result.Item = item;
            }

            return result;
         }
      }
   }
}
