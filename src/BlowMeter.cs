/*
 * Each frame shows the Environment blow value as a bar of objects, and toggles them only when the
 * value has changed.
 */
using UnityEngine;
using Moon.Core;

	public class BlowMeter : MonoBehaviour {

		int count = 0;
		int lastValue = -1;
		public GameObject[] values;

		// Use this for initialization
		void Start () {
			Sync();
		}
		
		// Update is called once per frame
		void Update () {
			Sync();
		}

		void Sync() {
			count = Singleton<Environment>.Instance.GetBlow();
			if (lastValue != count) {
				lastValue = count;
				for (int i = 0; i < values.Length; ++i) {
					// The test is inclusive: a count of 2 shows values[0] to values[2], which is
					// three objects.
					if (i <= count) {
						values[i].SetActive(true);
					}
					else {
						values[i].SetActive(false);
					}
				}
			}
		}
		
	}
