/*
 * Serializable grid-snapping options: an on/off switch, the cell size, and an offset applied to
 * the grid.
 */
using System;
using UnityEngine;

[Serializable]
public class SnapToGridSettings
{
    public bool SnapToGrid = true;
    public int GridSize = 3;
    public Vector3 GridOffset = new Vector3(1.5f, 0, 0);
}
