/*
 * Opens scene from a tap, or from a hold when timeToPush is above zero. During a hold, Update
 * lights one timeEnable object per whole second elapsed, or timeMarker outside that range, and
 * pushes scene once the hold lasts longer than timeToPush. Releasing clears these markers. When
 * kid-safe mode is off, a release that does not push scene pushes specialScene instead.
 */
using System;
using TouchScript.Events;

namespace Moon.Gui
{
	using Effects;
	using Core;
	using UnityEngine;
	using TouchScript.Gestures;

	[RequireComponent(typeof(TapGesture))]
	[RequireComponent(typeof(BoxCollider))]
	public class PushScene : MonoBehaviour
	{
		public string scene;
		public float timeToPush;
		public string specialScene;
		public GameObject[] timeEnable;
		public GameObject timeMarker;
		private float startTime;
		private bool pushing;
		private bool pressed;

		private void Start ()
		{
			pushing = false;
			GetComponent<TapGesture> ().StateChanged += TapStateChanged;
		}

		private void Update ()
		{
			if (timeToPush > 0f && pressed) {
				int second = (int)(Time.time - startTime);
				// With timeToPush 3 and three timeEnable objects, seconds 1, 2 and 3 switch on
				// elements 0, 1 and 2. Each element stays on until ClearTime runs.
				if (timeEnable.Length > 0 && second > 0 && second <= timeEnable.Length) {
					timeEnable [second - 1].SetActive (true);
				} else if (timeMarker != null) {
					timeMarker.SetActive (true);
				}
				// pushing is never reset here, so a timed push happens once; it also stops the
				// later finger release from pushing specialScene.
				if (!pushing && Time.time - startTime > timeToPush) {
					ClearTime ();
					pushing = true;
					Push ();
				}
			}
		}

		private void TapStateChanged (object sender, GestureStateChangeEventArgs e)
		{			
			if (e.State == Gesture.GestureState.Began) {
				startTime = Time.time;
				pressed = true;
				RegionScale.Instance.Press (gameObject);
			}
			if (pressed) {
				if (e.State == Gesture.GestureState.Cancelled ||
				    e.State == Gesture.GestureState.Ended ||
				    e.State == Gesture.GestureState.Failed ||
				    e.State == Gesture.GestureState.Recognized) {
					pressed = false;
					ClearTime ();
					RegionScale.Instance.Release (gameObject);	
					// With timeToPush above zero, every release takes the else path. That includes
					// releasing early, which pushes specialScene when kid-safe mode is off.
					if (e.State == Gesture.GestureState.Recognized && timeToPush == 0) {
						Push ();
					} else if (!Environment.Instance.IsKidSafeEnabled () && !pushing) {
						PushSpecial ();
					}
				}
			}
		}

		private void ClearTime ()
		{
			for (int i = 0; i < timeEnable.Length; i++) {
				timeEnable [i].SetActive (false);
			}
			if (timeMarker != null) {
				timeMarker.SetActive (false);
			}
		}

		private void Push ()
		{
			SoundManager.PlaySFX (SoundManager.Load ("Button"));
			RegionScale.Instance.Release (gameObject);
			NavigationController.Instance.Push (scene);
		}

		private void PushSpecial ()
		{
			SoundManager.PlaySFX (SoundManager.Load ("Button"));
			RegionScale.Instance.Release (gameObject);
			NavigationController.Instance.Push (specialScene);
		}
	}
}
