/*
 * A spawn point with one offset from its area's lower bounds corner. NormalizePosition adds that
 * corner to produce a world position.
 */
using System;

using UnityEngine;

namespace peldador.Skyfish.AreaManagement
{
	[Serializable]
	public class SimpleSpawnPoint : SpawnPoint
	{
		[SerializeField]
		private Vector3 _position;

		private Vector3 Position
		{
			get { return _position; }
		}
		
		public Vector3 NormalizePosition(Area area)
		{
			var areaMin = area.Bounds.min;
			return areaMin + Position;
		}
	}
}
