/*
 * Base for spawn points, carrying the serialized alias that Area and AreaManager match against.
 */
using UnityEngine;

namespace peldador.Skyfish.AreaManagement
{
	public abstract class SpawnPoint
	{
		[SerializeField]
		private string _alias;
		
		public string Alias
		{
			get { return _alias; }
		}
	}
}
