/*
 * A tap toggles the menu-allowed setting in the shared Environment, saves it and shows either
 * allowOn or allowOff to match. Start caches the Environment and sets the first display.
 */
using UnityEngine;
using TouchScript.Gestures;
using Moon.Core;

namespace Game {
	
	[RequireComponent(typeof(TapGesture))]
	[RequireComponent(typeof(BoxCollider))]
	public class AllowMenu : MonoBehaviour {

		public GameObject allowOn;
		public GameObject allowOff;

		private Moon.Core.Environment env = null;

		// Use this for initialization
		void Start () {
			GetComponent<TapGesture>().StateChanged += TapStateChanged;
			env = Singleton<Moon.Core.Environment>.Instance;
			UpdateStatus();
		}
		
		private void TapStateChanged(object sender, TouchScript.Events.GestureStateChangeEventArgs e) {
			if (e.State == TouchScript.Gestures.Gesture.GestureState.Recognized) {
				SoundManager.PlaySFX(SoundManager.Load("Button"));
				// The new value passed to SetKidSafeMenu is the negation of IsMenuAllowed.
				// UpdateStatus reads the setting again afterwards, so the display shows whatever
				// that call stored.
				env.SetKidSafeMenu(!env.IsMenuAllowed());
				env.Save();
				UpdateStatus();
			}
		}
		
		void UpdateStatus() {
			if (env.IsMenuAllowed()) {
				allowOn.SetActive(true);
				allowOff.SetActive(false);
			}
			else {
				allowOn.SetActive(false);
				allowOff.SetActive(true);
			}
		}
	}
}
