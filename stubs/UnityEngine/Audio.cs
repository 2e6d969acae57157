// Stand-in for the Unity engine's audio: clips of samples, sources that play them, and the microphone
// (a device, not rebuilt): it records into a looping clip whatever the host hands to Microphone.input.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		public int samples;
		public int channels;
		public int frequency;
		internal float[] data;

		public float length {
			get { return (float)samples / frequency; }
		}

		public static AudioClip Create (string name, int lengthSamples, int channels, int frequency, bool _3D, bool stream)
		{
			return new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency, data = new float[lengthSamples * channels] };
		}

		/// <summary>Reads from offsetSamples on, wrapping round to the start of the clip.</summary>
		public bool GetData (float[] data, int offsetSamples)
		{
			for (int i = 0; i < data.Length; i++)
				data[i] = this.data[(offsetSamples + i) % this.data.Length];
			return true;
		}

		public bool SetData (float[] data, int offsetSamples)
		{
			for (int i = 0; i < data.Length; i++)
				this.data[(offsetSamples + i) % this.data.Length] = data[i];
			return true;
		}
	}

	public enum FFTWindow
	{
		BlackmanHarris
	}

	/// <summary>Plays a clip: time moves on by pitch each second, and a clip that does not loop stops at its end.</summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float time;
		public float pitch = 1f;
		public float volume = 1f;
		public bool loop;
		public bool mute;
		public float spatialBlend;
		public bool isPlaying;
		public readonly List<AudioClip> oneShots = new List<AudioClip> ();

		public void Play ()
		{
			time = 0f;
			isPlaying = true;
		}

		public void Stop ()
		{
			isPlaying = false;
		}

		public void PlayOneShot (AudioClip clip, float volumeScale)
		{
			oneShots.Add (clip);
		}

		/// <summary>Nothing is mixed here, so the spectrum is silent.</summary>
		public void GetSpectrumData (float[] samples, int channel, FFTWindow window)
		{
			Array.Clear (samples, 0, samples.Length);
		}

		void Update ()
		{
			if (!isPlaying || clip == null)
				return;
			time += Time.deltaTime * pitch;
			if (time >= clip.length) {
				if (loop)
					time %= clip.length;
				else
					isPlaying = false;
			}
		}
	}

	public static class AudioSettings
	{
		public static int outputSampleRate = 44100;
	}

	public static class AudioListener
	{
		public static float volume = 1f;
	}

	public static class Microphone
	{
		/// <summary>The sound at the microphone, by time in seconds; null is silence.</summary>
		public static Func<float, float> input;
		static AudioClip clip;
		static float startTime;
		static long written;

		/// <summary>Starts recording into a looping clip; the first samples are in on the next frame.</summary>
		public static AudioClip Start (string deviceName, bool loop, int lengthSec, int frequency)
		{
			clip = AudioClip.Create ("Microphone", lengthSec * frequency, 1, frequency, false, false);
			startTime = Time.time;
			written = 0;
			return clip;
		}

		public static int GetPosition (string deviceName)
		{
			return clip == null ? 0 : (int)(written % clip.samples);
		}

		public static void End (string deviceName)
		{
			clip = null;
		}

		/// <summary>Each frame, the samples of the time gone by go in at the write head.</summary>
		internal static void Record ()
		{
			if (clip != null)
				Write ((long)((Time.time - startTime) * clip.frequency) + 1 - written);
		}

		static void Write (long count)
		{
			for (long i = 0; i < count; i++, written++)
				clip.data[written % clip.samples] = input == null ? 0f : input (startTime + (float)written / clip.frequency);
		}
	}
}
