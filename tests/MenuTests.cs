/*
 * Exercises menus and views by opening them through ViewLoader and LayerManager. Input comes from
 * simulated touches at projected screen points and from Rewired button presses. Results are read
 * back from the save data, the layer stack and the active scene. Scenes are built by hand:
 * BuildMap assembles a level-select map inactive and then activates it, and the title test does
 * the same for its prompt. The constructor boots the World before each test. Tests that leave
 * views or scenes behind call Leave, which loads a newly named scene. Several tests restore shared
 * settings, handlers, purchases or skins in finally blocks.
 */
using System;
using System.Reflection;
using peldador.Skyfish;
using peldador.Skyfish.Inventory;
using peldador.Skyfish.LevelManagement;
using peldador.Skyfish.Views;
using peldador.Skyfish.Views.LevelSelect;
using peldador.Skyfish.Views.LayerSystemViews;
using peldador.Utils;
using peldador.Utils.LayerSystem;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using Xunit;
using Assert = Xunit.Assert;

namespace Tests
{
    /// <summary>
    /// The menus and views, opened as the game opens them and driven through the layer system with
    /// touches, Rewired commands and keys, from the view prefabs that the host hands in.
    /// </summary>
    public class MenuTests
    {
        /// <summary>
        /// Rewired action ids passed to Command, which presses them on player 0.
        /// </summary>
        private const int BACK = 11, COMMIT = 10, LEFT = 16, RIGHT = 15;

        /// <summary>
        /// xUnit builds a new instance for each test, so the World is booted before every one.
        /// </summary>
        public MenuTests() => World.Boot();

        // ---- Building what a scene holds ----

        private static GameObject Child(GameObject parent, string name, float x = 0f, float y = 0f)
        {
            var child = new GameObject(name);
            child.transform.parent = parent.transform;
            // A z of 10 puts the child in front of a camera at the root's origin that looks down
            // +z, which is the default for Unity cameras, so its screen point can be computed.
            child.transform.localPosition = new Vector3(x, y, 10f);
            return child;
        }

        private static GameObject Button(GameObject parent, string name, float x = 0f, float y = 0f, float width = 8f)
        {
            GameObject button = Child(parent, name, x, y);
            // The box, 8 units high and as wide as given, is what a touch at the button's screen
            // point lands on.
            button.AddComponent<BoxCollider>().size = new Vector3(width, 8f, 1f);
            button.AddComponent<ITouchable>();
            return button;
        }

        /// <summary>Opens a view as its callers do, and lets its opening effect end.</summary>
        private static T Open<T>(ViewsNames name, object datapack = null) where T : IInputReceivable
        {
            T view = ViewLoader.Instance.LoadView(name).GetComponent<T>();
            LayerManager.Instance.AddLayerOnTop(view.gameObject, true, datapack);
            // Two frames let the opening effect finish before the test acts on the view.
            Engine.Run(2);
            return view;
        }

        // ---- Input, as the player gives it ----

        private static Rewired.Player Pad => Rewired.ReInput.players.GetPlayer(0);

        private static void Touch(Vector3 at, TouchPhase phase)
        {
            // The touch is set for a single step and then cleared. Each phase is therefore seen in
            // exactly one frame, and no touch lingers into the next.
            Input.touches = new[] { new UnityEngine.Touch { fingerId = 0, phase = phase, position = at } };
            Engine.Step();
            Input.touches = new UnityEngine.Touch[0];
        }

        /// <summary>Where a target shows on the screen through its layer's camera (or the map's).</summary>
        private static Vector3 ScreenPoint(GameObject target, float dx = 0f) =>
            (target.GetComponentInParent<Camera>() ?? UnityEngine.Object.FindObjectOfType<LevelSelectContainer>().GetComponent<Camera>())
                .WorldToScreenPoint(target.transform.position + new Vector3(dx, 0f, 0f));

        internal static void Tap(GameObject target, float dx = 0f)
        {
            // dx shifts the target along x in world units before projection. For example, -20 taps
            // left of a slider's centre.
            Vector3 at = ScreenPoint(target, dx);
            // Began and Ended arrive in two consecutive frames at the same point.
            Touch(at, TouchPhase.Began);
            Touch(at, TouchPhase.Ended);
        }

        /// <summary>
        /// Looks up the button by name among the view's descendants.
        /// </summary>
        private static void Tap(Component view, string button) => Tap(view.transform.FindChild(button, true).gameObject);

        private static void Command(int action)
        {
            // The button is held for one frame and released for one frame, so the next Command
            // starts from a released button.
            Pad.SetButton(action, true);
            Engine.Step();
            Pad.SetButton(action, false);
            Engine.Step();
        }

        /// <summary>
        /// A view counts as open while LayerManager has it as a layer.
        /// </summary>
        private static bool IsOpen(Component view) => LayerManager.Instance.IsLayerAdded(view.gameObject);

