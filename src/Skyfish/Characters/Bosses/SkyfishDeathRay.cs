using peldador.Utils.Pause;
using UnityEngine;

namespace peldador.Skyfish.Characters.Bosses
{
    /// <summary>
    /// The final boss's death ray: Begin shows it and stretches it along its length at the
    /// configured rate; while it shows, the hero is hurt on touching it. End shrinks it to nothing
    /// across its width in the hide time and then hides it.
    /// </summary>
    [RequireComponent(typeof(PausableBehaviour))]
    public class SkyfishDeathRay : MonoBehaviour
    {
        /// <summary>
        /// The ray's collider, a trigger.
        /// </summary>
        [SerializeField]
        private Collider _sceneCollider;

        private PausableBehaviour mPausableBehaviour;
        private float mRayVelocityScalePerSecond;
        private float mHideAnimationTime;
        private int mDamage;

        private Vector3 mInitialScale;
        private bool mIsGrowing;
        private bool mIsHiding;
        private float mHideElapsed;
        private float mHideStartWidth;

        private void Awake()
        {
            mPausableBehaviour = GetComponent<PausableBehaviour>();
        }

        /// <summary>
        /// Called once by the boss as it wakes: the ray keeps its scene scale as the one to start
        /// from and is hidden until Begin.
        /// </summary>
        public void Configure(float rayVelocityScalePerSecond, float hideAnimationTime, int damage)
        {
            mRayVelocityScalePerSecond = rayVelocityScalePerSecond;
            mHideAnimationTime = hideAnimationTime;
            mDamage = damage;

            mInitialScale = transform.localScale;
            gameObject.SetActive(false);
        }

        /// <summary>
        /// The ray starts from its original scale each time.
        /// </summary>
        public void Begin()
        {
            transform.localScale = mInitialScale;
            gameObject.SetActive(true);
            _sceneCollider.enabled = true;

            mIsGrowing = true;
            mIsHiding = false;
        }

        /// <summary>
        /// The ray stops hurting at once; it keeps showing while it shrinks.
        /// </summary>
        public void End()
        {
            _sceneCollider.enabled = false;

            mIsGrowing = false;
            mIsHiding = true;
            mHideElapsed = 0f;
            mHideStartWidth = transform.localScale.x;
        }

        private void Update()
        {
            if (mPausableBehaviour.IsPaused)
            {
                return;
            }

            Vector3 scale = transform.localScale;

            if (mIsGrowing)
            {
                transform.localScale = new Vector3(scale.x, scale.y + mRayVelocityScalePerSecond * Time.deltaTime, scale.z);
            }
            else if (mIsHiding)
            {
                mHideElapsed += Time.deltaTime;
                // A hide time of zero hides the ray on the first frame.
                float progress = mHideAnimationTime > 0f ? Mathf.Clamp01(mHideElapsed / mHideAnimationTime) : 1f;
                transform.localScale = new Vector3(Mathf.Lerp(mHideStartWidth, 0f, progress), scale.y, scale.z);

                if (progress >= 1f)
                {
                    mIsHiding = false;
                    gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Only the hero is hurt; the boss's own colliders and enemies are ignored.
        /// </summary>
        private void OnTriggerEnter(Collider other)
        {
            ColliderContainer colliderContainer = other.GetComponent<ColliderContainer>();
            if (_sceneCollider.enabled && colliderContainer != null && colliderContainer.Owner is MainCharacter)
            {
                colliderContainer.Owner.OnCharacterHit(transform, _sceneCollider, mDamage, null, true);
            }
        }
    }
}
