/*
 * While the microphone blow exceeds threshold, target is hidden three seconds later.
 */
using UnityEngine;
using Moon.Core;

namespace Game {
	
	public class BlowOff : MonoBehaviour {

		public GameObject input;
		public GameObject target;
		public int threshold = 5;


		MicrophoneInput mic = null;

		// Use this for initialization
		void Start () {
			if (target != null && input != null) {
				mic = input.GetComponent<MicrophoneInput>();
			}
		}
		
		// Update is called once per frame
		void Update () {
			if (mic != null) {
				if (mic.GetBlow() > threshold) {
					// Each frame above threshold queues another delayed Blow, and all of them only
					// deactivate target.
					Invoke("Blow", 3f);
				}
			}
		}

		void Blow() {
			target.SetActive(false);
		}
	}
}
