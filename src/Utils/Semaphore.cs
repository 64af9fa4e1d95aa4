/*
 * Counts nested locks and calls the handler only when the state flips between unlocked and locked,
 * not on every count change.
 */
using System;

namespace peldador.Utils
{
	public class Semaphore
	{
		private Action<Semaphore> mStateChangedHandler;

		private uint _mNumberOfLocks;
		public uint NumberOfLocks {
			get {
				return _mNumberOfLocks;
			}
		}

		public bool IsLocked
		{
			get {
				return _mNumberOfLocks != 0;
			}
		}

		public Semaphore (Action<Semaphore> stateChangedHandler)
		{
			mStateChangedHandler = stateChangedHandler;
		}

		public void AddLock ()
		{
			// The post-increment compares the old count, so only the step from 0 to 1 notifies.
			if (_mNumberOfLocks++ == 0 && mStateChangedHandler != null)
			{
				mStateChangedHandler (this);
			}
		}

		public void RemoveLock ()
		{
			// Removals at zero are ignored, so the count never wraps below zero.
			if (_mNumberOfLocks > 0)
			{
				_mNumberOfLocks -= 1;
				if (_mNumberOfLocks == 0 && mStateChangedHandler != null)
				{
					mStateChangedHandler (this);
				}
			}
		}

		public void ClearLocks ()
		{
			// Removes locks one at a time so the handler fires exactly once, on reaching zero.
			while (NumberOfLocks > 0)
			{
				RemoveLock ();
			}
		}
	}
}
