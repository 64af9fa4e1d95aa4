/*
 * Vector helpers for a world where movement lies in the X–Z plane: building directions from
 * angles, measuring angles between points, dropping or masking Y, applying a stick deadzone and
 * applying a camera distortion that stretches Y (and Z in 3D) by Constants.CAMERA_Y_DISTORTION.
 * Angular positions combine these: a unit direction is scaled by the length of its distorted copy.
 */
using UnityEngine;

namespace peldador.Skyfish
{
    public static class VectorExtensions
    {
        public static Vector2 GetDistortionVector(this Vector2 normalizedCoordinates)
        {
            return new Vector2(normalizedCoordinates.x, normalizedCoordinates.y * Constants.CAMERA_Y_DISTORTION);
        }

        public static Vector3 GetDistortionVector(this Vector3 normalizedCoordinates)
        {
            // Both Y and Z are scaled here, while the 2D overload only has Y.
            return new Vector3(normalizedCoordinates.x, normalizedCoordinates.y * Constants.CAMERA_Y_DISTORTION,
                normalizedCoordinates.z * Constants.CAMERA_Y_DISTORTION);
        }

        public static float GetDistortionScale(this Vector2 normalizedCoordinates)
        {
            var distortionVector = normalizedCoordinates.GetDistortionVector();
            return distortionVector.magnitude;
        }

        public static float GetDistortionScale(this Vector3 normalizedCoordinates)
        {
            var distortionVector = normalizedCoordinates.GetDistortionVector();
            return distortionVector.magnitude;
        }

        public static Vector2 Build2DDirection(float angleInRadians)
        {
            var x = Mathf.Cos(angleInRadians);
            var y = Mathf.Sin(angleInRadians);
            return new Vector2(x, y);
        }

        public static Vector3 Build3DDirection(this float angleInRadians)
        {
            // Angle 0 points to +X and PI/2 to +Z, with Y left at zero.
            var x = Mathf.Cos(angleInRadians);
            var z = Mathf.Sin(angleInRadians);
            return new Vector3(x, 0, z);
        }

        public static float AngleBetweenInRadians(this Vector3 origin, Vector3 other)
        {
            var difference = other - origin;
            var normalized = difference.NormalizedIgnoringY();
            // The result lies between -PI and PI, measured from +X toward +Z, and Y differences
            // are ignored. Identical X and Z give a zero vector and an angle of 0.
            var angle = Mathf.Atan2(normalized.z, normalized.x);
            return angle;
        }

        public static float AngleBetweenInRadians(this Vector2 origin, Vector2 other)
        {
            var difference = other - origin;
            var normalized = difference.normalized;
            var angle = Mathf.Atan2(normalized.y, normalized.x);
            return angle;
        }

        public static Vector2 Create2DAngularPosition(float angleInRadians)
        {
            var position = Build2DDirection(angleInRadians);
            // The direction is scaled uniformly by its distorted length rather than replaced by
            // the distorted vector. Angle 0 keeps length 1, while angle PI/2 gets a length equal
            // to the absolute distortion factor.
            position *= position.GetDistortionScale();

            return position;
        }

        public static Vector3 Create3DAngularPosition(float angleInRadians)
        {
            var position = Build3DDirection(angleInRadians);
            // In 3D the direction's Y is zero and its Z is the scaled part, so PI/2 yields roughly
            // (0, 0, |factor|).
            position *= position.GetDistortionScale();

            return position;
        }

        public static bool IsStoppedOnlyXAndZ(this Vector3 velocity)
        {
            // Vertical speed is ignored, so a body moving straight up or down counts as stopped.
            return Mathf.Approximately(velocity.x, 0) && Mathf.Approximately(velocity.z, 0);
        }

        public static Vector3 RemoveY(this Vector3 vector)
        {
            // Vector3 is a struct, so the caller's vector is unchanged.
            vector.y = 0;
            return vector;
        }

        public static Vector3 NormalizedIgnoringY(this Vector3 vector)
        {
            var vectorXZ = new Vector2(vector.x, vector.z);
            var normalizedXZ = vectorXZ.normalized;
            // Y is dropped before normalizing: (3, 10, 4) becomes (0.6, 0, 0.8).
            return new Vector3(normalizedXZ.x, 0, normalizedXZ.y);
        }

        public static Vector3 ReflectIgnoringY(this Vector3 vector)
        {
            // Negates X and Z and keeps Y: (1, 2, 3) becomes (-1, 2, -3).
            return Vector3.Scale(vector, new Vector3(-1, 1, -1));
        }

        public static Vector3 GetMaskedZPosition(this Vector3 position, float targetY)
        {
            var offsetY = position.y - targetY;
            // Moves the point to height targetY and shifts Z by the height removed: (0, 5, 10)
            // with targetY 2 becomes (0, 2, 13).
            return new Vector3(position.x, targetY, position.z + offsetY);
        }

        public static Vector2 ClampDeadzone(this Vector2 axis, float deadzone = 0.0225f)
        {
            if (axis.IsAxisEmpty(deadzone))
            {
                return Vector2.zero;
            }

            return axis;
        }

        public static bool IsAxisEmpty(this Vector2 axis, float deadzone = 0.0225f)
        {
            // The deadzone is compared with the squared length, so 0.0225 means a radius of 0.15.
            // For example, (0.1, 0.1) has a squared length of 0.02 and counts as empty.
            return axis.sqrMagnitude <= deadzone;
        }

        /// <summary>
        /// Angle of the vector in radians, counter-clockwise from +X, between -PI and PI.
        /// </summary>
        public static float GetAngle(this Vector2 vector)
        {
            return Mathf.Atan2(vector.y, vector.x);
        }

        public static bool IsEmpty(this Vector2 vector)
        {
            return vector == Vector2.zero;
        }

        public static bool IsEmpty(this Vector3 vector)
        {
            return vector == Vector3.zero;
        }

        public static bool Approximately(this Vector2 vector, Vector2 other)
        {
            return Mathf.Approximately(vector.x, other.x) && Mathf.Approximately(vector.y, other.y);
        }

        /// <summary>
        /// East or West by the sign of X; see DirectionExtensions.GetDirectionFromOffset.
        /// </summary>
        public static Direction GetDirectionFromOffset(this Vector3 offset)
        {
            return DirectionExtensions.GetDirectionFromOffset(offset);
        }
    }
}
