/*
 * Defines a jellyfish enemy and a child component that handles its sting. The sting component
 * poisons the main character when its trigger is entered, and it plays the attack animation on
 * request except during a short block after each hit. The enemy listens for the main character's
 * poison state. While the main character is poisoned, the enemy skips its normal update and flees
 * when it is idle with the player inside the deactivation range, or when an attack finishes. It
 * also maps state changes to animator triggers and plays its own sounds and particles.
 */
using System;
using System.Collections.Generic;
using peldador.Skyfish.Configurations;
using peldador.Skyfish.Particles;
using peldador.Skyfish.Snapshots;
using peldador.Skyfish.Traps;
using peldador.Skyfish.VelocityProviders;
using peldador.Skyfish.Weapons;
using peldador.Utils;
using UnityEngine;
using peldador.Skyfish.AreaManagement;
using peldador.Skyfish.GamingSocialNetwork;

namespace peldador.Skyfish.Characters.Enemies
{
    /// <summary>
    /// Sits on a child of the jellyfish. JellyfishEnemy finds it in InternalAwake and forwards hits
    /// and attack requests to it. ConfigPoisonDuration must run before a trigger hit, or the poison
    /// is applied with the field's default of zero.
    /// </summary>
    public class JellyfishAttack : MonoBehaviour
    {
        private Animator mAnimator;
        private float mPoisonDuration;
        private bool mForbiddenToPlayAttack = false;
        private SchedulePayload mCurrentPayload;

        private void Awake()
        {
            mAnimator = GetComponent<Animator>();
            // The true flag includes inactive children, so the broadcaster is found even when its
            // object starts disabled. Only the first broadcaster found is subscribed.
            GetComponentInChildren<ColliderBroadcaster>(true).TriggerEnter += HandleTriggerEnter;
        }
        public void ConfigPoisonDuration(float value)
        {
            mPoisonDuration = value;
        }
        private void HandleTriggerEnter(Collider collider)
        {
            var lColliderContainer = collider.GetComponent<ColliderContainer>();
            if (lColliderContainer != null)
            {
                // Any collider whose container is owned by the main character counts as a hit. The
                // poison is applied through the main character singleton.
                if (lColliderContainer.Owner is MainCharacter)
                {
                    MainCharacter.Instance.ApplyTemporaryPoisonEffect(mPoisonDuration, 
                                                                 SingleChannelForceComponent.R);
                }
            }
        }
        public void OnSummonAttack()
        {
            if (!mForbiddenToPlayAttack)
            {
                mAnimator.Play("SeparateAttack");
            }
        }
        /// <summary>
        /// Resets the animator to its default state and blocks attacks. Any pending unblock is
        /// stopped first, so repeated hits restart the delay and the block ends only after the
        /// delay that follows the latest hit.
        /// </summary>
        public void OnJellyfishHit()
        {
            mAnimator.Play("Default");
            mForbiddenToPlayAttack = true;

            if (mCurrentPayload != null)
            {
                mCurrentPayload.Stop();
            }

            mCurrentPayload = GameTimeScheduler.Schedule(GameTimeScheduler.ScheduleType.Normal, () =>
            {
                mForbiddenToPlayAttack = false;
                mCurrentPayload = null;
            }, 1, 1f);
        }
    }
    
    public class JellyfishEnemy : BaseEnemy
    {
        private const string ANIMATION_SPEED_MULTIPLIER_PARAMETER = "mAnimationSpeedMultiplier";
        /// <summary>
        /// 2π/3 radians, which is 120 degrees, on each side of the first flee direction.
        /// </summary>
        private const float ADDITIONAL_FLEE_ANGLE_IN_RADIANS = Mathf.PI / 1.5f;
        private Action mHangUpAttackAction;
        /// <summary>
        /// True from the moment the main character becomes poisoned until the poison ends. While
        /// true, it disables the base update and fixed update and enables fleeing.
        /// </summary>
        private bool mIsWaitingPoisonEffectEnd = false;
        private bool mIsFleeing = false;
        /// <summary>
        /// Cached when the poison starts and refreshed before a flee triggered by range. Fleeing
        /// moves along its ReflectIgnoringY result.
        /// </summary>
        private Vector3 mDifferenceVectorToPlayer;
        private JellyfishAttack mAttackScript;

