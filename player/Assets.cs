// The game's prefabs that the host holds and the start flow loads, in their blank form: the
// components each carries and how they are wired, with no art (engine data is not written).
using System;
using System.Collections.Generic;
using System.Linq;
using peldador.Skyfish;
using peldador.Skyfish.Particles;
using peldador.Skyfish.Views;
using peldador.Skyfish.Views.LayerSystemViews;
using peldador.Skyfish.Views.Loading;
using peldador.Utils;
using peldador.Utils.LayerSystem;
using UnityEngine;
using static Player.Prefabs;

namespace Player
{
    public static class Assets
    {
        public static void Add()
        {
            Prefabs.Layers();
            var given = new HashSet<string>();
            void Prefab(string path, Action<GameObject> build) { given.Add(path); Resources.AddPrefab(path, build); }
            // A view's button: the collider that a touch through the view's orthographic camera meets at (x, y) and the
            // ITouchable it presses; with an index, the SelectableItem that the view's arrows and COMMIT walk too.
            GameObject Button(GameObject parent, string name, float x, float y, int index = -1)
            {
                GameObject button = Child(parent, name, typeof(BoxCollider), typeof(ITouchable));
                button.transform.localPosition = new Vector3(x, y, 10f);
                button.GetComponent<BoxCollider>().size = new Vector3(20f, 20f, 1f);
                if (index >= 0) button.AddComponent<SelectableItem>().Index = index;
                return button;
            }
            tk2dTextMesh Text(GameObject parent, string name) => Child(parent, name, typeof(tk2dTextMesh)).GetComponent<tk2dTextMesh>();
            // A view's two volume sliders (effects, music) and their icons; each handle is the SelectableItem of that index that the view's
            // volume control moves.
            void VolumeSliders(Component view, GameObject slice, params (string name, float x, float y, int index)[] sliders)
            {
                foreach (var (name, x, y, index) in sliders) {
                    GameObject slider = Child(slice, name + "Slider", typeof(BoxCollider));
                    slider.transform.localPosition = new Vector3(x, y, 10f);
                    slider.GetComponent<BoxCollider>().size = new Vector3(80f, 8f, 1f);
                    GameObject handle = Child(slider, "Handle");
                    handle.AddComponent<SelectableItem>().Index = index;
                    Wire(slider.AddComponent<peldador.tk2d.Slider>(), "_handle", handle.transform);
                    string field = "_" + char.ToLower(name[0]) + name.Substring(1);
                    Wire(view, field + "Slider", slider.GetComponent<peldador.tk2d.Slider>());
                    Wire(view, field + "Sprite", Child(slice, name + "Sprite", typeof(tk2dSprite)).GetComponent<tk2dSprite>());
                }
            }

            Prefab("Prefabs/Views/LoadingView", p => {
                p.AddComponent<Camera>();
                var view = p.AddComponent<LoadingView>();
                Wire(view, "_animator", p.AddComponent<Animator>());
            });
            Prefab("Prefabs/Views/WhiteLoadingView", p => {
                p.AddComponent<Camera>();
                p.AddComponent<WhiteLoadingView>();
            });
            Prefab("Prefabs/Views/PleaseWaitView", p => {
                p.AddComponent<Camera>().orthographic = true;
                Wire(p.AddComponent<PleaseWaitView>(), "_cancelButtonObj", Button(Child(p, "Slice", typeof(LayerSlice)), "CancelBtn", 0f, -100f));
            });
            // The item-unlocked view that an opened chest shows: the item's icon, name and description, the equip and skip buttons.
            Prefab("Prefabs/Views/ItemUnlockedView", p => {
                p.AddComponent<Camera>().orthographic = true;
                var view = p.AddComponent<ItemUnlockedView>();
                GameObject slice = Child(p, "Slice", typeof(LayerSlice));
                Wire(view, "_itemIconSprite", Child(slice, "ItemIcon", typeof(tk2dSprite)).GetComponent<tk2dSprite>());
                Wire(view, "_itemNameTextMesh", Text(slice, "ItemName"));
                Wire(view, "_itemDescriptionTextMesh", Text(slice, "ItemDescription"));
                Wire(view, "_equipButton", Button(slice, "EquipBtn", -30f, -50f, 0));
                Wire(view, "_skipButton", Button(slice, "SkipBtn", 30f, -50f, 1));
            });
            // The watch-video view: a layer slice holding the buttons, the texts and the template of a video indicator.
            Prefab("Prefabs/Views/WatchVideoView", p => {
                p.AddComponent<Camera>().orthographic = true;
                var view = p.AddComponent<WatchVideoView>();
                GameObject slice = Child(p, "Slice", typeof(LayerSlice));
                Wire(view, "_videoIndicatorTemplate", Child(Child(slice, "VideoIndicators"), "VideoIndicator", typeof(tk2dSlicedSprite), typeof(VideoCooldownSlicedIndicator)));
                // COMMIT starts on the purchase; the special offers, which the paywall only hides, are left to a touch.
                foreach (var (field, name, x, y, index) in new[] { ("_buyBtn", "BtnBuy1", 40f, -40f, 0), ("_watchVideoBtn", "BtnWatch1", -40f, -40f, 1), ("_closeButton", "CloseButton", 150f, 100f, 2),
                    ("_specialWatchVideoBtn", "BtnWatch2", -40f, -80f, -1), ("_specialBuyBtn", "BtnBuy2", 40f, -80f, -1) })
                    Wire(view, field, Button(slice, name, x, y, index));
                foreach (var (field, name) in new[] { ("_noVideosAvailableObj", "NoVideosAvailable"), ("_payWallBG", "PayWallBG"), ("orObj", "Or") })
                    Wire(view, field, Child(slice, name));
                slice.transform.Find("PayWallBG").gameObject.SetActive(false);
                Wire(view, "mAnotherVideoTextMesh", Child(slice, "AnotherVideoText", typeof(tk2dTextMesh)).GetComponent<tk2dTextMesh>());
                Wire(view, "mBuyAndPriceTextMesh", Child(slice, "BuyAndPriceText", typeof(tk2dTextMesh)).GetComponent<tk2dTextMesh>());
            });
            // The level's intro card: the level's and the chapter's names.
            Prefab("Prefabs/Views/LevelIntroView", p => {
                p.AddComponent<Camera>();
                var view = p.AddComponent<LevelIntroView>();
                GameObject slice = Child(p, "Slice", typeof(LayerSlice));
                Wire(view, "_levelNameTextMesh", Child(slice, "LevelName", typeof(tk2dTextMesh)).GetComponent<tk2dTextMesh>());
                Wire(view, "_chapterNameTextMesh", Child(slice, "ChapterName", typeof(tk2dTextMesh)).GetComponent<tk2dTextMesh>());
            });
            // The boss's name card.
            Prefab("Prefabs/Views/BossFightIntroView", p => {
                p.AddComponent<Camera>();
                var view = p.AddComponent<BossFightIntroView>();
                Wire(view, "_bossNameTextMesh", Child(Child(p, "Slice", typeof(LayerSlice)), "BossName", typeof(tk2dTextMesh)).GetComponent<tk2dTextMesh>());
            });
            // The on-screen controller of a level: the attack and cast buttons (each with its tutorial animation) and the tutorial prompts.
            Prefab("Controllers/Controller", p => {
                foreach (Type button in new[] { typeof(AttackButton), typeof(CastButton) })
                    Child(Child(p, button.Name, button), "Tutorial", typeof(Animator), typeof(SpriteRenderer)).SetActive(false);
                var controller = p.AddComponent<OnScreenController>();
                foreach (string field in new[] { "_moveTutorialHand", "_moveTutorialText", "_hookGamepadTutorialObj", "_attackGamepadTutorialObj", "_hookSiriRemoteTutorialObj", "_attackSiriRemoteTutorialObj", "_mouseHookTutorial", "_mouseAttackTutorial" }) {
                    GameObject prompt = Child(p, field.Trim('_'));
                    prompt.SetActive(false);
                    Wire(controller, field, prompt);
                }
            });
            // The white fade over everything at a level's end: its camera and the white background it fades.
            Prefab("Prefabs/Views/WhiteFadeView", p => {
                p.AddComponent<Camera>();
                Wire(p.AddComponent<peldador.Skyfish.Views.WhiteFadeView>(), "_fadeBackground", Child(p, "Background", typeof(SpriteRenderer)).GetComponent<SpriteRenderer>());
            });
            // The level's pause view: the quit, restart and resume buttons, the option groups, the volume sliders and their icons.
            Prefab("Prefabs/Views/PauseView", p => {
                p.AddComponent<Camera>().orthographic = true;
                var view = p.AddComponent<PauseView>();
                GameObject slice = Child(p, "Slice", typeof(LayerSlice));
                // The sliders' handles are the items 0 and 1 that the view hands its volume control (below); the buttons follow.
                foreach (var (field, x, index) in new[] { ("_quitLevel", -40f, 2), ("_restart", 0f, 3), ("_resume", 40f, 4) })
                    Wire(view, field, Button(slice, field.Trim('_'), x, 40f, index));
                Wire(view, "_audioOptions", Child(slice, "AudioOptions"));
                Wire(view, "_levelOptions", Child(slice, "LevelOptions"));
                VolumeSliders(view, slice, ("SoundEffect", 0f, -30f, 0), ("Music", 0f, -60f, 1));
            });
            // The level-select map's HUD: the campaign's title, the arrows between campaigns, the play, settings and quit buttons, the gamepad's hints.
            Prefab("Prefabs/Views/LevelSelectHUDView", p => {
                p.AddComponent<Camera>().orthographic = true;
                var view = p.AddComponent<LevelSelectHUDView>();
                GameObject slice = Child(p, "Slice", typeof(LayerSlice));
                Wire(view, "_campaignNameTextMesh", Text(slice, "CampaignName"));
                foreach (var (field, x, y) in new[] { ("_settingsButton", -100f, 100f), ("_quitButton", -50f, 100f), ("_backButton", -150f, 0f), ("_advanceButton", 150f, 0f), ("_playButton", 0f, -100f), ("_pcPlayButton", 50f, -100f) })
                    Wire(view, field, Button(slice, char.ToUpper(field[1]) + field.Substring(2), x, y));
                foreach (string field in new[] { "_settingsHint", "_quitHint", "_tabBackHint", "_tabNextHint" })
                    Wire(view, field, Text(slice, char.ToUpper(field[1]) + field.Substring(2)));
            });
            // The settings: the control, credits, intro, other games, achievements, restore and close buttons, the volume sliders
            // (their handles are the items 3 and 4 that the gamepad's arrows move) and the layout group that the view applies.
            Prefab("Prefabs/Views/SettingsView", p => {
                p.AddComponent<Camera>().orthographic = true;
                var view = p.AddComponent<SettingsView>();
                GameObject slice = Child(p, "Slice", typeof(LayerSlice));
                foreach (var (field, name, x, index) in new[] { ("_controlButton", "ControlButton", 0f, 0), ("_creditsButton", "CreditsButton", 50f, 1), ("_cinematicButton", "CinematicButton", 100f, 2),
                    ("_restorePurchasesObj", "RestoreBtn", 150f, 7), ("_closeButton", "CloseButton", -150f, 8) })
                    Wire(view, field, Button(slice, name, x, 100f, index));
                foreach (var (field, name, x, index) in new[] { ("_lorriTecButton", "OtherGames", -100f, 5), ("_gameCenterButton", "GameCenter", -50f, 6) }) {
                    GameObject background = Child(slice, name + "Background");
                    background.transform.localPosition = new Vector3(x, 100f, 0f);
                    Wire(view, field + "Background", background);
                    Wire(view, field, Button(background, name + "Button", 0f, 0f, index));
                }
                Wire(view, "_controlButtonBackground", Child(slice, "ControlBackground"));
                Wire(view, "_controlSprite", Child(slice, "ControlSprite", typeof(tk2dSprite)).GetComponent<tk2dSprite>());
                Wire(view, "_right", Child(slice, "Right"));
                Wire(view, "_volumeControlsObj", Child(slice, "VolumeControls"));
                VolumeSliders(view, slice, ("SoundEffect", -100f, -50f, 3), ("Music", 100f, -50f, 4));
                GameObject positions = Child(slice, "Positions");
                Child(positions, "WithoutJoystick", typeof(PositionSetterGroup));
                Wire(view, "_multiplePositionsSetter", positions.AddComponent<MultiplePositionsSetter>());
            });
            // The quit question: no (where COMMIT starts) and yes.
            Prefab("Prefabs/Views/QuitView", p => {
                p.AddComponent<Camera>().orthographic = true;
                p.AddComponent<QuitView>();
                GameObject slice = Child(p, "Slice", typeof(LayerSlice));
                Button(slice, "NoButton", -40f, 0f, 0);
                Button(slice, "YesButton", 40f, 0f, 1);
            });
            // The items of a category: the close button, four item cards (items 1 to 4, by the category's values), the selector,
            // the hero's model and the details of every outfit, hook and rod that it draws.
            Prefab("Prefabs/Views/ItemsView", p => {
                p.AddComponent<Camera>().orthographic = true;
                var view = p.AddComponent<ItemsView>();
                GameObject slice = Child(p, "Slice", typeof(LayerSlice));
                Wire(view, "_closeButton", Button(slice, "CloseButton", 150f, 100f, 0));
                Wire(view, "_selector", Child(slice, "Selector", typeof(tk2dSlicedSprite)).GetComponent<tk2dSlicedSprite>());
                Wire(view, "_categoryTextMesh", Text(slice, "Category"));
                for (int item = 1; item <= 4; item++) {
                    GameObject card = Button(slice, "Item" + item, -150f + 60f * item, 0f, item);
                    var itemCard = card.AddComponent<LockableItemCard>();
                    Wire(itemCard, "_iconSprite", Child(card, "Icon", typeof(tk2dSprite)).GetComponent<tk2dSprite>());
                    Wire(itemCard, "_titleTextMesh", Text(card, "Title"));
                    Wire(itemCard, "_descriptionTextMesh", Text(card, "Description"));
                    Wire(itemCard, "_newAdviseIcon", Child(card, "New", typeof(tk2dSprite), typeof(NewAdviseIcon)).GetComponent<NewAdviseIcon>());
                    Wire(view, "_item" + item, itemCard);
                }
                var model = Child(slice, "Model", typeof(MainCharacterModel)).GetComponent<MainCharacterModel>();
                foreach (string part in new[] { "_body", "_cape", "_head", "_line", "_lure", "_fishingRod" })
                    Wire(model, part, Child(model.gameObject, part.Trim('_'), typeof(SpriteRenderer)).GetComponent<SpriteRenderer>());
                Wire(view, "_model", model);
                GameObject details = Child(slice, "Details", typeof(DetailsContainer));
                for (int skin = 0; skin < 4; skin++) {
                    Wire(Child(details, "Outfit" + skin, typeof(SkinDetails)).GetComponent<SkinDetails>(), "_targetSkin", (MainCharacterSkins)skin);
                    Wire(Child(details, "Hook" + skin, typeof(HookDetails)).GetComponent<HookDetails>(), "_targetSkin", (HookSkins)skin);
                    Wire(Child(details, "Rod" + skin, typeof(FishingRodDetails)).GetComponent<FishingRodDetails>(), "_targetSkin", (FishingRodSkins)skin);
                }
                Wire(view, "_recipeContainer", details.GetComponent<DetailsContainer>());
            });
            // The whale's dialog: the typed text, the next/OK button with its label, the skip button (the view spreads it over the screen), the text's background.
            // Its camera holds the size that the views are made for (StartScript's 540, as the layer system gives it), which its Awake reads.
            Prefab("Prefabs/Views/WhaleDialogView", p => {
                Camera camera = p.AddComponent<Camera>();
                camera.orthographic = true;
                camera.orthographicSize = Constants.GAME_ORTOGRAPHIC_SIZE;
                var view = p.AddComponent<WhaleDialogView>();
                GameObject slice = Child(p, "Slice", typeof(LayerSlice));
                Wire(view, "_text", Text(slice, "Text"));
                Wire(view, "_typingBehaviour", Child(slice, "Typing", typeof(peldador.Utils.Typing.TypingBehaviour)).GetComponent<peldador.Utils.Typing.TypingBehaviour>());
                GameObject button = Button(slice, "Button", 150f, -100f);
                Wire(view, "_buttonText", Text(button, "ButtonText"));
                Wire(view, "_button", button);
                Wire(view, "_skipButton", Button(slice, "SkipButton", 0f, 0f));
                Wire(view, "_backgroundText", Child(slice, "Background", typeof(tk2dSlicedSprite)).GetComponent<tk2dSlicedSprite>());
            });
            Prefab("Prefabs/MainCharacter", Prefabs.BuildMainCharacter);
            // Every pooled prefab carries a PoolElement, beside the game's class that the pool's alias names.
            foreach (PoolReference pooled in Enumerable.Where(PoolDatabaseScriptableObject.Instance.PoolElementsReferences, r => !given.Contains(r.Path))) {
                Type named = Enumerable.FirstOrDefault(typeof(PoolElement).Assembly.GetTypes(), t => t.Name == pooled.Alias && typeof(Component).IsAssignableFrom(t));
                Prefab(pooled.Path, Prefabs.ForPooled(named));
            }
            // Non-looping, as the one-shot effects are, so they end and go back to their pools; nothing reads whether the others loop.
            foreach (ParticleAlias alias in Enum.GetValues(typeof(ParticleAlias)))
                Prefab("Particles/" + alias, p => { Wire(p.AddComponent<ParticleSystem>(), "m_Looping", false); p.AddComponent<PoolElement>(); });
            foreach (TrailAlias alias in Enum.GetValues(typeof(TrailAlias)))
                Prefab("Particles/" + alias, p => { p.AddComponent<TrailRenderer>(); p.AddComponent<PoolElement>(); });
        }
    }
}
