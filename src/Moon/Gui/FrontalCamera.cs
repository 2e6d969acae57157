/*
 * Finds a front-facing device camera in Start and plays it as this object's renderer texture;
 * Pause and Resume stop and restart it, and do nothing when none was found.
 */
using UnityEngine;

namespace Moon.Gui
{
	/// <summary>
	/// Shows the front-facing device camera on this object's renderer.
	/// </summary>
	public class FrontalCamera : MonoBehaviour
	{
		private WebCamTexture image;

		void Start ()
		{
			// The loop does not stop at a match, so with several front-facing devices the last one
			// listed is used.
			for (int i = 0; i < WebCamTexture.devices.Length; i++) {
				if (WebCamTexture.devices [i].isFrontFacing) {
					image = new WebCamTexture (WebCamTexture.devices [i].name);
				}
			}
			if (image != null) {
				GetComponent<Renderer> ().material.mainTexture = image;
				image.Play ();
			}
		}

		public void Pause ()
		{
			if (image != null) {
				image.Pause ();
			}
		}

		public void Resume ()
		{
			if (image != null) {
				image.Play ();
			}
		}
	}
}
