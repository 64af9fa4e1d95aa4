// The game's prefabs that the host holds and the start flow loads, in their blank form: the
// components each carries and how they are wired, with no art (engine data is not written).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using peldador.Skyfish.Particles;
using peldador.Skyfish.Views.Loading;
using peldador.Utils;
using UnityEngine;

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
            // Every pooled prefab carries a PoolElement, beside the game's class that the pool's alias names.
            foreach (PoolReference pooled in Enumerable.Where(PoolDatabaseScriptableObject.Instance.PoolElementsReferences, r => !given.Contains(r.Path))) {
                Type named = Enumerable.FirstOrDefault(typeof(PoolElement).Assembly.GetTypes(), t => t.Name == pooled.Alias && typeof(Component).IsAssignableFrom(t));
                Prefab(pooled.Path, p => { if (named != null) p.AddComponent(named); p.AddComponent<PoolElement>(); });
            }
            foreach (ParticleAlias alias in Enum.GetValues(typeof(ParticleAlias)))
                Prefab("Particles/" + alias, p => { p.AddComponent<ParticleSystem>(); p.AddComponent<PoolElement>(); });
            foreach (TrailAlias alias in Enum.GetValues(typeof(TrailAlias)))
                Prefab("Particles/" + alias, p => { p.AddComponent<TrailRenderer>(); p.AddComponent<PoolElement>(); });
        }

        /// <summary>Sets a serialized field, as the engine does when it loads a prefab.</summary>
        private static void Wire(object component, string field, object value) =>
            component.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(component, value);
    }
}
