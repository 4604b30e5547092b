/*
 * Represents one node of the state machine: an on/off flag that raises ValueChanged only on real
 * changes, the functions allowed while in it, and the transitions leaving it. Each Transition
 * registers itself in that list when it is built.
 */
using System;
using System.Collections.Generic;

namespace ArchitectureLayer.Architecture.States {
    public class State : IActivable, IFunctionsAllower, System.IDisposable {
        private string id;

        private bool activated = false;
        public bool Activated {
            get { return activated; }
        }

        private bool disposed;

        private List<Functions> allowedFunctions = new List<Functions>();
        /// <summary>
        /// Transitions scan this list so that a transition does not activate while another one
        /// leaving the same state is active.
        /// </summary>
        private List<Transition> exitingTransitions = new List<Transition>();

        public State(States stateId, Functions[] functions) {
            id = Enum.GetName(typeof(States), stateId);
            allowedFunctions.AddRange(functions);
        }

        /// <summary>
        /// Leaves the allowed functions empty; used for the _NotAllowed sentinel that Transition's
        /// placeholder constructor points both ends at.
        /// </summary>
        protected State(States stateId) {
            id = Enum.GetName(typeof(States), stateId);
        }

        public static readonly State _NotAllowed = new State(States.NotAllowed);

        public string Id {
            get { return id; }
        }

        public void ChangeValue(bool newActivated)
        {
            if (newActivated != activated)
                OnActivatedChanged(newActivated);
        }
        /// <summary>
        /// Activated is updated before the event fires, so handlers such as a transition's Activate
        /// see the new state.
        /// </summary>
        private void OnActivatedChanged(bool newActivated) {
            activated = newActivated;

            if (ValueChanged != null)
                ValueChanged(this, newActivated);
        }
        public event IValueChangedHandler ValueChanged;

        public List<Functions> AllowedFunctions {
            get { return allowedFunctions; }
        }
        public List<Transition> ExitingTransitions {
            get { return exitingTransitions; }
        }

        #region IDisposable Members

        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// Only the allowed functions are cleared and the exiting transition list is kept; calls
        /// after the first do nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing) {
            if (!disposed) {
                if (disposing) {
                    if (allowedFunctions != null)
                        allowedFunctions.Clear();
                }
                disposed = true;
            }
        }

        #endregion
    }
}
