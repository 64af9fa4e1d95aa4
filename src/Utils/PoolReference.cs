/*
 * Serializable database entry that maps an alias to a resource path and a pool size.
 */
using System;

namespace peldador.Utils
{
	[Serializable]
	public class PoolReference
	{
		public string Alias;
		public string Path;
		public int Quantity;
	}	
}
