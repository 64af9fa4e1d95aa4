using peldador.Skyfish.Particles;
using peldador.Utils;
using peldador.Utils.Pause;
using UnityEngine;

namespace peldador.Skyfish.Characters.Bosses
{
    /// <summary>
    /// The shaman's area attack: a pooled circle on the ground that chases the hero at the pursuit
    /// velocity until the shaman makes it explode. The explosion hurts the hero if the hero stands
    /// in the circle; the circle is removed once its explosion has played.
    /// </summary>
    [PoolElementDescriptor("Prefabs/Bosses/ShamanBossAreaAttack", 1)]
    [RequireComponent(typeof(PausableBehaviour))]
    public class ShamanBossAreaAttack : MonoBehaviour
    {
        public delegate void ShamanBossAreaAttackHandler(ShamanBossAreaAttack attack);

        public event ShamanBossAreaAttackHandler Removed;

        private enum Animations
        {
            Idle,
            Explode
        }

        /// <summary>
        /// How long the explosion shows before the circle is removed.
        /// </summary>
        [SerializeField]
        private float _explosionTime = 0.5f;

        /// <summary>
        /// The circle's area, tested against the hero on the ground plane.
        /// </summary>
        [SerializeField]
        private Collider _areaCollider;

        private PausableBehaviour mPausableBehaviour;
        private PoolElement mPoolElement;
        private Animator mAnimator;
        private MainCharacter mTarget;
        private float mPursuitVelocity;
        private int mDamage;
        private bool mIsAlive;
        private bool mIsPursuing;
        private SchedulePayload mRemoveSchedule;

        private void Awake()
        {
            mPausableBehaviour = GetComponent<PausableBehaviour>();
            mPausableBehaviour.PauseStateChanged += OnPauseStateChanged;
            mPoolElement = GetComponent<PoolElement>();
            mAnimator = GetComponentInChildren<Animator>();
        }

        /// <summary>
        /// The circle appears under the hero and starts chasing at once.
        /// </summary>
        public static ShamanBossAreaAttack Create(MainCharacter target, float pursuitVelocity, int damage)
        {
            ShamanBossAreaAttack attack = PoolManager.Instance.PopWithoutPoolElement<ShamanBossAreaAttack>();
            attack.mTarget = target;
            attack.mPursuitVelocity = pursuitVelocity;
            attack.mDamage = damage;
            attack.mIsAlive = true;
            attack.mIsPursuing = true;

            attack.transform.position = target.Position;
            attack.mAnimator.Play(Animations.Idle.ToString(), 0, 0f);

            return attack;
        }

        private void FixedUpdate()
        {
            if (!mIsPursuing || mPausableBehaviour.IsPaused)
            {
                return;
            }

            // Moves on the ground plane only, by at most one step, so it never overshoots the hero.
            Vector3 difference = (mTarget.Position - transform.position).RemoveY();
            float step = mPursuitVelocity * Time.fixedDeltaTime;

            transform.position += difference.magnitude <= step ? difference : difference.NormalizedIgnoringY() * step;
        }

        /// <summary>
        /// Stops the chase and hurts the hero if the hero is inside the circle. A removed attack
        /// does not explode.
        /// </summary>
        public void Explode()
        {
            if (!mIsAlive || !mIsPursuing)
            {
                return;
            }

            mIsPursuing = false;

            if (_areaCollider.bounds.IntersectsXAndZOnly(mTarget.SceneColliderContainer.Collider.bounds))
            {
                mTarget.OnCharacterHit(transform, _areaCollider, mDamage, null, true);
            }

            mAnimator.Play(Animations.Explode.ToString(), 0, 0f);
            ParticleSystem particle = ParticleRetriever.GetParticle(ParticleAlias.ShamanBossProjectileHit);
            particle.transform.position = transform.position;
            particle.Restart();

            mRemoveSchedule = GameTimeScheduler.Schedule(GameTimeScheduler.ScheduleType.Normal, Remove, 1, _explosionTime);
        }

        /// <summary>
        /// Happens once: the attack goes back to its pool and Removed is raised.
        /// </summary>
        public void Remove()
        {
            if (!mIsAlive)
            {
                return;
            }

            mIsAlive = false;
            mIsPursuing = false;

            if (mRemoveSchedule != null)
            {
                mRemoveSchedule.Stop();
                mRemoveSchedule = null;
            }

            mPoolElement.OnPoolElementActionFinished();

            if (Removed != null)
            {
                Removed(this);
            }
        }

        /// <summary>
        /// Pushed back to its pool (as the level is left), the attack drops its pending removal.
        /// </summary>
        private void OnDisable()
        {
            if (mRemoveSchedule != null)
            {
                mRemoveSchedule.Stop();
                mRemoveSchedule = null;
            }
        }

        private void OnPauseStateChanged(PausableBehaviour pausableBehaviour)
        {
            if (mRemoveSchedule != null)
            {
                mRemoveSchedule.Paused = pausableBehaviour.IsPaused;
            }
        }
    }
}
