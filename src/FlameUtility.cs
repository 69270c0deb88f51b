using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Bookkeeping for the level's flames: which 3-unit cells hold a flame that was not pruned.
/// </summary>
public class FlameUtility
{
    public FlameCells NonPrunedFlamePositions = new FlameCells();
}

public class FlameCells
{
    const float CellSize = 3f;

    HashSet<(int, int, int)> cells = new HashSet<(int, int, int)>();

    static (int, int, int) Cell(Vector3 position)
    {
        return (Mathf.RoundToInt(position.x / CellSize), Mathf.RoundToInt(position.y / CellSize), Mathf.RoundToInt(position.z / CellSize));
    }

    public bool Get(Vector3 position)
    {
        return cells.Contains(Cell(position));
    }

    public void Set(Vector3 position)
    {
        cells.Add(Cell(position));
    }
}
