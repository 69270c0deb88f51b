/*
 * Turns this object every frame so it shares the main camera's rotation.
 */
using UnityEngine;

public class BillboardScript : MonoBehaviour {
	
	void Start () {
	
	}
	
	void Update () {
	
		transform.rotation = Camera.main.transform.rotation;
	
	}
}
