/*
 * Converts between 16-bit register words, two-character strings and hex strings. Each word holds
 * two 8-bit characters with the first character in the high byte. GetStringFromRange and
 * GetStringFromWord unpack them, and GetWordFromChars packs them.
 */
using System;
using System.Text;

namespace TeSysTUtilities
{
    public sealed class StringUtilities
    {
        private enum CharPosition
        {
            MSB,LSB
        }

        /// <summary>
        /// Reads length words from lowerLimit, so the result always has 2*length characters,
        /// including null characters from zero bytes. 0x4142 gives "AB".
        /// </summary>
        public static String GetStringFromRange(UInt16[] value, int lowerLimit, int length)
        {
            StringBuilder sb = new StringBuilder(length*2);
            for (int i = 0; i < length; i++)
            {
                char ch1 = GetCharacterFromWord(value[lowerLimit+i], CharPosition.MSB);
                char ch2 = GetCharacterFromWord(value[lowerLimit+i], CharPosition.LSB);
                sb.Append(ch1);
                sb.Append(ch2);
            }
            return (sb.ToString());
        }

        public static String GetStringFromWord(UInt16 value)
        {
            StringBuilder result = new StringBuilder(2);
            char ch1 = GetCharacterFromWord(value, CharPosition.MSB);
            char ch2 = GetCharacterFromWord(value, CharPosition.LSB);
            result.Append(ch1);
            result.Append(ch2);
            return result.ToString();
        }

        /// <summary>
        /// Null or empty input gives 0, and one character fills only the high byte. Each char is
        /// cut to its low 8 bits. A first character of 0x80 or above makes the result negative:
        /// 0x80 then 0x00 gives 32768, which is -32768 as Int16.
        /// </summary>
        public static Int16 GetWordFromChars(char[] valueChars)
        {
            if (valueChars == null)
            {
                return 0;
            }
            byte ch1 = 0;
            if(valueChars.Length !=0)
               {
                   ch1 = (byte)valueChars[0];
               }
            byte ch2 = 0;
            if (valueChars.Length > 1)
            {
                ch2 = (byte)valueChars[1];
            }
            return (Int16)((ch1 * 256)+ch2);
        }

        private static char GetCharacterFromWord(UInt16 value, CharPosition charPosition)
        {
            char result;
            if (charPosition == CharPosition.MSB)
            {
                result = (char) ((value & 65280) >> 8);
            }
            else
            {
                result = (char) (value & 255);
            }
            return result;
        }


        /// <summary>
        /// Reverses byte order by copying two-character pairs from the end, so "1234ABCD" becomes
        /// "CDAB3412". With an odd length the first character is lost, so "12345" gives "4523".
        /// </summary>
        public static string FromBigToLittleEndian(string bigHexValue)
        {
            int ByteLength = 2;
            StringBuilder sb = new StringBuilder(bigHexValue.Length);
            int i = bigHexValue.Length - ByteLength;
            while (i >= 0)
            {
                sb.Append(bigHexValue.Substring(i, ByteLength));
                i = i - ByteLength;
            }
            return sb.ToString();
        }

        /// <summary>
        /// Performs the same pair reversal as FromBigToLittleEndian, since reversing byte order
        /// works in both directions.
        /// </summary>
        public static string FromLittleToBigEndian(string littleHexValue)
        {
            int ByteLength = 2;
            StringBuilder sb = new StringBuilder(littleHexValue.Length);
            int i = littleHexValue.Length - ByteLength;
            while (i >= 0)
            {
                sb.Append(littleHexValue.Substring(i, ByteLength));
                i = i - ByteLength;
            }
            return sb.ToString();
        }
    }
}
