namespace TeSysTSystemServices.PS2ConfigurationRecovery
{
    /// <summary>
    /// Whether the project being opened was imported from a legacy (PS2) file. The TeSysT import service that sets it
    /// is not in the tree, so it stays false and no project is treated as imported.
    /// </summary>
    public static class PS2ImportSetTopology
    {
        public static bool IsPs2File = false;
    }
}
