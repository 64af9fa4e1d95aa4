/*
 * Holds tuning values for the blowfish boss: movement speed, weapon collider sizing and caps on
 * consecutive melee and charge attacks, plus four nested attack setting types. The nested types
 * derive from AttackConfiguration, so they can be stored in BossConfiguration.AttackConfigurations
 * and read back by type with GetAttackConfiguration.
 */
using System;

namespace peldador.Skyfish.Configurations {
    public class BlowfishBossConfiguration: BossConfiguration {
        public float AggressiveSpeedMovement { get; set; }

        /// <summary>
        /// Nullable, so null means no value was set, unlike the float settings beside it, which
        /// default to 0.
        /// </summary>
        public float? KnockbackDistanceToOverride { get; set; }

        public float WeaponColliderZCenterOffset { get; set; }

        public float WeaponColliderZFullSize { get; set; }

        public int MaximumNumberOfConsecutiveMeleeAttacks { get; set; }

        public int MaximumNumberOfConsecutiveChargeAttacks { get; set; }

        /// <summary>
        /// Melee and area attacks each carry their own camera shake range, shake count and duration
        /// rather than sharing one set.
        /// </summary>
        public class MeleeAttackConfiguration: AttackConfiguration {
            public float RangeX { get; set; }

            public float RangeZ { get; set; }

            public float MeleeTargetOffsetX { get; set; }

            public float MinimumCameraShakeMovement { get; set; }

            public float MaximumCameraShakeMovement { get; set; }

            public int NumberOfShakes { get; set; }

            public float ShakeDuration { get; set; }
        }

        public class RangedAttackConfiguration: AttackConfiguration {
            public float Range { get; set; }

            public float ProjectileVelocity { get; set; }
        }

        public class ChargedAttackConfiguration: AttackConfiguration {
            /// <summary>
            /// MinRange and MaxRange are stored independently; nothing here checks that the minimum
            /// is at most the maximum.
            /// </summary>
            public float MinRange { get; set; }

            public float MaxRange { get; set; }

            public float ChargeSpeedMovement { get; set; }

            public float PercentualDistanceToPlayFinalAnimation { get; set; }
        }

        public class AreaAttackConfiguration: AttackConfiguration {
            public float JumpTime { get; set; }

            public float WeaponOffset { get; set; }

            public float Chance { get; set; }

            public float MinimumCameraShakeMovement { get; set; }

            public float MaximumCameraShakeMovement { get; set; }

            public int NumberOfShakes { get; set; }

            public float ShakeDuration { get; set; }
        }
    }
}
