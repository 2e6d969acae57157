/*
 * Steps through a fixed number of pages, one tap per page. Update slides target left by one
 * localScale width per page and eases the progress bar's relative alignment towards the fraction
 * of pages done. After the last page it enables the enableAtEnd objects, then pops the scene two
 * seconds later.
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
	public class Pager : MonoBehaviour
	{
		public GameObject target;
		public GameObject progress;
		public int pageNumber;
		public float smoothTime = 0.5f;
		public GameObject[] enableAtEnd;
		private Vector3 targetPosition;
		private int currentPage;
		private Vector3 velocity;
		private float velocity1D;
		private Region progressRegion;

		private void Start ()
		{
			targetPosition = Vector3.zero;
			currentPage = 0;
			velocity = Vector3.zero;
			if (progress != null) {
				progressRegion = progress.GetComponent<Region> ();
			}
			GetComponent<TapGesture> ().StateChanged += TapStateChanged;
		}

		private void TapStateChanged (object sender, GestureStateChangeEventArgs e)
		{			
			if (e.State == Gesture.GestureState.Recognized) {
				RegionScale.Instance.Do (gameObject);
				// Once currentPage reaches pageNumber, further taps only play the scale effect, so
				// End is scheduled exactly once.
				if (target != null && currentPage < pageNumber) {
					currentPage++;
					if (currentPage == pageNumber) {
						Invoke ("End", 0.5f);
					}
				}
			}
		}

		private void Update ()
		{
			if (target != null) {
				// Page 2 with a target width of 3 puts the target at x = -6; velocity persists
				// across frames because SmoothDamp needs it between calls.
				targetPosition.Set (-target.transform.localScale.x * currentPage,
					target.transform.position.y, target.transform.position.z);
				if (targetPosition != target.transform.position) {
					target.transform.position = Vector3.SmoothDamp (target.transform.position, targetPosition,
						ref velocity, smoothTime);
				}
			}
			if (progress != null) {
				// With pageNumber 4 and currentPage 1, the bar heads for 0.25; Region.Frame reads
				// relativeHAlign every frame to place it.
				progressRegion.relativeHAlign = Mathf.SmoothDamp (progressRegion.relativeHAlign,
					(float)currentPage / (float)pageNumber, ref velocity1D, smoothTime);
			}
		}

		private void End ()
		{
			for (int i = 0; i < enableAtEnd.Length; i++) {
				enableAtEnd [i].SetActive (true);
			}
			Invoke ("Back", 2f);
		}

		private void Back ()
		{
			NavigationController.Instance.Pop ();
		}
	}
}
