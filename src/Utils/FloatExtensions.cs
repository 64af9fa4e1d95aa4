/*
 * Compares floats within a tolerance, tests and measures a value's position inside a range, and
 * wraps angles into one turn.
 */
using UnityEngine;

namespace peldador.Utils 
{
    public static class FloatExtensions 
    {
        private const float EPSILON = 1e-3f;

        public static bool Aproximate(this float num1, float num2, float precision = EPSILON) 
        {
            return Mathf.Abs(num1 - num2) < precision;
        }

        public static int Compare(this float num1, float num2, float precision = EPSILON) 
        {
            float difference = num1 - num2;
            // A difference under the precision counts as equal and gives 0. Otherwise the sign of
            // num1 - num2 gives 1 or -1.
            return Mathf.Abs(difference) < precision ? 0 : (int) Mathf.Sign(difference);
        }

        public static bool Between(this float value, float lesser, float greater)
        {
            // True only strictly inside the range, with the bounds in either order, because it
            // checks that the distance from the midpoint is under half the width. For example, 3
            // between 2 and 6 gives |6 - 8| = 2 < 4.
            return  Mathf.Abs(value * 2 - (greater + lesser)) < Mathf.Abs(greater - lesser);
        }

        public static float GetPercentageBetween(float value, float minimum, float maximum) 
        {
            float total = maximum - minimum;
            value = Mathf.Clamp(value, minimum, maximum);
            // The result lies in 0..1, but equal minimum and maximum give 0/0, which is NaN.
            return (value - minimum)/(total);
        }

        public static float NormalizeAngleInDegrees(this float angle) 
        {
            // C# % keeps the dividend's sign, so -30 % 360 is -30, and adding 360 gives 330.
            angle %= 360f;
            if (angle < 0f) 
                angle += 360f;
            return angle;
        }

        public static float NormalizeAngleInRadians(this float angle) 
        {
            angle %= CustomMath.TWO_PI_IN_RADIANS;
            if (angle < 0f) 
                angle += CustomMath.TWO_PI_IN_RADIANS;
            return angle;
        }
    }
}
