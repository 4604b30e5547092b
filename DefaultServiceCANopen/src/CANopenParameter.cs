/*
 * Carries one CANopen object-dictionary entry: an index and sub-index pair, with its value kept as
 * text.
 */
namespace DefaultServiceCANopen
{
    public class CANopenParameter
    {
        public uint index;
        public uint subIndex;
        public string value;

        public CANopenParameter(uint index, uint subIndex, string value)
        {
            this.index = index;
            this.subIndex = subIndex;
            this.value = value;
        }
    }
}
