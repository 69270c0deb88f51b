/*
 * Each frame, including in the editor, moves local x by the screen's height-to-width ratio. A
 * ratio of 0.75 gives XValueFor4X3, 0.5625 gives XValueFor16x9, and ratios outside that range are
 * clamped.
 */
using UnityEngine;

[ExecuteInEditMode]
public class WidescreenOffset : MonoBehaviour
{
	private void Start()
	{
	}

	private void Update()
	{
		float value = (float)Screen.height / (float)Screen.width;
		float num = Mathf.InverseLerp(0.75f, 0.5625f, value);
		Vector3 localPosition = base.transform.localPosition;
		localPosition.x = Mathf.Lerp(this.XValueFor4X3, this.XValueFor16x9, num);
		base.transform.localPosition = localPosition;
	}

	public const float Aspect4x3 = 0.75f;

	public const float Aspect16x9 = 0.5625f;

	public float XValueFor4X3;

	public float XValueFor16x9;
}
