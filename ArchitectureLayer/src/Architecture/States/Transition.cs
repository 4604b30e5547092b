/*
 * Base class for guarded edges between two States: it listens to its input Conditions and to both
 * end states, and decides when to switch itself on and then its target. Activation has two stages.
 * CalculateTransitionActivation, overridden per edge, turns the transition on.
 * CalculateNextStateActivation then decides whether the next state is activated and the previous
 * one dropped. Everything runs synchronously inside ValueChanged handlers, so a single change can
 * cascade through several states and transitions.
 */
using System;
using System.Collections.Generic;
using ArchitectureLayer.Architecture.States.Transitions;

namespace ArchitectureLayer.Architecture.States {
    public abstract class Transition : IActivable, IFunctionsAllower, System.IDisposable {
        #region messages d'erreurs
        private const string _EXCEPTION_PREVIOUS_STATE_NOT_SET = "Transition (%1) : previous state not set.";
        private const string _EXCEPTION_NEXT_STATE_NOT_SET = "Transition (%1) : next state not set.";
        #endregion


        private readonly string id;
        private bool disposed;

        private readonly List<Functions> allowedFunctions = new List<Functions>();

        private bool activated = false;
        public bool Activated {
            get { return activated; }
        }

        public static readonly NotAllowedTransition _NotAllowed = new NotAllowedTransition();

        /// <summary>
        /// Keyed by condition id; subclasses fetch their guards from it in their constructors, and
        /// a duplicate id among the supplied conditions makes Dictionary.Add throw.
        /// </summary>
        protected Dictionary<Conditions, Condition> inputConditions = new Dictionary<Conditions, Condition>();
        private readonly State previousState;
        private readonly State nextState;

        protected Transition(string transitionId, IEnumerable<Functions> functions, IEnumerable<Condition> transitionInputConditions, State transitionPreviousState, State transitionNextState) {
            id = transitionId;
            allowedFunctions.AddRange(functions);
            
            foreach (Condition condition in transitionInputConditions) {
                inputConditions.Add(condition.ConditionId, condition);
                condition.ValueChanged += new IValueChangedHandler(InputCondition_ValueChanged);
            }

            previousState = transitionPreviousState;
            previousState.ValueChanged += new IValueChangedHandler(PreviousState_ValueChanged);
            // Registering here lets sibling transitions of the same previous state see this one in
            // Activate.
            previousState.ExitingTransitions.Add(this);

            nextState = transitionNextState;
            nextState.ValueChanged += new IValueChangedHandler(NextState_ValueChanged);

            CheckIntegrity();
        }
        /// <summary>
        /// Placeholder constructor for the NotAllowed sentinel: no functions, no conditions and no
        /// event subscriptions, with both ends pointing to State._NotAllowed.
        /// </summary>
        protected Transition(string transitionId){
            id = transitionId;
            previousState = State._NotAllowed;
            nextState = State._NotAllowed;
        }

        /// <summary>
        /// Each error message gets the transition id in place of %1.
        /// </summary>
        private void CheckIntegrity() {
            if (previousState == null)
                throw new Exception(_EXCEPTION_PREVIOUS_STATE_NOT_SET.Replace("%1", id));

            if (nextState == null)
                throw new Exception(_EXCEPTION_NEXT_STATE_NOT_SET.Replace("%1", id));

        }
        private void InputCondition_ValueChanged(IActivable source, bool newValue) {
            Activate();
        }

        private void PreviousState_ValueChanged(IActivable source, bool newValue) {
            Activate();
        }
        private void NextState_ValueChanged(IActivable source, bool newValue) {
            // Once the target state is on, the transition has done its job and is reset to off.
            if (newValue)
                ChangeValue(false);
        }
        public string Id {
            get { return id; }
        }

        public void ChangeValue(bool newActivated)
        {
            if (newActivated != activated)
                OnActivatedChanged(newActivated);
        }
        private void OnActivatedChanged(bool newActivated) {
            activated = newActivated;

            if (ValueChanged != null)
                ValueChanged(this, newActivated);
        }
        public event IValueChangedHandler ValueChanged;

        public List<Functions> AllowedFunctions {
            get { return allowedFunctions; }
        }

        /// <summary>
        /// Called on every change of an input condition or of the previous state. Example: for
        /// UpToRunning, raising INITIALIZATION_REQUESTED while the previous state is active turns
        /// the transition on, but the next-state check returns false. When the request is later
        /// cleared, the condition event re-enters here with activated true. ActivateNextState then
        /// turns the target on, which resets this transition, and then turns the previous state
        /// off.
        /// </summary>
        private void Activate() {
            if (activated)
                ActivateNextState();
            else
                if (previousState.Activated) {
                    //another transition leaving the previous state of this transition may be already activated
                    List<Transition> selectedPreviousStateExitingTransitions = previousState.ExitingTransitions;
                    bool exitingTransitionStillActivated = false;
                    foreach(Transition selectedTransition in selectedPreviousStateExitingTransitions) {
                        // An active transition out of the same previous state blocks this one, so
                        // only one exiting transition is on at a time.
                        if (selectedTransition.Activated && selectedTransition != this) {
                            //there is an already activated transition, because only one transition out of a state can be activated
                            ChangeValue(false);
                            exitingTransitionStillActivated = true;
                            break;
                        }
                    }

                    //if there is not still activated transition
                    if (!exitingTransitionStillActivated) {
                        
                        bool transitionToBeActivated = CalculateTransitionActivation();

                        ChangeValue(transitionToBeActivated);

                        // When both checks share a predicate, as in RunningToSaving, the
                        // transition and its target switch on within this same call.
                        if (activated)
                            ActivateNextState();
                    }
                } else
                    ChangeValue(false);
        }

        /// <summary>
        /// The next state is switched before the previous one is dropped. Each change raises
        /// events, so transitions out of the next state evaluate at once, and transitions out of
        /// the previous state then re-evaluate with it inactive and stay or go off.
        /// </summary>
        private void ActivateNextState() {
            bool nextStateToBeActivated = CalculateNextStateActivation();
            nextState.ChangeValue(nextStateToBeActivated);

            if (nextStateToBeActivated)
                previousState.ChangeValue(false);
        }

        /// <summary>
        /// calcule l'activation de l'État en sortie de la transition.
        /// </summary>
        protected virtual bool CalculateNextStateActivation() {
            return false;
        }

        /// <summary>
        /// The base checks return false, so a transition that overrides neither, such as
        /// NotAllowedTransition, never turns itself or any state on.
        /// </summary>
        protected virtual bool CalculateTransitionActivation() {
            return false;
        }

        #region IDisposable Members
        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// Unhooks the handlers from both end states; repeat calls do nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing) {
            if (!disposed) {
                if (disposing) {
                    if(previousState != null)
                        previousState.ValueChanged -= new IValueChangedHandler(PreviousState_ValueChanged);
                    if(nextState != null)
                        nextState.ValueChanged -= new IValueChangedHandler(NextState_ValueChanged);
                }
                disposed = true;
            }
        }
        #endregion
    }
}
