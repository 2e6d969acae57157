/*
 * Turns a tap on this object into a scene change, using the index returned by the Option component
 * on optionDelegate. Update keeps a screen rectangle for the optional area object. The tap handler
 * tracks press and release and, on a recognised tap (inside that rectangle when area is set), runs
 * the option. With area set, the scene opens one second later while flash blinks; without it, the
 * scene opens at once.
 */
using System;
using TouchScript.Events;

namespace Moon.Gui
{
	using Core;
	using Effects;
	using UnityEngine;
	using System.Collections;
	using TouchScript.Gestures;

	[RequireComponent(typeof(TapGesture))]
	public class OptionButton : MonoBehaviour
	{
		public bool animate = true;
		public GameObject optionDelegate;
		public string[] scenes;
		public GameObject area;
		public GameObject flash;
		public bool instructions;
		private Option target;
		private bool pressed;
		private TapGesture tap;
		private Vector3 areaPosition;
		private Vector3 areaScale;
		private Vector3 minWorld;
		private Vector3 maxWorld;
		private Vector2 minScreen;
		private Vector2 maxScreen;
		private Rect zone;
		private int gameOption;
		private float lastFlash;

		private void Awake ()
		{
			if (optionDelegate != null) {
				// GetOption's result indexes scenes, so it must be a valid index into that array.
				target = optionDelegate.GetComponent<Option> ();
			}
		}

		private void Start ()
		{
			areaPosition = Vector3.zero;
			areaScale = Vector3.zero;
			minWorld = Vector3.zero;
			maxWorld = Vector3.zero;
			minScreen = Vector2.zero;
			maxScreen = Vector2.zero;
			GetComponent<TapGesture> ().StateChanged += TapStateChanged;
		}

		private void Update ()
		{
			if (area != null) {
				areaPosition = area.transform.position;
				areaScale = area.transform.lossyScale;
				// Treats area as a box centred on its position: at (0,0,0) with lossyScale (2,1,1)
				// the corners are (-1,-0.5,0) and (1,0.5,0), which the main camera projects into
				// zone.
				minWorld = areaPosition - (areaScale * 0.5f);
				maxWorld = areaPosition + (areaScale * 0.5f);
				minScreen = Camera.main.WorldToScreenPoint (minWorld);
				maxScreen = Camera.main.WorldToScreenPoint (maxWorld);
				zone = Rect.MinMaxRect (minScreen.x, minScreen.y, maxScreen.x, maxScreen.y);
			}
		}

		private void TapStateChanged (object sender, GestureStateChangeEventArgs e)
		{			
			if (e.State == Gesture.GestureState.Began) {
				pressed = true;
				if (animate) {
					RegionScale.Instance.Press (gameObject);
				}
			}
			// An end state without a prior Began is ignored; every end state undoes the press, but
			// only Recognized runs the option.
			if (pressed) {
				if (e.State == Gesture.GestureState.Cancelled ||
				    e.State == Gesture.GestureState.Ended ||
				    e.State == Gesture.GestureState.Failed ||
				    e.State == Gesture.GestureState.Recognized) {
					if (animate) {
						RegionScale.Instance.Release (gameObject);
					}
					pressed = false;
					if (e.State == Gesture.GestureState.Recognized) {
						if (area != null) {
							tap = sender as TapGesture;
							if (zone.Contains (tap.ScreenPosition)) {
								ExecuteOption (target.GetOption ());
							}
						} else {
							ExecuteOption (target.GetOption ());
						}
					}
				}
			}
		}

		private void ExecuteOption (int option)
		{
			if (area != null) {
				// While EnterGame is pending, repeat taps do nothing, so the sound, gameOption and
				// the flash coroutine start once per selection.
				if (!IsInvoking ("EnterGame")) {
					SoundManager.PlaySFX (SoundManager.Load ("Confirm"));
					gameOption = option;
					Invoke ("EnterGame", 1f);
					StartCoroutine (Flash ());
				}
			} else {
				SoundManager.PlaySFX (SoundManager.Load ("Button"));
				gameOption = option;
				EnterGame ();
			}
		}

		private void EnterGame ()
		{
			// The instructions route applies only to scene names containing "Game" when
			// Environment agrees; Prepare then receives the current level, the chosen scene and
			// its "Instructions" scene, in that order, before Pop.
			if (instructions && scenes [gameOption].Contains ("Game") &&
			    Moon.Core.Environment.Instance.ShowInstructions (scenes [gameOption])) {
				Moon.Core.Environment.Instance.Save ();
				NavigationController.Instance.Prepare (Application.loadedLevelName);
				NavigationController.Instance.Prepare (scenes [gameOption]);
				NavigationController.Instance.Prepare (scenes [gameOption] + "Instructions");
				NavigationController.Instance.Pop ();
			} else {
				NavigationController.Instance.Push (scenes [gameOption]);
			}
		}

		private IEnumerator Flash ()
		{
			while (true) {
				// The loop never exits, so flash keeps toggling every 0.2 seconds for as long as
				// the coroutine runs.
				if (Time.time - lastFlash > 0.2f) {
					flash.SetActive (!flash.activeSelf);
					lastFlash = Time.time;
				}
				yield return null;
			}
		}
	}
}
