/*
 * Yield instruction that finishes after a wall-clock delay, measured by a thread timer and
 * independent of Unity's time scale.
 */
using System.Threading;
using UnityEngine;

public class WaitForRealSeconds : IYieldInstruction
{
    public WaitForRealSeconds(float seconds)
    {
        // The timer fires once on a pool thread; Cancel only marks the wait finished.
        mTimer = new Timer((object state) => {
            IsFinished = true;
            mTimer.Dispose();
        }, null, (int) (seconds * 1000), -1);
    }

    public void Cancel()
    {
        IsFinished = true;
    }

    public bool IsFinished { get; private set; }

    private Timer mTimer;
}
