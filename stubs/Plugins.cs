// Stand-ins for the two plug-ins the scripts used: SimplePF2D (SimplePathFinding2D and
// SimplePF2D.Path, grid path-finding, here a plain A* search) and DoodleStudio95 (DoodleAnimator and
// DoodleAnimationFile, which only remember the animation playing).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Tilemaps;

/// <summary>The path-finding grid: cells blocked by SetNavTileBlocked, or else by the block tile on the nav tilemap.</summary>
public class SimplePathFinding2D : MonoBehaviour
{
    /// <summary>
    /// Path runs an A* search over the cells in the 256 x 256 square around the origin that
    /// IsBlocked leaves open, and DoodleAnimator only stores the animation it is given.
    /// </summary>
    public Tilemap navMap;
    public Tile blockTile;
    readonly Dictionary<(int, int), bool> blocked = new Dictionary<(int, int), bool>();

    public void SetNavTileBlocked(Vector3Int cell, bool isBlocked)
    {
        blocked[(cell.x, cell.y)] = isBlocked;
        navMap.SetTile(cell, blockTile);
    }

    internal bool IsBlocked(int x, int y) =>
        blocked.TryGetValue((x, y), out bool b) ? b : navMap.GetTile<Tile>(new Vector3Int(x, y, 0)) == blockTile;
}

namespace SimplePF2D
{
    public class Path
    {
        const int Half = 128;
        readonly SimplePathFinding2D grid;
        List<Vector3Int> points = new List<Vector3Int>();
        int next;

        public Path(SimplePathFinding2D grid) { this.grid = grid; }

        /// <summary>A* from the start cell to the end cell over a 256 x 256 area around the origin.</summary>
        public bool CreatePath(Vector3 start, Vector3 end, bool useDiagonals, bool immediate, int penalty)
        {
            Reset();
            Vector3Int from = grid.navMap.WorldToCell(start), to = grid.navMap.WorldToCell(end);
            Func<Vector3Int, bool> open = c => Math.Abs(c.x) < Half && Math.Abs(c.y) < Half && !grid.IsBlocked(c.x, c.y);
            if (!open(to)) return false;
            Func<Vector3Int, float> estimate = c => useDiagonals
                ? Math.Max(Math.Abs(c.x - to.x), Math.Abs(c.y - to.y)) + 0.41f * Math.Min(Math.Abs(c.x - to.x), Math.Abs(c.y - to.y))
                : Math.Abs(c.x - to.x) + Math.Abs(c.y - to.y);
            var cost = new Dictionary<Vector3Int, float> { [from] = 0 };
            var cameFrom = new Dictionary<Vector3Int, Vector3Int>();
            var queue = new PriorityQueue<Vector3Int, float>();
            queue.Enqueue(from, estimate(from));
            while (queue.Count > 0)
            {
                Vector3Int cell = queue.Dequeue();
                if (cell == to)
                {
                    for (points.Add(cell); cell != from; points.Insert(0, cell)) cell = cameFrom[cell];
                    return true;
                }
                for (int dx = -1; dx <= 1; dx++)
                    for (int dy = -1; dy <= 1; dy++)
                    {
                        Vector3Int n = new Vector3Int(cell.x + dx, cell.y + dy, 0);
                        bool diagonal = dx != 0 && dy != 0;
                        if ((dx == 0 && dy == 0) || !open(n) || (diagonal && (!useDiagonals
                            || !open(new Vector3Int(cell.x + dx, cell.y, 0)) || !open(new Vector3Int(cell.x, cell.y + dy, 0)))))
                            continue;
                        float c = cost[cell] + (diagonal ? 1.41f : 1);
                        if (cost.TryGetValue(n, out float known) && known <= c) continue;
                        cost[n] = c;
                        cameFrom[n] = cell;
                        queue.Enqueue(n, c + estimate(n));
                    }
            }
            return false;
        }

        public bool IsGenerated() => points.Count > 0;

        /// <summary>Gives the centre of the next path cell; false after the last.</summary>
        public bool GetNextPoint(ref Vector3 point)
        {
            if (next >= points.Count) return false;
            point = grid.navMap.CellToWorld(points[next++]) + new Vector3(0.5f, 0.5f, 0);
            return true;
        }

        public void Reset()
        {
            points = new List<Vector3Int>();
            next = 0;
        }

        public List<Vector3Int> GetPathPointList() => points;
    }
}

namespace DoodleStudio95
{
    public class DoodleAnimationFile : UnityEngine.Object { }

    public class DoodleAnimator : MonoBehaviour
    {
        public DoodleAnimationFile playing;

        public void ChangeAnimation(DoodleAnimationFile animation) => playing = animation;
    }
}
