/*
 * A pufferfish variant that shoots four spike projectiles, one toward each compass axis, from
 * serialized exit points. A fire request does anything only while the fish is inflating. Each
 * spike gets the configured speed and damage and belongs to the current area. Collisions between
 * each spike and this fish's scene collider are turned off so the shooter cannot hit itself. The
 * death particle and achievement campaign id are also specific to this type.
 */
using peldador.Skyfish.Particles;
using peldador.Skyfish.AreaManagement;
using peldador.Skyfish.Configurations;
using peldador.Skyfish.Projectiles;
using peldador.Utils;

namespace peldador.Skyfish.Characters.Enemies
{
    public class SpikerPufferfishEnemy : PufferfishEnemy
    {
        /// <summary>
        /// Must be set in the inspector; each one is the start point for the spike fired along its
        /// matching direction.
        /// </summary>
        [UnityEngine.SerializeField] private UnityEngine.Transform _northProjectileExit;
        [UnityEngine.SerializeField] private UnityEngine.Transform _southProjectileExit;
        [UnityEngine.SerializeField] private UnityEngine.Transform _westProjectileExit;
        [UnityEngine.SerializeField] private UnityEngine.Transform _eastProjectileExit;

        private static readonly UnityEngine.Vector3 NORTH_DIRECTION = UnityEngine.Vector3.forward;
        private static readonly UnityEngine.Vector3 SOUTH_DIRECTION = UnityEngine.Vector3.back;
        private static readonly UnityEngine.Vector3 WEST_DIRECTION = UnityEngine.Vector3.left;
        private static readonly UnityEngine.Vector3 EAST_DIRECTION = UnityEngine.Vector3.right;

        protected SpikerPufferfishEnemyConfiguration Configuration
        {
            get { return CharactersConfigurations.GetCharacterConfiguration<SpikerPufferfishEnemyConfiguration>(GetType()); }
        }

        protected override int AchievementCampaignId
        {
            get { return 3; }
        }

        protected override void PlayDeathParticles()
        {
            UnityEngine.ParticleSystem particle = ParticleRetriever.GetParticle(ParticleAlias.DeathPowerBlowfish);
            particle.transform.position = transform.position;
            particle.Restart();
        }

        /// <summary>
        /// Ignored unless the fish is inflating, so a call in any other mode fires nothing.
        /// </summary>
        private void OnFireSpikes()
        {
            if (CurrentDimensionChangeMode.Equals(DimensionChangeMode.Inflating))
            {
                FireSpike(_northProjectileExit.position, NORTH_DIRECTION);
                FireSpike(_southProjectileExit.position, SOUTH_DIRECTION);
                FireSpike(_westProjectileExit.position, WEST_DIRECTION);
                FireSpike(_eastProjectileExit.position, EAST_DIRECTION);
            }
        }

        private void FireSpike(UnityEngine.Vector3 exitPosition, UnityEngine.Vector3 direction)
        {
            // Passes this fish's game object along with the current area when creating the
            // projectile.
            BaseEnemyProjectile spike = PowerBlowfishProjectile.Create(exitPosition, Configuration.SpikeVelocity, Configuration.SpikeDamage, direction, AreaManager.Instance.CurrentArea, gameObject);
            UnityEngine.Physics.IgnoreCollision(SceneColliderContainer.Collider, spike.SceneCollider);
        }
    }
}
