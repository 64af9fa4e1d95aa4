/*
 * Extends PoolManager with database-driven pool creation and alias-based popping. An alias is
 * turned into its stored resource path, which then serves as the prefab pool key.
 */
namespace peldador.Utils
{
	public static class PoolManagerExtensions
	{
		public static void CreatePoolsUsingDatabase(this PoolManager poolManager)
		{
			PoolDatabaseScriptableObject.Instance.PoolElementsReferences.ForEach (
				delegate (PoolReference poolReference) {
					// Pools are keyed by Path alone. Two references that share a path therefore
					// end with one pool, sized by the later entry's Quantity.
					poolManager.CreatePool (poolReference.Path, poolReference.Quantity);
				}
			);
		}

		public static T Pop<T> (this PoolManager poolManager, string alias) where T : PoolElement
		{
			// ReferenceForAlias supplies the path for the alias, and that path is passed to Pop as
			// the pool key.
			return poolManager.Pop<T> (PoolDatabase.ReferenceForAlias (alias).Path);
		}

		/// <summary>
		/// Returns the requested component from the popped element's GameObject, or null when
		/// nothing was popped.
		/// </summary>
		public static T PopWithoutPoolElement<T> (this PoolManager poolManager, string alias) where T : UnityEngine.Component
		{
			PoolElement poolElement = Pop<PoolElement> (poolManager, alias);
			if (poolElement == null) {
				return default(T);
			}
			return poolElement.GetComponent<T> ();
		}

		public static T PopWithoutPoolElement<T> (this PoolManager poolManager) where T : UnityEngine.Component
		{
			// Uses the component type's short name as the alias.
			return PopWithoutPoolElement<T> (poolManager, typeof(T).Name);
		}

		/// <summary>
		/// Bypasses the database: the path is used directly as the key, so an object pool key works
		/// here too.
		/// </summary>
		public static T PopWithoutPoolElementOutsideDatabase<T> (this PoolManager poolManager, string path) where T : UnityEngine.Component
		{
			PoolElement poolElement = poolManager.Pop<PoolElement> (path);
			return poolElement != null ? poolElement.GetComponent<T> () : default(T);
		}
	}
}
