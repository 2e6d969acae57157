/*
 * Tests navigation and menu widgets: push and pop buttons, the option wheel and its spin, pagers,
 * scene start-up configuration and the exit button. Each test builds them on fresh objects, feeds
 * presses, moves and releases to their gestures and steps time in 0.05-second frames. Is reads
 * Application.loadedLevelName to see where NavigationController went, and Played counts one-shot
 * sounds. PushScene and OptionButton helpers always start from the Menu level.
 */
using UnityEngine;
using Moon.Core;
using Moon.Gui;
using TouchScript.Gestures;
using Xunit;

public class NavigationTests : Scene
{
	/// <summary>
	/// Puts the camera at z = -10 so that objects at z = 0 are in front of it; orthographicSize is
	/// half the view height in world units.
	/// </summary>
	static Camera Cam (float size)
	{
		Camera c = Make<Camera> ();
		c.orthographicSize = size;
		c.transform.position = new Vector3 (0, 0, -10);
		return c;
	}

	static GameObject Obj (bool on)
	{
		GameObject go = new GameObject ("o");
		go.SetActive (on);
		return go;
	}

	/// <summary>
	/// Presses at (x, 300), then moves dx further on each of the given number of moves with one
	/// frame after each, then releases; Drag(g, 600, -80, 3) ends at x 360.
	/// </summary>
	static void Drag (Gesture g, float x, float dx, int moves)
	{
		g.Press (new Vector2 (x, 300));
		for (int i = 1; i <= moves; i++) {
			g.Move (new Vector2 (x + dx * i, 300));
			Play (0.05f);
		}
		g.Release ();
	}

	static void Is (string level)
	{
		Assert.Equal (level, Application.loadedLevelName);
	}

	/// <summary>
	/// The two timeEnable lights and the timeMarker start inactive, and the 0.1-second step (two
	/// frames) lets the component start before the test acts.
	/// </summary>
	static PushScene Push (float time)
	{
		Application.LoadLevel ("Menu");
		PushScene p = Make<PushScene> ();
		p.scene = "Settings";
		p.specialScene = "Secret";
		p.timeToPush = time;
		p.timeEnable = new[] { Obj (false), Obj (false) };
		p.timeMarker = Obj (false);
		Play (0.1f);
		return p;
	}

	[Fact]
	public void PushSceneTap ()
	{
		Tap (Push (0));
		Is ("Settings");
		Assert.Equal (1, Played ("Button"));
		NavigationController.Instance.Pop ();
		Is ("Menu");
	}

	[Fact]
	public void PushSceneHoldLightsAndPushesOnceEarlyReleaseGoesSpecial ()
	{
		// With a 3.5 s hold the first light is on at 1.2 s, the second at 2.2 s and the marker at
		// 3.2 s, still on Menu; Settings loads by 3.6 s and all lights turn off.
		PushScene p = Push (3.5f);
		GameObject[] e = p.timeEnable;
		TapGesture t = p.GetComponent<TapGesture> ();
		t.Press (Vector2.zero);
		Play (1.2f);
		Assert.True (e [0].activeSelf && !e [1].activeSelf);
		Play (1f);
		Assert.True (e [1].activeSelf);
		Play (1f);
		Assert.True (p.timeMarker.activeSelf);
		Is ("Menu");
		Play (0.4f);
		Is ("Settings");
		Assert.False (e [0].activeSelf || e [1].activeSelf || p.timeMarker.activeSelf);
		t.Release ();
		Play (1f);
		// Releasing after the push does not push again.
		Is ("Settings");

		p = Push (3.5f);
		t = p.GetComponent<TapGesture> ();
		t.Press (Vector2.zero);
		Play (1.2f);
		// Releasing at 1.2 s, before the hold time, goes to the special scene and turns the lights
		// off.
		t.Release ();
		Is ("Secret");
		Assert.False (p.timeEnable [0].activeSelf);

		Environment.Instance.SetKidSafeStatus (true);
		Tap (Push (3.5f));
		Play (4f);
		Is ("Menu");
		// With kid-safe on, a tap and four seconds stay on Menu; the whole test has played
		// "Button" twice.
		Assert.Equal (2, Played ("Button"));
	}

