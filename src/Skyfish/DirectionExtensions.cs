/*
 * Converts between the game's Direction flags, angles and movement offsets. Angles are radians
 * measured counterclockwise from east. Offsets are unit vectors on the XZ plane, with north along
 * +z. Flags map to an angle or a vector, and an angle or offset maps back to two or eight
 * directions. The angle lookups match compass sectors of 45 degrees centered on each direction.
 */
using System;
using peldador.Utils;
using UnityEngine;

namespace peldador.Skyfish
{
    public static class DirectionExtensions
    {
        #region Static Declarations

        /// <summary>
        /// East is 0, north π/2, west π and south 3π/2, with the diagonals halfway between.
        /// </summary>
        private const float WEST_ANGLE = Mathf.PI;

        private const float EAST_ANGLE = 0;

        private const float NORTH_ANGLE = Mathf.PI / 2;

        private const float SOUTH_ANGLE = Mathf.PI * 3 / 2;

        private const float NORTHWEST_ANGLE = Mathf.PI * 3 / 4;

        private const float NORTHEAST_ANGLE = Mathf.PI / 4;

        private const float SOUTHWEST_ANGLE = Mathf.PI * 5 / 4;

        private const float SOUTHEAST_ANGLE = Mathf.PI * 7 / 4;

        /// <summary>
        /// Each interval is bounded by the midpoints to the neighbouring compass angles. East wraps
        /// through zero: its minimum is 15π/8 (about 5.89) and its maximum is π/8 (about 0.39).
        /// Because Minimum is greater than Maximum, it is tested with an OR rather than a
        /// containment check.
        /// </summary>
        private static readonly Range EAST_ANGLE_INTERVAL = new Range
        {
            Minimum = (Mathf.PI * 7 / 4 + Mathf.PI * 8 / 4) / 2,
            Maximum = (Mathf.PI * 0 / 4 + Mathf.PI * 1 / 4) / 2
        };

        /// <summary>
        /// Northeast spans π/8 to 3π/8. Each later interval starts where the previous one ends, so
        /// the eight together cover the whole circle.
        /// </summary>
        private static readonly Range NORTHEAST_ANGLE_INTERVAL = new Range
        {
            Minimum = (Mathf.PI * 0 / 4 + Mathf.PI * 1 / 4) / 2,
            Maximum = (Mathf.PI * 1 / 4 + Mathf.PI * 2 / 4) / 2
        };

        private static readonly Range NORTH_ANGLE_INTERVAL = new Range
        {
            Minimum = (Mathf.PI * 1 / 4 + Mathf.PI * 2 / 4) / 2,
            Maximum = (Mathf.PI * 2 / 4 + Mathf.PI * 3 / 4) / 2
        };

        private static readonly Range NORTHWEST_ANGLE_INTERVAL = new Range
        {
            Minimum = (Mathf.PI * 2 / 4 + Mathf.PI * 3 / 4) / 2,
            Maximum = (Mathf.PI * 3 / 4 + Mathf.PI * 4 / 4) / 2
        };

        private static readonly Range WEST_ANGLE_INTERVAL = new Range
        {
            Minimum = (Mathf.PI * 3 / 4 + Mathf.PI * 4 / 4) / 2,
            Maximum = (Mathf.PI * 4 / 4 + Mathf.PI * 5 / 4) / 2
        };

        private static readonly Range SOUTHWEST_ANGLE_INTERVAL = new Range
        {
            Minimum = (Mathf.PI * 4 / 4 + Mathf.PI * 5 / 4) / 2,
            Maximum = (Mathf.PI * 5 / 4 + Mathf.PI * 6 / 4) / 2
        };

        private static readonly Range SOUTH_ANGLE_INTERVAL = new Range
        {
            Minimum = (Mathf.PI * 5 / 4 + Mathf.PI * 6 / 4) / 2,
            Maximum = (Mathf.PI * 6 / 4 + Mathf.PI * 7 / 4) / 2
        };

