/*
 * A recognised tap on this object plays the button sound and the scale effect, then pops the
 * current scene from NavigationController.
 */
using TouchScript.Events;

namespace Moon.Gui
{
	using Core;
	using Effects;
	using UnityEngine;
	using TouchScript.Gestures;

	[RequireComponent(typeof(TapGesture))]
	[RequireComponent(typeof(BoxCollider))]
	public class PopScene : MonoBehaviour
	{
		private void Start ()
		{
			GetComponent<TapGesture> ().StateChanged += TapStateChanged;
		}

		private void TapStateChanged (object sender, GestureStateChangeEventArgs e)
		{			
			if (e.State == Gesture.GestureState.Recognized) {
				SoundManager.PlaySFX (SoundManager.Load ("Button"));
				RegionScale.Instance.Do (gameObject);
				NavigationController.Instance.Pop ();
			}
		}
	}
}
