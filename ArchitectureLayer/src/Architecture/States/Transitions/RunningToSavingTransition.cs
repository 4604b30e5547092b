/*
 * Edge that fires when SAVE_REQUESTED is active and DOMAIN_ACTIONS_STILL_RUNNING is not; since
 * both checks call ValidateTransition, the transition and its target switch together.
 */
namespace ArchitectureLayer.Architecture.States.Transitions {
    class RunningToSavingTransition : Transition 
    {
        private Condition saveRequestCondition;
        private Condition actionsRunningCondition;

        public RunningToSavingTransition(Functions[] functions,
                                             Condition[] transitionInputConditions,
                                             State previousState,
                                             State nextState)
            : base("RunningToSaving", functions, transitionInputConditions, previousState, nextState)
        {
            // Both conditions must be supplied, or the dictionary lookup throws.
            saveRequestCondition = inputConditions[Conditions.SAVE_REQUESTED];
            actionsRunningCondition = inputConditions[Conditions.DOMAIN_ACTIONS_STILL_RUNNING];
        }

        protected override bool CalculateNextStateActivation() {
            return ValidateTransition();
        }

        protected override bool CalculateTransitionActivation() {
            return ValidateTransition();
        }

        /// <summary>
        /// Example: a save requested while actions still run gives false; when the running
        /// condition later clears, its event re-runs Activate and this returns true.
        /// </summary>
        private bool ValidateTransition() {
            return (saveRequestCondition.Activated && !actionsRunningCondition.Activated);
        }
    }

}
