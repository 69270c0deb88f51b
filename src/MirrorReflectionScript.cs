/*
 * Whenever this object is about to render, asks a MirrorCameraScript found under its parent to
 * render the mirror view.
 */
using UnityEngine;

public class MirrorReflectionScript : MonoBehaviour 
{
    MirrorCameraScript childScript;

	// Use this for initialization
	void Start () 
    {
        // The search covers the parent, this object and its siblings.
        childScript = gameObject.transform.parent.gameObject.GetComponentInChildren<MirrorCameraScript>();
        
        if (childScript == null)
            Debug.LogError("Child script (MirrorCameraScript) should be in sibling object");
	}

    void OnWillRenderObject()
    {
        childScript.RenderMirror();
    }
}
