/*
 * Plays a real level frame by frame. Tests set axes and buttons on player 0's Rewired controller,
 * advance frames with Engine.Step or Engine.Run, and then assert on positions, sorting orders,
 * sprites, materials, time scale and save counters. Play loads level 1_2 on a fresh save and
 * records how many exceptions have been logged so far. Leave unloads the level and requires that
 * count to be unchanged, so every test that calls Play ends with Leave. Extra scene objects are
 * built in Play's callback and wired by field name through Player.Prefabs. The last few tests
 * build their objects without a level and destroy them themselves.
 */
using System.Reflection;
using peldador.Skyfish;
using peldador.Skyfish.AreaManagement;
using peldador.Skyfish.Characters;
using peldador.Skyfish.Characters.Enemies;
using peldador.Skyfish.Effects;
using peldador.Skyfish.HookPullable;
using peldador.Skyfish.LevelManagement;
using peldador.Skyfish.Objects;
using peldador.Skyfish.Sorting;
using peldador.Skyfish.Water;
using peldador.Skyfish.Weapons;
using peldador.Skyfish.Views.LayerSystemViews;
using peldador.Utils.LayerSystem;
using UnityEngine;
using Xunit;
using Assert = Xunit.Assert;

namespace Tests
{
    /// <summary>Playing a level, driven with the Rewired stand-in and the engine's frames: one test for each thing the hero does, then the rules they rest on.</summary>
    public class PlayTests
    {
        /// <summary>
        /// xUnit creates a new instance for every test, so the engine is booted again before each
        /// one.
        /// </summary>
        public PlayTests() => World.Boot();

        /// <summary>
        /// Lays out a totem the way the tests need it. The slash receiver and hit tint sit on the
        /// root, and a Body child holds the sprite renderer, Animator and animation bridge. The
        /// Totem component is wired by field name to the state sprites and that renderer. No
        /// collider is added, so callers whose hero must slash it add a BoxCollider themselves.
        /// </summary>
        private static Totem BuildTotem(Sprite[] states)
        {
            var gameObject = new GameObject("Totem");
            gameObject.AddComponent<SlashReceiver>();
            gameObject.AddComponent<HitTintApply>();
            var body = new GameObject("Body").AddComponent<SpriteRenderer>();
            body.gameObject.AddComponent<Animator>();
            body.gameObject.AddComponent<TotemAnimationBridge>();
            body.transform.parent = gameObject.transform;
            Totem totem = gameObject.AddComponent<Totem>();
            Player.Prefabs.Wire(totem, "_statesSprites", states);
            Player.Prefabs.Wire(totem, "_bodySpriteRenderer", body);
            return totem;
        }

        /// <summary>
        /// WALK and FISH ids are set as axes on the controller, and the rest as buttons.
        /// </summary>
        private const int WALK_X = 0, WALK_Z = 1, FISH_X = 2, FISH_Z = 3, ATTACK = 4, AIM = 6, PAUSE = 12, COMMIT = 10, DOWN = 14, CANCEL_CAST = 23;

        private static Rewired.Player Pad => Rewired.ReInput.players.GetPlayer(0);

        /// <summary>Loads the level scene (level 1_2: no tutorial) on a save never played and lets its intro close, so the hero takes input.</summary>
        private static LevelScene Play(System.Action<LevelScene> add = null)
        {
            // A fresh save and a cleared checkpoint make the level start at its main spawn,
            // whatever an earlier test left behind.
            World.UseFreshSave();
            LoadingManager.Checkpoint = null;
            // Only exceptions logged after this point make Leave fail.
            sExceptions = Debug.Exceptions.Count;
            LevelScene scene = LevelScene.Load("1_2", add);
            Engine.Run(150);
            return scene;
        }

        private static int sExceptions;

        /// <summary>Leaves the level, and checks that no script threw while it was played and left.</summary>
        private static void Leave()
        {
            LevelScene.Leave();
            Assert.Equal(sExceptions, Debug.Exceptions.Count);
        }

        /// <summary>
        /// The button is down for one frame and up for the next, so code reacting to either the
        /// press or the release sees it exactly once.
        /// </summary>
        private static void Press(int action)
        {
            Pad.SetButton(action, true);
            Engine.Step();
            Pad.SetButton(action, false);
            Engine.Step();
        }

        /// <summary>Holds the walk stick for a number of frames, then lets it go and lets the hero stop.</summary>
        private static void Walk(float x, float z, int frames)
        {
            Pad.SetAxis(WALK_X, x);
            Pad.SetAxis(WALK_Z, z);
            Engine.Run(frames);
            Pad.SetAxis(WALK_X, 0f);
            Pad.SetAxis(WALK_Z, 0f);
            // Five idle frames follow the release before the caller measures the hero's position.
            Engine.Run(5);
        }

