/*
 * Edge whose two checks differ: the transition turns on when INITIALIZATION_REQUESTED is raised,
 * and its target turns on only once that request is cleared again.
 */
namespace ArchitectureLayer.Architecture.States.Transitions {
    public class UpToRunningTransition : Transition 
    {
        private Condition initializationRequestCondition;

        public UpToRunningTransition(Functions[] functions,
                                             Condition[] transitionInputConditions,
                                             State previousState,
                                             State nextState)
            : base("UpToRunning", functions, transitionInputConditions, previousState, nextState)
        {
            initializationRequestCondition = inputConditions[Conditions.INITIALIZATION_REQUESTED];
        }

        /// <summary>
        /// While the request is still active this returns false, so the target stays off and the
        /// transition waits in its on state until the condition event re-enters Activate.
        /// </summary>
        protected override bool CalculateNextStateActivation() {
            return (!initializationRequestCondition.Activated);
        }

        protected override bool CalculateTransitionActivation() {
            return initializationRequestCondition.Activated;
        }
    }

}
