using System;
using System.Reflection;
using peldador.Skyfish;
using peldador.Skyfish.Views;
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

        private static Vector3 ScreenPoint(GameObject target, float dx = 0f) =>
            target.GetComponentInParent<Camera>().WorldToScreenPoint(target.transform.position + new Vector3(dx, 0f, 0f));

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
            LoadingManager.LoadAnotherScene("MenuTests");
            RunUntilScene("MenuTests");
        }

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
    }
}
