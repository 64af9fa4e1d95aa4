/*
 * A spawn point that holds a start offset and an end offset, both relative to an area's lower
 * bounds corner. NormalizePositions turns them into world positions.
 */
using System;

using UnityEngine;

namespace peldador.Skyfish.AreaManagement
{
	[Serializable]
	public class AnimationSpawnPoint : SpawnPoint
	{
		[SerializeField]
		private Vector3 _startPosition;
		
		[SerializeField]
		private Vector3 _endPosition;
		
		private Vector3 StartPosition
		{
			get { return _startPosition; }
		}

		private Vector3 EndPosition
		{
			get { return _endPosition; }
		}

		public void NormalizePositions(Area area, out Vector3 startPosition, out Vector3 endPosition)
		{
			var areaBounds = area.Bounds;
			// For example, an area min of (100,0,200) and a start offset of (10,0,5) give a start
			// position of (110,0,205).
			startPosition = areaBounds.min + StartPosition;
			endPosition = areaBounds.min + EndPosition;
		}
	}
}
