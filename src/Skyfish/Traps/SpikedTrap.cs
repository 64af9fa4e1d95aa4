/*
 * Ground spike trap whose spikes pop up and retract through the IsSpiked property; subclasses
 * decide when. Raising the spikes plays the Pop animation and sound, and it also hurts characters
 * already overlapping the box collider. OnTriggerEnter hurts characters that enter while the
 * spikes are up. When the lifetime controller puts the trap to sleep, the spikes are lowered
 * silently by jumping straight to the initial animation state. Components are cached in
 * InternalAwake, which the base Awake calls first.
 */
using peldador.Skyfish.Characters;
using peldador.Skyfish.Snapshots;
using peldador.Utils;
using peldador.Utils.Pause;
using System.Collections.Generic;
using UnityEngine;

namespace peldador.Skyfish.Traps
{
    [RequireComponent(typeof(PausableBehaviour))]
    public abstract class SpikedTrap : TrapWithLifetime
    {
        /// <summary>
        /// Maps the raised state to the animator state to play: true plays "Pop", false plays
        /// "Push".
        /// </summary>
        private readonly Dictionary<bool, string> ANIM_NAMES = new Dictionary<bool, string>()
        {
            { true, "Pop" },
            { false, "Push" }
        };

        private BoxCollider mBoxCollider;
        private Animator mSpikeAnimator;

        private bool _mIsSpiked;
        /// <summary>
        /// Set only by OnSleep for the next IsSpiked assignment, which consumes it and resets it to
        /// false.
        /// </summary>
        private bool mGoingToSleep;

        public override Vector3 AnchorPoint
        {
            get
            {
                // Depends on mBoxCollider, so it is only valid after InternalAwake has run. It
                // returns the world-space centre of the collider's bounds.
                return this.mBoxCollider.bounds.center;
            }
        }

        protected PausableBehaviour PausableBehaviour { get; private set; }

        protected bool IsSpiked
        {
            get
            {
                return this._mIsSpiked;
            }
            set
            {
                this._mIsSpiked = value;

                if (!this.mGoingToSleep)
                {
                    this.SetSpikesActivation(this._mIsSpiked);
                }
                else
                {
                    this.mGoingToSleep = false;
                    this.mSpikeAnimator.Play("GroundSpikeInitialStateAnim");
                }

                if (value)
                {
                    // Trigger entry events don't fire for characters that were already inside when
                    // the spikes rose, so the overlap test covers them.
                    this.TestCollisionAndHurt();
                }
            }
        }

        protected abstract void OnPauseStateChanged(PausableBehaviour pausableBehaviour);

        protected virtual void SetSpikesActivation(bool value)
        {
            // Playing on layer 0 from normalized time 0 restarts the animation even if the same
            // state is already playing.
            this.mSpikeAnimator.Play(this.ANIM_NAMES[value], 0, 0.0f);
            if (value)
                SoundManager.PlaySpikesUp(transform.position.RemoveY());
            else
                SoundManager.PlaySpikesDown(transform.position.RemoveY());
        }

        protected override Snapshot InternalAwake()
        {
            this.PausableBehaviour = this.GetComponent<PausableBehaviour>();
            this.PausableBehaviour.PauseStateChanged += this.OnPauseStateChanged;

            this.mBoxCollider = this.GetComponent<BoxCollider>();
            this.mSpikeAnimator = this.GetComponentInChildren<Animator>();

            var snapshot = base.InternalAwake();

            return snapshot;
        }

        protected override void OnSleep()
        {
            this.mGoingToSleep = true;
            this.IsSpiked = false;
        }

        protected virtual void OnTriggerEnter(Collider other)
        {
            if (this.IsSpiked)
            {
                var colliderContainer = other.GetComponent<ColliderContainer>();
                if (colliderContainer != null)
                {
                    this.HurtCharacterAndPlayParticle(colliderContainer.Owner);
                }
            }
        }

        protected IEnumerable<Character> TestCollisionWithCharacters()
        {
            var colliderBounds = this.mBoxCollider.bounds;

            // Bounds are axis-aligned and extents are half sizes, which is what OverlapBox takes;
            // no rotation is passed.
            var hitColliders = Physics.OverlapBox(colliderBounds.center, colliderBounds.extents);

            foreach (var hitCollider in hitColliders)
            {
                var colliderContainer = hitCollider.GetComponent<ColliderContainer>();

                // Colliders on layers that the physics matrix ignores for this trap's layer are
                // skipped.
                var collided = colliderContainer != null && !Physics.GetIgnoreLayerCollision(this.gameObject.layer,
                    hitCollider.gameObject.layer);

                if (!collided)
                {
                    continue;
                }

                // Results are lazy and produced once per matching collider, so a character with
                // two overlapping containers is yielded twice.
                yield return colliderContainer.Owner;
            }
        }

        private void HurtCharacterAndPlayParticle(Character character)
        {
            this.HurtCharacter(character, this.mBoxCollider);
        }

        private void TestCollisionAndHurt()
        {
            this.TestCollisionWithCharacters().ForEach(this.HurtCharacterAndPlayParticle);
        }
    }
}
