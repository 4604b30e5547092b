/*
 * Edge that fires once SAVE_REQUESTED is cleared while RELEASE_REQUESTED stays active.
 */
namespace ArchitectureLayer.Architecture.States.Transitions {
    class SavingToReleasingTransition : Transition 
    {
        private Condition saveRequestCondition;
        private Condition releaseRequestCondition;

        public SavingToReleasingTransition(Functions[] functions,
                                             Condition[] transitionInputConditions,
                                             State previousState,
                                             State nextState)
            : base("SavingToReleasing", functions, transitionInputConditions, previousState, nextState)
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

        /// <summary>
        /// Example: with save and release both requested this is false; clearing the save request
        /// raises its event and Activate makes it true, switching transition and target together.
        /// It excludes SavingToRunning's test, which needs the release request off.
        /// </summary>
        private bool ValidateTransition() {
            return (!saveRequestCondition.Activated && releaseRequestCondition.Activated);
        }
    }
}
