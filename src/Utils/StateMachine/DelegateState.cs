/*
 * State that runs a supplied handler with the owner, so a state can be written as a plain method
 * or lambda.
 */
using UnityEngine;

namespace peldador.Utils.StateMachine
{
	public class DelegateState<TOwner> : IState<TOwner>
	{
		public delegate void DelegateStateHandler(TOwner owner);

		private DelegateStateHandler mHandler;

		public DelegateState (DelegateStateHandler handler)
		{
			mHandler = handler;
		}

		public void Run (TOwner owner)
		{
			mHandler (owner);
		}
	}
}
