namespace TeSysTSystemServices.Common
{
    /// <summary>
    /// Enum BIGINDIANNOTT
    /// </summary>
    internal enum BIGINDIANNOTT
    {
        /// <summary>
        /// YES is 0, so an uninitialized or default BIGINDIANNOTT value reads as YES rather than
        /// NONE.
        /// </summary>
        YES = 0,
        NO = 1,
        NONE = 2,
    }


    /// <summary>
    /// Enum UNDEFINEDVALUE
    /// </summary>
    internal enum UNDEFINEDVALUE
    {
        /// <summary>
        /// Defines the ZERO
        /// </summary>
        ZERO = 0,
        /// <summary>
        /// Defines the ONE
        /// </summary>
        ONE = 1,
        /// <summary>
        /// Defines the Max Value 5000
        /// </summary>
        MAX1 = 5000,
        /// <summary>
        /// Defines the Max Value 6000
        /// </summary>
        MAX2 = 6000,
        /// <summary>
        /// Defines the NONE
        /// </summary>
        NONE = 3
    }
}