        /// <summary>
        /// Looked up on every access by the runtime type.
        /// </summary>
        public JellyfishConfiguration Configuration { get { return CharactersConfigurations.GetCharacterConfiguration<JellyfishConfiguration>(GetType()); } }
        private float FleeSpeedMovement { get { return LimitToPoisonedVelocity(Configuration.FleeSpeedMovement); } }

        //----------------------------------------------------

        protected override Snapshot InternalAwake() {
            var lSnapshot = base.InternalAwake();

            // Each cache module takes its flag's current value together with a setter that writes
            // back to the field.
            lSnapshot.AddModules(
                new PlayAnimationSnapshot(Animator, Animations.Idle.ToString()),
                new CacheModule<bool>(mIsWaitingPoisonEffectEnd, lIsWaitingPoisonEffectEnd => mIsWaitingPoisonEffectEnd = lIsWaitingPoisonEffectEnd),
                new CacheModule<bool>(mIsFleeing, lIsFleeing => mIsFleeing = lIsFleeing)
            );

            // Added here so the Fleeing state exists before Flee sets it.
            StateMachine.AddState("Fleeing");
            mAttackScript = GetComponentInChildren<JellyfishAttack>();
            mAttackScript.ConfigPoisonDuration(Configuration.PoisonDuration);
            return lSnapshot;
        }

        protected override void Start()
        {
            // Subscribed in Start and removed in OnDestroy, and both steps depend on the main
            // character singleton existing.
            MainCharacter.Instance.MainCharPoisonStateChanged += HandleMainCharPoisonStateChanged;
            base.Start();
        }

        protected override void OnDestroy()
        {
            MainCharacter.Instance.MainCharPoisonStateChanged -= HandleMainCharPoisonStateChanged;
            base.OnDestroy();
        }

        private void OnSummonAttack()
        {
            mAttackScript.OnSummonAttack();
        }

        protected override IEnumerable<string> GetAnimationTriggers()
        {
            // Every Animations member name is returned as a trigger name, so renaming a member
            // also changes the name sent to the animator.
            return Enum.GetValues(typeof(Animations)).Cast<Animations>().Select(lAnimation => lAnimation.ToString());
        }

        protected override void InternalOnStateChanged(StateMachineManager stateMachine)
        {
            // Aggressive and Fleeing share the run trigger. Dead plays the dying state directly
            // instead of setting a trigger, and any other state leaves the animator unchanged.
            switch (stateMachine.CurrentState.ToString())
            {
                case "Idle":
                    Animator.SetTrigger(Animations.Idle.ToString());
                    break;

                case "Patrolling":
                    Animator.SetTrigger(Animations.Walk.ToString());
                    break;

                case "Aggressive":
                case "Fleeing":
                    Animator.SetTrigger(Animations.Run.ToString());
                    break;

                case "Attacking":
                    Animator.SetTrigger(Animations.Attack.ToString());
                    break;

                case "Stunned":
                    Animator.SetTrigger(Animations.Stunned.ToString());
                    break;

                case "Damaged":
                    Animator.SetTrigger(Animations.Damage.ToString());
                    break;

                case "Dead":
                    Animator.Play(Animations.Dying.ToString());
                    break;
            }
        }

        protected override bool OnAfterPreAttackDelay(Action hangUpAction)
        {
            return false;
        }

        protected override bool OnBeforePosAttackDelay(Action hangUpAction)
        {
            return false;
        }

        /// <summary>
        /// When an attack finishes while the player is poisoned, it flees using the vector cached
        /// when the poison began, not a fresh one.
        /// </summary>
        protected override void OnAfterPosAttackDelay () {
            if (mIsWaitingPoisonEffectEnd) {
                Flee (mDifferenceVectorToPlayer.ReflectIgnoringY ());
            }
        }

