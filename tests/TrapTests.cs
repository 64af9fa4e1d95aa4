using System;
using System.Collections.Generic;
using System.Reflection;
using peldador.Skyfish;
using peldador.Skyfish.Objects;
using peldador.Skyfish.Traps;
using UnityEngine;
using Xunit;
using Assert = Xunit.Assert;
using Object = UnityEngine.Object;

namespace Tests
{
    /// <summary>A level's objects: traps, switches and gates, chests, boxes, the tiny fish and the objects' lifetime.</summary>
    public class TrapTests : IDisposable
    {
        /// <summary>The root that a test's objects are built under, inactive until Load, as a scene is before it is loaded.</summary>
        private readonly GameObject mRoot;

        public TrapTests()
        {
            World.Boot();
            mRoot = new GameObject("TrapTestsScene");
            mRoot.SetActive(false);
        }

        public void Dispose()
        {
            Object.Destroy(mRoot);
            Engine.Step();
        }

        /// <summary>Wakes what was built, as a scene load does.</summary>
        private void Load() => mRoot.SetActive(true);

        private GameObject Child(GameObject parent, string name, params Type[] components)
        {
            var child = new GameObject(name);
            child.transform.parent = (parent ?? mRoot).transform;
            foreach (Type component in components) child.AddComponent(component);
            return child;
        }

        /// <summary>Sets a serialized field, as a scene or prefab holds it.</summary>
        private static void Serialize(object target, string field, object value)
        {
            for (Type type = target.GetType(); type != null; type = type.BaseType)
            {
                FieldInfo info = type.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);
                if (info != null) { info.SetValue(target, value); return; }
            }
            throw new MissingFieldException(field);
        }

        /// <summary>A body that touches what it is moved onto (a kinematic rigidbody with a box), on a layer.</summary>
        private GameObject Toucher(string name, int layer, Vector3 size)
        {
            GameObject toucher = Child(null, name, typeof(Rigidbody));
            toucher.layer = layer;
            toucher.GetComponent<Rigidbody>().isKinematic = true;
            toucher.AddComponent<BoxCollider>().size = size;
            toucher.transform.position = new Vector3(0, 0, -5000);
            return toucher;
        }

        /// <summary>A gate (its blocking collider, animator and stone base) opened by the given elements' Warners.</summary>
        private T BuildGate<T>(Vector3 position, params GameObject[] elements) where T : Gate
        {
            GameObject gateObject = Child(null, typeof(T).Name);
            gateObject.transform.position = position;
            if (elements.Length > 0) Serialize(gateObject.AddComponent<Warnable>(), "_elementsNeededToClear", new List<GameObject>(elements));
            Child(gateObject, "Body", typeof(Animator));
            GateBase gateBase = Child(gateObject, "Base", typeof(SpriteRenderer), typeof(GateBase)).GetComponent<GateBase>();
            Serialize(gateBase, "_iconRenderer", Child(gateBase.gameObject, "Icon", typeof(SpriteRenderer)).GetComponent<SpriteRenderer>());
            Serialize(gateBase, "_baseRenderer", gateBase.GetComponent<SpriteRenderer>());
            T gate = gateObject.AddComponent<T>();
            Serialize(gate, "_blockingCollider", gateObject.AddComponent<BoxCollider>());
            Serialize(gate, "_hasCameraAnimation", false);
            return gate;
        }

