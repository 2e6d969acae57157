// Stand-ins for the renderer's water parts (WaterBase, PlanarReflection): nothing is rendered; each keeps the
// tile and camera it was last told of.
using UnityEngine;

public class WaterBase : MonoBehaviour
{
	public Material sharedMaterial;
	public Transform lastTile;
	public Camera lastCamera;

	public void WaterTileBeingRendered (Transform tr, Camera currentCam)
	{
		lastTile = tr;
		lastCamera = currentCam;
	}
}

public class PlanarReflection : MonoBehaviour
{
	public Transform lastTile;
	public Camera lastCamera;

	public void WaterTileBeingRendered (Transform tr, Camera currentCam)
	{
		lastTile = tr;
		lastCamera = currentCam;
	}
}
