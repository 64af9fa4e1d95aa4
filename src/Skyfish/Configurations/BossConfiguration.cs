/*
 * Base boss settings with a lookup from an attack-type key to typed attack settings.
 */
using System.Collections.Generic;
using UnityEngine;

namespace peldador.Skyfish.Configurations {
    public abstract class BossConfiguration {
        public int Life { get; set; }

        public Vector3 CameraFocusOffset { get; set; }

        public Dictionary<object, AttackConfiguration> AttackConfigurations { get; set; }

        /// <summary>
        /// Throws KeyNotFoundException for an absent key, and InvalidCastException when the stored
        /// entry is another type.
        /// </summary>
        public TAttackConfigurationType GetAttackConfiguration<TAttackConfigurationType>(object attackType) where TAttackConfigurationType: AttackConfiguration {
            return (TAttackConfigurationType) AttackConfigurations[attackType];
        }
    }
}
