/*
 * A pressure plate that turns on when a collider enters its trigger. Depending on _switchType, it
 * then stays on, turns off once nothing overlaps it, or turns off after a delay. Entering
 * colliders are tracked in mCollidersOnTop, and Update drops those that are gone or no longer
 * overlap in X and Z. Every change of IsActivated updates the sprite, informs the Warner and plays
 * a press or release sound. TryInitialize must run before any of this, which both Awake and
 * SetActivationTarget ensure.
 */
namespace peldador.Skyfish.Objects
{
    using peldador.Utils;
    using peldador.Utils.Pause;
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    [RequireComponent(typeof(Warner)), RequireComponent(typeof(PausableBehaviour))]
    public class Switch : MonoBehaviour
    {
        private const string ON_SWITCH_STATE_CHANGED_METHOD_NAME = "OnSwitchStateChanged";
        [SerializeField]
        private Sprite _trapSpriteOff;
        [SerializeField]
        private Sprite _trapSpriteOn;
        [SerializeField]
        private Sprite _gateSpriteOff;
        [SerializeField]
        private Sprite _gateSpriteOn;
        /// <summary>
        /// Seconds a TimedPress switch stays on before the scheduled call turns it off.
        /// </summary>
        [SerializeField]
        private float _timedPressTime = 5f;
        [SerializeField]
        private eSwitchTypes _switchType;
        private SpriteRenderer mSpriteRenderer;
        /// <summary>
        /// Colliders currently counted as standing on the plate; being a HashSet, a collider that
        /// enters twice is held once.
        /// </summary>
        private HashSet<Collider> mCollidersOnTop = new HashSet<Collider>();
        /// <summary>
        /// Handle to the pending turn-off of a TimedPress switch, kept so it can be paused with the
        /// behaviour and stopped on destroy.
        /// </summary>
        private SchedulePayload mTimedSwitchSchedule;
        private BoxCollider mCollider;
        private Sprite mOnSprite;
        private Sprite mOffSprite;
        /// <summary>
        /// Guards TryInitialize so the lookups and the pause subscription happen once, whichever of
        /// Awake or SetActivationTarget runs first.
        /// </summary>
        private bool mInitialized;
        private bool _mIsActivated;

        private void Awake()
        {
            this.TryInitialize();
        }

        /// <summary>
        /// Setting this is the one place where the visible and audible state changes. Each set,
        /// even to the same value, replays the sound and notifies the Warner again.
        /// </summary>
        private bool IsActivated
        {
            get
            {
                return this._mIsActivated;
            }
            set
            {
                this._mIsActivated = value;
                this.mSpriteRenderer.sprite = !value ? this.mOffSprite : this.mOnSprite;
                base.GetComponent<Warner>().OnClearStateChanged(value);
                // When a TimedPress switch turns on, a scheduler call is queued that sets
                // IsActivated to false after _timedPressTime; turning off schedules nothing.
                if (this._switchType == eSwitchTypes.TimedPress)
                {
                    Action action = null;
                    if (value)
                    {
                        if (action == null)
                        {
                            action = () => this.IsActivated = false;
                        }
                        this.mTimedSwitchSchedule = GameTimeScheduler.Schedule(GameTimeScheduler.ScheduleType.Normal, action, 1, this._timedPressTime);
                    }
                }
                if (value)
                {
                    SoundManager.PlayButtonDown(base.transform.position);
                }
                else
                {
                    SoundManager.PlayButtonUp(base.transform.position);
                }
            }
        }

        private void OnDestroy()
        {
            if (this.mTimedSwitchSchedule != null)
            {
                this.mTimedSwitchSchedule.Stop();
            }
        }

        /// <summary>
        /// Mirrors this object's pause state onto the pending TimedPress countdown, so the
        /// countdown stops while paused.
        /// </summary>
        private void OnPauseStateChanged(PausableBehaviour pausableBehaviour)
        {
            if (this.mTimedSwitchSchedule != null)
            {
                this.mTimedSwitchSchedule.Paused = pausableBehaviour.IsPaused;
            }
        }

