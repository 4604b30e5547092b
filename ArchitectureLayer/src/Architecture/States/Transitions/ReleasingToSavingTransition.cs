/*
 * Edge that switches on, together with its target, as soon as SAVE_REQUESTED is active while the
 * previous state is on and no sibling transition is active.
 */
namespace ArchitectureLayer.Architecture.States.Transitions {
    class ReleasingToSavingTransition : Transition 
    {
        private Condition saveRequestCondition;

        public ReleasingToSavingTransition(Functions[] functions,
                                             Condition[] transitionInputConditions,
                                             State previousState,
                                             State nextState)
            : base("ReleasingToSaving", functions, transitionInputConditions, previousState, nextState)
        {
            // The indexer throws KeyNotFoundException if SAVE_REQUESTED was not among the
            // conditions passed in.
            saveRequestCondition = inputConditions[Conditions.SAVE_REQUESTED];
        }

        protected override bool CalculateNextStateActivation() {
            return saveRequestCondition.Activated;
        }
        protected override bool CalculateTransitionActivation() {
            return saveRequestCondition.Activated;
        }
    }
}
