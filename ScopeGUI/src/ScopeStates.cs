namespace ScopeGUI
{
    #region Using Directives


    /// <summary>
    /// Représente tous les états du device scop
    /// </summary>
    public enum ScopeStates
    {
        /// <summary>
        /// Non traité        
        /// </summary>
        NONE = -1,

        /// <summary>
        /// En état Arrété        
        /// </summary>
        STOPPED,

        /// <summary>
        /// En état en attente de déclenchement
        /// </summary>
        WAITING,

        /// <summary>
        /// En cours de déclenchement        
        /// </summary>
        TRIGGERING,

        /// <summary>
        /// Résultat pret à l'affichage        
        /// </summary>
        READY,

        Stopped = STOPPED
    }

    #endregion
}
