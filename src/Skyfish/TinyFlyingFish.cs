/*
 * Moves a small companion that trails a followed object at a randomly reshuffled offset, and flies
 * to a highlightable object once one activates it. Update runs one of two modes: with a
 * highlightable set it damps toward that object's offset point and, once close, plays the alert
 * animation and shows the balloon; otherwise it damps toward the followed object and redraws its
 * offset on a random timer. Secret-area triggers registered through AddSecretAreaTrigger widen the
 * offsets, shorten the timer and show a chest balloon. When the highlightable reports completion,
 * its events are unhooked and follow mode resumes.
 */
using System;
using System.Collections.Generic;
using peldador.Skyfish.Sorting;
using peldador.Utils.Pause;
using UnityEngine;

namespace peldador.Skyfish
{
    public class TinyFlyingFish : MonoBehaviour
    {
        #region InSpector Attributes

        [HideInInspector]
        public GameObject ToFollowGameObj;

        [SerializeField]
        private Animator _fishAnimator;

        [SerializeField]
        private GameObject _balloonObj;

        [SerializeField]
        private GameObject _balloonIconObj;

        [SerializeField]
        private Sprite _balloonAlertSprite;

        [SerializeField]
        private Sprite _balloonSwordSprite;

        [SerializeField]
        private Sprite _balloonHookSprite;

        [SerializeField]
        private Sprite _balloonChestSprite;

        [SerializeField]
        private Sprite _balloonBoxPushSprite;

        #endregion

        /// <summary>
        /// Starts at zero, but the first follow-mode frame reshuffles it, because the reshuffle
        /// timer also starts at zero.
        /// </summary>
        private Vector3 mCurrentOffset = Vector3.zero;

        #region Constanst

        private const string HEY_LISTEN_ANIM = "HeyListen";
        private const string IDLE_ANIM = "Idle";
        private const string CRAZED_ANIM = "Moving";

        /// <summary>
        /// Per-axis bounds for the random offset; the alert-mode pair is used while any secret-area
        /// trigger is registered.
        /// </summary>
        private static readonly Vector3 MIN_OFFSET = new Vector3(-100, 0, 0);
        private static readonly Vector3 MAX_OFFSET = new Vector3(100, 100, 0);
        private static readonly Vector3 MIN_OFFSET_ALERT_MODE = new Vector3(-80, -40, -20);
        private static readonly Vector3 MAX_OFFSET_ALERT_MODE = new Vector3(80, 60, -250);

        private static readonly Vector3 FIXED_OFFSET = new Vector3(0, 175, 0);

        /// <summary>
        /// Negative x mirrors the sprite horizontally; TO_LEFT_SCALE is applied when the fish is at
        /// or right of its target, so it faces toward it.
        /// </summary>
        private static readonly Vector3 TO_LEFT_SCALE = new Vector3(1, 1.4142f, 1);
        private static readonly Vector3 TO_RIGHT_SCALE = new Vector3(-1, 1.4142f, 1);


        /// <summary>
        /// Used once the fish is within the completely-stop distance, so it clings tightly to the
        /// highlightable instead of lagging behind.
        /// </summary>
        private const float FOLLOW_HIGHLIGHT_COMPLETELY_STOPPED_SMOOTH_TIME = 0.05f;

        private const float FOLLOW_HIGHLIGHT_SMOOTH_TIME = 0.5f;

        private const float FOLLOW_PLAYER_CRAZED_SMOOTH_TIME = 0.5f;

        private const float FOLLOW_PLAYER_SMOOTH_TIME = 0.8f;

        private const float MIN_RESHUFFLE_TIME = 2f;

        private const float MAX_RESHUFFLE_TIME = 5f;

        private const float MIN_CRAZED_RESHUFFLE_TIME = 0.5f;

        private const float MAX_CRAZED_RESHUFFLE_TIME = 1f;

        /// <summary>
        /// Both distances are compared against squared magnitudes, so 400 means closer than 20
        /// units and 100 means closer than 10.
        /// </summary>
        private const float HIGHLIGHTABLE_DISTANCE_TO_HEY_LISTEN = 400;

