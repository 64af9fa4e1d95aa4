// The enemies' prefabs, in their blank form: a Character's body (Prefabs.BuildCharacter) with what each
// kind's prefab holds beside it (knockback receiver, hook evaluator, the inflated pufferfish's colliders,
// the mouth and the spikes' exits, the shield's rock, the jellyfish's poison) and its animation bridge on
// the animated child, serialized fields wired as the prefab is, with no art. The pooled slimes, and the
// enemies' shots (with a body that their speed does not skip over), are built here for Prefabs.ForPooled;
// a level scene holds the other enemies.
using System;
using peldador.Skyfish;
using peldador.Skyfish.Characters;
using peldador.Skyfish.Characters.Enemies;
using peldador.Skyfish.Projectiles;
using peldador.Skyfish.Weapons;
using peldador.Utils;
using UnityEngine;
using static Player.Prefabs;

namespace Player
{
    public static class EnemyPrefabs
    {
        private static readonly Vector3 BODY = new Vector3(80f, 80f, 80f);
        private static readonly Type[] SHOTS = { typeof(SeaHorseProjectile), typeof(RangedShieldedProjectile), typeof(PowerBlowfishProjectile) };

        /// <summary>The builder of an enemy's pooled prefab (a slime, a shot), or null for another's.</summary>
        public static Action<GameObject> Pooled(Type named)
        {
            if (typeof(BaseEnemy).IsAssignableFrom(named)) return p => { p.AddComponent<PoolElement>(); Enemy(p, named); };
            if (Array.IndexOf(SHOTS, named) < 0) return null;
            return p => { BuildProjectile(p, named); p.transform.Find("SceneCollider").GetComponent<BoxCollider>().size = new Vector3(24f, 24f, 24f); };
        }

        public static T Enemy<T>(GameObject p) where T : BaseEnemy => (T)Enemy(p, typeof(T));

        /// <summary>Built on an object that is not awake yet (an asset, or a scene's object before it is active).</summary>
        public static BaseEnemy Enemy(GameObject p, Type type)
        {
            var enemy = (BaseEnemy)BuildCharacter(p, type, typeof(KnockbackReceiver));
            p.transform.Find("SceneCollider").gameObject.layer = LayerMask.NameToLayer("EnemiesScene");
            foreach (string colliderName in new[] { "SceneCollider", "CombatCollider" })
                p.transform.Find(colliderName).GetComponent<BoxCollider>().size = BODY;
            GameObject graphics = p.transform.Find("Body").gameObject;
            graphics.AddComponent(Bridge(type));
            if (typeof(PufferfishEnemy).IsAssignableFrom(type) || type == typeof(RangedShieldedEnemy)) p.AddComponent<HookEvaluator>();
            if (typeof(PufferfishEnemy).IsAssignableFrom(type))
                foreach (string fat in new[] { "SceneColliderFat", "CombatColliderFat" }) {
                    GameObject collider = Child(p, fat, typeof(BoxCollider), typeof(ColliderContainer));
                    collider.GetComponent<BoxCollider>().size = BODY * 1.5f;
                    collider.GetComponent<BoxCollider>().isTrigger = fat.StartsWith("Combat");
                    collider.SetActive(false);
                }
            if (type == typeof(JellyfishEnemy)) {
                graphics.AddComponent<JellyfishAttack>();
                // The poison's reach, a little past the attack's range; the attack's clip enables it.
                GameObject poison = Child(graphics, "Poison", typeof(SphereCollider), typeof(ColliderBroadcaster));
                poison.GetComponent<SphereCollider>().radius = 340f;
                poison.GetComponent<SphereCollider>().isTrigger = true;
                poison.SetActive(false);
            }
            if (typeof(SimpleFishEnemy).IsAssignableFrom(type)) {
                Wire(enemy, "_swordCollider", Child(p, "Sword", typeof(BoxCollider)).GetComponent<BoxCollider>());
                Wire(enemy, "_slashParticlePivot", Child(p, "SlashParticlePivot").transform);
            }
            if (type == typeof(SeaHorseEnemy) || type == typeof(RangedShieldedEnemy))
                Wire(enemy, "_mouth", At(Child(p, "Mouth"), new Vector3(0f, 20f, 0f)));
            if (type == typeof(RangedShieldedEnemy)) {
                var rock = Child(p, "Rock", typeof(BoxCollider)).GetComponent<BoxCollider>();
                rock.size = BODY;
                rock.enabled = false;
                Wire(enemy, "_rockCollider", rock);
            }
            if (type == typeof(SpikerPufferfishEnemy))
                foreach (var (field, direction) in new[] { ("_northProjectileExit", Vector3.forward), ("_southProjectileExit", Vector3.back),
                    ("_westProjectileExit", Vector3.left), ("_eastProjectileExit", Vector3.right) })
                    Wire(enemy, field, At(Child(p, field.Substring(1)), direction * 70f));
            return enemy;
        }

        private static Type Bridge(Type type)
        {
            if (typeof(SimpleFishEnemy).IsAssignableFrom(type)) return typeof(SimpleFishAnimationBridge);
            if (type == typeof(SpikerPufferfishEnemy)) return typeof(SpikerPufferfishAnimationBridge);
            if (type == typeof(PufferfishEnemy)) return typeof(PufferfishAnimationBridge);
            if (type == typeof(JellyfishEnemy)) return typeof(JellyfishAnimationBridge);
            if (type == typeof(RangedShieldedEnemy)) return typeof(RangedShieldedAnimationBridge);
            if (type == typeof(SeaHorseEnemy)) return typeof(SeaHorseAnimationBridge);
            return typeof(SlimeAnimationBridge);
        }

        private static Transform At(GameObject child, Vector3 localPosition)
        {
            child.transform.localPosition = localPosition;
            return child.transform;
        }
    }
}
