namespace peldador.Skyfish.Characters.Enemies
{
    using peldador.Skyfish.GamingSocialNetwork;
    using peldador.Skyfish.Particles;
    using peldador.Skyfish.Snapshots;
    using peldador.Skyfish.Weapons;
    using peldador.Utils;
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// Melee enemy that checks its hit in an animation event, holds the attack open until the clip
    /// ends, and carries pooled dust and footprint particles while it walks.
    /// </summary>
    public class SimpleFishEnemy : BaseEnemy
    {
        #region Constants

        /// <summary>
        /// Local rotation and offset for the footprints particle, which is parented to this enemy
        /// in PutWalkingEffects.
        /// </summary>
        private static readonly Vector3 FOOTPRINTS_ROTATION = new Vector3(275, 0, 0);

        private static readonly Vector3 FOOTPRINTS_POSITION = new Vector3(0, 4f, 0.3f);

        /// <summary>
        /// animator parameter name to control mAnimationSpeedMultiplier
        /// </summary>
        private const string ANIMATION_SPEED_MULTIPLIER_PARAMETER = "mAnimationSpeedMultiplier";

        #endregion

        #region Inspector

#pragma warning disable 0649
        /// <summary>
        /// the transform of the particle slash representation
        /// </summary>
        [SerializeField]
        private Transform _slashParticlePivot;

        /// <summary>
        /// the sword collider
        /// </summary>
        [SerializeField]
        private BoxCollider _swordCollider;
#pragma warning restore 0649

        #endregion

        #region Attributes

        /// <summary>
        /// contains the hang up attack action
        /// </summary>
        private Action mHangUpAttackAction;

        /// <summary>
        /// the walking dust effect
        /// </summary>
        private ParticleSystem mWalkingEffect;

        /// <summary>
        /// the footprints effect
        /// </summary>
        private ParticleSystem mFootstepsEffect;

        #endregion

        #region Private Methods

        /// <summary>
        /// the id of the current campaign for the achievement management
        /// </summary>
        protected virtual int AchievementCampaignId => 1;

        #endregion

        #region BaseEnemy

        /// <summary>
        /// Inits the IDLE state.
        /// </summary>
        /// <returns><c>true</c>, if idle state was initiated, <c>false</c> otherwise.</returns>
        protected override Snapshot InternalAwake()
        {
            Snapshot snapshot = base.InternalAwake();
            // Walking effects are attached during the awake snapshot, so they exist before
            // InternalLateUpdate toggles their emission.
            snapshot.AddModules(new PlayAnimationSnapshot(this.Animator, Animations.Idle.ToString()), new ActionModule(this.PutWalkingEffects));

            return snapshot;
        }

        /// <summary>
        /// Raises the aggro state changed event.
        /// </summary>
        protected override void OnAggroStateChanged(bool value)
        {
            this.PlayAggroChanged(this.transform.position, value);
        }

        /// <summary>
        /// Ons the start slashing.
        /// </summary>
        private void OnStartSlashing()
        {
        }

        /// <summary>
        /// Ons the attack.
        /// </summary>
        private void OnAttack()
        {
            float squaredDistanceFromMainCharacter = this.GetSquaredDistanceFromMainCharacter();

            // The `is float` pattern always matches a non-null float, so this only gives the
            // product a name. The squared range is scaled by the multiplier, 3 by default; a
            // configured squared range of 4 accepts squared distances up to 12.
            if ((this.Configuration.SquaredAttackRange * this.GetAttackRangeCheckMultiplier()) is float squaredAttackRange)
            {
                if (squaredDistanceFromMainCharacter <= squaredAttackRange)
                {
                    // The damage callback decides whether the hit landed; the hit sound plays only
                    // on success, while the shout and swing always play.
                    if (MainCharacter.Instance.OnCharacterHit(this.transform, this._swordCollider, this.Configuration.Damage))
                    {
                        this.PlayAttackHit(this.transform.position);
                    }
                }
            }


            this.PlayAttackShout(this.transform.position);
            this.PlayAttackSwing(this.transform.position);

        }

        /// <summary>
        /// Subclasses override this to widen or narrow the hit check.
        /// </summary>
        protected virtual float GetAttackRangeCheckMultiplier() => 3f;


