using UnityEngine;

/// <summary>
/// Sits on the mirror's camera, beside a MirrorReflectionScript under the same parent.
/// </summary>
public class MirrorCameraScript : MonoBehaviour
{
    Camera mirrorCamera;
    Transform mirror;

    void Start()
    {
        mirrorCamera = GetComponent<Camera>();
        mirror = transform.parent.GetComponentInChildren<MirrorReflectionScript>().transform;
    }

    /// <summary>
    /// Puts this camera at the main camera's pose mirrored in the mirror's plane (through its
    /// position, facing its up axis) and renders it.
    /// </summary>
    public void RenderMirror()
    {
        Transform main = Camera.main.transform;
        Vector3 normal = mirror.rotation * Vector3.up;

        Vector3 position = main.position - 2 * Vector3.Dot(main.position - mirror.position, normal) * normal;
        Vector3 forward = Reflect(main.rotation * Vector3.forward, normal);
        Vector3 up = Reflect(main.rotation * Vector3.up, normal);

        transform.position = position;
        transform.rotation = Quaternion.LookRotation(forward, up);
        mirrorCamera.Render();
    }

    static Vector3 Reflect(Vector3 direction, Vector3 normal)
    {
        return direction - 2 * Vector3.Dot(direction, normal) * normal;
    }
}
