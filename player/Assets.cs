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
