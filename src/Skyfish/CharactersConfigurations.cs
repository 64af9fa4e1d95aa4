/*
 * Holds fixed tuning data for the player character, the regular enemies and the bosses in two
 * static dictionaries keyed by runtime Type. Two generic getters hand out entries, cast to the
 * configuration subtype the caller asks for. Both tables are built by field initializers when the
 * class is first used, so no setup call is needed, and no code in this class adds, removes or
 * replaces entries afterwards. A caller passes the Type of a character or boss plus the
 * configuration class it expects. The lookup is an exact key match, and a wrong Type or a wrong T
 * fails at runtime instead of returning a default.
 */
using System;
using System.Collections.Generic;
using peldador.Skyfish.Characters;
using peldador.Skyfish.Characters.Bosses;
using peldador.Skyfish.Characters.Enemies;
using peldador.Skyfish.Configurations;
using peldador.Skyfish.Configurations.FishingRod;
using UnityEngine;

namespace peldador.Skyfish
{
    /// <summary>
    /// Being static, the class has no instances; its whole state is the two private fields, so
    /// every caller reads the same table contents. The getters are the only way in. The
    /// configuration class stored under each key is therefore what a caller must match when
    /// choosing T: MainCharacterConfiguration under MainCharacter, SlimeConfiguration under all
    /// three slime sizes, plain EnemyConfiguration under the simple fish, zombie fish and piranha.
    /// Among enemies, Damage is 1 except for the piranha (2) and the jellyfish (0).
    /// </summary>
    public static class CharactersConfigurations
    {
        /// <summary>
        /// Maps each non-boss character Type to its configuration object. The value type is the
        /// base CharacterConfiguration, so an entry may be any subclass, and the subclass chosen
        /// here fixes which T a caller may later request. Dictionary initializer syntax calls Add,
        /// so a repeated Type key would throw while the class initializes. Several types share one
        /// configuration class with different numbers: the big, medium and small slimes use
        /// AttackRange 400/250/150 and DamageRange 110/70/40. Every enemy's
        /// AggressiveDeactivationRange (650 or 750) exceeds its AggressiveActivationRange of 550,
        /// and the pufferfish pairs likewise use InflatingRange 250 below EmptyingRange 450.
        /// </summary>
        private static Dictionary<Type, CharacterConfiguration> _sCharactersConfigurations =
            new Dictionary<Type, CharacterConfiguration>
            {
                {
                    typeof(MainCharacter),
                    new MainCharacterConfiguration
                    {
                        StartingLife = 4,
                        
                        StartingWalkVelocity = 0f,
                        MaximumVelocity = 300f,
                        PoisonedMaximumVelocity = 150f,
                        MaximumVelocityWhenFishing = 150f,
                        PoisonedVelocityWhenFishing = 100f,
                        AccelerationTime = 0.05f,
                        DeccelerationTime = 0.05f,
                        
                        InvulnerabilityTime = 1.5f,
                        KnockbackConfiguration = new KnockbackConfiguration
                        {
                            Distance = 150f,
                            TimeToTravel = 0.3f,
                            StunningTime = 0f
                        },
                        LevelFinishedAnimationTime = 4f,
                        
                        FishingRodConfigurations = new Dictionary<FishingRodSkins, FishingRodConfiguration>
                        {
                            {FishingRodSkins.Common, new FishingRodConfiguration
                            {
                                Damage = 1,
                                Effects = new BaseFishingRodEffectConfiguration[]
                                {
                                    new ShockwaveEffectConfiguration
                                    {
                                        // FishingRodConfigurations gives each FishingRodSkins
                                        // value one configuration, and all four use Damage 1, so
                                        // only the Effects array differs between skins. Common
                                        // holds just a shockwave, and it is the only rod entry
                                        // whose SlashDistance is 0 instead of 60. Effects is typed
                                        // as an array of the base
                                        // BaseFishingRodEffectConfiguration, so one skin can mix
                                        // effect kinds. Reading subclass fields such as Duration
                                        // or SlashDistance from an element therefore needs a type
                                        // check or cast on that element.
                                        SlashDistance = 0f
                                    }
                                }
                            }},
                            {FishingRodSkins.Ice, new FishingRodConfiguration
                            {
                                Damage = 1,
                                Effects = new BaseFishingRodEffectConfiguration[]
                                {
                                    new StunEffectConfiguration
                                    {
                                        // Ice is one of two skins with more than one effect: a
                                        // stun with Duration 3, placed ahead of a 60-distance
                                        // shockwave. Arrays keep their element order, so anything
                                        // walking Effects meets the stun before the shockwave.
                                        // This Duration is a separate literal from
                                        // HookConfiguration.StunningTime (1) and from the
                                        // knockback StunningTime values. Those are 0 for the main
                                        // character and between 0.2 and 0.4 for the enemies, so
                                        // changing one does not change the others.
                                        Duration = 3f
                                    },
                                    new ShockwaveEffectConfiguration
                                    {
                                        SlashDistance = 60f
                                    },
                                }
                            }},
                            {FishingRodSkins.Poison, new FishingRodConfiguration
                            {
                                Damage = 1,
                                Effects = new BaseFishingRodEffectConfiguration[]
                                {
                                    new PoisonEffectConfiguration
                                    {
                                        // Poison copies Ice's layout with the stun replaced by a
                                        // PoisonEffectConfiguration, again Duration 3 and listed
                                        // first. This duration is independent of the jellyfish's
                                        // PoisonDuration of 4 in the enemy table, since they are
                                        // separate literals on separate objects. The main
                                        // character's poisoned speed caps are separate too: 150
                                        // while walking, half the normal MaximumVelocity of 300,
                                        // and 100 while fishing, below the normal fishing cap of
                                        // 150.
                                        Duration = 3f
                                    },
                                    new ShockwaveEffectConfiguration
                                    {
                                        SlashDistance = 60f
                                    },
                                }
                            }},
                            {FishingRodSkins.Electric, new FishingRodConfiguration
                            {
                                Damage = 1,
                                Effects = new BaseFishingRodEffectConfiguration[]
                                {
                                    new ShockwaveEffectConfiguration
                                    {
                                        // Electric has only a 60-distance shockwave, so apart from
                                        // SlashDistance its entry matches Common, and this table
                                        // configures no electric-specific effect object. The
                                        // HookConfiguration that follows belongs to the character,
                                        // not to a skin. Switching FishingRodSkins therefore
                                        // leaves HookDistance 450, HookTravelTime 0.4 and
                                        // StunningTime 1 unchanged.
                                        SlashDistance = 60f
                                    }
                                }
                            }},
                        },
                        
                        HookConfiguration = new HookConfiguration
                        {
                            HookDistance = 450f,
                            HookTravelTime = 0.4f,
                            StunningTime = 1f
                        }
                    }
                },
                {
                    typeof(SimpleFishEnemy), 
                    new EnemyConfiguration
                    {
                        NormalSpeedMovement = 60f,
                        AggressiveSpeedMovement = 180f,
                        AggressiveActivationRange = 550f,
                        AggressiveDeactivationRange = 650f,
                        AttackDuration = 0.6f,
                        AttackRange = 130f,
                        Damage = 1,
                        Life = 2,
                        PreAttackDelay = 0f,
                        PosAttackDelay = 0f,
                        KnockbackConfiguration = new KnockbackConfiguration
                        {
                            Distance = 150f,
                            TimeToTravel = 0.3f,
                            StunningTime = 0.4f
                        }
                    }
                },
                {
                    typeof(PufferfishEnemy), 
                    new PufferfishEnemyConfiguration
                    {
                        NormalSpeedMovement = 60f,
                        InflatedSpeedMovement = 100f,
                        AggressiveSpeedMovement = 160f,
                        AggressiveActivationRange = 550f,
                        AggressiveDeactivationRange = 650f,
                        InflatingRange = 250f,
                        EmptyingRange = 450f,
                        AttackRange = 110f,
                        Damage = 1,
                        Life = 2,
                        PreAttackDelay = 0f,
                        PosAttackDelay = 0f,
                        KnockbackConfiguration = new KnockbackConfiguration
                        {
                            Distance = 150f,
                            TimeToTravel = 0.3f,
                            StunningTime = 0.4f
                        }
                    }
                },
                {
                    typeof(SeaHorseEnemy), 
                    new RangedEnemyConfiguration
                    {
                        NormalSpeedMovement = 60f,
                        AggressiveSpeedMovement = 180f,
                        AggressiveActivationRange = 550f,
                        AggressiveDeactivationRange = 750f,
                        AttackDuration = 1f,
                        AttackRange = 550f,
                        Damage = 1,
                        ShotVelocity = 400f,
                        Life = 2,
                        PreAttackDelay = 0f,
                        PosAttackDelay = 1f,
                        KnockbackConfiguration = new KnockbackConfiguration
                        {
                            Distance = 150f,
                            TimeToTravel = 0.3f,
                            StunningTime = 0.3f
                        }
                    }
                },
                {
                    typeof(BigSlimeEnemy), 
                    new SlimeConfiguration
                    {
                        NormalSpeedMovement = 60f,
                        AggressiveSpeedMovement = 180f,
                        AggressiveActivationRange = 550f,
                        AggressiveDeactivationRange = 650f,
                        PreAttackDuration = 0.5f,
                        AttackDuration = 0.5f,
                        AttackRange = 400f,
                        DamageRange = 110f,
                        Damage = 1,
                        Life = 3,
                        PreAttackDelay = 0f,
                        PosAttackDelay = 1f,
                        DistanceBetweenCopiesInDegrees = 45f,
                        KnockbackConfiguration = new KnockbackConfiguration
                        {
                            Distance = 150f,
                            TimeToTravel = 0.3f,
                            StunningTime = 0.2f
                        }
                    }
                },
                {
                    typeof(MediumSlimeEnemy), 
                    new SlimeConfiguration
                    {
                        NormalSpeedMovement = 60f,
                        AggressiveSpeedMovement = 180f,
                        AggressiveActivationRange = 550f,
                        AggressiveDeactivationRange = 650f,
                        PreAttackDuration = 0.5f,
                        AttackDuration = 0.5f,
                        AttackRange = 250f,
                        DamageRange = 70f,
                        Damage = 1,
                        Life = 3,
                        PreAttackDelay = 0f,
                        PosAttackDelay = 1f,
                        DistanceBetweenCopiesInDegrees = 45f,
                        PatrolOffsetDistance = 200f,
                        KnockbackConfiguration = new KnockbackConfiguration
                        {
                            Distance = 150f,
                            TimeToTravel = 0.3f,
                            StunningTime = 0.2f
                        }
                    }
                },
                {
                    typeof(SmallSlimeEnemy), 
                    new SlimeConfiguration
                    {
                        NormalSpeedMovement = 60f,
                        AggressiveSpeedMovement = 180f,
                        AggressiveActivationRange = 550f,
                        AggressiveDeactivationRange = 650f,
                        PreAttackDuration = 0.5f,
                        AttackDuration = 0.5f,
                        AttackRange = 150f,
                        DamageRange = 40f,
                        Damage = 1,
                        Life = 3,
                        PreAttackDelay = 0f,
                        PosAttackDelay = 1f,
                        DistanceBetweenCopiesInDegrees = 45f,
                        PatrolOffsetDistance = 100f,
                        KnockbackConfiguration = new KnockbackConfiguration
                        {
                            Distance = 150f,
                            TimeToTravel = 0.3f,
                            StunningTime = 0.2f
                        }
                    }
                },
                {
                    typeof(RangedShieldedEnemy), 
                    new RangedShieldedConfiguration
                    {
                        NormalSpeedMovement = 60f,
                        AggressiveSpeedMovement = 180f,
                        AggressiveActivationRange = 550f,
                        AggressiveDeactivationRange = 750f,
                        ShieldActivationRange = 300f,
                        ShieldDeactivationRange = 450f,
                        AttackDuration = 0.8f,
                        AttackRange = 550f,
                        Damage = 1,
                        ShotVelocity = 400f,
                        Life = 2,
                        PreAttackDelay = 0f,
                        PosAttackDelay = 1f,
                        KnockbackConfiguration = new KnockbackConfiguration
                        {
                            Distance = 150f,
                            TimeToTravel = 0.3f,
                            StunningTime = 0.3f
                        }
                    }
                },
                {
                    typeof(ZombieFishEnemy), 
                    new EnemyConfiguration
                    {
                        NormalSpeedMovement = 60f,
                        AggressiveSpeedMovement = 180f,
                        AggressiveActivationRange = 550f,
                        AggressiveDeactivationRange = 650f,
                        AttackDuration = 0.6f,
                        AttackRange = 200f,
                        Damage = 1,
                        Life = 2,
                        PreAttackDelay = 0f,
                        PosAttackDelay = 0f,
                        KnockbackConfiguration = new KnockbackConfiguration
                        {
                            Distance = 150f,
                            TimeToTravel = 0.3f,
                            StunningTime = 0.3f
                        }
                    }
                },
                {
                    typeof(PiranhaEnemy), 
                    new EnemyConfiguration
                    {
                        NormalSpeedMovement = 60f,
                        AggressiveSpeedMovement = 180f,
                        AggressiveActivationRange = 550f,
                        AggressiveDeactivationRange = 650f,
                        AttackDuration = 0.6f,
                        AttackRange = 130f,
                        Damage = 2,
                        Life = 3,
                        PreAttackDelay = 0f,
                        PosAttackDelay = 0f,
                        KnockbackConfiguration = new KnockbackConfiguration
                        {
                            Distance = 150f,
                            TimeToTravel = 0.3f,
                            StunningTime = 0.2f
                        }
                    }
                },
                {
                    typeof(SpikerPufferfishEnemy), 
                    new SpikerPufferfishEnemyConfiguration
                    {
                        NormalSpeedMovement = 160f,
                        InflatedSpeedMovement = 100f,
                        AggressiveSpeedMovement = 160f,
                        AggressiveActivationRange = 550f,
                        AggressiveDeactivationRange = 650f,
                        InflatingRange = 250f,
                        EmptyingRange = 450f,
                        AttackRange = 110f,
                        Damage = 1,
                        SpikeVelocity = 700f,
                        SpikeDamage = 1,
                        Life = 3,
                        PreAttackDelay = 0f,
                        PosAttackDelay = 0f,
                        KnockbackConfiguration = new KnockbackConfiguration
                        {
                            Distance = 150f,
                            TimeToTravel = 0.3f,
                            StunningTime = 0.2f
                        }
                    }
                },
                {
                    typeof(JellyfishEnemy), 
                    new JellyfishConfiguration
                    {
                        NormalSpeedMovement = 250f,
                        AggressiveSpeedMovement = 250f,
                        FleeSpeedMovement = 400f,
                        PoisonDuration = 4f,
                        PoisonRadius = 320f,
                        AggressiveActivationRange = 550f,
                        AggressiveDeactivationRange = 750f,
                        FleeDistance = 1000f,
                        AttackDuration = 1f,
                        AttackRange = 330f,
                        Damage = 0,
                        Life = 3,
                        PreAttackDelay = 0f,
                        PosAttackDelay = 0f,
                        KnockbackConfiguration = new KnockbackConfiguration
                        {
                            Distance = 150f,
                            TimeToTravel = 0.3f,
                            StunningTime = 0.3f
                        }
                    }
                },
                
            };

