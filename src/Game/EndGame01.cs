using UnityEngine;
using Moon.Core;

namespace Game {
	
	public class EndGame01 : MonoBehaviour {

		public float secondsToEnd = 3;

		Animator animator = null;
		int endID = 0;
		bool ending = false;
		float time = 0;

		// Use this for initialization
		void Start () {
			endID = Animator.StringToHash("End");
			animator = GetComponent<Animator>();
		}
		
		// Update is called once per frame
		void Update () {
			if (!ending) {
				// Ending starts once layer 0 enters a state tagged End. The screen is popped
				// once, secondsToEnd seconds later.
				if (animator.GetCurrentAnimatorStateInfo(0).tagHash == endID) {
					ending = true;
					time = Time.time;
				}
			}
			if (ending && Time.time - time > secondsToEnd) {
				Singleton<Moon.Gui.NavigationController>.Instance.Pop();
				enabled = false;
			}
		}
	}
}
