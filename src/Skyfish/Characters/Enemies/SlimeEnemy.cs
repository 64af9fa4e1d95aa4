/*
 * Runs a slime enemy that jumps at the player and, until it is Small, splits in two when hit
 * instead of taking damage. Weapon and trap hits both go through OnHitTook. A larger slime pops
 * two pooled slimes one size smaller and pushes them apart; a Small slime takes damage and is
 * knocked back or dies. Every split copy stores the scene slime that began the chain in mOriginal
 * and listens to its Slept event, so the whole chain goes back to the pool when that slime sleeps.
 * An attack starts when the state machine enters Attacking, continues in OnPreAttackEnd and
 * OnAttackEnd, and InternalUpdate deals contact damage while the jump runs.
 */
using peldador.Utils;

namespace peldador.Skyfish.Characters.Enemies
{
    public abstract class SlimeEnemy : BaseEnemy
    {
        /// <summary>
        /// The order matters: splitting tests Size &gt; Small and steps down by casting to int and
        /// subtracting 1, so Small must stay first. The restore-life module also uses (int)Size +
        /// 1, giving Small 1, Medium 2 and Big 3.
        /// </summary>
        public enum SlimeSizes
        {
            Small,
            Medium,
            Big
        }

        /// <summary>
        /// Each value's name is used as an Animator trigger or state through ToString, and
        /// GetAnimationTriggers returns all of them, so a rename needs the same change in the
        /// Animator.
        /// </summary>
        private enum Animations
        {
            Idle,
            Walk,
            Run,
            PreAttack,
            Attack,
            Damage,
            Dying,
            Stunned
        }

        /// <summary>
        /// Signature of Slept, which passes the slime that went to sleep.
        /// </summary>
        private delegate void SlimeEnemyHandler(SlimeEnemy slime);

        /// <summary>
        /// Animator parameter names given to Animator.SetTime together with the configured
        /// pre-attack and attack durations.
        /// </summary>
        private const string PRE_ATTACK_ANIMATION_SPEED_MULTIPLIER_PARAMETER = "mPreAttackAnimationSpeedMultiplier";
        private const string ATTACK_ANIMATION_SPEED_MULTIPLIER_PARAMETER = "mAttackAnimationSpeedMultiplier";
        /// <summary>
        /// Caps the jump length at the attack range times 1.25; with AttackRange 4 the slime jumps
        /// at most 5 units.
        /// </summary>
        private const float REAL_ATTACK_RANGE_INCREMENT = 1.25f;

        /// <summary>
        /// Raised from OnSleep; split copies subscribe to it on their original.
        /// </summary>
        private event SlimeEnemyHandler Slept;

        /// <summary>
        /// Set by OnAttack and called once, then cleared, by OnAttackEnd.
        /// </summary>
        private System.Action mHangUpAttackAction;

        /// <summary>
        /// Set to true only in InitializeFromPool. It decides whether a split returns this object
        /// to the pool or only deactivates it.
        /// </summary>
        private bool mIsFromPool;
        /// <summary>
        /// True only during the attack jump; InternalUpdate checks the player's distance only then.
        /// It is also cached in the snapshot.
        /// </summary>
        private bool mIsMovingToPlayer;
        /// <summary>
        /// Squared so InternalUpdate can compare it with sqrMagnitude; a DamageRange of 1.5 is
        /// stored as 2.25.
        /// </summary>
        private float mSquaredDamageRange;
        /// <summary>
        /// The scene slime at the root of the split chain. Copies receive the root rather than
        /// their direct parent, so even a Small made from a Medium copy points at the first slime.
        /// </summary>
        private SlimeEnemy mOriginal;
        /// <summary>
        /// Landing point worked out in BeginAttacking and used by OnPreAttackEnd.
        /// </summary>
        private UnityEngine.Vector3 mFinalJumpPosition;

        private peldador.Utils.PoolElement mPoolElement;
        private BaseObjectLifetimeController mObjectLifetimeController;

        private bool IsFromPool
        {
            get { return mIsFromPool; }
            set { mIsFromPool = value; }
        }

        /// <summary>
        /// Looked up on each access by the runtime type, so each size subclass reads its own
        /// SlimeConfiguration.
        /// </summary>
        public peldador.Skyfish.Configurations.SlimeConfiguration Configuration
        {
            get { return CharactersConfigurations.GetCharacterConfiguration<peldador.Skyfish.Configurations.SlimeConfiguration>(GetType()); }
        }