        /// <summary>Loads a scene through the loading screen, as the game does, and waits for it.</summary>
        internal static void RunUntilScene(string scene, int frames = 300)
        {
            // Stops stepping as soon as the active scene has the name. The assertion fails if the
            // load did not finish within the frames given.
            for (int i = 0; i < frames && SceneManager.GetActiveScene().name != scene; i++) Engine.Step();
            Assert.Equal(scene, SceneManager.GetActiveScene().name);
        }

        /// <summary>Leaves the test's objects and layers behind, as a scene change does.</summary>
        private static void Leave()
        {
            // The counter gives every call a new scene name, such as MenuTests1 and then
            // MenuTests2, so each load asks for a scene other than the active one.
            string scene = "MenuTests" + ++sLeft;
            LoadingManager.LoadAnotherScene(scene);
            RunUntilScene(scene);
        }

        private static int sLeft;

        // ---- Quit ----

        [Fact]
        public void QuitYesQuitsThroughApplicationNoAndBackClose()
        {
            try {
                QuitView quit = Open<QuitView>(ViewsNames.QuitView);
                // Both No and BACK close the view without requesting quit. Only Yes sets
                // Application.quitRequested.
                Tap(quit, "NoButton");
                Assert.False(IsOpen(quit));
                quit = Open<QuitView>(ViewsNames.QuitView);
                Command(BACK);
                Assert.False(IsOpen(quit));
                Assert.False(Application.quitRequested);
                quit = Open<QuitView>(ViewsNames.QuitView);
                Tap(quit, "YesButton");
                Assert.True(Application.quitRequested);
            } finally {
                // The engine stand-in stops its frame loop once quit; the test's world goes on.
                typeof(Application).GetProperty("quitRequested").SetValue(null, false);
                // In the finally block, so the views opened here are cleared even when an
                // assertion fails.
                Leave();
            }
        }
        // ---- Settings ----

        [Fact]
        public void SettingsSaveTheVolumesCycleTheControlAndLoadCreditsAndIntro()
        {
            // A gamepad press saves Gamepad (LastInputOrigin): it shows as the first touch scheme.
            SaveManager.SetCurrentTouchMovementControllerType(TouchMovementControllerTypes.Gamepad);
            // The first tap gives Free, and two more end on Fixed. Fixed shows the same sprite
            // name as the starting Gamepad setting.
            SettingsView settings = Open<SettingsView>(ViewsNames.SettingsView);
            tk2dBaseSprite control = settings.transform.FindChild("ControlSprite", true).GetComponent<tk2dBaseSprite>();
            Assert.Equal("SettingsControl012", control.spriteName);
            Tap(settings, "ControlButton");
            Assert.Equal(TouchMovementControllerTypes.Free, SaveManager.GetCurrentTouchMovementControllerType());
            Tap(settings, "ControlButton");
            Tap(settings, "ControlButton");
            Assert.Equal(TouchMovementControllerTypes.Fixed, SaveManager.GetCurrentTouchMovementControllerType());
            Assert.Equal("SettingsControl012", control.spriteName);

            // A tap 20 units left of the music slider's centre gives 0.25, both saved and applied
            // to SoundManager, to three decimals. A tap 39.99 units left on the effects slider
            // gives 0 and sprite id 9.
            Tap(settings.transform.FindChild("MusicSlider", true).gameObject, -20f);
            Assert.Equal(0.25f, SaveManager.GetMusicVolume(), 3);
            Assert.Equal(0.25f, SoundManager.MusicVolume, 3);
            Tap(settings.transform.FindChild("SoundEffectSlider", true).gameObject, -39.99f);
            Assert.Equal(0f, SaveManager.GetSoundEffectVolume(), 3);
            Assert.Equal(9, settings.transform.FindChild("SoundEffectSprite", true).GetComponent<tk2dBaseSprite>().spriteId);
            // The store reports the full game as paid, so Restore saves the purchase and the
            // banner stays hidden. TakeBackFullGame undoes this for later tests.
            StandInStore.MarkPaidForTest(PurchaseManager.FULL_GAME_PURCHASE_ID);
            Tap(settings, "RestoreBtn");
            Assert.True(SaveManager.GetHasInappedFullGame());
            Assert.False(AdsMediator.Instance.IsBannerShown());
            World.TakeBackFullGame();

            // Credits and the intro cinematic each load their own scene. The cinematic passes
            // CutsceneType.Intro through LoadingManager.CustomParameter.
            Tap(settings, "CreditsButton");
            RunUntilScene("Credits");
            settings = Open<SettingsView>(ViewsNames.SettingsView);
            Tap(settings, "CinematicButton");
            RunUntilScene("Cinematics");
            Assert.Equal(CutsceneType.Intro, LoadingManager.CustomParameter);
            // Puts SoundManager's volumes back to full after the slider taps.
            SoundManager.SoundEffectVolume = SoundManager.MusicVolume = 1f;
        }
        // ---- The level-select scene ----

