/*
 * Pushes its character along a direction for a fixed time, stopping at the first collision found
 * in the current area, then stuns it if asked. While this runs, IsTaking is true and the
 * character's internal update is off. IsTaking is cleared and the caller's callback runs when the
 * move ends, or when the stun that follows it ends. Received listeners are told before the
 * movement starts.
 */
using peldador.Skyfish.AreaManagement;
using peldador.Skyfish.Configurations;
using peldador.Skyfish.Snapshots;
using peldador.Skyfish.VelocityProviders;
using peldador.Utils.Pause;
using System;
using UnityEngine;

namespace peldador.Skyfish.Characters
{
    [RequireComponent(typeof(Character))]
    [DisallowMultipleComponent]
    public class KnockbackReceiver : MonoBehaviour
    {
        public delegate void KnockbackReceiverReceivedHandler(KnockbackReceiver knockbackReceiver, Vector3 normalizedDirection, bool applyStun);

        private Character mCharacter;
        private PausableBehaviour mPausableBehaviour;
        private KnockbackConfiguration mKnockbackConfiguration;

        public event KnockbackReceiverReceivedHandler Received;

        public bool IsTaking { get; private set; }

        private void Awake()
        {
            mCharacter = GetComponent<Character>();

            Type characterType = mCharacter.GetType();
            // Read once by the concrete character type, so each character type has its own
            // distance, time and stun length.
            mKnockbackConfiguration = CharactersConfigurations.GetCharacterConfiguration<CharacterConfiguration>(characterType).KnockbackConfiguration;
        }

        private void OnKnockbackEnd(Action subAction)
        {
            IsTaking = false;

            if (subAction != null)
            {
                subAction();
            }
        }

        /// <summary>
        /// distanceOverride, when present, replaces the configured distance; the travel time always
        /// comes from the configuration.
        /// </summary>
        public void MakeKnockback(Vector3 normalizedDirection, float? distanceOverride, bool applyStun, Area currentArea, Action onKnockbackEnd = null)
        {
            Bounds areaBounds = currentArea.Bounds;
            Bounds characterBounds = mCharacter.Bounds;

            float distanceToTravel = !distanceOverride.HasValue ? mKnockbackConfiguration.Distance : distanceOverride.Value;
            float timeToTravel = mKnockbackConfiguration.TimeToTravel;

            // Scales the direction by its distortion scale before working out the target point.
            normalizedDirection *= normalizedDirection.GetDistortionScale();

            Vector3 currentPosition = mCharacter.transform.position;
            Vector3 finalPoint = currentPosition + (normalizedDirection * distanceToTravel);

            CollisionTestResult testResult = CollisionTester.TestParallelCollisionWithLayer(currentPosition, normalizedDirection, distanceToTravel, mCharacter.SceneColliderContainer.gameObject.layer, mCharacter.SceneColliderContainer.Collider.bounds, AreaManager.Instance.CurrentArea);
            if (testResult.Hit)
            {
                finalPoint = testResult.Point;
            }

            // Velocity comes from the distance left after the collision clamp and the configured
            // time, so a clamped push covers a shorter path.
            float currentDistance = (finalPoint - transform.position).magnitude;
            float velocity = SimulatedPhysicsHelper.CalculateUniformVelocity(currentDistance, timeToTravel);

            // Clears any current stun and stops internal updates before moving, so a new knockback
            // takes over from an earlier stun.
            mCharacter.CancelStun();
            mCharacter.CanUpdateInternally = false;

            IsTaking = true;
            if (Received != null) Received(this, normalizedDirection, applyStun);

            mCharacter.MoveToPosition(new FixedFollowerVelocityProvider(velocity, mCharacter.Position, finalPoint), delegate() {
                // Stuns only when applyStun is set and StunningTime is above zero. Otherwise
                // internal updates resume at once and the knockback ends.
                if (applyStun && mKnockbackConfiguration.StunningTime > 0.0f)
                {
                    mCharacter.Stun(mKnockbackConfiguration.StunningTime, character => OnKnockbackEnd(onKnockbackEnd));
                }
                else
                {
                    mCharacter.CanUpdateInternally = true;
                    OnKnockbackEnd(onKnockbackEnd);
                }
            }, false);
        }
    }
}
