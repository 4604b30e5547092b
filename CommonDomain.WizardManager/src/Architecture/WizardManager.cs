/*
 * Exposes the brick's wizard registry as a functional port: RegisterWizard and UnRegisterWizard
 * forward unchanged to the owning WizardManagerBrick, which holds all the state.
 */
using CommonDomain.WizardManager.Common;

namespace CommonDomain.WizardManager.Architecture
{
    public class WizardManager : ArchitectureLayer.Architecture.FunctionalPort, IWizardManager
    {
        #region Private Field declaration
        private WizardManagerBrick wizardManagerBrick = null;
        #endregion

        #region C'Tor
        public WizardManager(WizardManagerBrick owner)
            : base(owner)
        {
            // Kept in its own field so the forwarding calls can reach the brick's registry
            // methods.
            this.wizardManagerBrick = owner;
        }
        #endregion

        #region Implementation of FunctionalPort abstract methods

        /// <summary>
        /// Nothing to release here, since the port holds no state beyond the brick reference.
        /// </summary>
        protected override void DoRelease()
        {
            
        }

        #endregion

        #region IWizardManager Accessor Methods

        public bool RegisterWizard(ArchitectureLayer.Architecture.IArchitectureElement owner, IWizardProvider wizardProvider)
        {
            // Returns the brick's result as is, including its exceptions for a null owner or an
            // unset parameters port.
            return wizardManagerBrick.RegisterWizardProvider(owner, wizardProvider);
        }

        public void UnRegisterWizard(IWizardProvider wizardProvider)
        {
            wizardManagerBrick.UnRegisterWizard(wizardProvider);
        }

        #endregion
    }
}