        /// <summary>
        /// Ons the end attack.
        /// </summary>
        private void OnEndAttack()
        {
            // The hang-up action stored by OnAttack(Action) is invoked once and then cleared. A
            // second end event with no attack in between would invoke null and throw.
            this.mHangUpAttackAction();
            this.mHangUpAttackAction = null;
        }

        /// <summary>
        /// Ons the walk.
        /// </summary>
        private void OnWalk()
        {
            SoundManager.PlayArmoredFishWalk(this.transform.position);
        }

        /// <summary>
        /// Puts the walking effects.
        /// </summary>
        private void PutWalkingEffects()
        {
            this.mWalkingEffect = ParticleRetriever.GetParticle(ParticleAlias.WalkingDustMainCharacter);
            this.mFootstepsEffect = ParticleRetriever.GetParticle(ParticleAlias.FootprintsMainCharacter);

            // Parenting both pooled particles to this enemy makes them follow it; they are
            // released again only through RemoveWalkingEffects on sleep.
            this.mFootstepsEffect.transform.parent = this.transform;
            this.mWalkingEffect.transform.parent = this.transform;

            this.mWalkingEffect.transform.localPosition = Vector3.zero;

            this.mFootstepsEffect.transform.localPosition = FOOTPRINTS_POSITION;
            this.mFootstepsEffect.transform.localEulerAngles = FOOTPRINTS_ROTATION;
        }

        /// <summary>
        /// Removes the walking effects
        /// </summary>
        private void RemoveWalkingEffects()
        {
            // Both effects must exist before either is returned to the pool, so a sleep before
            // awake does nothing.
            if (this.mWalkingEffect != null && this.mFootstepsEffect != null)
            {
                PoolElement walkingRemover = this.mWalkingEffect.GetComponent<PoolElement>();
                PoolElement footStepsRemover = this.mFootstepsEffect.GetComponent<PoolElement>();
                walkingRemover.OnPoolElementActionFinished();
                footStepsRemover.OnPoolElementActionFinished();
            }
        }

        /// <summary>
        /// Gets the animatoin triggers.
        /// </summary>
        /// <returns>The animatoin triggers.</returns>
        protected override IEnumerable<string> GetAnimationTriggers()
        {
            return Enum.GetValues(typeof(Animations)).Cast<Animations>().Select(lAnimation => lAnimation.ToString());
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
                    this.Animator.SetTrigger(Animations.Walk.ToString());
                    break;
                case EnemyStates.PURSUING_STATE:
                    this.Animator.SetTrigger(Animations.Run.ToString());
                    break;
                case EnemyStates.ATTACKING_STATE:
                    this.Animator.SetTime(Animations.Attack.ToString(), ANIMATION_SPEED_MULTIPLIER_PARAMETER, this.Configuration.AttackDuration);
                    this.Animator.SetTrigger(Animations.Attack.ToString());
                    break;
                case CharacterStates.STUNNED_STATE:
                    this.Animator.SetTrigger(Animations.Stunned.ToString());
                    break;
                case CharacterStates.DAMAGED_STATE:
                    this.PlayDamageTaken(this.transform.position);
                    this.Animator.SetTrigger(Animations.Damage.ToString());
                    break;
                case CharacterStates.DEAD_STATE:
                    // Death removes the enemy instead of playing an animation, which is why the
                    // Death enum value has no case here.
                    this.Remove();
                    break;
            }
        }

        /// <summary>
        /// Internals the late update.
        /// </summary>
        protected override void InternalLateUpdate()
        {
            object currentState = this.StateMachine.CurrentState;
            // Dust and footprints emit only while walking or running, and stop in every other
            // state.
            bool emissionValue = currentState.Equals(EnemyStates.PURSUING_STATE) || currentState.Equals(EnemyStates.PATROLLING_STATE);
            // Assumes PutWalkingEffects has run; before the awake snapshot executes both fields
            // are null.
            this.mWalkingEffect.SetEmissionEnabled(emissionValue);
            this.mFootstepsEffect.SetEmissionEnabled(emissionValue);
        }

