/*
 * On Android, a tap plays a button sound, runs the RegionScale effect on this object and quits the
 * app one second later.
 */
using UnityEngine;
using Moon.Core;
using Moon.Effects;
using TouchScript.Gestures;

[RequireComponent(typeof(TapGesture))]
[RequireComponent(typeof(BoxCollider))]
public class ExitApp : MonoBehaviour {

	private bool exiting = false;
	
	void Awake() {
		if (Application.platform != RuntimePlatform.Android) {
			// On every other platform the whole object is destroyed.
			Destroy(gameObject);
		}
	}

	void Start () {
		GetComponent<TapGesture>().StateChanged += TapStateChanged;
	}

	private void TapStateChanged(object sender, TouchScript.Events.GestureStateChangeEventArgs e) {
		if (e.State == TouchScript.Gestures.Gesture.GestureState.Recognized && !exiting) {
			SoundManager.PlaySFX(SoundManager.Load("Button"));
			Singleton<RegionScale>.Instance.Do(gameObject);
			Invoke("Exit",1.0f);
			// Stops repeated taps from playing the sound and queuing more quits during the delay.
			exiting = true;
		}
	}

	void Exit() {
		Application.Quit();
	}

}
