/*
 * Pufferfish enemy settings adding inflating and emptying ranges and an inflated speed.
 */
using UnityEngine;

namespace peldador.Skyfish.Configurations {
    public class PufferfishEnemyConfiguration: EnemyConfiguration {
        private float _mInflatingRange;
        private float _mSquaredInflatingRange;
        private float _mEmptyingRange;
        private float _mSquaredEmptyingRange;

        /// <summary>
        /// Setting the range also stores its square, so the squared getter stays in step. Neither
        /// value is scaled by EnemyRangeMultiplier, and both are 0 until set.
        /// </summary>
        public float InflatingRange {
            get {
                return _mInflatingRange;
            }

            set {
                _mInflatingRange = value;
                _mSquaredInflatingRange = Mathf.Pow(_mInflatingRange, 2.0F);
            }
        }

        public float SquaredInflatingRange {
            get {
                return _mSquaredInflatingRange;
            }
        }

        public float EmptyingRange {
            get {
                return _mEmptyingRange;
            }

            set {
                _mEmptyingRange = value;
                _mSquaredEmptyingRange = Mathf.Pow(_mEmptyingRange, 2.0F);
            }
        }

        /// <summary>
        /// Only updated through EmptyingRange's setter, so it has no setter of its own.
        /// </summary>
        public float SquaredEmptyingRange {
            get {
                return _mSquaredEmptyingRange;
            }
        }

        public float InflatedSpeedMovement { get; set; }
    }
}
