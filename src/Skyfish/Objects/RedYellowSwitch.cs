/*
 * Runs a two-position lever that flips between yellow and red when something on one of three
 * layers collides with, or triggers, one of its child colliders. A press is accepted only while
 * the lever rests at Yellow or Red. SwitchState then walks a fixed chain of states, and Update
 * drives each timed step: it rotates the lever over ACTIVATING_TIME, waits
 * POST_ACTIVATION_GAP_TIME, and finally swaps the sprite and CurrentColor. Every step raises
 * StateChanged, so one press yields three events, for example GoingToRed, WaitingPostGoingToRedGap
 * and Red.
 */
namespace peldador.Skyfish.Objects
{
    using peldador.Skyfish.Weapons;
    using peldador.Utils;
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    public class RedYellowSwitch : MonoBehaviour
    {
        /// <summary>
        /// Static lookup filled once in the static constructor, mapping Yellow to true and Red to
        /// false.
        /// </summary>
        public static readonly Dictionary<eColoredGateColors, bool> GATE_COLOR_TO_BOOL_CONVERSION;
        /// <summary>
        /// Resting z rotations of the lever, in degrees, for yellow and red; the difference between
        /// them gives a 120 degree swing in either direction.
        /// </summary>
        private const float YELLOW_ANGLE = 60f;
        private const float RED_ANGLE = -60f;
        /// <summary>
        /// Seconds the lever takes to rotate from one rest angle to the other.
        /// </summary>
        private const float ACTIVATING_TIME = 0.15f;
        /// <summary>
        /// Seconds of pause after the rotation, before the final Red or Yellow state is entered and
        /// the sprite changes.
        /// </summary>
        private const float POST_ACTIVATION_GAP_TIME = 0.15f;
        [SerializeField]
        private Sprite YellowLeverSprite;
        [SerializeField]
        private Sprite RedLeverSprite;
        [SerializeField]
        private GameObject _rotatableLever;
        /// <summary>
        /// Seconds spent in the current timed state; reset to zero on entering each timed state.
        /// </summary>
        private float mElapsed;
        /// <summary>
        /// Duration of the current timed state, either ACTIVATING_TIME or POST_ACTIVATION_GAP_TIME.
        /// </summary>
        private float mCurrentTargetTime;
        /// <summary>
        /// Total z rotation of the current swing: -120 toward red, +120 toward yellow.
        /// </summary>
        private float mCurrentAngleDisplacement;
        private bool mAlreadyWarnedEndingTimerSeconds;
        /// <summary>
        /// Renderer found under the rotatable lever; its sprite is swapped when the final color is
        /// reached.
        /// </summary>
        private SpriteRenderer mSpriteRenderer;
        /// <summary>
        /// Starts at Yellow, so the first accepted press sends the lever toward red; _currentColor
        /// defaults to the first enum member, Yellow, which matches.
        /// </summary>
        private eColoredLeverStates _currentState = eColoredLeverStates.Yellow;
        private eColoredGateColors _currentColor;

        /// <summary>
        /// Raised by SwitchState for every call made with the callback flag set, including each
        /// step that Update drives.
        /// </summary>
        public event EventHandler<StateChangedEventArgs> StateChanged;

        private void Awake()
        {
            // Includes inactive children, so colliders that are switched on later still route
            // their hits to this lever.
            GetComponentsInChildren<ColliderBroadcaster>(true).ForEach(delegate (ColliderBroadcaster broadcaster) {
                broadcaster.CollisionEnter += new ColliderBroadcaster.OnCollisionEnterHandler(OnCollisionEnter);
                broadcaster.TriggerEnter += new ColliderBroadcaster.OnTriggerEnterHandler(OnTriggerEnter);
            });
            this.mSpriteRenderer = this._rotatableLever.GetComponentInChildren<SpriteRenderer>();
        }

        /// <summary>
        /// Walks from the hit object up through its parents until a Hook component is found or the
        /// root is passed. Returns true only if such a hook exists and its mode is Going.
        /// </summary>
        private bool IsHookAndIsGoing(GameObject hookCollisionGameobj)
        {
            Transform transform = hookCollisionGameobj.transform;
            Hook component = null;
            if (transform != null)
            {
                component = transform.gameObject.GetComponent<Hook>();
            }
            while ((component == null) && (transform != null))
            {
                transform = transform.parent;
                if (transform != null)
                {
                    component = transform.gameObject.GetComponent<Hook>();
                }
            }
            return ((component != null) && (component.CurrentMode == HookMode.Going));
        }

        private void OnCollisionEnter(Collision collision)
        {
            this.OnCollisionOrTrigger(collision.gameObject.layer, this.IsHookAndIsGoing(collision.gameObject));
        }

        /// <summary>
        /// Any layer other than the three listed is ignored. A press while the lever is moving or
        /// waiting is also ignored, because only the Yellow and Red rest states start a swing.
        /// </summary>
        private void OnCollisionOrTrigger(int otherLayer, bool hookGoing)
        {
            switch (otherLayer)
            {
                case 10:
                case 13:
                case 12:
                    if (this.mCurrentState == eColoredLeverStates.Yellow)
                    {
                        this.SwitchState(eColoredLeverStates.GoingToRed, true);
                        SoundManager.PlayColoredSwitchPressed(base.transform.position);
                    }
                    else if (this.mCurrentState == eColoredLeverStates.Red)
                    {
                        this.SwitchState(eColoredLeverStates.GoingToYellow, true);
                        SoundManager.PlayColoredSwitchPressed(base.transform.position);
                    }
                    break;
            }
        }

        private void OnTriggerEnter(Collider collider)
        {
            this.OnCollisionOrTrigger(collider.gameObject.layer, this.IsHookAndIsGoing(collider.gameObject));
        }

        /// <summary>
        /// Applies newState only when it is the next link in the chain Yellow, GoingToRed,
        /// WaitingPostGoingToRedGap, Red, GoingToYellow, WaitingPostGoingToYellowGap, Yellow; any
        /// other request leaves the state unchanged. The timed links reset mElapsed and set the
        /// duration Update waits for, and the final links set CurrentColor and the sprite.
        /// </summary>
        public void SwitchState(eColoredLeverStates newState, bool callStateChangedCallback = true)
        {
            if ((this.mCurrentState == eColoredLeverStates.Yellow) && (newState == eColoredLeverStates.GoingToRed))
            {
                this.mCurrentState = newState;
                this.mCurrentTargetTime = ACTIVATING_TIME;
                // Going to red, the swing is RED_ANGLE - YELLOW_ANGLE = -60 - 60 = -120 degrees,
                // spread by Update over 0.15 seconds.
                this.mCurrentAngleDisplacement = RED_ANGLE - YELLOW_ANGLE;
                this.mElapsed = 0f;
            }
            else if ((this.mCurrentState == eColoredLeverStates.GoingToRed) && (newState == eColoredLeverStates.WaitingPostGoingToRedGap))
            {
                this.mCurrentState = newState;
                // The angle displacement is left as it is, because Update does not rotate during
                // the gap.
                this.mCurrentTargetTime = POST_ACTIVATION_GAP_TIME;
                this.mElapsed = 0f;
            }
            else if ((this.mCurrentState == eColoredLeverStates.WaitingPostGoingToRedGap) && (newState == eColoredLeverStates.Red))
            {
                this.mCurrentState = newState;
                this.CurrentColor = eColoredGateColors.Red;
                this.mSpriteRenderer.sprite = this.RedLeverSprite;
            }
            else if ((this.mCurrentState == eColoredLeverStates.Red) && (newState == eColoredLeverStates.GoingToYellow))
            {
                this.mCurrentState = newState;
                this.mCurrentTargetTime = ACTIVATING_TIME;
                this.mCurrentAngleDisplacement = YELLOW_ANGLE - RED_ANGLE;
                this.mElapsed = 0f;
            }
            else if ((this.mCurrentState == eColoredLeverStates.GoingToYellow) && (newState == eColoredLeverStates.WaitingPostGoingToYellowGap))
            {
                this.mCurrentState = newState;
                this.mCurrentTargetTime = POST_ACTIVATION_GAP_TIME;
                this.mElapsed = 0f;
            }
            else if ((this.mCurrentState == eColoredLeverStates.WaitingPostGoingToYellowGap) && (newState == eColoredLeverStates.Yellow))
            {
                this.mCurrentState = newState;
                this.CurrentColor = eColoredGateColors.Yellow;
                this.mSpriteRenderer.sprite = this.YellowLeverSprite;
            }
            // The event carries the requested state even when no branch above matched, so
            // subscribers can receive a state the lever did not actually enter.
            if (callStateChangedCallback)
            {
                this.StateChanged(this, new StateChangedEventArgs(newState));
            }
        }

        /// <summary>
        /// Advances whichever timed state is current; the rest states Yellow and Red do nothing
        /// here and wait for a collision.
        /// </summary>
        private void Update()
        {
            switch (this.mCurrentState)
            {
                case eColoredLeverStates.GoingToRed:
                    // Rotates at a constant rate of displacement over duration, -120 / 0.15 = -800
                    // degrees per second; with a frame delta of 0.02 seconds that is a 16 degree
                    // step.
                    this._rotatableLever.transform.Rotate(0f, 0f, this.mCurrentAngleDisplacement / this.mCurrentTargetTime * Time.deltaTime);
                    this.mElapsed += Time.deltaTime;
                    // The step ends once Compare against the target, with a 0.001 tolerance, is
                    // non-negative. The last frame can overshoot, so the next line snaps the lever
                    // to the exact rest angle.
                    if (this.mElapsed.Compare(this.mCurrentTargetTime, 0.001f) >= 0)
                    {
                        // Sets the absolute angle, removing any drift built up by the per-frame
                        // relative rotations.
                        this._rotatableLever.transform.rotation = Quaternion.Euler(0f, 0f, RED_ANGLE);
                        this.SwitchState(eColoredLeverStates.WaitingPostGoingToRedGap, true);
                    }
                    break;

                case eColoredLeverStates.WaitingPostGoingToRedGap:
                    // Only time passes during the gap; the lever already sits at its final angle.
                    this.mElapsed += Time.deltaTime;
                    if (this.mElapsed.Compare(this.mCurrentTargetTime, 0.001f) >= 0)
                    {
                        this.SwitchState(eColoredLeverStates.Red, true);
                    }
                    break;

                case eColoredLeverStates.GoingToYellow:
                    // Same rate as the red swing with the opposite sign, +800 degrees per second.
                    this._rotatableLever.transform.Rotate(0f, 0f, this.mCurrentAngleDisplacement / this.mCurrentTargetTime * Time.deltaTime);
                    this.mElapsed += Time.deltaTime;
                    if (this.mElapsed.Compare(this.mCurrentTargetTime, 0.001f) >= 0)
                    {
                        // Snaps to exactly YELLOW_ANGLE, for the same reason as in the red swing.
                        this._rotatableLever.transform.rotation = Quaternion.Euler(0f, 0f, YELLOW_ANGLE);
                        this.SwitchState(eColoredLeverStates.WaitingPostGoingToYellowGap, true);
                    }
                    break;

                case eColoredLeverStates.WaitingPostGoingToYellowGap:
                    this.mElapsed += Time.deltaTime;
                    if (this.mElapsed.Compare(this.mCurrentTargetTime, 0.001f) >= 0)
                    {
                        this.SwitchState(eColoredLeverStates.Yellow, true);
                    }
                    break;
            }
        }

        /// <summary>
        /// Private wrapper over _currentState, used by every state check and change in this class.
        /// </summary>
        eColoredLeverStates mCurrentState
        {
            get
            {
                return this._currentState;
            }
            set
            {
                this._currentState = value;
            }
        }

        /// <summary>
        /// Changed only by SwitchState on reaching the final Red or Yellow state, so it keeps the
        /// old color during the whole swing and the gap.
        /// </summary>
        public RedYellowSwitch.eColoredGateColors CurrentColor
        {
            get
            {
                return this._currentColor;
            }
            private set
            {
                this._currentColor = value;
            }
        }

        /// <summary>
        /// Fills GATE_COLOR_TO_BOOL_CONVERSION once, before the type is first used.
        /// </summary>
        static RedYellowSwitch()
        {
            Dictionary<eColoredGateColors, bool> dictionary = new Dictionary<eColoredGateColors, bool>();
            dictionary.Add(eColoredGateColors.Yellow, true);
            dictionary.Add(eColoredGateColors.Red, false);
            GATE_COLOR_TO_BOOL_CONVERSION = dictionary;
        }

        /// <summary>
        /// Payload of StateChanged, holding the state that was passed to SwitchState.
        /// </summary>
        public class StateChangedEventArgs : EventArgs
        {
            public StateChangedEventArgs(RedYellowSwitch.eColoredLeverStates newState)
            {
                this.NewState = newState;
            }

            public RedYellowSwitch.eColoredLeverStates NewState { get; private set; }
        }

        public enum eColoredGateColors
        {
            Yellow,
            Red
        }

        public enum eColoredLeverStates
        {
            Uninitialized,
            Yellow,
            GoingToYellow,
            WaitingPostGoingToYellowGap,
            Red,
            GoingToRed,
            WaitingPostGoingToRedGap
        }
    }
}