        private const float HIGHLIGHTABLE_DISTANCE_TO_COMPLETELY_STOP = 100;

        #endregion

        /// <summary>
        /// Random length of the current reshuffle interval; mElapsed counts up toward it.
        /// </summary>
        private float mCurrentReshufleTargetTime;

        private float mElapsed;

        private AbstractTinyFishHighlightable mHighlightable;

        /// <summary>
        /// Awake fills an entry for every icon type, and all sprite lookups below rely on that.
        /// </summary>
        private Dictionary<eBalloonIconTypes, Sprite> BalloonSpritesDic = new Dictionary<eBalloonIconTypes, Sprite>();

        /// <summary>
        /// Two stages over a highlightable: stopped fires the alert once, completely stopped
        /// switches to the tighter smooth time. Both reset on completion.
        /// </summary>
        private bool mIsStoppedOverHighlightable, mIsCompletelyStoppedOverHighlightable;

        /// <summary>
        /// Shared by both SmoothDamp calls, so velocity carries over when the fish switches between
        /// following and highlighting.
        /// </summary>
        private Vector3 mVelocity;

        private SpriteRenderer mBalloonIconRenderer;

        /// <summary>
        /// Triggers the fish is currently inside; non-empty means crazed mode. Duplicates are
        /// refused on add.
        /// </summary>
        private List<SecretAreaTrigger> mCurrentSecretAreaCollisionState = new List<SecretAreaTrigger>();

        private eBalloonIconTypes mCurrentBalloonType;

        private PausableBehaviour mPausableBehaviour;

        /// <summary>
        /// Switched on only while a PingPongOrb highlightable is active.
        /// </summary>
        private List<ActivatableLateFixedSorter> mActivatableLateSorters;

        private void Awake()
        {
            _balloonObj.SetActive(false);

            BalloonSpritesDic[eBalloonIconTypes.Alert] = _balloonAlertSprite;
            BalloonSpritesDic[eBalloonIconTypes.Sword] = _balloonSwordSprite;
            BalloonSpritesDic[eBalloonIconTypes.Hook] = _balloonHookSprite;
            BalloonSpritesDic[eBalloonIconTypes.Chest] = _balloonChestSprite;
            BalloonSpritesDic[eBalloonIconTypes.BoxPush] = _balloonBoxPushSprite;

            mBalloonIconRenderer = _balloonIconObj.GetComponent<SpriteRenderer>();

            // Added at runtime; Update skips all movement while it reports paused.
            mPausableBehaviour = gameObject.AddComponent<PausableBehaviour>();

            mActivatableLateSorters =
                new List<ActivatableLateFixedSorter>(GetComponentsInChildren<ActivatableLateFixedSorter>(true));
        }

        private void Update()
        {
            if (mPausableBehaviour.IsPaused)
            {
                return;
            }

            // Highlight mode takes priority over following whenever a highlightable is set.
            if (mHighlightable != null)
            {
                var position = mHighlightable.transform.position + mHighlightable.FishPositioningOffset;
                transform.position = Vector3.SmoothDamp(transform.position,
                    mHighlightable.transform.position + mHighlightable.FishPositioningOffset, ref mVelocity,
                    mIsCompletelyStoppedOverHighlightable
                        ? FOLLOW_HIGHLIGHT_COMPLETELY_STOPPED_SMOOTH_TIME
                        : FOLLOW_HIGHLIGHT_SMOOTH_TIME);
                // Facing here is measured against the followed object, not the highlightable.
                transform.localScale = transform.position.x >= ToFollowGameObj.transform.position.x
                    ? TO_LEFT_SCALE
                    : TO_RIGHT_SCALE;

                // The alert fires only once per highlightable because the flag stays set until
                // completion.
                if (!mIsStoppedOverHighlightable)
                {
                    if (Vector3.SqrMagnitude(position - transform.position) < HIGHLIGHTABLE_DISTANCE_TO_HEY_LISTEN)
                    {
                        SoundManager.PlayPetLoop();
                        mIsStoppedOverHighlightable = true;
                        _fishAnimator.Play(HEY_LISTEN_ANIM);
                        mHighlightable.OnTinyFishActivatedHeyListen();
                        _balloonObj.SetActive(true);
                    }
                }
                else if (!mIsCompletelyStoppedOverHighlightable &&
                         Vector3.SqrMagnitude(position - transform.position) <
                         HIGHLIGHTABLE_DISTANCE_TO_COMPLETELY_STOP)
                {
                    mIsCompletelyStoppedOverHighlightable = true;
                }
            }
            else if (ToFollowGameObj != null)
            {
                mElapsed += Time.deltaTime;

                if (mElapsed >= mCurrentReshufleTargetTime)
                {
                    // Subtracting keeps overshoot, so with a 2-second target and 2.1 elapsed the
                    // next interval starts at 0.1.
                    mElapsed -= mCurrentReshufleTargetTime;

                    ReshuffleOffsetAndTime();
                }

                var targetPosition = GetToFollowTargetPosition();
            
                
                // Inside a secret area the fish reacts faster, 0.5 instead of 0.8.
                transform.position = Vector3.SmoothDamp(transform.position, targetPosition, ref mVelocity,
                    mCurrentSecretAreaCollisionState.Count <= 0
                        ? FOLLOW_PLAYER_SMOOTH_TIME
                        : FOLLOW_PLAYER_CRAZED_SMOOTH_TIME);

                FixFacing(targetPosition);
            }
        }

