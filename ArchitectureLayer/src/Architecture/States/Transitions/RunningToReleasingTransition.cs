/*
 * Edge that fires when RELEASE_REQUESTED is active and DOMAIN_ACTIONS_STILL_RUNNING is not; since
 * both checks call ValidateTransition, the transition and its target switch together.
 */
namespace ArchitectureLayer.Architecture.States.Transitions {
    class RunningToReleasingTransition : Transition 
    {
        private Condition actionsRunningCondition;
        private Condition releaseRequestCondition;

        public RunningToReleasingTransition(Functions[] functions,
                                             Condition[] transitionInputConditions,
                                             State previousState,
                                             State nextState)
            : base("RunningToReleasing", functions, transitionInputConditions, previousState, nextState)
        {
            // Both conditions must be supplied, or the dictionary lookup throws.
            actionsRunningCondition = inputConditions[Conditions.DOMAIN_ACTIONS_STILL_RUNNING];
            releaseRequestCondition = inputConditions[Conditions.RELEASE_REQUESTED];
        }

        protected override bool CalculateNextStateActivation() {
            return ValidateTransition();
        }

        protected override bool CalculateTransitionActivation() {
            return ValidateTransition();
        }

        /// <summary>
        /// Example: a release requested while actions still run gives false; when the running
        /// condition later clears, its event re-runs Activate and this returns true.
        /// </summary>
        private bool ValidateTransition() {
            return (releaseRequestCondition.Activated && !actionsRunningCondition.Activated);
        }
    }
}
