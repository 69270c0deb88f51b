/*
 * At Start, fills the x/z extent of each child renderer's bounds with path nodes on a 3-unit lane
 * grid. It steps across the bounds in lane-width increments and snaps each coordinate with
 * roundTo. At every point inside the bounds it creates a new GameObject carrying a PathNodeScript,
 * which later links itself to its neighbours.
 */
using UnityEngine;

public class PathScript : MonoBehaviour
{
	private void Start()
	{
		foreach (object obj in base.transform)
		{
			GameObject gameObject = ((Transform)obj).gameObject;
			float num = gameObject.GetComponent<Renderer>().bounds.min.x + 1.5f;
			float num2 = gameObject.GetComponent<Renderer>().bounds.min.z + 1.5f;
			float num3 = (gameObject.GetComponent<Renderer>().bounds.max.x - gameObject.GetComponent<Renderer>().bounds.min.x) / 3f;
			float num4 = (gameObject.GetComponent<Renderer>().bounds.max.z - gameObject.GetComponent<Renderer>().bounds.min.z) / 3f;
			for (int i = 0; (float)i < num3; i++)
			{
				for (int j = 0; (float)j < num4; j++)
				{
					// After snapping, x is shifted back by half a lane, while z is used as
					// snapped.
					float num5 = PathScript.roundTo(num + (float)i * 3f, 3f) - 1.5f;
					float num6 = PathScript.roundTo(gameObject.transform.position.y, 3f);
					float num7 = PathScript.roundTo(num2 + (float)j * 3f, 3f);
					if (num5 <= gameObject.GetComponent<Renderer>().bounds.max.x && num7 <= gameObject.GetComponent<Renderer>().bounds.max.z)
					{
						GameObject gameObject2 = new GameObject();
						gameObject2.AddComponent<PathNodeScript>();
						PathNodeScript component = gameObject2.GetComponent<PathNodeScript>();
						component.x = num5;
						component.y = num6;
						component.z = num7;
						gameObject2.transform.position = new Vector3(component.x, component.y, component.z);
					}
				}
			}
		}
	}

	/// <summary>
	/// Snaps n to a multiple of nearest, with a remainder of up to half rounding down. For example,
	/// roundTo(4.5, 3) gives 3 and roundTo(5, 3) gives 6. For negative n the C# remainder is
	/// negative, so roundTo(-1, 3) gives 0.
	/// </summary>
	private static float roundTo(float n, float nearest)
	{
		float num = n % nearest;
		if (num <= nearest / 2f)
		{
			return n - num;
		}
		return n + nearest - num;
	}

	private void Update()
	{
	}

	public const float halfLaneWidth = 1.5f;

	public const float laneWidth = 3f;
}
