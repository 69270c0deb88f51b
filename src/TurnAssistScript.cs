/*
 * At Start, caches its renderer's world bounds in public min/max fields, with YMin lowered by one
 * unit. It also stores its y rotation rounded to whole degrees and tints its material white at
 * alpha 64 of 255.
 */
using UnityEngine;

public class TurnAssistScript : MonoBehaviour
{
	private void Start()
	{
		this.XMin = base.GetComponent<Renderer>().bounds.min.x;
		this.XMax = base.GetComponent<Renderer>().bounds.max.x;
		this.YMin = base.GetComponent<Renderer>().bounds.min.y - 1f;
		this.YMax = base.GetComponent<Renderer>().bounds.max.y;
		this.ZMin = base.GetComponent<Renderer>().bounds.min.z;
		this.ZMax = base.GetComponent<Renderer>().bounds.max.z;
		this.Rotation = Mathf.Round(base.transform.rotation.eulerAngles.y);
		base.GetComponent<Renderer>().material.color = new Color32(byte.MaxValue, byte.MaxValue, byte.MaxValue, 64);
	}

	private void Update()
	{
	}

	public float XMin;

	public float XMax;

	public float YMin;

	public float YMax;

	public float ZMin;

	public float ZMax;

	public float Rotation;
}
