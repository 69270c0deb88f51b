/*
 * On start, merges every mesh under this object into one mesh in world coordinates, hides the
 * source objects, and uses the result as both this object's mesh and its collider.
 */
using UnityEngine;

public class CombineMeshes : MonoBehaviour {

    void Start () {
        MeshFilter[] meshFilters = GetComponentsInChildren<MeshFilter>();
        CombineInstance[] combine = new CombineInstance[meshFilters.Length];
 
        for(int i = 0; i < meshFilters.Length; i++){
            combine[i].mesh = meshFilters[i].sharedMesh;
            combine[i].transform = meshFilters[i].transform.localToWorldMatrix;
            meshFilters[i].gameObject.SetActive(false);
        }
 
        transform.GetComponent<MeshFilter>().mesh = new Mesh();
        transform.GetComponent<MeshFilter>().mesh.CombineMeshes(combine);
        GetComponent<MeshCollider>().sharedMesh = transform.GetComponent<MeshFilter>().mesh;
        
        // GetComponentsInChildren also returns this object's own filter, so the loop above
        // deactivates this object too; this line turns it back on.
        transform.gameObject.SetActive(true);
    }
    
    void Update () {
        
    }
    
}
