/*
 * Slime enemy settings with copy spacing, pre-attack time and patrol offset.
 */
namespace peldador.Skyfish.Configurations {
    public class SlimeConfiguration: EnemyConfiguration {
        private float _mDamageRange;

        public float DistanceBetweenCopiesInDegrees { get; set; }

        public float PreAttackDuration { get; set; }

        /// <summary>
        /// Plain stored value, with no squared cache and no StatChanger scaling.
        /// </summary>
        public float DamageRange {
            get {
                return _mDamageRange;
            }

            set {
                _mDamageRange = value;
            }
        }

        public float PatrolOffsetDistance { get; set; }
    }
}