        /// <summary>
        /// Maps each boss Type to a BossConfiguration subclass, built and duplicate-checked like
        /// the character table. Each boss's AttackConfigurations is keyed by object so values from
        /// different attack enums fit one dictionary type. Boxed enums compare equal only when both
        /// enum type and value match, so lookups must use that boss's own attack enum. Worked
        /// values: Shaman's PlacesInRadians turns 35 degrees into about 0.611 radians via
        /// Mathf.Deg2Rad, its ChanceToMoveNQuadrants entries sum to 0.5 + 0.25 + 0.15 + 0.1 = 1.0,
        /// and Skyfish's FinalAnimationExitTime evaluates to 2.4 × 2 = 4.8.
        /// </summary>
        private static Dictionary<Type, BossConfiguration> _sBossesConfigurations =
            new Dictionary<Type, BossConfiguration>()
            {
                {
                    typeof(BlowfishBoss),
                    new BlowfishBossConfiguration
                    {
                        Life = 30,
                        AggressiveSpeedMovement = 100f,
                        KnockbackDistanceToOverride = 300f,
                        WeaponColliderZFullSize = 150f,
                        WeaponColliderZCenterOffset = 0f,
                        MaximumNumberOfConsecutiveChargeAttacks = 3,
                        MaximumNumberOfConsecutiveMeleeAttacks = 3,
                        CameraFocusOffset = new Vector3(0, 0, 150f),
                        AttackConfigurations = new Dictionary<object, AttackConfiguration>
                        {
                            {
                                BlowfishBossAttackType.Melee, new BlowfishBossConfiguration.MeleeAttackConfiguration
                                {
                                    RangeX = 400f,
                                    RangeZ = 100f,
                                    MeleeTargetOffsetX = 300f,
                                    Damage = 1,
                                    PreAttackDelay = 0f,
                                    PosAttackDelay = 1f,
                                    MinimumCameraShakeMovement = 7f,
                                    MaximumCameraShakeMovement = 15f,
                                    NumberOfShakes = 12,
                                    ShakeDuration = 0.4f
                                }
                            },
                            {
                                BlowfishBossAttackType.Area, new BlowfishBossConfiguration.AreaAttackConfiguration
                                {
                                    JumpTime = 0.5f,
                                    WeaponOffset = 132f,
                                    Chance = 0.2f,
                                    MinimumCameraShakeMovement = 10f,
                                    MaximumCameraShakeMovement = 30f,
                                    NumberOfShakes = 25,
                                    ShakeDuration = 0.8f,
                                    PreAttackDelay = 0f,
                                    Damage = 1,
                                    PosAttackDelay = 1f
                                }
                            },
                            {
                                BlowfishBossAttackType.Charge, new BlowfishBossConfiguration.ChargedAttackConfiguration
                                {
                                    MinRange = 0f,
                                    MaxRange = 800f,
                                    ChargeSpeedMovement = 700f,
                                    PosAttackDelay = 2f,
                                    PercentualDistanceToPlayFinalAnimation = 0.7f,
                                    Damage = 1,
                                    PreAttackDelay = 0f
                                }
                            },
                            {
                                BlowfishBossAttackType.Ranged, new BlowfishBossConfiguration.RangedAttackConfiguration
                                {
                                    Damage = 1,
                                    Range = 900f,
                                    ProjectileVelocity = 700f,
                                    PreAttackDelay = 0f,
                                    PosAttackDelay = 1f
                                }
                            },
                        }
                    }
                },
                {
                    typeof(ShamanBoss),
                    new ShamanBossConfiguration()
                    {
                        PlacesInRadians = new[]
                        {
                            35f * Mathf.Deg2Rad,
                            140f * Mathf.Deg2Rad,
                            215f * Mathf.Deg2Rad,
                            319f * Mathf.Deg2Rad
                        },
                        Radius = 900f,
                        Life = 30,
                        TimeToTravelAQuadrant = 2f,
                        ChanceToChangeClockMovementWay = 0.25f,
                        ChanceToMoveNQuadrants = new Dictionary<int, float>
                        {
                            {1, 0.5f},{2, 0.25f},{3, 0.15f},{4, 0.1f}
                        },
                        CameraFocusOffset = new Vector3(0f, 0f, 0f),
                        RangedAttackChance = 0.5f,
                        AreaAttackChance = 0.4f,
                        MultiplicationChance = 0.4f,
                        TimeToClimbInMultiplication = 0.5f,
                        TimeToGoToCenterInMultiplication = 1f,
                        TimeToGoToClockPositionInMultiplication = 1f,
                        TimeToDescendInMultiplication = 0.5f,
                        MultiplicationYPosition = 250f,
                        MultiplicationPreDelay = 0f,
                        MultiplicationPosDelay = 0f,
                        MinAttacksBeforeMultiply = 2,
                        MaxAttacksBeforeMultiply = 4,
                        AttackConfigurations = new Dictionary<object, AttackConfiguration>
                        {
                            {
                                ShamanBossAttackType.Ranged, new ShamanBossConfiguration.RangedAttackConfiguration
                                {
                                    Damage = 1,
                                    ProjectileVelocity = 700f,
                                    MaximumNumberOfProjectilesToShotPerNumberOfBosses =  new Dictionary<int, int>
                                    {
                                        {1, 3},{2, 2},{3, 1},{4, 1}
                                    },
                                    PreAttackDelay = 3,
                                    PosAttackDelay = 0,
                                }
                            },
                            {
                                ShamanBossAttackType.AreaRanged, new ShamanBossConfiguration.AreaRangedAttackConfiguration
                                {
                                    Damage = 1,
                                    PursuitVelocity = 150,
                                    PreAttackDelay = 3f,
                                    PosAttackDelay = 0f,
                                }
                            },
                        }
                    }
                },
                {
                    typeof(SkyfishBoss),
                    new SkyfishBossConfiguration
                    {
                        Life = 30,
                        CameraFocusOffset = new Vector3(0f, 0f, 350f),
                        FlyingYPosition = 300f,
                        GroundYPosition = 1f,
                        HitZOffset = 300f,
                        AttackChances = new Dictionary<SkyfishBossAttackType, int>()
                        {
                            {SkyfishBossAttackType.DeathRay, 2},
                            {SkyfishBossAttackType.ExplosiveOrbs, 2},
                            {SkyfishBossAttackType.PingPong, 2},
                            {SkyfishBossAttackType.TrapManagement, 2}
                        },
                        FinalAnimationFinalZPosition = 8570f,
                        FinalAnimationExitTime = 2.4f * 2f,
                        AttackConfigurations = new Dictionary<object, AttackConfiguration>()
                        {
                            {SkyfishBossAttackType.ExplosiveOrbs, new SkyfishBossConfiguration.ExplosiveOrbAttack()
                            {
                                NumberOfOrbs = 5,
                                BarrelRadius = 150,
                                TimeToGoToClockPosition = 2f,
                                TimeToShootAfterFormation = 1f,
                                TimeToShootAfterShot = 0.7f,
                                TimeToRotateAQuadrant = 0.5f,
                                ProjectileVelocity = 650,
                                ExplosionRadius = 200,
                                Damage = 1,
                                PreAttackDelay = 0f,
                                PosAttackDelay = 2f
                            }},
                            {SkyfishBossAttackType.TrapManagement, new SkyfishBossConfiguration.TrapManagementAttack()
                            {
                                PreAttackDelay = 0f,
                                PosAttackDelay = 2f
                            }},
                            {SkyfishBossAttackType.PingPong, new SkyfishBossConfiguration.PingPongAttack()
                            {
                                MaximumDistanceToFail = 100f,
                                MaximumDistanceToReflect = 270,
                                StartingChanceToReflect = 1f,
                                MinimumChanceToReflect = 0f,
                                DecayChanceToReflect = 0.1f,
                                ProjectileVelocity = 700f,
                                PercentageTimeToFall = 0.27f,
                                PercentageTimeToRise = 0.87f,
                                Damage = 1,
                                PreAttackDelay = 0f,
                                PosAttackDelay = 2f,
                                ScaleDownFactor = 0.9f
                            }},
                            {SkyfishBossAttackType.DeathRay, new SkyfishBossConfiguration.DeathRayAttack()
                            {
                                InitialOrbScale = 0f,
                                FinalOrbScale = 3f,
                                OrbScaleTime = 2f,
                                RayVelocityScalePerSecond = 40f,
                                HideAnimationTime = 0.35f,
                                MinimumZDistance = 0,
                                MaximumZDistance = 450,
                                ZEscapeVelocity = 400,
                                XMaximumDifferenceToBeginAttack = 25f,
                                Damage = 1,
                                XInitialPursueVelocity = 250f,
                                XAttackingPursueVelocity = 150f,
                                AttackingTime = 3f,
                                XChargingPursueVelocity = 150f,
                                ReturnVelocity = 200f,
                                ChargingTime = 2f,
                                PreAttackDelay = 0f,
                                PosAttackDelay = 2f
                            }},
                        }
                    }
                }
                
            };

