using UnityEngine;
using System.Collections;
using Moon.Core;

namespace Moon.Effects
{
	/// <summary>
	/// A full-screen overlay of a colour that goes from opaque to clear (fade in) or from clear to
	/// opaque (fade out), drawn in OnGUI.
	/// </summary>
	public class CameraFade : Singleton<CameraFade>
	{
		private Color color;
		private bool fadeIn;
		private float duration;
		private float startTime;
		private bool fading;

		public static void StartAlphaFade (Color color, bool isFadeIn, float duration)
		{
			StartAlphaFade (color, isFadeIn, duration, 0f);
		}

		public static void StartAlphaFade (Color color, bool isFadeIn, float duration, float delay)
		{
			Instance.StartCoroutine (Instance.Fade (color, isFadeIn, duration, delay));
		}

		private IEnumerator Fade (Color color, bool isFadeIn, float duration, float delay)
		{
			if (delay > 0f) {
				yield return new WaitForSeconds (delay);
			}
			this.color = color;
			fadeIn = isFadeIn;
			this.duration = duration;
			startTime = Time.time;
			fading = true;
		}

		void OnGUI ()
		{
			if (!fading) {
				return;
			}
			float t = duration > 0f ? Mathf.Clamp01 ((Time.time - startTime) / duration) : 1f;
			// A finished fade in leaves the screen clear; a finished fade out keeps it covered.
			if (fadeIn && t >= 1f) {
				fading = false;
				return;
			}
			GUI.color = new Color (color.r, color.g, color.b, fadeIn ? 1f - t : t);
			GUI.DrawTexture (new Rect (0f, 0f, Screen.width, Screen.height), Texture2D.whiteTexture);
			GUI.color = Color.white;
		}
	}
}
