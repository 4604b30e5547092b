namespace ScopeGUI
{
    /// <summary>
    /// Permet de savoir avec quelle unité les traces de typr FFT doit être affiché
    /// </summary>
    public enum FftDisplayMode
    {
        /// <summary>
        /// L'echelle doit être en linéaire
        /// </summary>
        Linear,

        /// <summary>
        /// L'echelle doit être en logarithmique
        /// </summary>
        Logarithmic
    }
}