	[Fact]
	public void PopSceneTap ()
	{
		Application.LoadLevel ("Menu");
		NavigationController.Instance.Push ("Credits");
		PopScene p = Make<PopScene> ();
		Play (0.1f);
		Tap (p);
		Is ("Menu");
		Assert.Equal (1, Played ("Button"));
		// The press shrinks the button to 0.9, and it is back to 1 within 0.2 s.
		Assert.Equal (0.9f, p.transform.localScale.x, 3);
		Play (0.2f);
		Assert.Equal (1f, p.transform.localScale.x, 3);
	}

	static OptionButton Option (float angle, bool instructions)
	{
		Application.LoadLevel ("Menu");
		Cam (5);
		Spin s = Make<Spin> ();
		s.transform.eulerAngles = new Vector3 (0, angle, 0);
		OptionButton b = Make<OptionButton> ();
		b.optionDelegate = s.gameObject;
		// Six scenes over 360 degrees make 60-degree segments: 60 picks "B" (index 1), and 120 or
		// 125 picks "Game02" (index 2).
		b.scenes = new[] { "A", "B", "Game02", "D", "E", "F" };
		b.instructions = instructions;
		Play (0.1f);
		return b;
	}

	[Fact]
	public void OptionButtonPicksSegmentOfWheel ()
	{
		Tap (Option (125, false));
		Is ("Game02");
		Assert.Equal (1, Played ("Button"));
	}

	[Fact]
	public void OptionButtonAreaFlashesAndWaitsASecond ()
	{
		OptionButton b = Option (60, false);
		b.area = Obj (true);
		b.area.transform.position = new Vector3 (4, 2, 0);
		b.area.transform.localScale = new Vector3 (2, 2, 1);
		b.flash = Obj (false);
		Play (0.1f);
		// The tap at the screen centre is outside the area at (4, 2), so no "Confirm" follows
		// within 1.1 s.
		Tap (b);
		Play (1.1f);
		Assert.Equal (0, Played ("Confirm"));
		TapGesture t = b.GetComponent<TapGesture> ();
		Vector2 inside = Camera.main.WorldToScreenPoint (new Vector3 (4.5f, 2.5f, 0));
		int blinks = 0;
		bool on = false;
		// Presses inside the area at frames 0, 9 and 18 and counts flash changes. The move to "B"
		// comes 1.1 s after the first press, so the later presses neither restart the wait nor
		// play "Confirm" again.
		for (int i = 0; i < 20; i++) {
			if (i % 9 == 0) {
				t.Press (inside);
				t.Release ();
			}
			if (b.flash.activeSelf != on) {
				blinks++;
				on = !on;
			}
			Play (0.05f);
		}
		Assert.InRange (blinks, 4, 5);
		Is ("Menu");
		Play (0.1f);
		Is ("B");
		Assert.Equal (1, Played ("Confirm"));
	}

	[Fact]
	public void OptionButtonShowsInstructionsOnFirstEntryOnly ()
	{
		// The first entry goes to "Game02Instructions", and popping it lands on Game02; the second
		// entry skips the instructions.
		Tap (Option (120, true));
		Is ("Game02Instructions");
		NavigationController.Instance.Pop ();
		Is ("Game02");
		NavigationController.Instance.Pop ();
		Is ("Menu");
		Tap (Option (120, true));
		Is ("Game02");
	}

	[Fact]
	public void SpinTurnsCoastsAndSnapsWithClicks ()
	{
		Cam (5);
		Spin s = Make<Spin> ();
		s.sound = true;
		Play (0.1f);
		Drag (s.GetComponent<PanGesture> (), 600, -80, 3);
		// A 240-pixel drag to the left turns the wheel to between 1 and 179 degrees.
		Assert.InRange (s.transform.eulerAngles.y, 1, 179);
		int changes = 0, seg = s.GetOption (), clicks = Played ("Roulette");
		for (int i = 0; i < 160; i++) {
			Play (0.05f);
			if (s.GetOption () != seg) {
				changes++;
				seg = s.GetOption ();
			}
		}
		float y = s.transform.eulerAngles.y;
		// Mathf.Repeat(y + 1, 60) - 1 maps angles near a multiple of 60 to near 0, so 119.99 gives
		// -0.01 and 120.01 gives 0.01.
		Assert.Equal (0f, Mathf.Repeat (y + 1, 60) - 1, 2);
		Assert.True (y > 60 && changes > 1 && clicks > 0);
		// Each segment change while coasting plays exactly one "Roulette" click.
		Assert.Equal (changes, Played ("Roulette") - clicks);
	}