        private sealed class Map
        {
            public LevelSelectContainer Container;
            public Whale Whale;
            /// <summary>
            /// Indexed by level number from 1, so slot 0 stays null and at most four levels fit.
            /// BuildMap(2, 4) fills slots 1 to 4.
            /// </summary>
            public readonly LevelShortcut[] Shortcuts = new LevelShortcut[5];
            public readonly TotemIcon[] Totems = new TotemIcon[5];
            /// <summary>
            /// Four distinct instances, so an assert can tell by reference which sprite a shortcut
            /// shows.
            /// </summary>
            public readonly Sprite Finished = new Sprite(), Unfinished = new Sprite(), SelectedFinished = new Sprite(), SelectedUnfinished = new Sprite();
            /// <summary>
            /// Set by the WhaleArrivedOnLevel handler that BuildMap attaches.
            /// </summary>
            public int ArrivedOn;
        }

        /// <summary>
        /// What a LevelSelect scene holds: the map's camera with its container and item buttons,
        /// its level shortcuts, the paths between them with their dots, a totem icon per level and
        /// the whale; the scene's objects wake together, then start.
        /// </summary>
        private static Map BuildMap(int campaign = 1, int levels = 3)
        {
            var map = new Map();
            var root = new GameObject("LevelSelectMap");
            // The root stays inactive until every part is added and wired. When it activates, all
            // the map's components awake together, as a loaded scene's do.
            root.SetActive(false);
            GameObject view = Child(root, "MapCamera");
            view.transform.localPosition = Vector3.zero;
            Camera camera = view.AddComponent<Camera>();
            camera.orthographic = true;
            // An orthographic size of 200 is half the view height, so 400 units tall. That holds
            // the item buttons at y -100 and the totems at y 40.
            camera.orthographicSize = 200f;
            map.Container = view.AddComponent<LevelSelectContainer>();
            Player.Prefabs.Wire(map.Container, "_campaignId", campaign);
            Player.Prefabs.Wire(map.Container, "_outfitsButton", Button(root, "OutfitsButton", -60f, -100f));
            Player.Prefabs.Wire(map.Container, "_fishingRodsButton", Button(root, "FishingRodsButton", 0f, -100f));
            Player.Prefabs.Wire(map.Container, "_hooksButton", Button(root, "HooksButton", 60f, -100f));
            GameObject whale = Child(root, "Whale");
            map.Whale = whale.AddComponent<Whale>();
            GameObject whaleSprite = Child(whale, "WhaleSprite");
            whaleSprite.AddComponent<Animator>();
            whaleSprite.AddComponent<WhaleAnimationBridge>();
            Player.Prefabs.Wire(map.Container, "_whale", map.Whale);
            for (int level = 1; level <= levels; level++) {
                // Shortcuts are 60 units apart, centred on level 2: level 1 at x -60, level 2 at
                // 0, level 3 at 60. Each totem sits 40 units above its shortcut.
                GameObject shortcut = Button(root, "LevelShortcut_" + level, (level - 2) * 60f, 0f);
                LevelShortcut levelShortcut = map.Shortcuts[level] = shortcut.AddComponent<LevelShortcut>();
                Child(shortcut, "Sprite").AddComponent<SpriteRenderer>();
                Player.Prefabs.Wire(levelShortcut, "_levelIndex", level);
                Player.Prefabs.Wire(levelShortcut, "_finishedSprite", map.Finished);
                Player.Prefabs.Wire(levelShortcut, "_unfinishedSprite", map.Unfinished);
                Player.Prefabs.Wire(levelShortcut, "_selectedFinishedSprite", map.SelectedFinished);
                Player.Prefabs.Wire(levelShortcut, "_selectedUnfinishedSprite", map.SelectedUnfinished);
                GameObject totem = Child(root, "TotemIcon_" + level, (level - 2) * 60f, 40f);
                Player.Prefabs.Wire(map.Totems[level] = totem.AddComponent<TotemIcon>(), "_levelIndex", level);
                GameObject totemSprite = Child(totem, "TotemSprite");
                totemSprite.AddComponent<Animator>();
                totemSprite.AddComponent<TotemIconAnimationBridge>();
            }
            // One path for each adjacent pair of levels, named like "1_2". Each has two dots 20
            // and 40 units right of its origin shortcut.
            for (int level = 1; level < levels; level++) {
                GameObject path = Child(root, level + "_" + (level + 1));
                path.transform.localPosition = Vector3.zero;
                Path component = path.AddComponent<Path>();
                Player.Prefabs.Wire(component, "_originLevelIndex", level);
                Player.Prefabs.Wire(component, "_destinationLevelIndex", level + 1);
                Child(path, "Dot1", (level - 2) * 60f + 20f, 5f).AddComponent<PathDot>();
                Child(path, "Dot2", (level - 2) * 60f + 40f, 5f).AddComponent<PathDot>();
            }
            root.SetActive(true);
            // Attached after activation, then two frames let the components run Start before the
            // map is returned.
            map.Container.WhaleArrivedOnLevel += level => map.ArrivedOn = level;
            Engine.Run(2);
            return map;
        }

