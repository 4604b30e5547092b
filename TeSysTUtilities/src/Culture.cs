namespace TeSysTUtilities
{
    /// <summary>
    /// The UI cultures (LCIDs) that have their own help file.
    /// </summary>
    public enum Culture
    {
        UNITED_STATES = 1033,
        GERMANY = 1031,
        SPAIN = 3082,
        FRANCE = 1036,
        ITALY = 1040,
        PRC_CHINESE = 2052,
        RUSSIA = 1049
    }
}
