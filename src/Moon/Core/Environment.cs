using UnityEngine;
using System.Collections.Generic;

namespace Moon.Core
{
	/// <summary>
	/// The stored settings, kept with PlayerPrefs: language, kid-safe mode and menu, the voice and
	/// blow levels of the microphone, and the games whose instructions were shown.
	/// </summary>
	public class Environment : Singleton<Environment>
	{
		/// <summary>
		/// The levels step from 0 to MaxLevel; at the blow level 2 the blow threshold of
		/// MicrophoneInput is still above 1, so silence does not count as blowing.
		/// </summary>
		public const int MaxLevel = 2;

		public Language language = Language.English;
		private bool firstTime;
		private bool languageLoaded;
		private bool kidSafe;
		private bool kidSafeMenu;
		private int voice;
		private int blow;
		private List<string> instructionsShown = new List<string> ();

		/// <summary>
		/// Reads what was stored, and records this launch so that the next one is not the first.
		/// </summary>
		public void Analize ()
		{
			firstTime = !PlayerPrefs.HasKey ("Launched");
			language = (Language)PlayerPrefs.GetInt ("Language", (int)language);
			kidSafe = PlayerPrefs.GetInt ("KidSafe", 0) == 1;
			kidSafeMenu = PlayerPrefs.GetInt ("KidSafeMenu", 0) == 1;
			voice = PlayerPrefs.GetInt ("Voice", 0);
			blow = PlayerPrefs.GetInt ("Blow", 0);
			instructionsShown = new List<string> (PlayerPrefs.GetString ("Instructions", "").Split (new char[] { ';' }, System.StringSplitOptions.RemoveEmptyEntries));
			PlayerPrefs.SetInt ("Launched", 1);
			PlayerPrefs.Save ();
		}

		public void Save ()
		{
			PlayerPrefs.SetInt ("Language", (int)language);
			PlayerPrefs.SetInt ("KidSafe", kidSafe ? 1 : 0);
			PlayerPrefs.SetInt ("KidSafeMenu", kidSafeMenu ? 1 : 0);
			PlayerPrefs.SetInt ("Voice", voice);
			PlayerPrefs.SetInt ("Blow", blow);
			PlayerPrefs.SetString ("Instructions", string.Join (";", instructionsShown.ToArray ()));
			PlayerPrefs.Save ();
		}

		public bool IsFirstTime ()
		{
			return firstTime;
		}

		public void LoadLanguage ()
		{
			LanguageManager.Load (language);
			languageLoaded = true;
		}

		public bool LanguageLoaded ()
		{
			return languageLoaded;
		}

		public void AddVoice ()
		{
			voice = Mathf.Min (voice + 1, MaxLevel);
		}

		public void SubVoice ()
		{
			voice = Mathf.Max (voice - 1, 0);
		}

		public int GetVoice ()
		{
			return voice;
		}

		public void AddBlow ()
		{
			blow = Mathf.Min (blow + 1, MaxLevel);
		}

		public void SubBlow ()
		{
			blow = Mathf.Max (blow - 1, 0);
		}

		public int GetBlow ()
		{
			return blow;
		}

		public void SetKidSafeStatus (bool enabled)
		{
			kidSafe = enabled;
		}

		public bool IsKidSafeEnabled ()
		{
			return kidSafe;
		}

		public void SetKidSafeMenu (bool allowed)
		{
			kidSafeMenu = allowed;
		}

		public bool IsMenuAllowed ()
		{
			return kidSafeMenu;
		}

		/// <summary>
		/// True the first time for that scene, then false; the next Save keeps it.
		/// </summary>
		public bool ShowInstructions (string scene)
		{
			if (instructionsShown.Contains (scene)) {
				return false;
			}
			instructionsShown.Add (scene);
			return true;
		}
	}
}
