namespace peldador.Skyfish.Characters.Enemies
{
    using Skyfish.AreaManagement;
    using Skyfish.GamingSocialNetwork;
    using Skyfish.Particles;
    using Skyfish.Projectiles;
    using Skyfish.Snapshots;
    using Skyfish.Weapons;
    using System;
    using System.Collections.Generic;
    using UnityEngine;
    using Utils;

    /// <summary>
    /// Ranged enemy that fires a projectile from its mouth at the attack moment of its animation
    /// and maps each behaviour state onto an animator trigger.
    /// </summary>
    public class SeaHorseEnemy : BaseRangedEnemy
    {
        #region Constants

        /// <summary>
        /// animator mRunSpeed parameter
        /// </summary>
        private const string RUN_SPEED_PARAMETER_NAME = "mRunSpeed";

        /// <summary>
        /// animator mAttackSpeed parameter
        /// </summary>
        private const string ATTACK_SPEED_PARAMETER_NAME = "mAttackSpeed";

        private const float PATROL_TIME = 1f;

        private const float RUN_TIME = 0.7f;

        #endregion

        #region Inspector

#pragma warning disable 0649
        /// <summary>
        /// the transform which the projectile is fired from
        /// </summary>
        [SerializeField]
        private Transform _mouth;
#pragma warning restore 0649

        #endregion

        #region BaseRangedEnemy

        /// <summary>
        /// Gets the projectile exit position.
        /// </summary>
        /// <value>The projectile exit position.</value>
        protected override Vector3 ProjectileExitPosition
        {
            // The serialized mouth transform must be assigned in the inspector, otherwise reading
            // the exit position throws.
            get { return this._mouth.position; }
        }

        /// <summary>
        /// Creates the projectile.
        /// </summary>
        /// <returns>The projectile.</returns>
        /// <param name="exitPosition">Exit position.</param>
        /// <param name="velocity">Velocity.</param>
        /// <param name="damage">Damage.</param>
        /// <param name="normalizedDirection">Normalized direction.</param>
        /// <param name="area">Area.</param>
        /// <param name="creator">Creator.</param>
        protected override BaseEnemyProjectile CreateProjectile(Vector3 exitPosition, float velocity, int damage, Vector3 normalizedDirection, Area area, GameObject creator)
        {
            // The velocity and damage parameters are ignored; shot speed and damage always come
            // from Configuration, and the creator is always this enemy's game object.
            return SeaHorseProjectile.Create(exitPosition, this.Configuration.ShotVelocity, this.Configuration.Damage, normalizedDirection, area, this.gameObject);
        }

        /// <summary>
        /// Inits the IDLE state.
        /// </summary>
        /// <returns><c>true</c>, if idle state was initiated, <c>false</c> otherwise.</returns>
        protected override Snapshot InternalAwake()
        {
            Snapshot snapshot = base.InternalAwake();
            snapshot.AddModules(new PlayAnimationSnapshot(this.Animator, Animations.Idle.ToString()));

            return snapshot;
        }

        /// <summary>
        /// Gets the animatoin triggers.
        /// </summary>
        /// <returns>The animatoin triggers.</returns>
        protected override IEnumerable<string> GetAnimationTriggers()
        {
            // Every Animations member name is registered as a trigger, so renaming an enum member
            // also requires renaming the matching animator trigger.
            return Enum.GetValues(typeof(Animations)).Cast<Animations>().Select(animation => animation.ToString());
        }

