namespace ArchitectureLayer.Architecture.States
{
    /// <summary>
    /// Receives the source bit and its new value.
    /// </summary>
    public delegate void IValueChangedHandler(IActivable source, bool newValue);

    /// <summary>
    /// Interface décrivant un bit de contrôle de fonction ou de condition.
    /// </summary>
    public interface IActivable
    {
        /// <summary>
        /// Evénement indiquant un changement de valeur.
        /// </summary>
        event IValueChangedHandler ValueChanged;

        /// <summary>
        /// Propriété de lecture de l'état d'activation du bit.
        /// </summary>
        bool Activated
        {
            // Current value; ChangeValue raises ValueChanged only when the value actually changes.
            get;
        }

        /// <summary>
        /// Propriété de lecture de l'identifiant du bit de contrôle.
        /// </summary>
        string Id
        {
            get;
        }

        /// <summary>
        /// Modifie la valeur du bit dans le cas où la nouvelle valeur est différente de l'ancienne.
        /// </summary>
        /// <param name="newActivated">Nouvelle valeur d'activation.</param>
        void ChangeValue(bool newActivated);
    }
}
