/*
 * Forwards a recognised tap to the gate as a choice of colour index, so each on-screen option
 * needs its color set to match the gate's arrays.
 */
using UnityEngine;
using TouchScript.Events;
using TouchScript.Gestures;

[RequireComponent(typeof(BoxCollider))]
[RequireComponent(typeof(TapGesture))]
public class ParentalGateOption : MonoBehaviour
{
	public ParentalGate gate;
	/// <summary>
	/// The default of -1 never equals an index from 0 to 5, so an unset option counts as a wrong
	/// answer.
	/// </summary>
	public int color = -1;

	// Use this for initialization
	void Start ()
	{
		GetComponent<TapGesture> ().StateChanged += TapStateChanged;
	}

	private void TapStateChanged (object sender, GestureStateChangeEventArgs e)
	{			
		if (e.State == Gesture.GestureState.Recognized) {
			gate.SetColor (color);
		}
	}
}
