namespace ScopeGUI
{
    /// <summary>
    /// Représente un type d'affichage des informations relatif à une trace
    /// </summary>
    public enum TraceDisplayType
    {
        /// <summary>
        /// No display type
        /// </summary>
        None = -1,
        
        /// <summary>
        /// Un affichage de type Temps
        /// </summary>
        Time,

        /// <summary>
        /// Un affichage de type dy/dt
        /// </summary>
        dyDt,

        /// <summary>
        /// Un affichage de type FFT
        /// </summary>
        FFT,

        FrequencyAxisTime = FFT,

        TDT_Frequency = FFT
    }
}
