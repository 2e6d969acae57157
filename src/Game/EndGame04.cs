/*
 * Waits until every object in monitorize is inactive in the hierarchy. Then, once, it activates
 * activate, sets the Party bool on target's Animator, marks the background as special and pops the
 * navigation screen five seconds later.
 */
using UnityEngine;

namespace Game {
	
	public class EndGame04 : MonoBehaviour {

		public GameObject[] monitorize;

		public GameObject target;
		public GameObject activate;
		public PingPongCamera background;

		bool end = false;
		bool ending = false;
		Animator animator;

		// Use this for initialization
		void Start () {
			if (target != null) {
				animator = target.GetComponent<Animator>();
			}
		}
		
		// Update is called once per frame
		void Update () {
			end = true;
			for (int i = 0; i < monitorize.Length; ++i) {
				if (monitorize[i].activeInHierarchy) {
					end = false;
				}
			}
			// An empty monitorize array makes this happen on the first frame.
			if (end && !ending) {
				ending = true;
				End ();
			}
		}

		void End() {
			if (activate != null) {
				activate.SetActive(true);
			}
			animator.SetBool("Party", true);
			background.special = true;
			Invoke("Pop",5f);
		}

		void Pop() {
			Moon.Core.Singleton<Moon.Gui.NavigationController>.Instance.Pop ();
		}
	}
}
