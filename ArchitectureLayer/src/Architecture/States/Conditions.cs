namespace ArchitectureLayer.Architecture.States
{
    /// <summary>
    /// Enumération des conditions.
    /// </summary>
    public enum Conditions
    {
        /// <summary>
        /// Condition indiquant la présence d'au moins une action en cours du domain.
        /// </summary>
        DOMAIN_ACTIONS_STILL_RUNNING,

        /// <summary>
        /// Condition indiquant la (non) validation d'une demande d'initialisation.
        /// </summary>
        INITIALIZATION_REQUESTED,

        /// <summary>
        /// Condition indiquant la (non) validation d'une demande de libération.
        /// </summary>
        RELEASE_REQUESTED,

        /// <summary>
        /// Condition indiquant la (non) acceptation d'une demande de sauvegarde.
        /// </summary>
        SAVE_REQUESTED,

        /// <summary>
        /// Condition indiquant la (non) validation d'une demande de changement de topologie.
        /// </summary>
        TOPOLOGY_CHANGE_REQUESTED
    }
}
