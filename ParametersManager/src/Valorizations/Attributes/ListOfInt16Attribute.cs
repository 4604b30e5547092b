/*
 * Stores a parameter value that is a list of 16-bit signed integers; all list behaviour comes from
 * ListTemplateAttribute. This class builds one static converter, which every instance shares and
 * passes to the base constructor. The converter sets the "+", "{", "}" and "§" markers and turns
 * each item to and from invariant-culture text, so "{1§-2}" reads as [1,-2].
 */
namespace ParametersManager.Valorizations.Attributes {
  using System;
  using System.Globalization;
  using ParametersManager.Descriptors.DataTypes;
  using ParametersManager.Valorizations;
  using ParametersManager.Valorizations.Attributes.Ranges;
  using ParametersManager.Valorizations.Parameters;

  public sealed class ListOfInt16Attribute : ListTemplateAttribute<short> {
    public const string _ListAppendFormat = "+";
    public const string _ListStartFormat = "{";
    public const string _ListEndFormat = "}";
    public const string _ItemSeparator = "§";

    /// <summary>
    /// to manage indication that a value should be => on 2 bytes
    /// </summary>
    public ListOfInt16Attribute(IDataType type, string myId, bool asConstant, string initialValue)
      : base(_StringListConverter, type, myId, asConstant, initialValue) {
    }

    /// <summary>
    /// Reads "[-32768;32767]"; {0} receives the rejected item text, as in "abc should be a number
    /// in range [-32768;32767]."
    /// </summary>
    private static readonly string _ErrorMsgBadValue = "{0} should be a number in range [" + short.MinValue.ToString(CultureInfo.InvariantCulture) + ";" + short.MaxValue.ToString(CultureInfo.InvariantCulture) + "].";
    
    private static readonly Int16ListConverter _StringListConverter = new Int16ListConverter();
    private class Int16ListConverter : ListConverter {
      public Int16ListConverter() {
         ListStringFormatData = new ListStringFormatDataClass();
         ListStringFormatData.ListAppendFormat = ListOfInt16Attribute._ListAppendFormat;
         ListStringFormatData.ListStartFormat = ListOfInt16Attribute._ListStartFormat;
         ListStringFormatData.ListEndFormat = ListOfInt16Attribute._ListEndFormat;
         ListStringFormatData.ListItemSeparator = ListOfInt16Attribute._ItemSeparator;
      }

      public override string ConvertItemToString(short item) {
        return item.ToString(CultureInfo.InvariantCulture);
      }

      public override ConvertStringToItemResult ConvertStringToItem(string itemValue) {
        ConvertStringToItemResult result = new ConvertStringToItemResult();
        short tempValue;
        // TryParse uses the current culture and integer style, so spaces and a leading sign are
        // accepted; "40000" or an empty item fails, and that failure throws.
        result.IsValid = Int16.TryParse(itemValue, out tempValue);
        if (result.IsValid) {
          result.Item = tempValue;
        }
        else {
          throw new ArgumentException(String.Format(CultureInfo.InvariantCulture, ListOfInt16Attribute._ErrorMsgBadValue, itemValue));
        }
        return result;
      }
    }

    /// <summary>
    /// Parses in validity-test mode and returns false only when the braces are missing; a bad item
    /// such as "{1§x}" still throws ArgumentException.
    /// </summary>
    public static bool _CanParse(string value) {
      ListConverter.ListData listData = _StringListConverter.ConvertStringToListData(value, true);
      return listData.IsValid;
    }
  }
}