        /// <summary>
        /// Replaces the base life-restore module with one scaled by size. Adds modules that replay
        /// Idle and restore mIsMovingToPlayer. Caches components and makes this slime its own
        /// original.
        /// </summary>
        protected override peldador.Skyfish.Snapshots.Snapshot InternalAwake()
        {
            peldador.Skyfish.Snapshots.Snapshot currentSnapshot = base.InternalAwake();

            currentSnapshot.RemoveFirstModule<peldador.Skyfish.Snapshots.RestoreLifeModule>();
            currentSnapshot.AddModules(new peldador.Skyfish.Snapshots.PlayAnimationSnapshot(Animator, Animations.Idle.ToString()),
                                       new peldador.Skyfish.Snapshots.CacheModule<bool>(mIsMovingToPlayer, x => mIsMovingToPlayer = x),
                                       new peldador.Skyfish.Snapshots.CustomRestoreLifeModule(this, () => (int)Size + 1));

            // Computed once here, so changing DamageRange later has no effect on this instance.
            mSquaredDamageRange = UnityEngine.Mathf.Pow(Configuration.DamageRange, 2);
            mPoolElement = GetComponent<peldador.Utils.PoolElement>();
            mObjectLifetimeController = GetComponent<BaseObjectLifetimeController>();
            // A slime that was never split is its own chain root; InitializeFromPool overwrites
            // this for copies.
            mOriginal = this;

            return currentSnapshot;
        }

        /// <summary>
        /// Runs the base sleep first, then tells subscribed copies so they sleep and return to the
        /// pool.
        /// </summary>
        protected override void OnSleep()
        {
            base.OnSleep();

            if (Slept != null)
            {
                Slept(this);
            }
        }

        /// <summary>
        /// Pops a pooled instance of the smaller subclass. Only Medium and Small are handled, and
        /// any other size returns null, so a split can only ask for those two.
        /// </summary>
        private SlimeEnemy Create(SlimeSizes size)
        {
            switch (size)
            {
                case SlimeSizes.Medium:
                    {
                        return peldador.Utils.PoolManager.Instance.PopWithoutPoolElement<MediumSlimeEnemy>();
                    }
                case SlimeSizes.Small:
                    {
                        return peldador.Utils.PoolManager.Instance.PopWithoutPoolElement<SmallSlimeEnemy>();
                    }
            }

            return null;
        }

        /// <summary>
        /// Turns a pooled slime into a split copy at spawnPosition. It replaces its own patrol
        /// scripts with a clone of the original's, shifted by a random offset. It drops its
        /// animation and position snapshot modules, activates it, and ties it to the original's
        /// Slept event.
        /// </summary>
        private void InitializeFromPool(SlimeEnemy original, UnityEngine.Vector3 spawnPosition)
        {
            mIsFromPool = true;

            transform.position = spawnPosition;

            peldador.Skyfish.Characters.Enemies.IdleScripts.BasePatrolScript[] patrolScripts = GetComponents<peldador.Skyfish.Characters.Enemies.IdleScripts.BasePatrolScript>();
            foreach (peldador.Skyfish.Characters.Enemies.IdleScripts.BasePatrolScript script in patrolScripts)
            {
                peldador.Utils.SafeBehaviourManager.Destroy(script);
            }

            // Random.Range with ints gives whole degrees from 0 to 359. For example, 90 degrees
            // and a distance of 2 give cos 0 and sin 1, so the offset is (0, 0, 2).
            float randomAngle = UnityEngine.Random.Range(0, 360) * UnityEngine.Mathf.Deg2Rad;
            float cosAngle = UnityEngine.Mathf.Cos(randomAngle);
            float sinAngle = UnityEngine.Mathf.Sin(randomAngle);
            float distance = UnityEngine.Random.Range(0.0f, Configuration.PatrolOffsetDistance);
            UnityEngine.Vector3 randomVector = new UnityEngine.Vector3(cosAngle, 0, sinAngle);
            UnityEngine.Vector3 finalOffset = randomVector * distance;

            peldador.Skyfish.Characters.Enemies.IdleScripts.BasePatrolScript originalPatrolScript = original.GetComponent<peldador.Skyfish.Characters.Enemies.IdleScripts.BasePatrolScript>();
            // The clone is made from the original's patrol script, so every copy in a chain
            // patrols near the root slime's route.
            originalPatrolScript.Clone(gameObject, finalOffset);

            Snapshot.RemoveFirstModule<peldador.Skyfish.Snapshots.PlayAnimationSnapshot>();
            Snapshot.RemoveFirstModule<peldador.Skyfish.Snapshots.GlobalPositionModule>();

            mObjectLifetimeController.InvokeOnActivate();

            mOriginal = original;
            // Undone in OnOriginalSlept, or in OnHitTook when this copy splits again.
            mOriginal.Slept += OnOriginalSlept;

            peldador.Skyfish.Weapons.FishingRodSlasher fishingRodSlasher = MainCharacter.Instance.FishingRod.Slasher;
            // When a rod slash is already running, the new copy is registered as an exception of
            // that slash.
            if (fishingRodSlasher.IsSlashing)
            {
                fishingRodSlasher.AddException(this);
            }
        }

