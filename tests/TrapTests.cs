using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using peldador.Skyfish;
using peldador.Skyfish.Characters;
using peldador.Skyfish.Characters.Enemies;
using peldador.Skyfish.HookPullable;
using peldador.Skyfish.Objects;
using peldador.Skyfish.Traps;
using peldador.Skyfish.Views;
using peldador.Skyfish.Views.LayerSystemViews;
using peldador.Skyfish.Weapons;
using peldador.Utils.LayerSystem;
using UnityEngine;
using Xunit;
using static Player.Prefabs;
using Assert = Xunit.Assert;
using Object = UnityEngine.Object;

namespace Tests
{
    /// <summary>A level's objects: traps, switches and gates, chests, boxes, the tiny fish and the objects' lifetime.</summary>
    public class TrapTests : IDisposable
    {
        private readonly int mExceptions;
        private LevelScene mLevel;
        /// <summary>Signed in for the test, so that what it reports (a kill, an unlock) is not left pending for another test.</summary>
        private readonly RecordingPlatform mPlatform;

        public TrapTests()
        {
            World.Boot();
            mExceptions = Debug.Exceptions.Count;
            mPlatform = RecordingPlatform.SignIn();
        }

        /// <summary>Leaves the level as the game's loading does, with no looping sound left playing (a moving block's).</summary>
        public void Dispose()
        {
            LevelScene.Leave();
            SoundManager.StopAllLoopingSounds();
            mPlatform.Dispose();
        }

        private static Rewired.Player Pad => Rewired.ReInput.players.GetPlayer(0);

        /// <summary>Loads the level scene (1_2: no tutorial) with the test's objects, and lets its intro close so the hero takes input.</summary>
        private LevelScene Play(Action add, string name = "1_2")
        {
            mLevel = LevelScene.Load(name, scene => add());
            Engine.Run(150);
            return mLevel;
        }

        private void AssertNoException() => Assert.Equal(mExceptions, Debug.Exceptions.Count);

        private static GameObject Root(string name, params Type[] components) => new GameObject(name, components);

        /// <summary>Puts a built object (its children at their local places) where the scene holds it.</summary>
        private static T At<T>(T component, Vector3 position) where T : Component
        {
            component.transform.position = position;
            return component;
        }

        /// <summary>A body that touches what it is moved onto (a kinematic rigidbody with a box), on a layer.</summary>
        private static GameObject Toucher(string name, int layer)
        {
            GameObject toucher = At(Root(name, typeof(Rigidbody), typeof(BoxCollider)).transform, new Vector3(100, 0, 900)).gameObject;
            toucher.layer = layer;
            toucher.GetComponent<Rigidbody>().isKinematic = true;
            toucher.GetComponent<BoxCollider>().size = new Vector3(10, 10, 10);
            return toucher;
        }

        private static T Get<T>(object target, string field)
        {
            for (Type type = target.GetType(); type != null; type = type.BaseType)
                if (type.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly) is FieldInfo info) return (T)info.GetValue(target);
            throw new MissingFieldException(field);
        }

        /// <summary>A floor switch: the switch's trigger, with its trap's and gate's on and off sprites, under the object that holds its sprite.</summary>
        private static GameObject BuildFloorSwitch(Vector3 position)
        {
            GameObject root = Root("FloorSwitch");
            Child(root, "Sprite", typeof(SpriteRenderer));
            GameObject floorSwitch = Child(root, "Switch", typeof(BoxCollider), typeof(Switch));
            foreach (string sprite in new[] { "_trapSpriteOff", "_trapSpriteOn", "_gateSpriteOff", "_gateSpriteOn" }) Wire(floorSwitch.GetComponent<Switch>(), sprite, new Sprite());
            floorSwitch.GetComponent<BoxCollider>().isTrigger = true;
            At(root.transform, position);
            return floorSwitch;
        }

        /// <summary>A gate (its blocking collider, animator and stone base) opened by the given elements' Warners.</summary>
        private static T BuildGate<T>(Vector3 position, params GameObject[] elements) where T : Gate
        {
            GameObject gateObject = Root(typeof(T).Name, typeof(BoxCollider));
            if (elements.Length > 0) Wire(gateObject.AddComponent<Warnable>(), "_elementsNeededToClear", elements.ToList());
            Child(gateObject, "Body", typeof(Animator), typeof(SpriteRenderer));
            GateBase gateBase = Child(gateObject, "Base", typeof(SpriteRenderer), typeof(GateBase)).GetComponent<GateBase>();
            Wire(gateBase, "_iconRenderer", Child(gateBase.gameObject, "Icon", typeof(SpriteRenderer)).GetComponent<SpriteRenderer>());
            Wire(gateBase, "_baseRenderer", gateBase.GetComponent<SpriteRenderer>());
            T gate = gateObject.AddComponent<T>();
            Wire(gate, "_blockingCollider", gateObject.GetComponent<BoxCollider>());
            Wire(gate, "_cameraCurve", Custom());
            return At(gate, position);
        }

        private static bool IsOpened(Gate gate) => !Get<Collider>(gate, "_blockingCollider").enabled;

