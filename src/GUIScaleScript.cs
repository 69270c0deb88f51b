/*
 * Rescales the GUI textures and texts directly under this object every frame by Functions.Scale.
 * The first time a child is seen, its inset, offset, font size and tab size are stored. Each later
 * frame applies the scale to those stored values, never to the current ones, so scaling does not
 * compound. The last instance to wake is published as Current.
 */
using UnityEngine;
using System.Collections.Generic;

public class GUIScaleScript : MonoBehaviour {

    public Dictionary<GUITexture, Rect> guiTextureRects = new Dictionary<GUITexture, Rect>();
    public Dictionary<GUIText, Vector2> guiTextPosition = new Dictionary<GUIText, Vector2>();
    public Dictionary<GUIText, int> guiTextSize = new Dictionary<GUIText, int>();
    public Dictionary<GUIText, float> guiTextTabSize = new Dictionary<GUIText, float>();
    
    public static GUIScaleScript Current;
    
	void Awake(){
		Current = this;
	}
	
    void Update () {
    	
		foreach(Transform child in transform){
			
			// Children tagged IgnoreRescale keep whatever values they already have.
			if(child.tag == "IgnoreRescale"){ continue; }
			
			if(child.GetComponent<GUITexture>()){
				if(guiTextureRects.ContainsKey(child.GetComponent<GUITexture>()) == false){
					guiTextureRects.Add(child.GetComponent<GUITexture>(), child.GetComponent<GUITexture>().pixelInset);
				}
				
				child.GetComponent<GUITexture>().pixelInset = Functions.ScaleRect(guiTextureRects[child.GetComponent<GUITexture>()], Functions.Scale);
			}
			
			if(child.GetComponent<GUIText>()){
				if(guiTextPosition.ContainsKey(child.GetComponent<GUIText>()) == false){
					guiTextPosition.Add(child.GetComponent<GUIText>(), child.GetComponent<GUIText>().pixelOffset);
					guiTextSize.Add(child.GetComponent<GUIText>(), child.GetComponent<GUIText>().fontSize);
					guiTextTabSize.Add(child.GetComponent<GUIText>(), child.GetComponent<GUIText>().tabSize);
				}
				
				child.GetComponent<GUIText>().pixelOffset = (guiTextPosition[child.GetComponent<GUIText>()] * Functions.Scale);
				// The cast truncates, so a stored size of 20 at scale 0.33 gives 6.
				child.GetComponent<GUIText>().fontSize = (int)((guiTextSize[child.GetComponent<GUIText>()] * Functions.Scale));
                child.GetComponent<GUIText>().tabSize = (guiTextTabSize[child.GetComponent<GUIText>()] * Functions.Scale);
			}
		}
		
	}
}