        /// <summary>A fresh save of a player who has played level 1_1 and seen the first world's dialog.</summary>
        private static void FreshMapSave(bool dialogSeen = true)
        {
            // Starts from a fresh save. With dialogSeen false, the first world's whale dialog has
            // not been marked as shown.
            World.UseFreshSave();
            // As every launch does.
            SaveManager.SetAlreadyWatchedLevelVideo(new LevelIdentification(1, 1));
            SaveManager.SetLastPlayedLevel(new LevelIdentification(1, 1));
            SaveManager.SetDisplayedDialogForLevelSelect(1, dialogSeen);
            // As the ads' first launch does.
            PlayerPrefs.SetInt("NumberOfAvailableVideos", AdsMediator.VIDEO_LIMIT_QTT);
            PlayerPrefs.SetString("MinuteStampVideoWatched", "0");
        }

        private static LevelSelectHUDView Hud() => UnityEngine.Object.FindObjectOfType<LevelSelectHUDView>();

        [Fact]
        public void LevelSelectHudShowsTheCampaignTheNextArrowOnceItsLastLevelIsBeatenAndOpensViews()
        {
            FreshMapSave();
            // Level 1_2 is unlocked and 1_3 is not yet beaten, so the advance arrow and the back
            // button are hidden at first.
            SaveManager.SetIsLevelUnlocked(new LevelIdentification(1, 2), true);
            Map map = BuildMap();
            LevelSelectHUDView hud = Hud();
            Assert.True(IsOpen(hud));
            Assert.Equal("First Beach - Level 1", hud.transform.FindChild("CampaignName", true).GetComponent<tk2dTextMesh>().text);
            GameObject advance = hud.transform.FindChild("AdvanceButton", true).gameObject;
            Assert.False(advance.activeSelf);
            Assert.False(hud.transform.FindChild("BackButton", true).gameObject.activeSelf);

            // After 1_3 is beaten and RIGHT moves the selection to level 2, the campaign name
            // updates and the arrow shows.
            SaveManager.SetIsLevelBeaten(new LevelIdentification(1, 3), true);
            Command(RIGHT);
            Assert.Equal(2, map.Container.SelectedLevelIndex);
            Assert.Equal("First Beach - Level 2", hud.transform.FindChild("CampaignName", true).GetComponent<tk2dTextMesh>().text);
            Assert.True(advance.activeSelf);

            Tap(hud, "SettingsButton");
            SettingsView settings = UnityEngine.Object.FindObjectOfType<SettingsView>();
            Assert.True(IsOpen(settings));
            // The first BACK closes the settings. A second BACK, with only the HUD left, opens the
            // quit view, and a third closes it.
            Command(BACK);
            Assert.False(IsOpen(settings));
            Command(BACK);
            QuitView quit = UnityEngine.Object.FindObjectOfType<QuitView>();
            Assert.True(IsOpen(quit));
            Command(BACK);
            Assert.False(IsOpen(quit));

            // LEFT returns to level 1, whose Play loads scene 1_1. On a rebuilt map, the advance
            // arrow loads LevelSelect_2.
            Command(LEFT);
            Tap(hud, "PlayButton");
            RunUntilScene("1_1");
            BuildMap();
            Tap(Hud(), "AdvanceButton");
            RunUntilScene("LevelSelect_2");
        }

