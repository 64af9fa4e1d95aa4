/*
 * Drives the life of a projectile. Configure places it, ties it to an Area and a creator, and
 * marks it alive. Shoot sets its speed and direction, and FixedUpdate then moves it each physics
 * step while it is unpaused. Hits from collisions or from trigger containers, leaving the area's
 * XZ bounds, or the AreaManager switching to another area all end in Remove. Configure must come
 * before Shoot, because nothing moves or reacts to hits while the projectile is not alive.
 */
using peldador.Skyfish.AreaManagement;
using peldador.Skyfish.Characters;
using peldador.Utils.Pause;
using UnityEngine;

namespace peldador.Skyfish.Projectiles {
    [RequireComponent(typeof(PausableBehaviour))]
    [RequireComponent(typeof(Rigidbody))]
    [DisallowMultipleComponent]
    public abstract class BaseProjectile : MonoBehaviour {
        public delegate void ProjectileHandler(BaseProjectile projectile);

        /// <summary>
        /// Raised from Remove after RemoveInternally, whatever caused the removal.
        /// </summary>
        public event ProjectileHandler Removed;
        /// <summary>
        /// Raised only when the projectile drifts out of its area bounds, just before Remove, so
        /// listeners hear it before Removed.
        /// </summary>
        public event ProjectileHandler RemovedFromArea;

        // ============================================================================================================

        private PausableBehaviour mPausableBehaviour;
        private ColliderProjector mColliderProjector;
        private Area mArea;
        /// <summary>
        /// Compared against hit objects so the projectile never reacts to whoever fired it.
        /// </summary>
        private GameObject mCreator;
        /// <summary>
        /// Set by Configure and cleared by Remove. It guards movement, hit handling and Remove
        /// itself against running after removal.
        /// </summary>
        private bool mIsAlive;

        // ============================================================================================================

        private bool _mNeedsToTravel;
        protected bool NeedsToTravel {
            get { return _mNeedsToTravel; }
            set { _mNeedsToTravel = value; }
        }

        private float _mVelocity;
        protected float Velocity {
            get { return _mVelocity; }
            private set { _mVelocity = value; }
        }

        private Vector3 _mDirection;
        protected Vector3 Direction {
            get { return _mDirection; }
            private set { _mDirection = value; }
        }

        // ============================================================================================================

        protected virtual void Awake() {
            mPausableBehaviour = GetComponent<PausableBehaviour>();
            mColliderProjector = GetComponentInChildren<ColliderProjector>();
        }

        // ============================================================================================================

        protected virtual void Configure(Vector3 position, Area area, GameObject creator) {
            mArea = area;
            mCreator = creator;

            transform.position = position;
            // Paired with the unsubscribe in Remove, so each Configure/Remove cycle adds one
            // listener and takes it away again.
            AreaManager.Instance.ChangedArea += OnChangedArea;

            mIsAlive = true;
        }

        // ============================================================================================================

        protected virtual void Shoot(float velocity, Vector3 direction) {
            Velocity = velocity;
            Direction = direction;

            // Movement starts here; FixedUpdate translates only while this flag and mIsAlive are
            // both true.
            NeedsToTravel = true;
        }

        protected abstract void RemoveInternally();

        protected virtual void OnCollisionEnterInternally(Collision collision) { }

        protected virtual void OnTriggerEnterInColliderContainer(ColliderContainer colliderContainer) { }

        protected virtual void FixedUpdateInternally() { }

        // ============================================================================================================

        private void OnChangedArea(AreaManager areaManager) {
            Area currentArea = areaManager.CurrentArea;
            // Compared by Identification, so any switch away from the area given to Configure
            // removes the projectile.
            bool exitFromArea = currentArea.Identification != mArea.Identification;

            if (exitFromArea) {
                Remove();
            }
        }

        // ============================================================================================================

        protected void OnCollisionEnter(Collision collision) {
            // Hits against the creator or against another projectile are ignored, and the
            // projectile survives them.
            bool shouldHandleCollision = mIsAlive && collision.gameObject != mCreator && collision.gameObject.GetComponent<BaseProjectile>() == null;

            if (shouldHandleCollision) {
                OnCollisionEnterInternally(collision);
                Remove();
            }
        }

        protected virtual void OnTriggerEnter(Collider other) {
            if (mIsAlive) {
                ColliderContainer colliderContainer = other.GetComponent<ColliderContainer>();
                // Only colliders carrying a ColliderContainer count. Other triggers, and
                // containers owned by the creator, leave the projectile alive.
                bool notCreator = colliderContainer != null && !colliderContainer.Owner.gameObject.Equals(mCreator);

                if (notCreator) {
                    OnTriggerEnterInColliderContainer(colliderContainer);
                    Remove();
                }
            }
        }

        // ============================================================================================================

        private void FixedUpdate() {
            if (!mPausableBehaviour.IsPaused) {
                if (mIsAlive) {
                    if (NeedsToTravel) {
                        // Translate with no Space argument moves along the projectile's local
                        // axes. Example: velocity 10 with a 0.02 step moves 0.2 units.
                        transform.Translate(Direction * Velocity * Time.fixedDeltaTime);

                        // A extensão é calculada no plano XZ. 
                        // O projetor tem o bounding relacionado ao Y e fazia com que o projétil saísse da área antes do desejado.
                        Bounds areaBounds = mArea.Bounds;
                        Bounds bounds = mColliderProjector.CreatedCollider.bounds;

                        // Each test needs the whole projected collider past an edge. Example: with
                        // the area spanning x 0 to 10, a collider with max.x -0.1 has left, but
                        // one with max.x 0.2 has not.
                        bool leftBounds = bounds.max.x < areaBounds.min.x;
                        bool rightBounds = bounds.min.x > areaBounds.max.x;
                        bool belowBounds = bounds.max.z < areaBounds.min.z;
                        bool aboveBounds = bounds.min.z > areaBounds.max.z;
                        bool leftFromArea = leftBounds || rightBounds || aboveBounds || belowBounds;

                        if (leftFromArea) {
                            if (RemovedFromArea != null) {
                                RemovedFromArea(this);
                            }

                            Remove();
                        }

                        // This still runs in the step where the projectile left its area, but
                        // Remove has already cleared NeedsToTravel, and overrides can check that.
                        FixedUpdateInternally();
                    }
                }
            }
        }

        // ============================================================================================================

        public void Remove() {
            // Calls after the first do nothing, so the several removal paths cannot release the
            // projectile twice.
            if (mIsAlive) {
                mIsAlive = false;
                NeedsToTravel = false;

                AreaManager.Instance.ChangedArea -= OnChangedArea;
                RemoveInternally();

                if (Removed != null) {
                    Removed(this);
                }
            }
        }

    }
}
