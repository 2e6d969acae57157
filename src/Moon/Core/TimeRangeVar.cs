using UnityEngine;

namespace Moon.Core
{
	/// <summary>
	/// A value that goes from min to max over duration seconds once started, then holds max; Done
	/// turns true once Value has reached the end.
	/// </summary>
	public class TimeRangeVar
	{
		private float min;
		private float max;
		private float duration;
		private float startTime;
		private bool started;
		private bool done;

		public TimeRangeVar (float min, float max, float duration)
		{
			this.min = min;
			this.max = max;
			this.duration = duration;
		}

		public void Start ()
		{
			startTime = Time.time;
			started = true;
			done = false;
		}

		public void Stop ()
		{
			started = false;
			done = false;
		}

		public bool Started ()
		{
			return started;
		}

		public bool Done ()
		{
			return done;
		}

		public float Value ()
		{
			if (!started) {
				return min;
			}
			float t = duration > 0f ? (Time.time - startTime) / duration : 1f;
			if (t >= 1f) {
				t = 1f;
				done = true;
			}
			return Mathf.Lerp (min, max, t);
		}
	}
}
