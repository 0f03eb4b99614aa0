using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Sorts the pedestrian nodes (PedestrianManager.AllPedestrianNodes) into square cells of
/// cellSize on the ground plane, so nodes near a position can be found quickly.
/// </summary>
public class SpatialGrid : MonoBehaviour
{
    public static SpatialGrid Instance;

    public float cellSize = 50f;

    private Dictionary<long, List<GameObject>> cells = new Dictionary<long, List<GameObject>>();
    private int sortedCount = -1;

    void Awake()
    {
        Instance = this;
    }

    public Vector2 GetIndices(Transform target)
    {
        return new Vector2(Mathf.Floor(target.position.x / cellSize), Mathf.Floor(target.position.z / cellSize));
    }

    /// <summary>
    /// The cell itself and its eight neighbours.
    /// </summary>
    public Vector2[] AdjacentIndexes(Vector2 cell)
    {
        Vector2[] result = new Vector2[9];
        int i = 0;
        for (int x = -1; x <= 1; x++)
        {
            for (int y = -1; y <= 1; y++)
            {
                result[i++] = new Vector2(cell.x + x, cell.y + y);
            }
        }
        return result;
    }

    public List<GameObject> GetObjectsInCell(Vector2 cell)
    {
        SortNodes();
        List<GameObject> found;
        if (cells.TryGetValue(Key(cell), out found))
            return new List<GameObject>(found);
        return new List<GameObject>();
    }

    // The nodes are sorted on first use, and again when the node list has changed size.
    void SortNodes()
    {
        List<Node> nodes = PedestrianManager.instance.AllPedestrianNodes;
        int count = nodes == null ? 0 : nodes.Count;
        if (count == sortedCount)
            return;
        sortedCount = count;
        cells.Clear();
        for (int i = 0; i < count; i++)
        {
            if (nodes[i] == null)
                continue;
            long key = Key(GetIndices(nodes[i].transform));
            if (!cells.ContainsKey(key))
                cells[key] = new List<GameObject>();
            cells[key].Add(nodes[i].gameObject);
        }
    }

    static long Key(Vector2 cell)
    {
        return ((long)Mathf.RoundToInt(cell.x) << 32) ^ (uint)Mathf.RoundToInt(cell.y);
    }
}
