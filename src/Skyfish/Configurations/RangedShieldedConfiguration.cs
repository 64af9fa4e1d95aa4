/*
 * Ranged enemy settings adding a shield activation range and a shield deactivation range.
 */
using UnityEngine;

namespace peldador.Skyfish.Configurations {
    public class RangedShieldedConfiguration: RangedEnemyConfiguration {
        private float _mShieldActivationRange;
        private float _mSquaredShieldActivationRange;
        private float _mShieldDeactivationRange;
        private float _mSquaredShieldDeactivationRange;

        /// <summary>
        /// Each setter writes the range and its square together. Reading the squared value before
        /// any set yields 0, and no StatChanger scaling is applied.
        /// </summary>
        public float ShieldActivationRange {
            get {
                return _mShieldActivationRange;
            }

            set {
                _mShieldActivationRange = value;
                _mSquaredShieldActivationRange = Mathf.Pow(_mShieldActivationRange, 2.0F);
            }
        }

        public float SquaredShieldActivationRange {
            get {
                return _mSquaredShieldActivationRange;
            }
        }

        /// <summary>
        /// For example, setting 3 here stores 9 in the squared field, which is read back through
        /// SquaredShieldDeactivationRange.
        /// </summary>
        public float ShieldDeactivationRange {
            get {
                return _mShieldDeactivationRange;
            }

            set {
                _mShieldDeactivationRange = value;
                _mSquaredShieldDeactivationRange = Mathf.Pow(_mShieldDeactivationRange, 2.0F);
            }
        }

        public float SquaredShieldDeactivationRange {
            get {
                return _mSquaredShieldDeactivationRange;
            }
        }
    }
}
