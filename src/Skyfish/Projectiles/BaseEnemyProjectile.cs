/*
 * Turns the shared projectile behaviour into enemy shots that deal damage and go back to a pool. A
 * subclass's three-argument Shoot stores the damage and then starts the base movement. Collisions
 * and trigger hits both become CauseDamage calls. Removal is reported to the projectile's
 * PoolElement. Damage reaches only the main character unless hitEnemies is set, and DamageCaused
 * is raised after each hit that lands so subclasses can react to it.
 */
using peldador.Skyfish.Characters;
using peldador.Utils;
using peldador.Utils.Pause;
using UnityEngine;

namespace peldador.Skyfish.Projectiles {
    [RequireComponent(typeof(PausableBehaviour))]
    public abstract class BaseEnemyProjectile : BaseProjectile {
        public delegate void BaseEnemyProjectileDamageHandler(BaseEnemyProjectile baseEnemyProjectile, Character character);

        // ============================================================================================================

        public event BaseEnemyProjectileDamageHandler DamageCaused;

        // ============================================================================================================

        private int mDamage;
        /// <summary>
        /// Fetched in Awake and signalled by RemoveInternally on every removal; the shown subclass
        /// overrides end by calling the base to reach it.
        /// </summary>
        private PoolElement mPoolElement;

        [SerializeField]
        private Collider _sceneCollider;
        public Collider SceneCollider {
            get { return _sceneCollider; }
        }

        // ============================================================================================================

        protected override void Awake() {
            base.Awake();
            mPoolElement = GetComponent<PoolElement>();
        }

        // ============================================================================================================

        protected void Shoot(float velocity, Vector3 direction, int damage) {
            // Stored before the two-argument Shoot runs. A projectile launched only through that
            // overload keeps its previous value, which is zero on a fresh instance.
            mDamage = damage;
            Shoot(velocity, direction);
        }

        protected override void RemoveInternally() {
            mPoolElement.OnPoolElementActionFinished();
        }

        protected override void OnCollisionEnterInternally(Collision collision) {
            Character character = collision.gameObject.GetComponent<Character>();

            if (character != null) {
                CauseDamage(character);
            }
        }

        protected override void OnTriggerEnterInColliderContainer(ColliderContainer colliderContainer) {
            CauseDamage(colliderContainer.Owner);
        }

        protected void CauseDamage(Character character, bool hitEnemies = false) {
            // Example: an enemy Character hit with hitEnemies false takes no damage and no
            // DamageCaused event is raised.
            bool causeDamage = character is MainCharacter || hitEnemies;

            if (causeDamage) {
                character.OnCharacterHit(transform, _sceneCollider, mDamage, null, hitEnemies);

                if (DamageCaused != null) {
                    DamageCaused(this, character);
                }
            }
        }

    }
}
