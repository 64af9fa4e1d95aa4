using System;

namespace peldador.Utils
{
    /// <summary>
    /// Splits keys into the key times and key values that AbstractCodeAnimation takes.
    /// </summary>
    public static class TimeAndVector3Extensions
    {
        public static float[] GetTimes(this TimeAndVector3[] keyframes)
        {
            float[] times = new float[keyframes.Length];
            for (int i = 0; i < keyframes.Length; i++)
            {
                times[i] = keyframes[i].Time;
            }
            return times;
        }

        /// <summary>
        /// The Vector3 values, boxed.
        /// </summary>
        public static ValueType[] GetValues(this TimeAndVector3[] keyframes)
        {
            ValueType[] values = new ValueType[keyframes.Length];
            for (int i = 0; i < keyframes.Length; i++)
            {
                values[i] = keyframes[i].Value;
            }
            return values;
        }
    }
}