        private void OnOriginalSlept(SlimeEnemy slime)
        {
            // Unsubscribes before going back to the pool, so a reused instance is not bound to an
            // old original.
            slime.Slept -= OnOriginalSlept;
            
            mObjectLifetimeController.InvokeOnSleep();

            mPoolElement.OnPoolElementActionFinished();
        }

        /// <summary>
        /// Clears the flag first, so contact damage stops even when CancelMoveToPosition does not
        /// finish the move.
        /// </summary>
        private void TryCancelMoveToPlayer()
        {
            if (mIsMovingToPlayer)
            {
                mIsMovingToPlayer = false;
                CancelMoveToPosition();
            }
        }

        /// <summary>
        /// Enters Damaged, then knocks back; when the knockback ends the slime returns to Idle.
        /// afterKnockbackAction receives this slime, which for a split is the new copy, not the
        /// slime that was hit.
        /// </summary>
        private void SetDamagedState(UnityEngine.Vector3 knockbackNormalizedDirection, bool applyStun, float? knockbackDistanceOverride, System.Action<Character> afterKnockbackAction)
        {
            StateMachine.SetState("Damaged", true);
            ReceiveKnockback(knockbackNormalizedDirection, knockbackDistanceOverride, applyStun, () => {
                StateMachine.SetState("Idle");
                if (afterKnockbackAction != null) afterKnockbackAction(this);
            });
        }

        /// <summary>
        /// Called when Attacking is entered. It fits both clips to the configured durations and
        /// fires the Attack trigger. It fixes the landing point now, so the jump aims where the
        /// player stood when the attack began.
        /// </summary>
        private void BeginAttacking()
        {
            SoundManager.PlaySlimePreAttack(transform.position);

            Animator.SetTime(Animations.PreAttack.ToString(), PRE_ATTACK_ANIMATION_SPEED_MULTIPLIER_PARAMETER, Configuration.PreAttackDuration);
            Animator.SetTime(Animations.Attack.ToString(), ATTACK_ANIMATION_SPEED_MULTIPLIER_PARAMETER, Configuration.AttackDuration);
            Animator.SetTrigger(Animations.Attack.ToString());

            UnityEngine.Vector3 differenceVectorFromPlayer = GetDifferenceVectorFromMainCharacter();
            UnityEngine.Vector3 normalizedDirectionToPlayer = differenceVectorFromPlayer.NormalizedIgnoringY();

            UnityEngine.Vector3 originPosition = transform.position;
            float distanceToTravel = differenceVectorFromPlayer.magnitude;
            float attackRangeWithIncrement = Configuration.AttackRange.Value * REAL_ATTACK_RANGE_INCREMENT;
            // The 3D distance is clamped and then applied along the flattened direction. A player
            // 7 units away with AttackRange 4 gives 5; a player 3 units away gives 3.
            float realDistance = UnityEngine.Mathf.Min(distanceToTravel, attackRangeWithIncrement);
            mFinalJumpPosition = originPosition + (normalizedDirectionToPlayer * realDistance);
        }

        private void OnPreAttackEnd()
        {
            // The jump starts only if the slime is still in Attacking, since a hit or a hook may
            // have changed the state during the pre-attack.
            if (StateMachine.CurrentState.Equals(EnemyStates.ATTACKING_STATE))
            {
                SoundManager.PlaySlimeAttack(transform.position);

                mIsMovingToPlayer = true;

                // Moves from the current position to mFinalJumpPosition over AttackDuration.
                // Finishing the move clears mIsMovingToPlayer, which ends contact damage.
                MoveToPosition(new peldador.Skyfish.VelocityProviders.FixedTimeProvider(Configuration.AttackDuration, transform.position, mFinalJumpPosition), () => mIsMovingToPlayer = false, true);
            }
        }

        private void OnAttackEnd()
        {
            // Calls the hang-up action kept by OnAttack so the attack sequence can continue, then
            // drops it.
            mHangUpAttackAction();
            mHangUpAttackAction = null;
        }

