using UnityEngine;

namespace peldador.Skyfish
{
    public static class AngleExtensions
    {
        /// <summary>
        /// Turns an angle on the ground (XZ plane, radians, counter-clockwise from +X) into the
        /// angle at which that direction is seen on screen. The tilted camera shows ground depth
        /// shortened by Constants.CAMERA_Y_DISTORTION (about the square root of 2), so a sprite
        /// drawn facing the camera must be turned by the result to point along the ground
        /// direction; for example 45 degrees gives about 35.3. The four axis angles are kept and
        /// so are the whole turns of the input (3PI/2 stays 3PI/2).
        /// </summary>
        public static float CompensateOrtographicAngle(this float angleInRadians)
        {
            float sin = Mathf.Sin(angleInRadians);
            float cos = Mathf.Cos(angleInRadians);
            float turnsOffset = angleInRadians - Mathf.Atan2(sin, cos);
            return Mathf.Atan2(sin / Constants.CAMERA_Y_DISTORTION, cos) + turnsOffset;
        }
    }
}
