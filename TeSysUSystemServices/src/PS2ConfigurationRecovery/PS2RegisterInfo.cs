/*
 * Pairs a register address with a locally held value, both set at construction. The CharPosition
 * enum offers MSB and LSB values.
 */
using ArchitectureLayer.Architecture;

namespace TesysUSystemServices.PS2ConfigurationRecovery
{
    internal enum CharPosition { MSB, LSB };

    internal class PS2RegisterInfo
    {
        public int Address { get; set; }
        public int LocalValue { get; set; }

        public PS2RegisterInfo(int address, int localValue)
        {
            this.Address = address;
            this.LocalValue = localValue;
        }
    }
}
