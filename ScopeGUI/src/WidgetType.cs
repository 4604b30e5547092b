namespace ScopeGUI
{
    /// <summary>
    /// Représente tous les types de widgets
    /// </summary>
    public enum WidgetType
    {
        /// <summary>
        /// Widget de type Channel
        /// </summary>
        Channel,

        /// <summary>
        /// Widget de type Setting
        /// </summary>
        Settings,

        /// <summary>
        /// Widget de type Trigger
        /// </summary>
        Trigger,

        /// <summary>
        /// Widget de type CaptureData
        /// </summary>
        CaptureData,

        /// <summary>
        /// Widget de type Trace
        /// </summary>
        Trace
    }
}