        /// <summary>The walk stick moves the hero at the configured speeds; the camera follows; the hero's sprites follow its depth.</summary>
        [Fact]
        public void TheWalkStickMovesTheHeroSlowerWhileAimingOrPoisonedAndTheCameraFollows()
        {
            LevelScene level = Play();
            MainCharacter hero = level.Hero;
            // The stick is held for 25 frames of 0.02 s, which is 0.5 s. At a velocity v the hero
            // should cover 0.5·v, compared after rounding to one decimal place.
            const float HELD = 25 * 0.02f;
            Vector3 start = hero.transform.position, camera = level.Camera.transform.position;
            Walk(1f, 0f, 25);
            Assert.Equal(hero.Configuration.MaximumVelocity * HELD, hero.transform.position.x - start.x, 1);
            // The camera has moved more than 100 units east with the hero.
            Assert.True(level.Camera.transform.position.x > camera.x + 100f);

            // Farther up the ground, the hero is drawn behind what it was drawn in front of.
            SpriteRenderer sprite = hero.transform.Find("Body/BodySprite").GetComponent<SpriteRenderer>(), rod = hero.transform.Find("FishingRod/Caster/Sprite").GetComponent<SpriteRenderer>();
            int order = sprite.sortingOrder, rodOrder = rod.sortingOrder;
            // Walking north, toward larger z, lowers the sorting order of both the body sprite and
            // the rod sprite.
            Walk(0f, 1f, 10);
            Assert.True(sprite.sortingOrder < order);
            Assert.True(rod.sortingOrder < rodOrder);

            start = hero.transform.position;
            // The poison is applied only for this walk and removed before the assert, so the
            // following segment is measured without it.
            hero.ApplySlimyGroundPoisonEffect();
            Walk(-1f, 0f, 25);
            hero.RemoveSlimyGroundPoisonEffect();
            Assert.Equal(-hero.Configuration.PoisonedMaximumVelocity * HELD, hero.transform.position.x - start.x, 1);

            start = hero.transform.position;
            // Holding the fishing stick south keeps the rod aiming throughout the walk, which
            // brings in the fishing speed. It is released only after the measurement.
            Pad.SetAxis(FISH_Z, -1f);
            Walk(-1f, 0f, 25);
            Assert.Equal(-hero.Configuration.MaximumVelocityWhenFishing * HELD, hero.transform.position.x - start.x, 1);
            Pad.SetAxis(FISH_Z, 0f);
            Leave();
        }

        /// <summary>Casts with what is set up, and follows the hook until the rod is done: how far from the hero it went.</summary>
        private static float FollowCast(FishingRod rod, System.Action onFlying = null)
        {
            // Distances are measured from the rod's position at the cast, with RemoveY applied, so
            // only ground-plane distance counts.
            Vector3 from = rod.transform.position;
            float farthest = 0f;
            // Steps for up to 200 frames and stops early once the rod stops fishing. If the hook
            // is still out after that, the asserts below fail.
            for (int frame = 0; frame < 200 && rod.IsFishing; frame++)
            {
                Engine.Step();
                // Frames without a hook are skipped, so they add nothing to the distance.
                if (rod.CurrentWorkingHook == null) continue;
                farthest = Mathf.Max(farthest, (rod.CurrentWorkingHook.transform.position - from).RemoveY().magnitude);
                // The callback runs once, on the first frame the hook is past 100 units, and is
                // then cleared.
                if (farthest > 100f) { onFlying?.Invoke(); onFlying = null; }
            }
            Assert.False(rod.IsFishing);
            Assert.Null(rod.CurrentWorkingHook);
            return farthest;
        }

        /// <summary>The fishing stick aims, its release casts the hook, which flies out and returns; CANCEL_CAST pulls it back; a Scene wall stops it.</summary>
        [Fact]
        public void TheFishingStickAimsItsReleaseCastsTheHookWhichReturnsAndCancelOrAWallStopsIt()
        {
            // The wall is on the Scene layer and centred 250 units south of the spawn, so only a
            // southward cast meets it.
            LevelScene level = Play(scene => {
                var wall = new GameObject("Wall", typeof(BoxCollider)) { layer = LayerMask.NameToLayer("Scene") };
                wall.transform.position = LevelScene.MainSpawn + new Vector3(0f, 0f, -250f);
                wall.GetComponent<BoxCollider>().size = new Vector3(400f, 100f, 60f);
            });
            FishingRod rod = level.Hero.FishingRod;
            Pad.SetAxis(FISH_Z, 1f);
            Engine.Run(3);
            Assert.True(rod.IsAiming);
            Pad.SetAxis(FISH_Z, 0f);
            Engine.Step();
            Assert.False(rod.IsAiming);
            // Nothing lies north, so the hook flies its full 450 units, compared after rounding to
            // whole units.
            Assert.Equal(450f, FollowCast(rod), 0);

            Pad.SetAxis(FISH_Z, -1f);
            Engine.Run(3);
            Pad.SetAxis(FISH_Z, 0f);
            Engine.Step();
            // The wall is 60 deep, so its near face is at 250 − 30 = 220 units south, and the hook
            // turns back between 200 and 230.
            Assert.InRange(FollowCast(rod), 200f, 230f);

            // With a mouse: AIM held aims at the pointer, its release casts, CANCEL_CAST pulls the hook back.
            Rewired.Mouse mouse = Rewired.ReInput.ConnectMouse();
            // The pointer goes where a point 300 units north of the hero lands on screen, so
            // aiming follows the mouse northward.
            Input.mousePosition = level.Camera.WorldToScreenPoint(level.Hero.transform.position + new Vector3(0f, 0f, 300f));
            Pad.SetButton(AIM, true);
            Engine.Run(2);
            Assert.True(rod.IsAiming);
            Pad.SetButton(AIM, false);
            Engine.Step();
            // CANCEL_CAST is pressed as soon as the hook passes 100 units, so the farthest point
            // stays under 200.
            Assert.InRange(FollowCast(rod, () => Press(CANCEL_CAST)), 100f, 200f);
            // The mouse is disconnected before leaving, so later tests see no mouse.
            Rewired.ReInput.DisconnectController(mouse);
            Leave();
        }

