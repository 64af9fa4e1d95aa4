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
using UnityEngine.SceneManagement;
using Xunit;
using Assert = Xunit.Assert;

namespace Tests
{
    /// <summary>
    /// The menus and views, opened as the game opens them and driven through the layer system with
    /// touches, Rewired commands and keys. Each view prefab is handed in with the objects it holds.
    /// </summary>
    public class MenuTests
    {
        private const int BACK = 11, COMMIT = 10, LEFT = 16, RIGHT = 15;

        public MenuTests() => World.Boot();

        // ---- Building what a prefab or scene holds ----

        private static GameObject Child(GameObject parent, string name, float x = 0f, float y = 0f)
        {
            var child = new GameObject(name);
            child.transform.parent = parent.transform;
            child.transform.localPosition = new Vector3(x, y, 10f);
            return child;
        }

        private static GameObject Button(GameObject parent, string name, float x = 0f, float y = 0f, float width = 8f)
        {
            GameObject button = Child(parent, name, x, y);
            button.AddComponent<BoxCollider>().size = new Vector3(width, 8f, 1f);
            button.AddComponent<ITouchable>();
            return button;
        }

        private static tk2dTextMesh Text(GameObject parent, string name) => Child(parent, name).AddComponent<tk2dTextMesh>();

        /// <summary>Sets a serialized field, as the engine does when it loads a prefab or scene.</summary>
        private static void Set(object component, string field, object value)
        {
            for (Type type = component.GetType(); type != null; type = type.BaseType) {
                FieldInfo info = type.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);
                if (info != null) { info.SetValue(component, value); return; }
            }
            throw new MissingFieldException(component.GetType().Name, field);
        }

        /// <summary>Hands in a view prefab: the view and its camera on the root, its content under one layer slice.</summary>
        private static void ViewPrefab<T>(ViewsNames name, Action<T, GameObject> build) where T : IInputReceivable =>
            Resources.AddPrefab("Prefabs/Views/" + name, root => {
                root.AddComponent<Camera>().orthographic = true;
                GameObject slice = Child(root, "Slice");
                slice.AddComponent<LayerSlice>();
                build(root.AddComponent<T>(), slice);
            });

        /// <summary>Opens a view as its callers do, and lets its opening effect end.</summary>
        private static T Open<T>(ViewsNames name, object datapack = null) where T : IInputReceivable
        {
            T view = ViewLoader.Instance.LoadView(name).GetComponent<T>();
            LayerManager.Instance.AddLayerOnTop(view.gameObject, true, datapack);
            Engine.Run(2);
            return view;
        }

        // ---- Input, as the player gives it ----

        private static Rewired.Player Pad => Rewired.ReInput.players.GetPlayer(0);

        private static void Touch(Vector3 at, TouchPhase phase)
        {
            Input.touches = new[] { new UnityEngine.Touch { fingerId = 0, phase = phase, position = at } };
            Engine.Step();
            Input.touches = new UnityEngine.Touch[0];
        }

        /// <summary>Where a target shows on the screen through its layer's camera (or the map's).</summary>
        private static Vector3 ScreenPoint(GameObject target, float dx = 0f) =>
            (target.GetComponentInParent<Camera>() ?? UnityEngine.Object.FindObjectOfType<LevelSelectContainer>().GetComponent<Camera>())
                .WorldToScreenPoint(target.transform.position + new Vector3(dx, 0f, 0f));

        private static void Tap(GameObject target, float dx = 0f)
        {
            Vector3 at = ScreenPoint(target, dx);
            Touch(at, TouchPhase.Began);
            Touch(at, TouchPhase.Ended);
        }

        private static void Tap(Component view, string button) => Tap(view.transform.FindChild(button, true).gameObject);

        private static void Command(int action)
        {
            Pad.SetButton(action, true);
            Engine.Step();
            Pad.SetButton(action, false);
            Engine.Step();
        }

        private static bool IsOpen(Component view) => LayerManager.Instance.IsLayerAdded(view.gameObject);

        /// <summary>Loads a scene through the loading screen, as the game does, and waits for it.</summary>
        private static void RunUntilScene(string scene, int frames = 300)
        {
            for (int i = 0; i < frames && SceneManager.GetActiveScene().name != scene; i++) Engine.Step();
            Assert.Equal(scene, SceneManager.GetActiveScene().name);
        }

        /// <summary>Leaves the test's objects and layers behind, as a scene change does.</summary>
        private static void Leave()
        {
            string scene = "MenuTests" + ++sLeft;
            LoadingManager.LoadAnotherScene(scene);
            RunUntilScene(scene);
        }

        private static int sLeft;

        // ---- Quit ----