	[Fact]
	public void SpinSnapsToNearestAndRouletteTurnsBackOnRight ()
	{
		Cam (5);
		Spin s = Make<Spin> ();
		s.transform.eulerAngles = new Vector3 (0, 100, 0);
		Play (0.1f);
		Drag (s.GetComponent<PanGesture> (), 600, 0, 1);
		Play (3f);
		// A drag with no movement from 100 degrees snaps to the nearest multiple of 60, which is
		// 120.
		Assert.Equal (120f, s.transform.eulerAngles.y, 2);
		s.axis = AroundAxis.AxisZ;
		s.roulette = true;
		// In roulette mode about z, the same upward move turns one way at x 1000 and by the same
		// amount the other way at x 200.
		float right = Turn (s, 1000);
		Assert.True (right < -1);
		Assert.Equal (-right, Turn (s, 200), 3);
	}

	static float Turn (Spin s, float x)
	{
		PanGesture p = s.GetComponent<PanGesture> ();
		p.Press (new Vector2 (x, 300));
		p.Move (new Vector2 (x, 310));
		float z = s.transform.eulerAngles.z;
		Play (0.05f);
		// Wraps the one-frame z change into [-180, 180); going from 350 to 10 gives Repeat(-160,
		// 360) - 180 = 20.
		return Mathf.Repeat (s.transform.eulerAngles.z - z + 180, 360) - 180;
	}

	[Fact]
	public void PagerTapsAdvanceThenShowsEndAndPops ()
	{
		Application.LoadLevel ("Menu");
		NavigationController.Instance.Push ("Story");
		Pager p = Make<Pager> ();
		Transform t = Obj (true).transform;
		t.localScale = new Vector3 (3, 1, 1);
		Region r = Make<Region> ();
		r.relativeHAlign = 0;
		p.target = t.gameObject;
		p.progress = r.gameObject;
		p.pageNumber = 2;
		p.enableAtEnd = new[] { Obj (false) };
		Play (0.1f);
		Tap (p);
		Play (3f);
		// One tap and 3 s move the target of width 3 to x -3 and the progress alignment to 0.5.
		Assert.Equal (-3f, t.position.x, 2);
		Assert.Equal (0.5f, r.relativeHAlign, 2);
		Tap (p);
		Tap (p);
		Play (0.45f);
		// After two more taps the end object appears between 0.45 and 0.55 s later, and the pop to
		// Menu comes between 2.45 and 2.55 s.
		Assert.False (p.enableAtEnd [0].activeSelf);
		Play (0.1f);
		Assert.True (p.enableAtEnd [0].activeSelf);
		Play (1.9f);
		Is ("Story");
		Assert.Equal (-6f, t.position.x, 1);
		Assert.Equal (1f, r.relativeHAlign, 1);
		Play (0.1f);
		Is ("Menu");
	}

	[Fact]
	public void PagesPanSettlesOnNearestPage ()
	{
		// With orthographicSize 0.5 the view is one unit high and c.aspect units wide, which is
		// one page width.
		Camera c = Cam (0.5f);
		Pages p = c.gameObject.AddComponent<Pages> ();
		Transform t = Obj (true).transform;
		GameObject[] o = { Obj (true), Obj (true), Obj (true) };
		p.target = t.gameObject;
		p.pageNumber = 3;
		p.pageObjects = o;
		Play (0.1f);
		// At the start only the first page object is active.
		Assert.True (o [0].activeSelf && !o [1].activeSelf);
		Drag (p.GetComponent<PanGesture> (), 1000, -80, 10);
		Play (8f);
		Assert.Equal (-c.aspect, t.position.x, 3);
		Assert.True (o [1].activeSelf && !o [0].activeSelf && !o [2].activeSelf);
		// A 100-pixel drag to the right is too short to change page, so the view settles back on
		// page two.
		Drag (p.GetComponent<PanGesture> (), 600, 20, 5);
		Play (8f);
		Assert.Equal (-c.aspect, t.position.x, 3);
	}

