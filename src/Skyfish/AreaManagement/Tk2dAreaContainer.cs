/*
 * Implements the area container on top of a tk2d tile map on the same GameObject. The TileMap
 * property fetches the map on first use and caches it. The tile map supplies both the level bounds
 * and the per-tile ground type.
 */
using UnityEngine;

using peldador.tk2d;

using tk2dRuntime.TileMap;

namespace peldador.Skyfish.AreaManagement
{
	[RequireComponent(typeof(tk2dTileMap))]
	public class Tk2dAreaContainer : BaseAreaContainer
	{
		private tk2dTileMap _mTileMap;
		
		public tk2dTileMap TileMap
		{
			get 
			{
				if (_mTileMap == null)
				{
					_mTileMap = GetComponent<tk2dTileMap>();
				}
				return _mTileMap;
			}
		}

		public override Bounds CalculateBounds()
		{
			var tileMapSize = TileMap.GetSize();
			var tileSize = TileMap.GetScaledTileSize();
			// The pivot is shifted back half a tile on X and Z, placing the bounds' lower corner
			// half a tile below the map's transform position. The tile size's y component is
			// applied to world Z.
			var boundsPivot = new Vector3(TileMap.transform.position.x - tileSize.x / 2, TileMap.transform.position.y, TileMap.transform.position.z - tileSize.y / 2);
			var bounds = new Bounds(boundsPivot + tileMapSize / 2, tileMapSize);
			return bounds;
		}
		
		public override GroundType GetGroundType(Vector3 position)
		{
			// Y is zeroed before the lookup on layer 0. A missing tile info returns
			// GroundType.None; otherwise intVal is cast straight to GroundType.
			position.y = 0;
			var tileId = TileMap.GetTileIdAtPosition(position, 0);
			var tileInfo = TileMap.GetTileInfoForTileId(tileId);
			
			if (tileInfo != null)
			{
				return (GroundType)tileInfo.intVal;
			}
			return GroundType.None;
		}
	}
}
