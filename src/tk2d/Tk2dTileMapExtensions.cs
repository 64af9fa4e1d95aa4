using peldador.Utils;
using peldador.tk2d;
using UnityEngine;

namespace peldador.tk2d
{
    public static class Tk2dTileMapExtensions
    {
        /// <summary>
        /// Determines the size of the tile map in world co-ordinates
        /// </summary>        
        /// <returns>The world size.</returns>
        /// <param name="tileMap">Tile map.</param>
        public static Vector3 GetSize(this tk2dTileMap tileMap)
        {
            return tileMap.renderData.GetSize(true, true);
        }

        /// <summary>
        /// Determines the bounds of the tile map. Note that the z coordinate bounds will always be zero.
        /// </summary>
        /// <returns>The bounds.</returns>
        /// <param name="tileMap">Tile map.</param>
        public static Bounds GetBounds(this tk2dTileMap tileMap)
        {
            var size = GetSize(tileMap);
            
            var tileSize = GetScaledTileSize(tileMap);
            var position = new Vector3((tileMap.transform.position.x - tileSize.x / 2), (tileMap.transform.position.y - tileSize.y / 2), tileMap.transform.position.z);

             // The bounds are centred on the corner plus half the size, with the z extent equal to
             // the size's z.
             return new Bounds((position + size / 2), size);
        }

        /// <summary>
        /// Gets the scaled tile size.
        /// </summary>
        /// <returns>The scaled tile size.</returns>
        /// <param name="tileMap">Tile map.</param>
        public static Vector3 GetScaledTileSize(this tk2dTileMap tileMap)
        {
            var tileMapData = tileMap.data;

            // Each axis of the tile size is multiplied by the world scale, so parent scaling and
            // mirroring are included. A negative scale gives a negative size.
            var tileSize = new Vector3(tileMapData.tileSize.x * tileMap.transform.lossyScale.x, tileMapData.tileSize.y * tileMap.transform.lossyScale.y, tileMapData.tileSize.z * tileMap.transform.lossyScale.z);

            return tileSize;
        }
    }
}