        [Fact]
        public void LevelSelectMapShowsTheSavePlaysPendingAnimationsOnceAndMovesTheWhale()
        {
            FreshMapSave();
            // Beating 1_1 and unlocking 1_2 leave animations pending. Building the map takes them,
            // so both pending flags read false right after.
            LevelUnlockManager.BeatLevel(new LevelIdentification(1, 1));
            LevelUnlockManager.UnlockLevel(new LevelIdentification(1, 2));
            Map map = BuildMap();
            Assert.Equal(map.SelectedFinished, map.Shortcuts[1].GetComponentInChildren<SpriteRenderer>().sprite);
            Assert.False(map.Shortcuts[2].Visible);
            Assert.False(map.Shortcuts[3].Visible);
            Assert.False(SaveManager.IsLevelBeatAnimationPending(new LevelIdentification(1, 1)));
            Assert.False(SaveManager.IsLevelUnlockAnimationPending(new LevelIdentification(1, 2)));

            // The totem's break ends with its animation's event; then the path and the shortcut appear.
            Assert.False(map.Totems[1].Beaten);
            // Calls the handler of the animation event directly, as the animator would.
            map.Totems[1].GetComponentInChildren<TotemIconAnimationBridge>().OnBrokenAnimationFinished();
            Assert.True(map.Totems[1].Beaten);
            // Within 60 frames shortcut 2 appears at full scale with the unfinished sprite.
            Engine.Run(60);
            Assert.True(map.Shortcuts[2].Visible);
            Assert.Equal(Vector3.one, map.Shortcuts[2].transform.localScale);
            Assert.Equal(map.Unfinished, map.Shortcuts[2].GetComponentInChildren<SpriteRenderer>().sprite);

            // Shortcut 3 is still hidden, so tapping it leaves the selection on level 1.
            Tap(map.Shortcuts[3].gameObject);
            Assert.Equal(1, map.Container.SelectedLevelIndex);
            Tap(map.Shortcuts[2].gameObject);
            Assert.Equal(2, map.Container.SelectedLevelIndex);
            // The whale moves only after its sprite's event. Within 50 frames it reaches shortcut
            // 2's x, to three decimals, and raises WhaleArrivedOnLevel with 2.
            map.Whale.GetComponentInChildren<WhaleAnimationBridge>().OnShouldBeginMoving();
            Engine.Run(50);
            Assert.Equal(2, map.ArrivedOn);
            Assert.Equal(map.Shortcuts[2].transform.position.x, map.Whale.transform.position.x, 3);

            Leave();
            // A map rebuilt after leaving shows the saved state without replaying anything: the
            // totem is beaten and shortcut 2 is visible at once.
            map = BuildMap();
            Assert.True(map.Totems[1].Beaten);
            Assert.True(map.Shortcuts[2].Visible);
            Assert.Equal(map.SelectedFinished, map.Shortcuts[1].GetComponentInChildren<SpriteRenderer>().sprite);
            Leave();
        }
        [Fact]
        public void LevelWithItsVideoUnwatchedOpensTheWatchVideoViewAndNothingWithoutVideoOrPurchase()
        {
            FreshMapSave();
            SaveManager.SetIsLevelUnlocked(new LevelIdentification(1, 2), true);
            SaveManager.SetIsLevelUnlocked(new LevelIdentification(1, 3), true);
            Map map = BuildMap();
            string scene = SceneManager.GetActiveScene().name;
            // Level 1_3 is unlocked but its video is unwatched. Playing it opens the watch-video
            // view with the paywall background hidden.
            Tap(map.Shortcuts[3].gameObject);
            Tap(Hud(), "PlayButton");
            WatchVideoView watch = UnityEngine.Object.FindObjectOfType<WatchVideoView>();
            Assert.True(IsOpen(watch));
            Assert.False(watch.transform.FindChild("PayWallBG", true).gameObject.activeSelf);
            // Closed with neither a watched video nor a purchase, it opens nothing.
            Command(BACK);
            Assert.False(IsOpen(watch));
            // After 150 frames the scene, the video flag and the purchase flag are all unchanged.
            Engine.Run(150);
            Assert.Equal(scene, SceneManager.GetActiveScene().name);
            Assert.False(SaveManager.GetAlreadyWatchedLevelVideo(new LevelIdentification(1, 3)));
            Assert.False(SaveManager.GetHasInappedFullGame());
            Leave();

            // Level 2_4 is the paywall: only the purchase is offered.
            SaveManager.SetDisplayedDialogForLevelSelect(2, true);
            SaveManager.SetLastPlayedLevel(new LevelIdentification(2, 4));
            for (int level = 1; level <= 4; level++) SaveManager.SetIsLevelUnlocked(new LevelIdentification(2, level), true);
            // Campaign 2's map with 2_4 saved as the last played level. COMMIT, with no tap on a
            // shortcut, reaches its watch-video view.
            BuildMap(2, 4);
            Command(COMMIT);
            watch = UnityEngine.Object.FindObjectOfType<WatchVideoView>();
            Assert.True(watch.transform.FindChild("PayWallBG", true).gameObject.activeSelf);
            Assert.False(watch.transform.FindChild("BtnWatch1", true).gameObject.activeSelf);
            Leave();
        }

        [Fact]
        public void AWatchedVideoOrAPurchaseAtTheGateSavesItsFlagAndOpensTheLevel()
        {
            var level = new LevelIdentification(1, 3);
            // Runs the same path twice on fresh saves, once watching and once buying. Each run
            // ends in scene 1_3 with only its own flag saved.
            foreach (string button in new[] { "BtnWatch1", "BtnBuy1" }) {
                FreshMapSave();
                SaveManager.SetIsLevelUnlocked(new LevelIdentification(1, 2), true);
                SaveManager.SetIsLevelUnlocked(level, true);
                Map map = BuildMap();
                Tap(map.Shortcuts[3].gameObject);
                Tap(Hud(), "PlayButton");
                Engine.Run(5);
                // The store reports the purchase as paid only in the buy run. It is reset right
                // after the tap, so the next run starts unpaid.
                StandInStore.MarkPaidForTest(PurchaseManager.FULL_GAME_PURCHASE_ID, button == "BtnBuy1");
                Tap(UnityEngine.Object.FindObjectOfType<WatchVideoView>(), button);
                StandInStore.MarkPaidForTest(PurchaseManager.FULL_GAME_PURCHASE_ID, false);
                RunUntilScene("1_3");
                Assert.Equal(button == "BtnWatch1", SaveManager.GetAlreadyWatchedLevelVideo(level));
                Assert.Equal(button == "BtnBuy1", SaveManager.GetHasInappedFullGame());
                Leave();
            }
            // Takes back the full game that the buy run saved.
            World.TakeBackFullGame();
        }