        /// <summary>Taps a view's button where its layer's camera shows it.</summary>
        private static void Tap(GameObject button)
        {
            // The screen point comes from the camera among the button's parents, so the touch
            // lands where that camera draws the button.
            Vector3 at = button.GetComponentInParent<Camera>().WorldToScreenPoint(button.transform.position);
            // The touch begins on one frame and ends on the next at the same point. The touch list
            // is then emptied, so later frames see no finger.
            foreach (TouchPhase phase in new[] { TouchPhase.Began, TouchPhase.Ended })
            {
                Input.touches = new[] { new Touch { fingerId = 0, phase = phase, position = at } };
                Engine.Step();
            }
            Input.touches = new Touch[0];
        }

        private static PauseView OpenPause(System.Action open)
        {
            open();
            // Thirty frames let the view open before it is looked up. The assert checks that it is
            // on the layer stack.
            Engine.Run(30);
            PauseView pause = Object.FindObjectOfType<PauseView>();
            Assert.True(LayerManager.Instance.IsLayerAdded(pause.gameObject));
            return pause;
        }

        /// <summary>PAUSE or Escape opens the pause view and the world stops; resume, restart and quit.</summary>
        [Fact]
        public void PauseStopsTheWorldAndResumesRestartsOrQuitsToTheLevelSelect()
        {
            LevelScene level = Play();
            MainCharacter hero = level.Hero;
            PauseView pause = OpenPause(() => Press(PAUSE));
            Vector3 start = hero.transform.position;
            Walk(1f, 0f, 20);
            // While paused, holding the walk stick moves nothing and the hero reports itself
            // paused.
            Assert.Equal(start, hero.transform.position);
            Assert.True(hero.PausableBehaviour.IsPaused);

            Press(PAUSE);
            Engine.Run(30);
            // A second PAUSE removes the view's layer, and walking carries the hero more than 50
            // units again.
            Assert.False(LayerManager.Instance.IsLayerAdded(pause.gameObject));
            Walk(1f, 0f, 20);
            Assert.True(hero.transform.position.x > start.x + 50f);

            // An Escape that a view takes opens nothing: it closes the pause view, and skips the item-unlocked view as a chest opens it.
            void Escape() { Input.SetKey(KeyCode.Escape, true); Engine.Step(); Input.SetKey(KeyCode.Escape, false); }
            pause = OpenPause(Escape);
            Escape();
            Engine.Run(30);
            // No layer is on top, so the second Escape closed the pause view without opening
            // another.
            Assert.Null(LayerManager.Instance.GetCurrentTopLayer());
            // The item-unlocked view is put on top directly with an Ice skin datapack, and the
            // next Escape must leave no layer.
            LayerManager.Instance.AddLayerOnTop(ViewLoader.Instance.LoadView(ViewsNames.ItemUnlockedView), true, new ItemUnlockedDatapack(FishingRodSkins.Ice));
            Engine.Run(30);
            Escape();
            Engine.Run(30);
            Assert.Null(LayerManager.Instance.GetCurrentTopLayer());

            // Restart clears this checkpoint, so the reloaded level starts at the main spawn, as
            // the position check below requires.
            LoadingManager.Checkpoint = 1;
            pause = OpenPause(Escape);
            Tap(pause.transform.Find("Slice/restart").gameObject);
            Assert.Null(LoadingManager.Checkpoint);
            // While the reloaded level's intro is up, PAUSE opens nothing.
            for (int i = 0; i < 300 && Object.FindObjectOfType<LevelIntroView>() == null; i++) Engine.Step();
            Press(PAUSE);
            Assert.Null(Object.FindObjectOfType<PauseView>());
            // Three hundred more frames let the intro close before the spawn and pause state are
            // checked.
            Engine.Run(300);
            Assert.Equal(LevelScene.MainSpawn, MainCharacter.Instance.transform.position);
            Assert.False(MainCharacter.Instance.PausableBehaviour.IsPaused);

            // With a gamepad, the selector starts on the effects' volume; DOWN steps to the music's, then to quit, which COMMIT presses.
            TouchMovementControllerTypes control = SaveManager.GetCurrentTouchMovementControllerType();
            SaveManager.SetCurrentTouchMovementControllerType(TouchMovementControllerTypes.Gamepad);
            Rewired.Joystick gamepad = Rewired.ReInput.ConnectJoystick("Gamepad");
            try {
                pause = OpenPause(() => Press(PAUSE));
                Press(DOWN);
                Press(DOWN);
                Press(COMMIT);
                // The test passes once LevelSelect_1 has loaded, which shows the quit button was
                // the one pressed.
                MenuTests.RunUntilScene("LevelSelect_1");
            } finally {
                Rewired.ReInput.DisconnectController(gamepad);
                SaveManager.SetCurrentTouchMovementControllerType(control);
            }
            Leave();
        }

