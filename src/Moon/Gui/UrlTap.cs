/*
 * Opens url only after a parental gate is passed. A tap hides this label and the hide list and
 * shows the gate, and Update then polls the gate every frame.
 */
using UnityEngine;
using TouchScript.Gestures;
using Moon.Core;
using Moon.Effects;
using Moon.Gui;

namespace Moon.Gui
{
	[RequireComponent (typeof (BoxCollider))]
	[RequireComponent (typeof (TapGesture))]
	public class UrlTap : MonoBehaviour
	{
		public string url;
	
		public GameObject parentalGate;
		public GameObject[] hide;
		ParentalGate gate;
	
		void Start ()
		{
			GetComponent<TapGesture> ().StateChanged += TapStateChanged;
	
			if (parentalGate != null)
				gate = parentalGate.GetComponent<ParentalGate> ();
		}
	
		void Update ()
		{
			if (parentalGate != null)
			{
				// Passing opens the link and resets the gate; failing only restores the label and
				// the hidden objects, and opens nothing.
				if (gate.passed)
				{
					Application.OpenURL (url);
	
					gate.Reset ();
	
					GetComponent<TextLabel> ().enabled = true;
					parentalGate.SetActive (false);
	
					for (int i = 0; i < hide.Length; i++)
						hide[i].SetActive (true);
				}
				else if (gate.failed)
				{
					GetComponent<TextLabel> ().enabled = true;
					parentalGate.SetActive (false);
	
					for (int i = 0; i < hide.Length; i++)
						hide[i].SetActive (true);
				}
			}
		}
	
		void TapStateChanged (object sender, TouchScript.Events.GestureStateChangeEventArgs e)
		{
			if (e.State == Gesture.GestureState.Ended)
			{
				RegionScale.Instance.Do (gameObject);

				// With no parentalGate set, a tap only plays the scale effect.
				if (parentalGate != null)
				{
					GetComponent<TextLabel> ().enabled = false;
					parentalGate.SetActive (true);
	
					for (int i = 0; i < hide.Length; i++)
						hide[i].SetActive (false);
	
					gate.Reset ();
				}
			}
		}
	}
}