        [Fact]
        public void ItemsChoosingAHookSelectsSavesAndMarksItSeenALockedOneCannotBeChosen()
        {
            FreshMapSave();
            // The Range hook is unlocked but not yet seen, so its item shows the New marker. Item2
            // stays locked, with the locked icon and no title.
            SaveManager.SetIsHookSkinUnlocked(HookSkins.Range, true);
            SaveManager.SetIsHookSkinVisualized(HookSkins.Range, false);
            BuildMap();
            int equipChanged = 0;
            Action onEquipChanged = () => equipChanged++;
            // Counts EquipChanged: none while choosing, and exactly one when the view closes.
            InventoryManager.EquipChanged += onEquipChanged;
            try {
                Tap(GameObject.Find("HooksButton"));
                ItemsView items = UnityEngine.Object.FindObjectOfType<ItemsView>();
                Assert.Equal("Hooks", items.transform.FindChild("Category", true).GetComponent<tk2dTextMesh>().text);
                Transform area = items.transform.FindChild("Item2", true), range = items.transform.FindChild("Item3", true);
                Assert.Equal("ItemLocked", area.FindChild("Icon", true).GetComponent<tk2dBaseSprite>().spriteName);
                Assert.False(area.FindChild("Title", true).gameObject.activeSelf);
                Assert.Equal("Long hook", range.FindChild("Title", true).GetComponent<tk2dTextMesh>().text);
                Assert.Equal("RangeHookIcon", range.FindChild("Icon", true).GetComponent<tk2dBaseSprite>().spriteName);
                Assert.True(range.FindChild("New", true).gameObject.activeSelf);

                // Tapping the locked item leaves the Normal hook selected.
                Tap(area.gameObject);
                Assert.Equal(HookSkins.Normal, SaveManager.GetSelectedHookSkin());
                Tap(range.gameObject);
                Assert.Equal(HookSkins.Range, SaveManager.GetSelectedHookSkin());
                Assert.True(SaveManager.IsHookSkinVisualized(HookSkins.Range));
                Assert.False(range.FindChild("New", true).gameObject.activeSelf);
                Assert.Equal(0, equipChanged);
                Tap(items, "CloseButton");
                Assert.False(IsOpen(items));
                Assert.Equal(1, equipChanged);

                // Once closed, the items take no more touches: the settings opened where they stood restore.
                Engine.Run(30);
                Tap(Hud(), "SettingsButton");
                StandInStore.MarkPaidForTest(PurchaseManager.FULL_GAME_PURCHASE_ID);
                Engine.Run(2);
                Tap(UnityEngine.Object.FindObjectOfType<SettingsView>(), "RestoreBtn");
                Assert.True(SaveManager.GetHasInappedFullGame());
            } finally {
                World.TakeBackFullGame();
                InventoryManager.EquipChanged -= onEquipChanged;
                SaveManager.SetSelectedHookSkin(HookSkins.Normal);
                // The long hook's range goes with it, so no later cast reaches farther.
                InventoryManager.SaveChanges();
                Leave();
            }
        }

        [Fact]
        public void WhaleDialogTypesTheWorldsTalksATouchFinishesOrSkipsItAndItShowsOncePerWorld()
        {
            // With dialogSeen false, the map opens the dialog and marks it as shown in the save
            // right away.
            FreshMapSave(dialogSeen: false);
            BuildMap();
            WhaleDialogView dialog = UnityEngine.Object.FindObjectOfType<WhaleDialogView>();
            Assert.True(IsOpen(dialog));
            Assert.True(SaveManager.DisplayedDialogForLevelSelect(1));
            tk2dTextMesh text = dialog.transform.FindChild("Text", true).GetComponent<tk2dTextMesh>();
            string first = LocalizationManager.GetText("WHALE_TALKS", "DIALOG_CHAPTER_1_1");
            Engine.Run(5);
            // After 5 frames the text is a proper prefix of the first line: at least one
            // character, but not the whole line.
            Assert.InRange(text.text.Length, 1, first.Length - 1);
            Assert.StartsWith(text.text, first);

            // A touch anywhere skips: 300 units left of the centre.
            Tap(dialog.transform.FindChild("SkipButton", true).gameObject, -300f);
            // The skip shows the whole first line at once, and the button reads Next.
            Assert.Equal(first, text.text);
            Assert.Equal("Next", dialog.transform.FindChild("ButtonText", true).GetComponent<tk2dTextMesh>().text);
            Tap(dialog, "Button");
            // After 150 frames the second line is fully typed.
            Engine.Run(150);
            Assert.Equal(LocalizationManager.GetText("WHALE_TALKS", "DIALOG_CHAPTER_1_2"), text.text);
            // Two COMMITs bring the third and last line fully shown, with the button reading OK. A
            // further COMMIT closes the dialog.
            Command(COMMIT);
            Command(COMMIT);
            Assert.Equal(LocalizationManager.GetText("WHALE_TALKS", "DIALOG_CHAPTER_1_3"), text.text);
            Assert.Equal("OK", dialog.transform.FindChild("ButtonText", true).GetComponent<tk2dTextMesh>().text);
            Command(COMMIT);
            Assert.False(IsOpen(dialog));
            Leave();

            // Rebuilt after leaving, the map opens no dialog, because world 1's dialog is saved as
            // shown.
            BuildMap();
            Assert.Null(UnityEngine.Object.FindObjectOfType<WhaleDialogView>());
            Leave();
        }
        // ---- Title ----

