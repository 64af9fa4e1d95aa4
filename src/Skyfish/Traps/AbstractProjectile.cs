/*
 * Moves a pooled projectile in a straight line each fixed step and returns it to the pool on its
 * first hit, on a qualifying trigger, on an area change or when it leaves the area it was fired
 * in. Create takes an instance from the pool and Configure sets its direction, speed, area,
 * creator and trail. Remove undoes that once, raising Removed and handing both the trail and the
 * projectile back to their pools. Subclasses choose the trail and hit effect and may hook
 * collisions, triggers and the trail.
 */
using peldador.Skyfish.AreaManagement;
using peldador.Skyfish.Characters;
using peldador.Skyfish.Particles;
using peldador.Utils;
using peldador.Utils.Pause;
using System.Collections.Generic;
using UnityEngine;

namespace peldador.Skyfish.Traps
{
    [RequireComponent(typeof(PausableBehaviour))]
    [RequireComponent(typeof(Rigidbody))]
    [DisallowMultipleComponent]
    public abstract class AbstractProjectile : Trap
    {
        /// <summary>
        /// Z rotation in degrees applied to the rotatable empty for each facing.
        /// </summary>
        private static readonly Dictionary<Facing, float> ANGLES = new Dictionary<Facing, float>
        {
            {Facing.West, 270},
            {Facing.East, 90},
            {Facing.North, 180},
            {Facing.South, 0},
        };

        /// <summary>
        /// Raised once per removal, before the projectile goes back to the pool.
        /// </summary>
        public event ProjectileHandler Removed;

        public delegate void ProjectileHandler(AbstractProjectile projectile);

        private SpriteRenderer mSpriteRenderer;
        private PausableBehaviour mPausableBehaviour;
        private Collider mCollider;
        private ColliderProjector mColliderProjector;
        private Area mArea;
        private Vector3 mDirection;
        private float mVelocity;
        /// <summary>
        /// Set by Configure and cleared by Remove; movement, hits and removal all check it, so a
        /// projectile acts only between those two calls.
        /// </summary>
        private bool mIsAlive;
        /// <summary>
        /// Object that fired the projectile; collisions with it are ignored.
        /// </summary>
        private GameObject mMyCreator;
        private TrailPayload mTrailPayload;
        private PoolElement mPoolElement;

        [SerializeField]
        BoxCollider _sceneCollider;
        [SerializeField]
        Transform _rotatableEmpty;

        private void Awake()
        {
            this.mPausableBehaviour = this.GetComponent<PausableBehaviour>();
            this.mSpriteRenderer = this.GetComponentInChildren<SpriteRenderer>();
            this.mCollider = this.GetComponentInChildren<Collider>();
            this.mColliderProjector = this.GetComponentInChildren<ColliderProjector>();
            this.mPoolElement = this.GetComponent<PoolElement>();
        }

        protected abstract TrailAlias GetTrailAlias();

        private void OnChangedArea(AreaManager areaManager)
        {
            // Removes the projectile when the current area's identification differs from the one
            // it was fired in.
            if (areaManager.CurrentArea.Identification != this.mArea.Identification)
            {
                this.Remove();
            }
        }

        private void FixedUpdate()
        {
            // Paused projectiles neither move nor check bounds.
            if (!this.mPausableBehaviour.IsPaused && this.mIsAlive)
            {
                this.transform.Translate(this.mDirection * this.mVelocity * Time.fixedDeltaTime);

                Bounds lAreaBounds = this.mArea.Bounds;
                Bounds lProjectileBounds = this.mColliderProjector.CreatedCollider.bounds;
                // Removes only once the projected collider lies wholly outside the area on X or Z;
                // height is not checked. With an area spanning x 0 to 10, bounds from 10.2 to 10.8
                // are out, while 9.8 to 10.4 is still in.
                if (lProjectileBounds.max.x < lAreaBounds.min.x ||
                    lProjectileBounds.min.x > lAreaBounds.max.x ||
                    lProjectileBounds.max.z < lAreaBounds.min.z ||
                    lProjectileBounds.min.z > lAreaBounds.max.z)
                {
                    this.Remove();
                }
            }
        }

        private void OnCollisionEnter(Collision collision)
        {
            // Hits on the creator or on another projectile do not end this projectile.
            if (this.mIsAlive &&
                collision.gameObject != this.mMyCreator &&
                collision.gameObject.GetComponent<AbstractProjectile>() == null)
            {
                this.OnCollisionEnterInternally(collision);

                this.Remove();
            }
        }

        protected virtual void OnCollisionEnterInternally(Collision collision)
        {
        }

