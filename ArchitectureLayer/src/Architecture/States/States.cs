namespace ArchitectureLayer.Architecture.States
{
    /// <summary>
    /// Liste "Prédéfinie" des états de l'architecture accessible via le gestionnaire d'état.
    /// </summary>
    public enum States
    {
        /// <summary>
        /// Etat désactivé pour la vérification de fonction seulement.
        /// </summary>
        NotAllowed,

        /// <summary>
        /// Architecture states that WaitForState can wait for; NotAllowed only serves function
        /// checks.
        /// </summary>
        UP,

        RUNNING,

        UPDATING_TOPOLOGY,

        SAVING,

        RELEASING,

        RELEASED
    }
}
