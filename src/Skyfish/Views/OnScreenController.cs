/*
 * Static front for one on-screen control overlay built from a Resources prefab. It holds attack
 * and cast buttons plus movement, hook and attack tutorials for each input type. Create
 * instantiates it, caches its buttons and reads the joystick and touch-movement settings once,
 * then replays the activation flags kept in static fields, so setters called before Create still
 * take effect. Tutorial setters pick remote, gamepad, mouse or touch visuals in that order of
 * priority. Show and Hide toggle the object and raise VisibilityChanged; Remove destroys it and
 * resets state.
 */
using System;
using peldador.Skyfish.Controllers;
using peldador.Utils;
using peldador.Utils.Animations;
using peldador.Utils.LayerSystem;
using peldador.Utils.Pause;
using UnityEngine;

namespace peldador.Skyfish.Views
{
    public class OnScreenController : MonoBehaviour
    {
        public delegate void VisibilityChangedHandler(bool isShowing);
        public static event VisibilityChangedHandler VisibilityChanged;

        private const string PREFAB_PATH = "Controllers/Controller";

        private static OnScreenController sController;
        /// <summary>
        /// Requested states survive while no controller exists. Create reapplies them, and Remove
        /// resets only the attack and cast flags to true.
        /// </summary>
        private static bool sAttackButtonActivation = true;
        private static bool sCastButtonActivation = true;
        private static bool sMovementTutorialActivation = false;

        /// <summary>
        /// Shared scale keyframes: from zero to 1.5 by 0.3, held until 0.35, settling to 1 at 0.5.
        /// </summary>
        private static GameobjectAbsoluteScaleAnimation btnAppearAnim = new GameobjectAbsoluteScaleAnimation(
            new[] {0f, 0.3f, 0.35f, 0.5f}, 
            new ValueType[] {Vector3.zero, Vector3.one * 1.5f, Vector3.one * 1.5f, Vector3.one},
            Vector3.zero, false);

        [SerializeField]
        private GameObject _moveTutorialHand;

        [SerializeField]
        private GameObject _moveTutorialText;
        
        [SerializeField]
        private GameObject _hookGamepadTutorialObj;

        [SerializeField]
        private GameObject _attackGamepadTutorialObj;

        [SerializeField]
        private GameObject _hookSiriRemoteTutorialObj;

        [SerializeField]
        private GameObject _attackSiriRemoteTutorialObj;

        [SerializeField]
        private GameObject _mouseHookTutorial;

        [SerializeField]
        private GameObject _mouseAttackTutorial;

        private AttackButton mAttackButton;
        private CastButton mCastButton;

        private static bool _sIsShowing;
        private RewiredController mRewiredController;
        private bool mHasJoystickAssigned;
        private bool mHasOnlyAppleTVJoystickAssigned;
        private TouchMovementControllerTypes mCurrentTouchControllerType;

        public static bool IsShowing { get { return _sIsShowing; } }

        public static void Create()
        {
            _sIsShowing = true;
            sController = Build();
            
            sController.mAttackButton = sController.GetComponentInChildren<AttackButton>(true);
            sController.mCastButton = sController.GetComponentInChildren<CastButton>(true);
            sController.mRewiredController = ControllerManager.GetController<RewiredController>();
            sController.mHasJoystickAssigned = sController.mRewiredController.HasJoystickAssigned;
            sController.mHasOnlyAppleTVJoystickAssigned = sController.mRewiredController.HasOnlyAppleTVJoystickAssigned;
            // Joystick and touch-type values are sampled only here, so a controller connected
            // later is not seen until the next Create.
            sController.mCurrentTouchControllerType = SaveManager.GetCurrentTouchMovementControllerType();

            SetAttackButtonActivation(sAttackButtonActivation);
            SetCastButtonActivation(sCastButtonActivation);
            SetMovementTutorialActivation(sMovementTutorialActivation);
        }

        public static void SetMovementTutorialActivation(bool value)
        {
            sMovementTutorialActivation = value;
            if (sController != null)
            {
                // Hand and text react only when there is no joystick and the touch movement type
                // is Free; otherwise the flag is stored but nothing changes on screen.
                if (!sController.mHasJoystickAssigned && sController.mCurrentTouchControllerType == TouchMovementControllerTypes.Free)
                {
                    sController._moveTutorialHand.SetActive(value);
                    sController._moveTutorialText.SetActive(value);
                }
            }
        }

