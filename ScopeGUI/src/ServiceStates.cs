namespace ScopeGUI
{
    #region Using Directives


    #endregion

    /// <summary>
    /// Représente tous les états d'un service
    /// </summary>
    public enum ServiceStates
    {
        /// <summary>
        /// Aucun service en cours        
        /// </summary>
        None,

        /// <summary>
        /// Un service en cours d'exécution        
        /// </summary>
        ExecuteServiceAsked,

        /// <summary>
        /// Le service s'est exécuté avec succès        
        /// </summary>
        ExecutionSucceeded,

        /// <summary>
        /// Le service s'est exécuté avec échec        
        /// </summary>
        ExecutionFailed,
    }
}
