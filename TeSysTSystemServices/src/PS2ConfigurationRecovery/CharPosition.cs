/*
 * Defines two position values, MSB as 0 and LSB as 1.
 */
namespace TeSysTSystemServices.PS2ConfigurationRecovery
{
    internal enum CharPosition
    {
        MSB = 0,
        LSB = 1
    }
}
