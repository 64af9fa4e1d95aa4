/*
 * Moves a pooled hook across the ground plane each physics step and decides, on contact, whether
 * it drags a pullable object back, pulls its owner to an anchor or comes back empty. A caller
 * takes an instance with Create, sets it up with Configure, launches it with GoTo and supplies a
 * handler whose answer to each arrival sets CurrentMode. Any arrival other than the anchor pull
 * sets mIsWaitingReturn, which freezes movement until the caller calls Return. Return queues
 * intermediate positions plus the exit transform, and FixedUpdate walks that queue. Each flight
 * ends with the finished event, then Remove and the pool release, whether it completed or was
 * cancelled.
 */
using peldador.Skyfish.Characters;
using peldador.Skyfish.Configurations;
using peldador.Skyfish.Effects;
using peldador.Skyfish.HookPullable;
using peldador.Skyfish.Objects;
using peldador.Skyfish.Particles;
using peldador.Skyfish.VelocityProviders;
using peldador.Utils;
using peldador.Utils.Pause;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using peldador.Skyfish.Inventory.Skins.Hook;

namespace peldador.Skyfish.Weapons
{
    [RequireComponent(typeof(PausableBehaviour))]
    [PoolElementDescriptor("Prefabs/Hook", 1)]
    public class Hook : MonoBehaviour
    {
        /// <summary>
        /// Squared form of a 75-unit radius (75 × 75 = 5625), compared with sqrMagnitude in
        /// FixedUpdate so no square root is needed; during an anchor pull the hook is removed once
        /// the exit transform comes this close.
        /// </summary>
        private const float SQUARED_CANCEL_DISTANCE = 5625.0f;

        [SerializeField]
        private BoxCollider _mainCollider;
        [SerializeField]
        private BoxCollider _sceneCollider;
        [SerializeField]
        private Transform _rotatableEmpty;

        /// <summary>
        /// Speed passed into every follower provider built for casting, for returning and for the
        /// owner's anchor pull.
        /// </summary>
        private float mVelocity;
        /// <summary>
        /// Passed to the pulled element both when it is released and when the handler refuses a
        /// pull.
        /// </summary>
        private float mStunTime;

        /// <summary>
        /// One curve per phase: casting in GoTo, empty or loaded return in Return and
        /// ReturnToNextQueuedPosition, and the owner's travel to an anchor.
        /// </summary>
        private AnimationCurve mCastingCurve;
        private AnimationCurve mReturningEmptyCurve;
        private AnimationCurve mReturningWithSomethingCurve;
        private AnimationCurve mHatchPullCurve;

        /// <summary>
        /// Current target follower; FixedUpdate reads its DestinationPosition and, through a cast
        /// to IVelocityProvider, its AbsoluteVelocity, so whatever is stored here must implement
        /// both.
        /// </summary>
        private IMoveToProvider mMoveToProvider;

        /// <summary>
        /// Parent and scale of the pulled element, captured just before it is reparented under the
        /// hook and put back by RestorePullingCharacter.
        /// </summary>
        private Transform mOldParent;
        private Vector3 mOldScale;

        /// <summary>
        /// mIsTravelling gates movement in FixedUpdate; mCatchedSomething is reported by the
        /// finished event; mWasRemoved stops the anchor arrival callback from releasing the hook
        /// twice; mIsWaitingReturn freezes FixedUpdate between an arrival and Return;
        /// mIsPullingToAnchor marks that the owner, not the hook, is moving.
        /// </summary>
        private bool mIsTravelling;
        private bool mCatchedSomething;
        private bool mWasRemoved;
        private bool mIsWaitingReturn;
        private bool mIsPullingToAnchor;
        private Transform mExitPositionTransform;

        /// <summary>
        /// Caller-supplied handler from GoTo; InvokeArrivalOnTarget calls it directly, so GoTo must
        /// set it before the hook can hit anything.
        /// </summary>
        private HookReturningHandler mArrivalOnTargetHandler;
        private PausableBehaviour mPausableBehaviour;
        private PoolElement mPoolElement;