        /// <summary>
        /// While poisoned, the base update is skipped and the range check runs only in Idle. Flee
        /// switches the state to Fleeing, so the check does not fire again until the flee ends.
        /// With a range of 5 the squared value is 25, so a player 4 units away (16) triggers a
        /// flee. A null range never triggers one.
        /// </summary>
        protected override void InternalUpdate()
        {
            if (!mIsWaitingPoisonEffectEnd)
            {
                base.InternalUpdate();
            }
            else if (StateMachine.CurrentState.ToString() == "Idle")
            {
                var lSquaredAggressiveDeactivationRange = Configuration.SquaredAggressiveDeactivationRange;
                var lSquaredDistanceFromMainCharacter = GetSquaredDistanceFromMainCharacter();
                if (lSquaredAggressiveDeactivationRange != null && 
                    lSquaredDistanceFromMainCharacter <= lSquaredAggressiveDeactivationRange.Value)
                {
                    mDifferenceVectorToPlayer = GetDifferenceVectorFromMainCharacter();
                    Flee(mDifferenceVectorToPlayer.ReflectIgnoringY());
                }
            }
        }

        protected override void InternalFixedUpdate()
        {
            // para não andar se tiver em poison
            if (!mIsWaitingPoisonEffectEnd)
            {
                base.InternalFixedUpdate();
            }
        }

        protected override void OnDeath()
        {
            base.OnDeath();

            var lDeath = ParticleRetriever.GetParticle(ParticleAlias.DeathJellyfish);
            lDeath.transform.position = transform.position;
            lDeath.Restart();

            SoundManager.PlayJellyDeath(transform.position);

            EnemiesKillsAccounter.Account(3, 1);
        }

        /// <summary>
        /// Stores the hang-up action and returns true. OnEndAttack invokes the stored action later.
        /// </summary>
        protected override bool OnAttack(Action hangUpAction)
        {
            mHangUpAttackAction = hangUpAction;
            return true;
        }

        /// <summary>
        /// Expects OnAttack to have stored an action, because it calls that action without a null
        /// check. It then clears the action so it runs once per attack.
        /// </summary>
        private void OnEndAttack()
        {
            mHangUpAttackAction();
            mHangUpAttackAction = null;
        }

        /// <summary>
        /// Poison start sets the flag and caches the difference vector used by the flee after an
        /// attack. Poison end clears the flag and cancels any flee in progress.
        /// </summary>
        private void HandleMainCharPoisonStateChanged(object sender, MainCharacter.MainCharPoisonStatedChangedEventArgs e)
        {
            if (e.NewState)
            {
                mIsWaitingPoisonEffectEnd = true;
                mDifferenceVectorToPlayer = GetDifferenceVectorFromMainCharacter();
            }
            else
            {
                mIsWaitingPoisonEffectEnd = false;
                if (mIsFleeing)
                {
                    CancelMoveToPosition();
                }
            }
        }

        public override bool OnCharacterHit(Transform referenceTransform, Collider referenceCollider, int damage,
                                            float? knockbackDistanceOverride, bool applyStun, Action<Character> afterKnockbackAction)
        {
            // Each hit blocks the attack animation before the base class handles the damage. Trap
            // hits below do the same.
            OnJellyfishHit();
            return base.OnCharacterHit(referenceTransform, referenceCollider, damage, knockbackDistanceOverride, applyStun, afterKnockbackAction);
        }

        public override bool OnTrapHit(Trap trap, Collider referenceCollider)
        {
            OnJellyfishHit();
            return base.OnTrapHit(trap, referenceCollider);
        }

        private void OnJellyfishHit()
        {
            mAttackScript.OnJellyfishHit();
        }

