/*
 * Gives a GUIText a drop shadow, or an outline made of offset clones of itself. Start makes one
 * clone, or eight around the text when IsOutline is set. Update keeps each clone's text, size,
 * visibility, alignment and position matched to the source and colours the clones with the
 * inverted RGB.
 */
using UnityEngine;
using System.Collections.Generic;

public class GUITextShadowScript : MonoBehaviour {
	
	public int Spacing = 5;
	Color lastColor, newColor, shadowColor;
	float topAlpha = 1, bottomAlpha = 1;
	public bool IsOutline;
	
	GUIText[] Shadows;
	
	// Use this for initialization
	void Start () {
		
		List<GUIText> texts = new List<GUIText>();
		
		for(int row = Spacing; row >= -Spacing; row -= Spacing){
			for(int col = -Spacing; col <= Spacing; col += Spacing){
				// With Spacing 5 the first clone sits at offset (5, -5); an outline adds every
				// other neighbour except the centre.
				if(row == 0 && col == 0){ continue; }
				GameObject clone = Instantiate(gameObject) as GameObject;
				Destroy(clone.GetComponent<GUITextShadowScript>());
				clone.transform.parent = transform.parent;
				clone.GetComponent<GUIText>().pixelOffset += new Vector2(row, col);
				texts.Add(clone.gameObject.GetComponent<GUIText>());
				if(!IsOutline){
					Shadows = texts.ToArray();
					return;
				}
			}
		}
		
		Shadows = texts.ToArray();
	
	}
	
	// Update is called once per frame
	void Update () {
			
		if(GetComponent<GUIText>().color != lastColor){
			// When the colour changes, a text alpha of 0.6 becomes 0.5 and 1 stays 1; the shadow
			// stays opaque down to 0.2, and an alpha of 0.1 gives it 0.5.
			topAlpha = (GetComponent<GUIText>().color.a <= 0.2f) ? 0 : (GetComponent<GUIText>().color.a - 0.2f) * 1.25f;
			bottomAlpha = (GetComponent<GUIText>().color.a >= 0.2f) ? 1 : (GetComponent<GUIText>().color.a * 5);
			GetComponent<GUIText>().color = new Color(GetComponent<GUIText>().color.r, GetComponent<GUIText>().color.g, GetComponent<GUIText>().color.b, topAlpha);
			lastColor = GetComponent<GUIText>().color;
			shadowColor = new Color(1 - GetComponent<GUIText>().color.r, 1 - GetComponent<GUIText>().color.g, 1 - GetComponent<GUIText>().color.b, bottomAlpha);
		}
		
		foreach(GUIText Shadow in Shadows){
			Shadow.transform.position = transform.position - Vector3.forward;
			Shadow.transform.rotation = transform.rotation;
			Shadow.text = GetComponent<GUIText>().text;
			Shadow.enabled = GetComponent<GUIText>().enabled;
			Shadow.fontSize = GetComponent<GUIText>().fontSize;
			Shadow.color = shadowColor;
			Shadow.alignment = GetComponent<GUIText>().alignment;
		}
		
	}
}