	static SceneConfig Config ()
	{
		SceneConfig s = Make<SceneConfig> ();
		s.activateOnStart = new[] { Obj (false) };
		s.deactivateOnStart = new[] { Obj (true) };
		s.kidSafeDisable = new[] { Obj (false) };
		s.kidSafeEnable = new[] { Obj (true) };
		s.disableMenu = Obj (false);
		// Three frames let SceneConfig apply its start-up lists.
		Play (0.15f);
		return s;
	}

	static void Back (string level)
	{
		// Queues an Escape key press for the next frame, then checks the level.
		Input.keysDown.Add (KeyCode.Escape);
		Play (0.05f);
		Is (level);
	}

	[Fact]
	public void SceneConfigStartsSceneAndLoadsSettings ()
	{
		PlayerPrefs.SetInt ("Language", (int)Language.Spanish);
		SceneConfig s = Config ();
		Assert.True (s.activateOnStart [0].activeSelf && !s.deactivateOnStart [0].activeSelf);
		Assert.True (s.kidSafeDisable [0].activeSelf && !s.kidSafeEnable [0].activeSelf && s.disableMenu.activeSelf);
		Assert.Equal ("Rojo", LanguageManager.GetText ("Red"));
		// Start-up draws a partly transparent overlay that is gone after 0.5 s.
		Assert.InRange (GUI.drawn [0].color.a, 0.01f, 0.99f);
		Play (0.5f);
		Assert.Empty (GUI.drawn);
	}

	[Fact]
	public void SceneConfigKidSafeAndBackButton ()
	{
		PlayerPrefs.SetInt ("KidSafe", 1);
		Application.LoadLevel ("Menu");
		NavigationController.Instance.Push ("Options");
		SceneConfig s = Config ();
		Assert.True (!s.kidSafeDisable [0].activeSelf && s.kidSafeEnable [0].activeSelf && !s.disableMenu.activeSelf);
		// Back stays on Options off Android, and on Android too while the kid-safe menu is not
		// set.
		Back ("Options");
		Application.platform = RuntimePlatform.Android;
		Back ("Options");

		Environment.Instance.SetKidSafeMenu (true);
		Application.LoadLevel ("Options");
		// With the kid-safe menu set, the menu object is active and Back goes to Menu.
		Assert.True (Config ().disableMenu.activeSelf);
		Back ("Menu");

		Environment.Instance.SetKidSafeStatus (false);
		NavigationController.Instance.Push ("Options");
		Config ().allowBackButton = false;
		// With allowBackButton false, Back does nothing; a fresh config goes back again, and
		// "Button" has played twice in total.
		Back ("Options");
		Application.LoadLevel ("Options");
		Config ();
		Back ("Menu");
		Assert.Equal (2, Played ("Button"));
	}

	[Fact]
	public void ExitAppOnlyOnAndroidQuitsOnce ()
	{
		ExitApp x = Make<ExitApp> ();
		Play (0.05f);
		// Off Android the exit button destroys itself within a frame.
		Assert.False (x.gameObject);
		Application.platform = RuntimePlatform.Android;
		x = Make<ExitApp> ();
		Play (0.05f);
		Tap (x);
		Tap (x);
		Assert.Equal (0.9f, x.transform.localScale.x, 3);
		Play (0.95f);
		Assert.False (Application.quitRequested);
		Play (0.1f);
		// On Android two taps give one press (scale 0.9) and one sound; the quit request comes
		// between 0.95 and 1.05 s later, and the object is still alive.
		Assert.True (Application.quitRequested && x.gameObject);
		Assert.Equal (1, Played ("Button"));
	}
}
