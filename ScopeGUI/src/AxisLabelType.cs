namespace ScopeGUI
{
    /// <summary>
    /// Permet de savoir le type des axis labels utilisé
    /// </summary>
    public enum AxisLabelType
    {
        /// <summary>
        /// Un type de label axis xNone
        /// </summary>
        None,

        /// <summary>
        /// Un type de label axis MilliSecond
        /// </summary>
        MiliSecond,

        /// <summary>
        /// Un type de label axis Second
        /// </summary>
        Second,

        /// <summary>
        /// Un type de label axis Minute
        /// </summary>
        Minute,

        /// <summary>
        /// Un type de label axis Hour
        /// </summary>
        Hour
    }
}
