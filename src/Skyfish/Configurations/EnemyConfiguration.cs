/*
 * Holds per-enemy movement, timing, range, life and damage settings. Each range setter also caches
 * the squared value. The activation and deactivation getters scale by
 * StatChanger.Instance.EnemyRangeMultiplier at read time, while AttackRange is returned unscaled.
 * Because the multiplier is read on each access, a change to StatChanger takes effect on the next
 * read without setting the ranges again.
 */
using UnityEngine;

namespace peldador.Skyfish.Configurations {
    public class EnemyConfiguration: CharacterConfiguration {
        private float? _mAggressiveActivationRange;
        private float? _mSquaredAggressiveActivationRange;
        private float? _mAgressiveDeactivationRange;
        private float? _mSquaredAggressiveDeactivationRange;
        private float? _mAttackRange;
        private float? _mSquaredAttackRange;

        public float NormalSpeedMovement { get; set; }

        public float AggressiveSpeedMovement { get; set; }

        /// <summary>
        /// The lifted multiplication keeps null as null. A stored 10 with multiplier 1.5 reads as
        /// 15. StatChanger.Instance must exist, since the multiplier is read even when the field is
        /// null.
        /// </summary>
        public float? AggressiveActivationRange {
            get {
                return _mAggressiveActivationRange * StatChanger.Instance.EnemyRangeMultiplier;
            }

            set {
                _mAggressiveActivationRange = value;

                if (_mAggressiveActivationRange.HasValue) {
                    _mSquaredAggressiveActivationRange = Mathf.Pow(_mAggressiveActivationRange.Value, 2.0F);
                } else {
                    _mSquaredAggressiveActivationRange = null;
                }
            }
        }

        public float? SquaredAggressiveActivationRange {
            get {
                // Scales by the square of the multiplier so it stays equal to the square of the
                // scaled range: 100 × 1.5² = 225 = 15².
                return _mSquaredAggressiveActivationRange * Mathf.Pow(StatChanger.Instance.EnemyRangeMultiplier, 2.0F);
            }
        }

        public float? AggressiveDeactivationRange {
            get {
                return _mAgressiveDeactivationRange * StatChanger.Instance.EnemyRangeMultiplier;
            }

            set {
                _mAgressiveDeactivationRange = value;

                if (_mAgressiveDeactivationRange.HasValue) {
                    _mSquaredAggressiveDeactivationRange = Mathf.Pow(_mAgressiveDeactivationRange.Value, 2.0F);
                } else {
                    _mSquaredAggressiveDeactivationRange = null;
                }
            }
        }

        public float? SquaredAggressiveDeactivationRange {
            get {
                return _mSquaredAggressiveDeactivationRange * Mathf.Pow(StatChanger.Instance.EnemyRangeMultiplier, 2.0F);
            }
        }

        public float AttackDuration { get; set; }

        public float PreAttackDelay { get; set; }

        public float PosAttackDelay { get; set; }

        /// <summary>
        /// Not multiplied by EnemyRangeMultiplier, so attack reach ignores stat changes.
        /// </summary>
        public float? AttackRange {
            get {
                return _mAttackRange;
            }

            set {
                _mAttackRange = value;

                if (_mAttackRange.HasValue) {
                    _mSquaredAttackRange = Mathf.Pow(_mAttackRange.Value, 2.0F);
                } else {
                    _mSquaredAttackRange = null;
                }
            }
        }

        public float? SquaredAttackRange {
            get {
                return _mSquaredAttackRange;
            }
        }

        public int Life { get; set; }

        public int Damage { get; set; }
    }
}
