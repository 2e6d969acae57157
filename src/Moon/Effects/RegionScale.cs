using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Moon.Core;
using Moon.Gui;

namespace Moon.Effects
{
	/// <summary>
	/// The button press effect: Press shrinks the object, Release brings it back, Do presses and
	/// releases it. A Region is scaled through its relativeScale, since Frame rewrites its
	/// localScale; another object through its localScale.
	/// </summary>
	public class RegionScale : Singleton<RegionScale>
	{
		public float pressScale = 0.9f;
		public float doTime = 0.1f;
		private Dictionary<GameObject, Vector3> pressed = new Dictionary<GameObject, Vector3> ();

		public void Press (GameObject target)
		{
			if (pressed.ContainsKey (target)) {
				return;
			}
			Region region = target.GetComponent<Region> ();
			if (region != null) {
				pressed [target] = Vector3.one * region.relativeScale;
				region.relativeScale *= pressScale;
			} else {
				pressed [target] = target.transform.localScale;
				target.transform.localScale = target.transform.localScale * pressScale;
			}
		}

		public void Release (GameObject target)
		{
			Vector3 scale;
			if (!pressed.TryGetValue (target, out scale)) {
				return;
			}
			pressed.Remove (target);
			Region region = target.GetComponent<Region> ();
			if (region != null) {
				region.relativeScale = scale.x;
			} else {
				target.transform.localScale = scale;
			}
		}

		public void Do (GameObject target)
		{
			Press (target);
			StartCoroutine (ReleaseLater (target));
		}

		private IEnumerator ReleaseLater (GameObject target)
		{
			yield return new WaitForSeconds (doTime);
			Release (target);
		}
	}
}
