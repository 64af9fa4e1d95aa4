/*
 * Hooks a spiked block into the path-walking mover: it answers switches as a trap, routes the
 * mover's sound calls to the looping moving-block sound keyed by id, and hurts the owner of any
 * character collider that enters its trigger.
 */
using peldador.Skyfish.Characters;
using static peldador.Skyfish.Objects.Switch;

using UnityEngine;

namespace peldador.Skyfish.Traps
{
    /// <summary>
    /// Spiked block that travels its path while its switches allow it (AbstractMovingElement),
    /// hurting any character it runs into.
    /// </summary>
    public class MovingSpikedBlock : AbstractMovingElement
    {
        private Collider mCollider;

        protected override void OnDidAwake()
        {
            // Cached once so each hit hands the block's own collider to HurtCharacter.
            this.mCollider = this.GetComponent<Collider>();
        }

        protected override eSwitchActivationTargets GetSwitchActivationTarget()
        {
            return eSwitchActivationTargets.Trap;
        }

        protected override void PlayMovingSound(int id, Vector3 position)
        {
            SoundManager.MovingBlockLoopPlay(id, position);
        }

        protected override void StopMovingSound(int id, Vector3 position)
        {
            // The loop is stopped by id alone; the position is not used.
            SoundManager.MovingBlockLoopStop(id);
        }

        protected override void UpdateMovingSound(int id, Vector3 position)
        {
            SoundManager.MovingBlockUpdatePosition(id, position);
        }

        private void OnTriggerEnter(Collider other)
        {
            var colliderContainer = other.GetComponent<ColliderContainer>();
            // Only colliders carrying a ColliderContainer count; anything else entering the
            // trigger is ignored.
            if (colliderContainer != null)
            {
                this.HurtCharacter(colliderContainer.Owner, this.mCollider);
            }
        }
    }
}
