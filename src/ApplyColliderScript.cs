/*
 * Adds a MeshCollider to each leaf object in this object's hierarchy at start.
 */
using UnityEngine;

public class ApplyColliderScript : MonoBehaviour
{
	// Use this for initialization
	void Start ()
    {
        ApplyColliders(gameObject);
	}

    /// <summary>
    /// Only childless objects get a collider, so a parent never gets one itself, but a childless
    /// root does.
    /// </summary>
    private static void ApplyColliders(GameObject gameObject)
    {
        if (gameObject.transform.childCount == 0)
        {
            gameObject.AddComponent<MeshCollider>();
            return;
        }

        foreach (Transform child in gameObject.transform)
        {
            ApplyColliders(child.gameObject);
        }
    }

    // Update is called once per frame
    void Update () {
	
	}
}
