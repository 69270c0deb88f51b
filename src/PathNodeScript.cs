/*
 * Links path nodes into a four-way grid. Each node adds itself to a shared static list on Start.
 * On its first Update with Init false, it checks every listed node within 3 units along the larger
 * of the x/z offsets, links it, and sets the reverse link on that node.
 */
using System.Collections.Generic;
using UnityEngine;

public class PathNodeScript : MonoBehaviour
{
	private void Start()
	{
		PathNodeScript.NodeList.Add(this);
	}

	private void Update()
	{
		if (this.Init)
		{
			return;
		}
		this.Init = true;
		foreach (PathNodeScript pathNodeScript in PathNodeScript.NodeList)
		{
			float num = pathNodeScript.x - this.x;
			float num2 = pathNodeScript.z - this.z;
			// The larger offset picks the axis. For example, dx=1 and dz=3 links North, while the
			// node itself (0,0) matches no branch.
			bool flag = Mathf.Abs(num) > Mathf.Abs(num2);
			if (!flag && num < 3f && num > -3f)
			{
				if (num2 > 0f && num2 <= 3f)
				{
					this.North = pathNodeScript;
					pathNodeScript.South = this;
				}
				else if (num2 < 0f && num2 >= -3f)
				{
					this.South = pathNodeScript;
					pathNodeScript.North = this;
				}
			}
			else if (flag && num2 < 3f && num2 > -3f)
			{
				if (num > 0f && num <= 3f)
				{
					this.East = pathNodeScript;
					pathNodeScript.West = this;
				}
				else if (num < 0f && num >= -3f)
				{
					this.West = pathNodeScript;
					pathNodeScript.East = this;
				}
			}
		}
	}

	private const float MaxNodeJump = 3f;

	public PathNodeScript North;

	public PathNodeScript South;

	public PathNodeScript West;

	public PathNodeScript East;

	public float x;

	public float y;

	public float z;

	public bool Init;

	public static List<PathNodeScript> NodeList = new List<PathNodeScript>();
}