        [Fact]
        public void TitleLoadsTheLevelSelectOfTheLastPlayedLevelOnATouch()
        {
            // The saved last-played level 2_3 is what makes the title load campaign 2's level
            // select.
            SaveManager.SetLastPlayedLevel(new LevelIdentification(2, 3));
            // The title is loaded from a scene with a view still open, which the load clears.
            Open<SettingsView>(ViewsNames.SettingsView);
            Leave();
            var title = new GameObject("Title");
            // Built inactive like a scene's objects, then activated, and given two frames to
            // start.
            title.SetActive(false);
            GameObject touchText = Child(title, "TouchToPlay"), pressText = Child(title, "PressAnyButtonToPlay");
            touchText.AddComponent<tk2dTextMesh>();
            pressText.AddComponent<tk2dTextMesh>();
            TouchToPlay touchToPlay = title.AddComponent<TouchToPlay>();
            Player.Prefabs.Wire(touchToPlay, "_touchToPlayObj", touchText);
            Player.Prefabs.Wire(touchToPlay, "_pressAnyBtnToPlayObj", pressText);
            title.SetActive(true);
            Engine.Run(2);
            string scene = SceneManager.GetActiveScene().name;
            // No touch screen here: the any-button prompt shows.
            Assert.False(touchText.activeSelf);
            // A touch that begins and ends at the screen origin. After 80 frames the scene is
            // still the same, and RunUntilScene then waits for LevelSelect_2.
            Touch(Vector3.zero, TouchPhase.Began);
            Touch(Vector3.zero, TouchPhase.Ended);
            Engine.Run(80);
            Assert.Equal(scene, SceneManager.GetActiveScene().name);
            RunUntilScene("LevelSelect_2");
        }

        // ---- Item unlocked ----

        [Fact]
        public void ItemUnlockedEquipSavesTheNewSkinSkipClosesAndAGamepadsCommitEquips()
        {
            // Ice is unlocked but not yet seen. Equip selects it, marks it as seen, closes the
            // view and raises Closed once.
            SaveManager.SetIsFishingRodSkinUnlocked(FishingRodSkins.Ice, true);
            SaveManager.SetIsFishingRodSkinVisualized(FishingRodSkins.Ice, false);
            int closed = 0;
            ItemUnlockedView unlocked = Open<ItemUnlockedView>(ViewsNames.ItemUnlockedView, new ItemUnlockedDatapack(FishingRodSkins.Ice));
            unlocked.Closed += view => closed++;
            Assert.Equal("Ice rod", unlocked.transform.FindChild("ItemName", true).GetComponent<tk2dTextMesh>().text);
            Assert.Equal("IceFishingRodIcon", unlocked.transform.FindChild("ItemIcon", true).GetComponent<tk2dBaseSprite>().spriteName);
            Tap(unlocked, "EquipBtn");
            Assert.Equal(FishingRodSkins.Ice, SaveManager.GetSelectedFishingRodSkin());
            Assert.True(SaveManager.IsFishingRodSkinVisualized(FishingRodSkins.Ice));
            Assert.False(IsOpen(unlocked));
            Assert.Equal(1, closed);

            unlocked = Open<ItemUnlockedView>(ViewsNames.ItemUnlockedView, new ItemUnlockedDatapack(HookSkins.Area));
            // Skip closes the view without changing the selected hook.
            Tap(unlocked, "SkipBtn");
            Assert.False(IsOpen(unlocked));
            Assert.Equal(HookSkins.Normal, SaveManager.GetSelectedHookSkin());

            // With a gamepad, COMMIT presses the item its selector starts on: equip.
            TouchMovementControllerTypes control = SaveManager.GetCurrentTouchMovementControllerType();
            SaveManager.SetCurrentTouchMovementControllerType(TouchMovementControllerTypes.Gamepad);
            // A connected joystick together with the Gamepad scheme lets COMMIT press the item the
            // selector starts on.
            Rewired.Joystick gamepad = Rewired.ReInput.ConnectJoystick("Gamepad");
            try {
                unlocked = Open<ItemUnlockedView>(ViewsNames.ItemUnlockedView, new ItemUnlockedDatapack(HookSkins.Area));
                Command(COMMIT);
                Assert.False(IsOpen(unlocked));
                Assert.Equal(HookSkins.Area, SaveManager.GetSelectedHookSkin());
            } finally {
                // Disconnects the pad and restores the control scheme and the selected skins, so
                // later tests run with the defaults.
                Rewired.ReInput.DisconnectController(gamepad);
                SaveManager.SetCurrentTouchMovementControllerType(control);
                SaveManager.SetSelectedFishingRodSkin(FishingRodSkins.Common);
                SaveManager.SetSelectedHookSkin(HookSkins.Normal);
                InventoryManager.SaveChanges();
            }
        }

