// Stand-in for the TouchScript library (not the library itself): gestures on an object, driven by the touches
// that the host presses, moves and releases on them, and the event that tells their state changes.
using System;
using UnityEngine;
using TouchScript.Events;

namespace TouchScript.Gestures
{
	public abstract class Gesture : MonoBehaviour
	{
		public enum GestureState
		{
			Possible,
			Began,
			Changed,
			Ended,
			Cancelled,
			Failed,
			Recognized = Ended
		}

		public event EventHandler<GestureStateChangeEventArgs> StateChanged;
		public GestureState State { get; private set; }
		public Vector2 ScreenPosition { get; private set; }

		/// <summary>A finger goes down at the screen point: the gesture begins.</summary>
		public void Press (Vector2 screenPosition)
		{
			ScreenPosition = screenPosition;
			Moved (screenPosition, screenPosition);
			SetState (GestureState.Began);
		}

		public void Move (Vector2 screenPosition)
		{
			Vector2 previous = ScreenPosition;
			ScreenPosition = screenPosition;
			Moved (previous, screenPosition);
			SetState (GestureState.Changed);
		}

		/// <summary>The finger lifts: the gesture ends, which for a tap is its recognition.</summary>
		public void Release ()
		{
			SetState (GestureState.Ended);
		}

		public void Cancel ()
		{
			SetState (GestureState.Cancelled);
		}

		protected virtual void Moved (Vector2 from, Vector2 to)
		{
		}

		void SetState (GestureState state)
		{
			State = state;
			if (StateChanged != null)
				StateChanged (this, new GestureStateChangeEventArgs (state));
		}
	}

	public class TapGesture : Gesture
	{
	}

	public class PanGesture : Gesture
	{
		/// <summary>The last move, in the units of the object's parent (the world at the root); the screen
		/// points are taken to world points by the main camera, where there is one.</summary>
		public Vector3 LocalDeltaPosition { get; private set; }

		protected override void Moved (Vector2 from, Vector2 to)
		{
			Camera camera = Camera.main;
			Vector3 a = camera != null ? camera.ScreenToWorldPoint (from) : (Vector3)from;
			Vector3 b = camera != null ? camera.ScreenToWorldPoint (to) : (Vector3)to;
			Transform parent = transform.parent;
			LocalDeltaPosition = parent != null ? parent.InverseTransformPoint (b) - parent.InverseTransformPoint (a) : b - a;
		}
	}
}

namespace TouchScript.Gestures.Simple
{
	/// <summary>The library's simple gestures live here; the game imports the namespace and uses PanGesture.</summary>
	public class SimplePanGesture : PanGesture
	{
	}
}

namespace TouchScript.Events
{
	public class GestureStateChangeEventArgs : EventArgs
	{
		public TouchScript.Gestures.Gesture.GestureState State { get; private set; }

		public GestureStateChangeEventArgs (TouchScript.Gestures.Gesture.GestureState state)
		{
			State = state;
		}
	}
}