        private Vector3 GetToFollowTargetPosition()
        {
            return ToFollowGameObj.transform.position + FIXED_OFFSET + mCurrentOffset;
        }

        private void FixFacing(Vector3 targetPosition)
        {
            transform.localScale = transform.position.x >= targetPosition.x
                ? TO_LEFT_SCALE
                : TO_RIGHT_SCALE;
        }

        private void ReshuffleOffsetAndTime()
        {
            // Each axis is drawn independently, choosing the normal or alert bounds by whether any
            // trigger is registered.
            mCurrentOffset = new Vector3(
                mCurrentSecretAreaCollisionState.Count <= 0
                    ? UnityEngine.Random.Range(MIN_OFFSET.x, MAX_OFFSET.x)
                    : UnityEngine.Random.Range(MIN_OFFSET_ALERT_MODE.x, MAX_OFFSET_ALERT_MODE.x),
                mCurrentSecretAreaCollisionState.Count <= 0
                    ? UnityEngine.Random.Range(MIN_OFFSET.y, MAX_OFFSET.y)
                    : UnityEngine.Random.Range(MIN_OFFSET_ALERT_MODE.y, MAX_OFFSET_ALERT_MODE.y),
                mCurrentSecretAreaCollisionState.Count <= 0
                    ? UnityEngine.Random.Range(MIN_OFFSET.z, MAX_OFFSET.z)
                    : UnityEngine.Random.Range(MIN_OFFSET_ALERT_MODE.z, MAX_OFFSET_ALERT_MODE.z)
            );

            // Normal intervals last 2 to 5 seconds, crazed ones 0.5 to 1.
            mCurrentReshufleTargetTime = mCurrentSecretAreaCollisionState.Count <= 0
                ? UnityEngine.Random.Range(MIN_RESHUFFLE_TIME, MAX_RESHUFFLE_TIME)
                : UnityEngine.Random.Range(MIN_CRAZED_RESHUFFLE_TIME, MAX_CRAZED_RESHUFFLE_TIME);
        }


        /// <summary>
        /// Entry point for a highlightable that wants attention: sets it as the target, shows its
        /// icon and subscribes to its completion and icon events.
        /// </summary>
        public void OnActivatedHighlitghtable(AbstractTinyFishHighlightable highlightable)
        {
            SoundManager.PlayPetFound();
            SoundManager.StopPetLoop();

            mHighlightable = highlightable;
            mBalloonIconRenderer.sprite = BalloonSpritesDic[mHighlightable.BalloonIconType];


            mHighlightable.HighlightableObjectiveCompleted += HandleHighlightableObjectiveCompleted;
            mHighlightable.IconChanged += HandleHighlightableIconChanged;
            // PingPongOrb highlightables also enable every child sorter until completion.
            if (mHighlightable is TinyFishHighlightable_PingPongOrb)
            {
                mActivatableLateSorters.ForEach(sorter => sorter.Active = true);
            }
        }

