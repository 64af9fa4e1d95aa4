/*
 * Pool whose model object is loaded from a Resources path on each call to GetModelObject.
 */
using UnityEngine;

namespace peldador.Utils
{
	public class PrefabPool : BasePool
	{
		private string mResourcePath;
		
		public PrefabPool (string resourcePath, string poolName, int initialSize) : base (poolName, initialSize)
		{
			mResourcePath = resourcePath;
		}

		protected override Object GetModelObject ()
		{
			// Resources.Load returns null when nothing exists at the path.
			Object gameObjectResource = Resources.Load (mResourcePath);
			return gameObjectResource;
		}
	}
}
