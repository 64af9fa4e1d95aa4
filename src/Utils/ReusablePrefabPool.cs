/*
 * Lazily created single pool of prefab instances keyed by GameObject name. Acquire reuses an
 * available instance with that name or has ReusablePrefabFactory load a new one.
 */
using UnityEngine;

namespace peldador.Utils
{
    public class ReusablePrefabPool : AbstractReusablePool
    {
        private static ReusablePrefabPool sInstance;

        protected ReusablePrefabPool(AbstractReusableFactory factory)
            : base(factory)
        {
        }

        public static ReusablePrefabPool Instance
        {
            get
            {
                if (sInstance == null)
                {
                    sInstance = new ReusablePrefabPool(new ReusablePrefabFactory());
                }
                return sInstance;
            }
        }

        public new ReusablePrefab Acquire(object parameter)
        {
            var name = (string)parameter;
            return (ReusablePrefab)base.Acquire(name);
        }

        protected override bool IsMatch(IReusable reusable, object filter)
        {
            var name = (string)filter;
            var prefab = (ReusablePrefab)reusable;
            // Compares the live GameObject name, not the Name recorded at construction, so
            // renaming an instance changes what it matches.
            return prefab.Value.name == name;
        }
    }
}