        /// <summary>
        /// Tests up to three flat directions from the main character's position over the flee
        /// distance: the given direction, then its angle minus 120 degrees, then plus 120 degrees.
        /// It takes the first direction that is clear. If all three are blocked, it takes the one
        /// whose obstacle is farthest, preferring them in that order when distances tie. For
        /// example, hit distances of 2, 3.5 and 1 choose the first alternative.
        /// </summary>
        private void Flee(Vector3 differenceVector)
        {
            var lFleeDirection = differenceVector.NormalizedIgnoringY();

            //Criando lógica para modificar o vetor principal do flee quando for impossível de se chegar a ele
            var lOrigin = MainCharacter.Instance.Position;
            var lDistance = Configuration.FleeDistance;
            var lArea = AreaManager.Instance.CurrentArea;
            var lBounds = SceneColliderContainer.Collider.bounds;
            var lLayer = SceneColliderContainer.gameObject.layer;
            CollisionTestResult lHit = CollisionTester.TestParallelCollisionWithLayer(lOrigin,
                                                                                      lFleeDirection,
                                                                                      lDistance,
                                                                                      lLayer,
                                                                                      lBounds,
                                                                                      lArea);
            Vector3 lFinalFleeDirection;
            if (lHit.Hit)
            {
                // Angle of the incoming vector on the x–z plane, which the two alternatives rotate
                // by the constant.
                var lInitialAngle = new Vector2(differenceVector.x, differenceVector.z).GetAngle();
                var lAlternativeFleeDirection1 = VectorExtensions.Build3DDirection(lInitialAngle - (ADDITIONAL_FLEE_ANGLE_IN_RADIANS));

                CollisionTestResult lAlternativeHit1 = CollisionTester.TestParallelCollisionWithLayer(lOrigin,
                                                                                                             lAlternativeFleeDirection1,
                                                                                                             lDistance,
                                                                                                             lLayer,
                                                                                                             lBounds,
                                                                                                             lArea);
                if (lAlternativeHit1.Hit)
                {
                    var lAlternativeFleeDirection2 = VectorExtensions.Build3DDirection(lInitialAngle + (ADDITIONAL_FLEE_ANGLE_IN_RADIANS));

                    CollisionTestResult lAlternativeHit2 = CollisionTester.TestParallelCollisionWithLayer(lOrigin,
                                                                                                                     lAlternativeFleeDirection2,
                                                                                                                     lDistance,
                                                                                                                     lLayer,
                                                                                                                     lBounds,
                                                                                                                     lArea);
                    if (lAlternativeHit2.Hit)
                    {
                        //Se chegou aqui quer dizer que todos os vetores possíveis estão bloqueados e nem alcançaram a distância de opção do jogador, temos que escolher o vetor que chega mais longe, ou seja, o que tem mais distancia para qualquer colisão
                        var lMaxDistance = Mathf.Max(lHit.Distance, lAlternativeHit1.Distance, lAlternativeHit2.Distance);

                        if (Mathf.Approximately(lMaxDistance, lHit.Distance))
                        {
                            lFinalFleeDirection = lFleeDirection;
                        }
                        else if (Mathf.Approximately(lMaxDistance, lAlternativeHit1.Distance))
                        {
                            lFinalFleeDirection = lAlternativeFleeDirection1;
                        }
                        else
                        {
                            lFinalFleeDirection = lAlternativeFleeDirection2;
                        }
                    }
                    else
                    {
                        lFinalFleeDirection = lAlternativeFleeDirection2;
                    }
                }
                else
                {
                    lFinalFleeDirection = lAlternativeFleeDirection1;
                }
            }
            else
            {
                lFinalFleeDirection = lFleeDirection;
            }
            
            mIsFleeing = true;
            StateMachine.SetState("Fleeing", false);
            // The target always lies the full flee distance from the player along the chosen
            // direction, even when that direction was blocked sooner.
            var lFleeToPos = lOrigin + lFinalFleeDirection * lDistance;
            // On arrival the flag is cleared and the state returns to Idle, which lets
            // InternalUpdate consider fleeing again.
            MoveToPosition(new FixedFollowerVelocityProvider(FleeSpeedMovement, Position, lFleeToPos), () =>
            {
                mIsFleeing = false;
                StateMachine.SetState("Idle", false);
            }, true);
        }

        public override bool OnHookAttach(Hook hook)
        {
            var lIsAttached = base.OnHookAttach(hook);
            if (lIsAttached)
            {
                SoundManager.PlayJellySelfPull(transform.position);
            }
            return lIsAttached;
        }

        /// <summary>
        /// Only entering aggressive mode plays a sound, so the flag passed is always true.
        /// </summary>
        protected override void OnAggroStateChanged(bool value)
        {
            if (value)
            {
                SoundManager.PlayJellyAggroChanged(transform.position, value);
            }
        }

        /// <summary>
        /// Member names also serve as animator trigger and state names through ToString.
        /// </summary>
        private enum Animations
        {
            Idle,
            Walk,
            Run,
            Attack,
            Damage,
            Stunned,
            Dying,
        }
    }
}