        /// <summary>
        /// Raises the state changed signal.
        /// </summary>
        /// <returns>The state changed.</returns>
        /// <param name="stateMachine">State machine.</param>
        protected override void InternalOnStateChanged(StateMachineManager stateMachine)
        {
            switch (stateMachine.CurrentState.ToString())
            {
                case CharacterStates.IDLE_STATE:
                    this.Animator.SetTrigger(Animations.Idle.ToString());
                    break;
                case EnemyStates.PATROLLING_STATE:
                    // Patrol and aggressive states share the Run clip and differ only in the
                    // target time passed through mRunSpeed, 1 second against 0.7, so chasing plays
                    // the same clip faster.
                    this.Animator.SetTime(Animations.Run.ToString(), RUN_SPEED_PARAMETER_NAME, PATROL_TIME);
                    this.Animator.SetTrigger(Animations.Run.ToString());
                    break;
                case EnemyStates.PURSUING_STATE:
                    this.Animator.SetTime(Animations.Run.ToString(), RUN_SPEED_PARAMETER_NAME, RUN_TIME);
                    this.Animator.SetTrigger(Animations.Run.ToString());
                    break;
                case EnemyStates.ATTACKING_STATE:
                    // The attack clip is stretched to the configured attack duration, which keeps
                    // the OnAttackMoment and OnEndAttack animation events in step with the attack
                    // timing.
                    this.Animator.SetTime(Animations.Attack.ToString(), ATTACK_SPEED_PARAMETER_NAME, this.Configuration.AttackDuration);
                    this.Animator.SetTrigger(Animations.Attack.ToString());
                    break;
                case CharacterStates.STUNNED_STATE:
                    this.Animator.SetTrigger(Animations.Stunned.ToString());
                    break;
                case CharacterStates.DAMAGED_STATE:
                    SoundManager.PlayRangedDamageTaken(this.transform.position);
                    this.Animator.SetTrigger(Animations.Damage.ToString());
                    break;
                case CharacterStates.DEAD_STATE:
                    // Dying is played directly instead of triggered, so it starts at once,
                    // whatever transition the animator is in.
                    this.Animator.Play(Animations.Dying.ToString());
                    break;
            }
        }

        /// <summary>
        /// Raises the after pos attack delay event.
        /// </summary>
        protected override void OnAfterPosAttackDelay()
        {
        }

        /// <summary>
        /// Raises the after pre attack delay event.
        /// </summary>
        protected override bool OnAfterPreAttackDelay(Action hangUpAction)
        {
            // Returning false from the delay hooks leaves the attack flow to continue without
            // holding it.
            return false;
        }

        /// <summary>
        /// Raises the before pos attack delay event.
        /// </summary>
        protected override bool OnBeforePosAttackDelay(Action hangUpAction)
        {
            return false;
        }

        /// <summary>
        /// Raises the death event.
        /// </summary>
        protected override void OnDeath()
        {
            base.OnDeath();
            SoundManager.PlayRangedDeath(this.transform.position);
            ParticleSystem particle = ParticleRetriever.GetParticle(ParticleAlias.DeathSeaHorse);
            particle.transform.position = this.transform.position;
            particle.Restart();
            // Each kill is recorded with the arguments 1 and 1 for the achievement counters.
            EnemiesKillsAccounter.Account(1, 1);
        }

        /// <summary>
        /// Raises the hook attach event.
        /// </summary>
        /// <returns><c>true</c>, if hook attach was ed, <c>false</c> otherwise.</returns>
        /// <param name="hook">Hook.</param>
        public override bool OnHookAttach(Hook hook)
        {
            bool attached = base.OnHookAttach(hook);
            if (attached)
            {
                SoundManager.PlayRangedSelfPull(this.transform.position);
            }
            return attached;
        }

        protected override void OnAggroStateChanged(bool value)
        {
            base.OnAggroStateChanged(value);

            if (value)
            {
                // Becoming aggressive reuses the self-pull sound; losing aggro plays nothing.
                SoundManager.PlayRangedSelfPull(this.transform.position);
            }
        }

        #endregion

        #region Animation events

        /// <summary>
        /// Ons the attack moment.
        /// </summary>
        private void OnAttackMoment()
        {
            // A shot is skipped when the enemy has been stunned partway through the attack
            // animation, so the animation event fires no projectile after a stun.
            if (!this.StateMachine.CurrentState.Equals(CharacterStates.STUNNED_STATE))
            {
                SoundManager.PlayRangedShot(this.transform.position);
                this.FireProjectile();
            }
        }

        /// <summary>
        /// Ons the end attack.
        /// </summary>
        private void OnEndAttack()
        {
            // Called by an animation event at the end of the attack clip; without it the attack
            // does not finish.
            this.FinishAttack();
        }

        #endregion

        /// <summary>
        /// animations
        /// </summary>
        private enum Animations
        {
            Idle,
            Attack,
            Damage,
            Stunned,
            Run,
            Dying
        };
    }
}
