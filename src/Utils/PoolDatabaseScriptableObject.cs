/*
 * Exposes the pool reference list through a singleton asset that is loaded on first access.
 */
using UnityEngine;

namespace peldador.Utils
{
	public class PoolDatabaseScriptableObject: ScriptableObject
	{
		private static PoolDatabaseScriptableObject _sInstance;

		public PoolReference[] PoolElementsReferences;

		public static PoolDatabaseScriptableObject Instance {
			get {
				if (_sInstance == null) {
					// With an empty path, ResourceLoader loads a resource named after this type
					// from the Resources root. It returns null outside play mode, so the load is
					// retried on the next access.
					_sInstance = ResourceLoader.Load<PoolDatabaseScriptableObject> (string.Empty);
				}
				return _sInstance;
			}
		}
	}		
}
