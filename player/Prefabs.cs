// The game's gameplay prefabs that the host holds, in their blank form: each one's children, components
// and serialized fields as the prefab wires them (engine data), with no art. Assets.Add hands them in;
// tests reuse the builders for the objects a scene holds.
using System;
using System.Reflection;
using peldador.Skyfish;
using peldador.Skyfish.Characters;
using peldador.Skyfish.Inventory.Skins.FishingRod;
using peldador.Skyfish.Inventory.Skins.Hook;
using peldador.Skyfish.Inventory.Skins.MainCharacter;
using peldador.Skyfish.Weapons;
using peldador.Utils;
using peldador.Utils.MaterialImprovements;
using peldador.Utils.Pause;
using UnityEngine;

namespace Player
{
    public static class Prefabs
    {
        /// <summary>The pooled gameplay prefabs' builders, by the class their pool alias names.</summary>
        public static Action<GameObject> ForPooled(Type named)
        {
            if (named == typeof(Hook)) return BuildHook;
            if (named == typeof(SlashEffect)) return BuildSlashEffect;
            if (EnemyPrefabs.Pooled(named) is Action<GameObject> enemy) return enemy;
            if (typeof(Character).IsAssignableFrom(named)) return p => { p.AddComponent<PoolElement>(); BuildCharacter(p, named); };
            // The final boss's ping-pong orb passes through walls and takes the rod's strikes: its collider is a trigger.
            if (named == typeof(peldador.Skyfish.Projectiles.SkyfishBossPingPongProjectile))
                return p => { BuildProjectile(p, named); p.transform.Find("SceneCollider").GetComponent<BoxCollider>().isTrigger = true; };
            if (typeof(peldador.Skyfish.Traps.AbstractProjectile).IsAssignableFrom(named)
                || typeof(peldador.Skyfish.Projectiles.BaseProjectile).IsAssignableFrom(named)) return p => BuildProjectile(p, named);
            if (named == typeof(peldador.Skyfish.Characters.Bosses.ShamanBossAreaAttack)) return BuildAreaAttack;
            return p => { if (named != null) p.AddComponent(named); p.AddComponent<PoolElement>(); };
        }

        /// <summary>
        /// The body every Character needs, then the class and the given components after it (in that
        /// order, as their Awake reads the class): the "SceneCollider" and "CombatCollider" children with
        /// their ColliderContainer, the "Body" child with the Animator (the hero's on its root) and a sprite, the pausable and, for
        /// a character with a lifetime, the area's lifetime controller unless the caller added another.
        /// </summary>
        public static T BuildCharacter<T>(GameObject p, params Type[] after) where T : Character => (T)BuildCharacter(p, typeof(T), after);

        public static Character BuildCharacter(GameObject p, Type type, params Type[] after)
        {
            p.AddComponent<PausableBehaviour>();
            if (typeof(CharacterWithLifetime).IsAssignableFrom(type) && p.GetComponent<BaseObjectLifetimeController>() == null)
                p.AddComponent<AreaObjectLifetimeController>();
            Child(p, "SceneCollider", typeof(BoxCollider), typeof(ColliderContainer)).layer = LayerMask.NameToLayer("Scene");
            Child(p, "CombatCollider", typeof(BoxCollider), typeof(ColliderContainer)).GetComponent<BoxCollider>().isTrigger = true;
            // The hero's Animator sits on its root: src has no animation bridge for it, so its clip events go to MainCharacter's object.
            GameObject body = Child(p, "Body", typeof(SpriteRenderer));
            Animator animator = (type == typeof(MainCharacter) ? p : body).AddComponent<Animator>();
            for (Type t = type; t != typeof(Character); t = t.BaseType)
                if (t.GetNestedType("Animations", BindingFlags.NonPublic | BindingFlags.Public) is Type animations) Clips(animator, Enum.GetNames(animations));
            var character = (Character)p.AddComponent(type);
            foreach (Type component in after) p.AddComponent(component);
            return character;
        }

