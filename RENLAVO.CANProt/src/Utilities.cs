/*
 * Provides static conversions that request encoders and CANopenProtocol share: boxed arguments to
 * int, ushort, byte, bool and string, and byte arrays to and from two-character hex strings.
 * Number conversions use the fixed en-US culture. Small helpers split a ushort into bytes, join
 * bytes or ushorts into words and copy an inclusive slice of a char array. Convert-based methods
 * throw FormatException or OverflowException on bad or out-of-range input.
 */
using System;
using System.Globalization;
using System.Xml;
using System.Text;
using System.Diagnostics;

namespace RENLAVO.CANProt
{
    /// <summary>
    /// Defines a utilities class used by the physical device protocol.
    /// </summary>
    internal class Utilities
    {
        /// <summary>
        /// Utilise en regle general pour utilitaire generique
        /// </summary>
        public const string DefaultCultureName = "en-US";
        /// <summary>
        /// Fixing the culture keeps numbers parsed and formatted the same regardless of the
        /// machine's locale settings.
        /// </summary>
        public static readonly CultureInfo _DefaultCulture = new CultureInfo(Utilities.DefaultCultureName);

        /// <summary>
        /// The element is attached as the document root, so the XmlDocument stays reachable through
        /// its OwnerDocument.
        /// </summary>
        public static XmlElement CreateRootXmlElement(string rootName)
        {
            // Create xml context
            XmlDocument xmlDocument = new XmlDocument();

            // Add the root element
            XmlElement rootElement = xmlDocument.CreateElement(rootName);
            xmlDocument.AppendChild(rootElement);
            return rootElement;
        }


        #region Conversion

        internal static int ConvertIntoInt(object value)
        {
            // A null value converts to 0, and a string is parsed with the en-US number format.
            return Convert.ToInt32(value, _DefaultCulture);
        }

        internal static string ConvertIntoString(object value)
        {
            return Convert.ToString(value, _DefaultCulture);
        }

        internal static string ConvertBytesTabToStringHex(byte[] tab)
        {
            // Each byte becomes two uppercase hex digits, for example {0x0A, 0xFF} gives "0AFF";
            // an empty array gives "".
            StringBuilder builder = new StringBuilder(tab.Length * 2);
            foreach (byte value in tab)
            { builder.Append(value.ToString("X2"));}
            return builder.ToString();
        }

        internal static byte[] ConvertStringHexToBytesTab(string tab)
        {
            // Hex pairs are read from the left and an odd trailing character is ignored: "AbC"
            // gives {0xAB}. A non-hex pair throws FormatException.
            byte[] newTab = new byte[tab.Length / 2];
            String value;
            for (int j = 0,
                     idx = 0;
                     j < tab.Length-1;
                     j += 2,
                     idx++)
            {
                value = tab.Substring(j, 2);
                newTab[idx] = byte.Parse(value, System.Globalization.NumberStyles.HexNumber);
            }
            return newTab;
        }

     

        internal static string ConvertBytesTabToString(string tab)
        {
            // Each hex pair becomes one character with that code, for example "4142" gives "AB";
            // an odd trailing character is dropped.
            StringBuilder builder = new StringBuilder(tab.Length / 2);
            String sValue;

            for (int j = 0;
                     j < tab.Length - 1;
                     j += 2)
            {
                sValue = tab.Substring(j, 2);
                byte value = byte.Parse(sValue, NumberStyles.HexNumber);
                builder.Append((char)value);
            }
            return builder.ToString();
        }

        internal static ushort ConvertIntoUShort(object value)
        {
            return Convert.ToUInt16(value, _DefaultCulture);
        }

        internal static byte ConvertIntoByte(object value)
        {
            return Convert.ToByte(value, _DefaultCulture);
        }

        internal static bool ConvertIntoBoolean(object value)
        {
            return Convert.ToBoolean(value, _DefaultCulture);
        }
        #endregion

        public static byte GetLeastSignificantByte(ushort code)
        {
            // Keeps the low byte, for example 0x1234 gives 0x34.
            return (byte)(code & 0x00FF);
        }

        public static byte GetMostSignificantByte(ushort code)
        {
            byte returnByte;
            // Shifting right by 8 keeps the high byte, for example 0x1234 gives 0x12.
            byte codeByte = (byte)(code >> 8);
            returnByte = (byte)(codeByte & 0x00FF);
            return returnByte;
        }

        public static ushort _GetWord(byte firstByte, byte secondByte)
        {
            // The first byte becomes the high byte, for example (0x12, 0x34) gives 0x1234.
            return (ushort)(firstByte << 8 | secondByte);
        }

         /// <summary>
         /// The first value fills the high 16 bits and the second the low 16 bits: (1, 0x100)
         /// gives 0x10100.
         /// </summary>
         public static int _GetWord(ushort firstUShort, ushort secondUShort)
         {
            return firstUShort << 16 | secondUShort;
         }

        public static char[] _CutCharArray(char[] charArray, int d1min, int d1max)
        {
            char[] newArr;

            // Both bounds are inclusive: ("abcde", 1, 3) gives "bcd"; a reversed range gives null,
            // and bounds outside the array throw IndexOutOfRangeException.
            var size = d1max - d1min + 1; 
            if (size > 0)
            {
                {
                    newArr = new char[size];
                    for (int i = 0; i < size; i++)
                        newArr[i] = charArray[d1min + i];
                }
            } else
            {
                newArr = null;
            }
            return newArr;
        }


        /// <summary>
        /// Convert HEX string to byte
        /// 
        /// hex is a 1 or 2 character case insensitive string representing a 
        /// hex value.  hex is allowed to have a leading "0x" or not.  hex
        /// can technically be any length, but will throw overflow 
        /// exceptions if it is too large.
        /// 
        /// valid examples:
        /// FF
        /// 0xFF
        /// Ff
        /// 
        /// Invalid examples:
        /// 0xGG
        /// GG
        /// FFF
        /// </summary>
        /// <param name="hex"></param>
        /// <returns></returns>
        private static byte HexToByte(string hex)
        {
            if (hex.Length > 2 || hex.Length <= 0)
                throw new ArgumentException("hex must be 1 or 2 characters in length");

            // NumberStyles.HexNumber accepts upper and lower case digits but no prefix.
            return byte.Parse(hex, System.Globalization.NumberStyles.HexNumber);
        }

        public static byte[] GetBytes(string hexString)
        {
            byte[] byteArray = new byte[0];
            // A null string gives an empty array. In release builds an odd length ignores the last
            // character, so "A1B" gives {0xA1}.
            if (hexString != null)
            {
                Debug.Assert(hexString.Length % 2 == 0);
                int nb_octet = hexString.Length / 2;
                byteArray = new byte[nb_octet];
                string oneOctet;
                int j = 0;
                for (int i = 0; i < byteArray.Length; ++i)
                {
                    oneOctet = new string(new[] { hexString[j], hexString[j + 1] });
                    byteArray[i] = HexToByte(oneOctet);
                    j += 2;
                }
            }

            return byteArray;
        }
    }
}
