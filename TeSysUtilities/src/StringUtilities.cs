using System;
using System.Text;

namespace TeSysUUtilities
{
    public sealed class StringUtilities
    {
         #region Enumeration

        //enum for the string to word character position
        private enum CharPosition
        {
            /// <summary>
            /// The MSB character comes first in the produced strings, so each word turns into its
            /// high byte followed by its low byte.
            /// </summary>
            MSB = 0,
            LSB = 1
        }
        #endregion

        /// <summary>
        /// gets the string from the specified array index till the range for the specifig wordlength
        /// </summary>
        /// <param name="value">word array containing string code</param>
        /// <param name="lowerLimit">array index from where string begins</param>
        /// <param name="length">the length of word to be converted to string</param>
        /// <returns>corresponding sring</returns>
        public static string GetStringFromRange(ushort[] value, int lowerLimit, int length)
        {
            // Reads words lowerLimit to lowerLimit+length-1, which must lie inside the array, or
            // indexing throws.
            StringBuilder myString = new StringBuilder(length * 2);
            for (int index = 0; index < length; index++)
            {
                char MSB = GetCharacterFromWord(value[lowerLimit + index], CharPosition.MSB);
                char LSB = GetCharacterFromWord(value[lowerLimit + index], CharPosition.LSB);
                myString.Append(MSB);
                myString.Append(LSB);
            }
            return myString.ToString();
        }

        /// <summary>
        /// gets the string from a word
        /// </summary>
        /// <param name="value">word containing string code</param>
        /// <returns>corresponding sring</returns>
        public static string GetStringFromWord(ushort value)
        {
            StringBuilder myString = new StringBuilder(2);
            char MSB = GetCharacterFromWord(value, CharPosition.MSB);
            char LSB = GetCharacterFromWord(value, CharPosition.LSB);
            myString.Append(MSB);
            myString.Append(LSB);
            return myString.ToString();
        }

        /// <summary>
        /// gets the word from chars
        /// </summary>
        /// <param name="valueChars">chars from which word value has to be fetched</param>
        /// <returns>corresponding word value</returns>
        public static short GetWordFromChars(char[] valueChars)
        {
            if (valueChars == null) return 0;
            byte MSB = 0;
            if (valueChars.Length > 0)
                MSB = (byte)valueChars[0];
            byte LSB = 0;
            if (valueChars.Length > 1)
                LSB = (byte)valueChars[1];
            // Only the low 8 bits of each char are kept; 'A','B' gives 0x4142, and a high byte of
            // 0x80 or more makes the result negative.
            return (short)(MSB * 256 + LSB);
        }

        /// <summary>
        /// gets character from a given word on specified character position
        /// </summary>
        /// <param name="value">word containing char value</param>
        /// <param name="charPosition">character position</param>
        /// <returns>corresponding character value</returns>
        private static char GetCharacterFromWord(ushort value, CharPosition charPosition)
        {
            char charData;
            switch (charPosition)
            {
                //if charposition is MSB position
                case CharPosition.MSB:
                    // to seperate 15:8 bytes of the 16 bit word
                    charData = Convert.ToChar((value & 0xFF00) >> 8);
                    break;
                default:
                    // for other wise 0 to 7 bytes of the 16 bit word
                    charData = Convert.ToChar(value & 0xFF);
                    break;
            }
            return charData;
        }

        /// <summary>
        /// Converts the big endian hex value to little endian value
        /// </summary>
        /// <param name="bigHexValue">hex value in big endian format</param>
        /// <returns>value in little endian format</returns>
        public static string FromBigToLittleEndian(string bigHexValue)
        {
            // The string is reversed in two-character steps, so "A1B2C3" becomes "C3B2A1"; an odd
            // length leaves the first character out.
            int bitPattern = 2;
            StringBuilder myString = new StringBuilder(bigHexValue.Length);
            // Fetch the hexcode in Big-Endian format (%d%d%d%d)
            for (int index =  bigHexValue.Length - bitPattern ; index >= 0 ; index -= bitPattern )
            {
                myString.Append(bigHexValue.Substring(index, bitPattern));
            }
            return myString.ToString();
        }

        /// <summary>
        /// Converts the little endian hex value to big endian value
        /// </summary>
        /// <param name="littleHexValue">hex value in little endian format</param>
        /// <returns>value in big endian format</returns>
        public static string FromLittleToBigEndian(string littleHexValue)
        {
            // This does the same pair reversal as FromBigToLittleEndian; the conversion goes both
            // ways, so one function serves for both directions.
            int bitPattern = 2;
            StringBuilder myString = new StringBuilder(littleHexValue.Length);
            // Fetch the hexcode in Big-Endian format (%d%d%d%d)
            for (int index = littleHexValue.Length - bitPattern; index >= 0; index -= bitPattern)
            {
                myString.Append(littleHexValue.Substring(index, bitPattern));
            }
            return myString.ToString();
           
        }
    }
}
