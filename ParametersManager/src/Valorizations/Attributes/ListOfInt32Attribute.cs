/*
 * Stores a parameter value that is a list of 32-bit signed integers, with storage, editing and
 * change handling inherited from ListTemplateAttribute. One static converter is shared by all
 * instances and handed to the base constructor. It fixes the list markers and writes and reads
 * each item as invariant-culture digits, so [7,-8] prints as "{7§-8}".
 */
namespace ParametersManager.Valorizations.Attributes {
  using System;
  using System.Globalization;
  using ParametersManager.Descriptors.DataTypes;
  using ParametersManager.Valorizations;
  using ParametersManager.Valorizations.Attributes.Ranges;
  using ParametersManager.Valorizations.Parameters;

  public sealed class ListOfInt32Attribute : ListTemplateAttribute<int> {
    public const string _ListAppendFormat = "+";
    public const string _ListStartFormat = "{";
    public const string _ListEndFormat = "}";
    public const string _ItemSeparator = "§";

    /// <summary>
    /// to manage indication that a value should be => on 4 bytes
    /// </summary>
    public ListOfInt32Attribute(IDataType type, string myId, bool asConstant, string initialValue)
      : base(_StringListConverter, type, myId, asConstant, initialValue) {
    }

    /// <summary>
    /// Reads "[-2147483648;2147483647]"; {0} takes the item text that failed to parse.
    /// </summary>
    private static readonly string _ErrorMsgBadValue = "{0} should be a number in range [" + int.MinValue.ToString(CultureInfo.InvariantCulture) + ";" + int.MaxValue.ToString(CultureInfo.InvariantCulture) + "].";
    
    private static readonly Int32ListConverter _StringListConverter = new Int32ListConverter();
    private class Int32ListConverter : ListConverter {
      public Int32ListConverter() {
         ListStringFormatData = new ListStringFormatDataClass();
         ListStringFormatData.ListAppendFormat = ListOfInt32Attribute._ListAppendFormat;
         ListStringFormatData.ListStartFormat = ListOfInt32Attribute._ListStartFormat;
         ListStringFormatData.ListEndFormat = ListOfInt32Attribute._ListEndFormat;
         ListStringFormatData.ListItemSeparator = ListOfInt32Attribute._ItemSeparator;
      }

      public override string ConvertItemToString(int item) {
        return item.ToString(CultureInfo.InvariantCulture);
      }

      public override ConvertStringToItemResult ConvertStringToItem(string itemValue) {
        ConvertStringToItemResult result = new ConvertStringToItemResult();
        int tempValue;
        // TryParse follows the current culture's integer rules, so " 5" and "-5" pass while
        // "3000000000" or an empty item fails; a failure throws rather than returning IsValid
        // false.
        result.IsValid = Int32.TryParse(itemValue, out tempValue);
        if (result.IsValid) {
          result.Item = tempValue;
        }
        else {
          throw new ArgumentException(String.Format(CultureInfo.InvariantCulture, ListOfInt32Attribute._ErrorMsgBadValue, itemValue));
        }
        return result;
      }
    }

    /// <summary>
    /// Parses in validity-test mode: it returns false for text without its braces, but an
    /// unparsable item inside them still throws.
    /// </summary>
    public static bool _CanParse(string value) {
      ListConverter.ListData listData = _StringListConverter.ConvertStringToListData(value, true);
      return listData.IsValid;
    }
  }
}
