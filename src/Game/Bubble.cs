/*
 * A bubble that inflates, drifts in a random direction, bounces inside fixed bounds and bursts
 * when tapped. Blowing into the microphone speeds it up for a while, and BlowBubbles supplies mic
 * and threshold when it spawns the bubble. The current scale shrinks the bounce bounds, and the
 * screen aspect widens both the x bounds and the y scale.
 */
using UnityEngine;
using TouchScript.Gestures;
using Moon.Core;

namespace Game {
	
	[RequireComponent(typeof(TapGesture))]
	public class Bubble : MonoBehaviour {

		public GameObject explossion;
		public int threshold = 5;

		public MicrophoneInput mic = null;

		TimeRangeVar inflateTime = null;
		float maxScale = 0.5f;
		Vector3 scale = Vector3.zero;
		Vector3 direction = Vector3.zero;
		float speed = 0.05f;
		float blow = 0;
		Vector3 newPosition = Vector3.zero;
		Vector3 invertX = Vector3.one;
		Vector3 invertY = Vector3.one;

		float aspect = 1;

		float maxSize = 0.5f;

		// Use this for initialization
		void Start () {
			inflateTime = new TimeRangeVar(0,1,0.5f);
			StartCoroutine(Inflate());
			direction.Set(Random.Range(-1.0f, 1.0f), 
				          Random.Range(-1.0f, 1.0f), 
				          0);
			direction.Normalize();
			invertX.Set(-1, 1, 1);
			invertY.Set(1, -1, 1);
			aspect = (float)Screen.width / (float)Screen.height;
			// The final size is random, from 0.125 (a quarter of maxSize) up to 0.5.
			maxScale = Random.Range(maxSize * 0.25f, maxSize);
			GetComponent<TapGesture>().StateChanged += TapStateChanged;
		}
		
		// Update is called once per frame
		void Update () {
			if (mic != null) {
				if (mic.GetBlow() > threshold) {
					blow = 2f;
				}
				else {
					// A strong blow sets the boost to 2, and it then decays by 1% per frame, so
					// how fast it fades depends on the frame rate.
					blow *= 0.99f;
				}
			}

			// With blow at 2, the speed is 0.05 + 0.1 = 0.15 units per second instead of 0.05.
			newPosition = transform.position + direction * Time.deltaTime * (speed + 0.05f * blow);
			// Example: aspect 1.5 and scale.x 0.2 give x bounds of ±0.6. On a hit the x direction
			// flips and the step is redone without the blow boost.
			if (newPosition.x < (-0.5f + scale.x * 0.5f) * aspect) {
				direction.Scale(invertX);
				newPosition = transform.position + direction * Time.deltaTime * (speed);
			}
			else {
				if (newPosition.x > (0.5f - scale.x * 0.5f) * aspect) {
					direction.Scale(invertX);
					newPosition = transform.position + direction * Time.deltaTime * (speed);
				}
			}

			if (newPosition.y < (-0.3f + scale.y * 0.5f)) {
				direction.Scale(invertY);
				newPosition = transform.position + direction * Time.deltaTime * (speed);
			}
			else {
				if (newPosition.y > (0.45f - scale.y * 0.5f)) {
					direction.Scale(invertY);
					newPosition = transform.position + direction * Time.deltaTime * (speed);
				}
			}

			transform.position = newPosition;
		}

		System.Collections.IEnumerator Inflate() {
			inflateTime.Start();
			while (!inflateTime.Done()) {
				scale.Set(maxScale * inflateTime.Value(), 
				          maxScale * aspect * inflateTime.Value(),
				          maxScale * inflateTime.Value());
				transform.localScale = scale;
				yield return null;
			}
		}

		private void TapStateChanged(object sender, TouchScript.Events.GestureStateChangeEventArgs e) {
			if (e.State == TouchScript.Gestures.Gesture.GestureState.Recognized) {
				GameObject exp = (GameObject)Instantiate(explossion, transform.position, Quaternion.identity);
				exp.transform.parent = transform.parent;
				SoundManager.PlaySFX(SoundManager.Load("explotarBurbuja"));
				Destroy(exp,2);
				Destroy(gameObject);
			}
		}

	}
}