        /// <summary>
        /// Collider shape captured once in Awake; Configure always scales from these, so reusing a
        /// pooled hook never compounds the stretch.
        /// </summary>
        private Vector3 mOriginalColliderCenter;
        private Vector3 mOriginalColliderSize;
        private ColliderProjector _mColliderProjector;
        private HookSkinReceiver mSkinReceiver;


        /// <summary>
        /// Mixes boxed Vector3 points with a final Transform, told apart by a type test in
        /// ReturnToNextQueuedPosition. The index is -1 right after Return and becomes 0 on the
        /// first dequeue.
        /// </summary>
        private Queue<object> mQueuedHookReturnPositions;
        private int mCurrentReturnPositionIndex;

        private Character _mOwner;


        public ColliderProjector ColliderProjector
        {
            get
            {
                return _mColliderProjector;
            }
        }

        public Character Owner
        {
            get
            {
                return _mOwner;
            }
        }

        /// <summary>
        /// Set to Going by GoTo and afterwards only by InvokeArrivalOnTarget; collisions are
        /// processed only while it is Going.
        /// </summary>
        public HookMode CurrentMode { get; private set;}

        public Collider SceneCollider
        {
            get
            {
                return _sceneCollider;
            }
        }

        /// <summary>
        /// Holds the element being dragged; set during a pull attempt and cleared if the handler
        /// refuses it or when RestorePullingCharacter hands it back.
        /// </summary>
        public IHookPullable PulledElement { get; private set; }

        /// <summary>
        /// Resets per-flight flags for a reused pooled instance. Collider example: original size
        /// (2, 1, 4) with a multiplier of (1.5, 2) becomes (3, 2, 4); depth is never stretched, and
        /// both colliders get the same shape.
        /// </summary>
        public void Configure(Character owner, Transform exitPositionTransform, float angleInRadians, float velocity, float stunTime, AnimationCurve castingCurve, AnimationCurve returningEmptyCurve, AnimationCurve returningWithSomethingCurve, AnimationCurve hatchPullCurve)
        {
            _mOwner = owner;
            mIsPullingToAnchor = false;
            mIsWaitingReturn = false;
            mWasRemoved = false;
            mCatchedSomething = false;
            mExitPositionTransform = exitPositionTransform;
            mVelocity = velocity;
            mStunTime = stunTime;
            mCastingCurve = castingCurve;
            mReturningEmptyCurve = returningEmptyCurve;
            mReturningWithSomethingCurve = returningWithSomethingCurve;
            mHatchPullCurve = hatchPullCurve;

            mSkinReceiver.ApplyCorrectSkin();

            _mColliderProjector = _mainCollider.GetComponent<ColliderProjector>();

            Vector3 stretchFactor = new Vector3(
                StatChanger.Instance.HookColliderSizeMultiplier.x,
                StatChanger.Instance.HookColliderSizeMultiplier.y,
                1.0f);
            _mainCollider.center = _sceneCollider.center = Vector3.Scale(mOriginalColliderCenter, stretchFactor);
            _mainCollider.size = _sceneCollider.size = Vector3.Scale(mOriginalColliderSize, stretchFactor);

            // The angle goes on local z after conversion from radians; x and y keep their current
            // values.
            _rotatableEmpty.localEulerAngles = new Vector3(_rotatableEmpty.localEulerAngles.x, _rotatableEmpty.localEulerAngles.y, angleInRadians * Mathf.Rad2Deg);
        }


        /// <summary>
        /// canceled is true only when raised from Cancel; gotSomething reports mCatchedSomething at
        /// that moment.
        /// </summary>
        public delegate void HookFinishedTravellingHandler(Hook hook, bool canceled, bool gotSomething);
        [NonSerialized]private HookFinishedTravellingHandler OnFinishTravellingEvent;
        public event HookFinishedTravellingHandler OnFinishTraveling
        {
            add
            {
                OnFinishTravellingEvent += value;
            }
            remove
            {
                OnFinishTravellingEvent -= value;
            }
        }


        /// <summary>
        /// Raised from Remove before the instance goes back to the pool.
        /// </summary>
        public delegate void HookHandler(Hook hook);
        [NonSerialized]private HookHandler OnRemovedEvent;
        public event HookHandler OnRemoved
        {
            add
            {
                OnRemovedEvent += value;
            }
            remove
            {
                OnRemovedEvent -= value;
            }
        }


