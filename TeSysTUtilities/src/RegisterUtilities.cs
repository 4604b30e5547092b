/*
 * Static helpers that split and build 16-bit register values by nibble, bit and byte. Positions
 * count from the least significant end, so nibble 0 is the low four bits and bit 0 is the lowest
 * bit. A nibble position above 3, a GetBitValue bit position above 15, or a nibble value above 15
 * throws an Exception whose message is a localized resource string.
 */
using System;
using System.Text;

using TeSysTResources.Properties;
using System.Threading;

namespace TeSysTUtilities
{
    public sealed class RegisterUtilities
    {
        public static byte GetNibble(UInt16 value, UInt16 nibblePosition)
        {
            if (nibblePosition > 3)
            {
                throw new Exception(Resources.ResourceManager.GetString("INVALID_NIBBLE", Thread.CurrentThread.CurrentUICulture));
            }
            int value1 = 0;
            // Each case masks one hex digit and then shifts it down. 0x1234 at position 2 masks to
            // 0x0200 and shifts by 8 to give 2.
            switch (nibblePosition)
            {
                case 0: value1 = value & 15;
                        break;
                case 1: value1 = value & 240;
                        value1 >>= 4;
                        break;
                case 2: value1 = value & 3840;
                        value1>>=8;
                        break;
                case 3: value1 = value & 61440;
                        value1>>=12;
                        break;
            }
            return (byte) value1;
        }

        public static UInt16 SetNibble(UInt16 originalValue, UInt16 value, UInt16 nibblePosition)
        {
            if (nibblePosition > 3)
            {
                throw new Exception(Resources.ResourceManager.GetString("INVALID_NIBBLE", Thread.CurrentThread.CurrentUICulture));
            }
            if (value > 15)
            {
                throw new Exception(Resources.ResourceManager.GetString("INVALID_VALUE", Thread.CurrentThread.CurrentUICulture));
            }

            UInt16 zeroValue = 0;
            // 15 * 16^position is the mask of the target nibble, such as 0x00F0 for position 1,
            // and inverting it clears that nibble. Setting 0xA at position 1 in 0x1234 gives
            // 0x1204, then 0x12A4.
            zeroValue = (UInt16) (15 * (UInt16)Math.Pow(16, nibblePosition));
            zeroValue = (UInt16)~zeroValue;
            originalValue &= zeroValue;
            
            return (UInt16) (originalValue | value << (nibblePosition*4));
            
        }

        public static byte GetBitValue(UInt16 value, UInt16 bitPosition)
        {
            if (bitPosition > 15)
            {
                throw new Exception(Resources.ResourceManager.GetString("INVALID_BITPOS", Thread.CurrentThread.CurrentUICulture));
            }
            if ((value & GetBitMask(bitPosition)) != 0)
            {
                return 1;
            }
            return 0;
        }

        public static bool GetBitState(UInt16 value, UInt16 bitPosition)
        {
            if (GetBitValue(value,bitPosition) == 1)
            {
                return true;
            }
            return false;
        }
        
        private static UInt16 GetBitMask(int position)
        {
            return (ushort)(1 <<position);            
        }

        /// <summary>
        /// bitPosition has no range check here. A value from 16 to 31 shifts the bit past 16 bits,
        /// the cast mask becomes 0, and the value comes back unchanged whether setting or clearing.
        /// </summary>
        public static UInt16 SetBitValue(UInt16 value, UInt16 bitPosition, bool state)
        {
            UInt16 bitMask = 1;
            UInt16 result = 0;
            if (state)
            {
                bitMask = (UInt16)(bitMask << bitPosition);
                result = (UInt16)(value | bitMask);                
            }
            else
            {
                bitMask = (UInt16)(bitMask << bitPosition);
                bitMask = (UInt16)~bitMask;
                result = (UInt16)(value & bitMask);
            }
            return result;
        }


        /// <summary>
        /// MSB 0x12 and LSB 0x34 give 0x1234.
        /// </summary>
        public static UInt16 GetWord(byte MSB, byte LSB)
        {
            return (ushort)((ushort)(MSB << 8) | LSB);
        }

        /// <summary>
        /// Position 1 returns the high byte. Any other position, not just 0, returns the low byte.
        /// </summary>
        public static byte GetByte(UInt16 value, UInt16 bytePosition)
        {
            byte byteValue;
            if (bytePosition == 1)
            {
                byteValue = (byte) ((value & 65280) >> 8);
                
            }
            else
            {
                byteValue = (byte)(value & 255);
            }
            return byteValue;
        }

    }

}
