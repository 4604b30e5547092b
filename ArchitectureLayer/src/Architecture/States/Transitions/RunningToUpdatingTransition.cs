/*
 * Edge that switches on, along with its target, while TOPOLOGY_CHANGE_REQUESTED is active.
 */
namespace ArchitectureLayer.Architecture.States.Transitions {
    class RunningToUpdatingTransition : Transition 
    {
        private Condition topologyChangeRequestCondition;

        public RunningToUpdatingTransition(Functions[] functions,
                                             Condition[] transitionInputConditions,
                                             State previousState,
                                             State nextState)
            : base("RunningToUpdating", functions, transitionInputConditions, previousState, nextState)
        {
            // Throws KeyNotFoundException when TOPOLOGY_CHANGE_REQUESTED is not among the supplied
            // conditions.
            topologyChangeRequestCondition = inputConditions[Conditions.TOPOLOGY_CHANGE_REQUESTED];
        }

        /// <summary>
        /// This uses the same test as the transition check, so the target is switched on in the
        /// same Activate call that turns the transition on.
        /// </summary>
        protected override bool CalculateNextStateActivation() {
            return topologyChangeRequestCondition.Activated;
        }
        protected override bool CalculateTransitionActivation() {
            return topologyChangeRequestCondition.Activated;
        }

    }
}
