// The game's prefabs that the host holds and the start flow loads, in their blank form: the
// components each carries and how they are wired, with no art (engine data is not written).
using System;
using System.Reflection;
using peldador.Skyfish.Particles;
using peldador.Skyfish.Views.Loading;
using peldador.Utils;
using peldador.Utils.Pause;
using UnityEngine;

namespace Player
{
    public static class Assets
    {
        public static void Add()
        {
            Resources.AddPrefab("Prefabs/Views/LoadingView", p => {
                p.AddComponent<Camera>();
                var view = p.AddComponent<LoadingView>();
                Wire(view, "_animator", p.AddComponent<Animator>());
            });
            Resources.AddPrefab("Prefabs/Views/WhiteLoadingView", p => {
                p.AddComponent<Camera>();
                p.AddComponent<WhiteLoadingView>();
            });
            foreach (ParticleAlias alias in Enum.GetValues(typeof(ParticleAlias)))
                Resources.AddPrefab("Particles/" + alias, p => { p.AddComponent<ParticleSystem>(); p.AddComponent<PoolElement>(); });
            foreach (TrailAlias alias in Enum.GetValues(typeof(TrailAlias)))
                Resources.AddPrefab("Particles/" + alias, p => { p.AddComponent<TrailRenderer>(); p.AddComponent<PoolElement>(); });
        }

        /// <summary>Sets a serialized field, as the engine does when it loads a prefab.</summary>
        private static void Wire(object component, string field, object value) =>
            component.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(component, value);
    }
}
