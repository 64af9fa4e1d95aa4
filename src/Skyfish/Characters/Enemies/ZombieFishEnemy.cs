/*
 * Specializes the simple fish enemy with zombie fish sounds and a death particle. Each sound hook
 * hands its position, and for aggro changes the mode flag, straight to the matching SoundManager
 * call. It reports achievement campaign id 2 and returns 2 as the attack range check multiplier,
 * which the base class reads.
 */
using peldador.Skyfish.Particles;
using peldador.Utils;

namespace peldador.Skyfish.Characters.Enemies
{
    public class ZombieFishEnemy : SimpleFishEnemy
    {
        protected override int AchievementCampaignId
        {
            get { return 2; }
        }

        /// <summary>
        /// Places the zombie death particle at the fish's position and restarts it.
        /// </summary>
        protected override void PlayDeathParticles()
        {
            UnityEngine.ParticleSystem particle = ParticleRetriever.GetParticle(ParticleAlias.DeathZombieFish);
            particle.transform.position = transform.position;
            particle.Restart();
        }

        protected override void PlayAggroChanged(UnityEngine.Vector3 position, bool isInAggressiveMode)
        {
            SoundManager.PlayZombieFishAggroChanged(position, isInAggressiveMode);
        }

        protected override void PlayAttackShout(UnityEngine.Vector3 position)
        {
            SoundManager.PlayZombieFishAttackShout(position);
        }

        protected override void PlayAttackSwing(UnityEngine.Vector3 position)
        {
            SoundManager.PlayZombieFishAttackSwing(position);
        }

        protected override void PlayAttackHit(UnityEngine.Vector3 position)
        {
            SoundManager.PlayZombieFishAttackHit(position);
        }

        protected override void PlayDamageTaken(UnityEngine.Vector3 position)
        {
            SoundManager.PlayZombieFishDamageTaken(position);
        }

        protected override void PlayPull(UnityEngine.Vector3 position)
        {
            SoundManager.PlayZombieFishPull(position);
        }

        protected override void PlayDeath(UnityEngine.Vector3 position)
        {
            SoundManager.PlayZombieFishDeath(position);
        }

        protected override float GetAttackRangeCheckMultiplier()
        {
            return 2.0f;
        }
    }
}