        /// <summary>
        /// The hero: the character's body (its colliders on the hero's own layer, its feet on the scene and its body for combat, its
        /// sprites sorted by depth) with the skin's sprites, the fishing rod (caster, slasher, indicator, aim and line renderers, curves)
        /// and the tiny flying fish that follows it.
        /// </summary>
        public static void BuildMainCharacter(GameObject p)
        {
            var skin = p.AddComponent<MainCharacterSkinReceiver>();
            var hero = BuildCharacter<MainCharacter>(p, typeof(KnockbackReceiver));
            foreach (var (name, size) in new[] { ("SceneCollider", new Vector3(40f, 40f, 30f)), ("CombatCollider", new Vector3(50f, 100f, 40f)) }) {
                BoxCollider box = p.transform.Find(name).GetComponent<BoxCollider>();
                box.gameObject.layer = LayerMask.NameToLayer("MainCharScene");
                box.size = size;
                box.center = new Vector3(0f, size.y / 2f, 0f);
            }
            // The sorter on the root covers all of the hero's sprites: the body's, the rod's and its indicator's.
            p.AddComponent<peldador.Skyfish.Sorting.DynamicLayerSorter>();
            Transform body = p.transform.Find("Body");
            SpriteRenderer Sprite(string name) => Child(body.gameObject, name, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
            foreach (string part in new[] { "BodyIdle", "BodyRoll", "BodyRun", "BodyRunBack", "BodyWalk", "CapeIdle", "CapeRoll", "CapeRun", "CapeWalk", "Head", "RunBack" })
                Wire(skin, "_" + char.ToLower(part[0]) + part.Substring(1), Sprite(part));
            foreach (var (field, name) in new[] { ("_disgustingSpriteRenderer", "Disgusting"), ("_normalSpriteRenderer", "Normal"), ("_bodySpriteRenderer", "BodySprite"), ("_capeSpriteRenderer", "CapeSprite") })
                Wire(hero, field, Sprite(name));
            Wire(hero, "_body", body);
            Wire(hero, "_cameraTransitionCurve", Custom());
            Wire(hero, "_fishingRod", BuildFishingRod(Child(p, "FishingRod")));
            BuildTinyFlyingFish(Child(p, "TinyFlyingFish"));
        }

        public static FishingRod BuildFishingRod(GameObject p)
        {
            Wire(p.AddComponent<FishingRodSkinReceiver>(), "_indicatorSpriteRenderer", Child(p, "Indicator", typeof(SpriteRenderer), typeof(FishingRodIndicator)).GetComponent<SpriteRenderer>());
            GameObject caster = Child(p, "Caster", typeof(PausableBehaviour), typeof(Rigidbody), typeof(FishingRodCaster));
            caster.layer = LayerMask.NameToLayer("AlliedWeaponScene");
            Child(caster, "Sprite", typeof(SpriteRenderer));
            Wire(caster.GetComponent<FishingRodCaster>(), "_exitPoint", Child(caster, "ExitPoint").transform);
            Wire(caster.GetComponent<FishingRodCaster>(), "_sceneCollider", Child(caster, "SceneCollider", typeof(BoxCollider)).GetComponent<BoxCollider>());
            caster.transform.Find("SceneCollider").gameObject.layer = caster.layer;
            // The slasher's box (the rod's blade), off until a slash turns it on.
            GameObject slasher = Child(p, "Slasher", typeof(PausableBehaviour), typeof(BoxCollider), typeof(ColliderProjector), typeof(FishingRodSlasher));
            slasher.layer = LayerMask.NameToLayer("AlliedWeapon");
            slasher.GetComponent<BoxCollider>().size = new Vector3(20f, 60f, 20f);
            slasher.GetComponent<BoxCollider>().enabled = false;
            Child(slasher, "Sprite", typeof(SpriteRenderer));
            var slash = slasher.GetComponent<FishingRodSlasher>();
            Wire(slash, "_sceneCollider", slasher.GetComponent<BoxCollider>());
            Wire(slash, "_slashExitPoint", Child(slasher, "SlashExitPoint").transform);
            Wire(slash, "_slashTrailExitPoint", Child(slasher, "SlashTrailExitPoint").transform);
            Wire(slash, "_slashingCurve", Custom());
            foreach (string field in new[] { "_slashingCurve", "_returningCurve" }) Wire(caster.GetComponent<FishingRodCaster>(), field, Curve());
            GameObject aim = Child(p, "AimRenderer", typeof(LineRenderer), typeof(TextureCollectionMaterialAnimator));
            aim.GetComponent<TextureCollectionMaterialAnimator>().Textures = new[] { new Texture() };
            Child(aim, "Ending", typeof(SpriteRenderer));
            var aimRenderer = aim.AddComponent<HookAimRenderer>();
            Wire(aimRenderer, "_blankSprite", new Sprite());
            Wire(aimRenderer, "_blockSprite", new Sprite());
            var rod = p.AddComponent<FishingRod>();
            Wire(rod, "_caster", caster.GetComponent<FishingRodCaster>());
            Wire(rod, "_slasher", slash);
            Wire(rod, "_indicator", p.GetComponentInChildren<FishingRodIndicator>());
            Wire(rod, "_aimRenderer", aimRenderer);
            Wire(rod, "_lineRenderer", Child(p, "LineRenderer", typeof(LineRenderer), typeof(HookLineRenderer)).GetComponent<HookLineRenderer>());
            foreach (string field in new[] { "_castingCurve", "_returningEmptyCurve", "_returningWithSomethingCurve", "_hatchPullCurve" }) Wire(rod, field, Flat());
            return rod;
        }

        /// <summary>The tiny flying fish: its animator, the balloon and its icon, the balloon's sprites.</summary>
        public static void BuildTinyFlyingFish(GameObject p)
        {
            var fish = p.AddComponent<TinyFlyingFish>();
            Wire(fish, "_fishAnimator", Child(p, "Fish", typeof(Animator), typeof(SpriteRenderer)).GetComponent<Animator>());
            GameObject balloon = Child(p, "Balloon", typeof(SpriteRenderer));
            Wire(fish, "_balloonObj", balloon);
            Wire(fish, "_balloonIconObj", Child(balloon, "Icon", typeof(SpriteRenderer)));
            foreach (string field in new[] { "_balloonAlertSprite", "_balloonSwordSprite", "_balloonHookSprite", "_balloonChestSprite", "_balloonBoxPushSprite" }) Wire(fish, field, new Sprite());
        }

        /// <summary>Gives an animator a controller holding blank clips of these names (a second each), adding to those it holds.</summary>
        public static void Clips(Animator animator, params string[] names)
        {
            animator.runtimeAnimatorController = animator.runtimeAnimatorController ?? new RuntimeAnimatorController();
            var clips = new System.Collections.Generic.List<AnimationClip>(animator.runtimeAnimatorController.animationClips);
            foreach (string name in names) clips.Add(new AnimationClip { name = name, length = 1f });
            animator.runtimeAnimatorController.animationClips = clips.ToArray();
        }

        /// <summary>A blank linear curve from (0, 0) to (1, 1).</summary>
        public static AnimationCurve Curve() => new AnimationCurve(new Keyframe(0f, 0f, 1f, 1f), new Keyframe(1f, 1f, 1f, 1f));

        /// <summary>A blank flat curve at 1: the hook's speed over the share of its way, full all along.</summary>
        public static AnimationCurve Flat() => new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(1f, 1f));