        /// <summary>
        /// The hook passes what happened and acts on the returned type, which InvokeArrivalOnTarget
        /// maps to CurrentMode.
        /// </summary>
        public delegate HookReturnType HookReturningHandler(Hook hook, HookReturnType returnType);


        /// <summary>
        /// Starts the outbound leg toward a fixed point; the hook loop sound keeps running until
        /// Remove.
        /// </summary>
        public void GoTo(Vector3 finalPosition, HookReturningHandler onArrivalOnTargetHandler)
        {
            mArrivalOnTargetHandler = onArrivalOnTargetHandler;
            mIsTravelling = true;
            CurrentMode = HookMode.Going;
            mMoveToProvider = new AnimationCurveDistanceBasedFollowerVelocityProvider(mCastingCurve, this.transform, finalPosition, mVelocity);
            SoundManager.PlayHookLoop(true);
        }


        /// <summary>
        /// While still Going nothing is attached, so only the event and removal run. Later, an
        /// anchor pull is stopped on the owner; otherwise any pulled element gets its saved parent
        /// and scale back plus the stun time.
        /// </summary>
        public void Cancel()
        {
            if (CurrentMode != HookMode.Going)
            {
                if (mIsPullingToAnchor)
                {
                    Owner.CancelHookTravel();
                }
                else
                {
                    RestorePullingCharacter();
                }
            }
            InvokeFinishedEvent(true);
            Remove();
        }


        /// <summary>
        /// mWasRemoved is set before OnRemoved listeners run and before the pool takes the instance
        /// back, so the anchor callback sees it and skips a second Remove.
        /// </summary>
        public void Remove()
        {
            SoundManager.PlayHookLoop(false);
            mWasRemoved = true;
            if (OnRemovedEvent != null)
            {
                OnRemovedEvent(this);
            }
            mPoolElement.OnPoolElementActionFinished();
        }


        /// <summary>
        /// Called after an arrival left mIsWaitingReturn set. Example: a pulled element with two
        /// intermediate positions yields the queue P0, P1, exit transform, and the index runs 0, 1,
        /// 2 as each is dequeued. The exit transform is always last.
        /// </summary>
        public void Return(bool catchedSomething)
        {
            mIsWaitingReturn = false;
            mQueuedHookReturnPositions = new Queue<object>();

            if (catchedSomething && (PulledElement != null) && (PulledElement.IntermediatePositions != null))
            {
                foreach (Vector3 position in PulledElement.IntermediatePositions)
                {
                    mQueuedHookReturnPositions.Enqueue(position);
                }
            }
            mQueuedHookReturnPositions.Enqueue(mExitPositionTransform);
            mCurrentReturnPositionIndex = -1;

            // Later legs in FixedUpdate repeat this curve choice, but base it on CurrentMode
            // rather than on this argument.
            ReturnToNextQueuedPosition(!catchedSomething ? mReturningEmptyCurve : mReturningWithSomethingCurve);
        }

        /// <summary>
        /// Dequeues without checking Count; Return always enqueues at least one entry, and
        /// FixedUpdate calls this only after finding the queue non-empty.
        /// </summary>
        private void ReturnToNextQueuedPosition(AnimationCurve curveToUse)
        {
            object nextPosition = mQueuedHookReturnPositions.Dequeue();

            if (nextPosition is Vector3)
            {
                mMoveToProvider = new AnimationCurveDistanceBasedFollowerVelocityProvider(curveToUse, this.transform, (Vector3)nextPosition, mVelocity);
            }
            else if (nextPosition is Transform)
            {
                mMoveToProvider = new AnimationCurveDistanceBasedFollowerVelocityProvider(curveToUse, this.transform, (Transform)nextPosition, mVelocity);
            }

            mCurrentReturnPositionIndex++;
        }

        /// <summary>
        /// Undoes the reparenting from TryPullObject and tells the element the pull ended; with no
        /// element held it does nothing, so a second call has no effect.
        /// </summary>
        private void RestorePullingCharacter()
        {
            if (PulledElement != null)
            {
                PulledElement.SetHookPullableParent(mOldParent);
                PulledElement.GetHookPullableTransform().localScale = mOldScale;
                PulledElement.OnEndedPulling(mStunTime);
                PulledElement = null;
            }
        }

