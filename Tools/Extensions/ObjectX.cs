using System;
using System.Globalization;

namespace Tools.Extensions
{
    /// <summary>Reads untyped values that may be null: a null gives zero or an empty string.</summary>
    public static class ObjectX
    {
        /// <summary>Parse, Null As Zero.</summary>
        public static int ParseNaZ(object value)
        {
            return value == null ? 0 : Convert.ToInt32(value, CultureInfo.InvariantCulture);
        }

        /// <summary>Parse, Null As Empty.</summary>
        public static string ParseNaE(object value)
        {
            return value == null ? string.Empty : Convert.ToString(value, CultureInfo.InvariantCulture);
        }
    }
}
