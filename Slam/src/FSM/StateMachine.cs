/*
 * Generic finite state machine in two forms: a plain class driven by explicit StartFSM, UpdateFSM
 * and StopFSM calls, and a Unity MonoBehaviour driven by Unity's Start, Update and OnDestroy. A
 * state asks for a transition by returning another state from its Update. The machine stores that
 * as the pending state and applies it on the following tick, stopping the old state before
 * starting the new one. Setting State switches at once, while setting NextState waits for the next
 * tick.
 */
namespace FSM {
    /// <summary>
    /// Generic, not dependent on MB
    /// </summary>
    public class Machine<TMachine, TState> where TMachine : class where TState : State<TMachine, TState> {
        /// <summary>
        /// Pending state: the state StartFSM enters, and the target UpdateFSM switches to whenever
        /// it differs from state.
        /// </summary>
        TState nextState;
        TState state;

        /// <summary>
        /// Gates UpdateFSM and starts false, so nothing runs until StartFSM is called.
        /// </summary>
        bool running;

        public Machine() { }

        /// <summary>
        /// Starts immediately, so the initial state's Start runs inside the constructor with a null
        /// previous state.
        /// </summary>
        public Machine(TState initialState) {
            nextState = initialState;

            StartFSM();
        }

        ~Machine() {
            if (running) {
                StopFSM();
            }
        }

        /// <summary>
        /// A second call while running does nothing; with a null NextState the machine still counts
        /// as running but has no state.
        /// </summary>
        public virtual void StartFSM() {
            if (!running) {
                state = nextState;
                if (state != null) {
                    state.Start(this as TMachine, null);
                }

                running = true;
            }
        }

        /// <summary>
        /// Stop gets a null next state here, unlike a transition; keeping the state in nextState
        /// lets a later StartFSM resume it.
        /// </summary>
        public virtual void StopFSM() {
            if (running) {
                if (state != null) {
                    nextState = state;
                    state.Stop(this as TMachine, null);
                }

                running = false;
            }
        }

        /// <summary>
        /// False while running if no state has been set.
        /// </summary>
        public bool Running {
            get {
                return running && (state != null);
            }
        }

        public TState NextState {
            get {
                return nextState;
            }
            set {
                nextState = value;
            }
        }

        public TState State {
            get {
                return state;
            }
            set {
                SetState(value);
            }
        }

        /// <summary>
        /// Hook run after the new state's Start on every SetState; either argument may be null.
        /// </summary>
        public virtual void OnStateChanged(TState lastState, TState newState) {

        } 

        /// <summary>
        /// Order matters: the old state's Stop sees the incoming state, then the new state's Start
        /// sees the outgoing one. Setting the current state again stops and restarts it.
        /// </summary>
        public virtual void SetState(TState next) {
            TState prev = state;
            nextState = next;

            if (state != null) {
                state.Stop(this as TMachine, nextState);
            }
            state = nextState;
            if (state != null) {
                state.Start(this as TMachine, prev);
            }
            OnStateChanged(prev, state);
        }

        /// <summary>
        /// A returned state becomes pending only if it is non-null and differs from the current
        /// one, so the switch lands one tick later: A returns B on tick 1, and tick 2 stops A,
        /// starts B, then runs B.Update.
        /// </summary>
        public virtual void UpdateFSM() {
            if (running) {
                if (nextState != state) {
                    SetState(nextState);
                }

                if (state != null) {
                    TState newNextState = state.Update(this as TMachine);
                    if ((newNextState != state) && (newNextState != null)) {
                        nextState = newNextState;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Monobehaviour specific FSM 
    /// </summary>
    public class MachineMonoBehaviour<TMachine, TState> : UnityEngine.MonoBehaviour // play nice in unity
                                            where TMachine : UnityEngine.MonoBehaviour
                                            where TState : State<TMachine, TState> {
        TState nextState;
        TState state;

        bool running;

        public MachineMonoBehaviour() {
        }

        protected virtual void Awake() {
        }

        /// <summary>
        /// Plays the part of StartFSM, so NextState must be set before Unity calls Start.
        /// </summary>
        protected virtual void Start() {
            if (!running) {
                state = nextState;
                if (state != null) {
                    state.Start(this as TMachine, null);
                }

                running = true;
            }
        }

        /// <summary>
        /// Stops the current state with a null next state when the component is destroyed.
        /// </summary>
        protected virtual void OnDestroy() {
            if (running) {
                if (state != null) {
                    nextState = state;
                    state.Stop(this as TMachine, null);
                }

                running = false;
            }
        }

        public bool Running {
            get {
                return running && (state != null);
            }
        }

        public TState NextState {
            get {
                return nextState;
            }
            set {
                nextState = value;
            }
        }

        public TState State {
            get {
                return state;
            }
            set {
                SetState(value);
            }
        }

        /// <summary>
        /// Same Stop-then-Start order as Machine.SetState, but with no change hook.
        /// </summary>
        protected virtual void SetState(TState next) {
            TState prev = state;
            nextState = next;

            if (state != null) {
                state.Stop(this as TMachine, nextState);
            }
            state = nextState;
            if (state != null) {
                state.Start(this as TMachine, prev);
            }
        }

        /// <summary>
        /// Runs once per frame with the same one-frame delay on transitions as UpdateFSM.
        /// </summary>
        protected virtual void Update() {
            if (running) {
                if (nextState != state) {
                    SetState(nextState);
                }

                if (state != null) {
                    TState newNextState = state.Update(this as TMachine);
                    if ((newNextState != state) && (newNextState != null)) {
                        nextState = newNextState;
                    }
                }
            }
        }
    }
}
