/*
 * Pauses gameplay behind a layer with resume, restart and quit-level buttons plus sound and music
 * volume controls. Physics is paused when the layer's adding effect starts and resumed when its
 * removal effect starts. Input first goes through the pause shortcuts, then to VolumeControl, then
 * to the selectable-item base class. Restart and quit leave by loading a scene, and resume removes
 * the layer.
 */
using peldador.Skyfish.Controllers;
using peldador.Skyfish.LevelManagement;
using peldador.tk2d;
using peldador.Utils;
using peldador.Utils.LayerSystem;
using peldador.Utils.Pause;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace peldador.Skyfish.Views.LayerSystemViews
{
    public class PauseView : SelectableItemContainerView
    {
        public delegate void PauseViewHandler(PauseView pauseView);

        /// <summary>
        /// Closed is raised when removal starts, and RemovedTotally when the removal effect has
        /// finished.
        /// </summary>
        public event PauseViewHandler Closed;
        public event PauseViewHandler RemovedTotally;

        [SerializeField]
        private GameObject _quitLevel;

        [SerializeField]
        private GameObject _restart;

        [SerializeField]
        private GameObject _resume;

        [SerializeField]
        private GameObject _audioOptions;

        [SerializeField]
        private GameObject _levelOptions;

        [SerializeField]
        private Slider _soundEffectSlider;

        [SerializeField]
        private Slider _musicSlider;

        [SerializeField]
        private tk2dBaseSprite _soundEffectSprite;

        [SerializeField]
        private tk2dBaseSprite _musicSprite;


        /// <summary>
        /// Created in Awake; OnStart, the input handlers and the touch handlers all call it.
        /// </summary>
        private VolumeControl mVolumeControl;

        public override void OnStart()
        {
            //Register Buttons
            RegisterButtonAction(_quitLevel.name, (gameobject) =>
            {
                SoundManager.PlayGenericButtonDown();
            }, (gameobject) =>
            {
                SoundManager.PlayGenericButtonUp();
                OnQuitClick();
            });

            RegisterButtonAction(_restart.name, (gameobject) =>
            {
                SoundManager.PlayGenericButtonDown();
            }, (gameobject) =>
            {
                SoundManager.PlayGenericButtonUp();
                OnRestartClick();
            });

            RegisterButtonAction(_resume.name, (gameobject) =>
            {
                SoundManager.PlayGenericButtonDown();
            }, (gameobject) =>
            {
                SoundManager.PlayGenericButtonUp();
                OnResumeClick();
            });

            // Indicators are refreshed once the layer starts, so sliders and sprites show the
            // current volumes.
            mVolumeControl.RefreshIndicators();
        }

        public override void OnLayerEffectStarted(bool removing)
        {
            // The base implementation runs first, before physics is paused or resumed.
            base.OnLayerEffectStarted(removing);

            if (removing)
            {
                // Resuming on removal is what undoes the pause set when the layer was added.
                // OnResumeClick therefore only needs to remove the layer.
                PhysicsPauseManager.Instance.Resume();

                if (Closed != null)
                {
                    Closed(this);
                }
            }
            else
            {
                PhysicsPauseManager.Instance.Pause();
            }

        }

        public override void OnLayerEffectFinished(bool removing)
        {
            base.OnLayerEffectFinished(removing);

            if (removing)
            {
                if (RemovedTotally != null)
                {
                    RemovedTotally(this);
                }
            }
        }

        public override bool OnEscapeKeyDown()
        {
            OnResumeClick();
            return true;
        }

        public override bool OnTestGenericInput()
        {
            // PAUSE toggles the menu closed, and BACK does the same. Both go through the escape
            // path to resume.
            if (ControllerManager.TestCommandUp(CommandTags.PAUSE) || ControllerManager.TestCommandUp(CommandTags.BACK))
            {
                OnEscapeKeyDown();
                return true;
            }

            // Volume input never ends handling, so the base class still sees the same input and
            // its result is returned.
            mVolumeControl.ParseGenericInput();

            return base.OnTestGenericInput();
        }

        public override bool OnTouch(Vector3 screenPosition, InputManager.TouchPhases touchPhase, int fingerId)
        {
            // VolumeControl sees every touch, but the return value comes from the base handler.
            mVolumeControl.ParseOnTouch(screenPosition, touchPhase, fingerId);
            return base.OnTouch(screenPosition, touchPhase, fingerId);
        }

        protected override void Awake()
        {
            base.Awake();

            // The containing view is passed in as the last argument.
            mVolumeControl = new VolumeControl(_soundEffectSlider, _musicSlider, _soundEffectSprite, _musicSprite, 0, 1, this);
        }

        private void OnQuitClick()
        {
            // The active scene's name is mapped back to its level identification, then to the
            // level-select scene for that level.
            LevelIdentification currentLevelInfo = LevelNameManager.GetLevelIdentificationFromSceneName(SceneManager.GetActiveScene().name);
            {
                string levelSelectName = LevelNameManager.GetLevelSelectSceneName(currentLevelInfo);
                LoadingManager.LoadAnotherScene(levelSelectName);
            }
        }

        private void OnRestartClick()
        {
            // Checkpoint is cleared before reloading the last loaded scene, so the restart is not
            // handed the stored checkpoint.
            LoadingManager.Checkpoint = null;
            LoadingManager.LoadAnotherScene(LoadingManager.LastLoadedScene);
        }

        private void OnResumeClick()
        {
            LayerManager.Instance.RemoveLayer(gameObject);
        }
    }
}
