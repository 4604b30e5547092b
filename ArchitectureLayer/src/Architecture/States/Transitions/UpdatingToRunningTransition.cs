/*
 * Edge that switches on, with its target, once TOPOLOGY_CHANGE_REQUESTED is inactive, which is the
 * inverse of RunningToUpdating's test.
 */
namespace ArchitectureLayer.Architecture.States.Transitions {
    class UpdatingToRunningTransition : Transition 
    {
        private Condition topologyChangeRequestCondition;
        public UpdatingToRunningTransition(Functions[] functions,
                                             Condition[] transitionInputConditions,
                                             State previousState,
                                             State nextState)
            : base("UpdatingToRunning", functions, transitionInputConditions, previousState, nextState)
        {
            // The indexer throws KeyNotFoundException when TOPOLOGY_CHANGE_REQUESTED is missing.
            topologyChangeRequestCondition = inputConditions[Conditions.TOPOLOGY_CHANGE_REQUESTED];
        }

        /// <summary>
        /// The transition only turns on when the request is already off, so this check is true in
        /// the same pass and the target switches at once.
        /// </summary>
        protected override bool CalculateNextStateActivation() {
            return !topologyChangeRequestCondition.Activated;
        }
        
        protected override bool CalculateTransitionActivation() {
            return (!topologyChangeRequestCondition.Activated);
        }
    }
}
