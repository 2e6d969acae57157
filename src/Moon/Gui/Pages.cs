/*
 * Scrolls target horizontally with a pan gesture, then snaps it to the nearest page. Pan events
 * store the horizontal finger delta. Update moves target by that delta while it decays, then
 * switches to a time-driven glide onto the page position. It keeps only the current page's object
 * active. Page width is the aspect of the Camera on this same object.
 */
using TouchScript.Events;

namespace Moon.Gui
{
	using UnityEngine;
	using TouchScript.Gestures;

	[RequireComponent(typeof(PanGesture))]
	[RequireComponent(typeof(BoxCollider))]
	public class Pages : MonoBehaviour
	{
		public GameObject target;
		public float smoothTime = 2f;
		public int pageNumber;
		public GameObject[] pageObjects;
		private int currentPage;
		private Vector3 displacement;
		private PanGesture pan;
		private Vector3 targetPosition;
		private Vector3 pagePosition;
		private Vector3 filter;
		private float startTime;
		private bool centerPage = true;
		private bool touching = true;

		private void Start ()
		{
			displacement = Vector3.zero;
			targetPosition = Vector3.zero;
			pagePosition = Vector3.zero;
			currentPage = 0;
			centerPage = true;
			// The filter zeroes y and z of each pan delta, so panning only moves target sideways.
			filter.Set (1f, 0f, 0f);
			GetComponent<PanGesture> ().StateChanged += PanStateChanged;
		}

		private void PanStateChanged (object sender, GestureStateChangeEventArgs e)
		{
			if (e.State == Gesture.GestureState.Began ||
			    e.State == Gesture.GestureState.Changed ||
			    e.State == Gesture.GestureState.Ended) {
				pan = sender as PanGesture;
				displacement = pan.LocalDeltaPosition;
				displacement.Scale (filter);
				if (e.State == Gesture.GestureState.Began) {
					centerPage = false;
					startTime = Time.time;
					touching = true;
				}
				if (e.State == Gesture.GestureState.Ended) {
					touching = false;
				}
			}
		}

		private void Update ()
		{
			// Rounds the target's x to the nearest page: with aspect 1.5 and x = -2.0, (2.0 +
			// 0.75) / 1.5 = 1.83, which truncates to page 1. The result is then clamped to
			// 0..pageNumber-1.
			currentPage = (int)((-target.transform.position.x + GetComponent<Camera> ().aspect * 0.5f) /
				GetComponent<Camera> ().aspect);
			if (currentPage < 0) {
				currentPage = 0;
			} else if (currentPage >= pageNumber) {
				currentPage = pageNumber - 1;
			}
			pagePosition.Set (-GetComponent<Camera> ().aspect * currentPage,
				target.transform.position.y, transform.position.z);
			if (centerPage) {
				// The lerp fraction grows with the time since the pan began and shrinks with the
				// remaining distance; Lerp clamps it at 1, which lands exactly on the page.
				targetPosition = Vector3.Lerp (target.transform.position, pagePosition,
					(Time.time - startTime) * smoothTime / Vector3.Distance (target.transform.position, pagePosition));
				// z is zeroed so target keeps its own depth, even though pagePosition takes z from
				// this object.
				displacement = targetPosition - target.transform.position;
				displacement.z = 0;
			} else {
				// Each frame scales the last pan delta by 0.85. Centring resumes only after the
				// finger is lifted and the motion falls below 0.0007.
				displacement = displacement * 0.85f;
				if (displacement.magnitude < 0.0007f && !touching) {
					centerPage = true;
				}
			}
			target.transform.position = target.transform.position + displacement;
			for (int i = 0; i < pageObjects.Length; i++) {
				if (i == currentPage) {
					pageObjects [i].SetActive (true);
				} else {
					pageObjects [i].SetActive (false);
				}
			}
		}
	}
}
