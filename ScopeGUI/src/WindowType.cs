namespace ScopeGUI
{
    /// <summary>
    /// Représente un type de fenêtrage
    /// </summary>
    public enum WindowType
    {
        /// <summary>
        /// Fenetrage de type carrée
        /// </summary>
        WINDOW_CARBOX,

        /// <summary>
        /// Fenetrage de type hamming
        /// </summary>
        WINDOW_HAMMING,

        /// <summary>
        /// Fenetrage de type hanning
        /// </summary>
        WINDOW_HANNING,

        /// <summary>
        /// Fenetrage de type blackman
        /// </summary>
        WINDOW_BLACKMAN
    }
}
