/*
 * Answers adjacency questions about the ground tilemap through a static Instance set in Awake.
 * GridCursor uses it to decide whether an empty cell can be built on. getNeighbors collects the
 * edge-adjacent cells that hold ground tiles, and hasAtLeastTwoNeighbors tests that count.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Tilemaps;

public class GridFunctions : MonoBehaviour
{
    [SerializeField]
    private Tilemap groundMap;

    public static GridFunctions Instance { get; private set; }
    void Awake()
    {
        // The last GridFunctions to run Awake becomes the shared instance.
        Instance = this;
    }

    public List<Vector3Int> getNeighbors(Vector3Int coords)
    {
        List<Vector3Int> neighbors = new List<Vector3Int>();

        // Define possible neighbor offsets
        for (int x = -1; x <= 1; x++)
        {
            for (int y = -1; y <= 1; y++)
            {
                if (x == 0 && y == 0)
                {
                    continue; // Skip the original coordinates
                }

                // Ensure only direct cardinal directions are considered
                if (Mathf.Abs(x) + Mathf.Abs(y) <= 1)
                {
                    // Neighbours are always taken at z = 0, whatever the input z. For example,
                    // (3,5,1) gives the candidates (2,5,0), (3,4,0), (3,6,0) and (4,5,0).
                    Vector3Int neighborCoords = new Vector3Int(coords.x + x, coords.y + y, 0);

                    if (groundMap.HasTile(neighborCoords))
                    {
                        neighbors.Add(neighborCoords);
                    }
                }
            }
        }

        return neighbors;
    }

    public bool hasAtLeastTwoNeighbors(Vector3Int coords)
    {
        // A count above one means two to four ground neighbours.
        if ((getNeighbors(coords).Count > 1))
        {
            return true;
        }
        return false;
    }

}
