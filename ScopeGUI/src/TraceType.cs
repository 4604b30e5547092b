namespace ScopeGUI
{
    /// <summary>
    /// Représente un type de trace
    /// </summary>
    public enum TraceType
    {
        /// <summary>
        /// Une trace libre
        /// </summary>
        Free,

        /// <summary>
        /// Une trace importé
        /// </summary>
        Imported,

        /// <summary>
        /// Une trace aquise
        /// </summary>
        Acquired,

        None,

        Measured
    }
}
