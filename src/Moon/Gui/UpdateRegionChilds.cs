/*
 * Calls Frame on every listed region twice per frame, once in Update and again in LateUpdate.
 */
using UnityEngine;

namespace Moon.Gui
{
	public class UpdateRegionChilds : MonoBehaviour
	{
		public Region[] updateObjects;
	
	
		void Start ()
		{
	
		}

		void Update ()
		{
			for (int i = 0; i < updateObjects.Length; i++)
				updateObjects[i].Frame ();
		}
	
		void LateUpdate ()
		{
			for (int i = 0; i < updateObjects.Length; i++)
				updateObjects[i].Frame ();
		}
	}
}
