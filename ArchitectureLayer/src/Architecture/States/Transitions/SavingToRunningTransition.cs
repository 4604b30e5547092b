/*
 * Edge that fires when SAVE_REQUESTED and RELEASE_REQUESTED are both inactive.
 */
namespace ArchitectureLayer.Architecture.States.Transitions {
    class SavingToRunningTransition : Transition 
    {
        private Condition saveRequestCondition;
        private Condition releaseRequestCondition;

        public SavingToRunningTransition(Functions[] functions,
                                             Condition[] transitionInputConditions,
                                             State previousState,
                                             State nextState)
            : base("SavingToRunning", functions, transitionInputConditions, previousState, nextState)
        {
            // Both conditions must be supplied, or the dictionary lookup throws.
            saveRequestCondition = inputConditions[Conditions.SAVE_REQUESTED];
            releaseRequestCondition = inputConditions[Conditions.RELEASE_REQUESTED];
        }

        protected override bool CalculateNextStateActivation() {
            return ValidateTransition();
        }

        protected override bool CalculateTransitionActivation() {
            return ValidateTransition();
        }

        private bool ValidateTransition() {
            // Example: with a save requested and no release this is false, and clearing the save
            // request makes it true. While a release is still requested it stays false, leaving
            // the way to SavingToReleasing's check.
            return (!saveRequestCondition.Activated && !releaseRequestCondition.Activated);
        }
    }
}
