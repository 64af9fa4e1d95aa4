using peldador.Skyfish.AreaManagement;
using peldador.Skyfish.Particles;
using peldador.Skyfish.Weapons;
using peldador.Utils;
using peldador.Utils.Animations;
using System;
using UnityEngine;

namespace peldador.Skyfish.Projectiles {
    /// <summary>
    /// The final boss's ping-pong orb. It grows at the boss, is launched at the hero and hurts the
    /// hero on contact. A slash sends it back toward the boss: on its way back it reports reaching
    /// the reflect distance of the point it was launched from (the boss may bat it back to the
    /// hero) and then the fail distance of the boss's exit point (the boss missed it and is hit).
    /// </summary>
    [PoolElementDescriptor("Prefabs/Bosses/SkyfishBossPingPongProjectile", 1)]
    public class SkyfishBossPingPongProjectile : BaseEnemyProjectile {
        public delegate void PingPongHandler(SkyfishBossPingPongProjectile projectile);
        public delegate void PingPongSlashHandler(SkyfishBossPingPongProjectile projectile, Collider collider);

        // ============================================================================================================

        public event PingPongSlashHandler SlashReceived;
        public event PingPongHandler ArrivedOnFailPosition;
        public event PingPongHandler ArrivedOnLaunchPosition;

        // ============================================================================================================

        private float mMaximumDistanceToFail;
        private float mMaximumDistanceToReflect;
        private int mDamage;
        private Vector3 mFailPosition;
        private Vector3 mLaunchPosition;
        private Vector3 mOriginalScale;

        /// <summary>
        /// True while the orb heads back to the boss after a slash; it then neither hurts the hero
        /// nor takes another slash.
        /// </summary>
        private bool mReturning;
        private bool mArrivedOnLaunchPosition;
        private bool mArrivedOnFailPosition;

        // ============================================================================================================

        protected override void Awake() {
            base.Awake();
            mOriginalScale = transform.localScale;
        }

        // ============================================================================================================

        public static SkyfishBossPingPongProjectile Create(Vector3 origin, Area currentArea, GameObject owner, float maximumDistanceToFail, float maximumDistanceToReflect) {
            SkyfishBossPingPongProjectile projectile = PoolManager.Instance.PopWithoutPoolElement<SkyfishBossPingPongProjectile>();
            projectile.mMaximumDistanceToFail = maximumDistanceToFail;
            projectile.mMaximumDistanceToReflect = maximumDistanceToReflect;
            projectile.mReturning = false;
            projectile.Configure(origin, currentArea, owner);

            return projectile;
        }

        /// <summary>
        /// Grows the orb from nothing to its full size in time seconds.
        /// </summary>
        public void PlayScaleAnimation(float time) {
            transform.localScale = Vector3.zero;
            GameobjectAbsoluteScaleAnimation animation = new GameobjectAbsoluteScaleAnimation(new float[] { time }, new ValueType[] { mOriginalScale }, Vector3.zero);
            CodeAnimationManager.Instance.ActivateAnimation(animation, new object[] { gameObject }, false, 1f);
        }

        /// <summary>
        /// Sends the orb at the hero. The fail and launch positions are where its return is
        /// measured from.
        /// </summary>
        public void Launch(float velocity, Vector3 direction, int damage, Vector3 failPosition, Vector3 launchPosition) {
            mDamage = damage;
            mFailPosition = failPosition;
            mLaunchPosition = launchPosition;

            Reflect(velocity, direction, false);
        }

        /// <summary>
        /// The boss bats the orb back at the hero.
        /// </summary>
        public void Reflect(Vector3 direction) {
            Reflect(Velocity, direction, false);
        }

        /// <summary>
        /// The hero struck the orb with collider: it heads back along direction to the boss, with a
        /// combat hit where the two met.
        /// </summary>
        public void Reflect(Vector3 direction, Collider collider, bool returning) {
            CombatHitMaker.Create(SceneCollider.GetCollisionPoint(collider));
            Reflect(Velocity, direction, returning);
        }

        private void Reflect(float velocity, Vector3 direction, bool returning) {
            mReturning = returning;
            mArrivedOnLaunchPosition = false;
            mArrivedOnFailPosition = false;

            Shoot(velocity, direction, mDamage);
        }

        // ============================================================================================================

        /// <summary>
        /// A slash (the rod's swing or its slash effect) is reported instead of hurting; the hero's
        /// own colliders are hit as by any enemy shot, unless the orb is on its way back.
        /// </summary>
        protected override void OnTriggerEnter(Collider other) {
            if (!NeedsToTravel || mReturning) {
                return;
            }

            bool isSlash = other.GetComponentInParent<FishingRodSlasher>() != null || other.GetComponentInParent<SlashEffect>() != null;

            if (isSlash) {
                if (SlashReceived != null) {
                    SlashReceived(this, other);
                }
            } else {
                base.OnTriggerEnter(other);
            }
        }

        /// <summary>
        /// Distances are measured on the ground plane; each arrival is reported once per return.
        /// </summary>
        protected override void FixedUpdateInternally() {
            if (!NeedsToTravel || !mReturning) {
                return;
            }

            if (!mArrivedOnLaunchPosition && (mLaunchPosition - transform.position).RemoveY().magnitude <= mMaximumDistanceToReflect) {
                mArrivedOnLaunchPosition = true;

                if (ArrivedOnLaunchPosition != null) {
                    ArrivedOnLaunchPosition(this);
                }
            }

            if (NeedsToTravel && mReturning && !mArrivedOnFailPosition && (mFailPosition - transform.position).RemoveY().magnitude <= mMaximumDistanceToFail) {
                mArrivedOnFailPosition = true;

                if (ArrivedOnFailPosition != null) {
                    ArrivedOnFailPosition(this);
                }
            }
        }

    }
}
