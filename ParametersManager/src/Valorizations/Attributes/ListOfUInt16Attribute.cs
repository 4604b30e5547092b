/*
 * Stores a parameter value that is a list of unsigned 16-bit integers, relying on
 * ListTemplateAttribute for everything except item conversion. The single static converter, shared
 * by all instances, sets the list markers and converts items with the invariant culture. For
 * example, "{0§65535}" reads as [0,65535].
 */
namespace ParametersManager.Valorizations.Attributes {
  using System;
  using System.Globalization;
  using ParametersManager.Descriptors.DataTypes;
  using ParametersManager.Valorizations;
  using ParametersManager.Valorizations.Attributes.Ranges;
  using ParametersManager.Valorizations.Parameters;

  public sealed class ListOfUInt16Attribute : ListTemplateAttribute<ushort> {
    public const string _ListAppendFormat = "+";
    public const string _ListStartFormat = "{";
    public const string _ListEndFormat = "}";
    public const string _ItemSeparator = "§";

    /// <summary>
    /// to manage indication that a value should be => on 2 bytes
    /// </summary>
    public ListOfUInt16Attribute(IDataType type, string myId, bool asConstant, string initialValue)
      : base(_StringListConverter, type, myId, asConstant, initialValue) {
    }

    /// <summary>
    /// Reads "[0;65535]"; {0} is filled with the item that could not be parsed.
    /// </summary>
    private static readonly string _ErrorMsgBadValue = "{0} should be a number in range [" + ushort.MinValue.ToString(CultureInfo.InvariantCulture) + ";" + ushort.MaxValue.ToString(CultureInfo.InvariantCulture) + "].";
    
    private static readonly UInt16ListConverter _StringListConverter = new UInt16ListConverter();
    private class UInt16ListConverter : ListConverter {
      public UInt16ListConverter() {
         ListStringFormatData = new ListStringFormatDataClass();
         ListStringFormatData.ListAppendFormat = ListOfUInt16Attribute._ListAppendFormat;
         ListStringFormatData.ListStartFormat = ListOfUInt16Attribute._ListStartFormat;
         ListStringFormatData.ListEndFormat = ListOfUInt16Attribute._ListEndFormat;
         ListStringFormatData.ListItemSeparator = ListOfUInt16Attribute._ItemSeparator;
      }

      public override string ConvertItemToString(ushort item) {
        return item.ToString(CultureInfo.InvariantCulture);
      }

      public override ConvertStringToItemResult ConvertStringToItem(string itemValue) {
        ConvertStringToItemResult result = new ConvertStringToItemResult();
        ushort tempValue;
        // Under the current culture's integer rules, surrounding spaces are allowed while "-1",
        // "65536" or an empty item fail; any failure throws ArgumentException.
        result.IsValid = UInt16.TryParse(itemValue, out tempValue);
        if (result.IsValid) {
          result.Item = tempValue;
        }
        else {
          throw new ArgumentException(String.Format(CultureInfo.InvariantCulture, ListOfUInt16Attribute._ErrorMsgBadValue, itemValue));
        }
        return result;
      }
    }

    /// <summary>
    /// Parses in validity-test mode, returning false only when the braces are missing; a bad item
    /// such as "{1§-1}" throws instead.
    /// </summary>
    public static bool _CanParse(string value) {
      ListConverter.ListData listData = _StringListConverter.ConvertStringToListData(value, true);
      return listData.IsValid;
    }
  }
}
