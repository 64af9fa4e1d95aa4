/*
 * Keeps an enemy idle where it stands, facing its starting direction. Restarting walks it back to
 * its spawn point plus the patrol offset, and it idles there again on arrival. It uses no timers,
 * so pause changes need no handling.
 */
using peldador.Utils;
using peldador.Skyfish.VelocityProviders;
using UnityEngine;
using peldador.Utils.Pause;

namespace peldador.Skyfish.Characters.Enemies.IdleScripts
{
    public class StandStillPatrolScript : BasePatrolScript
    {
        private Vector3 mPosition;

        protected override void SetupPatrol()
        {
            // Only restart uses this point. Starting idles in place without moving here.
            mPosition = OriginalPosition + GetOffset(OriginalPosition);
        }

        protected override void InternalStartPatrol()
        {
            StayStill();
        }
       
        private void StayStill()
        {
            Enemy.StateMachine.SetState("Idle", false);
            Enemy.Stop();
            Enemy.ResetToStartingDirection();
        }
        protected override void InternalStopPatrol()
        {
            Enemy.CancelMoveToPosition();
        }

        protected override void InternalRestartPatrol()
        {
            Enemy.MoveToPosition(new FixedFollowerVelocityProvider(MovementSpeed, Enemy.Position, mPosition), StayStill, true);
            Enemy.StateMachine.SetState("Patrolling", false);
        }

        protected override void OnPauseStateChanged(PausableBehaviour pausableBehaviour)
        {
        }

        protected override BasePatrolScript Clone(GameObject owner)
        {
            var lCreatedPatrolScript = owner.AddComponent<StandStillPatrolScript>();
            return lCreatedPatrolScript;
        }
    }
}
