/*
 * Runs states keyed by arbitrary objects for an owner and queues requests that arrive while a
 * state is busy. A non-prioritary state counts as finished as soon as Run returns. A prioritary
 * state stays current until NotifyCompletion is called, and then the oldest queued key runs. Calls
 * to SetState made from inside a state's Run are queued, not run nested.
 */
using System.Collections.Generic;

namespace peldador.Utils.StateMachine
{
	public class StateMachine<TOwner> : IStateMachine<TOwner>
	{
		/// <summary>
		/// Pairs a state with its prioritary flag, which decides whether the machine waits for
		/// NotifyCompletion after running it.
		/// </summary>
		private class StateContainer 
		{
			private bool _mIsPrioritary;
			private IState<TOwner> _mContainedState;

			public StateContainer(bool isPrioritary, IState<TOwner> containedState)
			{
				_mIsPrioritary = isPrioritary;
				_mContainedState = containedState;
			}

			public IState<TOwner> ContainedState {
				get {
					return _mContainedState;
				}
			}

			public bool IsPrioritary {
				get {
					return _mIsPrioritary;
				}
			}
		}

		private Dictionary<object, StateContainer> mStates = new Dictionary<object, StateContainer>();
		private Queue<object>     mNextStateKeys = new Queue<object>();
		private object _mRunningStateKey;
		private StateContainer RunningStateContainer
		{
			get {
				return mStates [_mRunningStateKey];
			}
		}
		public object RunningStateKey
		{
			get {
				return _mRunningStateKey;
			}
		}

		private TOwner mOwner;
		private bool mAlreadyCompletedState;

		public StateMachine (TOwner owner)
		{
			mOwner = owner;
		}

		private void RunNextState()
		{
			// Completion is marked before dequeuing so that the following SetState runs at once
			// instead of queueing again.
			mAlreadyCompletedState = true;
			if (mNextStateKeys.Count > 0)
			{
				// Takes only one key. The chain continues because SetState calls back here
				// whenever the dequeued state is non-prioritary.
				SetState (mNextStateKeys.Dequeue ());
			}
		}

		public void AddState (object key, bool isPrioritary, IState<TOwner> state)
		{
			if (state is ObjectState<TOwner>)
			{
				ObjectState<TOwner> objectState = (ObjectState<TOwner>)state;
				objectState.StateMachine = this;
			}
			// Dictionary.Add throws on a duplicate key.
			mStates.Add (key, new StateContainer (isPrioritary, state));
		}

		public void SetState (object key)
		{
			// The first call, or a call after completion, runs immediately; any other call waits
			// in the queue. Example: while prioritary A is running, SetState(B) queues B, and
			// NotifyCompletion then runs B.
			if (_mRunningStateKey == null || mAlreadyCompletedState)
			{
				_mRunningStateKey = key;
				mAlreadyCompletedState = false;
				// An unknown key makes the mStates lookup throw KeyNotFoundException after
				// _mRunningStateKey has already been changed.
				RunningStateContainer.ContainedState.Run (mOwner);
				if (!RunningStateContainer.IsPrioritary)
				{
					RunNextState ();
				}
			}
			else 
			{
				mNextStateKeys.Enqueue (key);
			}
		}

		public void NotifyCompletion (object key)
		{
			// Completes whichever state is current, regardless of the key passed in.
			RunNextState ();
		}
	}
}