        private void InvokeFinishedEvent(bool canceled)
        {
            if (OnFinishTravellingEvent != null)
            {
                OnFinishTravellingEvent(this, canceled, mCatchedSomething);
            }
        }

        /// <summary>
        /// Calls the handler first, then applies two separate rules: any input other than
        /// Travelling starts waiting for Return, and the handler's result picks the return mode. A
        /// result of Pulling or any other unlisted value leaves CurrentMode unchanged.
        /// </summary>
        private HookReturnType InvokeArrivalOnTarget(HookReturnType returnType)
        {
            var _result = mArrivalOnTargetHandler(this, returnType);

            if (returnType != HookReturnType.Travelling)
            {
                mIsWaitingReturn = true;
            }

            switch (_result)
            {
                case HookReturnType.Empty:
                    CurrentMode = HookMode.ReturningEmpty;
                    break;
                case HookReturnType.Travelling:
                case HookReturnType.GotSomething:
                    CurrentMode = HookMode.ReturningWithSomething;
                    break;
            }

            return _result;
        }

        private void PlayHookCatchParticle(Vector3 contactPoint)
        {
            ParticleSystem particle = ParticleRetriever.GetParticle(ParticleAlias.HookCorrectHit);
            particle.transform.position = contactPoint;
            particle.Restart();
        }


        /// <summary>
        /// Runs once per pooled instance, before any Configure; skins are buffered here so
        /// Configure can apply them.
        /// </summary>
        private void Awake()
        {
            mPausableBehaviour = GetComponent<PausableBehaviour>();
            mPoolElement = GetComponent<PoolElement>();
            mSkinReceiver = GetComponent<HookSkinReceiver>();
            mSkinReceiver.TryBufferSkins();

            mOriginalColliderCenter = _mainCollider.center;
            mOriginalColliderSize = _mainCollider.size;
        }


