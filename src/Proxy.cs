/*
 * Swaps this placeholder for an instance of Prefab with the same position, rotation, parent and
 * name. It repoints trigger references from the placeholder to the new instance, removes the
 * instance's projectors and destroys the placeholder.
 */
using UnityEngine;

public class Proxy : MonoBehaviour {
	
	public bool Cancelled {
		get;
		set;
	}
	
	public GameObject Prefab;
	
	void Awake(){
		
		// Cancelled is set before any work, so a second call, or another proxy on the same object,
		// does nothing; only the first proxy to wake makes a clone.
		if(Cancelled){ return; }
		Cancelled = true;
		
		foreach(var proxy in gameObject.GetComponents<Proxy>()){
			if(proxy != this){
				Debug.LogWarning("Multiple proxies on " + name, this);
				proxy.Cancelled = true;
			}
		}
		
		// Without a prefab, the placeholder stays in the scene.
		if(Prefab == null){
			Debug.LogWarning("Cannot find proxy prefab for: " + name, this);
			return;
		}
		
		GameObject clone = Instantiate(Prefab, transform.position, transform.rotation) as GameObject;
		clone.transform.parent = transform.parent;
		clone.name = gameObject.name;
		
		foreach(var Trigger in FindObjectsOfType<TriggerScriptSimple>()){
			for(int i = 0; i < Trigger.turnOn.Length; i++){
				if(Trigger.turnOn[i] == gameObject){
					Trigger.turnOn[i] = clone;
				}
			}
			for(int i = 0; i < Trigger.turnOff.Length; i++){
				if(Trigger.turnOff[i] == gameObject){
					Trigger.turnOff[i] = clone;
				}
			}
		}
		
		foreach(var Trigger in FindObjectsOfType<TriggerScript>()){
			if(Trigger.turnOn == gameObject){
				Trigger.turnOn = clone;
			}
			if(Trigger.turnOff == gameObject){
				Trigger.turnOff = clone;
			}
		}
		
		foreach(var projector in clone.GetComponentsInChildren<Projector>()){
			Destroy(projector);
		}
		
		Destroy(gameObject);
		
	}
	
}