        /// <summary>
        /// Raises the after pre attack delay event.
        /// </summary>
        protected override bool OnAfterPreAttackDelay(Action hangUpAction)
        {
            return false;
        }

        /// <summary>
        /// Raises the attack event.
        /// </summary>
        protected override bool OnAttack(Action hangUpAction)
        {
            // Returning true holds the attack until OnEndAttack invokes this stored action.
            this.mHangUpAttackAction = hangUpAction;
            return true;
        }

        /// <summary>
        /// Raises the before pos attack delay event.
        /// </summary>
        protected override bool OnBeforePosAttackDelay(Action hangUpAction)
        {
            return false;
        }

        /// <summary>
        /// Raises the after pos attack delay event.
        /// </summary>
        protected override void OnAfterPosAttackDelay()
        {
        }

        /// <summary>
        /// Raises the sleep event.
        /// </summary>
        protected override void OnSleep()
        {
            base.OnSleep();
            this.RemoveWalkingEffects();
        }

        /// <summary>
        /// Raises the death event.
        /// </summary>
        protected override void OnDeath()
        {
            base.OnDeath();
            this.PlayDeathParticles();
            this.PlayDeath(this.transform.position);
            // Kills are recorded under the campaign id from AchievementCampaignId with second
            // argument 0, so subclasses can count under another campaign.
            EnemiesKillsAccounter.Account(this.AchievementCampaignId, 0);
        }

        /// <summary>
        /// Plays the death particles. Intended to be overriden.
        /// </summary>
        protected virtual void PlayDeathParticles()
        {
            ParticleSystem particle = ParticleRetriever.GetParticle(ParticleAlias.DeathArmorFish);
            particle.transform.position = this.transform.position;
            particle.Restart();
        }

        #endregion

        #region Sound

        /// <summary>
        /// Plays the aggro changed.
        /// </summary>
        /// <param name="position">Position.</param>
        /// <param name="isInAggressiveMode">If set to <c>true</c> is in aggressive mode.</param>
        protected virtual void PlayAggroChanged(Vector3 position, bool isInAggressiveMode)
        {
            // The position parameter is ignored; this and the other sound methods always use the
            // enemy's current position.
            SoundManager.PlayArmoredFishAggroChanged(this.transform.position, isInAggressiveMode);
        }

        /// <summary>
        /// Plays the attack shout.
        /// </summary>
        /// <param name="position">Position.</param>
        protected virtual void PlayAttackShout(Vector3 position)
        {
            SoundManager.PlayArmoredFishAttackShout(this.transform.position);
        }

        /// <summary>
        /// Plays the attack swing.
        /// </summary>
        /// <param name="position">Position.</param>
        protected virtual void PlayAttackSwing(Vector3 position)
        {
            SoundManager.PlayArmoredFishAttackSwing(this.transform.position);
        }

        /// <summary>
        /// Plays the attack hit.
        /// </summary>
        /// <param name="position">Position.</param>
        protected virtual void PlayAttackHit(Vector3 position)
        {
            SoundManager.PlayArmoredFishAttackHit(this.transform.position);
        }

        /// <summary>
        /// Plays the damage taken.
        /// </summary>
        /// <param name="position">Position.</param>
        protected virtual void PlayDamageTaken(Vector3 position)
        {
            SoundManager.PlayArmoredFishDamageTaken(this.transform.position);
        }

        /// <summary>
        /// Plays the pull.
        /// </summary>
        /// <param name="position">Position.</param>
        protected virtual void PlayPull(Vector3 position)
        {
            SoundManager.PlayArmoredFishPull(this.transform.position);
        }

        /// <summary>
        /// Plays the death.
        /// </summary>
        /// <param name="position">Position.</param>
        protected virtual void PlayDeath(Vector3 position)
        {
            SoundManager.PlayArmoredFishDeath(this.transform.position);
        }

        #endregion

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
                this.PlayPull(this.transform.position);
            }
            return attached;
        }

        /// <summary>
        /// animations
        /// </summary>
        private enum Animations
        {
            Idle,
            Walk,
            Attack,
            Run,
            Stunned,
            Damage,
            Death
        };
    }
}
