/*
 * Keeps target active only while the microphone blow exceeds threshold, and checks this again
 * every frame.
 */
using UnityEngine;
using Moon.Core;

namespace Game {
	
	public class BlowOn : MonoBehaviour {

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
				// The comparison is strict, so a blow equal to threshold hides target.
				if (mic.GetBlow() > threshold) {
					target.SetActive(true);
				}
				else {
					target.SetActive(false);
				}
			}
		}
	}
}
