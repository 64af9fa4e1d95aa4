using UnityEngine;

namespace peldador.Utils
{
    /// <summary>
    /// A key of a code animation: the value to reach and the time, in seconds from the start,
    /// at which to reach it.
    /// </summary>
    public struct TimeAndVector3
    {
        public readonly float Time;
        public readonly Vector3 Value;

        public TimeAndVector3(float time, Vector3 value)
        {
            Time = time;
            Value = value;
        }
    }
}
