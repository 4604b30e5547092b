/*
 * Command codes that CommandSender writes to the command register, each a single distinct bit.
 */
namespace ClearingFunctions
{
    public enum ServiceCommand : ushort
    {
        ClearAll = 0x0001, // 2^0 => 1

        ClearStatistics = 0x0002, // 2^1 => 2

        ClearThermalMemory = 0x0004, // 2^2 => 4
    }
}
