/*
 * Thins out a particle system once, when it wakes. Smoke-named systems get fewer, larger and more
 * opaque particles drawn as vertical billboards, and all other systems get fewer, larger and
 * longer-lived particles.
 */
using UnityEngine;

public class DynamicParticleAdjustmentScript : MonoBehaviour {
	   	
   	public bool Visible;
   	static RaycastHit HitInfo;
   	public static float globalMaxParticles = 0;
   	public float thisMaxParticles = 0;
	
	void Awake(){
		Fix();
	}
	
   	public void Fix(){
   		// The Adjusted tag marks an object that has been handled, so repeated calls change
   		// nothing; objects whose names start with __emitter are skipped but still tagged.
   		if(tag != "Adjusted"){
   			if(!name.StartsWith("__emitter")){
   				if(name.ToLower().Contains("smoke")){
			    	GetComponent<ParticleSystem>().maxParticles /= 4;
			    	GetComponent<ParticleSystem>().startSize *= 2;
	   				Color c = GetComponent<ParticleSystem>().startColor;
	   				// Alpha 0.4 becomes 0.8, while 0.7 is capped at 1.
	   				c.a = Mathf.Min(1, c.a * 2);
	   				GetComponent<ParticleSystem>().startColor = c;
			    	GetComponent<ParticleSystem>().Clear();
			    	((ParticleSystemRenderer)GetComponent<ParticleSystem>().GetComponent<Renderer>()).renderMode = ParticleSystemRenderMode.VerticalBillboard;
   				}
	   			else {
			    	GetComponent<ParticleSystem>().maxParticles /= 9;
					GetComponent<ParticleSystem>().startSize *= 3;
	   				GetComponent<ParticleSystem>().startLifetime *= 2;
	   			}
   			}
   			tag = "Adjusted";
   		}
   	}
   	
}
