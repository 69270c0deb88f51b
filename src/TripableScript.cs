using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class TripableScript : MonoBehaviour
{
    /// <summary>
    /// Rigidbody component found on the gameobject.
    /// </summary>
    Rigidbody rb;
    [Header("Tripable script settings")]
    /// <summary>
    /// Set to true to disable the object being kicked.
    /// </summary>
    public bool DontKick;
    public void Awake()
    {
        // RequireComponent keeps a Rigidbody on this object, so this lookup finds one.
        rb = GetComponent<Rigidbody>();
    }
}
