/*
 * Holds a set of allowed state keys and a current state, and raises OnStateChanged whenever
 * SetState actually switches to a registered key.
 */
using System.Collections.Generic;

namespace peldador.Skyfish {
    public class StateMachineManager {
        public delegate void StateMachineStateChangedHandler(StateMachineManager stateMachine);

        public event StateMachineStateChangedHandler OnStateChanged;

        private object _mCurrentState;
        private HashSet<object> mStates = new HashSet<object>();

        public object CurrentState {
            get {
                return _mCurrentState;
            }
        }

        public void AddState(object key) {
            mStates.Add(key);
        }

        public void RemoveState(object key) {
            mStates.Remove(key);
        }

        /// <summary>
        /// The state must be non-null. Example: with A registered and current, SetState(A) does
        /// nothing, SetState(A, true) raises the event again, and an unregistered key is ignored.
        /// </summary>
        public void SetState(object state, bool shouldOverride = false) {
            if (shouldOverride || !state.Equals(CurrentState)) {
                if (mStates.Contains(state)) {
                    _mCurrentState = state;
                    if (OnStateChanged != null) {
                        OnStateChanged(this);
                    }
                }
            }
        }
    }
}
