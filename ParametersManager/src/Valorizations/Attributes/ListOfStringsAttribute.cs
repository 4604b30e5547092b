/*
 * Stores a parameter value that is a list of strings, in the same "{a§b}" text form as the numeric
 * lists. Its converter passes item text through unchanged, so every piece between separators, even
 * an empty one, is a valid item. An item cannot hold "§", because parsing splits the text there.
 * Range checking is overridden so that range values are treated as regular expressions rather than
 * compared directly.
 */
namespace ParametersManager.Valorizations.Attributes {
  using System;
  using System.Text.RegularExpressions;
  using ParametersManager.Descriptors.DataTypes;
  using ParametersManager.Valorizations;
  using ParametersManager.Valorizations.Attributes.Ranges;
  using ParametersManager.Valorizations.Parameters;
  
  public sealed class ListOfStringsAttribute : ListTemplateAttribute<string> {
    public const string _ListAppendFormat = "+";
    public const string _ListStartFormat = "{";
    public const string _ListEndFormat = "}";
    public const string _ItemSeparator = "§";

    public ListOfStringsAttribute(IDataType type, string myId, bool asConstant, string initialValue)
      : base(_StringListConverter, type, myId, asConstant, initialValue) {
    }

    private static readonly StringsListConverter _StringListConverter = new StringsListConverter();
    private class StringsListConverter : ListConverter {
      public StringsListConverter() {
         ListStringFormatData = new ListStringFormatDataClass();
         ListStringFormatData.ListAppendFormat = ListOfStringsAttribute._ListAppendFormat;
         ListStringFormatData.ListStartFormat = ListOfStringsAttribute._ListStartFormat;
         ListStringFormatData.ListEndFormat = ListOfStringsAttribute._ListEndFormat;
         ListStringFormatData.ListItemSeparator = ListOfStringsAttribute._ItemSeparator;
      }

      public override string ConvertItemToString(string item) {
        return item;
      }

      public override ConvertStringToItemResult ConvertStringToItem(string itemValue) {
        return new ConvertStringToItemResult(true, itemValue);
      }
    }

    /// <summary>
    /// With range checking on and a Range set, an item fails if any forbidden pattern matches.
    /// Otherwise it passes only if some allowed pattern matches, so an empty allowed set rejects
    /// every item.
    /// </summary>
    protected override bool IsInRange(string listItem) {
      bool result = true;
      if (RangeCheckRequired && Range != null) {
        // 1. test exclusions
        foreach (SetRange setRange in Range.ForbiddenValues) {
          foreach (string str in setRange.Values) {
            // Regex.Match is unanchored, so a pattern "ab" also matches "xaby".
            Regex regEx = new Regex(str);
            Match match = regEx.Match(listItem);
            if (match.Success) {
              result = false;
              break;
            }
          }
          if (!result) {
            break;
          }
        }
        if (result) {
          result = false;
          foreach (SetRange setRange in Range.AllowedValues) {
            foreach (string str in setRange.Values) {
              Regex regEx = new Regex(str);
              Match match = regEx.Match(listItem);
              if (match.Success) {
                result = true;
                break;
              }
            }
            if (result) {
              break;
            }
          }
        }
      }
      return result;
    }

    /// <summary>
    /// Every item converts successfully, so this only reports whether the text has its start and
    /// end markers.
    /// </summary>
    public static bool _CanParse(string value) {
      ListConverter.ListData listData = _StringListConverter.ConvertStringToListData(value, true);
      return listData.IsValid;
    }
  }
}
