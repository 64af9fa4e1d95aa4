/*
 * Runs a settings layer. Awake binds each button's press and release handlers by object name,
 * builds a VolumeControl over the two sliders, and picks the first selected item based on whether
 * a joystick is assigned. Touch and generic input pass through the volume control before the base
 * container handles them, while BACK, PAUSE or escape remove the layer. Each time the layer opens,
 * OnLayerEffectStarted lays out the controls and refreshes the control-scheme icon, and the
 * control button cycles the saved touch movement type.
 */
namespace peldador.Skyfish.Views.LayerSystemViews
{
    using peldador.Skyfish.Controllers;
    using peldador.Skyfish.GamingSocialNetwork;
    using peldador.tk2d;
    using peldador.Utils;
    using peldador.Utils.LayerSystem;
    using System;
    using UnityEngine;

    public class SettingsView : SelectableItemContainerView
    {
        /// <summary>
        /// Each member's name, turned into a string, selects a group of positions in
        /// _multiplePositionsSetter when the layer opens.
        /// </summary>
        private enum Positions
        {
            WithoutJoystick,
            WithJoystick,
            WithJoystickOnAndroid
        }

        private const int ALONE_GAME_CENTER_BUTTON_Y = -32;

        [SerializeField]
        private GameObject _closeButton;

        [SerializeField]
        private GameObject _lorriTecButtonBackground;

        [SerializeField]
        private GameObject _lorriTecButton;

        [SerializeField]
        private GameObject _gameCenterButtonBackground;

        [SerializeField]
        private GameObject _gameCenterButton;

        [SerializeField]
        private Slider _soundEffectSlider;

        [SerializeField]
        private Slider _musicSlider;

        [SerializeField]
        private tk2dBaseSprite _soundEffectSprite;

        [SerializeField]
        private tk2dBaseSprite _musicSprite;

        [SerializeField]
        private GameObject _controlButtonBackground;

        [SerializeField]
        private GameObject _controlButton;

        [SerializeField]
        private GameObject _creditsButton;

        [SerializeField]
        private GameObject _cinematicButton;

        [SerializeField]
        private tk2dBaseSprite _controlSprite;

        [SerializeField]
        private GameObject _right;

        [SerializeField]
        private MultiplePositionsSetter _multiplePositionsSetter;

        [SerializeField]
        private GameObject _volumeControlsObj;

        [SerializeField]
        private GameObject _restorePurchasesObj;

        /// <summary>
        /// Created in Awake and used by the touch, generic input and OnStart callbacks, so none of
        /// them may run before Awake.
        /// </summary>
        private VolumeControl mVolumeControl;
        /// <summary>
        /// Consulted in Awake to decide whether selection starts on the volume sliders.
        /// </summary>
        private RewiredController mRewiredController;
        /// <summary>
        /// Indexed by the integer value of the touch schemes of TouchMovementControllerTypes;
        /// Gamepad (saved by LastInputOrigin) has no sprite of its own and wraps to the first.
        /// </summary>
        private readonly string[] JOYSTICK_SPRITES =
            new string[3] { "SettingsControl012", "SettingsControl01", "SettingsControl03" };

       
        public SettingsView()
        {
        }

        protected override void Awake()
        {
            base.Awake();

            // Each registration binds handlers by object name: the first runs on press, the second
            // on release. The close button does nothing on press.
            RegisterButtonAction(_closeButton.name,
                (go) => { },
                (go) =>
                {
                    this.Close();
                });

            RegisterButtonAction(_lorriTecButton.name,
             (gameobject) =>
             {
                 SoundManager.PlayGenericButtonDown();
             },
             (gameobject) =>
             {
                 Application.OpenURL("http://games-publisher.example/other-games");
                 SoundManager.PlayGenericButtonUp();
             }
             );

            RegisterButtonAction(_gameCenterButton.name,
                (gameobject) =>
                {
                    SoundManager.PlayGenericButtonDown();
                },
                (gameobject) =>
                {
                    SocialNetwork.ShowAchievementsDialog();
                    SoundManager.PlayGenericButtonUp();
                }
                );

            RegisterButtonAction(_controlButton.name,
               (gameobject) =>
               {
                   SoundManager.PlayGenericButtonDown();
               },
               (gameobject) =>
               {
                   // Here the release sound plays before the action, while the other buttons act
                   // first and play the sound after.
                   SoundManager.PlayGenericButtonUp();
                   this.ChangeJoystickType();
               }
               );

            RegisterButtonAction(_creditsButton.name,
                (gameobject) =>
               {
                   SoundManager.PlayGenericButtonDown();
               },
               (gameobject) =>
               {
                   LoadingManager.LoadAnotherScene("Credits", null, null);
                   SoundManager.PlayGenericButtonUp();
               }
               );

            RegisterButtonAction(_cinematicButton.name,
                (gameobject) =>
                {
                    SoundManager.PlayGenericButtonDown();
                },
                (gameobject) =>
                {
                    // Unlike the Credits load, this one passes CutsceneType.Intro as its third
                    // argument.
                    LoadingManager.LoadAnotherScene("Cinematics", null, CutsceneType.Intro);
                    SoundManager.PlayGenericButtonUp();
                }
                );

            // Found by the literal name "RestoreBtn" rather than a serialized field, and its
            // release plays no button sound.
            RegisterButtonAction("RestoreBtn",
                (gameobject) =>
                {
                    SoundManager.PlayGenericButtonDown();
                },
                (gameobject) =>
                {
                    PurchaseManager.Instance.RestorePurchases();
                }
                );

            // 3 and 4 are the selectable indices of the sound effect and music sliders.
            // VolumeControl compares them with the container's current selection to decide which
            // slider LEFT and RIGHT move.
            mVolumeControl = new VolumeControl(
                _soundEffectSlider,
                _musicSlider,
                _soundEffectSprite,
                _musicSprite,
                3,
                4,
                this
            );

            mRewiredController = ControllerManager.GetController<RewiredController>();

            // The achievements button is hidden, and its input is turned off on every open,
            // whatever joystick state follows.
            _gameCenterButtonBackground.gameObject.SetActive(false);
            SetInputStateOnComponent(_gameCenterButton.name, false);

            // With a joystick, selection starts at index 3, the sound effect slider, so LEFT/RIGHT
            // adjust it at once. Otherwise the external-page button's background is moved to y =
            // -32, and that button's own index becomes the start.
            if (mRewiredController.HasJoystickAssigned)
            {
                this.StartingIndex = 3;
            }
            else
            {
                _lorriTecButtonBackground.transform.localPosition = new Vector3(
                    _lorriTecButtonBackground.transform.localPosition.x,
                    -32,
                    _lorriTecButtonBackground.transform.localPosition.z);

                this.StartingIndex =
                    _lorriTecButton.GetComponent<SelectableItem>().Index;
            }
        }