        public static void SetAttackTutorialActivation(bool value)
        {
            // Needs Create first, since sController is read without a null check. The first
            // matching input wins: Apple TV joystick only, then any joystick, then a mouse. With
            // none of these, true shows the attack button with its appear animation and false
            // hides the button's tutorial animator.
            if (sController.mHasOnlyAppleTVJoystickAssigned)
                sController._attackSiriRemoteTutorialObj.SetActive(value);
            else if (sController.mHasJoystickAssigned)
                sController._attackGamepadTutorialObj.SetActive(value);
            else if (Input.mousePresent)
                sController._mouseAttackTutorial.SetActive(value);
            else if (value)
                SetAttackButtonActivation(value, true);
            else if (!value)
                StopAttackButtonTutorialAnim();
        }

        public static void SetAttackButtonActivation(bool value, bool animate = false)
        {
            sAttackButtonActivation = value;
            if (sController != null)
            {
                sController.mAttackButton.gameObject.SetActive(value);
                
                // The appear animation scales the whole attack button. The tutorial Animator is
                // found even while inactive and is then switched on.
                if (value && animate)
                {
                    CodeAnimationManager.Instance.ActivateAnimation(btnAppearAnim, new object[]{sController.mAttackButton.gameObject}, false, 1);
                    Animator anim = sController.mAttackButton.GetComponentInChildren<Animator>(true);
                    anim.gameObject.SetActive(true);
                }
            }
        }

        public static void SetHookTutorialActivation(bool value)
        {
            // Uses the same priority as the attack tutorial, but the touch fallback shows and
            // animates the cast button or stops its tutorial animator.
            if (sController.mHasOnlyAppleTVJoystickAssigned)
                sController._hookSiriRemoteTutorialObj.SetActive(value);
            else if (sController.mHasJoystickAssigned)
                sController._hookGamepadTutorialObj.SetActive(value);
            else if (Input.mousePresent)
                sController._mouseHookTutorial.SetActive(value);
            else if (value)
                SetCastButtonActivation(value, true);
            else if (!value)
                StopCastButtonTutorialAnim();
        }

        public static void SetCastButtonActivation(bool value, bool animate = false)
        {
            sCastButtonActivation = value;
            if (sController != null)
            {
                sController.mCastButton.gameObject.SetActive(value);
                
                if (value && animate)
                {
                    // Unlike the attack button, the appear animation is applied to each child
                    // transform that GetChildren returns, not to the button root.
                    CodeAnimationManager.Instance.ActivateAnimation(btnAppearAnim, 
                        sController.mCastButton.transform.GetChildren().Select(tranf => tranf.gameObject).ToArray(), 
                        false, 1);
                    Animator anim = sController.mCastButton.GetComponentInChildren<Animator>(true);
                    anim.gameObject.SetActive(true);
                }
            }
        }

        public static void StopCastButtonTutorialAnim()
        {
            if (sController != null)
            {
                // Without the include-inactive flag this finds only an Animator on an active
                // object, which is the one the activation path switched on.
                Animator anim = sController.mCastButton.GetComponentInChildren<Animator>();
                anim.gameObject.SetActive(false);
            }
        }

        public static void StopAttackButtonTutorialAnim()
        {
            if (sController != null)
            {
                Animator anim = sController.mAttackButton.GetComponentInChildren<Animator>();
                anim.gameObject.SetActive(false);
            }
        }

        public static void Remove()
        {
            // Unity's bool conversion is false for null or destroyed objects, so calling Remove
            // with no controller does nothing.
            if (sController && sController.gameObject != null)
            {
                Destroy(sController.gameObject);
                sController = null;

                sAttackButtonActivation = sCastButtonActivation = true;
                _sIsShowing = false;
            }
        }

        public static void Show()
        {
            if (!IsShowing)
            {
                _sIsShowing = true;
                // Assumes a built controller. The flag check means repeated Show calls raise
                // VisibilityChanged only once.
                if (VisibilityChanged != null)
                    VisibilityChanged(true);
                sController.gameObject.SetActive(true);
            }
        }

        public static void Hide()
        {
            if (IsShowing)
            {
                _sIsShowing = false;
                if (VisibilityChanged != null)
                    VisibilityChanged(false);
                sController.gameObject.SetActive(false);
            }
        }

        private static OnScreenController Build()
        {
            // Loads the prefab from Resources on each call and clones it; the caller keeps the
            // only static reference.
            OnScreenController controller = Instantiate(Resources.Load<OnScreenController>(PREFAB_PATH));
            return controller;
        }
    }
}
