/*
 * An axis-aligned smoke volume that sets the player's isInSmoke flag while their position lies
 * inside the object's world-scaled box, except while a tutorial is running. FixThis, run from the
 * inspector context menu, turns a rendered mesh into that form: it copies the mesh's bounds size
 * into the local scale and removes the renderer and mesh filter. Gizmos draw the same box in the
 * editor.
 */
using UnityEngine;

public class SmokeScript : MonoBehaviour
{
    [ContextMenu("Fix This")]
    public void FixThis()
    {
        Renderer renderer = GetComponent<Renderer>();

        if (renderer != null)
        {
            // Renderer bounds are in world space, so this local scale matches the volume only when
            // the parents are unscaled.
            transform.localScale = renderer.bounds.size;
            DestroyImmediate(GetComponent<Renderer>());
        }

        DestroyImmediate(GetComponent<MeshFilter>());
    }

    void Update()
    {
        if (TutorialScript.CurrentTutorialScript != null)
        {
            return;
        }
        
        // Player counts as inside when within half the world scale on each axis.
        if(Mathf.Abs(PlayerScript.Current.transform.position.x - transform.position.x) < transform.lossyScale.x/2)
        {
            if (Mathf.Abs(PlayerScript.Current.transform.position.y - transform.position.y) < transform.lossyScale.y / 2)
            {
                if (Mathf.Abs(PlayerScript.Current.transform.position.z - transform.position.z) < transform.lossyScale.z / 2)
                {
                    PlayerScript.Current.isInSmoke = true;
                }
            }
        }
    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawWireCube(transform.position, transform.localScale);
    }
    void OnDrawGizmosSelected()
    {
        Gizmos.color = new Color(0.5f, 0.5f, 0.5f, 0.25f);
        Gizmos.DrawCube(transform.position, transform.localScale);
    }
}
