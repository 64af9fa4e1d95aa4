// Stands in for 2D Toolkit (tk2d): sprites, sliced sprites, text meshes, fonts, tile maps and UI items.
// They hold values and draw nothing. Base types are concrete so that a blank placeholder can carry them.
using System;
using System.Collections.Generic;
using UnityEngine;

public class tk2dBaseSprite : MonoBehaviour
{
    public Vector3 scale = Vector3.one;
    public int spriteId;
    public Color color = Color.white;
    /// <summary>Stand-in: the name last given to SetSprite(string) (null after SetSprite(int)); there is no sprite collection to resolve it.</summary>
    public string spriteName;

    public bool SetSprite(string name) { spriteName = name; return true; }
    public void SetSprite(int newSpriteId) { spriteId = newSpriteId; spriteName = null; }
    /// <summary>Target of SendMessage("UpdateVertices") (Tk2dSpriteUnityScaleAdapter); nothing to rebuild here.</summary>
    protected virtual void UpdateVertices() { }
}

public class tk2dSprite : tk2dBaseSprite { }

public class tk2dSlicedSprite : tk2dBaseSprite
{
    public Vector2 dimensions = new Vector2(50, 50);
    public float borderLeft, borderBottom, borderRight, borderTop;

    public void SetBorder(float left, float bottom, float right, float top)
    {
        borderLeft = left; borderBottom = bottom; borderRight = right; borderTop = top;
    }
}

public class tk2dFontData : UnityEngine.Object { }

public class tk2dFont : MonoBehaviour { public tk2dFontData data; }

public class tk2dTextMesh : MonoBehaviour
{
    // Estimated glyph box in font units (before scale): the stand-in has no glyph metrics.
    const float CharWidth = 0.5f, LineHeight = 1f;

    public string text = "";
    public Color color = Color.white;
    public Vector3 scale = Vector3.one;
    public int maxChars = 16;
    public tk2dFontData font;

    /// <summary>The serialized colour that an animation moves; setting color writes the same value.</summary>
    public Color SerializedColor => color;

    /// <summary>
    /// Box of the string as an upper-left anchored mesh: widest line times a fixed glyph width by the
    /// number of lines times a fixed line height, both times scale.
    /// </summary>
    public Bounds GetEstimatedMeshBoundsForString(string str)
    {
        int lines = 1, longest = 0, current = 0;
        foreach (char c in str ?? "")
        {
            if (c == '\n') { lines++; current = 0; }
            else if (++current > longest) longest = current;
        }
        float w = Mathf.Abs(longest * CharWidth * scale.x), h = Mathf.Abs(lines * LineHeight * scale.y);
        return new Bounds(new Vector3(w / 2, -h / 2, 0), new Vector3(w, h, 0));
    }

    public void Commit() { }
}

public class tk2dTileMapData : UnityEngine.Object
{
    public Vector3 tileSize = Vector3.one;
    /// <summary>Per-tile-id data (set by the code that builds the map); an id outside it has none.</summary>
    public tk2dRuntime.TileMap.TileInfo[] tileInfo;
}

public class tk2dTileMap : MonoBehaviour
{
    public tk2dTileMapData data;
    public GameObject renderData;
    [SerializeField] List<int> mCells = new List<int>(); // x, y, layer, tile id per cell (kept by Instantiate)

    /// <summary>Stand-in: puts a tile id (or -1 to clear) in cell (x, y) of a layer; cell (0, 0) is centred on the map's position.</summary>
    public void SetTile(int x, int y, int layer, int tileId)
    {
        int i = Find(x, y, layer);
        if (i >= 0) mCells[i + 3] = tileId; else mCells.AddRange(new[] { x, y, layer, tileId });
    }

    /// <summary>Tile id under a world position on the map's plane (its local x/y axes), or -1 for an empty cell.</summary>
    public int GetTileIdAtPosition(Vector3 position, int layer)
    {
        Transform t = transform;
        Vector3 d = position - t.position, r = t.right, u = t.up, s = t.lossyScale, size = data != null ? data.tileSize : Vector3.one;
        float lx = (d.x * r.x + d.y * r.y + d.z * r.z) / s.x, ly = (d.x * u.x + d.y * u.y + d.z * u.z) / s.y;
        int i = Find(Mathf.FloorToInt(lx / size.x + 0.5f), Mathf.FloorToInt(ly / size.y + 0.5f), layer);
        return i >= 0 ? mCells[i + 3] : -1;
    }

    int Find(int x, int y, int layer)
    {
        for (int i = 0; i + 3 < mCells.Count; i += 4)
            if (mCells[i] == x && mCells[i + 1] == y && mCells[i + 2] == layer) return i;
        return -1;
    }

    public tk2dRuntime.TileMap.TileInfo GetTileInfoForTileId(int tileId)
    {
        var infos = data != null ? data.tileInfo : null;
        return infos != null && tileId >= 0 && tileId < infos.Length ? infos[tileId] : null;
    }
}

public class tk2dUIItem : MonoBehaviour
{
    public event Action OnDown;
    public event Action OnUp;

    /// <summary>Stand-in: a touch goes down on the item (raises OnDown), as tk2d's UI manager would.</summary>
    public void Press() { OnDown?.Invoke(); }
    /// <summary>Stand-in: the touch is released (raises OnUp).</summary>
    public void Release() { OnUp?.Invoke(); }
}

namespace tk2dRuntime.TileMap
{
    public class TileInfo { public int intVal; }
}
