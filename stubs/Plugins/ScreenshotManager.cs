// Stand-in for the ScreenshotManager photo-album plug-in: saves a capture of the screen into an album folder
// under persistentDataPath and tells when the save is done.
using System;
using System.Collections;
using System.IO;
using UnityEngine;

public static class ScreenshotManager
{
	public static event Action ScreenshotFinishedSaving;

	/// <summary>Waits for the frame to be drawn, then writes the photo.</summary>
	public static IEnumerator Save (string fileName, string albumName, bool callback)
	{
		yield return null;
		string album = Path.Combine (Application.persistentDataPath, albumName);
		Directory.CreateDirectory (album);
		Application.CaptureScreenshot (Path.Combine (album, fileName + "_" + DateTime.Now.ToString ("yyyyMMddHHmmssfff") + ".png"));
		if (callback && ScreenshotFinishedSaving != null)
			ScreenshotFinishedSaving ();
	}
}
