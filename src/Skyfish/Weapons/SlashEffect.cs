/*
 * Moves a pooled slash from a start point along a fixed direction for a set duration, with the
 * covered share of the distance taken from a CustomCurve, and plays an animation chosen by the
 * fishing-rod skin. Create pops and configures an instance, but the caller must still call Run to
 * start movement and the animation. Contacts go to the callbacks supplied at creation; a solid
 * collision or the end of the duration hands the instance back to the pool once per run.
 */
using peldador.Utils;
using peldador.Utils.Pause;
using UnityEngine;

namespace peldador.Skyfish.Weapons
{
    [RequireComponent(typeof(PausableBehaviour))]
    [PoolElementDescriptor("Prefabs/SlashEffect", 3)]
    public class SlashEffect : MonoBehaviour
    {
        /// <summary>
        /// The skin value is formatted into this, so each FishingRodSkins value needs an animator
        /// state named after it followed by Slash.
        /// </summary>
        private const string SLASH_ANIMATION_NAME_FORMAT = "{0}Slash";
        private const string SLASH_SPEED_MULTIPLIER_PARAMETER_NAME = "mSlashSpeedMultiplier";

        private OnCollisionEnterSlash mOnCollisionEnterHandler;
        private OnTriggerEnterSlash mOnTriggerEnterHandler;

        [SerializeField]
        private Transform _rotatableEmpty;
        [SerializeField]
        private CustomCurve _curve;
        [SerializeField]
        private BoxCollider _sceneCollider;

        private Vector3 mInitialPosition;
        private Vector3 mDirection;
        private float mDuration;
        private float mDistance;
        private float mCurrentTime;

        private bool mIsRunning;
        private Animator mAnimator;

        private PausableBehaviour mPausableBehaviour;
        private PoolElement mPoolElement;
        private FishingRodSkins mFishingRodSkin;

        public BoxCollider SceneCollider
        {
            get
            {
                return _sceneCollider;
            }
        }

        private void Awake()
        {
            mAnimator = GetComponentInChildren<Animator>();
            mPausableBehaviour = GetComponent<PausableBehaviour>();
            mPoolElement = GetComponent<PoolElement>();
        }

        public delegate void OnCollisionEnterSlash(Collision collision, SlashEffect slashEffect);

        public delegate void OnTriggerEnterSlash(Collider other, SlashEffect slashEffect);

        /// <summary>
        /// Removes first, then reports, so the handler sees the effect already released; triggers
        /// only report and leave it running.
        /// </summary>
        private void OnCollisionEnter(Collision collision)
        {
            Remove();
            mOnCollisionEnterHandler(collision, this);
        }

        private void OnTriggerEnter(Collider other)
        {
            mOnTriggerEnterHandler(other, this);
        }

        /// <summary>
        /// Example: duration 0.5, distance 4 and a curve giving 0.5 at the halfway time place the
        /// slash 2 units along mDirection. Position is set before time advances, so the first step
        /// samples the curve at 0.
        /// </summary>
        private void FixedUpdate()
        {
            if (!mPausableBehaviour.IsPaused && mIsRunning)
            {
                float percentOfDuration = mCurrentTime / mDuration;
                float space = _curve.GetSpace(percentOfDuration);

                transform.position = mInitialPosition + mDirection * mDistance * space;

                mCurrentTime += Time.fixedDeltaTime;

                if (mCurrentTime >= mDuration)
                {
                    Remove();
                }
            }
        }

        /// <summary>
        /// Guarded by mIsRunning, so a collision and the end of the duration in the same run
        /// release to the pool only once.
        /// </summary>
        private void Remove()
        {
            if (mIsRunning)
            {
                mIsRunning = false;
                mPoolElement.OnPoolElementActionFinished();
            }
        }

        public void Run()
        {
            mCurrentTime = 0f;
            mIsRunning = true;
            string slashAnimationName = GetSlashAnimationName();
            mAnimator.Play(slashAnimationName, 0, 0f);
        }

        private string GetSlashAnimationName()
        {
            string slashAnimationName = string.Format(SLASH_ANIMATION_NAME_FORMAT, mFishingRodSkin);
            return slashAnimationName;
        }

        /// <summary>
        /// Rotates the visual around y by the compensated angle, negated, while mDirection is built
        /// from the uncompensated angle. The animator receives the duration under the
        /// speed-multiplier parameter name.
        /// </summary>
        private void Configure(Vector3 position, float angleInRadians, float duration, float distance, FishingRodSkins fishingRodSkin, OnTriggerEnterSlash onTriggerEnter, OnCollisionEnterSlash onCollisionEnter)
        {
            _curve.Initialize();

            mDuration = duration;
            mDistance = distance;
            mFishingRodSkin = fishingRodSkin;
            mInitialPosition = position;
            transform.position = mInitialPosition;

            _rotatableEmpty.localEulerAngles = new Vector3(_rotatableEmpty.localEulerAngles.x, angleInRadians.CompensateOrtographicAngle() * Mathf.Rad2Deg * -1f, _rotatableEmpty.localEulerAngles.z);

            mDirection = angleInRadians.Build3DDirection();
            mOnTriggerEnterHandler = onTriggerEnter;
            mOnCollisionEnterHandler = onCollisionEnter;

            string slashAnimationName = GetSlashAnimationName();
            mAnimator.SetTime(slashAnimationName, SLASH_SPEED_MULTIPLIER_PARAMETER_NAME, duration);
        }

        public static SlashEffect Create(Vector3 position, float angleInRadians, float duration, float distance, FishingRodSkins fishingRodSkin, OnTriggerEnterSlash onTriggerEnter, OnCollisionEnterSlash onCollisionEnter)
        {
            SlashEffect slashEffect = PoolManager.Instance.PopWithoutPoolElement<SlashEffect>();
            slashEffect.Configure(position, angleInRadians, duration, distance, fishingRodSkin, onTriggerEnter, onCollisionEnter);
            return slashEffect;
        }
    }
}
