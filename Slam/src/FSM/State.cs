namespace FSM {
    public abstract class State<TMachine, TState> {
        protected State() { }

        /// <summary>
        /// Called when we first enter the state
        /// </summary>
        public virtual void Start(TMachine machine, TState prevState) {
        }

        public virtual void Stop(TMachine machine, TState nextState) {
        }

        /// <summary>
        /// Returning null or this same state keeps the machine where it is.
        /// </summary>
        public virtual TState Update(TMachine machine) {
            return default(TState);
        }

    }
}