        private void FixedUpdate()
        {
            if (!mPausableBehaviour.IsPaused && !mIsWaitingReturn)
            {
                // Anchor pull: the hook stays put and is released once the exit transform is
                // within the cancel radius; the finished event is left to the anchor callback.
                if (mIsPullingToAnchor && ((transform.position - mExitPositionTransform.position).sqrMagnitude <= SQUARED_CANCEL_DISTANCE))
                {
                    Remove();
                    return;
                }

                if (mIsTravelling)
                {
                    mMoveToProvider.Update(Time.fixedDeltaTime);

                    Vector3 destinationPosition = mMoveToProvider.DestinationPosition;
                    Vector3 beginPosition = transform.position;

                    Vector3 directionVector = (destinationPosition - beginPosition);
                    Vector3 rawDirectionVector = directionVector.NormalizedIgnoringY();

                    // The provider's absolute velocity, times the distortion scale of the flat
                    // direction, gives a per-second vector; ySpeed takes its z component because z
                    // is the ground's second axis and height never changes.
                    Vector3 spureVelocity = rawDirectionVector * rawDirectionVector.GetDistortionScale() * ((IVelocityProvider)mMoveToProvider).AbsoluteVelocity;
                    float xSpeed = spureVelocity.x * Time.fixedDeltaTime;
                    float ySpeed = spureVelocity.z * Time.fixedDeltaTime;

                    // Rounded positions decide the direction on each axis, so the hook snaps
                    // instead of stepping once both ends round to the same integer.
                    int xStart = Mathf.RoundToInt(beginPosition.x);
                    int zStart = Mathf.RoundToInt(beginPosition.z);

                    int xEnd = Mathf.RoundToInt(destinationPosition.x);
                    int zEnd = Mathf.RoundToInt(destinationPosition.z);

                    bool ignoreX = false;
                    bool ignoreZ = false;
                    Vector3 finalPosition = beginPosition;

                    // Example: from x 10.4 toward 3.2, xStart 10 > xEnd 3, so x becomes max(10.4 +
                    // xSpeed, 3.2), which can land on 3.2 but not go past it.
                    if (xStart > xEnd)
                    {
                        finalPosition.x = Mathf.Max(beginPosition.x + xSpeed, destinationPosition.x);
                    }
                    else if (xStart < xEnd)
                    {
                        finalPosition.x = Mathf.Min(beginPosition.x + xSpeed, destinationPosition.x);
                    }
                    else
                    {
                        // Both ends round alike, e.g. 3.4 toward 3.2: snap onto the destination
                        // and mark this axis done.
                        ignoreX = true;
                        finalPosition.x = destinationPosition.x;
                    }

                    if (zStart > zEnd)
                    {
                        finalPosition.z = Mathf.Max(beginPosition.z + ySpeed, destinationPosition.z);
                    }
                    else if (zStart < zEnd)
                    {
                        finalPosition.z = Mathf.Min(beginPosition.z + ySpeed, destinationPosition.z);
                    }
                    else
                    {
                        ignoreZ = true;
                        finalPosition.z = destinationPosition.z;
                    }

                    transform.position = finalPosition;

                    // An arrival needs both axes snapped in the same step.
                    if (ignoreX && ignoreZ)
                    {
                        if (CurrentMode == HookMode.Going)
                        {
                            // Reaching the cast target without a collision counts as an empty
                            // arrival, which sets mIsWaitingReturn and stops movement until
                            // Return.
                            InvokeArrivalOnTarget(HookReturnType.Empty);
                        }
                        else
                        {
                            if (CurrentMode == HookMode.ReturningWithSomething)
                            {
                                // On a loaded return the element is told which queued point was
                                // reached and is then released there; afterwards PulledElement is
                                // null, so later points skip both calls while CurrentMode keeps
                                // the loaded curve.
                                if (PulledElement != null)
                                {
                                    PulledElement.ArrivedOnIntermediatePosition(mCurrentReturnPositionIndex);
                                }
                                RestorePullingCharacter();
                            }

                            // An empty queue means the entry just reached was the exit transform,
                            // so the flight ends normally.
                            if (mQueuedHookReturnPositions.Count == 0)
                            {
                                mIsTravelling = false;
                                InvokeFinishedEvent(false);
                                Remove();
                            }
                            else
                            {
                                ReturnToNextQueuedPosition(CurrentMode == HookMode.ReturningWithSomething ? mReturningWithSomethingCurve : mReturningEmptyCurve);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Bounces the hook as an empty arrival; used for levers and for scene geometry.
        /// </summary>
        private void PullHookBack()
        {
            InvokeArrivalOnTarget(HookReturnType.Empty);
            SoundManager.PlayHookBlock();
        }


        /// <summary>
        /// Solid contacts: if nothing catchable was hit, only colliders on the layers named Scene
        /// or BoxTilemap bounce the hook; on other layers it keeps going.
        /// </summary>
        private void OnCollisionEnter(Collision collision)
        {
            if (CurrentMode == HookMode.Going)
            {
                if (!TryPullObject(collision.gameObject, collision.collider))
                {
                    string hookColliedWith = LayerMask.LayerToName(collision.collider.gameObject.layer);
                    if ((hookColliedWith.Equals("Scene") || hookColliedWith.Equals("BoxTilemap")))
                    {
                        PullHookBack();
                    }
                }
            }
        }

        /// <summary>
        /// Trigger contacts only try to catch and never bounce the hook.
        /// </summary>
        private void OnTriggerEnter(Collider other)
        {
            if (CurrentMode == HookMode.Going)
            {
                TryPullObject(other.gameObject, other);
            }
        }


        /// <summary>
        /// Checks in priority order: a lever on the object, a pullable in it or its parents, then
        /// an anchor on the object; returns whether one of these was hit. A lever plays no effects.
        /// A pullable refusing attachment gives only the block sound. One refused by the handler
        /// adds particle and connect sound before the block, and a successful pull or anchor plays
        /// particle, connect, pull and shout.
        /// </summary>
        private bool TryPullObject(GameObject hitObj, Collider hitCollider)
        {
            var pullable = false;
            var wasAgainstCatch = false;
            var success = false;
            var skipEffects = false;
            Collider collider = null;

            var pullableScript = hitObj.GetComponentInParent(typeof(IHookPullable)) as IHookPullable;
            var leverTrigger = hitObj.GetComponent<LeverSwitchTrigger>();

            if (leverTrigger != null)
            {
                PullHookBack();
                wasAgainstCatch = true;
                skipEffects = true;
            }
            else if (pullableScript != null)
            {
                // Set even when the pull is refused, so gotSomething is reported for any contact
                // with a pullable.
                mCatchedSomething = true;
                wasAgainstCatch = true;

                bool canPull = pullableScript.CanAttach(this);

                if (canPull)
                {
                    pullable= true;
                    PulledElement = pullableScript;
                    collider = PulledElement.GetParticleCollider();

                    HookReturnType returnType = InvokeArrivalOnTarget(HookReturnType.Pulling);
                    // Only a GotSomething answer attaches the element; any other answer stuns it
                    // instead.
                    if (returnType == HookReturnType.GotSomething)
                    {
                        success = true;
                        PulledElement.OnBeganPulling();
                        mOldScale = PulledElement.GetHookPullableTransform().localScale;
                        mOldParent = PulledElement.GetHookPullableParent();
                        // Snaps the hook over the element in x and z, keeping the hook's own
                        // height, before reparenting so the element rides along as FixedUpdate
                        // moves the hook.
                        transform.position = new Vector3(PulledElement.GetHookPullableTransform().position.x, transform.position.y, PulledElement.GetHookPullableTransform().position.z);
                        PulledElement.SetHookPullableParent(this.transform);
                    }
                    else
                    {
                        PulledElement.TryStunBecauseCouldNotPull(mStunTime);
                        PulledElement = null;
                    }
                }
                else
                {
                    InvokeArrivalOnTarget(HookReturnType.Empty);
                }
            }
            else
            {
                var anchor = hitObj.GetComponent<Anchor>();
                if (anchor != null)
                {
                    // The owner is parented to the anchor's moving platform, or detached when it
                    // has none.
                    Owner.Parent = anchor.MovingPlatformParent == null ? null : anchor.MovingPlatformParent.transform;

                    mCatchedSomething = true;
                    wasAgainstCatch = true;
                    success = true;
                    pullable = true;
                    collider = hitCollider;

                    anchor.Use(Owner);

                    // Runs when the owner reaches the anchor; the mWasRemoved check covers the
                    // case where FixedUpdate's radius check already removed the hook.
                    Action _hatchOnArrivalDelegate = () =>
                    {
                        anchor.OnArrived();
                        InvokeFinishedEvent(false);
                        if (!mWasRemoved)
                        {
                            Remove();
                        }
                    };

                    // A static anchor is targeted by its center position, one on a moving platform
                    // by its transform.
                    if (anchor.MovingPlatformParent == null)
                    {
                        Owner.HookTravel(new AnimationCurveDistanceBasedFollowerVelocityProvider(mHatchPullCurve, Owner.transform, anchor.CenterPosition, mVelocity), _hatchOnArrivalDelegate);
                    }
                    else
                    {
                        Owner.HookTravel(new AnimationCurveDistanceBasedFollowerVelocityProvider(mHatchPullCurve, Owner.transform, anchor.transform, mVelocity), _hatchOnArrivalDelegate);
                    }

                    // Hook movement stops and the owner travels instead; passing Travelling keeps
                    // mIsWaitingReturn false so FixedUpdate still runs the cancel-radius check.
                    mIsTravelling = false;
                    mIsPullingToAnchor = true;
                    InvokeArrivalOnTarget(HookReturnType.Travelling);
                }
            }

            if (wasAgainstCatch && !skipEffects)
            {
                if (pullable)
                {
                    // collider is the element's particle collider or, for an anchor, the collider
                    // that was hit.
                    Vector3 contactPoint = SceneCollider.GetCollisionPoint(collider);
                    PlayHookCatchParticle(contactPoint);
                    SoundManager.PlayHookConnect();
                }

                if (success)
                {
                    SoundManager.PlayHookPull();
                    SoundManager.PlayHookPullShout();
                }
                else
                {
                    SoundManager.PlayHookBlock();
                }
            }

            return wasAgainstCatch;
        }

        /// <summary>
        /// Takes an instance from the pool; Configure and then GoTo must run before it moves.
        /// </summary>
        public static Hook Create()
        {
            return PoolManager.Instance.PopWithoutPoolElement<Hook>();
        }
    }
}