        private static readonly Range SOUTHEAST_ANGLE_INTERVAL = new Range
        {
            Minimum = (Mathf.PI * 6 / 4 + Mathf.PI * 7 / 4) / 2,
            Maximum = (Mathf.PI * 7 / 4 + Mathf.PI * 8 / 4) / 2
        };

        /// <summary>
        /// The y component is always 0, and east is +x.
        /// </summary>
        private static readonly Vector3 EAST_DIRECTION_VECTOR = new Vector3(1, 0, 0);

        /// <summary>
        /// Sin(π/4), about 0.7071, is used for both components so that the diagonals have length 1.
        /// The other diagonals reuse the same constant with its sign flipped.
        /// </summary>
        private static readonly Vector3 NORTHEAST_DIRECTION_VECTOR = 
            new Vector3(Mathf.Sin(NORTHEAST_ANGLE), 0, Mathf.Sin(NORTHEAST_ANGLE));

        private static readonly Vector3 NORTH_DIRECTION_VECTOR = new Vector3(0, 0, 1);

        private static readonly Vector3 NORTHWEST_DIRECTION_VECTOR =
            new Vector3(-Mathf.Sin(NORTHEAST_ANGLE), 0, Mathf.Sin(NORTHEAST_ANGLE));

        private static readonly Vector3 WEST_DIRECTION_VECTOR = new Vector3(-1, 0, 0);

        private static readonly Vector3 SOUTHWEST_DIRECTION_VECTOR =
            new Vector3(-Mathf.Sin(NORTHEAST_ANGLE), 0, -Mathf.Sin(NORTHEAST_ANGLE));

        private static readonly Vector3 SOUTH_DIRECTION_VECTOR = new Vector3(0, 0, -1);

        private static readonly Vector3 SOUTHEAST_DIRECTION_VECTOR =
            new Vector3(Mathf.Sin(NORTHEAST_ANGLE), 0, -Mathf.Sin(NORTHEAST_ANGLE));

        #endregion

        #region Static Methods

        /// <summary>
        /// North is checked before South, so a value carrying both resolves as a north direction.
        /// West is checked before East for the diagonal. Example: North|East returns π/4. Without a
        /// North or South flag, only exactly West or exactly East is mapped.
        /// </summary>
        public static float GetAngleInRadians(this Direction direction)
        {
            if(direction.HasFlag(Direction.North))
            {
                if(direction.HasFlag(Direction.West))
                {
                    return NORTHWEST_ANGLE;
                }

                if(direction.HasFlag(Direction.East))
                {
                    return NORTHEAST_ANGLE;
                }

                return NORTH_ANGLE;
            }

            if (direction.HasFlag(Direction.South))
            {
                if (direction.HasFlag(Direction.West))
                {
                    return SOUTHWEST_ANGLE;
                }

                if (direction.HasFlag(Direction.East))
                {
                    return SOUTHEAST_ANGLE;
                }

                return SOUTH_ANGLE;
            }

            if(direction == Direction.West)
            {
                return WEST_ANGLE;
            }

            if (direction == Direction.East)
            {
                return EAST_ANGLE;
            }

            // -1 lies outside 0 to 2π and marks an unmapped value, so callers need to test for it.
            return -1.0f;
        }

        /// <summary>
        /// Uses the same flag precedence as GetAngleInRadians. An unmapped value returns
        /// Vector3.zero.
        /// </summary>
        public static Vector3 GetNormalizedOffset(this Direction direction)
        {
            if (direction.HasFlag(Direction.North))
            {
                if (direction.HasFlag(Direction.West))
                {
                    return NORTHWEST_DIRECTION_VECTOR;
                }

                if (direction.HasFlag(Direction.East))
                {
                    return NORTHEAST_DIRECTION_VECTOR;
                }

                return NORTH_DIRECTION_VECTOR;
            }

            if (direction.HasFlag(Direction.South))
            {
                if (direction.HasFlag(Direction.West))
                {
                    return SOUTHWEST_DIRECTION_VECTOR;
                }

                if (direction.HasFlag(Direction.East))
                {
                    return SOUTHEAST_DIRECTION_VECTOR;
                }

                return SOUTH_DIRECTION_VECTOR;
            }

            if (direction == Direction.West)
            {
                return WEST_DIRECTION_VECTOR;
            }

            if (direction == Direction.East)
            {
                return EAST_DIRECTION_VECTOR;
            }

            return Vector3.zero;
        }

