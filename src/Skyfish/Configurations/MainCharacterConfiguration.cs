/*
 * Holds player settings: life, several velocity caps, movement timing and per-skin fishing rod
 * settings. StartingLife adds StatChanger.Instance.MainCharLifeIncrement, and every velocity
 * getter multiplies by StatChanger.Instance.MainCharVelocityMultiplier, so StatChanger.Reset must
 * have run before any of them is read. AccelerationTime, DeccelerationTime, InvulnerabilityTime
 * and LevelFinishedAnimationTime are returned as stored.
 */
using peldador.Skyfish.Inventory;
using System.Collections.Generic;

namespace peldador.Skyfish.Configurations {
    public class MainCharacterConfiguration: CharacterConfiguration, IFishingRodOwnerConfiguration {
        private int _mStartingLife;
        private float _mStartingWalkVelocity;
        private float _mMaximumVelocity;
        private float _mMaximumVelocityWhenFishing;
        private float _mPoisonedMaximumVelocity;
        private float _mPoisonedVelocityWhenFishing;

        /// <summary>
        /// The increment is added, not multiplied: a stored 5 with an increment of 2 reads as 7.
        /// </summary>
        public int StartingLife {
            get {
                return _mStartingLife + StatChanger.Instance.MainCharLifeIncrement;
            }

            set {
                _mStartingLife = value;
            }
        }

        /// <summary>
        /// All velocities share one multiplier, so their ratios stay fixed; for example, a stored
        /// 200 with multiplier 1.25 reads as 250.
        /// </summary>
        public float StartingWalkVelocity {
            get {
                return _mStartingWalkVelocity * StatChanger.Instance.MainCharVelocityMultiplier;
            }

            set {
                _mStartingWalkVelocity = value;
            }
        }

        public float MaximumVelocity {
            get {
                return _mMaximumVelocity * StatChanger.Instance.MainCharVelocityMultiplier;
            }

            set {
                _mMaximumVelocity = value;
            }
        }

        public float MaximumVelocityWhenFishing {
            get {
                return _mMaximumVelocityWhenFishing * StatChanger.Instance.MainCharVelocityMultiplier;
            }

            set {
                _mMaximumVelocityWhenFishing = value;
            }
        }

        public float PoisonedMaximumVelocity {
            get {
                return _mPoisonedMaximumVelocity * StatChanger.Instance.MainCharVelocityMultiplier;
            }

            set {
                _mPoisonedMaximumVelocity = value;
            }
        }

        public float PoisonedVelocityWhenFishing {
            get {
                return _mPoisonedVelocityWhenFishing * StatChanger.Instance.MainCharVelocityMultiplier;
            }

            set {
                _mPoisonedVelocityWhenFishing = value;
            }
        }

        public float AccelerationTime { get; set; }

        public float DeccelerationTime { get; set; }

        public float InvulnerabilityTime { get; set; }

        public float LevelFinishedAnimationTime { get; set; }

        public Dictionary<FishingRodSkins, FishingRodConfiguration> FishingRodConfigurations { get; set; }

        /// <summary>
        /// Chooses the rod by the skin currently selected in InventoryManager.Datasource on each
        /// read. A skin with no entry in FishingRodConfigurations throws KeyNotFoundException.
        /// </summary>
        public FishingRodConfiguration FishingRodConfiguration {
            get {
                return FishingRodConfigurations[InventoryManager.Datasource.SelectedFishingRodSkin];
            }
        }

        /// <summary>
        /// The hook settings reach StatChanger through HookConfiguration's own getters, not through
        /// this class.
        /// </summary>
        public HookConfiguration HookConfiguration { get; set; }
    }
}