        public static CustomCurve Custom() { var curve = new CustomCurve(); Wire(curve, "_curve", Curve()); return curve; }

        /// <summary>The hook: its body (for its collisions), its sprite under the rotatable empty, the main collider with its projector, the scene collider.</summary>
        public static void BuildHook(GameObject p)
        {
            p.AddComponent<PausableBehaviour>();
            p.AddComponent<Rigidbody>();
            p.AddComponent<PoolElement>();
            GameObject rotatable = Child(p, "RotatableEmpty");
            var receiver = p.AddComponent<HookSkinReceiver>();
            Wire(receiver, "_hookSprite", Child(rotatable, "Sprite", typeof(SpriteRenderer)).GetComponent<SpriteRenderer>());
            var main = Child(p, "MainCollider", typeof(BoxCollider), typeof(ColliderProjector)).GetComponent<BoxCollider>();
            main.isTrigger = true;
            var scene = Child(p, "SceneCollider", typeof(BoxCollider)).GetComponent<BoxCollider>();
            foreach (Transform part in p.GetComponentsInChildren<Transform>()) part.gameObject.layer = LayerMask.NameToLayer("Hook");
            var hook = p.AddComponent<Hook>();
            Wire(hook, "_mainCollider", main);
            Wire(hook, "_sceneCollider", scene);
            Wire(hook, "_rotatableEmpty", rotatable.transform);
        }