        /// <summary>ATTACK slashes, and the slash damages what it hits once per slash: a totem a step, a chest and a fish a life.</summary>
        [Fact]
        public void AttackSlashesAndTheSlashDamagesWhatItHitsOncePerSlash()
        {
            // The totem starts on states[0] and each slash moves it one state on, so the loop
            // expects states[1] and then states[2].
            var states = new[] { new Sprite(), new Sprite(), new Sprite(), new Sprite() };
            Totem totem = null;
            SimpleFishEnemy fish = null;
            LevelScene level = Play(scene => {
                totem = BuildTotem(states);
                totem.gameObject.AddComponent<BoxCollider>().size = new Vector3(40f, 100f, 60f);
                totem.transform.position = LevelScene.MainSpawn + new Vector3(40f, 0f, 0f);
                var chest = new GameObject("Chest", typeof(BoxCollider));
                chest.GetComponent<BoxCollider>().size = new Vector3(40f, 100f, 60f);
                chest.transform.position = LevelScene.MainSpawn + new Vector3(-40f, 0f, 0f);
                Player.Prefabs.Child(chest, "Body", typeof(Animator));
                Chest component = chest.AddComponent<Chest>();
                Player.Prefabs.Wire(component, "_fishingRodSkin", FishingRodSkins.Ice);
                Player.Prefabs.Wire(component, "_itemSpriteRenderer", Player.Prefabs.Child(chest, "Item", typeof(SpriteRenderer)).GetComponent<SpriteRenderer>());
                Player.Prefabs.Wire(component, "_chestOpeningExit", chest.transform);
                var enemy = new GameObject("Fish");
                // Built inactive and activated last, so the fish's start-up runs only after its
                // components and position are in place.
                enemy.SetActive(false);
                fish = Player.EnemyPrefabs.Enemy<SimpleFishEnemy>(enemy);
                enemy.transform.position = new Vector3(100f, 0f, 950f);
                enemy.SetActive(true);
            });
            SpriteRenderer body = totem.GetComponentInChildren<SpriteRenderer>();
            for (int slash = 1; slash <= 2; slash++)
            {
                Press(ATTACK);
                Engine.Run(30);
                Assert.Same(states[slash], body.sprite);
            }
            // With the totem gone, the next slash can reach only the fish.
            Object.Destroy(totem.gameObject);
            int life = fish.CurrentLife;
            Press(ATTACK);
            // The fish is moved 40 units east of the hero after the press, within the slash's
            // frames. It loses the rod's damage exactly once.
            fish.transform.position = level.Hero.transform.position + new Vector3(40f, 0f, 0f);
            Engine.Run(30);
            Assert.Equal(life - level.Hero.FishingRod.Slasher.FishingRodConfiguration.Damage, fish.CurrentLife);
            fish.gameObject.SetActive(false);

            // A single frame of walking west turns the hero toward the chest, which stands 40
            // units west of the spawn.
            Walk(-1f, 0f, 1);
            // The skin is still locked before each of the three slashes and unlocked only after
            // the third.
            for (int slash = 1; slash <= 3; slash++)
            {
                Assert.False(SaveManager.IsFishingRodSkinUnlocked(FishingRodSkins.Ice));
                Press(ATTACK);
                Engine.Run(30);
            }
            Assert.True(SaveManager.IsFishingRodSkinUnlocked(FishingRodSkins.Ice));
            Leave();
        }

        /// <summary>A slash reaches a totem north or south of the hero; the rod at rest hurts nothing that the hero walks into.</summary>
        [Fact]
        public void ASlashReachesNorthAndSouthAndTheRodAtRestHurtsNothing()
        {
            var states = new[] { new Sprite(), new Sprite(), new Sprite(), new Sprite() };
            Totem totem = null;
            LevelScene level = Play(scene => {
                totem = BuildTotem(states);
                totem.gameObject.AddComponent<BoxCollider>().size = new Vector3(40f, 100f, 60f);
                totem.transform.position = LevelScene.MainSpawn + new Vector3(150f, 0f, 0f);
            });
            SpriteRenderer body = totem.GetComponentInChildren<SpriteRenderer>();
            Sprite whole = body.sprite;
            // The totem is 150 units east, so this first slash misses. Walking east into it with
            // the rod at rest leaves its sprite unchanged.
            Press(ATTACK);
            Engine.Run(30);
            Walk(1f, 0f, 20);
            Assert.Same(whole, body.sprite);
            for (int slash = 1; slash <= 2; slash++)
            {
                // Slash 1 faces north and slash 2 faces south. A one-frame walk turns the hero,
                // and the totem is then placed 38 units along that direction.
                float z = slash == 1 ? 1f : -1f;
                Walk(0f, z, 1);
                totem.transform.position = level.Hero.transform.position + new Vector3(0f, 0f, 38f * z);
                Press(ATTACK);
                Engine.Run(30);
                Assert.Same(states[slash], body.sprite);
            }
            Leave();
        }

        /// <summary>The last totem's break beats the level and unlocks the next; the scene goes through the white fade to the level select.</summary>
        [Fact]
        public void BreakingTheLastTotemBeatsTheLevelUnlocksTheNextAndGoesToTheLevelSelect()
        {
            Totem totem = null;
            LevelScene level = Play(scene => {
                // With two sprites, the first slash leaves the totem standing and the second
                // breaks it.
                totem = BuildTotem(new[] { new Sprite(), new Sprite() });
                totem.gameObject.AddComponent<BoxCollider>().size = new Vector3(40f, 100f, 60f);
                totem.transform.position = LevelScene.MainSpawn + new Vector3(40f, 0f, 0f);
            });
            var beaten = new LevelIdentification(1, 2);
            var next = new LevelIdentification(1, 3);
            Press(ATTACK);
            Engine.Run(30);
            Assert.Equal(0, level.Level.NumberOfDestroyedTotems);
            Assert.False(SaveManager.IsLevelBeaten(beaten));
            Press(ATTACK);
            Engine.Run(30);
            Assert.Equal(1, level.Level.NumberOfDestroyedTotems);
            Assert.True(SaveManager.IsLevelBeaten(beaten) && SaveManager.IsLevelBeatAnimationPending(beaten));
            Assert.True(SaveManager.IsLevelUnlocked(next) && SaveManager.IsLevelUnlockAnimationPending(next));

            // The destroyed animation's end event is sent by hand, since the level's ending
            // depends on it.
            totem.GetComponentInChildren<Animator>().SendMessage("OnDestroyedAnimationEnded");
            Engine.Run(195);
            // The white fade does not exist 195 frames after the event but does by 205, so it
            // starts in between.
            Assert.Null(Object.FindObjectOfType<peldador.Skyfish.Views.WhiteFadeView>());
            Engine.Run(10);
            Assert.NotNull(Object.FindObjectOfType<peldador.Skyfish.Views.WhiteFadeView>());
            MenuTests.RunUntilScene("LevelSelect_1");
            Leave();
        }

