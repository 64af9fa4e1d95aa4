/*
 * Process-wide registry that builds pools and routes Pop requests to them. Prefab pools load their
 * model from a Resources path, and object pools copy a given GameObject. The two kinds live in
 * separate dictionaries, and their names get different prefixes, so a path and a key with the same
 * text never collide. Recharge and push-all walk every pool in both dictionaries.
 */
using System.Collections.Generic;
using UnityEngine;

namespace peldador.Utils
{
    public class PoolManager
    {
        private const string PREFAB_POOL_NAME_PREFIX = "PrefabPool_";
        private const string OBJECT_POOL_NAME_PREFIX = "ObjectPool_";

        public static PoolManager Instance { get; private set; }

        static PoolManager ()
        {
            // The static constructor sets Instance before the class is first used. The public
            // constructor still allows separate managers.
            Instance = new PoolManager ();
        }

        private Dictionary<string, BasePool> mPrefabPools = new Dictionary<string, BasePool> ();
        private Dictionary<string, BasePool> mGameObjectPools = new Dictionary<string, BasePool> ();

        public PoolManager ()
        {
        }

        /// <summary>
        /// The pool is initialized before it is registered. Reusing a path replaces the earlier
        /// dictionary entry, and the replaced pool is neither pushed nor destroyed here.
        /// </summary>
        public void CreatePool (string resourcePath, int initialSize)
        {
            string poolName = GetPrefabPoolName (resourcePath);
            BasePool pool = new PrefabPool (resourcePath, GetPrefabPoolName (resourcePath), initialSize);
            pool.Initialize ();
            mPrefabPools [poolName] = pool;
        }

        public void CreatePool (string key, GameObject modelObject, int initialSize)
        {
            string poolName = GetObjectPoolName (key);
            BasePool pool = new ObjectPool (modelObject, poolName, initialSize);
            pool.Initialize ();
            mGameObjectPools [poolName] = pool;
        }

        /// <summary>
        /// Prefab pools are checked first. For example, key "Enemy" tries "PrefabPool_Enemy" and
        /// then "ObjectPool_Enemy". The result is null if neither pool exists or if the pool
        /// returns null.
        /// </summary>
        public T Pop<T> (string key) where T : PoolElement
        {
            PoolElement poolElement = null;
            if (mPrefabPools.ContainsKey (GetPrefabPoolName (key))) {
                poolElement = mPrefabPools [GetPrefabPoolName (key)].Pop ();
            } else if (mGameObjectPools.ContainsKey (GetObjectPoolName (key))) {
                poolElement = mGameObjectPools [GetObjectPoolName (key)].Pop ();
            }

            // The `as` cast also yields null when the popped element is not a T.
            return poolElement != null ? poolElement as T : null;
        }

        private string GetPrefabPoolName (string resourcePath)
        {
            return PREFAB_POOL_NAME_PREFIX + resourcePath;
        }

        private string GetObjectPoolName (string key)
        {
            return OBJECT_POOL_NAME_PREFIX + key;
        }

        public void RechargePools ()
        {
            mPrefabPools.Values.ForEach (delegate (BasePool pool) {
                pool.Recharge ();
            });
            mGameObjectPools.Values.ForEach (delegate (BasePool pool) {
                pool.Recharge ();
            });
        }

        public void PushAllElements ()
        {
            mPrefabPools.Values.ForEach (delegate (BasePool pool) {
                pool.PushAll ();
            });
            mGameObjectPools.Values.ForEach (delegate (BasePool pool) {
                pool.PushAll ();
            });
        }
    }
}
