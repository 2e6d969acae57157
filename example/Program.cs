// The start: as Unity's player would, it loads the first scene, whose object carries Moon.Gui.Run, plays
// frames until the level changes and prints the level reached.
using System;
using System.IO;
using UnityEngine;

static class Program
{
	static void Main ()
	{
		Application.persistentDataPath = Path.Combine (AppContext.BaseDirectory, "PersistentData");
		Application.LoadLevel ("Run");
		new GameObject ("Run", typeof (Moon.Gui.Run));
		while (Application.loadedLevelName == "Run")
			Host.Frame (1f / 30f);
		Console.WriteLine (Application.loadedLevelName);
	}
}
