using System.Threading;
using TeSysUResources.Properties;
using System;
using System.Text;

namespace TeSysUUtilities
{
    /// <summary>
    /// This class manipulates register data
    /// </summary>
    public sealed class RegisterUtilities
    {

        /// <summary>
        /// Get a nibble from a value
        /// </summary>
        /// <param name="value">Input value</param>
        /// <param name="nibblePosition">Numero of the nibble (0..3)</param>
        /// <returns>Extracted nibble</returns>
        public static byte GetNibble(ushort value, ushort nibblePosition)
        {
            // nibblePosition is checked:    
            if (nibblePosition > 3)
            {
                throw new Exception(Resources.ResourceManager.GetString("INVALID_NIBBLE", System.Threading.Thread.CurrentThread.CurrentUICulture));
            }            

            // Extraction
            int extractedNibble = 0;
            // Each case masks the four bits at 4 times nibblePosition and shifts them down, e.g.
            // 0x1234 at position 2 gives 0x2.
            switch (nibblePosition)
            {
                case 0: extractedNibble = value & 0xF; // & 1111
                    break;
                case 1: extractedNibble = value & 0xF0; // & 11110000
                    extractedNibble >>= 4;
                    break;
                case 2: extractedNibble = value & 0xF00; //& 111100000000
                    extractedNibble >>= 8;
                    break;
                case 3: extractedNibble = value & 0xF000; //& 1111000000000000
                    extractedNibble >>= 12;
                    break;
            }

            return (byte)extractedNibble;
        }

        /// <summary>
        /// Set a nibble
        /// </summary>
        /// <param name="originalValue">Original value</param>
        /// <param name="value">Value to assign</param>
        /// <param name="nibblePosition">Numero of the nibble (0..3)</param>
        /// <returns>New value with the new nibble</returns> 
        public static ushort SetNibble(ushort originalValue, ushort value, ushort nibblePosition)
        {
            // Value and nibblePosition are checked: 
            if (nibblePosition > 3)
            {
                throw new Exception(Resources.ResourceManager.GetString("INVALID_NIBBLE", System.Threading.Thread.CurrentThread.CurrentUICulture));
            }
            if (value > 15)
            {
                throw new Exception(Resources.ResourceManager.GetString("INVALID_VALUE", System.Threading.Thread.CurrentThread.CurrentUICulture));
            }

            // New value building
            ushort mask = (ushort)~((ushort)(15 * Math.Pow(16, (double)nibblePosition)));
            originalValue &= mask;
            // Shift binds tighter than |, so value is moved into place before being combined.
            return (ushort)(originalValue | value << (nibblePosition * 4));
        }

        /// <summary>
        /// Gets a specified bit value from a value.
        /// </summary>
        /// <param name="value">value to be checked</param>
        /// <param name="bitPosition">bit position. 0 is the lowest order </param>
        /// <returns> value of bit:  0 or 1 </returns>
        public static byte GetBitValue(ushort value,ushort bitPosition)
        {
            //bitPosition is checked
            if (bitPosition > 15)
            {
                throw new Exception(Resources.ResourceManager.GetString("INVALID_BITPOS", System.Threading.Thread.CurrentThread.CurrentUICulture));
            }
                
            
            //return the value of the bit
            if ((value & GetBitMask(bitPosition)) != 0)
                return 1;
            else
                return 0;

        }

        /// <summary>
        /// Gets a specified bit state from a value.
        /// </summary>
        /// <param name="value">value to be checked</param>
        /// <param name="bitPosition">bit position. 0 is the lowest order </param>
        /// <returns> ture or false.</returns>
        public static bool GetBitState(ushort value, ushort bitPosition)
        {
            // Inherits the 0..15 range check and its exception from GetBitValue.
            byte bitValue = GetBitValue(value, bitPosition);

            if (bitValue != 1)
                return false;
            else
                return true;

        }


        /// <summary>
        /// Gets the mask value for a specified bit position of 16 bit position.
        /// </summary>
        /// <param name="position">bit position. 0 is the lowest position number </param>
        /// <returns>The mask value for the specified bit position of 16 bit position.For example if the position is 3 then
        /// the return value will be 0x0008 which is equivalent to b1000=8</returns> 
        private static ushort GetBitMask(int position)
        {
            //position is already checked
            ushort bitMask = 1;
            bitMask <<= position; //shift left "position" number of times
            return bitMask;
        }

        /// <summary>
        /// Sets the specified bit with the specified state
        /// </summary>
        /// <param name="value">orginal value which bit is to be chaned</param>
        /// <param name="bitPosition">bit position where value of bit will be changed</param>
        /// <param name="state">state of bit to be changed.state = false will make the specified bit 0 and state=true will make the specified bit 1</param>
        /// <returns>Changed value of input value</returns>
        public static ushort SetBitValue(ushort value, ushort bitPosition,bool state)
        {
            ushort bitMask = 1;
            ushort newValue = 0;

            if (state == true)
            {
                bitMask <<= bitPosition;
                newValue = (ushort)(value | bitMask);
            }
            else
            {
                bitMask <<= bitPosition;
                // Inverted mask keeps every bit but the target, e.g. position 0 clears 0x0005 to
                // 0x0004.
                bitMask = (ushort)~bitMask;
                newValue = (ushort)(value & bitMask);
            }

            return newValue;
        }
    }
}
