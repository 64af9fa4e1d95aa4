using UnityEngine;

namespace peldador.Utils.StateMachine
{
    /// <summary>
    /// Base class for states written as subclasses: Run forwards to RunState.
    /// </summary>
    public abstract class ObjectState<TOwner> : IState<TOwner>
    {
        private IStateMachine<TOwner> _mStateMachine;
        public IStateMachine<TOwner> StateMachine
        {
            get
            {
                return _mStateMachine;
            }
            internal set
            {
                _mStateMachine = value;
            }
        }

        /// <summary>
        /// The machine passed in here is overwritten by StateMachine.AddState, which uses the
        /// internal setter to assign itself.
        /// </summary>
        public ObjectState(IStateMachine<TOwner> stateMachine)
        {
            _mStateMachine = stateMachine;
        }

        public void Run(TOwner owner)
        {
            RunState(owner);
        }

        public abstract void RunState(TOwner owner);
    }
}
