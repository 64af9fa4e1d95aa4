// The game's gameplay prefabs that the host holds, in their blank form: each one's children, components
// and serialized fields as the prefab wires them (engine data), with no art. Assets.Add hands them in;
// tests reuse the builders for the objects a scene holds.
using System;
using System.Reflection;
using peldador.Skyfish;
using peldador.Skyfish.Characters;
using peldador.Skyfish.Inventory.Skins.Hook;
using peldador.Skyfish.Weapons;
using peldador.Utils;
using peldador.Utils.Pause;
using UnityEngine;

namespace Player
{
    public static class Prefabs
    {
        /// <summary>The pooled gameplay prefabs' builders, by the class their pool alias names.</summary>
        public static Action<GameObject> ForPooled(Type named)
        {
            if (named == typeof(Hook)) return Hook;
            if (named == typeof(SlashEffect)) return SlashEffect;
            if (typeof(Character).IsAssignableFrom(named)) return p => { p.AddComponent<PoolElement>(); Character(p, named); };
            if (typeof(peldador.Skyfish.Traps.AbstractProjectile).IsAssignableFrom(named)
                || typeof(peldador.Skyfish.Projectiles.BaseProjectile).IsAssignableFrom(named)) return p => Projectile(p, named);
            if (named == typeof(peldador.Skyfish.Characters.Bosses.ShamanBossAreaAttack)) return AreaAttack;
            return p => { if (named != null) p.AddComponent(named); p.AddComponent<PoolElement>(); };
        }

        /// <summary>
        /// The body every Character needs: the "SceneCollider" and "CombatCollider" children with their
        /// ColliderContainer, the graphics child with its Animator and sprite, the pausable and, for a
        /// character with a lifetime, the lifetime controller (an area's by default); then the class.
        /// </summary>
        public static T Character<T>(GameObject p, Type lifetime = null) where T : Character => (T)Character(p, typeof(T), lifetime);

        public static Character Character(GameObject p, Type type, Type lifetime = null)
        {
            p.AddComponent<PausableBehaviour>();
            if (typeof(CharacterWithLifetime).IsAssignableFrom(type))
                p.AddComponent(lifetime ?? typeof(AreaObjectLifetimeController));
            Child(p, "SceneCollider", typeof(BoxCollider), typeof(ColliderContainer)).layer = LayerMask.NameToLayer("Scene");
            Child(p, "CombatCollider", typeof(BoxCollider), typeof(ColliderContainer)).GetComponent<BoxCollider>().isTrigger = true;
            Child(p, "Graphics", typeof(Animator), typeof(SpriteRenderer));
            return (Character)p.AddComponent(type);
        }

        /// <summary>The hook: its sprite under the rotatable empty, the main collider with its projector, the scene collider.</summary>
        public static void Hook(GameObject p)
        {
            p.AddComponent<PausableBehaviour>();
            p.AddComponent<PoolElement>();
            GameObject rotatable = Child(p, "RotatableEmpty");
            var receiver = p.AddComponent<HookSkinReceiver>();
            Wire(receiver, "_hookSprite", Child(rotatable, "Sprite", typeof(SpriteRenderer)).GetComponent<SpriteRenderer>());
            var main = Child(p, "MainCollider", typeof(BoxCollider), typeof(ColliderProjector)).GetComponent<BoxCollider>();
            main.isTrigger = true;
            var scene = Child(p, "SceneCollider", typeof(BoxCollider)).GetComponent<BoxCollider>();
            var hook = p.AddComponent<Hook>();
            Wire(hook, "_mainCollider", main);
            Wire(hook, "_sceneCollider", scene);
            Wire(hook, "_rotatableEmpty", rotatable.transform);
        }

        /// <summary>The slash: its animated sprite under the rotatable empty, the scene collider and the curve it travels on.</summary>
        public static void SlashEffect(GameObject p)
        {
            p.AddComponent<PausableBehaviour>();
            p.AddComponent<PoolElement>();
            GameObject rotatable = Child(p, "RotatableEmpty", typeof(Animator), typeof(SpriteRenderer));
            var slash = p.AddComponent<SlashEffect>();
            Wire(slash, "_rotatableEmpty", rotatable.transform);
            Wire(slash, "_sceneCollider", Child(p, "SceneCollider", typeof(BoxCollider)).GetComponent<BoxCollider>());
            var curve = new CustomCurve();
            Wire(curve, "_curve", new AnimationCurve(new Keyframe(0f, 0f, 1f, 1f), new Keyframe(1f, 1f, 1f, 1f)));
            Wire(slash, "_curve", curve);
        }

        /// <summary>A trap's or an enemy's projectile: the sprite (animated) under the rotatable empty, the scene collider with its projector.</summary>
        public static void Projectile(GameObject p, Type type)
        {
            p.AddComponent<PausableBehaviour>();
            p.AddComponent<Rigidbody>();
            p.AddComponent<PoolElement>();
            p.AddComponent<Animator>();
            GameObject rotatable = Child(p, "RotatableEmpty", typeof(SpriteRenderer));
            var scene = Child(p, "SceneCollider", typeof(BoxCollider), typeof(ColliderProjector)).GetComponent<BoxCollider>();
            Component projectile = p.AddComponent(type);
            foreach (var (field, value) in new (string, object)[] { ("_sceneCollider", scene), ("_rotatableEmpty", rotatable.transform), ("_rotatableEmpty2", Child(p, "RotatableEmpty2").transform) })
                if (Field(type, field) != null) Wire(projectile, field, value);
        }

        /// <summary>The shaman's area attack: the circle's collider and its animated sprite.</summary>
        public static void AreaAttack(GameObject p)
        {
            p.AddComponent<PausableBehaviour>();
            p.AddComponent<PoolElement>();
            Child(p, "Graphics", typeof(Animator), typeof(SpriteRenderer));
            var area = Child(p, "Area", typeof(SphereCollider)).GetComponent<SphereCollider>();
            area.isTrigger = true;
            Wire(p.AddComponent<peldador.Skyfish.Characters.Bosses.ShamanBossAreaAttack>(), "_areaCollider", area);
        }

        public static GameObject Child(GameObject parent, string name, params Type[] components)
        {
            var child = new GameObject(name, components);
            child.transform.parent = parent.transform;
            return child;
        }

        private static FieldInfo Field(Type type, string field)
        {
            for (; type != null; type = type.BaseType) {
                FieldInfo info = type.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);
                if (info != null) return info;
            }
            return null;
        }

        /// <summary>Sets a serialized field, as the engine does when it loads a prefab.</summary>
        public static void Wire(object component, string field, object value) => Field(component.GetType(), field).SetValue(component, value);
    }
}
