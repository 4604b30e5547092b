/*
 * Edge whose transition and target both switch on when RELEASE_REQUESTED is inactive; because the
 * two checks are identical, both switch in one pass through Activate, as soon as the previous
 * state is on with no sibling active.
 */
namespace ArchitectureLayer.Architecture.States.Transitions {
    class ReleasingToReleasedTransition : Transition 
    {
        private Condition releaseRequestCondition;

        public ReleasingToReleasedTransition(Functions[] functions,
                                             Condition[] transitionInputConditions,
                                             State previousState,
                                             State nextState)
            : base("ReleasingToReleased", functions, transitionInputConditions, previousState, nextState)
        {
            // The indexer throws KeyNotFoundException when RELEASE_REQUESTED is not among the
            // supplied conditions.
            releaseRequestCondition = inputConditions[Conditions.RELEASE_REQUESTED];
        }
        protected override bool CalculateNextStateActivation() {
            return !releaseRequestCondition.Activated;
        }
        protected override bool CalculateTransitionActivation() {
            return (!releaseRequestCondition.Activated);
        }

    }
}
