/*
 * Shared constants: a two-digit uppercase hex format and a match-anything regular expression.
 */
namespace ParametersManager.Valorizations.Attributes {
  public class StringAttributeConstants {
    public const string StringHexadecimalFormat = "X2";
    
    public const string completeRangeRegExpString = ".*";
  }
}
