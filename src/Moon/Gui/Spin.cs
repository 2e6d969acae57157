/*
 * Turns a pan gesture into spin of this object around one chosen axis, then eases it to rest on
 * the nearest of divissions equal segments. PanStateChanged stores the latest drag delta, and
 * Update turns that delta into rotation each frame. After the drag ends, Update shrinks the delta
 * and, once it is tiny, runs the centering timer to blend the angle onto the segment chosen by
 * GetDestinationAngle. The same segment choice drives the optional sound and GetOption.
 */
using UnityEngine;
using TouchScript.Gestures;
using Moon.Core;

namespace Moon.Gui
{
	[RequireComponent (typeof (PanGesture))]
	[RequireComponent (typeof (MeshCollider))]
	public class Spin : Option
	{
		public AroundAxis axis = AroundAxis.AxisY;
		public float speed = 20;
		public float attenuation = 0.95f;
		public int divissions = 6;
		public float centerEpsilon = 0.0001f;
		public float centerTime = 1.5f;

		public bool sound;
		public bool roulette;

		Vector3 displacement = Vector3.zero;
		Vector3 rotation = Vector3.zero;
		Vector3 targetRotation = Vector3.zero;

		PanGesture pan;

		bool stopping;
		float origAngle;
		float destAngle;

		float direction;
		float angle;
		float angleOption;
		float angleCorrection;
		float currentOption;

		TimeRangeVar centering;

		void Start ()
		{
			// With 6 divissions each segment spans 60 degrees and the correction is 30, half a
			// segment, so snapping picks the nearest segment rather than the one below.
			angleOption = 360f / divissions;
			angleCorrection = angleOption * 0.5f;

			this.centering = new TimeRangeVar (0.0f, 1.0f, centerTime);

			// Seeding currentOption with the starting segment keeps the sound from playing on the
			// first Update.
			this.currentOption = GetDestinationAngle ();
			GetComponent<PanGesture> ().StateChanged += this.PanStateChanged;
		}


		public void PanStateChanged (object sender, TouchScript.Events.GestureStateChangeEventArgs args)
		{
			if (args.State == Gesture.GestureState.Began || args.State == Gesture.GestureState.Changed || args.State == Gesture.GestureState.Ended)
			{
				pan = sender as PanGesture;
				stopping = false;

				displacement = pan.LocalDeltaPosition;

				if (roulette && args.State == Gesture.GestureState.Began)
				{
					// In roulette mode the sign of vertical drag is fixed once per gesture:
					// starting on the right half of the screen gives -1, the left half gives 1.
					if (pan.ScreenPosition.x > Screen.width * 0.5f)
						direction = -1;
					else
						direction = 1;
				}
	
				if (args.State == Gesture.GestureState.Ended)
				{
					stopping = true;
					this.centering.Stop ();
				}
			}
		}

	
		void Update ()
		{
			switch (axis)
			{
				case AroundAxis.AxisX:
					rotation.Set (-displacement.x * speed, 0, 0);
					break;
	
				case AroundAxis.AxisY:
					rotation.Set (0, -displacement.x * speed, 0);
					break;
	
				case AroundAxis.AxisZ:
					if (roulette)
						rotation.Set (0, 0, (-displacement.x + displacement.y * direction) * speed);
					else
						rotation.Set (0, 0, -displacement.x * speed);
					break;
			}
	
			// The rotation is applied per frame and is not scaled by time: speed 20 and a delta x
			// of 0.5 turn the object by -10 degrees each frame.
			transform.Rotate (rotation);
	
			if (stopping)
			{

				if (displacement.sqrMagnitude > centerEpsilon)
				{
					// At attenuation 0.95 and 60 fps, each frame keeps about 0.95 × 0.983 ≈ 0.93
					// of the delta.
					displacement *= attenuation * (1 - Time.deltaTime);
				}
				else
				{
					if (!this.centering.Started ())
						this.centering.Start ();

					switch (axis)
					{
						case AroundAxis.AxisX:
							// The start angle is read again every frame, so the lerp moves from
							// wherever the object is now, not from where centering began.
							origAngle = transform.eulerAngles.x;
							destAngle = GetDestinationAngle ();
							targetRotation.Set (Mathf.LerpAngle (origAngle, destAngle, this.centering.Value ()), 0f, 0f);
							break;
	
						case AroundAxis.AxisY:
							origAngle = transform.eulerAngles.y;
							destAngle = GetDestinationAngle ();
							targetRotation.Set (0f, Mathf.LerpAngle (origAngle, destAngle, this.centering.Value ()), 0f);
							break;
		
						case AroundAxis.AxisZ:
							origAngle = transform.eulerAngles.z;
							destAngle = GetDestinationAngle ();
							targetRotation.Set (0, 0, Mathf.LerpAngle (origAngle, destAngle, this.centering.Value ()));
							break;
					}

					transform.eulerAngles = targetRotation;
				}
			}

			if (sound)
			{
				destAngle = GetDestinationAngle ();
	
				if (currentOption != destAngle)
				{
					SoundManager.PlaySFX (SoundManager.Load ("Roulette"));

					currentOption = destAngle;
				}
			}
		}


		/// <summary>
		/// The segment the wheel rests on, 0 to divissions - 1.
		/// </summary>
		public override int GetOption ()
		{
			return Mathf.RoundToInt (GetDestinationAngle () / angleOption);
		}


		float GetDestinationAngle ()
		{
			switch (axis)
			{
				case AroundAxis.AxisX:
					angle = transform.rotation.eulerAngles.x;
					break;

				case AroundAxis.AxisY:
					angle = transform.rotation.eulerAngles.y;
					break;

				case AroundAxis.AxisZ:
					angle = transform.rotation.eulerAngles.z;
					break;
			}
	
			angle += angleCorrection;
	
			while (angle < 0)
				angle += 360;
	
			while (angle >= 360)
				angle -= 360;
	
			// With 6 divissions, an Euler angle of 85 plus 30 gives 115, which falls in segment 1,
			// so 60 is returned; 350 plus 30 wraps to 20 and gives 0.
			for (int i = 0; i < divissions; i++)
			{
				if (angle >= i * angleOption && angle <= (i + 1) * angleOption)
					return angleOption * i;
			}
	
			return 0;
		}
	}
}
