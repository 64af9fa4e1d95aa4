/*
 * Drives a normal level from load to exit. Awake reads the level identity from the active scene's
 * name and records it as last played. It also spawns the main character, hooks every Totem found,
 * and prepares a hidden intro view. Start places the character at the current spawn point and
 * picks the music. It then sets up the first-level tutorial and pushes the intro view. Destroying
 * every totem beats the level and unlocks the next one. When a totem's destroy animation ends
 * after that, the end celebration is scheduled; it then loads the next scene, with or without a
 * white fade. Subclasses change the ending through the virtual scene and unlock methods.
 */
using peldador.Skyfish.AreaManagement;
using peldador.Skyfish.Characters;
using peldador.Skyfish.Controllers;
using peldador.Skyfish.GamingSocialNetwork;
using peldador.Skyfish.Objects;
using peldador.Skyfish.Views;
using peldador.Skyfish.Views.LayerSystemViews;
using peldador.Utils;
using peldador.Utils.LayerSystem;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace peldador.Skyfish.LevelManagement
{
    public class Level : MonoBehaviour
    {
        /// <summary>
        /// Receives the destroyed count so far and the total counted in Awake.
        /// </summary>
        public delegate void TotemDestroyedHandler(int numberOfDestroyedTotems, int numberOfTotems);

        private const string PREFAB_PATH = "Prefabs/MainCharacter";

        public event TotemDestroyedHandler TotemDestroyed;

        private int _mNumberOfDestroyedTotems;
        /// <summary>
        /// Taken once in Awake from FindObjectsOfType, so it only counts totems present then.
        /// </summary>
        private int _mNumberOfTotems;
        private LevelIdentification _mLevelIdentification;

        private MainCharacter mMainCharacter;
        /// <summary>
        /// Non-null once the end celebration has been scheduled. This stops a second scheduling and
        /// lets OnDestroy cancel the pending scene change.
        /// </summary>
        private SchedulePayload mCommemorationEndSchedulePayload;
        /// <summary>
        /// Stores TryBeatLevel's result, which is true only the first time this level is beaten; it
        /// later decides whether the white fade is shown.
        /// </summary>
        private bool mHasBeatenThisLevel;
        /// <summary>
        /// Set by any DamageTook event from the main character. TryBeatLevel only registers an
        /// unharmed finish while this is still false.
        /// </summary>
        private bool mCharacterTookDamage;
        private LevelIntroView mLevelIntroView;
        private RewiredController mRewiredController;

        public int NumberOfDestroyedTotems
        {
            get
            {
                return _mNumberOfDestroyedTotems;
            }
        }

        public int NumberOfTotems
        {
            get
            {
                return _mNumberOfTotems;
            }
        }

        protected LevelIdentification LevelIdentification
        {
            get
            {
                return _mLevelIdentification;
            }
        }

        protected virtual void Awake()
        {
            // A scene name such as "2_3" yields campaign 2, level 3. A name without that pattern
            // yields null.
            _mLevelIdentification = LevelNameManager.GetLevelIdentificationFromSceneName(SceneManager.GetActiveScene().name);
            SaveManager.SetLastPlayedLevel(LevelIdentification);

            mMainCharacter = Instantiate(Resources.Load<MainCharacter>(PREFAB_PATH));
            mMainCharacter.DamageTook += OnDamageTook;
            mCharacterTookDamage = false;

            // Each totem is hooked here before it can be destroyed. The total is taken from the
            // same array, so the counter and the total describe the same set of totems.
            Totem[] allTotems = FindObjectsOfType<Totem>();
            foreach (Totem totem in allTotems)
            {
                totem.Destroyed += OnTotemDestroyed;
                totem.DestroyedAnimationEnded += OnTotemDestroyedAnimationEnded;
            }
            _mNumberOfDestroyedTotems = 0;
            _mNumberOfTotems = allTotems.Length;

            mLevelIntroView = ViewLoader.Instance.LoadView(ViewsNames.LevelIntroView).GetComponent<LevelIntroView>();
            mLevelIntroView.Closed += OnLevelIntroViewClosed;
            mLevelIntroView.ClosedAnimationEnded += OnLevelIntroViewClosedAnimationEnded;
            // Kept inactive until Start activates it and adds it as a layer.
            mLevelIntroView.gameObject.SetActive(false);

            mRewiredController = ControllerManager.GetController<RewiredController>();
        }

        private void OnDamageTook(Character character)
        {
            mCharacterTookDamage = true;
        }

        private void OnTotemDestroyed(Totem totem)
        {
            // Unsubscribing makes each totem count once, even if it raises Destroyed again. With 3
            // totems, the third call reaches 3 == 3 and ends the level.
            totem.Destroyed -= OnTotemDestroyed;
            ++_mNumberOfDestroyedTotems;

            if (TotemDestroyed != null)
            {
                TotemDestroyed(_mNumberOfDestroyedTotems, _mNumberOfTotems);
            }

            if (_mNumberOfDestroyedTotems == _mNumberOfTotems)
            {
                OnScreenController.Hide();
                mHasBeatenThisLevel = TryBeatLevel();
                TryUnlockNextLevel();
            }
        }

        private void OnTotemDestroyedAnimationEnded(Totem totem)
        {
            // This waits for a destroy animation to finish after all totems are gone. The payload
            // check means that, when several animations end afterwards, only the first one starts
            // the celebration.
            if (_mNumberOfDestroyedTotems == _mNumberOfTotems && mCommemorationEndSchedulePayload == null)
            {
                CommemorateLevelEnd(mHasBeatenThisLevel, true);
            }
        }

        private void OnFadeEnded()
        {
            GoToNextScene(true);
        }

        private void OnDestroy()
        {
            // Stopping the scheduled payload keeps a scene change from firing after this level has
            // been torn down.
            OnScreenController.Remove();
            if (mCommemorationEndSchedulePayload != null)
            {
                mCommemorationEndSchedulePayload.Stop();
            }
        }

        private void Update()
        {
            // PAUSE or Escape opens the pause view while no other view is up and no view took the
            // input this frame (an Escape that closed one); it goes once closed.
            if ((mRewiredController.IsMakingCommandDown(CommandTags.PAUSE) || Input.GetKeyDown(KeyCode.Escape)) && LayerManager.Instance.GetCurrentTopLayer() == null && !LayerManager.Instance.IsInputTakenThisFrame)
            {
                PauseView pauseView = ViewLoader.Instance.LoadView(ViewsNames.PauseView).GetComponent<PauseView>();
                // Each pause view destroys its own GameObject once fully removed, so every press
                // loads a fresh one.
                pauseView.RemovedTotally += view => Destroy(view.gameObject);
                LayerManager.Instance.AddLayerOnTop(pauseView.gameObject);
            }
        }

        protected virtual void Start()
        {
            AreaManager areaManager = FindObjectOfType<AreaManager>();
            // The area's current spawn point must be initialized before CurrentArea and its spawn
            // point are read below.
            areaManager.InitializeInCurrentSpawnPoint();

            Area currentArea = areaManager.CurrentArea;
            SimpleSpawnPoint currentSpawnPoint = currentArea.GetCurrentSpawnPoint();

            Vector3 spawnPositionInCurrentArea = currentSpawnPoint.NormalizePosition(currentArea);
            mMainCharacter.transform.position = spawnPositionInCurrentArea;

            // Levels with at least one totem play that level's background music; levels without
            // any play the ambient track.
            if (_mNumberOfTotems != 0)
            {
                SoundManager.PlayLevelBGM(LevelIdentification.LevelId);
            }
            else
            {
                SoundManager.PlayAmbient();
            }

            // The tutorial setup runs only for campaign 1, level 1 started without a checkpoint:
            // it hides the attack and cast buttons and enables the movement tutorial.
            if (LevelIdentification != null && LevelIdentification.LevelId == 1 && LevelIdentification.CampaignId == 1)
            {
                if (!LoadingManager.Checkpoint.HasValue)
                {
                    OnScreenController.SetAttackButtonActivation(false, false);
                    OnScreenController.SetCastButtonActivation(false, false);
                    OnScreenController.SetMovementTutorialActivation(true);
                }
            }

            mLevelIntroView.gameObject.SetActive(true);
            // The level identity is passed as the layer's data. Closing the view creates the
            // on-screen controller in OnLevelIntroViewClosed.
            LayerManager.Instance.AddLayerOnTop(mLevelIntroView.gameObject, true, LevelIdentification);
        }

        protected virtual LevelIdentification GetNextLevelToUnlock()
        {
            // Level 2_3, for example, unlocks 2_4. BossfightLevel and TestBossfightLevel override
            // this for their own rules.
            return new LevelIdentification(LevelIdentification.CampaignId, LevelIdentification.LevelId + 1);
        }

        protected virtual void OnLevelIntroViewClosed(LevelIntroView levelIntroView)
        {
            OnScreenController.Create();
        }

        protected virtual string GetNextScene()
        {
            // Campaign 2 returns to the scene "LevelSelect_2".
            string sceneToGo = LevelNameManager.GetLevelSelectSceneName(LevelIdentification);
            return sceneToGo;
        }

        protected virtual object GetNextSceneParameters()
        {
            return null;
        }

        private void OnLevelIntroViewClosedAnimationEnded(LevelIntroView levelIntroView)
        {
            mLevelIntroView = null;
        }

        /// <summary>
        /// The unharmed finish is registered on every clean clear, not only the first. The return
        /// value is true only when the level was not beaten before.
        /// </summary>
        protected bool TryBeatLevel()
        {
            if (!mCharacterTookDamage)
            {
                UnharmedLevelFinishAccounter.TryRegisterLevel(LevelIdentification);
            }

            return LevelUnlockManager.BeatLevel(_mLevelIdentification);
        }

        protected void TryUnlockNextLevel()
        {
            LevelIdentification levelIdentification = GetNextLevelToUnlock();
            if (levelIdentification != null)
            {
                LevelUnlockManager.UnlockLevel(levelIdentification);
            }
        }

        /// <summary>
        /// Plays the main character's end animation. The scene change is scheduled after the
        /// configuration's LevelFinishedAnimationTime. At that point a first-time beat that allows
        /// the fade shows a white fade, and its end loads the next scene with the white loading
        /// view. Every other case loads the next scene directly.
        /// </summary>
        protected void CommemorateLevelEnd(bool hasBeatenThisLevelNow, bool showWhiteFade)
        {
            MainCharacter.Instance.CommemorateLevelEnd();
            mCommemorationEndSchedulePayload = GameTimeScheduler.Schedule(GameTimeScheduler.ScheduleType.Normal, () =>
            {
                if (hasBeatenThisLevelNow && showWhiteFade)
                {
                    ShowWhiteFade();
                }
                else
                {
                    GoToNextScene(false);
                }
            }, 1, MainCharacter.Instance.Configuration.LevelFinishedAnimationTime);
        }

        protected void ShowWhiteFade()
        {
            WhiteFadeView whiteFadeView = WhiteFadeView.CreateAndShow(WhiteFadeView.Mode.FadeIn);
            whiteFadeView.FadeEnded += OnFadeEnded;
        }

        protected void GoToNextScene(bool withWhiteLoading)
        {
            string sceneToGo = GetNextScene();
            object sceneParametrs = GetNextSceneParameters();

            if (withWhiteLoading)
            {
                // Loads through the "WhiteLoadingView" alias, so the loading screen continues the
                // white fade shown just before.
                LoadingManager.LoadAnotherSceneWithAlias("WhiteLoadingView", sceneToGo, null, sceneParametrs);
            }
            else
            {
                LoadingManager.LoadAnotherScene(sceneToGo, null, sceneParametrs);
            }
        }
    }
}