        public static Direction GetDirectionToFace(this Direction facingDirections)
        {
            // The test returns the direction whose flag is set. West
            // has priority when both are set.
            bool hasWestFlag = (facingDirections & Direction.West) == Direction.West;
            if (hasWestFlag)
            {
                return Direction.West;
            }

            bool hasEastFlag = (facingDirections & Direction.East) == Direction.East;
            if (hasEastFlag)
            {
                return Direction.East;
            }

            // With no east or west flag, only exactly North maps to North. Every other value,
            // North|South included, falls back to South.
            if (facingDirections == Direction.North)
            {
                return Direction.North;
            }

            return Direction.South;
        }

        /// <summary>
        /// Only the sign of x is used. Unity's Mathf.Sign returns 1 for zero, so an offset with x =
        /// 0 gives East.
        /// </summary>
        public static Direction GetDirectionFromOffset(Vector3 offset)
        {
            float sign = Mathf.Sign(offset.x);

            if (sign >= 0)
            {
                return Direction.East;
            }

            return Direction.West;
        }

        /// <summary>
        /// Splits the circle at the vertical axis after normalizing the angle. A normalized angle
        /// of exactly π/2 gives East because the test uses &lt;=, while exactly 3π/2 gives West
        /// because the test uses a strict &gt;.
        /// </summary>
        public static Direction GetDirectionFromAngleFor2Directions(float angleInRadians)
        {
            float normalizedAngle = angleInRadians.NormalizeAngleInRadians();

            if (normalizedAngle > SOUTH_ANGLE || normalizedAngle <= NORTH_ANGLE)
            {
                return Direction.East;
            }

            return Direction.West;
        }

        /// <summary>
        /// Returns one of eight directions, with diagonals as combined flags. The wrapping east
        /// sector is tested first, and the other sectors are checked counterclockwise with
        /// ContainsExcludingMaximum. Example: a normalized angle of 1.0 lies between π/8 (about
        /// 0.39) and 3π/8 (about 1.18), so it gives North|East.
        /// </summary>
        public static Direction GetDirectionFromAngleFor4Directions(float angleInRadians)
        {
            float normalizedAngle = angleInRadians.NormalizeAngleInRadians();

            if (normalizedAngle >= EAST_ANGLE_INTERVAL.Minimum || 
                normalizedAngle < EAST_ANGLE_INTERVAL.Maximum)
            {
                return Direction.East;
            }

            if (NORTHEAST_ANGLE_INTERVAL.ContainsExcludingMaximum(normalizedAngle))
            {
                return Direction.North | Direction.East;
            }

            if (NORTH_ANGLE_INTERVAL.ContainsExcludingMaximum(normalizedAngle))
            {
                return Direction.North;
            }

            if (NORTHWEST_ANGLE_INTERVAL.ContainsExcludingMaximum(normalizedAngle))
            {
                return Direction.North | Direction.West;
            }

            if (WEST_ANGLE_INTERVAL.ContainsExcludingMaximum(normalizedAngle))
            {
                return Direction.West;
            }

            if (SOUTHWEST_ANGLE_INTERVAL.ContainsExcludingMaximum(normalizedAngle))
            {
                return Direction.South | Direction.West;
            }

            if (SOUTH_ANGLE_INTERVAL.ContainsExcludingMaximum(normalizedAngle))
            {
                return Direction.South;
            }

            if (SOUTHEAST_ANGLE_INTERVAL.ContainsExcludingMaximum(normalizedAngle))
            {
                return Direction.South | Direction.East;
            }

            return Direction.None;
        }

        #endregion
    }
}
