/*
 * Serializable inspector description of one area: its grid identification plus separate arrays of
 * simple and animation spawn points. AreaManager.CreateAreas reads Identification and SpawnPoints
 * to build each Area.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace peldador.Skyfish.AreaManagement
{
	[Serializable]
	public class AreaDefinition
	{
		[SerializeField]
		private AreaIdentification _identification;
		
		[SerializeField]
		private SimpleSpawnPoint[] _simpleSpawnPoints;

		[SerializeField]
		private AnimationSpawnPoint[] _animationSpawnPoints;

		public AreaDefinition(AreaIdentification identification, SimpleSpawnPoint[] simpleSpawnPoints, AnimationSpawnPoint[] animationSpawnPoints)
		{
			_identification = identification;
			_simpleSpawnPoints = simpleSpawnPoints;
			_animationSpawnPoints = animationSpawnPoints;
		}

		public AreaIdentification Identification
		{
			get { return _identification; }
		}

		/// <summary>
		/// Yields the simple spawn points first, then the animation ones, and skips either array
		/// when it is null. Enumeration is lazy, so callers see the arrays as they are at
		/// enumeration time.
		/// </summary>
		public IEnumerable<SpawnPoint> SpawnPoints
		{
			get
			{
				if (_simpleSpawnPoints != null)
				{
					foreach (var spawnPoint in _simpleSpawnPoints)
					{
						yield return spawnPoint;
					}
				}
				if (_animationSpawnPoints != null)
				{
					foreach (var spawnPoint in _animationSpawnPoints)
					{
						yield return spawnPoint;
					}
				}
			}
		}
	}
}
