/*
 * Boots the game's global services once per process. The first Awake sets the screen and frame
 * rate, then creates input, pools, schedulers, layers, loading, sound, social, ads and purchase
 * systems in order. It applies a one-time settings change when the saved version differs, and
 * finally sends OnLoadingFinished to the other components on this GameObject. Later Awakes, such
 * as on reloading this scene, do nothing, so no second OnLoadingFinished is sent.
 */
using peldador.M2HLocalization;
using peldador.Skyfish.Controllers;
using peldador.Skyfish.GamingSocialNetwork;
using peldador.Skyfish.Inventory;
using static peldador.Skyfish.Persistence.PersistenceBridge;
using peldador.Skyfish.Views;
using peldador.Skyfish.Views.Loading;
using peldador.Utils;
using peldador.Utils.LayerSystem;
using peldador.Utils.Pause;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace peldador.Skyfish {
    /// <summary>
    /// Script que controla a cena de inicialização, a que mostra os logos empresariais.
    /// </summary>
    public class StartScript : MonoBehaviour {
        /// <summary>
        /// Compared with the last saved version; a mismatch runs the version-change step once and
        /// then stores this value.
        /// </summary>
        private static readonly string CURRENT_VERSION = "1.0.5";

        [SerializeField]
        private GameObject _pcSplash;
        /// <summary>
        /// Static, so it survives scene reloads and guards the whole boot.
        /// </summary>
        private static bool sIsInitialized = false;

        // Metodos de ciclo de vida do MonoBehaviour

        private void Awake() {
            if (!sIsInitialized) {

                // The splash object is destroyed only on the first boot; on later Awakes it is
                // left in place.
                if (_pcSplash != null) {
                    UnityEngine.Object.Destroy(_pcSplash);
                }

                sIsInitialized = true;

                Screen.sleepTimeout = SleepTimeout.NeverSleep;
                Application.targetFrameRate = 60;

                RewiredInitializer.Initialize();
                InventoryManager.Load(SavedInventory.Instance);
                LocalizationManager.LoadWithoutFallback<M2HLocalizationParser>();
                PoolInitializer.Initialize();
                ViewLoader.Initialize();
                GameTimeScheduler.Create();
                NextFrameScheduler.Create();
                CodeAnimationManager.Initialize();
                OverallPausableBehaviourGroup.Create();

                // Must come before LastInputOrigin is first touched, since its Awake asks
                // ControllerManager for this controller.
                ControllerManager.AddController(new RewiredController());

                LayerManager.Initialize(Constants.GAME_WIDTH, Constants.GAME_HEIGHT, Constants.GAME_ORTOGRAPHIC_SIZE, false);
                LayerManager.Instance.YOffset = 40000;
                LayerManager.Instance.ZOffset = 20000;

                // ### Loading

                LoadingManager.Initialize(() => {
                    LoadingView vLoadingView = PoolManager.Instance.PopWithoutPoolElement<LoadingView>();
                    vLoadingView.Show();
                    return vLoadingView;
                }, (__alias) => {
                    if (__alias == "WhiteLoadingView") {
                        WhiteLoadingView vLoadingView = PoolManager.Instance.PopWithoutPoolElement<WhiteLoadingView>();
                        vLoadingView.Show();
                        return vLoadingView;
                    }
                    return null;
                }, Constants.LOADING_FORCED_TIME);
                LoadingManagerAdditions.Initialize();

                // Loading screens are held until no sound bank load is pending.
                LoadingManager.SetCanReleaseLoadingFunc(() => {
                    return !SoundManager.IsThereAnyLoadingPending();
                });

                SoundManager.Initialize();
                LastInputOrigin.Instance.ToString(); // Esse tostring é um hack pra forçar e inicializar o LastInputOrigin quando o jogo é iniciado

                // Outside StartScene, all sound banks are loaded here at once.
                if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name != "StartScene") {
                    SoundManager.LoadAllBanks();
                }

                SocialNetwork.Initialize();
                ItemUnlockCentral.Initialize();
                EnemiesKillsAccounter.Initialize();
                UnharmedLevelFinishAccounter.Initialize();

                // Ads: the game's one provider; no banners once the full game is bought. The views
                // hear the mediator's video events, so the boot's own video actions do nothing.
                AdsMediator.Instance.Init(new List<IAdProvider> { new AppLovinAdProvider() }, !SaveManager.GetHasInappedFullGame());
                AdsMediator.Instance.SetVideoActions(() => { }, () => { }, (success) => { });
                PurchaseManager.Instance.Initialize();

                string vLastVersionPlayed = SaveManager.GetLastVersionPlayed();
                if (vLastVersionPlayed != CURRENT_VERSION) {
                    // After a version change, a player whose IsLevel_1_3_Beaten key is absent or 0
                    // gets the fixed touch movement control; other players keep their choice.
                    if (PersistenceManager.GetInt32("IsLevel_1_3_Beaten", 0) == 0) {
                        SaveManager.SetCurrentTouchMovementControllerType(TouchMovementControllerTypes.Fixed);
                    }
                    
                    SaveManager.SetLastVersionPlayed(CURRENT_VERSION);
                }

                // Sent last, so receivers find every service above already set up.
                SendLoadingFinishedMessage();
            }
        }

        private void SendLoadingFinishedMessage() {
            SendMessage("OnLoadingFinished", SendMessageOptions.DontRequireReceiver);
        }
    }
}