        /// <summary>
        /// Turns on only for the first collider, and only when the plate is off and empty; later
        /// entries just join the set.
        /// </summary>
        private void OnTriggerEnter(Collider other)
        {
            if (!this.IsActivated && (this.mCollidersOnTop.Count == 0))
            {
                this.IsActivated = true;
            }
            this.mCollidersOnTop.Add(other);
        }

        /// <summary>
        /// The sprite pair is chosen only once, while either sprite is still null. A later call
        /// with another target keeps the first pair and only refreshes the shown sprite. None, Gate
        /// and MovingPlatform use the gate sprites; Trap uses the trap sprites.
        /// </summary>
        private void SetOnOffSprites(eSwitchActivationTargets target)
        {
            if ((this.mOnSprite == null) || (this.mOffSprite == null))
            {
                switch (target)
                {
                    case eSwitchActivationTargets.None:
                    case eSwitchActivationTargets.Gate:
                    case eSwitchActivationTargets.MovingPlatform:
                        this.mOnSprite = this._gateSpriteOn;
                        this.mOffSprite = this._gateSpriteOff;
                        break;

                    case eSwitchActivationTargets.Trap:
                        this.mOnSprite = this._trapSpriteOn;
                        this.mOffSprite = this._trapSpriteOff;
                        break;
                }
            }
            this.mSpriteRenderer.sprite = !this.IsActivated ? this.mOffSprite : this.mOnSprite;
        }

        /// <summary>
        /// Another object may call this before this object's Awake has run, so it initializes
        /// first.
        /// </summary>
        public void SetActivationTarget(eSwitchActivationTargets target)
        {
            this.TryInitialize();
            this.SetOnOffSprites(target);
        }

        private void TryInitialize()
        {
            if (!this.mInitialized)
            {
                // The renderer is looked up among the parent's children, not this object's own, so
                // the sprite can sit on a sibling.
                this.mSpriteRenderer = base.transform.parent.GetComponentInChildren<SpriteRenderer>();
                this.mCollider = base.GetComponent<BoxCollider>();
                PausableBehaviour behaviour = base.GetComponent<PausableBehaviour>();
                behaviour.PauseStateChanged += new PausableBehaviour.PauseStateHandler(this.OnPauseStateChanged);
                this.mInitialized = true;
            }
        }

        /// <summary>
        /// Removes colliders that were destroyed, or whose bounds no longer meet the plate's bounds
        /// in X and Z. Y is ignored, so something that only moves vertically still counts as on
        /// top.
        /// </summary>
        private void Update()
        {
            if (this.mCollidersOnTop.Count > 0)
            {
                Bounds bounds = this.mCollider.bounds;
                // Removals are collected first because a HashSet cannot be modified while it is
                // being enumerated.
                List<Collider> list = new List<Collider>();
                using (HashSet<Collider>.Enumerator enumerator = this.mCollidersOnTop.GetEnumerator())
                {
                    while (enumerator.MoveNext())
                    {
                        Collider current = enumerator.Current;
                        if ((current == null) || !bounds.IntersectsXAndZOnly(current.bounds))
                        {
                            list.Add(current);
                        }
                    }
                }
                using (List<Collider>.Enumerator enumerator2 = list.GetEnumerator())
                {
                    while (enumerator2.MoveNext())
                    {
                        Collider remove = enumerator2.Current;
                        this.mCollidersOnTop.Remove(remove);
                    }
                }
                // Only VolatilePress turns off when the plate empties; FixedPress stays on, and
                // TimedPress waits for its scheduled call.
                if ((this._switchType == eSwitchTypes.VolatilePress) && (this.mCollidersOnTop.Count == 0))
                {
                    this.IsActivated = false;
                }
            }
        }

        public enum eSwitchActivationTargets
        {
            None,
            Gate,
            Trap,
            MovingPlatform
        }

        private enum eSwitchTypes
        {
            FixedPress,
            VolatilePress,
            TimedPress
        }
    }
}