        /// <summary>A floor spike trap of a level: its box, its animated spikes, its area's lifetime, then the class.</summary>
        private static T BuildSpikes<T>(Vector3 position, GameObject parent = null) where T : SpikedTrap
        {
            GameObject trap = Root(typeof(T).Name, typeof(BoxCollider), typeof(AreaObjectLifetimeController));
            trap.GetComponent<BoxCollider>().isTrigger = true;
            trap.GetComponent<BoxCollider>().size = new Vector3(100, 20, 100);
            Child(trap, "Spikes", typeof(SpriteRenderer), typeof(Animator));
            if (parent != null) trap.transform.parent = parent.transform;
            return At(trap.AddComponent<T>(), position);
        }

        private static bool IsSpiked(SpikedTrap trap) => (bool)typeof(SpikedTrap).GetProperty("IsSpiked", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(trap);

        /// <summary>A turret of a level facing a way, firing at an interval; `remote` by the given switches.</summary>
        private static T BuildTurret<T>(Vector3 position, Facing facing, float interval, params GameObject[] switches) where T : AbstractTimedShootingTrap
        {
            GameObject turret = Root(typeof(T).Name, typeof(BoxCollider), typeof(AreaObjectLifetimeController), typeof(SpriteRenderer));
            if (switches.Length > 0) Wire(turret.AddComponent<Warnable>(), "_elementsNeededToClear", switches.ToList());
            T trap = turret.AddComponent<T>();
            Wire(trap, "_facing", facing);
            Wire(trap, "_fireInterval", interval);
            return At(trap, position);
        }

        /// <summary>A moving element of a level (a block or a platform) on a path of legs along X, with its switches' Warnable.</summary>
        private static T BuildMovingElement<T>(Vector3 position, float[] points, float[] durations) where T : AbstractMovingElement
        {
            GameObject element = Root(typeof(T).Name, typeof(BoxCollider), typeof(AreaObjectLifetimeController), typeof(SpriteRenderer));
            element.GetComponent<BoxCollider>().isTrigger = true;
            element.GetComponent<BoxCollider>().size = new Vector3(50, 50, 50);
            T moving = element.AddComponent<T>();
            Wire(element.GetComponent<Warnable>(), "_elementsNeededToClear", new List<GameObject>());
            Wire(moving, "_curve", Custom());
            Wire(moving, "_movementPoints", points.ToList());
            Wire(moving, "_movementDurations", durations.ToList());
            Wire(moving, "_initialMovementAxis", Enum.Parse(typeof(AbstractMovingElement).GetNestedType("ePlatformMovementAxis", BindingFlags.NonPublic), "X"));
            return At(moving, position);
        }

        // Timed spikes rise and fall on their clock, and a chain of alternating spikes takes turns.
        [Fact]
        public void TimedSpikesRiseAndFallOnTheirClockAndAlternatingSpikesTakeTurns()
        {
            TimedSpikedTrap first = null, second = null;
            mLevel = LevelScene.Load("1_2", scene => {
                GameObject chain = Root("AlternatingSpikes");
                first = BuildSpikes<TimedSpikedTrap>(new Vector3(200, 0, 200), chain);
                second = BuildSpikes<TimedSpikedTrap>(new Vector3(230, 0, 200), chain);
                AlternatingSpikes alternating = chain.AddComponent<AlternatingSpikes>();
                Wire(alternating, "_activatedTime", 1f);
                Wire(alternating, "_deactivatedTime", 3f);
                Wire(alternating, "_trapSpacing", 100f);
                // The editor lays the chain out and sets each trap's clock when the scene is edited.
                chain.SendMessage("OnValidate");
            }, 1);
            Assert.Equal(300f, second.transform.position.x);
            // Up 1 s, down 3 s: the second trap starts 2 s after the first.
            Engine.Run(25);
            Assert.Equal((true, false), (IsSpiked(first), IsSpiked(second)));
            Engine.Run(100);
            Assert.Equal((false, true), (IsSpiked(first), IsSpiked(second)));
            Engine.Run(100);
            Assert.Equal((true, false), (IsSpiked(first), IsSpiked(second)));
            AssertNoException();
        }

        [Fact]
        public void ASensitiveSpikeRisesUnderTheHeroAndItsSpikesHurtIt()
        {
            SensitiveSpikedTrap trap = null;
            mLevel = LevelScene.Load("1_2", scene => trap = BuildSpikes<SensitiveSpikedTrap>(LevelScene.MainSpawn), 1);
            int life = mLevel.Hero.CurrentLife;
            Engine.Run(10);
            Assert.False(IsSpiked(trap));
            Engine.Run(20);
            Assert.True(IsSpiked(trap));
            Assert.Equal(life - 1, mLevel.Hero.CurrentLife);
            Engine.Run(50);
            Assert.False(IsSpiked(trap));
            AssertNoException();
        }

        // A timed turret's shot comes from its pool, flies, hurts the hero and goes back; a remote one fires once its switch is pressed.
        [Fact]
        public void ATurretsShotFliesHurtsTheHeroAndGoesBackAndARemoteTurretFiresOnItsSwitch()
        {
            GameObject floorSwitch = null, box = null;
            mLevel = LevelScene.Load("1_2", scene => {
                BuildTurret<TimedSpikeTurret>(LevelScene.MainSpawn - new Vector3(400, 0, 20), Facing.East, 100f);
                floorSwitch = BuildFloorSwitch(new Vector3(1000, 0, 100));
                BuildTurret<TimedFireballShootingTrap_Remote>(new Vector3(1000, 0, 150), Facing.North, 100f, floorSwitch);
                box = Toucher("Box", 0);
            }, 2);
            int life = mLevel.Hero.CurrentLife;
            SpikeProjectile shot = Object.FindObjectsOfType<SpikeProjectile>().Single();
            float x = shot.transform.position.x;
            Engine.Run(10);
            Assert.Equal(x + 140f, shot.transform.position.x, 0);
            Engine.Run(30);
            Assert.Equal(life - 1, mLevel.Hero.CurrentLife);
            Assert.False(shot.gameObject.activeInHierarchy);

            Assert.Empty(Object.FindObjectsOfType<FireballTrapProjectile>());
            box.transform.position = floorSwitch.transform.position;
            Engine.Run(2);
            FireballTrapProjectile fireball = Object.FindObjectsOfType<FireballTrapProjectile>().Single();
            float z = fireball.transform.position.z;
            Engine.Run(10);
            Assert.True(fireball.transform.position.z > z + 30);
            AssertNoException();
        }

        // A moving block walks its legs, on and back, and hurts the hero it runs into; a trap train's spikes rise one after another.
        [Fact]
        public void AMovingBlockWalksItsPathAndHurtsTheHeroAndATrapTrainRunsAlongItsSpikes()
        {
            MovingSpikedBlock block = null, late = null;
            var train = new TimedSpikedTrap[3];
            mLevel = LevelScene.Load("1_2", scene => {
                block = BuildMovingElement<MovingSpikedBlock>(LevelScene.MainSpawn - new Vector3(200, 0, 0), new[] { 0f, 400f }, new[] { 2f, 2f });
                // Half way along its first leg (1 s ahead of the other block), it waits 1 s first.
                late = BuildMovingElement<MovingSpikedBlock>(LevelScene.MainSpawn - new Vector3(200, 0, -300), new[] { 0f, 400f }, new[] { 2f, 2f });
                Wire(late, "_timeToBegin", 1f);
                Wire(late, "_progressInFirstMovement", 0.5f);
                GameObject chain = Root("TrapTrain");
                for (int i = 0; i < train.Length; i++) train[i] = BuildSpikes<TimedSpikedTrap>(new Vector3(100 + 10 * i, 0, 900), chain);
                TrapTrain trapTrain = chain.AddComponent<TrapTrain>();
                Wire(trapTrain, "_activatedTime", 0.5f);
                Wire(trapTrain, "_deactivatedTime", 1f);
                Wire(trapTrain, "_interval", 0.5f);
                Wire(trapTrain, "_trapSpacing", 100f);
                chain.SendMessage("OnValidate");
            }, 1);
            int life = mLevel.Hero.CurrentLife;
            float waiting = late.transform.position.x;
            // A cycle of 1.5 s: each spike of the train rises half a second after the one before.
            Engine.Run(15);
            Assert.Equal(waiting, late.transform.position.x);
            Assert.Equal(new[] { true, false, false }, train.Select(IsSpiked));
            Assert.Equal(LevelScene.MainSpawn.x - 144f, block.transform.position.x, 0);
            Engine.Run(25);
            Assert.Equal(new[] { false, true, false }, train.Select(IsSpiked));
            Engine.Run(25);
            Assert.Equal(new[] { false, false, true }, train.Select(IsSpiked));
            // Its wait over, it goes on from where it waited: level with the other block again.
            Assert.Equal(block.transform.position.x, late.transform.position.x, 0);
            // Past the hero, which it hurt on the way (the hit stopped time for a few frames).
            float outward = block.transform.position.x - LevelScene.MainSpawn.x;
            Assert.InRange(outward, 30f, 60f);
            Assert.Equal(life - 1, mLevel.Hero.CurrentLife);
            // Back along the same leg: 2 s later it is as far on the other side.
            Engine.Run(100);
            Assert.Equal(LevelScene.MainSpawn.x - outward, block.transform.position.x, 0);
            AssertNoException();
        }

        // An energy turret, a floor switch and a timed lever open their gates through Warner and Warnable; the red/yellow switch colours its gates.
        [Fact]
        public void ABrokenEnergyTurretOrAFloorSwitchOpensItsGateForGoodAndATimedLeverForItsTime()
        {
            GameObject floorSwitch = null, lever = null, rotatable = null, box = null, turret = null;
            Gate switchGate = null, leverGate = null, turretGate = null;
            var deactivatedSprite = new Sprite();
            LevelScene level = Play(() => {
                floorSwitch = BuildFloorSwitch(new Vector3(200, 0, 200));
                switchGate = BuildGate<Gate>(new Vector3(1000, 0, 800), floorSwitch);
                lever = BuildLever();
                rotatable = lever.transform.Find("Rotatable").gameObject;
                Wire(lever.GetComponent<LeverSwitch>(), "DeactivatedLeverSprite", deactivatedSprite);
                At(lever.transform, LevelScene.MainSpawn + new Vector3(200, 0, 0));
                leverGate = BuildGate<Gate>(new Vector3(400, 0, 800), lever);
                Wire(leverGate, "_hasCameraAnimation", false);
                box = Toucher("Box", 0);
                turret = Root("EnergyTurret");
                Child(turret, "Body", typeof(Animator), typeof(SpriteRenderer));
                turret.AddComponent<EnergyTurret>();
                turretGate = BuildGate<Gate>(new Vector3(700, 0, 800), At(turret.transform, new Vector3(700, 0, 600)).gameObject);
                Wire(turretGate, "_hasCameraAnimation", false);
            });
            Assert.False(IsOpened(switchGate));
            Assert.False(IsOpened(leverGate));

            // Slashes wear the energy turret down; the third breaks it and its gate opens.
            SlashReceiver turretReceiver = turret.GetComponent<SlashReceiver>();
            turretReceiver.OnReceiveWithOnCollisionEnter(null, 1);
            turretReceiver.OnReceiveWithOnCollisionEnter(null, 1);
            Assert.False(IsOpened(turretGate));
            turretReceiver.OnReceiveWithOnCollisionEnter(null, 1);
            Assert.True(IsOpened(turretGate));

            // The gate's floor switch shows the gate's off sprite, and its on sprite once pressed.
            SpriteRenderer switchSprite = floorSwitch.transform.parent.GetComponentInChildren<SpriteRenderer>();
            Assert.Same(Get<Sprite>(floorSwitch.GetComponent<Switch>(), "_gateSpriteOff"), switchSprite.sprite);
            box.transform.position = floorSwitch.transform.position;
            Engine.Run(2);
            Assert.True(IsOpened(switchGate));
            Assert.Same(Get<Sprite>(floorSwitch.GetComponent<Switch>(), "_gateSpriteOn"), switchSprite.sprite);
            box.transform.position = new Vector3(100, 0, 900);
            // The camera goes to the gate that opened, and back to the hero.
            Engine.Run(70);
            Assert.Equal(new Vector3(1000, 0, 800), level.Camera.transform.position);
            Engine.Run(90);
            Assert.True(IsOpened(switchGate));
            Assert.True(level.Camera.transform.position.z < 600);

            // The hero's hook, cast at the lever, presses it.
            Cast(1f, 0f);
            for (int i = 0; i < 40 && !IsOpened(leverGate); i++) Engine.Step();
            Assert.True(IsOpened(leverGate));
            Engine.Run(200);
            Assert.True(IsOpened(leverGate));
            Engine.Run(80);
            Assert.False(IsOpened(leverGate));
            Assert.Same(deactivatedSprite, rotatable.GetComponent<SpriteRenderer>().sprite);
            AssertNoException();
        }

        [Fact]
        public void TheRedYellowSwitchTurnsEveryGateToItsColour()
        {
            GameObject lever = null;
            RedYellowGate yellowGate = null, redGate = null;
            Play(() => {
                lever = Root("ColouredLever", typeof(BoxCollider));
                lever.GetComponent<BoxCollider>().isTrigger = true;
                Wire(At(lever.AddComponent<RedYellowSwitch>(), LevelScene.MainSpawn + new Vector3(0, 0, 25)), "_rotatableLever", Child(lever, "Rotatable", typeof(SpriteRenderer)));
                yellowGate = BuildGate<RedYellowGate>(new Vector3(500, 0, 800));
                redGate = BuildGate<RedYellowGate>(new Vector3(1000, 0, 800));
                Wire(redGate, "_gateColor", RedYellowSwitch.eColoredGateColors.Red);
                new GameObject("ColoredGatesManager", typeof(ColoredGatesManager));
            });
            Assert.True(IsOpened(yellowGate));
            Assert.False(IsOpened(redGate));

            // The hero, beside it, slashes it.
            Slash();
            Engine.Run(30);
            Assert.Equal(RedYellowSwitch.eColoredGateColors.Red, lever.GetComponent<RedYellowSwitch>().CurrentColor);
            Assert.False(IsOpened(yellowGate));
            Assert.True(IsOpened(redGate));
            AssertNoException();
        }

        // Three slashes open a chest, unlock its skin and show the item-unlocked view; skipping it gives the controls back.
        [Fact]
        public void SlashingAChestOpensItUnlocksItsSkinAndShowsTheItemUnlockedView()
        {
            World.UseFreshSave();
            Chest chest = null;
            Play(() => {
                GameObject chestObject = Root("Chest");
                Child(chestObject, "Body", typeof(Animator), typeof(SpriteRenderer), typeof(ChestAnimationBridge));
                chest = chestObject.AddComponent<Chest>();
                Wire(chest, "_mainCharacterSkin", MainCharacterSkins.Armor);
                Wire(chest, "_itemSpriteRenderer", Child(chestObject, "Item", typeof(SpriteRenderer)).GetComponent<SpriteRenderer>());
                Wire(chest, "_chestOpeningExit", Child(chestObject, "Exit").transform);
                At(chest, new Vector3(300, 0, 300));
            });
            int opened = 0;
            chest.ChestOpened += c => opened++;
            SlashReceiver receiver = chest.GetComponent<SlashReceiver>();
            receiver.OnReceiveWithOnCollisionEnter(null, 1);
            receiver.OnReceiveWithOnCollisionEnter(null, 1);
            Assert.False(SaveManager.IsMainCharacterSkinUnlocked(MainCharacterSkins.Armor));
            receiver.OnReceiveWithOnCollisionEnter(null, 1);
            Assert.Equal(1, opened);
            Assert.True(SaveManager.IsMainCharacterSkinUnlocked(MainCharacterSkins.Armor));
            Assert.False(SaveManager.IsMainCharacterSkinVisualized(MainCharacterSkins.Armor));
            Assert.False(OnScreenController.IsShowing);

            // The opening animation's event; the view follows a second later.
            chest.GetComponentInChildren<ChestAnimationBridge>().OnOpeningAnimationEnded();
            Engine.Run(60);
            ItemUnlockedView view = Object.FindObjectOfType<ItemUnlockedView>();
            Assert.True(LayerManager.Instance.IsLayerAdded(view.gameObject));
            view.OnEscapeKeyDown();
            Engine.Run(60);
            Assert.True(OnScreenController.IsShowing);
            receiver.OnReceiveWithOnCollisionEnter(null, 1);
            Assert.Equal(1, opened);
            AssertNoException();
        }

        // The hook pulls a pushable box to the hero, who then pushes it, as the tiny fish hints.
        [Fact]
        public void TheHookPullsAPushableBoxWhichTheHeroThenPushesAsTheTinyFishHints()
        {
            PushableBox box = null;
            Collider tilemap = null;
            LevelScene level = Play(() => {
                GameObject hint = Root("BoxHint");
                GameObject trigger = Child(hint, "HintTrigger", typeof(BoxCollider), typeof(ColliderBroadcaster));
                trigger.GetComponent<BoxCollider>().isTrigger = true;
                trigger.GetComponent<BoxCollider>().size = new Vector3(100, 100, 100);
                GameObject boxObject = Child(hint, "Box", typeof(BoxCollider), typeof(Rigidbody));
                boxObject.GetComponent<BoxCollider>().size = new Vector3(40, 100, 40);
                Child(boxObject, "Sprite", typeof(SpriteRenderer));
                tilemap = Child(boxObject, "TilemapCollider", typeof(BoxCollider)).GetComponent<Collider>();
                tilemap.gameObject.layer = LayerMask.NameToLayer("BoxTilemap");
                Wire(box = boxObject.AddComponent<PushableBox>(), "_tilemapColliderObj", tilemap.gameObject);
                Wire(hint.AddComponent<TinyFishHighlightable_Box>(), "_highlightTriggerObject", trigger);
                At(hint.transform, LevelScene.MainSpawn + new Vector3(300, 0, 0));
                trigger.transform.position = LevelScene.MainSpawn;
            });
            TinyFlyingFish fish = Object.FindObjectOfType<TinyFlyingFish>();
            GameObject balloon = Get<GameObject>(fish, "_balloonObj");
            SpriteRenderer icon = Get<GameObject>(fish, "_balloonIconObj").GetComponent<SpriteRenderer>();
            Assert.True(balloon.activeSelf);
            Assert.Same(Get<Sprite>(fish, "_balloonHookSprite"), icon.sprite);
            Assert.InRange((fish.transform.position - box.transform.position).magnitude, 200f, 260f);

            Cast(1f, 0f);
            Engine.Run(25);
            Assert.False(tilemap.enabled);
            Engine.Run(60);
            Assert.True(tilemap.enabled);
            Assert.InRange(Mathf.Abs(box.transform.position.x - level.Hero.transform.position.x), 0f, 50f);
            Assert.Same(Get<Sprite>(fish, "_balloonBoxPushSprite"), icon.sprite);

            // Against the box for a while: the push that the hint asked for.
            Walk(1f, 60);
            Assert.False(balloon.activeSelf);
            AssertNoException();
        }

        /// <summary>A tiny fish's hint of a kind over its objective's object; its trigger (where the hero sets it off) at the hint.</summary>
        private static GameObject BuildHint<T>(Vector3 position, GameObject objective) where T : AbstractTinyFishHighlightable
        {
            GameObject hint = Root(typeof(T).Name);
            GameObject trigger = Child(hint, "HintTrigger", typeof(BoxCollider), typeof(ColliderBroadcaster));
            trigger.GetComponent<BoxCollider>().isTrigger = true;
            trigger.GetComponent<BoxCollider>().size = new Vector3(60, 60, 60);
            objective.transform.parent = hint.transform;
            Wire(hint.AddComponent<T>(), "_highlightTriggerObject", trigger);
            return At(hint.transform, position).gameObject;
        }

        private static GameObject BuildTotem()
        {
            GameObject totem = Root("Totem", typeof(SlashReceiver), typeof(peldador.Skyfish.Effects.HitTintApply));
            Child(totem, "Body", typeof(SpriteRenderer), typeof(Animator));
            Totem script = totem.AddComponent<Totem>();
            Wire(script, "_statesSprites", new[] { new Sprite(), new Sprite(), new Sprite() });
            Wire(script, "_bodySpriteRenderer", totem.GetComponentInChildren<SpriteRenderer>());
            return totem;
        }

        private static GameObject BuildLever()
        {
            GameObject lever = Root("Lever", typeof(BoxCollider));
            lever.GetComponent<BoxCollider>().isTrigger = true;
            lever.GetComponent<BoxCollider>().size = new Vector3(30, 60, 30);
            Wire(lever.AddComponent<LeverSwitch>(), "_rotatableLever", Child(lever, "Rotatable", typeof(SpriteRenderer)));
            return lever;
        }

        // The tiny fish follows the hero, flies to each kind of hint that the hero sets off (or the boss hands it), shows its icon, and comes back once its objective is done.
        [Fact]
        public void TheTinyFishHighlightsEachKindOfHintUntilItsObjectiveIsDone()
        {
            World.UseFreshSave();
            var hints = new List<(GameObject hint, string icon, Action<GameObject> objective)>();
            GameObject pusher = null;
            MainCharacter hero = null;
            LevelScene level = Play(() => {
                hints.Add((BuildHint<TinyFishHighlightable_Totem>(new Vector3(200, 0, 200), BuildTotem()), "_balloonSwordSprite",
                    hint => { for (int i = 0; i < 4; i++) hint.GetComponentInChildren<SlashReceiver>().OnReceiveWithOnCollisionEnter(null, 1); }));
                BuildTotem();
                hints.Add((BuildHint<TinyFishHighlightable_TimedLeverAttack>(new Vector3(400, 0, 200), BuildLever()), "_balloonSwordSprite", hint => { Slash(); Engine.Run(30); }));
                GameObject box = Root("ScriptedBox", typeof(BoxCollider), typeof(ScriptedBox));
                hints.Add((BuildHint<TinyFishHighlightable_ScriptedBox>(new Vector3(800, 0, 200), box), "_balloonHookSprite",
                    hint => hint.GetComponentInChildren<ScriptedBox>().OnBeganPulling()));
                GameObject statue = Root("Statue", typeof(BoxCollider), typeof(Rigidbody), typeof(ScriptedBox));
                hints.Add((BuildHint<TinyFishHighlightable_Statue>(new Vector3(1000, 0, 200), statue), "_balloonBoxPushSprite",
                    hint => { pusher.transform.position = hint.transform.position; Engine.Run(40); }));
                pusher = Toucher("Pusher", 0);
                pusher.GetComponent<Rigidbody>().isKinematic = false;
                // What the hero's hook takes, off the hint's trigger on the hero's line of cast: a heart, a hatch, an armorfish (which comes at the hero).
                GameObject heart = At(Root("Heart", typeof(BoxCollider)).transform, new Vector3(250, 0, -20)).gameObject;
                heart.GetComponent<BoxCollider>().isTrigger = true;
                heart.GetComponent<BoxCollider>().size = new Vector3(30, 100, 30);
                Child(heart, "Graphics", typeof(Animator), typeof(SpriteRenderer));
                heart.AddComponent<CollectableHeart>();
                Action<GameObject> castAt = hint => {
                    Vector3 to = (hint.transform.GetChild(hint.transform.childCount - 1).position - hero.transform.position).normalized;
                    Cast(to.x, to.z);
                    Engine.Run(40);
                };
                hints.Add((BuildHint<TinyFishHighlightable_Heart>(new Vector3(200, 0, 450), heart), "_balloonHookSprite", castAt));
                hints.Add((BuildHint<TinyFishHighlightable_TimedLeverHook>(new Vector3(600, 0, 200), BuildLever()), "_balloonHookSprite", castAt));
                GameObject hatch = At(Root("Hatch", typeof(BoxCollider), typeof(Anchor)).transform, new Vector3(250, 0, -20)).gameObject;
                hatch.GetComponent<BoxCollider>().size = new Vector3(40, 40, 40);
                hints.Add((BuildHint<TinyFishHighlightable_Hatch>(new Vector3(400, 0, 950), hatch), "_balloonHookSprite", castAt));
                GameObject pullable = At(Player.EnemyPrefabs.Enemy<SimpleFishEnemy>(Root("PullableArmorfish")).transform, new Vector3(250, 0, -20)).gameObject;
                hints.Add((BuildHint<TinyFishHighlightable_PullableArmorfish>(new Vector3(700, 0, 700), pullable), "_balloonHookSprite", castAt));
                GameObject chest = Root("Chest");
                Child(chest, "Body", typeof(Animator), typeof(SpriteRenderer));
                Wire(chest.AddComponent<Chest>(), "_mainCharacterSkin", MainCharacterSkins.Disguise);
                Wire(chest.GetComponent<Chest>(), "_itemSpriteRenderer", Child(chest, "Item", typeof(SpriteRenderer)).GetComponent<SpriteRenderer>());
                Wire(chest.GetComponent<Chest>(), "_chestOpeningExit", chest.transform);
                GameObject chestHint = BuildHint<TinyFishHighlightable_Chest>(new Vector3(200, 0, 700), chest);
                Wire(chestHint.GetComponent<TinyFishHighlightable_Chest>(), "_secretAreaTriggerObj", new GameObject[0]);
                hints.Add((chestHint, "_balloonSwordSprite",
                    hint => { for (int i = 0; i < 3; i++) hint.GetComponentInChildren<SlashReceiver>().OnReceiveWithOnCollisionEnter(null, 1); }));
                GameObject armorfish = Root("Armorfish");
                BuildCharacter<SimpleFishEnemy>(armorfish);
                hints.Add((BuildHint<TinyFishHighlightable_Armorfish>(new Vector3(1100, 0, 900), armorfish), "_balloonSwordSprite",
                    hint => ((Character)hint.GetComponentInChildren<SimpleFishEnemy>()).OnCharacterHit(hero.transform, null, 2)));
            });
            hero = level.Hero;
            TinyFlyingFish fish = Object.FindObjectOfType<TinyFlyingFish>();
            GameObject balloon = Get<GameObject>(fish, "_balloonObj");
            SpriteRenderer icon = Get<GameObject>(fish, "_balloonIconObj").GetComponent<SpriteRenderer>();
            Assert.InRange((fish.transform.position - hero.transform.position).magnitude, 0f, 300f);
            // The final boss's ping-pong orb has no trigger: as the boss summons it, it hands it to the hero's fish; the hero's slash ends it.
            hero.transform.position = LevelScene.MainSpawn;
            Vector3 exit = LevelScene.MainSpawn + new Vector3(300, hero.SceneColliderContainer.Collider.bounds.center.y, 0);
            var orb = peldador.Skyfish.Projectiles.SkyfishBossPingPongProjectile.Create(exit, level.AreaManager.CurrentArea, null, 50, 50);
            orb.gameObject.AddComponent<TinyFishHighlightable_PingPongOrb>();
            hero.OnEnergyTurretSummonedOrb(orb);
            Engine.Run(100);
            Assert.True(balloon.activeSelf);
            Assert.Same(Get<Sprite>(fish, "_balloonSwordSprite"), icon.sprite);
            Assert.InRange((fish.transform.position - orb.transform.position).magnitude, 100f, 200f);
            orb.Launch(400, Vector3.left, 1, exit, exit);
            // The hero facing the orb swings ahead of it by the slash's windup (0.1 s, 40 units at its speed).
            Walk(1f, 1);
            for (int i = 0; i < 100 && (orb.transform.position - hero.transform.position).magnitude > 120f; i++) Engine.Step();
            Pad.SetButton(4, true); // ATTACK
            Engine.Step();
            Pad.SetButton(4, false);
            for (int i = 0; i < 10 && balloon.activeSelf; i++) Engine.Step();
            Assert.False(balloon.activeSelf);
            // Struck, not spent on the hero.
            Assert.True(orb.gameObject.activeSelf);
            foreach (var (hint, iconField, objective) in hints)
            {
                hero.transform.position = hint.transform.position - new Vector3(0, 0, 20);
                Engine.Run(100);
                Assert.True(balloon.activeSelf, hint.name);
                Assert.Same(Get<Sprite>(fish, iconField), icon.sprite);
                Assert.InRange((fish.transform.position - hint.transform.position).magnitude, 100f, 350f);
                objective(hint);
                Engine.Run(3);
                Assert.False(balloon.activeSelf, hint.name);
            }
            // Back to the hero's side.
            Engine.Run(150);
            Assert.InRange((fish.transform.position - hero.transform.position).magnitude, 0f, 300f);
            AssertNoException();
        }

        // A secret area sets the tiny fish off while the hero is in it; the movement tutorial of the first level hides when its trigger is crossed.
        [Fact]
        public void ASecretAreaSetsTheTinyFishOffAndTheMovementTutorialHidesWhenItsTriggerIsCrossed()
        {
            GameObject secret = null, tutorial = null;
            LevelScene level = Play(() => {
                secret = Root("SecretArea", typeof(BoxCollider), typeof(SecretAreaTrigger));
                tutorial = Root("HideMovementTutorial", typeof(BoxCollider), typeof(HideMovementTutorialTrigger));
                foreach (GameObject trigger in new[] { secret, tutorial }) {
                    trigger.GetComponent<BoxCollider>().isTrigger = true;
                    trigger.GetComponent<BoxCollider>().size = new Vector3(100, 100, 100);
                }
                At(secret.transform, new Vector3(300, 0, 800));
                At(tutorial.transform, new Vector3(1000, 0, 200));
            }, "1_1");
            MainCharacter hero = level.Hero;
            TinyFlyingFish fish = Object.FindObjectOfType<TinyFlyingFish>();
            GameObject balloon = Get<GameObject>(fish, "_balloonObj");
            FieldInfo movementTutorial = typeof(OnScreenController).GetField("sMovementTutorialActivation", BindingFlags.Static | BindingFlags.NonPublic);
            Assert.True((bool)movementTutorial.GetValue(null));

            hero.transform.position = secret.transform.position;
            Engine.Run(2);
            Assert.True(balloon.activeSelf);
            Assert.Same(Get<Sprite>(fish, "_balloonChestSprite"), Get<GameObject>(fish, "_balloonIconObj").GetComponent<SpriteRenderer>().sprite);
            Assert.Contains("event:/PetLoop", SoundManager.PlayingEventPaths);

            hero.transform.position = tutorial.transform.position;
            Engine.Run(2);
            Assert.False(balloon.activeSelf);
            Assert.DoesNotContain("event:/PetLoop", SoundManager.PlayingEventPaths);
            Assert.False((bool)movementTutorial.GetValue(null));
            AssertNoException();
        }

        // One rise of spikes hits an enemy once; a trap that kills an enemy counts it; the thirtieth kill reports the achievement.
        [Fact]
        public void ATrapThatKillsAnEnemyCountsItAndTheThirtiethReportsTheAchievement()
        {
            SaveManager.SetNumberOfTrapKills(Constants.ACHIEVEMENT_TRAP_KILLS_QUANTITY - 1);
            SimpleFishEnemy enemy = null;
            TimedSpikedTrap trap = null;
            mLevel = LevelScene.Load("1_2", scene => {
                trap = BuildSpikes<TimedSpikedTrap>(new Vector3(100, 0, 100));
                trap.SetConfigs(0.2f, 0.2f, 0.2f);
                enemy = At(Player.EnemyPrefabs.Enemy<SimpleFishEnemy>(Root("SimpleFishEnemy")), new Vector3(100, 0, 100));
            }, 2);
            int life = enemy.CurrentLife;
            for (int i = 0; i < 30 && !IsSpiked(trap); i++) Engine.Step();
            Engine.Run(2);
            Assert.Equal(life - trap.Damage, enemy.CurrentLife);
            Engine.Run(150);
            Assert.Equal(0, enemy.CurrentLife);
            Assert.Equal(Constants.ACHIEVEMENT_TRAP_KILLS_QUANTITY, SaveManager.GetNumberOfTrapKills());
            Assert.Contains("Achievement20", mPlatform.Reported);
            AssertNoException();
        }

        // The objects of an area sleep when the hero leaves it and wake, restored from their snapshot, when it returns.
        [Fact]
        public void AnAreasObjectsSleepWhenTheHeroLeavesAndWakeRestoredWhenItReturns()
        {
            TimedSpikeTurret turret = null;
            TimedSpikedTrap spikes = null;
            LevelScene level = Play(() => {
                turret = BuildTurret<TimedSpikeTurret>(new Vector3(300, 0, 900), Facing.South, 0.5f);
                spikes = BuildSpikes<TimedSpikedTrap>(LevelScene.CheckpointSpawn + new Vector3(300, 0, 300));
                // Up for 10 s once risen, so that it stands up at the check whatever the frame the area was entered on.
                Wire(spikes, "_activatedTime", 10f);
            });
            SpriteRenderer turretSprite = turret.GetComponent<SpriteRenderer>(), spikesSprite = spikes.GetComponentInChildren<SpriteRenderer>();
            Assert.True(turretSprite.enabled);
            Assert.False(spikesSprite.enabled);
            Assert.False(IsSpiked(spikes));

            // Out to the next area; the camera and the hero take their time to get there.
            Walk(1f, 120);
            Engine.Run(40);
            Assert.Equal("CHECKPOINT1", level.AreaManager.CurrentArea.SpawnPoints[0].Alias);
            Assert.True(spikesSprite.enabled);
            Assert.True(IsSpiked(spikes));
            Assert.False(turretSprite.enabled);
            Engine.Run(50);
            Assert.Empty(Object.FindObjectsOfType<SpikeProjectile>());

            Walk(-1f, 20);
            Engine.Run(40);
            Assert.True(turretSprite.enabled);
            Assert.False(spikesSprite.enabled);
            Assert.NotEmpty(Object.FindObjectsOfType<SpikeProjectile>());
            AssertNoException();
        }

        /// <summary>Casts the hook where the fishing stick points (a direction on the ground) and lets it go.</summary>
        private static void Cast(float x, float z)
        {
            Pad.SetAxis(2, x);
            Pad.SetAxis(3, z);
            Engine.Run(3);
            Pad.SetAxis(2, 0f);
            Pad.SetAxis(3, 0f);
            Engine.Step();
        }

        /// <summary>Presses ATTACK: the hero slashes where it faces.</summary>
        private static void Slash()
        {
            Pad.SetButton(4, true);
            Engine.Step();
            Pad.SetButton(4, false);
            Engine.Step();
        }

        /// <summary>Holds the walk stick along X for a number of frames, then lets it go and lets the hero stop.</summary>
        private static void Walk(float x, int frames)
        {
            Pad.SetAxis(0, x);
            Engine.Run(frames);
            Pad.SetAxis(0, 0f);
            Engine.Run(5);
        }
    }
}
