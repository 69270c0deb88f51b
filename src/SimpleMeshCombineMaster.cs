/*
 * Holds a single inspector flag, generateLightmapUV, with no behaviour of its own.
 */
using UnityEngine;

public class SimpleMeshCombineMaster : MonoBehaviour
{
	public bool generateLightmapUV;
}