        [Fact]
        public void TwoTotemsBrokenByOneSlashEndTheLevelOnce()
        {
            var totems = new Totem[2];
            LevelScene level = Play(scene => {
                for (int i = 0; i < totems.Length; i++)
                {
                    // Both totems have one sprite and stand at the same spot, so a single slash
                    // breaks both.
                    totems[i] = BuildTotem(new[] { new Sprite() });
                    totems[i].gameObject.AddComponent<BoxCollider>().size = new Vector3(40f, 100f, 60f);
                    totems[i].transform.position = LevelScene.MainSpawn + new Vector3(40f, 0f, 0f);
                }
            });
            Press(ATTACK);
            Engine.Run(30);
            Assert.Equal(2, level.Level.NumberOfDestroyedTotems);
            foreach (Totem totem in totems) totem.GetComponentInChildren<Animator>().SendMessage("OnDestroyedAnimationEnded");
            Engine.Run(205);
            // Even with both end events sent, exactly one white fade exists, so the level ends
            // only once.
            Assert.Single(Object.FindObjectsOfType<peldador.Skyfish.Views.WhiteFadeView>());
            MenuTests.RunUntilScene("LevelSelect_1");
            Leave();
        }

        /// <summary>
        /// A hit takes life, knocks the hero back, shakes the camera and
        /// stops time a moment; invulnerability blinks for its time; at no life the end of the death animation reloads at the checkpoint.
        /// </summary>
        [Fact]
        public void AHitTakesLifeAndKnocksBackInvulnerabilityBlinksAndDeathReloadsAtTheCheckpoint()
        {
            LevelScene level = Play();
            MainCharacter hero = level.Hero;
            var enemy = new GameObject("Enemy", typeof(BoxCollider));
            enemy.transform.position = hero.transform.position + new Vector3(50f, 0f, 0f);
            Vector3 start = hero.transform.position;
            SpriteRenderer sprite = hero.transform.Find("Body/BodySprite").GetComponent<SpriteRenderer>();
            int full = hero.Configuration.StartingLife;

            // The hit is accepted and costs one life. Time stops at timeScale 0, and the camera
            // now has a parent.
            Assert.True(hero.OnCharacterHit(enemy.transform, enemy.GetComponent<Collider>(), 1));
            Assert.Equal(full - 1, hero.CurrentLife);
            Assert.Equal(0f, Time.timeScale);
            Assert.NotNull(level.Camera.transform.parent);
            bool blinked = false;
            // Across 30 frames the body sprite is disabled at least once. By the end, time runs
            // again and the camera has no parent.
            for (int frame = 0; frame < 30; frame++) { Engine.Step(); blinked |= !sprite.enabled; }
            Assert.True(blinked);
            Assert.Equal(1f, Time.timeScale);
            Assert.Null(level.Camera.transform.parent);
            // The enemy stands 50 units east, and the knockback carries the hero between 140 and
            // 160 units west.
            Assert.InRange(start.x - hero.transform.position.x, 140f, 160f);
            // An immediate second hit is refused and costs nothing, because the hero is still
            // invulnerable.
            Assert.False(hero.OnCharacterHit(enemy.transform, enemy.GetComponent<Collider>(), 1));
            Assert.Equal(full - 1, hero.CurrentLife);

            // Each round waits 80 frames, after which the sprite shows again and the next hit
            // lands. With L starting lives, the lives go L−2, L−3 and so on down to 0.
            for (int life = full - 2; life >= 0; life--)
            {
                Engine.Run(80);
                Assert.True(sprite.enabled);
                Assert.True(hero.OnCharacterHit(enemy.transform, enemy.GetComponent<Collider>(), 1));
                Assert.Equal(life, hero.CurrentLife);
            }
            Assert.True(hero.IsDead);
            // Checkpoint 1 makes the reload place the hero at the checkpoint spawn, with full
            // life.
            LoadingManager.Checkpoint = 1;
            // The death clip's end event, sent where the hero's Animator is, as the clip sends it.
            hero.GetComponentInChildren<Animator>().SendMessage("OnDeathAnimationFinished");
            Engine.Run(300);
            Assert.Equal(LevelScene.CheckpointSpawn, MainCharacter.Instance.transform.position);
            Assert.Equal(full, MainCharacter.Instance.CurrentLife);
            Leave();
        }

