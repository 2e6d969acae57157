/*
 * Runs a tap-triggered photo sequence. The tap plays a shutter sound and starts the Screenshot
 * coroutine, which pauses the front camera and the listed animators, hides this button, and swaps
 * the two object lists between the shutter's close and open animations before raising a flag.
 * Update turns that flag into a ScreenshotManager.Save call, and its finished event sets resume.
 * The next touch or click then fades the screen while ResumeCamera undoes every change.
 */
using UnityEngine;
using System.Collections;
using TouchScript.Gestures;
using Moon.Core;
using Moon.Effects;

namespace Moon.Gui
{
	[RequireComponent (typeof (BoxCollider))]
	[RequireComponent (typeof (TapGesture))]
	public class TakeScreenshot : MonoBehaviour
	{
		public string folder;
		public string screenshotName;
		public GameObject cameraImage;
		public GameObject cameraShutter;
		public GameObject[] dissableObjects;
		public GameObject[] enableObjects;
		public GameObject[] pauseAnimations;

		FrontalCamera frontalCamera;

		bool screenshot;
		bool resume;

		Animator shutter;

		void Start ()
		{
			GetComponent<TapGesture> ().StateChanged += TapStateChanged;
			ScreenshotManager.ScreenshotFinishedSaving += FinishedSaving;
	
			if (cameraImage != null)
				frontalCamera = cameraImage.GetComponent<FrontalCamera> ();
	
			if (cameraShutter != null)
			{
				shutter = cameraShutter.GetComponent<Animator> ();
			}	
		}
	
	
		void TapStateChanged (object sender, TouchScript.Events.GestureStateChangeEventArgs e)
		{
			if (e.State == Gesture.GestureState.Ended)
			{
				RegionScale.Instance.Do (gameObject);

				SoundManager.PlaySFX (SoundManager.Load ("camera-shutter"));
				StartCoroutine (Screenshot ());
			}
		}
	
	
		void Update ()
		{
			if (screenshot)
			{
				screenshot = false;
		
				StartCoroutine (ScreenshotManager.Save (screenshotName, folder, true));
			}
	
			if (resume)
			{
				if (Input.touchCount == 1 || Input.GetMouseButtonDown (0))
				{
					resume = false;
					CameraFade.StartAlphaFade (Color.white, false, 0.4f);
					StartCoroutine (ResumeCamera ());
					CameraFade.StartAlphaFade (Color.white, true, 0.4f, 0.5f);
				}
			}
		}
	
	
		IEnumerator Screenshot ()
		{
			// frontalCamera and shutter are used without null checks, so cameraImage and
			// cameraShutter must both be set.
			frontalCamera.Pause ();
	
			GetComponent<Renderer> ().enabled = false;
			// Disabling the collider blocks further taps until ResumeCamera turns it back on.
			GetComponent<Collider> ().enabled = false;
	
			for (int i = 0; i < pauseAnimations.Length; i++)
				pauseAnimations[i].GetComponent<Animator> ().speed = 0;
	
			shutter.SetBool ("Open", false);
	
			// After SetBool the animator takes some frames to enter Shutter_Close, so the first
			// loop waits for that state and the second waits for normalizedTime to reach 1, one
			// full play.
			while (!shutter.GetCurrentAnimatorStateInfo (0).IsName ("Shutter_Close"))
				yield return null;
	
			while (shutter.GetCurrentAnimatorStateInfo (0).IsName ("Shutter_Close") && shutter.GetCurrentAnimatorStateInfo (0).normalizedTime < 1)
				yield return null;
	
			for (int i = 0; i < dissableObjects.Length; i++)
				dissableObjects[i].SetActive (false);
	
			for (int i = 0; i < enableObjects.Length; i++)
				enableObjects[i].SetActive (true);
	
			shutter.SetBool ("Open", true);
	
			while (!shutter.GetCurrentAnimatorStateInfo (0).IsName ("Shutter_Open"))
				yield return null;
	
			while (shutter.GetCurrentAnimatorStateInfo (0).IsName ("Shutter_Open") && shutter.GetCurrentAnimatorStateInfo (0).normalizedTime < 1)
				yield return null;
	
			screenshot = true;

			yield return new WaitForSeconds (1.0f);
		}
	
	
		void FinishedSaving ()
		{
			resume = true;
		}
	
	
		void OnDestroy ()
		{
			// The event is static, so the handler must be removed here or it would keep calling
			// this destroyed component.
			ScreenshotManager.ScreenshotFinishedSaving -= FinishedSaving;
		}
	
	
		IEnumerator ResumeCamera ()
		{
			GetComponent<Renderer> ().enabled = true;
			GetComponent<Collider> ().enabled = true;

			for (int i = 0; i < dissableObjects.Length; i++)
				dissableObjects[i].SetActive (true);
	
			for (int i = 0; i < enableObjects.Length; i++)
				enableObjects[i].SetActive (false);
	
			frontalCamera.Resume ();	
	
			for (int i = 0; i < pauseAnimations.Length; i++)
				pauseAnimations[i].GetComponent<Animator> ().speed = 1;

			yield return new WaitForSeconds (1.0f);
		}
	}
}