        [Fact]
        public void QuitYesQuitsThroughApplicationNoAndBackClose()
        {
            ViewPrefab<QuitView>(ViewsNames.QuitView, (view, slice) => { Button(slice, "NoButton", -10f); Button(slice, "YesButton", 10f); });
            try {
                QuitView quit = Open<QuitView>(ViewsNames.QuitView);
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
                Leave();
            }
        }
        // ---- Settings ----

        private static GameObject SliderObject(GameObject parent, string name, float x)
        {
            GameObject slider = Child(parent, name, x, -50f);
            slider.AddComponent<BoxCollider>().size = new Vector3(80f, 8f, 1f);
            peldador.tk2d.Slider component = slider.AddComponent<peldador.tk2d.Slider>();
            Set(component, "_handle", Child(slider, "Handle").transform);
            return slider;
        }

        private static void SettingsPrefab() =>
            ViewPrefab<SettingsView>(ViewsNames.SettingsView, (view, slice) => {
                GameObject otherGames = Button(slice, "OtherGamesButton", -100f, 100f);
                otherGames.AddComponent<SelectableItem>();
                GameObject positions = Child(slice, "Positions");
                Child(positions, "WithoutJoystick").AddComponent<PositionSetterGroup>();
                Set(view, "_closeButton", Button(slice, "CloseButton", -150f, 100f));
                Set(view, "_lorriTecButtonBackground", Child(slice, "OtherGamesBackground"));
                Set(view, "_lorriTecButton", otherGames);
                Set(view, "_gameCenterButtonBackground", Child(slice, "GameCenterBackground"));
                Set(view, "_gameCenterButton", Button(slice, "GameCenterButton", -50f, 100f));
                Set(view, "_soundEffectSlider", SliderObject(slice, "SoundEffectSlider", -100f).GetComponent<peldador.tk2d.Slider>());
                Set(view, "_musicSlider", SliderObject(slice, "MusicSlider", 100f).GetComponent<peldador.tk2d.Slider>());
                Set(view, "_soundEffectSprite", Child(slice, "SoundEffectSprite").AddComponent<tk2dSprite>());
                Set(view, "_musicSprite", Child(slice, "MusicSprite").AddComponent<tk2dSprite>());
                Set(view, "_controlButtonBackground", Child(slice, "ControlBackground"));
                Set(view, "_controlButton", Button(slice, "ControlButton", 0f, 100f));
                Set(view, "_creditsButton", Button(slice, "CreditsButton", 50f, 100f));
                Set(view, "_cinematicButton", Button(slice, "CinematicButton", 100f, 100f));
                Set(view, "_controlSprite", Child(slice, "ControlSprite").AddComponent<tk2dSprite>());
                Set(view, "_right", Child(slice, "Right"));
                Set(view, "_multiplePositionsSetter", positions.AddComponent<MultiplePositionsSetter>());
                Set(view, "_volumeControlsObj", Child(slice, "VolumeControls"));
                Set(view, "_restorePurchasesObj", Button(slice, "RestoreBtn", 150f, 100f));
            });

        [Fact]
        public void SettingsSaveTheVolumesCycleTheControlAndLoadCreditsAndIntro()
        {
            SettingsPrefab();
            // A gamepad press saves Gamepad (LastInputOrigin): it shows as the first touch scheme.
            SaveManager.SetCurrentTouchMovementControllerType(TouchMovementControllerTypes.Gamepad);
            SettingsView settings = Open<SettingsView>(ViewsNames.SettingsView);
            tk2dBaseSprite control = settings.transform.FindChild("ControlSprite", true).GetComponent<tk2dBaseSprite>();
            Assert.Equal("SettingsControl012", control.spriteName);
            Tap(settings, "ControlButton");
            Assert.Equal(TouchMovementControllerTypes.Free, SaveManager.GetCurrentTouchMovementControllerType());
            Tap(settings, "ControlButton");
            Tap(settings, "ControlButton");
            Assert.Equal(TouchMovementControllerTypes.Fixed, SaveManager.GetCurrentTouchMovementControllerType());
            Assert.Equal("SettingsControl012", control.spriteName);

            Tap(settings.transform.FindChild("MusicSlider", true).gameObject, -20f);
            Assert.Equal(0.25f, SaveManager.GetMusicVolume(), 3);
            Assert.Equal(0.25f, SoundManager.MusicVolume, 3);
            Tap(settings.transform.FindChild("SoundEffectSlider", true).gameObject, -39.99f);
            Assert.Equal(0f, SaveManager.GetSoundEffectVolume(), 3);
            Assert.Equal(9, settings.transform.FindChild("SoundEffectSprite", true).GetComponent<tk2dBaseSprite>().spriteId);
            Tap(settings, "RestoreBtn");

            Tap(settings, "CreditsButton");
            RunUntilScene("Credits");
            settings = Open<SettingsView>(ViewsNames.SettingsView);
            Tap(settings, "CinematicButton");
            RunUntilScene("Cinematics");
            Assert.Equal(CutsceneType.Intro, LoadingManager.CustomParameter);
            SoundManager.SoundEffectVolume = SoundManager.MusicVolume = 1f;
        }
        // ---- The level-select scene ----

