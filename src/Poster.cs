/*
 * Shows one random cell of a Columns by Rows texture atlas by shifting this renderer's texture
 * offset.
 */
using UnityEngine;

public class Poster : MonoBehaviour {
	
	public int Columns = 3, Rows = 2;
	
	void Awake(){
		
		Material material = GetComponent<MeshRenderer>().material;
		material.mainTextureOffset = new Vector2((float)Random.Range(0, Columns) / Columns, (float)Random.Range(0, Rows) / Rows);
		
	}

}
