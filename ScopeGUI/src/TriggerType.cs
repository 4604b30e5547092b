namespace ScopeGUI
{
    /// <summary>
    /// Représente tous les types de trigger standard ou expert
    /// </summary>
    public enum TriggerType
    {
        /// <summary>
        /// Standard : affiche pour les déclenchements le temps a ecart les temps de déclenchements
        /// </summary>
        Standard,

        /// <summary>
        /// Expert : affiche pour les déclenchements le temps en entier (surtout pour les analyses du temps reel)
        /// </summary>
        Expert
    }
}
