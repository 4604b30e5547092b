namespace GUILibrary.Common
{
    /// <summary>
    /// Numeric type edited by PSNumericTextBox and PSSpinEdit; it sets the accepted range and keys.
    /// </summary>
    public enum NumericDataTypes
    {
        Decimal,
        Int16,
        UInt16,
        Int32,
        UInt32,
        Double
    }
}
