/*
 * Builds a fixed lifecycle graph of five conditions, seven registered states and ten transitions,
 * then switches UP on. Callers flip conditions through ChangeCondition. The state and transition
 * objects raise ValueChanged, and the two handlers here keep a single active state and a single
 * active transition. FunctionCanBeLaunched gates calls against those two fields. WaitForState
 * blocks a thread on a State's monitor until State_ValueChanged pulses it, and the architecture
 * events fire as RUNNING is entered or left. Release detaches every handler and nulls the
 * collections, so it has to be the last call on the instance.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Diagnostics;

namespace ArchitectureLayer.Architecture.States {
    /// <summary>
    /// Drives the lifecycle graph: conditions feed transitions, transitions activate states, and
    /// the active state (intersected with any active transition) decides which functions may be
    /// launched.
    /// </summary>
    internal class StatesManager : IStatesManager
    {
        /// <summary>
        /// Null until some state reports activation, and again whenever the active state reports
        /// deactivation; FunctionCanBeLaunched copies it to a local before testing it.
        /// </summary>
        private State activeState = null;
        /// <summary>
        /// Keyed by enum so WaitForState can find the State object; NotAllowed is stored here
        /// without a handler, so its changes never touch activeState.
        /// </summary>
        private Dictionary<States, State> states = new Dictionary<States, State>();
        /// <summary>
        /// The State objects that threads are currently blocked on in WaitForState;
        /// State_ValueChanged pulses a state only when it is found in this list.
        /// </summary>
        private List<State> awaitedStates = new List<State>();

        /// <summary>
        /// Direct references compared by identity in State_ValueChanged and passed into the
        /// transitions; they are the same objects held in the states dictionary.
        /// </summary>
        private State upState;
        private State runningState;
        private State updatingState;
        private State savingState;
        private State releasingState;
        private State releasedState;

        /// <summary>
        /// %1 is replaced by the state's Id before the message is written to the debug output.
        /// </summary>
        private const string _DEBUG_CONSUMEDPORTSET = "AK : State '%1' now active";
        private const string _DEBUG_CONSUMEDPORTRELEASED = "AK : State '%1' now inactive";
        /// <summary>
        /// Milliseconds, so WaitForState gives up after 30 seconds.
        /// </summary>
        private const int TIMEOUT_INIT = 30000;

        /// <summary>
        /// The last transition that reported activation, or null; when set, it narrows the
        /// functions FunctionCanBeLaunched accepts.
        /// </summary>
        private Transition activeTransition = null;
        /// <summary>
        /// Keyed by Transition.Id, so two transitions with the same id make AddTransition throw
        /// ArgumentException.
        /// </summary>
        private Dictionary<string, Transition> transitions = new Dictionary<string, Transition>();
        
        /// <summary>
        /// Holds one Condition per value added in BuildConditions; only these five can be changed.
        /// </summary>
        private Dictionary<Conditions, Condition> conditions = new Dictionary<Conditions, Condition>();

        /// <summary>
        /// Raised when RUNNING becomes active and the previous active state was not SAVING, for
        /// example on the change from UP or from UPDATING_TOPOLOGY.
        /// </summary>
        public event IStartingHandler StartingArchitecture;

        /// <summary>
        /// Raised when RUNNING stops being active and the new active state is not SAVING, for
        /// example on a change to RELEASING, to UPDATING_TOPOLOGY or to no state.
        /// </summary>
        public event IStoppingHandler StoppingArchitecture;
        
        /// <summary>
        /// Order matters: transitions look up conditions and states by reference, so both must
        /// exist first; activating UP last lets the transitions already see the change.
        /// </summary>
        public StatesManager() {
            BuildConditions();
            BuildStates();
            BuildTransitions();

            //initialise the archilayer status
            upState.ChangeValue(true);
        }
        /// <summary>
        /// Only creates the Condition objects; no handler is attached to them here, and they reach
        /// the graph as inputs of the transitions.
        /// </summary>
        private void BuildConditions() {
            AddCondition(Conditions.DOMAIN_ACTIONS_STILL_RUNNING);
            AddCondition(Conditions.INITIALIZATION_REQUESTED);
            AddCondition(Conditions.RELEASE_REQUESTED);
            AddCondition(Conditions.SAVE_REQUESTED);
            AddCondition(Conditions.TOPOLOGY_CHANGE_REQUESTED);
        }
        private void BuildStates() {
            // Added with states.Add rather than AddState, so NotAllowed gets no ValueChanged
            // handler.
            states.Add(States.NotAllowed, State._NotAllowed);
            // new Functions[1] holds one default-valued entry, so UP permits exactly that enum
            // value and nothing else.
            upState = new State(States.UP, new Functions[1]);
            // AddState both registers the state and subscribes State_ValueChanged, so UP's
            // activation in the constructor sets activeState.
            AddState(States.UP, upState);
            // RUNNING allows the widest set, nine functions, and it is the only state that allows
            // UpdateDynamicModules, GetGraphicalServiceScreen and SetDataToLoad.
            runningState = new State(States.RUNNING, new Functions[] { Functions.ArchiLayer_GetInformationProvider, Functions.ArchiLayer_GetServiceProvider, Functions.ArchiLayer_GetDataToSave, Functions.ArchiLayer_PrepareToRelease, Functions.ArchiLayer_UpdateDynamicModules,
                                                                       Functions.IInternalServicesProvider_ExecuteInternalService, Functions.IInternalServicesProvider_GetGraphicalServiceScreen, Functions.IServicesManager_StartDomainAction, Functions.ArchiLayer_SetDataToLoad });
            AddState(States.RUNNING, runningState);
            updatingState = new State(States.UPDATING_TOPOLOGY, new Functions[] { Functions.ArchiLayer_GetInformationProvider, Functions.ArchiLayer_GetServiceProvider, Functions.ArchiLayer_GetDataToSave, Functions.ArchiLayer_PrepareToRelease,
                                                                                  Functions.IServicesManager_StartDomainAction });
            AddState(States.UPDATING_TOPOLOGY, updatingState);
            savingState = new State(States.SAVING, new Functions[] { Functions.ArchiLayer_GetInformationProvider, Functions.ArchiLayer_GetServiceProvider, Functions.ArchiLayer_PrepareToRelease,
                                                                     Functions.IServicesManager_StartDomainAction, Functions.IInternalServicesProvider_ExecuteInternalService });
            AddState(States.SAVING, savingState);
            // Only GetDataToSave passes the state check while RELEASING is active.
            releasingState = new State(States.RELEASING, new Functions[] { Functions.ArchiLayer_GetDataToSave});
            AddState(States.RELEASING, releasingState);
            // An empty list, so once RELEASED is active FunctionCanBeLaunched returns false for
            // every function.
            releasedState = new State(States.RELEASED, new Functions[] { });
            AddState(States.RELEASED, releasedState);
        }
        private void BuildTransitions() {
            // Registered so its id is reserved; it has no endpoints and never activates.
            AddTransition(Transition._NotAllowed);

            // Each transition takes, in order, a function list, its input conditions, the source
            // state and the target state; the conditions come from the dictionary filled by
            // BuildConditions.
            Transitions.UpToRunningTransition upToRunningTransition = new Transitions.UpToRunningTransition(
                new Functions[] { Functions.ArchiLayer_UpdateDynamicModules },
                new Condition[] { conditions[Conditions.INITIALIZATION_REQUESTED] },
                upState,
                runningState
                );
            AddTransition(upToRunningTransition);

            // Lists DOMAIN_ACTIONS_STILL_RUNNING so a change of that flag re-evaluates the
            // transition, not only a save request.
            Transitions.RunningToSavingTransition runningToSavingTransition = new Transitions.RunningToSavingTransition(
                new Functions[] { Functions.ArchiLayer_PrepareToRelease, Functions.IInternalServicesProvider_ExecuteInternalService },
                new Condition[] { conditions[Conditions.SAVE_REQUESTED], conditions[Conditions.DOMAIN_ACTIONS_STILL_RUNNING] },
                runningState,
                savingState
                );
            AddTransition(runningToSavingTransition);

            // Releasing from RUNNING lists DOMAIN_ACTIONS_STILL_RUNNING with RELEASE_REQUESTED,
            // the same pair used by the RunningToSaving transition.
            Transitions.RunningToReleasingTransition runningToReleasingTransition = new Transitions.RunningToReleasingTransition(
                new Functions[] { },
                new Condition[] { conditions[Conditions.RELEASE_REQUESTED], conditions[Conditions.DOMAIN_ACTIONS_STILL_RUNNING] },
                runningState,
                releasingState
                );
            AddTransition(runningToReleasingTransition);

            Transitions.RunningToUpdatingTransition runningToUpdatingTransition = new Transitions.RunningToUpdatingTransition(
                new Functions[] { Functions.ArchiLayer_GetDataToSave, Functions.ArchiLayer_PrepareToRelease, Functions.ArchiLayer_SetDataToLoad },
                new Condition[] { conditions[Conditions.TOPOLOGY_CHANGE_REQUESTED] },
                runningState,
                updatingState
                );
            AddTransition(runningToUpdatingTransition);

            // RELEASE_REQUESTED is an input so that a release arriving during a save blocks the
            // return to RUNNING.
            Transitions.SavingToRunningTransition savingToRunningTransition = new Transitions.SavingToRunningTransition(
                new Functions[] { Functions.ArchiLayer_PrepareToRelease, Functions.IInternalServicesProvider_ExecuteInternalService },
                new Condition[] { conditions[Conditions.SAVE_REQUESTED], conditions[Conditions.RELEASE_REQUESTED] },
                savingState,
                runningState
                );
            AddTransition(savingToRunningTransition);

            // Shares its two conditions with SavingToRunningTransition; which of the two fires is
            // decided inside the transition classes.
            Transitions.SavingToReleasingTransition savingToReleasingTransition = new Transitions.SavingToReleasingTransition(
                new Functions[] { },
                new Condition[] { conditions[Conditions.SAVE_REQUESTED], conditions[Conditions.RELEASE_REQUESTED] },
                savingState,
                releasingState
                );
            AddTransition(savingToReleasingTransition);

            Transitions.ReleasingToReleasedTransition releasingToReleasedTransition = new Transitions.ReleasingToReleasedTransition(
                new Functions[] { },
                new Condition[] { conditions[Conditions.RELEASE_REQUESTED] },
                releasingState,
                releasedState
                );
            AddTransition(releasingToReleasedTransition);

            // Gives RELEASING a way back to SAVING, driven only by SAVE_REQUESTED.
            Transitions.ReleasingToSavingTransition releasingToSavingTransition = new Transitions.ReleasingToSavingTransition(
                new Functions[] { },
                new Condition[] { conditions[Conditions.SAVE_REQUESTED] },
                releasingState,
                savingState
                );
            AddTransition(releasingToSavingTransition);

            Transitions.UpdatingToRunningTransition updatingToRunningTransition = new Transitions.UpdatingToRunningTransition(
                new Functions[] { Functions.ArchiLayer_GetDataToSave, Functions.ArchiLayer_PrepareToRelease },
                new Condition[] { conditions[Conditions.TOPOLOGY_CHANGE_REQUESTED] },
                updatingState,
                runningState
                );
            AddTransition(updatingToRunningTransition);
        }

        /// <summary>
        /// Null when no transition is active; it is read without locking, so a caller sees a
        /// snapshot.
        /// </summary>
        public Transition ActiveTransition {
            get { return activeTransition; }
        }

        private void AddCondition(Conditions conditionId) {
            conditions.Add(conditionId, new Condition(conditionId));
        }
        private void AddState(States stateId, State state) {
            states.Add(stateId, state);
            state.ValueChanged += new IValueChangedHandler(State_ValueChanged);
        }
        /// <summary>
        /// Also subscribes Transition_ValueChanged, which Release later removes.
        /// </summary>
        private void AddTransition(Transition transition) {
            transitions.Add(transition.Id, transition);
            transition.ValueChanged += new IValueChangedHandler(Transition_ValueChanged);
        }

        /// <summary>
        /// Runs once per ValueChanged raised by a subscribed state and keeps activeState plus the
        /// start and stop events in step with it.
        /// </summary>
        private void State_ValueChanged(IActivable source, bool newValue) {
            State oldActiveState = activeState;
            State sender = source as State;
            System.Diagnostics.Debug.Assert(sender != null);

            // A state turning on becomes the single active state; the previous one is switched off
            // separately by the transition.
            if (newValue && activeState != sender) {
                activeState = sender;

                #region debug
                System.Diagnostics.Debug.WriteLine(
                    _DEBUG_CONSUMEDPORTSET.Replace("%1", activeState.Id)
                    );
                #endregion
            }


            if (!newValue && activeState == sender) {
                activeState = null;

                #region debug
                System.Diagnostics.Debug.WriteLine(
                    _DEBUG_CONSUMEDPORTRELEASED.Replace("%1", sender.Id)
                    );
                #endregion
            }

            // Events fire only when the active state actually changes, so a state reporting the
            // same value twice raises nothing.
            if (activeState != oldActiveState) {
                //update the architecting status
                if (activeState == runningState && oldActiveState != savingState)
                    OnStartArchitecture();

                // Leaving RUNNING for SAVING counts as a pause; this holds only if SAVING reports
                // on before RUNNING reports off, since an intermediate null active state would
                // fire StoppingArchitecture, and the same intermediate null on the way back fires
                // StartingArchitecture.
                if (oldActiveState == runningState && activeState != savingState)
                    OnStopArchitecture();
            }

            //exit the WaitForState function if the state activation is awaited and just ended
            if (awaitedStates.Contains(sender)) {
                // Pulse requires holding the monitor of the same object WaitForState waits on, and
                // it wakes a single waiting thread.
                lock (sender) {
                    Monitor.Pulse(sender);
                }
            }
        }
        /// <summary>
        /// The null check skips raising when nothing is subscribed.
        /// </summary>
        private void OnStopArchitecture() {
            if (StoppingArchitecture != null)
                StoppingArchitecture();
        }
        private void OnStartArchitecture() {
            if (StartingArchitecture != null)
                StartingArchitecture();
        }
        /// <summary>
        /// Mirrors State_ValueChanged for transitions, but raises no events and pulses no waiter.
        /// </summary>
        private void Transition_ValueChanged(IActivable source, bool newValue) {
            if (newValue && activeTransition != source)
                activeTransition = source as Transition;


            if (!newValue && activeTransition == source) {
                activeTransition = null;
            }

        }

        #region IStatesManager Members

        public void ChangeCondition(Conditions conditionToChange, bool newConditionValue)
        {
            // A value missing from the dictionary throws KeyNotFoundException; any resulting
            // activation reaches this class through the two handlers.
            conditions[conditionToChange].ChangeValue(newConditionValue);
        }
        public bool FunctionCanBeLaunched(Functions functionToLaunch) {

            // Starts true, so with no active transition only the state's list decides.
            bool functionCanBeLaunched = true;

            // While a transition is in progress a function must be allowed by both it and the
            // current state.
            Transition currentTransition = activeTransition;
            if (currentTransition != null) {
                functionCanBeLaunched = currentTransition.AllowedFunctions.Contains(functionToLaunch);            
            }
            
            // No function is allowed while no state is active, for example after Release or between
            // a state going off and the next coming on.
            State currentState = activeState;
            // For example, with RUNNING active and a transition whose AllowedFunctions holds
            // GetDataToSave, PrepareToRelease and SetDataToLoad, SetDataToLoad passes both checks,
            // while StartDomainAction fails the transition check even though RUNNING allows it.
            functionCanBeLaunched = functionCanBeLaunched && currentState != null && currentState.AllowedFunctions.Contains(functionToLaunch);

            return functionCanBeLaunched;
        }
        public bool WaitForState(States awaitedState) {
            // Throws KeyNotFoundException for an unregistered value; NotAllowed is registered but
            // has no handler, so waiting on it ends by timeout unless it is already active.
            State state = states[awaitedState];

            bool awaitResult;
            // Already active returns true at once; otherwise false means 30 s passed with no
            // change to that state.
            if (state.Activated)
                awaitResult = true;
            else {
                lock (awaitedStates) {
                    awaitedStates.Add(state);
                }

                // Wait releases the lock on state while blocked, which lets State_ValueChanged
                // take it and pulse.
                lock (state) {
                    // Wakes on any change of the state, including deactivation, so true only means
                    // it changed, not that it is now active.
                    awaitResult = Monitor.Wait(state, TIMEOUT_INIT);
                    Debug.WriteLine("waitresult = " + awaitResult.ToString());
                }

                lock (awaitedStates) {
                    // Removes by reference every entry for this state.
                    awaitedStates.RemoveAll(foundState => state == foundState);
                }
            }
            return awaitResult;
        }

        /// <summary>
        /// Unsubscribes and drops everything; FunctionCanBeLaunched then refuses every function, and
        /// any other later call on this instance throws, since the collections become null.
        /// </summary>
        public void Release() {
            // Removing through a new delegate instance works because delegate equality compares
            // the target and the method.
            foreach (KeyValuePair<string, Transition> transition in transitions) {
                transition.Value.ValueChanged -= new IValueChangedHandler(Transition_ValueChanged);            
            }
            transitions.Clear();
            transitions = null;
            activeTransition = null;

            conditions.Clear();
            conditions = null;

            foreach (KeyValuePair<States, State> state in states) {
                state.Value.ValueChanged -= new IValueChangedHandler(State_ValueChanged);
            }
            states.Clear();
            states = null;

            // Clearing before nulling drops the waiting entries, so no later state change pulses a
            // waiter.
            awaitedStates.Clear();
            awaitedStates = null;

            activeState = null;

            upState = null;
            runningState = null;
            updatingState = null;
            savingState = null;
            releasingState = null;
            releasedState = null;
        }
        #endregion
    }
}
