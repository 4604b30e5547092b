namespace ScopeGUI
{
    using ScopeGUI.tools;

    /// <summary>
    /// Expose les services destinés à fournir  les données base sur la tree PM
    /// </summary>    
    public interface IDevicesPMPort
    {
        /// <summary>
        /// Abonne une instance à la notification des les modifications relatives as les devices et sa configuration
        /// </summary>
        /// <param name="devicesPM">Le devices.</param>
        void SetDevicesPM(ITreeElement devicesPM);

        /// <summary>
        /// Désabonne une instance à la notification des les modifications relatives as les device et sa configuration        
        /// </summary>
        void UnSetDevicesPM();
    }
}
