/*
 * Static helpers shared by the Modbus protocol and its requests. They build and validate XML
 * documents and convert values with a fixed en-US culture. They also convert between byte arrays,
 * hex strings and 16-bit words, always with the high byte first.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.Schema;
using Tools;
using System.Collections.Generic;
using System.Diagnostics;
using ArchitectureLayer.Architecture;
using System.Globalization;
using System.Text;

namespace RENLAVO.ModbusProtocol
{
    /// <summary>
    /// This class is the container of some static methods whiche gathers
    /// some common behavior shared with other classes.
    /// It's the wrapper class for string operations and Parse, Convert, ToString.
    /// </summary>
    class Utilities
    {
        #region Constants

        public const string DefaultCultureName = "en-US";
        /// <summary>
        /// Fixed culture, so conversions do not depend on the machine's regional settings.
        /// </summary>
        public readonly static CultureInfo _DefaultCulture = new CultureInfo(DefaultCultureName);

        #endregion Constants

        #region Static methods

        /// <summary>
        /// Each call creates its own XmlDocument; callers read the text back through
        /// rootNode.OwnerDocument.InnerXml.
        /// </summary>
        public static XmlElement CreateRootXmlElement(string rootName)
        {
            XmlDocument doc = new XmlDocument();
            XmlElement rootNode = doc.CreateElement(rootName);
            doc.AppendChild(rootNode);
            return rootNode;
        }

        /// <summary>
        /// Loads the buffer with no external resolver and validates it against the given schemas
        /// only when the data folder is not zipped. The first validation error throws through
        /// _OnSchemaValidationFailed.
        /// </summary>
        internal static XmlNode GetRootNodeFromXmlBuffer(IKernel kernel, string xmlBuffer, params string[] schemaPaths)
        {
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            xmlDoc.LoadXml(xmlBuffer);
            // Validate XmlDoc with XSD schema.
            if (!kernel.FilesManager.DataFolderZipped)
            {
                foreach (string schemaPath in schemaPaths)
                {
                    xmlDoc.Schemas.Add(null, schemaPath);
                }
                xmlDoc.Validate(new ValidationEventHandler(_OnSchemaValidationFailed));
            }
            return xmlDoc.DocumentElement;
        }

        /// <summary>
        /// This and the other ConvertInto methods turn any conversion failure into
        /// NotImplementedException, without keeping the original exception.
        /// </summary>
        internal static int ConvertIntoInt(object value)
        {
            int integer;
            try
            {
                integer = Convert.ToInt32(value, _DefaultCulture);
            }
            catch (Exception)
            {
                throw new NotImplementedException();
            }
            return integer;
        }

        internal static string ConvertIntoString(object value)
        {
            string strValue;
            try
            {
                strValue = Convert.ToString(value, _DefaultCulture);
            }
            catch (Exception)
            {
                throw new NotImplementedException();
            }
            return strValue;
        }

        /// <summary>
        /// Two uppercase hex digits per byte; for example, {0x0A, 0xFF} gives "0AFF".
        /// </summary>
        internal static string ConvertBytesTabToStringHex(byte[] tab)
        {
            StringBuilder builder = new StringBuilder(tab.Length * 2);
            foreach (byte val in tab)
            {
                builder.Append(val.ToString("X2"));
            }
            return builder.ToString();
        }

        /// <summary>
        /// Turns each pair of hex digits into one character, and a trailing odd digit is skipped;
        /// for example, "41423" gives "AB".
        /// </summary>
        internal static string ConvertBytesTabToString(string tab)
        {
            StringBuilder builder = new StringBuilder(tab.Length / 2);
            string val;
            for (int i = 0; i < tab.Length - 1; i += 2)
            {
                val = tab.Substring(i, 2);
                byte value = byte.Parse(val, System.Globalization.NumberStyles.HexNumber);
                builder.Append((char)value);
            }
            return builder.ToString();
        }

        /// <summary>
        /// Four uppercase hex digits per value; for example, 258 gives "0102".
        /// </summary>
        internal static string ConvertUShortIntoBytes(IList<UInt16> values)
        {
            StringBuilder stringBytes = new StringBuilder(values.Count * 4);
            foreach (ushort value in values)
            {
                stringBytes.Append(value.ToString("X4"));
            }
            return stringBytes.ToString();
        }

        /// <summary>
        /// Parses decimal strings first and then writes each as four hex digits; for example, "258"
        /// gives "0102".
        /// </summary>
        internal static string ConvertStringValuesIntoUShort(IList<string> values)
        {
            StringBuilder stringBytes = new StringBuilder(values.Count * 4);
            UInt16 val;
            foreach (string stringVal in values)
            {
                val = UInt16.Parse(stringVal);
                stringBytes.Append(val.ToString("X4"));
            }
            return stringBytes.ToString();
        }

        /// <summary>
        /// Two bytes per value, high byte first; for example, "258" gives {0x01, 0x02}.
        /// UInt16.Parse throws for values outside 0..65535.
        /// </summary>
        internal static byte[] ConvertStringsIntoBytesTab(IList<string> values)
        {
            byte[] bytesTab = new byte[values.Count * 2];
            int index = 0;
            ushort val;
            foreach (string stringVal in values)
            {
                val = UInt16.Parse(stringVal);
                bytesTab[index] = GetMostSignificantByte(val);
                bytesTab[index + 1] = GetLeastSignificantByte(val);
                index += 2;
            }
            return bytesTab;
        }

        internal static ushort ConvertIntoUShort(object value)
        {
            ushort unsignedShort;
            try
            {
                unsignedShort = Convert.ToUInt16(value, _DefaultCulture);
            }
            catch (Exception)
            {
                throw new NotImplementedException();
            }
            return unsignedShort;
        }

        internal static byte ConvertIntoByte(object value)
        {
            byte unsignedByte;
            try
            {
                unsignedByte = Convert.ToByte(value, _DefaultCulture);
            }
            catch (Exception)
            {
                throw new NotImplementedException();
            }
            return unsignedByte;
        }

        internal static bool ConvertIntoBoolean(object value)
        {
            bool booleanValue;
            try
            {
                booleanValue = Convert.ToBoolean(value, _DefaultCulture);
            }
            catch (Exception)
            {
                throw new NotImplementedException();
            }
            return booleanValue;
        }

        /// <summary>
        /// Throwing here aborts validation at the first schema error.
        /// </summary>
        public static void _OnSchemaValidationFailed(object sender, ValidationEventArgs e)
        {
            throw new XmlSchemaValidationException("Error occurred while parsing XML buffer : " + e.Exception.ToString());
        }

        public static byte GetLeastSignificantByte(UInt16 code)
        {
            return (byte)(code & 0xFF);
        }

        /// <summary>
        /// High 8 bits; for example, 0x0102 gives 0x01.
        /// </summary>
        public static byte GetMostSignificantByte(UInt16 code)
        {
            ushort tempValue = (byte)(code >> 8);
            return (byte)(tempValue & 0xFF);
        }

        /// <summary>
        /// First byte becomes the high byte; for example, (0x01, 0x02) gives 0x0102.
        /// </summary>
        public static UInt16 _GetWord(byte firstByte, byte secondByte)
        {
            return (UInt16)(firstByte << 8 | secondByte);
        }

        public static Int32 _GetWord(UInt16 firstUShort, UInt16 secondUShort)
        {
            // firstUShort fills the high 16 bits and secondUShort the low 16 bits. Example: (1, 2)
            // gives 0x10002.
            return (Int32)(firstUShort << 16 | secondUShort);
        }

        public static char[] _CutCharArray(char[] charArray, int d1min, int d1max)
        {
            // Returns an array of d1max-d1min+1 elements, copied from the inclusive range
            // d1min..d1max.
            if ((d1max - d1min + 1) <= 0) return null;
            // Reached only when d1max is at least d1min; for example, (arr, 2, 4) copies arr[2],
            // arr[3] and arr[4].
            char[] tmpCharArray = new char[d1max - d1min + 1];
            for (int i = 0; i <= d1max - d1min; i++) tmpCharArray[i] = charArray[d1min + i];
            return tmpCharArray;
        }

        #endregion Static methods

        #region Hexadecimal to byte

        private static byte HexToByte(string hex)
        {
            if (hex.Length > 2 || hex.Length <= 0) throw new ArgumentException("hex must be 1 or 2 characters in length");
            return byte.Parse(hex, System.Globalization.NumberStyles.HexNumber);
        }

        /// <summary>
        /// Null gives an empty array. The length is halved, so an odd trailing character is
        /// dropped; the assertion checks this only in debug builds. For example, "0AFF" gives
        /// {0x0A, 0xFF}.
        /// </summary>
        public static byte[] GetBytes(string hexString)
        {
            byte[] returnBytes = new byte[0];
            if (hexString != null)
            {
                Debug.Assert(hexString.Length % 2 == 0);
                int numBytes = hexString.Length / 2;
                returnBytes = new byte[numBytes];
                string oneByte;
                int preciseIndex = 0;
                for (int i = 0; i < returnBytes.Length; i++)
                {
                    oneByte = new string(new char[] { hexString[preciseIndex], hexString[preciseIndex + 1] });
                    returnBytes[i] = HexToByte(oneByte);
                    preciseIndex += 2;
                }
            }
            return returnBytes;
        }
        #endregion
    }
}
