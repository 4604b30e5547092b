/*
 * Registers a wizard provider under an owning architecture element and unregisters it again;
 * registration returns a success flag.
 */
namespace CommonDomain.WizardManager.Architecture
{
    /// <summary>
    /// WizardManager Interface
    /// </summary>
    public interface IWizardManager
    {
        bool RegisterWizard(ArchitectureLayer.Architecture.IArchitectureElement owner, IWizardProvider wizardProvider);
        void UnRegisterWizard(IWizardProvider wizardProvider);
    }
}
