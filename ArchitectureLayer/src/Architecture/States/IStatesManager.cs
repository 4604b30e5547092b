namespace ArchitectureLayer.Architecture.States
{
    /// <summary>
    /// Handler with no arguments, raised when the architecture starts.
    /// </summary>
    public delegate void IStartingHandler();

    /// <summary>
    /// Handler with no arguments, raised when the architecture stops.
    /// </summary>
    public delegate void IStoppingHandler();

    /// <summary>
    /// Interface du gestionnaire d'état de l'architecture.
    /// </summary>
    public interface IStatesManager
    {
        /// <summary>
        /// Evénement d'indication de démarrage de l'architecture.
        /// </summary>
        event IStartingHandler StartingArchitecture;

        /// <summary>
        /// Evénement d'indication d'arrêt de l'architecture.
        /// </summary>
        event IStoppingHandler StoppingArchitecture;

        /// <summary>
        /// Méthode de vérification permettant de savoir si la fonction pourra être exécutée.
        /// </summary>
        /// <param name="functionToLaunch">Fonction à exécuter.</param>
        /// <returns>Booléen indiquant si la fonction peut être invoquée.</returns>
        /// <remarks>Cette méthode est synchronisée.</remarks>
        bool FunctionCanBeLaunched(Functions functionToLaunch);

        /// <summary>
        /// Modifie la valeur d'une condition.
        /// </summary>
        /// <param name="conditionToChange">Condition à changer.</param>
        /// <param name="newConditionValue">Nouvelle valeur de la condition.</param>
        /// <remarks>Cette méthode est synchronisée.</remarks>
        void ChangeCondition(Conditions conditionToChange, bool newConditionValue);

        /// <summary>
        /// Méthode permettant d'attendre un état d'architecture.
        /// </summary>
        /// <param name="awaitedState">Etat à attendre.</param>
        /// <returns>Booléen indiquant si l'état a bien été reçu.</returns>
        bool WaitForState(States awaitedState);
    }
}