        private void OnWalk()
        {
            SoundManager.PlaySlimeWalk(transform.position);
        }

        /// <summary>
        /// Stops any attack and jump before the dead check, so even a dead slime stops moving.
        /// Returns false only when already dead, including after a split.
        /// </summary>
        private bool OnHitTook(UnityEngine.Vector3 normalizedDirection, UnityEngine.Collider referenceCollider, int damage, float? knockbackDistanceOverride, bool applyStun, System.Action<Character> afterKnockbackAction)
        {
            OnFreeAnotherAttack();

            TryCancelMoveToPlayer();

            if (IsDead)
            {
                return false;
            }

            CancelMoveToPosition();
            UnityEngine.Vector3 collisionPoint = SceneColliderContainer.Collider.GetCollisionPoint(referenceCollider);

            SoundManager.PlaySlimeDamageTaken(transform.position);

            // Slimes above Small always split without taking damage. A Small slime is knocked back
            // if ReceiveDamage returns true, and otherwise it dies.
            if (Size > SlimeSizes.Small)
            {
                SoundManager.PlaySlimeDivide(transform.position);

                UnityEngine.ParticleSystem particle = peldador.Skyfish.Particles.ParticleRetriever.GetParticle(peldador.Skyfish.Particles.ParticleAlias.SlimeDamage);
                particle.transform.position = collisionPoint;
                particle.Restart();

                // Each copy is pushed along the hit direction's angle, one plus and one minus
                // DistanceBetweenCopiesInDegrees; 30 degrees puts the two copies 60 degrees apart.
                float angle = peldador.Skyfish.VectorExtensions.GetAngle(new UnityEngine.Vector2(normalizedDirection.x, normalizedDirection.z));
                float angleInRadians = Configuration.DistanceBetweenCopiesInDegrees * UnityEngine.Mathf.Deg2Rad;
                
                UnityEngine.Vector3 newNormalized1 = VectorExtensions.Build3DDirection(angle + angleInRadians);
                UnityEngine.Vector3 newNormalized2 = VectorExtensions.Build3DDirection(angle - angleInRadians);

                // One size down: Big becomes Medium and Medium becomes Small.
                SlimeSizes newSize = (SlimeSizes)((int)Size - 1);
                SlimeEnemy newEnemy1 = Create(newSize);
                // Copies are given mOriginal, not this, so the entire chain follows the root
                // slime's sleep.
                newEnemy1.InitializeFromPool(mOriginal, transform.position);
                newEnemy1.SetDamagedState(newNormalized1, applyStun, knockbackDistanceOverride, afterKnockbackAction);
                newEnemy1.ApplyHitEffect();

                SlimeEnemy newEnemy2 = Create(newSize);
                newEnemy2.InitializeFromPool(mOriginal, transform.position);
                newEnemy2.SetDamagedState(newNormalized2, applyStun, knockbackDistanceOverride, afterKnockbackAction);
                newEnemy2.ApplyHitEffect();

                // A copy that splits leaves its original's event and goes straight back to the
                // pool. A slime not from the pool is only deactivated.
                if (mIsFromPool)
                {
                    mOriginal.Slept -= OnOriginalSlept;

                    mPoolElement.OnPoolElementActionFinished();
                }
                else
                {
                    gameObject.SetActive(false);
                }
            }
            else if (ReceiveDamage(damage, true))
            {
                SetDamagedState(normalizedDirection, applyStun, knockbackDistanceOverride, afterKnockbackAction);
            }
            else
            {
                StateMachine.SetState("Dead");
                OnDeath();
            }

            return true;
        }

        /// <summary>
        /// Lists every Animations value as a trigger name.
        /// </summary>
        protected override System.Collections.Generic.IEnumerable<string> GetAnimationTriggers()
        {
            return System.Enum.GetValues(typeof(Animations)).Cast<Animations>().Select(lAnimation => lAnimation.ToString());
        }

        /// <summary>
        /// Maps state names to animations. Attacking starts the whole attack instead of just firing
        /// a trigger, and Damaged plays from time 0 so that repeated hits restart the clip.
        /// </summary>
        protected override void InternalOnStateChanged(StateMachineManager stateMachine)
        {
            string currentState = stateMachine.CurrentState.ToString();
            switch (currentState)
            {
                case "Idle":
                    {
                        Animator.SetTrigger(Animations.Idle.ToString());
                        break;
                    }
                case EnemyStates.PATROLLING_STATE:
                    {
                        Animator.SetTrigger(Animations.Walk.ToString());
                        break;
                    }
                case EnemyStates.PURSUING_STATE:
                    {
                        Animator.SetTrigger(Animations.Run.ToString());
                        break;
                    }
                case EnemyStates.ATTACKING_STATE:
                    {
                        BeginAttacking();
                        break;
                    }
                case "Stunned":
                    {
                        Animator.SetTrigger(Animations.Stunned.ToString());
                        break;
                    }
                case "Damaged":
                    {
                        Animator.Play(Animations.Damage.ToString(), 0, 0);
                        break;
                    }
                case "Dead":
                    {
                        Animator.Play(Animations.Dying.ToString());
                        break;
                    }
            }
        }

