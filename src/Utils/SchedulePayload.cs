/*
 * Tracks one scheduled action. NeedsToCall adds each tick's time and reports when the interval is
 * reached, and Invoke runs the action and counts calls, returning true when a finite limit is hit
 * so that the caller can drop the payload. Stop and Reset only set the flag or the time that
 * RunUpdates reads.
 */
using System;

namespace peldador.Utils
{
    public class SchedulePayload
    {
        private uint mNumberOfTimesToCall = 0;
        private uint mActualNumberOfCalls = 0;
        private float mCurrentTime = 0f;
        private float mInterval = 0f;
        private Action _mAction;

        public SchedulePayload(System.Action action, uint numberOfTimesToCall, float interval)
        {
            _mAction = action;
            mNumberOfTimesToCall = numberOfTimesToCall;
            if (IsInfinity)
            {
                // For unlimited payloads this counter is never advanced, since Invoke counts only
                // finite ones.
                mActualNumberOfCalls = mNumberOfTimesToCall;
            }
            mCurrentTime = 0;
            mInterval = interval;
            NeedsToRemove = false;
        }

        internal bool NeedsToRemove { get; private set; }
        internal bool Paused { get; set; }
        internal Action Action
        {
            get { return _mAction; }
        }

        bool IsInfinity
        {
            get { return mNumberOfTimesToCall == Constants.INFINITY_NUMBER_OF_TIMES_TO_CALL; }
        }

        internal void Reset()
        {
            mCurrentTime = 0f;
        }

        internal void Stop()
        {
            NeedsToRemove = true;
        }

        internal bool NeedsToCall(float time)
        {
            mCurrentTime += time;
            // Fires at most once per tick and keeps the remainder. With interval 0.5, ticks of 0.3
            // and 0.4 fire on the second tick and leave 0.2; an accumulated 1.2 also fires only
            // once and keeps 0.2. An interval of zero or less fires every tick and resets the time
            // to zero.
            bool lResult = mCurrentTime.CompareTo(mInterval) >= 0;
            if (lResult)
            {
                mCurrentTime = mInterval > 0f ? mCurrentTime % mInterval : 0f;
            }
            return lResult;
        }

        internal bool Invoke()
        {
            _mAction.Invoke();

            if (!IsInfinity)
            {
                mActualNumberOfCalls++;
                if (mActualNumberOfCalls == mNumberOfTimesToCall)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