        private static CollectableHeart BuildHeart(Vector3 position)
        {
            // The heart is a 30 by 30 trigger box with a Graphics child holding an Animator and a
            // SpriteRenderer.
            var heart = new GameObject("Heart", typeof(BoxCollider));
            heart.GetComponent<BoxCollider>().isTrigger = true;
            heart.GetComponent<BoxCollider>().size = new Vector3(30f, 100f, 30f);
            heart.transform.position = position;
            Player.Prefabs.Child(heart, "Graphics", typeof(Animator), typeof(SpriteRenderer));
            return heart.AddComponent<CollectableHeart>();
        }

        /// <summary>Walking into a heart collects it and refills the hero's life.</summary>
        [Fact]
        public void CollectingAHeartRefillsLife()
        {
            CollectableHeart heart = null;
            // The heart is 250 units west of the spawn.
            LevelScene level = Play(scene => heart = BuildHeart(LevelScene.MainSpawn + new Vector3(-250f, 0f, 0f)));
            var enemy = new GameObject("Enemy", typeof(BoxCollider));
            enemy.transform.position = level.Hero.transform.position + new Vector3(50f, 0f, 0f);
            // The hit comes from the east for two lives, so the knockback already moves the hero
            // toward the heart.
            level.Hero.OnCharacterHit(enemy.transform, enemy.GetComponent<Collider>(), 2);
            Engine.Run(30);
            Assert.Equal(level.Hero.Configuration.StartingLife - 2, level.Hero.CurrentLife);
            // The knockback plus this walk west reaches the heart.
            Walk(-1f, 0f, 20);
            Assert.Equal(level.Hero.Configuration.StartingLife, level.Hero.CurrentLife);
            // Unity's overloaded == makes a destroyed component equal null, so this checks the
            // heart was destroyed, which Assert.Null would not detect.
            Assert.True(heart == null);
            Leave();
        }

        /// <summary>Walking out of an area moves hero and camera to its neighbour, sets its checkpoint and refills life.</summary>
        [Fact]
        public void WalkingOutOfAnAreaMovesHeroAndCameraToTheNextSetsTheCheckpointAndRefillsLife()
        {
            LevelScene level = Play();
            var enemy = new GameObject("Enemy", typeof(BoxCollider));
            enemy.transform.position = level.Hero.transform.position + new Vector3(0f, 0f, 50f);
            // The hit leaves one life missing, so the refill on entering the next area can be
            // seen.
            level.Hero.OnCharacterHit(enemy.transform, enemy.GetComponent<Collider>(), 1);
            Engine.Run(30);
            Area first = level.AreaManager.CurrentArea;
            // The walk east lasts 150 frames, followed by 100 more for the area change to finish.
            Walk(1f, 0f, 150);
            Engine.Run(100);
            Assert.NotSame(first, level.AreaManager.CurrentArea);
            // Both the hero and the camera end past x 1280, in the neighbouring area.
            Assert.True(level.Hero.transform.position.x > 1280f && level.Camera.transform.position.x > 1280f);
            Assert.Equal(1, LoadingManager.Checkpoint);
            Assert.Equal(level.Hero.Configuration.StartingLife, level.Hero.CurrentLife);
            Leave();
        }

        /// <summary>Casts the hook where the fishing stick points (a direction on the ground) and lets it go.</summary>
        private static void Cast(float x, float z)
        {
            Pad.SetAxis(FISH_X, x);
            Pad.SetAxis(FISH_Z, z);
            Engine.Run(3);
            Pad.SetAxis(FISH_X, 0f);
            Pad.SetAxis(FISH_Z, 0f);
            Engine.Step();
        }

        /// <summary>The hook on an anchor carries the hero to it, and the travel is counted.</summary>
        [Fact]
        public void TheHookOnAnAnchorCarriesTheHeroToItAndCountsTheTravel()
        {
            Anchor anchor = null;
            LevelScene level = Play(scene => {
                var hatch = new GameObject("Hatch", typeof(BoxCollider));
                hatch.GetComponent<BoxCollider>().size = new Vector3(40f, 40f, 40f);
                hatch.transform.parent = new GameObject("Hatches").transform;
                // The hatch is 300 units east of the spawn, with a parent named Hatches.
                hatch.transform.position = LevelScene.MainSpawn + new Vector3(300f, 0f, 0f);
                anchor = hatch.AddComponent<Anchor>();
            });
            // The platform records what is reported while the using block lasts.
            using (RecordingPlatform platform = RecordingPlatform.SignIn())
            {
                Cast(1f, 0f);
                Engine.Run(100);
                // After 100 frames the hero stands exactly on the anchor and the rod has finished
                // fishing.
                Assert.Equal(anchor.transform.position, level.Hero.transform.position);
                Assert.False(level.Hero.FishingRod.IsFishing);
                Assert.Equal(1, SaveManager.GetNumberOfHatchTravels());
                // A single travel reports exactly one achievement, Achievement14.
                Assert.Equal(new[] { "Achievement14" }, platform.Reported);
            }
            Leave();
        }

