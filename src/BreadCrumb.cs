/*
 * Plain data holder for one world position, with no behaviour.
 */
using UnityEngine;

public class BreadCrumb
{
    public Vector3 Position;
}