        private void OnTriggerEnter(Collider other)
        {
            ColliderContainer lColliderContainer = other.GetComponent<ColliderContainer>();
            // Only colliders with a ColliderContainer count, and anything tagged ProjectileImmune
            // is passed through.
            if (this.mIsAlive &&
                lColliderContainer != null &&
                !other.CompareTag("ProjectileImmune"))
            {
                this.OnTriggerEnterInColliderContainer(lColliderContainer);
                
                // Hurts the container's owner, passing the scene collider along.
                this.HurtCharacter(lColliderContainer.Owner, this._sceneCollider);

                this.Remove();
            }
        }

        protected virtual void OnTriggerEnterInColliderContainer(ColliderContainer colliderContainer)
        {
        }

        private void Remove()
        {
            // Guarded by mIsAlive so a hit, a trigger and a bounds exit in the same step release
            // the projectile only once.
            if (this.mIsAlive)
            {
                this.mIsAlive = false;
                
                this.PlayHitEffect(transform.position.RemoveY());
                
                // The trail is cleared before it goes back to its pool.
                this.mTrailPayload.TrailRenderer.Clear();
                this.mTrailPayload.PoolElement.OnPoolElementActionFinished();

                if (this.Removed != null)
                {
                    this.Removed(this);
                }

                // Unsubscribed here so a pooled projectile no longer reacts to area changes.
                AreaManager.Instance.ChangedArea -= OnChangedArea;
                this.mPoolElement.OnPoolElementActionFinished();
            }
        }

        /// <summary>
        /// Prepares a pooled instance for a new flight; movement and hit handling rely on mIsAlive
        /// and the fields set here.
        /// </summary>
        private void Configure(Facing facing, float velocity, Area area, GameObject creator)
        {
            this.mIsAlive = true;
            this.mMyCreator = creator;
            
            float lAngle = ANGLES[facing];
            this._rotatableEmpty.localEulerAngles = new Vector3(this._rotatableEmpty.localEulerAngles.x, this._rotatableEmpty.localEulerAngles.y, lAngle);

            this.mVelocity = velocity;
            this.mArea = area;

            // The values set below are angles in radians, from 0 for East to Mathf.PI for West.
            float lAngleDegrees = 0;
            switch (facing)
            {
                case Facing.West:
                    {
                        lAngleDegrees = Mathf.PI;
                        break;
                    }
                case Facing.East:
                    {
                        lAngleDegrees = 0;
                        break;
                    }
                case Facing.North:
                    {
                        lAngleDegrees = Mathf.PI / 2;
                        break;
                    }
                case Facing.South:
                    {
                        lAngleDegrees = -Mathf.PI / 2;
                        break;
                    }
            }
            
            Vector3 lPerfectDirection = lAngleDegrees.Build3DDirection();
            
            // The direction actually used is derived from the exact one through
            // GetDistortionVector.
            this.mDirection = lPerfectDirection.GetDistortionVector();

            AreaManager.Instance.ChangedArea += OnChangedArea;

            this.mTrailPayload = ParticleRetriever.GetTrailPayload(this.GetTrailAlias());
            this.mTrailPayload.TrailRenderer.PlayInChildren(this.RotatableEmpty);
            this.OnTrailEnabled(this.mTrailPayload.TrailRenderer.gameObject);
            
            // Both colliders stay off until the next frame, so the projectile cannot collide or
            // trigger in the frame it is configured.
            this._sceneCollider.enabled = this.mColliderProjector.CreatedCollider.enabled = false;
            NextFrameScheduler.Schedule(() =>
            {
                this._sceneCollider.enabled = this.mColliderProjector.CreatedCollider.enabled = true;
            });
        }

        protected virtual void OnTrailEnabled(GameObject trailObject)
        {
        }

        public static T Create<T>(Facing facing, float velocity, Area area, GameObject creator) where T : AbstractProjectile
        {
            // Takes a projectile of type T from the pool and configures it before returning it.
            T lReturn = PoolManager.Instance.PopWithoutPoolElement<T>();
            ((AbstractProjectile)lReturn).Configure(facing, velocity, area, creator);

            return lReturn;
        }

        protected BoxCollider SceneCollider
        {
            get
            {
                return _sceneCollider;
            }
        }

        protected Transform RotatableEmpty
        {
            get
            {
                return _rotatableEmpty;
            }
        }

        public abstract void PlayHitEffect(Vector3 position);

        public override Vector3 AnchorPoint
        {
            get
            {
                // Lowest corner of the collider bounds.
                return this.mCollider.bounds.min;
            }
        }
    }
}