        /// <summary>
        /// Generic accessor for the non-boss table. The constraint limits T to the
        /// CharacterConfiguration hierarchy, and the caller picks the exact subclass. Despite the
        /// parameter name, MainCharacter is a valid key too:
        /// GetCharacterConfiguration&lt;MainCharacterConfiguration&gt;(typeof(MainCharacter))
        /// returns the entry with StartingLife 4 and MaximumVelocity 300. Each call for the same
        /// key reads the same dictionary slot, so repeated calls cost only a hash lookup and a
        /// cast.
        /// </summary>
        public static T GetCharacterConfiguration<T>(Type enemy) where T : CharacterConfiguration
        {
            // The indexer matches the Type exactly, so a subclass of a listed type is not found
            // and throws KeyNotFoundException, and a null Type throws ArgumentNullException. The
            // explicit cast then throws InvalidCastException when the stored object is neither T
            // nor derived from T. Example: typeof(MediumSlimeEnemy) with T = SlimeConfiguration
            // succeeds and returns the entry with AttackRange 250 and PatrolOffsetDistance 200.
            // Requesting T = CharacterConfiguration succeeds for any listed key, since every value
            // is stored as that base type.
            return (T)_sCharactersConfigurations[enemy];
        }
        
        /// <summary>
        /// Boss counterpart of the character getter, constrained to BossConfiguration. None of the
        /// three boss Types appears in the character table, so passing one to
        /// GetCharacterConfiguration throws instead of returning boss data. For example,
        /// GetBossConfiguration&lt;ShamanBossConfiguration&gt;(typeof(ShamanBoss)) returns the
        /// entry with Radius 900, Life 30 and four PlacesInRadians angles.
        /// </summary>
        public static T GetBossConfiguration<T>(Type boss) where T : BossConfiguration
        {
            // Same failure modes as the character lookup: an unlisted or derived boss Type throws
            // KeyNotFoundException, null throws ArgumentNullException, and a T the stored object
            // cannot be cast to throws InvalidCastException. Asking for T as BossConfiguration
            // itself succeeds for any of the three listed keys, because each value is held under
            // that base type.
            return (T)_sBossesConfigurations[boss];
        }
    }
}
