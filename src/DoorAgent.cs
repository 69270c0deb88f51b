/*
 * Marks one part of a door as belonging to a DoorScript root. When the part is animated but has no
 * BoxCollider, it gets a new one whose x size is narrowed to 0.5.
 */
using UnityEngine;

public class DoorAgent : MonoBehaviour
{
    public Animator Animator;
    public DoorScript Root;
    public BoxCollider BoxCollider;

    void Awake()
    {
        Animator = GetComponent<Animator>();
        BoxCollider = GetComponent<BoxCollider>();

        if (BoxCollider == null && Animator != null)
        {
            BoxCollider = gameObject.AddComponent<BoxCollider>();

            var size = BoxCollider.size;

            size.x = 0.5f;

            BoxCollider.size = size;
        }
    }
}
