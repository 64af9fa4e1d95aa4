/*
 * Holds quarter, three-quarter and full turns in radians as compile-time float constants.
 */
using UnityEngine;

namespace peldador.Utils
{
    public static class CustomMath
    {
        public const float HALF_PI_IN_RADIANS = Mathf.PI / 2;
        /// <summary>
        /// Three quarters of a turn, about 4.712 radians.
        /// </summary>
        public const float THREE_HALF_PI_IN_RADIANS = 3 * Mathf.PI / 2;
        public const float TWO_PI_IN_RADIANS = 2 * Mathf.PI;
    }
}
