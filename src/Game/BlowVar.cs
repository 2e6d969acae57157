/*
 * Each frame, sets an Animator bool parameter named varName on target: true while the microphone
 * blow exceeds threshold, false otherwise.
 */
using UnityEngine;
using Moon.Core;

namespace Game {
	public class BlowVar : MonoBehaviour {

		public GameObject input;
		public int threshold = 5;
		public GameObject target;
		public string varName;

		MicrophoneInput mic = null;
		Animator animator = null;
		int varID = 0;

		// Use this for initialization
		void Start () {
			if (target != null && input != null) {
				mic = input.GetComponent<MicrophoneInput>();
				// The name is hashed once here so Update can set the parameter by its ID.
				varID = Animator.StringToHash(varName);
				animator = target.GetComponent<Animator>();
			}
		}
		
		// Update is called once per frame
		void Update () {
			if (mic != null) {
				if (mic.GetBlow() > threshold) {
					animator.SetBool(varID, true);
				}
				else {
					animator.SetBool(varID, false);
				}
			}
		}
	}
}