        private static bool IsOpened(Gate gate) => !((Collider)typeof(Gate).GetField("_blockingCollider", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(gate)).enabled;

        /// <summary>A floor spike trap: its box, its animated spikes, its lifetime (the given controller), then the class.</summary>
        private T BuildSpikes<T>(GameObject parent, Vector3 position, Type lifetime = null) where T : SpikedTrap
        {
            GameObject trap = Child(parent, typeof(T).Name, typeof(BoxCollider), lifetime ?? typeof(DefaultObjectLifetimeController));
            trap.transform.position = position;
            trap.GetComponent<BoxCollider>().isTrigger = true;
            trap.GetComponent<BoxCollider>().size = new Vector3(100, 20, 100);
            Child(trap, "Spikes", typeof(SpriteRenderer), typeof(Animator));
            return trap.AddComponent<T>();
        }

        private static CustomCurve LinearCurve()
        {
            var curve = new CustomCurve();
            Serialize(curve, "_curve", new AnimationCurve(new Keyframe(0f, 0f, 1f, 1f), new Keyframe(1f, 1f, 1f, 1f)));
            return curve;
        }

        /// <summary>A moving element (a block or a platform) on a path of legs, its switches' Warnable with the given elements.</summary>
        private T BuildMovingElement<T>(Vector3 position, float[] points, float[] durations, params GameObject[] switches) where T : AbstractMovingElement
        {
            GameObject element = Child(null, typeof(T).Name, typeof(BoxCollider), typeof(DefaultObjectLifetimeController), typeof(SpriteRenderer));
            element.transform.position = position;
            element.GetComponent<BoxCollider>().isTrigger = true;
            element.GetComponent<BoxCollider>().size = new Vector3(50, 50, 50);
            T moving = element.AddComponent<T>();
            Serialize(element.GetComponent<Warnable>(), "_elementsNeededToClear", new List<GameObject>(switches));
            Serialize(moving, "_curve", LinearCurve());
            Serialize(moving, "_movementPoints", new List<float>(points));
            Serialize(moving, "_movementDurations", new List<float>(durations));
            Serialize(moving, "_initialMovementAxis", Enum.Parse(typeof(AbstractMovingElement).GetNestedType("ePlatformMovementAxis", BindingFlags.NonPublic), "X"));
            return moving;
        }

        private static bool IsSpiked(SpikedTrap trap) => (bool)typeof(SpikedTrap).GetProperty("IsSpiked", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(trap);

        // Job 1: timed spikes rise and fall on their clock, and a chain of alternating spikes takes turns.
        [Fact]
        public void TimedSpikesRiseAndFallOnTheirClockAndAlternatingSpikesTakeTurns()
        {
            GameObject chain = Child(null, "AlternatingSpikes");
            TimedSpikedTrap first = BuildSpikes<TimedSpikedTrap>(chain, new Vector3(0, 0, 0));
            TimedSpikedTrap second = BuildSpikes<TimedSpikedTrap>(chain, new Vector3(30, 0, 0));
            AlternatingSpikes alternating = chain.AddComponent<AlternatingSpikes>();
            Serialize(alternating, "_activatedTime", 1f);
            Serialize(alternating, "_deactivatedTime", 3f);
            Serialize(alternating, "_trapSpacing", 100f);
            // The editor lays the chain out and sets each trap's clock when the scene is edited.
            chain.SendMessage("OnValidate");
            Assert.Equal(100f, second.transform.position.x);
            Load();
            Engine.Run(25);
            Assert.True(IsSpiked(first));
            Assert.False(IsSpiked(second));
            Engine.Run(100);
            Assert.False(IsSpiked(first));
            Assert.True(IsSpiked(second));
            Engine.Run(100);
            Assert.True(IsSpiked(first));
            Assert.False(IsSpiked(second));
        }

        // Job 3: a moving block walks its legs, on and back, and hurts what it runs into.
        [Fact]
        public void AMovingSpikedBlockWalksItsPath()
        {
            MovingSpikedBlock block = BuildMovingElement<MovingSpikedBlock>(new Vector3(1000, 0, 0), new[] { 0f, 200f }, new[] { 1f, 1f });
            Load();
            Engine.Step();
            Engine.Run(25);
            Assert.Equal(1100f, block.transform.position.x, 0);
            Engine.Run(25);
            Assert.Equal(1200f, block.transform.position.x, 0);
            Engine.Run(25);
            Assert.Equal(1100f, block.transform.position.x, 0);
            Engine.Run(25);
            Assert.Equal(1000f, block.transform.position.x, 0);
        }

        // Job 4: a floor switch and a timed lever open their gates through Warner and Warnable; the red/yellow switch colours its gates.
        [Fact]
        public void AFloorSwitchOpensItsGateForGoodAndATimedLeverForItsTime()
        {
            GameObject switchRoot = Child(null, "FloorSwitch");
            Child(switchRoot, "Sprite", typeof(SpriteRenderer));
            GameObject floorSwitch = Child(switchRoot, "Switch", typeof(BoxCollider), typeof(Switch));
            floorSwitch.GetComponent<BoxCollider>().isTrigger = true;
            Gate switchGate = BuildGate<Gate>(new Vector3(500, 0, 0), floorSwitch);

            GameObject lever = Child(null, "Lever");
            lever.AddComponent<BoxCollider>().isTrigger = true;
            lever.transform.position = new Vector3(1000, 0, 0);
            GameObject rotatable = Child(lever, "Rotatable", typeof(SpriteRenderer));
            var deactivatedSprite = new Sprite();
            Serialize(lever.AddComponent<LeverSwitch>(), "_rotatableLever", rotatable);
            Serialize(lever.GetComponent<LeverSwitch>(), "DeactivatedLeverSprite", deactivatedSprite);
            Gate leverGate = BuildGate<Gate>(new Vector3(1500, 0, 0), lever);
            GameObject box = Toucher("Box", 0, new Vector3(10, 10, 10));
            GameObject hook = Toucher("Hook", LayerMask.NameToLayer("Hook"), new Vector3(10, 10, 10));
            Load();
            Engine.Step();
            Assert.False(IsOpened(switchGate));
            Assert.False(IsOpened(leverGate));

            box.transform.position = floorSwitch.transform.position;
            Engine.Run(2);
            Assert.True(IsOpened(switchGate));
            box.transform.position = new Vector3(0, 0, -5000);
            Engine.Run(10);
            Assert.True(IsOpened(switchGate));

            hook.transform.position = lever.transform.position;
            Engine.Run(2);
            Assert.False(IsOpened(leverGate));
            Engine.Run(20);
            Assert.True(IsOpened(leverGate));
            Engine.Run(200);
            Assert.True(IsOpened(leverGate));
            Engine.Run(60);
            Assert.False(IsOpened(leverGate));
            Assert.Same(deactivatedSprite, rotatable.GetComponent<SpriteRenderer>().sprite);
        }

        [Fact]
        public void TheRedYellowSwitchTurnsEveryGateToItsColour()
        {
            GameObject lever = Child(null, "ColouredLever");
            lever.AddComponent<BoxCollider>().isTrigger = true;
            GameObject rotatable = Child(lever, "Rotatable", typeof(SpriteRenderer));
            Serialize(lever.AddComponent<RedYellowSwitch>(), "_rotatableLever", rotatable);
            RedYellowGate yellowGate = BuildGate<RedYellowGate>(new Vector3(500, 0, 0));
            RedYellowGate redGate = BuildGate<RedYellowGate>(new Vector3(1000, 0, 0));
            Serialize(redGate, "_gateColor", RedYellowSwitch.eColoredGateColors.Red);
            Child(null, "ColoredGatesManager", typeof(ColoredGatesManager));
            GameObject slash = Toucher("Slash", LayerMask.NameToLayer("AlliedWeapon"), new Vector3(10, 10, 10));
            Load();
            Engine.Step();
            Assert.True(IsOpened(yellowGate));
            Assert.False(IsOpened(redGate));

            slash.transform.position = lever.transform.position;
            Engine.Run(20);
            Assert.Equal(RedYellowSwitch.eColoredGateColors.Red, lever.GetComponent<RedYellowSwitch>().CurrentColor);
            Assert.False(IsOpened(yellowGate));
            Assert.True(IsOpened(redGate));
        }
    }
}
