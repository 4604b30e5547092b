/*
 * Enumerates seven argument kinds: registers, word and bit constants, memory, operating mode.
 */
namespace TeSysTCustomLogic.LogicFunctions
{
    public enum ArgumentType
    {
        LTMR_Register,
        WordConstant,
        BitConstant,
        TemporaryRegister,
        NonVolatileRegister,
        LogicMemory,
        OperatingMode
    }
}
