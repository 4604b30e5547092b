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

        Measured,

        // The scope panel's names: a trace the user made free of its channel, a trace received from the device.
        DERIVED = Free,
        RECEIVED = Acquired
    }
}
