/*
 * Sentinel transition that links no real states and never activates, since it overrides neither
 * check.
 */
namespace ArchitectureLayer.Architecture.States.Transitions {
    public class NotAllowedTransition : Transition {
        public NotAllowedTransition() : base("NotAllowed"){}
    }
}
