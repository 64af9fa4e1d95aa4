/*
 * Resolves pool entries from the serialized database asset by alias, and builds the path where
 * that asset sits under a Resources folder.
 */
using System;
using UnityEngine;

namespace peldador.Utils
{
    public static class PoolDatabase
    {
        public static string GetPathForDatabase()
        {
            return PathHelper.CompletePathToAsset (typeof (PoolDatabaseScriptableObject).Name, 
                                                   "asset", 
                                                   "Resources");
        }
        
        /// <summary>
        /// The alias is the type's short name, without its namespace.
        /// </summary>
        public static PoolReference Reference<T>()
        {
            return ReferenceForAlias (typeof(T).Name);
        }
        
        public static PoolReference ReferenceForAlias(string alias)
        {
            return PoolDatabaseScriptableObject.Instance.PoolElementsReferences.First (
                delegate (PoolReference poolReference) {
                    return poolReference.Alias.Equals (alias);
                }
            );
        }
        
    }
}