        // ---- Level and boss intros ----

        /// <summary>A boss of the game's, as the intro's datapack sees it.</summary>
        private sealed class ShamanBoss : MonoBehaviour { }

        [Fact]
        public void LevelAndBossIntrosShowTheirNamesThenCloseAndTellTheirListeners()
        {
            string events = "";
            // The intro for level 2_3 shows "Level 3" and "Chapter 2" and closes by itself within
            // 80 frames. It raises Closed before ClosedAnimationEnded.
            LevelIntroView levelIntro = Open<LevelIntroView>(ViewsNames.LevelIntroView, new LevelIdentification(2, 3));
            levelIntro.Closed += view => events += "closed ";
            levelIntro.ClosedAnimationEnded += view => events += "ended ";
            Assert.Equal("Level 3", levelIntro.transform.FindChild("LevelName", true).GetComponent<tk2dTextMesh>().text);
            Assert.Equal("Chapter 2", levelIntro.transform.FindChild("ChapterName", true).GetComponent<tk2dTextMesh>().text);
            Engine.Run(80);
            Assert.False(IsOpen(levelIntro));
            Assert.Equal("closed ended ", events);

            // As BossfightLevel opens it once the boss has presented itself.
            var boss = new GameObject("Boss").AddComponent<ShamanBoss>();
            // Loaded and added by hand with the boss and 3f in its datapack. Only its Closed event
            // is listened to, so the log gains just "boss".
            BossFightIntroView bossIntro = ViewLoader.Instance.LoadView(ViewsNames.BossFightIntroView).GetComponent<BossFightIntroView>();
            bossIntro.Closed += view => events += "boss";
            LayerManager.Instance.AddLayerOnTop(bossIntro.gameObject, false, BossFightIntroViewDatapack.Create(boss, 3f), false, false);
            Assert.Equal("Shaman", bossIntro.transform.FindChild("BossName", true).GetComponent<tk2dTextMesh>().text);
            // The boss intro is still open at 140 frames and closed by 160.
            Engine.Run(140);
            Assert.True(IsOpen(bossIntro));
            Engine.Run(20);
            Assert.False(IsOpen(bossIntro));
            Assert.Equal("closed ended boss", events);
            Leave();
        }

        // ---- On-screen controller ----

        [Fact]
        public void OnScreenControllerShowsAndHidesWithVisibilityChangedAndTheSavedJoystickType()
        {
            string visibility = "";
            OnScreenController.VisibilityChangedHandler onVisibilityChanged = showing => visibility += showing ? "shown " : "hidden ";
            // Records each VisibilityChanged call as a word, so the order of hides and shows can
            // be checked.
            OnScreenController.VisibilityChanged += onVisibilityChanged;
            try {
                // The free joystick is the one that teaches the move with a hand.
                SaveManager.SetCurrentTouchMovementControllerType(TouchMovementControllerTypes.Free);
                // With the tutorial on and Free saved, the created controller shows the tutorial
                // hand. With DPad saved, the hand stays hidden.
                OnScreenController.SetMovementTutorialActivation(true);
                OnScreenController.Create();
                OnScreenController controller = UnityEngine.Object.FindObjectOfType<OnScreenController>();
                Assert.True(controller.transform.FindChild("moveTutorialHand", true).gameObject.activeSelf);
                OnScreenController.Hide();
                Assert.False(controller.gameObject.activeSelf);
                OnScreenController.Show();
                Assert.True(controller.gameObject.activeSelf);
                Assert.Equal("hidden shown ", visibility);
                OnScreenController.Remove();
                Engine.Step();
                // Removed, it is no longer showing: a Hide before the next Create does nothing.
                OnScreenController.Hide();
                Assert.Equal("hidden shown ", visibility);

                SaveManager.SetCurrentTouchMovementControllerType(TouchMovementControllerTypes.DPad);
                OnScreenController.Create();
                controller = UnityEngine.Object.FindObjectOfType<OnScreenController>();
                Assert.False(controller.transform.FindChild("moveTutorialHand", true).gameObject.activeSelf);
            } finally {
                // Unsubscribes the handler, turns the tutorial off and removes the controller, so
                // none of them reach later tests.
                OnScreenController.VisibilityChanged -= onVisibilityChanged;
                OnScreenController.SetMovementTutorialActivation(false);
                OnScreenController.Remove();
                Engine.Step();
            }
        }
    }
}
