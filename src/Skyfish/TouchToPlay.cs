/*
 * Input receiver that blinks a play prompt and waits for the first press from touch, generic
 * controller input, any key or escape. On that press it plays a sound and schedules loading of the
 * level select. OnStart picks which prompt object stays visible, starts the blink on that prompt's
 * text mesh and registers this receiver on top of the layer stack. Every input path funnels into
 * OnPressButton, whose flag makes the transition happen once.
 */
using System;
using peldador.Skyfish.Controllers;
using peldador.Skyfish.GamingSocialNetwork;
using peldador.Skyfish.Views.Loading;
using peldador.tk2d;
using peldador.tk2d.Animations;
using peldador.Utils;
using peldador.Utils.LayerSystem;
using UnityEngine;

namespace peldador.Skyfish {
	public class TouchToPlay : IInputReceivable {
        [SerializeField]
        private GameObject _touchToPlayObj;
        [SerializeField]
        private GameObject _pressAnyBtnToPlayObj;

        private tk2dTextMesh mTextMesh;
        private bool mAlreadyPressedBtn;

        /// <summary>
        /// Keyframes pair each timestamp with an alpha: 0.2 at 0, 1 at 0.7, still 1 at 1.0, and
        /// back to 0.2 at 1.7.
        /// </summary>
        Tk2dTextAlphaAnimation textSlowBlinkAnim = new Tk2dTextAlphaAnimation(new float[]{0f, 0.7f, 1.0f, 1.7f}, new ValueType[]{0.2f, 1f, 1f, 0.2f}, 0.2f, true);

			public override void OnStart () {
            SoundManager.PlayAmbient();
            // Devices without touch show the any-button prompt. Touch devices show the touch
            // prompt unless a joystick is assigned.
            if (!Input.touchSupported)
            {
                _touchToPlayObj.SetActive(false);
                mTextMesh = _pressAnyBtnToPlayObj.GetComponent<tk2dTextMesh>();
            }
            else if (!ControllerManager.GetController<RewiredController>().HasJoystickAssigned)
            {
                _pressAnyBtnToPlayObj.SetActive(false);
                mTextMesh = _touchToPlayObj.GetComponent<tk2dTextMesh>();
            }
            else
            {
                _touchToPlayObj.SetActive(false);
                mTextMesh = _pressAnyBtnToPlayObj.GetComponent<tk2dTextMesh>();
            }
            CodeAnimationManager.Instance.ActivateAnimation(textSlowBlinkAnim, new object[]{mTextMesh}, false,  1);
            LayerManager.Instance.RegisterInputReceivableOnTop(this);
            GamingSocialNetwork.SocialNetwork.Authenticate();
			}
			
			public override bool OnTouch (Vector3 screenPosition, InputManager.TouchPhases touchPhase, int fingerId) {
                if (touchPhase == InputManager.TouchPhases.Began)
				    OnPressButton();
				return true;
			}
			
			public override bool OnTestGenericInput () {
                if (ControllerManager.TestAnyCommandUp())
                    OnPressButton();
				return true;
			}
			
			private void Update () {
                if (Input.anyKeyDown)
                    OnPressButton();
			}

        /// <summary>
        /// Runs once: the flag stops later presses from replaying the sound or scheduling a second
        /// load.
        /// </summary>
        private void OnPressButton()
        {
            if (!mAlreadyPressedBtn)
            {
                mAlreadyPressedBtn = true;

                SoundManager.PlayLevelSelectLevelSelected();

                LayerManager.Instance.UnregisterInputReceivable(this);
                textSlowBlinkAnim.SetSpeed(5f);
                GameTimeScheduler.Schedule(GameTimeScheduler.ScheduleType.Normal, () => LoadingManagerAdditions.LoadLevelSelect(), 1u, 1.7f);
            }
        }

			public override bool OnEscapeKeyDown () {
                OnPressButton();
				return true;
			}

		}
}
