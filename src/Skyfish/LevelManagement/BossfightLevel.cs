/*
 * Runs a scripted boss intro before the fight. The boss is frozen in Start. Entering the start
 * trigger hides the on-screen controls and moves a detached camera onto the boss, and on arrival
 * the boss plays its first presentation. When that ends, three things start together: the intro
 * view, the second presentation and a camera size animation. Each sets a flag as it finishes, and
 * the fight starts once all three are set. On the boss's death the level is marked beaten and the
 * next campaign is unlocked; when the dying animation ends, the level-end sequence runs.
 */
using peldador.Skyfish.CameraManagement;
using peldador.Skyfish.Characters;
using peldador.Skyfish.Characters.Bosses;
using peldador.Skyfish.Views;
using peldador.Skyfish.Views.LayerSystemViews;
using peldador.Utils;
using peldador.Utils.LayerSystem;
using System;
using UnityEngine;

namespace peldador.Skyfish.LevelManagement
{
    public class BossfightLevel : Level
    {
        private const float TIME_TO_FOCUS_CAMERA_IN_BOSS = 1.0f;
        private const float CAMERA_ZOOM_OUT_TIME = 1.0f;
        private const float BOSS_NAME_VIEW_APPEARANCE_TIME = 3.0f;

        [SerializeField]
        private BaseBoss _boss;
        [SerializeField]
        private BossTrigger _startTrigger;
        [SerializeField]
        private float _finalOrtographicSize = Constants.GENERIC_BOSS_FIGHT_CAMERA_ORTOGRAPHIC_SIZE;
        [SerializeField]
        private CustomCurve _cameraFocusCurve;

        private bool mZoomOutEnded;
        private bool mSecondPresentationEnded;
        private bool mIntroViewEnded;
        private bool _mHasBeatenThisLevelNow;

        protected bool HasBeatenThisLevelNow
        {
            get
            {
                return _mHasBeatenThisLevelNow;
            }
        }

        protected override void Awake()
        {
            base.Awake();
            _boss.FinishedFirstPresentation += OnFinishedFirstPresentation;
            _boss.FinishedSecondPresentation += OnFinishedSecondPresentation;
            _boss.FinishedDyingAnimation += OnFinishedDyingAnimation;
            _boss.Death += OnBossDeath;
            _startTrigger.Activated += OnStartTriggerActivated;
        }

        protected override void Start()
        {
            base.Start();
            GameCamera.Instance.OrtographicSize = Constants.NORMAL_CAMERA_ORTOGRAPHIC_SIZE;
            _boss.Freeze();
        }

        private void OnStartTriggerActivated(BossTrigger bossTrigger)
        {
            OnScreenController.Hide();
            GameCamera gameCamera = GameCamera.Instance;
            gameCamera.Detach();
            // The focus target is the boss position plus its CameraFocusOffset.
            // OnCameraArriveInBoss runs as the MoveTo callback once the
            // TIME_TO_FOCUS_CAMERA_IN_BOSS move has finished.
            Vector3 focusedPosition = gameCamera.GetFocusedPosition(_boss.transform.position + _boss.CameraFocusOffset, false);
            gameCamera.MoveTo(focusedPosition, TIME_TO_FOCUS_CAMERA_IN_BOSS, _cameraFocusCurve, OnCameraArriveInBoss);
        }

        private void OnCameraArriveInBoss()
        {
            _boss.PlayFirstPresentation();
        }

        private void OnFinishedFirstPresentation(BaseBoss boss)
        {
            // The flags are reset before the three steps start. Each completion handler then sets
            // its own flag and calls CheckSecondPartEnd, so the steps may finish in any order.
            mZoomOutEnded = false;
            mSecondPresentationEnded = false;
            mIntroViewEnded = false;

            BossFightIntroViewDatapack datapack = BossFightIntroViewDatapack.Create(_boss, BOSS_NAME_VIEW_APPEARANCE_TIME);
            BossFightIntroView introView = ViewLoader.Instance.LoadView(ViewsNames.BossFightIntroView).GetComponent<BossFightIntroView>();
            introView.Closed += OnBossFightIntroViewClosed;
            LayerManager.Instance.AddLayerOnTop(introView.gameObject, false, datapack, false, false);

            _boss.PlaySecondPresentation();
            // A single CAMERA_ZOOM_OUT_TIME step that uses GetCameraOrthoSize() as its value
            // alongside the normal size set in Start. Subclasses change the fight's camera size by
            // overriding GetCameraOrthoSize rather than this call.
            CameraOrtographicSizeAnimation zoomOutAnimation = new CameraOrtographicSizeAnimation(new float[] { CAMERA_ZOOM_OUT_TIME }, new ValueType[] { GetCameraOrthoSize() }, Constants.NORMAL_CAMERA_ORTOGRAPHIC_SIZE);
            zoomOutAnimation.AnimationEnded += OnZoomOutAnimationEnded;
            CodeAnimationManager.Instance.ActivateAnimation(zoomOutAnimation, new object[] { GameCamera.Instance.CameraBehaviour }, false, CAMERA_ZOOM_OUT_TIME);
        }

        protected virtual float GetCameraOrthoSize()
        {
            return _finalOrtographicSize;
        }

        private void OnZoomOutAnimationEnded(object sender, AbstractCodeAnimation.AnimationEndedEventArgs e)
        {
            mZoomOutEnded = true;
            CheckSecondPartEnd();
        }

        private void OnFinishedSecondPresentation(BaseBoss boss)
        {
            mSecondPresentationEnded = true;
            CheckSecondPartEnd();
        }

        private void OnBossFightIntroViewClosed(BossFightIntroView view)
        {
            mIntroViewEnded = true;
            CheckSecondPartEnd();
        }

        private void CheckSecondPartEnd()
        {
            // Only the last of the three completions gets through this check. It is the one that
            // restores the on-screen controls, re-attaches the camera and starts the fight.
            if (mZoomOutEnded && mSecondPresentationEnded && mIntroViewEnded)
            {
                OnScreenController.Show();
                GameCamera.Instance.Attach(false);
                StartFight();
            }
        }

        private void StartFight()
        {
            _boss.StartFight();
        }

        /// <summary>
        /// Reads the result that OnBossDeath stored and asks for the white fade. The fade is only
        /// shown when that result is true, meaning the level was beaten for the first time.
        /// </summary>
        protected virtual void OnFinishedDyingAnimation(BaseBoss boss)
        {
            CommemorateLevelEnd(_mHasBeatenThisLevelNow, true);
        }

        protected virtual void OnBossDeath(Character character)
        {
            // TryBeatLevel is true only on the first beat of this level; replays store false here.
            _mHasBeatenThisLevelNow = TryBeatLevel();
            TryUnlockNextLevel();
            OnScreenController.Hide();
        }

        protected override LevelIdentification GetNextLevelToUnlock()
        {
            // In campaign 2, for example, this unlocks level 1 of campaign 3. In the campaign at
            // LAST_CAMPAIGN_INDEX it returns null, and TryUnlockNextLevel then unlocks nothing.
            if (LevelIdentification.CampaignId < Constants.LAST_CAMPAIGN_INDEX)
            {
                return new LevelIdentification(LevelIdentification.CampaignId + 1, 1);
            }
            else
            {
                return null;
            }
        }
    }
}
