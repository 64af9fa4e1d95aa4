/*
 * Settings for the shaman boss: attack and multiplication chances, timings for the multiplication
 * sequence, circle placement data and quadrant movement chances, plus two nested attack setting
 * types.
 */
using System.Collections.Generic;

namespace peldador.Skyfish.Configurations {
    public class ShamanBossConfiguration: BossConfiguration {
        public float RangedAttackChance { get; set; }

        public float AreaAttackChance { get; set; }

        public float MultiplicationChance { get; set; }

        public float TimeToClimbInMultiplication { get; set; }

        public float TimeToDescendInMultiplication { get; set; }

        public float TimeToGoToCenterInMultiplication { get; set; }

        public float TimeToGoToClockPositionInMultiplication { get; set; }

        public float MultiplicationYPosition { get; set; }

        public float MultiplicationPreDelay { get; set; }

        public float MultiplicationPosDelay { get; set; }

        public float[] PlacesInRadians { get; set; }

        public float Radius { get; set; }

        public float TimeToTravelAQuadrant { get; set; }

        public float ChanceToChangeClockMovementWay { get; set; }

        /// <summary>
        /// Keyed by int with a float chance per entry; nothing here checks that the chances sum to
        /// any total.
        /// </summary>
        public Dictionary<int, float> ChanceToMoveNQuadrants { get; set; }

        /// <summary>
        /// MinAttacksBeforeMultiply and MaxAttacksBeforeMultiply are stored independently; nothing
        /// here keeps the minimum at or below the maximum.
        /// </summary>
        public int MinAttacksBeforeMultiply { get; set; }

        public int MaxAttacksBeforeMultiply { get; set; }

        public class RangedAttackConfiguration: AttackConfiguration {
            public float ProjectileVelocity { get; set; }

            public Dictionary<int, int> MaximumNumberOfProjectilesToShotPerNumberOfBosses { get; set; }
        }

        public class AreaRangedAttackConfiguration: AttackConfiguration {
            public float PursuitVelocity { get; set; }
        }
    }
}
