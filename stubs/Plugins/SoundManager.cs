// Stand-in for the SoundManager audio plug-in: sounds are art that isn't here, so each is a blank clip of
// its name, played on the plug-in's own AudioSource at the effects volume.
using UnityEngine;

public static class SoundManager
{
	static AudioSource source;
	static float volumeMusic = 1f;
	static float volumeSFX = 1f;

	/// <summary>The plug-in's AudioSource, kept across level loads.</summary>
	public static AudioSource Source {
		get {
			if (!source) {
				GameObject go = new GameObject ("SoundManager", typeof (AudioSource));
				Object.DontDestroyOnLoad (go);
				source = go.GetComponent<AudioSource> ();
			}
			return source;
		}
	}

	public static AudioClip Load (string name)
	{
		return AudioClip.Create (name, 4410, 1, 44100, false, false);
	}

	public static void PlaySFX (AudioClip clip)
	{
		Source.PlayOneShot (clip, volumeSFX);
	}

	public static void SetVolumeMusic (float volume)
	{
		volumeMusic = volume;
		Source.volume = volumeMusic;
	}

	public static void SetVolumeSFX (float volume)
	{
		volumeSFX = volume;
	}
}
