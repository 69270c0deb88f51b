/*
 * Serializable camera offsets and a distance cap, held per posture by the game configuration.
 */
using System;
using UnityEngine;

[Serializable]
public class CameraSettings
{
    public Vector3 CameraLookAtOffset;
    public Vector3 CameraPositionOffset;
    public Single MaxCameraDistance;
}
