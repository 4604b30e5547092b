/*
 * Holds one named boolean input of the state machine and raises ValueChanged only when its value
 * actually flips; that event is what wakes the transitions listening to it.
 */
using System;

namespace ArchitectureLayer.Architecture.States {
    public class Condition : IActivable {
        private string id;
        private Conditions conditionId;

        private bool activated = false;
        public bool Activated {
            get { return activated; }
        }

        public Condition(Conditions providedConditionId) {
            // Id is the enum member's name, so it always matches the Conditions value the instance
            // was built from.
            id = Enum.GetName(typeof(Conditions), providedConditionId);
            conditionId = providedConditionId;
        }


        public string Id {
            get { return id; }
        }

        public Conditions ConditionId {
            get { return conditionId; }
        }

        public void ChangeValue(bool newActivated) {
            if (newActivated != activated)
                OnActivatedChanged(newActivated);
        }
        /// <summary>
        /// The field is set before the event fires, so handlers that read Activated see the new
        /// value.
        /// </summary>
        private void OnActivatedChanged(bool newActivated) {
            activated = newActivated;

            if (ValueChanged != null)
                ValueChanged(this, newActivated);
        }
        public event IValueChangedHandler ValueChanged;
    }
}