        /// <summary>The hook pulls a character, a heart (collected on arrival) and a box back to the hero; pulling a character counts and reports; aiming at the box highlights it.</summary>
        [Fact]
        public void TheHookPullsACharacterAHeartAndABoxBackAndCountsThePulls()
        {
            SimpleFishEnemy fish = null;
            CollectableHeart heart = null;
            ScriptedBox box = null;
            GameObject wall = null;
            LevelScene level = Play(scene => {
                // A wall 30 units north of the hero: clear of the room that a fish pulled in needs beside him.
                wall = new GameObject("Wall", typeof(BoxCollider)) { layer = LayerMask.NameToLayer("Scene") };
                wall.transform.position = LevelScene.MainSpawn + new Vector3(0f, 0f, 40f);
                wall.GetComponent<BoxCollider>().size = new Vector3(120f, 100f, 20f);
                var enemy = new GameObject("Fish");
                enemy.SetActive(false);
                fish = Player.EnemyPrefabs.Enemy<SimpleFishEnemy>(enemy);
                enemy.transform.position = LevelScene.MainSpawn + new Vector3(-350f, 0f, 0f);
                enemy.SetActive(true);
                // The heart is 250 units north of the spawn and the box 250 units south. The box's
                // intermediate position is 100 units south.
                heart = BuildHeart(LevelScene.MainSpawn + new Vector3(0f, 0f, 250f));
                var boxObject = new GameObject("Box", typeof(BoxCollider));
                boxObject.GetComponent<BoxCollider>().size = new Vector3(40f, 100f, 40f);
                boxObject.transform.position = LevelScene.MainSpawn + new Vector3(0f, 0f, -250f);
                Player.Prefabs.Child(boxObject, "Sprite", typeof(SpriteRenderer));
                boxObject.AddComponent<HookHighlighter>();
                box = boxObject.AddComponent<ScriptedBox>();
                Player.Prefabs.Wire(box, "_intermediatePosition", LevelScene.MainSpawn + new Vector3(0f, 0f, -100f));
            });
            // The counter starts one below the threshold, so this pull is the one that reaches it.
            SaveManager.SetNumberOfHookPulls(Constants.ACHIEVEMENT_HOOK_PULL_QUANTITY - 1);
            using (RecordingPlatform platform = RecordingPlatform.SignIn())
            {
                // Hooked 300 units west, the fish comes all the way in.
                fish.transform.position = level.Hero.transform.position + new Vector3(-300f, 0f, 0f);
                Cast(-1f, 0f);
                float nearest = 300f;
                // Tracks the fish's closest distance to the hero over 60 frames, starting from the
                // 300 units at which it was hooked.
                for (int frame = 0; frame < 60; frame++, Engine.Step()) nearest = Mathf.Min(nearest, (fish.transform.position - level.Hero.transform.position).magnitude);
                Assert.InRange(nearest, 0f, 40f);
                Assert.Equal(Constants.ACHIEVEMENT_HOOK_PULL_QUANTITY, SaveManager.GetNumberOfHookPulls());
                // Two achievements are reported, in this order.
                Assert.Equal(new[] { "Achievement12", "Achievement13" }, platform.Reported);
                // The wall lies between the hero and the heart to the north, so it is removed
                // before that cast.
                Object.Destroy(wall);
            }
            // The fish is deactivated so later casts cannot hook it again.
            fish.gameObject.SetActive(false);
            Cast(0f, 1f);
            Engine.Run(40);
            Assert.True(heart == null);
            // Aiming at the box highlights it; the cast clears the highlight.
            SpriteRenderer boxSprite = box.GetComponentInChildren<SpriteRenderer>();
            Material plain = boxSprite.sharedMaterial;
            Pad.SetAxis(FISH_Z, -1f);
            Engine.Run(3);
            // While the box is aimed at, its sprite uses a material other than the plain one.
            // After the cast the plain material is back.
            Assert.NotSame(plain, boxSprite.sharedMaterial);
            Pad.SetAxis(FISH_Z, 0f);
            Engine.Step();
            Assert.Same(plain, boxSprite.sharedMaterial);
            Engine.Run(40);
            // The box stops at its intermediate position 100 units south of the spawn, not at the
            // hero.
            Assert.Equal(LevelScene.MainSpawn.z - 100f, box.transform.position.z, 1);
            // The counter is unchanged after the heart and box pulls, so only the character pull
            // was counted.
            Assert.Equal(Constants.ACHIEVEMENT_HOOK_PULL_QUANTITY, SaveManager.GetNumberOfHookPulls());
            Leave();
        }

        [Fact]
        public void EachSlashBreaksATotemAStepAndTheLastBreaksIt()
        {
            var states = new[] { new Sprite(), new Sprite(), new Sprite() };
            Totem totem = BuildTotem(states);
            // One frame lets the totem's start-up run before handlers are attached.
            Engine.Step();
            int destroyed = 0;
            bool cleared = false;
            totem.Destroyed += t => destroyed++;
            // Keeps the last value the clear-state event reported.
            totem.GetComponent<Warner>().ClearStateChanged += (s, e) => cleared = e.Value;
            SlashReceiver receiver = totem.GetComponent<SlashReceiver>();
            SpriteRenderer body = totem.GetComponentInChildren<SpriteRenderer>();

            // Slashes are delivered directly, with no collider and damage 1.
            receiver.OnReceiveWithOnCollisionEnter(null, 1);
            Assert.Same(states[1], body.sprite);
            receiver.OnReceiveWithOnCollisionEnter(null, 1);
            Assert.Same(states[2], body.sprite);
            Assert.Equal(0, destroyed);
            receiver.OnReceiveWithOnCollisionEnter(null, 1);
            receiver.OnReceiveWithOnCollisionEnter(null, 1);
            // After four slashes Destroyed has fired exactly once, and the last clear state
            // reported is true.
            Assert.Equal(1, destroyed);
            Assert.True(cleared);
            Engine.Run(30);
            Object.Destroy(totem.gameObject);
        }

