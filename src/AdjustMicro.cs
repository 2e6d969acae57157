/*
 * Tapping the object raises one of two values in the shared Environment, voice or blow, or lowers
 * it when sub is set, then saves the change.
 */
using UnityEngine;
using TouchScript.Gestures;
using Moon.Core;

[RequireComponent(typeof(TapGesture))]
[RequireComponent(typeof(BoxCollider))]
public class AdjustMicro : MonoBehaviour {

	public bool voice;
	public bool sub;


	// Use this for initialization
	void Start () {
		GetComponent<TapGesture>().StateChanged += TapStateChanged;
	}

	private void TapStateChanged(object sender, TouchScript.Events.GestureStateChangeEventArgs e) {
		// Only a recognized tap acts; every other state change of the gesture is ignored.
		if (e.State == TouchScript.Gestures.Gesture.GestureState.Recognized) {
			if (voice) {
				if (sub) {
					Singleton<Environment>.Instance.SubVoice();
				}
				else {
					Singleton<Environment>.Instance.AddVoice();
				}
			}
			else {
				if (sub) {
					Singleton<Environment>.Instance.SubBlow();
				}
				else {
					Singleton<Environment>.Instance.AddBlow();
				}
			}
			Singleton<Environment>.Instance.Save();
		}
	}
}
