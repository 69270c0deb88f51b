/*
 * Holds a flame's projector count and position as plain public fields, with no behaviour.
 */
using UnityEngine;

public class FlameData
{
    public int noProjectors;
    public Vector3 Pos;
}
