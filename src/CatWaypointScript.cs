/*
 * Marks a point on a cat path by ID and PathID, and on Awake hides its renderer and disables its
 * collider.
 */
using UnityEngine;

public class CatWaypointScript : MonoBehaviour 
{
    public int ID, PathID;
	void Awake () 
    {
        var renderer = GetComponent<Renderer>();
	    if (renderer != null)
	    {
	        renderer.enabled = false;
	    }
        var collider = GetComponent<Collider>();
	    if (collider != null)
	    {
	        collider.enabled = false;
	    }
	}

	// Update is called once per frame
	void Update () 
    {
	
	}
}