        /// <summary>
        /// During the jump, each frame within the damage range sends a hit to the player; the hit
        /// sound plays only when the player reports the hit as taken.
        /// </summary>
        protected override void InternalUpdate()
        {
            base.InternalUpdate();
            
            if (mIsMovingToPlayer)
            {
                float squaredDistance = (MainCharacter.Instance.Position - Position).sqrMagnitude;
                if (squaredDistance <= mSquaredDamageRange)
                {
                    bool isHit = MainCharacter.Instance.OnCharacterHit(transform, SceneColliderContainer.Collider, Configuration.Damage, null, false, null);
                    if (isHit)
                    {
                        SoundManager.PlaySlimeHit(transform.position);
                    }
                }
            }
        }

        /// <summary>
        /// Only OnAttack keeps the hang-up action and returns true; OnAttackEnd calls it later. The
        /// other attack hooks return false and do nothing.
        /// </summary>
        protected override bool OnAfterPreAttackDelay(System.Action hangUpAction)
        {
            return false;
        }

        protected override bool OnAttack(System.Action hangUpAction)
        {
            mHangUpAttackAction = hangUpAction;
            return true;
        }

        protected override bool OnBeforePosAttackDelay(System.Action hangUpAction)
        {
            return false;
        }

        protected override void OnAfterPosAttackDelay()
        {

        }

        /// <summary>
        /// After base death handling, plays the slime death sound and particle at its position and
        /// reports the kill.
        /// </summary>
        protected override void OnDeath()
        {
            base.OnDeath();

            SoundManager.PlaySlimeDeath(transform.position);

            UnityEngine.ParticleSystem particle = peldador.Skyfish.Particles.ParticleRetriever.GetParticle(peldador.Skyfish.Particles.ParticleAlias.DeathSlime);
            particle.transform.position = transform.position;
            particle.Restart();

            peldador.Skyfish.GamingSocialNetwork.EnemiesKillsAccounter.Account(2, 2);
        }

        /// <summary>
        /// Stops the jump before the base hook logic; the self-pull sound plays only when the base
        /// accepts the hook.
        /// </summary>
        public override bool OnHookAttach(peldador.Skyfish.Weapons.Hook hook)
        {
            TryCancelMoveToPlayer();

            bool result = base.OnHookAttach(hook);

            if (result)
            {
                SoundManager.PlaySlimeSelfPull(transform.position);
            }

            return result;
        }

        public override bool OnCharacterHit(UnityEngine.Transform referenceTransform, UnityEngine.Collider referenceCollider, int damage, float? knockbackDistanceOverride, bool applyStun, System.Action<Character> afterKnockbackAction)
        {
            // Pushes away from the hitter, flattened on Y.
            UnityEngine.Vector3 normalizedDirection = (Position - referenceTransform.position).NormalizedIgnoringY();

            return OnHitTook(normalizedDirection, referenceCollider, damage, knockbackDistanceOverride, applyStun, afterKnockbackAction);
        }

        public override bool OnTrapHit(peldador.Skyfish.Traps.Trap trap, UnityEngine.Collider referenceCollider)
        {
            // Trap hits always stun, use the default knockback distance and pass no
            // after-knockback action.
            UnityEngine.Vector3 normalizedDirection = (Position - trap.AnchorPoint).NormalizedIgnoringY();

            return OnHitTook(normalizedDirection, referenceCollider, trap.Damage, null, true, null);
        }

        /// <summary>
        /// Fixed by each concrete subclass; it decides whether a hit splits the slime or damages
        /// it.
        /// </summary>
        protected abstract SlimeSizes Size { get; }
    }

    /// <summary>
    /// Pooled Small slime, created from the prefab path given to the pool descriptor.
    /// </summary>
    [peldador.Utils.PoolElementDescriptor("Prefabs/Enemies/SlimeSmall", 20, null)]
    public class SmallSlimeEnemy : SlimeEnemy
    {
        protected override SlimeSizes Size
        {
            get { return SlimeSizes.Small; }
        }
    }
}
