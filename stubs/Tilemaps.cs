// Stand-in for the Unity engine's Grid and UnityEngine.Tilemaps: tiles keyed by cell (x, y, z),
// cells of 1 x 1 through the Grid the tilemap sits under.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Cells are always 1 x 1 here, unlike Unity's Grid, whose cellSize scales them, and a tilemap
    /// with no Grid parent maps cells from the world origin.
    /// </summary>
    public class Grid : Behaviour
    {
        public Vector3Int WorldToCell(Vector3 world) => new Vector3Int(
            (int)Math.Floor(world.x - transform.position.x), (int)Math.Floor(world.y - transform.position.y), 0);

        public Vector3 CellToWorld(Vector3Int cell) => transform.position + new Vector3(cell.x, cell.y, 0);
    }
}

namespace UnityEngine.Tilemaps
{
    public class TileBase : Object { }

    public class Tile : TileBase { }

    public class Tilemap : Behaviour
    {
        public enum Orientation { XY, XZ }
        public Orientation orientation;
        public Vector3 tileAnchor = new Vector3(0.5f, 0.5f, 0);
        readonly Dictionary<Vector3Int, TileBase> tiles = new Dictionary<Vector3Int, TileBase>();

        Grid LayoutGrid => transform.parent == null ? null : transform.parent.GetComponent<Grid>();

        public void SetTile(Vector3Int cell, TileBase tile)
        {
            if (tile == null) tiles.Remove(cell);
            else tiles[cell] = tile;
        }

        public T GetTile<T>(Vector3Int cell) where T : TileBase => tiles.TryGetValue(cell, out TileBase tile) ? tile as T : null;

        public bool HasTile(Vector3Int cell) => tiles.ContainsKey(cell);

        internal bool HasTileAnyLayer(Vector3Int cell) => tiles.Keys.Any(k => k.x == cell.x && k.y == cell.y);

        public Vector3Int origin => tiles.Count == 0 ? new Vector3Int(0, 0, 0)
            : new Vector3Int(tiles.Keys.Min(k => k.x), tiles.Keys.Min(k => k.y), tiles.Keys.Min(k => k.z));

        public Vector3Int size => tiles.Count == 0 ? new Vector3Int(0, 0, 0)
            : new Vector3Int(tiles.Keys.Max(k => k.x) + 1, tiles.Keys.Max(k => k.y) + 1, tiles.Keys.Max(k => k.z) + 1) - origin;

        public Vector3Int WorldToCell(Vector3 world) => LayoutGrid != null ? LayoutGrid.WorldToCell(world)
            : new Vector3Int((int)Math.Floor(world.x), (int)Math.Floor(world.y), 0);

        public Vector3 CellToWorld(Vector3Int cell) => LayoutGrid != null ? LayoutGrid.CellToWorld(cell) : new Vector3(cell.x, cell.y, 0);
    }

    public class TilemapRenderer : Renderer
    {
        public enum Mode { Chunk, Individual }
        public Mode mode;
    }
}
