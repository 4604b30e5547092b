namespace ScopeGUI
{
    /// <summary>
    /// Permet de savoir avec quelle mode marume le scope
    /// </summary>
    public enum StartStop
    {
        /// <summary>
        /// Mode starting
        /// </summary>
        Start,

        /// <summary>
        /// Mode Stopping
        /// </summary>
        Stop
    }
}
