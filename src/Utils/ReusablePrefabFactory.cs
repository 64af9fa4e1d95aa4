/*
 * Loads a prefab from Resources by name, instantiates it and wraps it as a ReusablePrefab. It
 * throws when the prefab is missing or can't be instantiated.
 */
using System;
using UnityEngine;

namespace peldador.Utils
{
    public class ReusablePrefabFactory : AbstractReusableFactory
    {
        public override IReusable Create(object parameter)
        {
            // A non-string parameter throws InvalidCastException.
            return this.Create((string)parameter);
        }

        public ReusablePrefab Create(string name)
        {
            var prefab = Resources.Load(name) as GameObject;
            if (prefab == null)
            {
                throw new ArgumentException(string.Format("Prefab \"{0}\" not found in Resources", name), "name");
            }

            prefab = UnityEngine.Object.Instantiate(prefab) as GameObject;
            if (prefab == null)
            {
                throw new InvalidOperationException(string.Format("Prefab \"{0}\" could not be instantiated", name));
            }

            // Renaming the clone to the requested name drops Unity's "(Clone)" suffix, so
            // ReusablePrefabPool's name match finds the instance again.
            prefab.name = name;

            var reusablePrefab = new ReusablePrefab(prefab);

            var wrapper = prefab.AddComponent<ReusableWrapper>();
            // When the GameObject is destroyed, the wrapper calls Destroy, which raises Destroyed
            // and takes the entry out of the pool.
            wrapper.OnDestroyForwarder = reusablePrefab.Destroy;

            return reusablePrefab;
        }
    }
}
