// The game's prefabs that the host holds and the start flow loads, in their blank form: the
// components each carries and how they are wired, with no art (engine data is not written).
using System;
using System.Collections.Generic;
using System.Linq;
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
                p.AddComponent<Camera>();
                Wire(p.AddComponent<PleaseWaitView>(), "_cancelButtonObj", Child(Child(p, "Slice", typeof(LayerSlice)), "CancelBtn"));
            });
            // The item-unlocked view that an opened chest shows: the item's icon, name and description, the equip and skip buttons.
            Prefab("Prefabs/Views/ItemUnlockedView", p => {
                p.AddComponent<Camera>();
                var view = p.AddComponent<ItemUnlockedView>();
                GameObject slice = Child(p, "Slice", typeof(LayerSlice));
                Wire(view, "_itemIconSprite", Child(slice, "ItemIcon", typeof(tk2dSprite)).GetComponent<tk2dSprite>());
                Wire(view, "_itemNameTextMesh", Child(slice, "ItemName", typeof(tk2dTextMesh)).GetComponent<tk2dTextMesh>());
                Wire(view, "_itemDescriptionTextMesh", Child(slice, "ItemDescription", typeof(tk2dTextMesh)).GetComponent<tk2dTextMesh>());
                Wire(view, "_equipButton", Child(slice, "EquipBtn"));
                Wire(view, "_skipButton", Child(slice, "SkipBtn"));
            });
            // The watch-video view: a layer slice holding the buttons, the texts and the template of a video indicator.
            Prefab("Prefabs/Views/WatchVideoView", p => {
                p.AddComponent<Camera>();
                var view = p.AddComponent<WatchVideoView>();
                GameObject slice = Child(p, "Slice", typeof(LayerSlice));
                Wire(view, "_videoIndicatorTemplate", Child(Child(slice, "VideoIndicators"), "VideoIndicator", typeof(tk2dSlicedSprite), typeof(VideoCooldownSlicedIndicator)));
                foreach (var (field, name) in new[] { ("_watchVideoBtn", "BtnWatch1"), ("_specialWatchVideoBtn", "BtnWatch2"), ("_buyBtn", "BtnBuy1"), ("_specialBuyBtn", "BtnBuy2"),
                    ("_noVideosAvailableObj", "NoVideosAvailable"), ("_closeButton", "CloseButton"), ("_payWallBG", "PayWallBG"), ("orObj", "Or") })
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
                foreach (var (field, x) in new[] { ("_quitLevel", -40f), ("_restart", 0f), ("_resume", 40f) }) {
                    GameObject button = Child(slice, field.Trim('_'), typeof(BoxCollider), typeof(ITouchable));
                    button.transform.localPosition = new Vector3(x, 40f, 10f);
                    button.GetComponent<BoxCollider>().size = new Vector3(20f, 20f, 1f);
                    Wire(view, field, button);
                }
                Wire(view, "_audioOptions", Child(slice, "AudioOptions"));
                Wire(view, "_levelOptions", Child(slice, "LevelOptions"));
                foreach (string name in new[] { "SoundEffect", "Music" }) {
                    GameObject slider = Child(slice, name + "Slider", typeof(BoxCollider));
                    slider.transform.localPosition = new Vector3(0f, name == "Music" ? -60f : -30f, 10f);
                    slider.GetComponent<BoxCollider>().size = new Vector3(80f, 8f, 1f);
                    Wire(slider.AddComponent<peldador.tk2d.Slider>(), "_handle", Child(slider, "Handle").transform);
                    Wire(view, "_" + char.ToLower(name[0]) + name.Substring(1) + "Slider", slider.GetComponent<peldador.tk2d.Slider>());
                    Wire(view, "_" + char.ToLower(name[0]) + name.Substring(1) + "Sprite", Child(slice, name + "Sprite", typeof(tk2dSprite)).GetComponent<tk2dSprite>());
                }
            });
            Prefab("Prefabs/MainCharacter", Prefabs.BuildMainCharacter);
            // Every pooled prefab carries a PoolElement, beside the game's class that the pool's alias names.
            foreach (PoolReference pooled in Enumerable.Where(PoolDatabaseScriptableObject.Instance.PoolElementsReferences, r => !given.Contains(r.Path))) {
                Type named = Enumerable.FirstOrDefault(typeof(PoolElement).Assembly.GetTypes(), t => t.Name == pooled.Alias && typeof(Component).IsAssignableFrom(t));
                Prefab(pooled.Path, Prefabs.ForPooled(named));
            }
            foreach (ParticleAlias alias in Enum.GetValues(typeof(ParticleAlias)))
                Prefab("Particles/" + alias, p => { p.AddComponent<ParticleSystem>(); p.AddComponent<PoolElement>(); });
            foreach (TrailAlias alias in Enum.GetValues(typeof(TrailAlias)))
                Prefab("Particles/" + alias, p => { p.AddComponent<TrailRenderer>(); p.AddComponent<PoolElement>(); });
        }
    }
}
