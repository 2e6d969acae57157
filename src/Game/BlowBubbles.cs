/*
 * Spawns Bubble copies under layer. One appears at the layer position whenever the microphone blow
 * exceeds threshold, and four appear at random spots at startup and each time the autoBubble timer
 * finishes while nobody blows. All spawning goes through CreateBubbles, where the inflateTime
 * timer limits how often a batch can appear.
 */
using UnityEngine;
using Moon.Core;

namespace Game {
	public class BlowBubbles : MonoBehaviour {

		public GameObject input;
		public int threshold = 5;
		public Bubble target;
		public GameObject layer;

		MicrophoneInput mic = null;
		TimeRangeVar inflateTime = null;
		TimeRangeVar autoBubble = null;
		Vector3 bubblePosition = Vector3.zero;


		// Use this for initialization
		void Start () {
			inflateTime = new TimeRangeVar(0f, 1f, 0.25f);
			autoBubble = new TimeRangeVar(0f, 1f, 15.0f);
			// If target or input is missing, mic stays null and Update never spawns anything.
			if (target != null && input != null) {
				mic = input.GetComponent<MicrophoneInput>();
			}
			CreateBubbles(true, 4);
		}
		
		// Update is called once per frame
		void Update () {
			if (mic != null) {
				if (mic.GetBlow() > threshold) {
					CreateBubbles(false,1);
				}
				else {
					if (!autoBubble.Started()) {
						autoBubble.Start();
					}
					else {
						autoBubble.Value();
						if (autoBubble.Done()) {
							autoBubble.Start();
							CreateBubbles(true, 4);
						}
					}
				}
			}
		}

		void CreateBubbles(bool randomPosition, int number) {
			inflateTime.Value();
			if (inflateTime.Done() || !inflateTime.Started()) {
				inflateTime.Start();

				for (int i = 0; i < number; ++i) {

					if (randomPosition) {
						// x falls in [-0.15, 0.15] and y in [-0.15, -0.1]; z comes from the layer.
						bubblePosition.Set(Random.Range(-0.15f, 0.15f), Random.Range(-0.15f, -0.1f), layer.transform.position.z);
					}
					else {
						bubblePosition = layer.transform.position;
					}

					Bubble bubble = (Bubble)Instantiate(target, bubblePosition, Quaternion.identity);
					bubble.transform.parent = layer.transform;
					// Each bubble starts at zero scale and grows by itself, and it gets the mic
					// and threshold so it can react to blowing.
					bubble.transform.localScale = Vector3.zero;
					bubble.mic = mic;
					bubble.threshold = threshold;
				}
			}
		}
	}
}
