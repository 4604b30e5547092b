using System;
using System.Text;

namespace ParametersManager
{
    /// <summary>
    /// Converts between text and a hexadecimal form built from the UTF-16 little-endian bytes of
    /// the text, two uppercase digits per byte.
    /// </summary>
    public static class Utilities
    {
        #region members 
        private const string _StringHexadecimalFormat = "X2";
        private const int _HexStringConversionStringMinLength = 256;
        #endregion

        #region accessors

        /// <summary>
        /// Converts a value to its representation with hexadecimal characters
        /// </summary>
        /// <param name="standardValue">The value to convert</param>
        /// <returns>the value converted to in hexadecimal format</returns>
        public static string _ConvertToHexString( string standardValue )
        {
			byte[] contentBytes;
			StringBuilder hexString = new StringBuilder(_HexStringConversionStringMinLength);
			// Each character gives two bytes, so "A" becomes "4100"; a null input throws here.
			contentBytes = Encoding.Unicode.GetBytes(standardValue);
			foreach (byte b in contentBytes)
			{
				hexString.Append(b.ToString(_StringHexadecimalFormat, System.Globalization.CultureInfo.InvariantCulture));
				
			}
			return hexString.ToString();            
        }

        /// <summary>
        /// Converts a value from its representation with hexadecimal characters
        /// </summary>
        /// <param name="hexadecimalValue">The value to convert</param>
        /// <returns>the converted value</returns>
        public static string _ConvertFromHexString(string hexadecimalValue)
        {
            string valueFromHex = string.Empty;
            if (hexadecimalValue != null)
            {
                // An odd-length input drops its last digit, since the loop reads whole pairs only.
                byte[] valuesByte = new byte[hexadecimalValue.Length / 2];
                //16 car = 8 bytes
                for (int i = 0, j = 0; i < hexadecimalValue.Length - 1; i += 2)
                {
                    valuesByte[j] = Convert.ToByte(hexadecimalValue.Substring(i, 2), 16);
                    j++;
                }
                // Decoding must use the same Unicode encoding as the conversion to hex, or the
                // text will not round-trip.
                valueFromHex=Encoding.Unicode.GetString(valuesByte);
            }
            return valueFromHex;
        }
        #endregion
    }
}
