/*
 * Settings for the skyfish boss: flight and ground heights, hit offset, final animation values and
 * per-attack weights, plus four nested attack setting types. The nested types derive from
 * AttackConfiguration and serve as the cast targets for BossConfiguration.GetAttackConfiguration.
 * Each entry in AttackConfigurations must therefore be created with the matching nested type.
 */
using System.Collections.Generic;

namespace peldador.Skyfish.Configurations {
    public class SkyfishBossConfiguration: BossConfiguration {
        public float FlyingYPosition { get; set; }

        public float GroundYPosition { get; set; }

        public float HitZOffset { get; set; }

        public float FinalAnimationExitTime { get; set; }

        public float FinalAnimationFinalZPosition { get; set; }

        public float FinalAnimationScaleMultiplier { get; set; }

        /// <summary>
        /// Holds an int per SkyfishBossAttackType; the values are stored as given, with no
        /// normalisation to a total.
        /// </summary>
        public Dictionary<SkyfishBossAttackType, int> AttackChances { get; set; }
        
        /// <summary>
        /// Has no members; it exists as a distinct type so its entry can be requested by type like
        /// the others.
        /// </summary>
        public class TrapManagementAttack: AttackConfiguration {}


        public class ExplosiveOrbAttack: AttackConfiguration {
            public int NumberOfOrbs { get; set; }

            public float BarrelRadius { get; set; }

            public float TimeToGoToClockPosition { get; set; }

            public float TimeToShootAfterFormation { get; set; }

            public float TimeToShootAfterShot { get; set; }

            public float TimeToRotateAQuadrant { get; set; }

            public float ProjectileVelocity { get; set; }

            public float ExplosionRadius { get; set; }
        }

        /// <summary>
        /// Three X pursue velocities are kept separately, one each for the initial, charging and
        /// attacking stages.
        /// </summary>
        public class DeathRayAttack: AttackConfiguration {
            public float InitialOrbScale { get; set; }

            public float FinalOrbScale { get; set; }

            public float OrbScaleTime { get; set; }

            public float RayVelocityScalePerSecond { get; set; }

            public float HideAnimationTime { get; set; }

            public float MinimumZDistance { get; set; }

            public float MaximumZDistance { get; set; }

            public float ZEscapeVelocity { get; set; }

            public float XMaximumDifferenceToBeginAttack { get; set; }

            public float XInitialPursueVelocity { get; set; }

            public float XChargingPursueVelocity { get; set; }

            public float XAttackingPursueVelocity { get; set; }

            public float ChargingTime { get; set; }

            public float AttackingTime { get; set; }

            public float ReturnVelocity { get; set; }
        }

        /// <summary>
        /// StartingChanceToReflect, MinimumChanceToReflect and DecayChanceToReflect are independent
        /// floats; nothing here keeps the minimum below the starting value.
        /// </summary>
        public class PingPongAttack: AttackConfiguration {
            public float MaximumDistanceToFail { get; set; }
            
            public float MaximumDistanceToReflect { get; set; }

            public float ProjectileVelocity { get; set; }

            public float StartingChanceToReflect { get; set; }

            public float MinimumChanceToReflect { get; set; }

            public float DecayChanceToReflect { get; set; }

            public float PercentageTimeToFall { get; set; }

            public float PercentageTimeToRise { get; set; }

            public float ScaleDownFactor { get; set; }
        }
    }
}