        private void HandleHighlightableIconChanged(object sender, EventArgs e)
        {
            mBalloonIconRenderer.sprite = BalloonSpritesDic[mHighlightable.BalloonIconType];
        }

        /// <summary>
        /// Needs an active highlightable, since the lookup reads its icon type.
        /// </summary>
        public void OnRefreshHighlightableIcon()
        {
            mBalloonIconRenderer.sprite = BalloonSpritesDic[mHighlightable.BalloonIconType];
        }

        private void HandleHighlightableObjectiveCompleted(object sender, EventArgs e)
        {
            // Ignores completion events from any highlightable other than the current one.
            if (mHighlightable != sender as AbstractTinyFishHighlightable)
            {
                return;
            }

            if (mHighlightable is TinyFishHighlightable_PingPongOrb)
            {
                mActivatableLateSorters.ForEach(sorter => sorter.Active = false);
            }

            SoundManager.PlayPetCompleted();
            // Unsubscribes before clearing the reference, which is still needed to reach the
            // events.
            mHighlightable.HighlightableObjectiveCompleted -= HandleHighlightableObjectiveCompleted;
            mHighlightable.IconChanged -= HandleHighlightableIconChanged;

            mHighlightable = null;

            // Clearing both stages lets the next highlightable trigger the alert again.
            mIsStoppedOverHighlightable = mIsCompletelyStoppedOverHighlightable = false;
            _fishAnimator.Play(IDLE_ANIM);
            _balloonObj.SetActive(false);

            // Restores crazed or idle looks depending on whether secret-area triggers remain.
            RefreshFishAndBalloonState();
        }

        /// <summary>
        /// Jumps straight to the follow point, current random offset included, skipping smoothing.
        /// </summary>
        public void TeleportToToFollowPosition()
        {
            var target = GetToFollowTargetPosition();
            transform.position = target;
            FixFacing(target);
        }


        public void AddSecretAreaTrigger(SecretAreaTrigger trigger)
        {
            if (!mCurrentSecretAreaCollisionState.Contains(trigger))
            {
                mCurrentSecretAreaCollisionState.Add(trigger);
            }

            // Refreshes even when the trigger was already present, so the balloon state is
            // reasserted.
            RefreshFishAndBalloonState();
        }

        public void RemoveSecretAreaTrigger(SecretAreaTrigger trigger)
        {
            if (mCurrentSecretAreaCollisionState.Contains(trigger))
            {
                mCurrentSecretAreaCollisionState.Remove(trigger);
            }

            RefreshFishAndBalloonState();
        }

        /// <summary>
        /// Only acts in follow mode; while a highlightable is set it owns the animation and
        /// balloon.
        /// </summary>
        private void RefreshFishAndBalloonState()
        {
            if (mHighlightable == null)
            {
                if (mCurrentSecretAreaCollisionState.Count > 0)
                {
                    _fishAnimator.Play(CRAZED_ANIM);
                    mBalloonIconRenderer.sprite = BalloonSpritesDic[eBalloonIconTypes.Chest];
                    _balloonObj.SetActive(true);
                    SoundManager.PlayPetLoop();
                }
                else
                {
                    _fishAnimator.Play(IDLE_ANIM);
                    _balloonObj.SetActive(false);
                    SoundManager.StopPetLoop();
                }
            }
        }

        public enum eBalloonIconTypes
        {
            Alert,
            Sword,
            Hook,
            Chest,
            BoxPush
        }
    }

    public static class TrailRendererExtensions
    {
        /// <summary>
        /// Reparents the trail onto parent at its origin and clears old points, so no streak is
        /// drawn from its previous position.
        /// </summary>
        public static void PlayInChildren(this TrailRenderer trailRenderer, Transform parent)
        {
            trailRenderer.transform.parent = parent;
            trailRenderer.transform.localPosition = Vector3.zero;
            trailRenderer.Clear();
        }
    }
}