        [Fact]
        public void AWallOnTheSceneLayerOrTheAreaEdgeStopsAProbe()
        {
            // The area's bounds are 1000 by 1000 around the origin, so its edges lie at ±500.
            var area = new Area(new AreaIdentification(1, 2, 1, 2), new Bounds(Vector3.zero, new Vector3(1000, 0, 1000)), new SpawnPoint[0], new AreaObjectLifetimeController[0]);
            var wall = new GameObject("Wall") { layer = LayerMask.NameToLayer("Scene") };
            BoxCollider wallCollider = wall.AddComponent<BoxCollider>();
            wall.transform.position = new Vector3(200, 0, 0);
            // The wall is centred at x 200 and is 20 wide, so its near face is at x 190.
            wallCollider.size = new Vector3(20, 100, 400);
            var body = new Bounds(Vector3.zero, new Vector3(40, 40, 40));

            // A 40-unit body probed east for 450 units hits that wall, at the point x 190.
            CollisionTestResult toWall = CollisionTester.TestParallelCollisionWithLayer(Vector3.zero, Vector3.right, 450, Constants.LayerNumbers.MAIN_CHAR_SCENE, body, area);
            Assert.True(toWall.Hit);
            Assert.Same(wallCollider, toWall.Collider);
            Assert.Equal(190f, toWall.Point.x, 3);

            // Nothing lies forward, but the area edge at z 500 counts as a hit with no collider,
            // at distance 500.
            CollisionTestResult toEdge = CollisionTester.TestCollisionWithLayer(Vector3.zero, Vector3.forward, 800, Constants.LayerNumbers.MAIN_CHAR_SCENE, body, area);
            Assert.True(toEdge.Hit);
            Assert.Null(toEdge.Collider);
            Assert.Equal(500f, toEdge.Distance, 3);

            // A 300-unit probe ends before the edge and hits nothing.
            Assert.False(CollisionTester.TestCollisionWithLayer(Vector3.zero, Vector3.forward, 300, Constants.LayerNumbers.MAIN_CHAR_SCENE, body, area).Hit);
            Object.Destroy(wall);
            Engine.Step();
        }
        /// <summary>Drawing order, the hit tint, the waves and the very wide screen.</summary>
        [Fact]
        public void SortersOrderByDepthTheHitTintClearsWavesPlayAndAWideScreenScales()
        {
            var sorter = new GameObject("Sorter").AddComponent<OrderInLayerSorter>();
            var near = new GameObject("Near").AddComponent<SpriteRenderer>();
            var far = new GameObject("Far").AddComponent<SpriteRenderer>();
            far.transform.position = new Vector3(0, 0, 50);
            near.gameObject.AddComponent<DynamicLayerSorter>();
            Engine.Step();
            sorter.Sort();
            // Near at z 0 draws above far at z 50. After near moves to z 80, a frame without
            // another Sort call puts it below.
            Assert.True(near.sortingOrder > far.sortingOrder);
            near.transform.position = new Vector3(0, 0, 80);
            Engine.Step();
            Assert.True(near.sortingOrder < far.sortingOrder);

            Totem totem = BuildTotem(new[] { new Sprite(), new Sprite(), new Sprite() });
            SpriteRenderer body = totem.GetComponentInChildren<SpriteRenderer>();
            Engine.Step();
            Material untinted = body.sharedMaterial;
            // A damage-1 slash swaps the body's material and stops time. Five frames later the
            // material and time scale are restored.
            totem.GetComponent<SlashReceiver>().OnReceiveWithOnCollisionEnter(null, 1);
            Assert.NotSame(untinted, body.sharedMaterial);
            Assert.Equal(0f, Time.timeScale);
            Engine.Run(5);
            Assert.Same(untinted, body.sharedMaterial);
            Assert.Equal(1f, Time.timeScale);

            var wave = new GameObject("Wave");
            wave.AddComponent<DefaultObjectLifetimeController>();
            Animator waveAnimator = new GameObject("Water").AddComponent<Animator>();
            waveAnimator.transform.parent = wave.transform;
            wave.AddComponent<CalmWaveMovementBehaviour>();
            Engine.Step();
            // The played state is read from the Animator's private m_StateName field.
            Assert.Equal("CalmWaveMovement", typeof(Animator).GetField("m_StateName", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(waveAnimator));
            Object.Destroy(wave);
            Engine.Step();
            // Destroying the wave leaves the water Animator reporting itself disabled.
            Assert.False(waveAnimator.enabled);

            // The wider width holds only while the object activates with both components and the
            // wired increment in place. The width is then reset, so the asserts see what was
            // applied at activation.
            Screen.width = 2340;
            var wide = new GameObject("Wide");
            wide.SetActive(false);
            wide.AddComponent<ScaleIfMegaWide>();
            wide.AddComponent<IncPositionIfMegaWide>();
            Player.Prefabs.Wire(wide.GetComponent<IncPositionIfMegaWide>(), "_positionIncrementBase", new Vector3(10, 0, 0));
            wide.SetActive(true);
            Screen.width = 1920;
            Assert.True(wide.transform.localScale.x < 0.83f);
            Assert.True(wide.transform.position.x > 9.9f);
            // Everything this test built is destroyed, and one more frame lets the destruction
            // take effect.
            foreach (Object done in new Object[] { sorter.gameObject, near.gameObject, far.gameObject, totem.gameObject, wide }) Object.Destroy(done);
            Engine.Step();
        }
    }
}
