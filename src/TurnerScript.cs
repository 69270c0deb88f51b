/*
 * Marks itself as the player's current turner while the player is inside its trigger. On exit it
 * clears the turner only if no other turner has replaced it.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
public class TurnerScript : MonoBehaviour
{
	private void OnTriggerEnter(Collider other)
	{
		if (other.gameObject != PlayerScript.Current.gameObject)
		{
			return;
		}
		PlayerScript.Current.currentTurner = this;
	}

	private void OnTriggerExit(Collider other)
	{
		if (other.gameObject != PlayerScript.Current.gameObject)
		{
			return;
		}
		if (PlayerScript.Current.currentTurner != this)
		{
			return;
		}
		PlayerScript.Current.currentTurner = null;
	}

	private void OnTriggerStay(Collider other)
	{
		if (other.gameObject != PlayerScript.Current.gameObject)
		{
			return;
		}
		// Acts only once this turner is at most 1 unit ahead of the player. With ForceStop set,
		// the player stays stopped until its target direction is within 1 degree of this y
		// rotation.
		if (PlayerScript.Current.transform.InverseTransformPoint(base.transform.position).z > 1f)
		{
			return;
		}
		bool flag = Mathf.Abs(Mathf.DeltaAngle(PlayerScript.Current.targetDirection, base.transform.eulerAngles.y)) > 1f;
		PlayerScript.Current.isStopped = (this.ForceStop && flag);
	}

	public bool ForceStop;
}