        /// <summary>The slash: its animated sprite under the rotatable empty, the scene collider and the curve it travels on.</summary>
        public static void BuildSlashEffect(GameObject p)
        {
            p.AddComponent<PausableBehaviour>();
            p.AddComponent<PoolElement>();
            GameObject rotatable = Child(p, "RotatableEmpty", typeof(Animator), typeof(SpriteRenderer));
            Clips(rotatable.GetComponent<Animator>(), Array.ConvertAll(Enum.GetNames(typeof(FishingRodSkins)), skin => skin + "Slash"));
            var slash = p.AddComponent<SlashEffect>();
            Wire(slash, "_rotatableEmpty", rotatable.transform);
            Wire(slash, "_sceneCollider", Child(p, "SceneCollider", typeof(BoxCollider)).GetComponent<BoxCollider>());
            p.layer = p.transform.Find("SceneCollider").gameObject.layer = LayerMask.NameToLayer("AlliedWeaponScene");
            Wire(slash, "_curve", Custom());
        }

        /// <summary>A trap's or an enemy's projectile: the sprite (animated) under the rotatable empty, the scene collider with its projector.</summary>
        public static void BuildProjectile(GameObject p, Type type)
        {
            p.AddComponent<PausableBehaviour>();
            p.AddComponent<Rigidbody>();
            p.AddComponent<PoolElement>();
            p.AddComponent<Animator>();
            GameObject rotatable = Child(p, "RotatableEmpty", typeof(SpriteRenderer));
            var scene = Child(p, "SceneCollider", typeof(BoxCollider), typeof(ColliderProjector)).GetComponent<BoxCollider>();
            scene.size = new Vector3(20f, 20f, 20f);
            Component projectile = p.AddComponent(type);
            foreach (var (field, value) in new (string, object)[] { ("_sceneCollider", scene), ("_rotatableEmpty", rotatable.transform), ("_rotatableEmpty2", Child(p, "RotatableEmpty2").transform) })
                if (Field(type, field) != null) Wire(projectile, field, value);
        }

        /// <summary>The shaman's area attack: the circle's collider and its animated sprite.</summary>
        public static void BuildAreaAttack(GameObject p)
        {
            p.AddComponent<PausableBehaviour>();
            p.AddComponent<PoolElement>();
            Child(p, "Graphics", typeof(Animator), typeof(SpriteRenderer));
            var area = Child(p, "Area", typeof(SphereCollider)).GetComponent<SphereCollider>();
            area.isTrigger = true;
            Wire(p.AddComponent<peldador.Skyfish.Characters.Bosses.ShamanBossAreaAttack>(), "_areaCollider", area);
        }

        /// <summary>
        /// The project's layer collision matrix: the hero's rod (its slasher, its cast and slash effect, its hook) never meets the hero's
        /// own colliders, nor the slasher its slash effect; an enemy's feet on the scene do not meet what lies on Default (a floor trap, a
        /// combat collider), so a trap finds the enemy once.
        /// </summary>
        public static void Layers()
        {
            foreach (string rod in new[] { "AlliedWeapon", "AlliedWeaponScene", "Hook" })
                Physics.IgnoreLayerCollision(LayerMask.NameToLayer("MainCharScene"), LayerMask.NameToLayer(rod));
            Physics.IgnoreLayerCollision(LayerMask.NameToLayer("AlliedWeapon"), LayerMask.NameToLayer("AlliedWeaponScene"));
            Physics.IgnoreLayerCollision(LayerMask.NameToLayer("Default"), LayerMask.NameToLayer("EnemiesScene"));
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
