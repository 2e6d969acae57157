// Each test is a fresh run of the program in a settings folder of its own; the engine stand-in is one
// program-wide state, so tests run one at a time.
using System;
using System.IO;
using UnityEngine;
using TouchScript.Gestures;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

public abstract class Scene : IDisposable
{
	protected Scene ()
	{
		Host.Reset ();
		Application.persistentDataPath = Path.Combine (Path.GetTempPath (), "game-tests-" + Guid.NewGuid ());
	}

	/// <summary>The loaded texts are the game's own static state, which Host.Reset leaves: English goes back.</summary>
	public void Dispose ()
	{
		Moon.Core.LanguageManager.Load (Language.English);
		Host.Reset ();
		if (Directory.Exists (Application.persistentDataPath))
			Directory.Delete (Application.persistentDataPath, true);
	}

	/// <summary>A restart of the program on the same stored files.</summary>
	protected static void Restart ()
	{
		string data = Application.persistentDataPath;
		Host.Reset ();
		Application.persistentDataPath = data;
	}

	protected static void Play (float seconds)
	{
		for (float t = 0f; t < seconds - 0.001f; t += 0.05f)
			Host.Frame (0.05f);
	}

	protected static T Make<T> (string name = null) where T : Component
	{
		return new GameObject (name ?? typeof (T).Name, typeof (T)).GetComponent<T> ();
	}

	protected static void Tap (Component target)
	{
		TapGesture tap = target.GetComponent<TapGesture> ();
		tap.Press (new Vector2 (Screen.width / 2, Screen.height / 2));
		tap.Release ();
	}

	protected static int Played (string sound)
	{
		return SoundManager.Source.oneShots.FindAll (c => c.name == sound).Count;
	}
}