        private sealed class Map
        {
            public LevelSelectContainer Container;
            public Whale Whale;
            public readonly LevelShortcut[] Shortcuts = new LevelShortcut[4];
            public readonly TotemIcon[] Totems = new TotemIcon[4];
            public readonly Sprite Finished = new Sprite(), Unfinished = new Sprite(), SelectedFinished = new Sprite(), SelectedUnfinished = new Sprite();
            public int ArrivedOn;
        }

        /// <summary>
        /// What a LevelSelect scene holds: the map's camera with its container and item buttons,
        /// three level shortcuts, the paths between them with their dots, a totem icon per level and
        /// the whale; the scene's objects wake together, then start.
        /// </summary>
        private static Map BuildMap(int campaign = 1)
        {
            var map = new Map();
            var root = new GameObject("LevelSelectMap");
            root.SetActive(false);
            GameObject view = Child(root, "MapCamera");
            view.transform.localPosition = Vector3.zero;
            Camera camera = view.AddComponent<Camera>();
            camera.orthographic = true;
            camera.orthographicSize = 200f;
            map.Container = view.AddComponent<LevelSelectContainer>();
            Set(map.Container, "_campaignId", campaign);
            Set(map.Container, "_outfitsButton", Button(root, "OutfitsButton", -60f, -100f));
            Set(map.Container, "_fishingRodsButton", Button(root, "FishingRodsButton", 0f, -100f));
            Set(map.Container, "_hooksButton", Button(root, "HooksButton", 60f, -100f));
            GameObject whale = Child(root, "Whale");
            map.Whale = whale.AddComponent<Whale>();
            GameObject whaleSprite = Child(whale, "WhaleSprite");
            whaleSprite.AddComponent<Animator>();
            whaleSprite.AddComponent<WhaleAnimationBridge>();
            Set(map.Container, "_whale", map.Whale);
            for (int level = 1; level <= 3; level++) {
                GameObject shortcut = Button(root, "LevelShortcut_" + level, (level - 2) * 60f, 0f);
                LevelShortcut levelShortcut = map.Shortcuts[level] = shortcut.AddComponent<LevelShortcut>();
                Child(shortcut, "Sprite").AddComponent<SpriteRenderer>();
                Set(levelShortcut, "_levelIndex", level);
                Set(levelShortcut, "_finishedSprite", map.Finished);
                Set(levelShortcut, "_unfinishedSprite", map.Unfinished);
                Set(levelShortcut, "_selectedFinishedSprite", map.SelectedFinished);
                Set(levelShortcut, "_selectedUnfinishedSprite", map.SelectedUnfinished);
                GameObject totem = Child(root, "TotemIcon_" + level, (level - 2) * 60f, 40f);
                Set(map.Totems[level] = totem.AddComponent<TotemIcon>(), "_levelIndex", level);
                GameObject totemSprite = Child(totem, "TotemSprite");
                totemSprite.AddComponent<Animator>();
                totemSprite.AddComponent<TotemIconAnimationBridge>();
            }
            for (int level = 1; level <= 2; level++) {
                GameObject path = Child(root, level + "_" + (level + 1));
                path.transform.localPosition = Vector3.zero;
                Path component = path.AddComponent<Path>();
                Set(component, "_originLevelIndex", level);
                Set(component, "_destinationLevelIndex", level + 1);
                Child(path, "Dot1", (level - 2) * 60f + 20f, 5f).AddComponent<PathDot>();
                Child(path, "Dot2", (level - 2) * 60f + 40f, 5f).AddComponent<PathDot>();
            }
            root.SetActive(true);
            map.Container.WhaleArrivedOnLevel += level => map.ArrivedOn = level;
            Engine.Run(2);
            return map;
        }