        public override void OnWillConfigureSelectableItems()
        {
            
        }

        /// <summary>
        /// Removes this layer's game object through the layer manager. The close button, escape,
        /// BACK and PAUSE all end here.
        /// </summary>
        private void Close()
        {
            LayerManager.Instance.RemoveLayer(gameObject, false, true);
        }


        /// <summary>
        /// Advances to the next touch scheme, wrapping after the last sprite back to 0, and
        /// persists it before refreshing the icon.
        /// </summary>
        private void ChangeJoystickType()
        {
            TouchMovementControllerTypes currentValue = SaveManager.GetCurrentTouchMovementControllerType();
            // With three sprites, a saved value of 0 becomes 1, 1 becomes 2 and 2 becomes 0, so
            // repeated presses cycle through the three touch schemes.
            int nextIntValue = ((int)currentValue + 1) % JOYSTICK_SPRITES.Length;

            SaveManager.SetCurrentTouchMovementControllerType((TouchMovementControllerTypes)nextIntValue);
            RefreshJoystickSprite();
        }

        private void RefreshJoystickSprite()
        {
            TouchMovementControllerTypes type = SaveManager.GetCurrentTouchMovementControllerType();
            // The modulo keeps the index inside the array for any non-negative value, so a value
            // of 3 maps to index 0.
            _controlSprite.SetSprite(JOYSTICK_SPRITES[(int)type % JOYSTICK_SPRITES.Length]);
        }


        /// <summary>
        /// Returns true after closing, reporting the key as handled.
        /// </summary>
        public override bool OnEscapeKeyDown()
        {
            Close();
            return true;
        }



        public override bool OnTouch(Vector3 screenPosition, InputManager.TouchPhases touchPhase, int fingerId)
        {
            // Both sliders see every touch first, and the return value comes only from the base
            // container.
            mVolumeControl.ParseOnTouch(screenPosition, touchPhase, fingerId);

            return base.OnTouch(screenPosition, touchPhase, fingerId);
        }

        public override bool OnTestGenericInput()
        {
            // Checked before anything else. A released BACK or PAUSE closes the layer and returns
            // early, so neither the sliders nor the base container process input that frame.
            if (ControllerManager.TestCommandUp("BACK") ||
                ControllerManager.TestCommandUp("PAUSE"))
            {
                this.OnEscapeKeyDown();
                return true;
            }

            // Runs before the base handler, so LEFT/RIGHT on a selected slider change its volume.
            mVolumeControl.ParseGenericInput();

            return base.OnTestGenericInput();
        }



        public override void OnStart()
        {
            // Loads the stored SoundManager volumes into the sliders, using the control created in
            // Awake.
            mVolumeControl.RefreshIndicators();
        }

        public override void OnLayerEffectStarted(bool removing)
        {
            base.OnLayerEffectStarted(removing);

            if (!removing)
            {
                SoundManager.PlaySettingsOpen();

                // The group is fixed to WithoutJoystick here. As a result, the control button's
                // input stays enabled and _right stays visible on each open.
                Positions positionIndex = Positions.WithoutJoystick;

                _multiplePositionsSetter.SetPositionsOfGroup(positionIndex.ToString());

                SetInputStateOnComponent(_controlButton.name, positionIndex == Positions.WithoutJoystick);
                _right.gameObject.SetActive(positionIndex == Positions.WithoutJoystick);

                // Refreshed on every open so the icon shows the touch scheme saved at that moment.
                RefreshJoystickSprite();
            }
            else
            {
                SoundManager.PlaySettingsClose();
            }
        }

        public override void OnLayerEffectFinished(bool removing)
        {
            base.OnLayerEffectFinished(removing);
        }
    }
}
