/*
 * Pins this object each frame, in the editor too, to the world point under screenPosition as a
 * guiCam viewport coordinate: x and y run 0..1 from the bottom left, and z is the distance from
 * the camera.
 */
namespace Moon.Gui
{
	using UnityEngine;

	[ExecuteInEditMode]
	public class ScreenFocus : MonoBehaviour
	{
		public Camera guiCam;
		public Vector3 screenPosition = Vector2.zero;

		private void Update ()
		{
			if (guiCam != null) {
				transform.position = guiCam.ViewportToWorldPoint (screenPosition);
			}
		}
	}
}
