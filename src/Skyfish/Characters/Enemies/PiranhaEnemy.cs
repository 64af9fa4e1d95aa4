/*
 * Piranha variant of the simple fish enemy that supplies its own achievement campaign id, death
 * particle and sound cues. Each sound hook called by the base forwards the position it receives to
 * the matching piranha sound, and the aggro hook also passes along whether aggressive mode is on.
 */
using peldador.Skyfish.Particles;
using peldador.Utils;
using UnityEngine;

namespace peldador.Skyfish.Characters.Enemies
{
    public class PiranhaEnemy : SimpleFishEnemy
    {
        protected override int AchievementCampaignId { get { return 3; } }

        /// <summary>
        /// Moves the pooled death particle to the piranha's current position and restarts it, so it
        /// plays again each time it is retrieved.
        /// </summary>
        protected override void PlayDeathParticles()
        {
            ParticleSystem lDeath = ParticleRetriever.GetParticle(ParticleAlias.DeathPiranhaSoldier);
            lDeath.transform.position = transform.position;
            lDeath.Restart();
        }

        protected override void PlayAggroChanged(Vector3 position, bool isInAggressiveMode)
        {
            SoundManager.PlayPiranhaFishAggroChanged(position, isInAggressiveMode);
        }

        protected override void PlayAttackShout(Vector3 position)
        {
            SoundManager.PlayPiranhaFishAttackShout(position);
        }

        protected override void PlayAttackSwing(Vector3 position)
        {
            SoundManager.PlayPiranhaFishAttackSwing(position);
        }

        protected override void PlayAttackHit(Vector3 position)
        {
            SoundManager.PlayPiranhaFishAttackHit(position);
        }

        protected override void PlayDamageTaken(Vector3 position)
        {
            SoundManager.PlayPiranhaFishDamageTaken(position);
        }

        protected override void PlayPull(Vector3 position)
        {
            SoundManager.PlayPiranhaFishPull(position);
        }

        protected override void PlayDeath(Vector3 position)
        {
            SoundManager.PlayPiranhaFishDeath(position);
        }
    }
}
