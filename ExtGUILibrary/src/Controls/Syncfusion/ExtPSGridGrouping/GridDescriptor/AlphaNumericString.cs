using System;
using System.Collections.Generic;

namespace ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping.GridDescriptor
{
    /// <summary>
    /// One run of a string cut into digits and other characters, so that values sort in natural
    /// order: "Param2" before "Param10".
    /// </summary>
    public sealed class AlphaNumericString : IComparable<AlphaNumericString>
    {
        private AlphaNumericString(string value)
        {
            Value = value;
            IsNumeric = char.IsDigit(value[0]);
        }

        public string Value { get; private set; }

        public bool IsNumeric { get; private set; }

        /// <summary>
        /// Cuts a string into its runs of digits and of other characters, in order.
        /// </summary>
        public static AlphaNumericString[] Split(string value)
        {
            List<AlphaNumericString> runs = new List<AlphaNumericString>();
            int start = 0;
            for (int i = 1; i <= value.Length; i++)
            {
                if (i == value.Length || char.IsDigit(value[i]) != char.IsDigit(value[start]))
                {
                    runs.Add(new AlphaNumericString(value.Substring(start, i - start)));
                    start = i;
                }
            }
            return runs.ToArray();
        }

        /// <summary>
        /// Numbers compare by value and come before text; text compares without case.
        /// </summary>
        public int CompareTo(AlphaNumericString other)
        {
            if (IsNumeric && other.IsNumeric)
            {
                string x = Value.TrimStart('0');
                string y = other.Value.TrimStart('0');
                int result = x.Length.CompareTo(y.Length);
                return result != 0 ? result : string.CompareOrdinal(x, y);
            }
            if (IsNumeric != other.IsNumeric)
            {
                return IsNumeric ? -1 : 1;
            }
            return string.Compare(Value, other.Value, StringComparison.OrdinalIgnoreCase);
        }
    }
}
