/*
 * Area is one rectangular region of the level grid. It holds its grid identification, its world
 * bounds, its spawn points and the lifetime controllers whose bounds overlap it. It picks the
 * spawn point for the current checkpoint from LoadingManager and reports which side another area
 * touches. It also forwards awake, activate and sleep calls to its objects.
 */
using System;
using UnityEngine;

using peldador.Utils;



namespace peldador.Skyfish.AreaManagement
{
	public class Area
	{
		#region Constants
		private const string MAIN_SPAWN_POINT_ALIAS = "MAIN";
		public const string CHECKPOINT_SPAWN_POINT_ALIAS_PREFIX = "CHECKPOINT";
		#endregion

		#region Private fields
		private AreaIdentification _mIdentification;
		
		private Bounds _mBounds;
		
		private SpawnPoint[] _mSpawnPoints;
		
		private AreaObjectLifetimeController[] _mAreaObjects;
		#endregion

		#region Constructors
		public Area(AreaIdentification identification, Bounds bounds, SpawnPoint[] spawnPoints, AreaObjectLifetimeController[] areaObjects)
		{
			_mIdentification = identification;
			_mBounds = bounds;
			_mSpawnPoints = spawnPoints;
			_mAreaObjects = areaObjects;
		}
		#endregion

		#region Properties
		public AreaIdentification Identification
		{
			get
			{
				return _mIdentification;
			}
		}
		
		public Bounds Bounds
		{
			get { return _mBounds; }
		}
		
		public SpawnPoint[] SpawnPoints
		{
			get { return _mSpawnPoints; }
		}
		#endregion

		#region Public methods
		/// <summary>
		/// Does a linear search and returns the first spawn point whose alias equals the argument
		/// (ordinal string comparison). Returns null when no alias matches.
		/// </summary>
		public SpawnPoint GetSpawnPoint(string alias)
		{
			foreach (var spawnPoint in _mSpawnPoints)
			{
				if (spawnPoint.Alias.Equals(alias))
				{
					return spawnPoint;
				}
			}
			return null;
		}
		
		public SimpleSpawnPoint GetCurrentSpawnPoint()
		{
			// With no checkpoint set it looks up the MAIN alias. Otherwise it uses the alias that
			// LoadingManager builds from the checkpoint number.
			var currentSpawnPointOrNull = GetSpawnPoint(!LoadingManager.Checkpoint.HasValue ? MAIN_SPAWN_POINT_ALIAS : LoadingManager.GetCheckpointName(LoadingManager.Checkpoint));

			if (currentSpawnPointOrNull != null)
			{
				// Yields null if the matching alias belongs to an
				// AnimationSpawnPoint.
				return currentSpawnPointOrNull as SimpleSpawnPoint;
			}

			return null;
		}
		
		/// <summary>
		/// Two areas touch when one's start index equals the other's end index on one axis and
		/// their ranges on the other axis overlap strictly. The checks run East, West, North,
		/// South, and the first match wins. Example: this area is X 1..3, Y 1..2 and the other is X
		/// 3..5, Y 2..4. The East test fails because 2 &lt; 2 is false, and the North test fails
		/// because 3 &lt; 3 is false. Touching only at a corner therefore yields null.
		/// </summary>
		public Direction? GetNeighborDirection(Area otherArea)
		{
			var otherIdentification = otherArea.Identification;

			if (otherIdentification.XStartIndex == Identification.XEndIndex
				&& otherIdentification.YStartIndex < Identification.YEndIndex && otherIdentification.YEndIndex > Identification.YStartIndex)
			{
				return Direction.East;
			}
			if (otherIdentification.XEndIndex == Identification.XStartIndex
				&& otherIdentification.YStartIndex < Identification.YEndIndex && otherIdentification.YEndIndex > Identification.YStartIndex)
			{
				return Direction.West;
			}
			if (otherIdentification.YStartIndex == Identification.YEndIndex
				&& otherIdentification.XStartIndex < Identification.XEndIndex && otherIdentification.XEndIndex > Identification.XStartIndex)
			{
				return Direction.North;
			}
			if (otherIdentification.YEndIndex == Identification.YStartIndex
				&& otherIdentification.XStartIndex < Identification.XEndIndex && otherIdentification.XEndIndex > Identification.XStartIndex)
			{
				return Direction.South;
			}
			
			return null;
		}
		
		public void AwakeObjects()
		{
			_mAreaObjects.ForEach((areaObject) => areaObject.InvokeOnAwake());
		}
		
		public void ActivateObjects()
		{
			_mAreaObjects.ForEach((areaObject) => areaObject.InvokeOnActivate());
		}
		
		/// <summary>
		/// Objects that also appear in activatedArea's object list are skipped. An object that
		/// spans both areas therefore stays awake.
		/// </summary>
		public void SleepObjects(Area activatedArea)
		{
			_mAreaObjects.ForEach((areaObject) =>
			{
				if (!activatedArea._mAreaObjects.Contains(areaObject))
				{
					areaObject.InvokeOnSleep();
				}
			});
		}
		#endregion
	}
}