        private static void HudPrefab() =>
            ViewPrefab<LevelSelectHUDView>(ViewsNames.LevelSelectHUDView, (view, slice) => {
                Set(view, "_campaignNameTextMesh", Text(slice, "CampaignName"));
                Set(view, "_settingsButton", Button(slice, "SettingsButton", -100f, 100f));
                Set(view, "_quitButton", Button(slice, "QuitButton", -50f, 100f));
                Set(view, "_backButton", Button(slice, "BackButton", -150f, 0f));
                Set(view, "_advanceButton", Button(slice, "AdvanceButton", 150f, 0f));
                Set(view, "_playButton", Button(slice, "PlayButton", 0f, -100f));
                Set(view, "_pcPlayButton", Button(slice, "PcPlayButton", 50f, -100f));
                Set(view, "_settingsHint", Text(slice, "SettingsHint"));
                Set(view, "_quitHint", Text(slice, "QuitHint"));
                Set(view, "_tabBackHint", Text(slice, "TabBackHint"));
                Set(view, "_tabNextHint", Text(slice, "TabNextHint"));
            });

        /// <summary>A fresh save of a player who has played level 1_1 and seen the first world's dialog.</summary>
        private static void FreshMapSave(bool dialogSeen = true)
        {
            World.UseFreshSave();
            // As every launch does.
            SaveManager.SetAlreadyWatchedLevelVideo(new LevelIdentification(1, 1));
            SaveManager.SetLastPlayedLevel(new LevelIdentification(1, 1));
            SaveManager.SetDisplayedDialogForLevelSelect(1, dialogSeen);
            HudPrefab();
        }

        private static LevelSelectHUDView Hud() => UnityEngine.Object.FindObjectOfType<LevelSelectHUDView>();

        [Fact]
        public void LevelSelectHudShowsTheCampaignTheNextArrowOnceItsLastLevelIsBeatenAndOpensViews()
        {
            FreshMapSave();
            SettingsPrefab();
            ViewPrefab<QuitView>(ViewsNames.QuitView, (view, slice) => { });
            SaveManager.SetIsLevelUnlocked(new LevelIdentification(1, 2), true);
            Map map = BuildMap();
            LevelSelectHUDView hud = Hud();
            Assert.True(IsOpen(hud));
            Assert.Equal("First Beach - Level 1", hud.transform.FindChild("CampaignName", true).GetComponent<tk2dTextMesh>().text);
            GameObject advance = hud.transform.FindChild("AdvanceButton", true).gameObject;
            Assert.False(advance.activeSelf);
            Assert.False(hud.transform.FindChild("BackButton", true).gameObject.activeSelf);

            SaveManager.SetIsLevelBeaten(new LevelIdentification(1, 3), true);
            Command(RIGHT);
            Assert.Equal(2, map.Container.SelectedLevelIndex);
            Assert.Equal("First Beach - Level 2", hud.transform.FindChild("CampaignName", true).GetComponent<tk2dTextMesh>().text);
            Assert.True(advance.activeSelf);

            Tap(hud, "SettingsButton");
            SettingsView settings = UnityEngine.Object.FindObjectOfType<SettingsView>();
            Assert.True(IsOpen(settings));
            Command(BACK);
            Assert.False(IsOpen(settings));
            Command(BACK);
            QuitView quit = UnityEngine.Object.FindObjectOfType<QuitView>();
            Assert.True(IsOpen(quit));
            Command(BACK);
            Assert.False(IsOpen(quit));

            Command(LEFT);
            Tap(hud, "PlayButton");
            RunUntilScene("1_1");
        }

        [Fact]
        public void LevelSelectMapShowsTheSavePlaysPendingAnimationsOnceAndMovesTheWhale()
        {
            FreshMapSave();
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
            map.Totems[1].GetComponentInChildren<TotemIconAnimationBridge>().OnBrokenAnimationFinished();
            Assert.True(map.Totems[1].Beaten);
            Engine.Run(60);
            Assert.True(map.Shortcuts[2].Visible);
            Assert.Equal(Vector3.one, map.Shortcuts[2].transform.localScale);
            Assert.Equal(map.Unfinished, map.Shortcuts[2].GetComponentInChildren<SpriteRenderer>().sprite);

            Tap(map.Shortcuts[3].gameObject);
            Assert.Equal(1, map.Container.SelectedLevelIndex);
            Tap(map.Shortcuts[2].gameObject);
            Assert.Equal(2, map.Container.SelectedLevelIndex);
            map.Whale.GetComponentInChildren<WhaleAnimationBridge>().OnShouldBeginMoving();
            Engine.Run(50);
            Assert.Equal(2, map.ArrivedOn);
            Assert.Equal(map.Shortcuts[2].transform.position.x, map.Whale.transform.position.x, 3);

            Leave();
            map = BuildMap();
            Assert.True(map.Totems[1].Beaten);
            Assert.True(map.Shortcuts[2].Visible);
            Assert.Equal(map.SelectedFinished, map.Shortcuts[1].GetComponentInChildren<SpriteRenderer>().sprite);
            Leave();
        }
    }
}
