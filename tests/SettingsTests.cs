/*
 * Tests the settings screens and their persistence: language choice, the kid-safe ring gesture and
 * button, the menu permission toggle, microphone level buttons with their meter, the parental gate
 * in front of links, and values coming back after a restart. The constructor makes the camera that
 * labels draw through and loads the stored language. Reload restarts on the same files and calls
 * Analize, so asserting on it checks what was saved. P and Arc turn degrees on a 100-pixel circle
 * around the screen centre into gesture moves.
 */
using System;
using System.Linq;
using UnityEngine;
using TouchScript.Gestures;
using Moon.Core;
using Moon.Game;
using Moon.Gui;
using Game;
using Xunit;
using Env = Moon.Core.Environment;

public class SettingsTests : Scene
{
	/// <summary>
	/// The GUI camera handed to every label and lock this class builds; it is replaced after a
	/// Restart.
	/// </summary>
	Camera cam;
	/// <summary>
	/// Filled by Gate, where entry i answers colour index i.
	/// </summary>
	ParentalGateOption[] opts = new ParentalGateOption[6];

	public SettingsTests ()
	{
		cam = Make<Camera> ();
		Env.Instance.LoadLanguage ();
	}

	[Fact]
	public void LanguageTapShowsItsTargetAndItsTexts ()
	{
		LanguageShowHide en = Lang (Language.English), fr = Lang (Language.French);
		Label ("Block");
		Label ("Nokey");
		Play (0.05f);
		Assert.True (en.target.activeSelf && !fr.target.activeSelf);
		Tap (fr);
		Play (0.05f);
		Assert.True (!en.target.activeSelf && fr.target.activeSelf);
		// "Block" is drawn in French as "Bloquer", and a key with no translation, "Nokey", is
		// drawn as it is.
		Assert.True (Shown ("Bloquer") && Shown ("Nokey"));
		Assert.Equal (1, Played ("Button"));
		Assert.Equal (Language.French, Reload ().language);
	}

	[Fact]
	public void KidSafeThreeCirclesToggleSaveAndPop ()
	{
		NavigationController.Instance.Prepare ("Menu");
		KidSafe k = Lock ();
		TextLabel n = k.display.GetComponent<TextLabel> ();
		TapGesture g = k.GetComponent<TapGesture> ();
		Play (0.05f);
		Assert.Same (k.off, k.GetComponent<MeshRenderer> ().material);
		// Each pass of the loop drags one full turn of decreasing degrees (0 to -360, then -360 to
		// -720 and so on), and the counter shows 1, 2, 3.
		g.Press (P (0, 100));
		for (int i = 1; i <= 3; i++) {
			Arc (g, 360 - 360 * i, -360 * i);
			Assert.Equal (i.ToString (), n.Text);
		}
		g.Release ();
		Play (0.9f);
		Assert.Same (k.on, k.GetComponent<MeshRenderer> ().material);
		// Kid-safe turns on within 0.9 s, while the pop to Menu comes only in the next 0.15 s.
		Assert.Equal ("", Application.loadedLevelName);
		Play (0.15f);
		Assert.Equal ("Menu", Application.loadedLevelName);
		Assert.True (Reload ().IsKidSafeEnabled ());
	}

	[Fact]
	public void KidSafeCountsOnlyOneWayInTheRingAndTogglesOnce ()
	{
		KidSafe k = Lock ();
		TextLabel n = k.display.GetComponent<TextLabel> ();
		TapGesture g = k.GetComponent<TapGesture> ();
		Play (0.05f);
		g.Press (P (0, 100));
		// Moving out to radius 145 and going round still counts one turn; moving further out to
		// 160 and going round adds nothing.
		g.Move (P (-20, 145));
		Arc (g, -20, -400);
		Assert.Equal ("1", n.Text);
		g.Move (P (-420, 160));
		Arc (g, -420, -1080);
		Assert.Equal ("1", n.Text);
		g.Release ();
		g.Press (P (0, 100));
		// A turn at radius 45, inside the ring, counts nothing.
		g.Move (P (-20, 45));
		Arc (g, -20, -380);
		Assert.Equal ("0", n.Text);
		g.Release ();
		g.Press (P (0, 100));
		// Reversing partway through, from -200 back to -100, leaves the count at 0 even after ten
		// more turns.
		Arc (g, 0, -200);
		Arc (g, -200, -100);
		Arc (g, -100, -1100);
		Assert.Equal ("0", n.Text);
		g.Release ();
		g.Press (P (0, 100));
		// Two full turns and a release do not enable kid-safe, while one stroke just past six
		// turns (-2180 degrees) does.
		Arc (g, 0, -720);
		g.Release ();
		Assert.Equal ("0", n.Text);
		Assert.False (Env.Instance.IsKidSafeEnabled ());
		g.Press (P (0, 100));
		Arc (g, 0, -2180);
		g.Release ();
		Assert.True (Env.Instance.IsKidSafeEnabled ());
	}

	[Fact]
	public void KidSafeButtonTogglesOnceHidesLabelAndPops ()
	{
		NavigationController.Instance.Prepare ("Menu");
		KidSafeButton b = Button ();
		Play (0.05f);
		Assert.True (Shown ("Block"));
		Tap (b);
		// A double tap toggles only once; the label is no longer drawn, and "Roulette" plays once.
		Tap (b);
		Play (0.9f);
		Assert.True (Env.Instance.IsKidSafeEnabled ());
		Assert.Same (b.on, b.GetComponent<MeshRenderer> ().material);
		Assert.Empty (GUI.drawn);
		Assert.Equal (1, Played ("Roulette"));
		Play (0.15f);
		Assert.Equal ("Menu", Application.loadedLevelName);
		Assert.True (Reload ().IsKidSafeEnabled ());
	}

	[Fact]
	public void AllowMenuTapFlipsAndSaves ()
	{
		AllowMenu a = Allow ();
		Play (0.05f);
		Assert.True (!a.allowOn.activeSelf && a.allowOff.activeSelf);
		Tap (a);
		Assert.True (a.allowOn.activeSelf && !a.allowOff.activeSelf);
		Assert.Equal (1, Played ("Button"));
		Assert.True (Reload ().IsMenuAllowed ());
	}

	[Fact]
	public void MicroButtonsStepLevelsInRangeAndMeterAndThresholdsFollow ()
	{
		AdjustMicro va = Micro (true, false), vs = Micro (true, true), ba = Micro (false, false), bs = Micro (false, true);
		BlowMeter m = Make<BlowMeter> ();
		m.values = new GameObject[4];
		for (int i = 0; i < 4; i++)
			m.values[i] = new GameObject ();
		Play (0.05f);
		// The meter lights level + 1 entries, so "1000" means blow level 0.
		Assert.Equal ("1000", Lit (m));
		Tap (ba); Tap (ba); Tap (ba);
		Play (0.05f);
		// Three increments light only three entries, so the level stops at 2; one decrement brings
		// it to 1.
		Assert.Equal ("1110", Lit (m));
		Tap (bs);
		Play (0.05f);
		Assert.Equal ("1100", Lit (m));
		// A decrement at voice level 0 changes nothing, and three increments stop at 2.
		Tap (vs); Tap (va); Tap (va); Tap (va);
		Env e = Reload ();
		Assert.True (e.GetVoice () == 2 && e.GetBlow () == 1);
		Microphone.input = t => 0.025f;
		MicrophoneInput mi = Make<MicrophoneInput> ();
		mi.repeatMode = true;
		Play (0.15f);
		// At blow level 1 with a constant 0.025 input, blowThreshold becomes 1.025, and voice
		// level 2 lets that input start a recording.
		Assert.Equal (1.025f, mi.blowThreshold, 4);
		Assert.True (mi.isRecording);
	}

	[Fact]
	public void GatePassedOpensTheUrlOnceAndCloses ()
	{
		ParentalGate g = Gate ();
		UrlTap u = Link (g);
		Play (0.05f);
		Assert.True (Shown ("More") && !Shown ("Red"));
		Tap (u);
		Play (0.05f);
		// The tap hides the link text and its hide object while the gate is up.
		Assert.True (!Shown ("More") && !u.hide[0].activeSelf);
		int a, b;
		Painted (g, out a, out b);
		Tap (opts[a]);
		Tap (opts[b]);
		Play (0.1f);
		// Tapping the two asked colours in order opens the URL exactly once and restores the link.
		Assert.Single (Application.openedUrls, "http://a");
		Assert.True (!g.gameObject.activeSelf && Shown ("More") && u.hide[0].activeSelf);
	}

	[Fact]
	public void GateFailsOnAnyWrongTapAndNoGateOnlyPresses ()
	{
		ParentalGate g = Gate ();
		UrlTap u = Link (g);
		Play (0.05f);
		for (int i = 0; i < 3; i++) {
			Tap (u);
			Play (0.05f);
			int a, b;
			Painted (g, out a, out b);
			// c is the first option that was not asked for; the three rounds tap c, then b before
			// a, then a followed by c, and each one closes the gate without opening anything.
			int c = Enumerable.Range (0, 6).First (x => x != a && x != b);
			Tap (opts[new[] { c, b, a }[i]]);
			if (i == 2)
				Tap (opts[c]);
			Play (0.05f);
			Assert.True (!g.gameObject.activeSelf && Shown ("More") && u.hide[0].activeSelf);
		}
		UrlTap n = Link (null);
		Play (0.05f);
		Tap (n);
		Play (0.05f);
		// Without a gate the tap only shrinks the label to 0.9 and opens no URL.
		Assert.Equal (0.9f, n.GetComponent<TextLabel> ().relativeScale, 3);
		Assert.Empty (Application.openedUrls);
	}

	[Fact]
	public void SettingsComeBackAfterARestart ()
	{
		Env e = Env.Instance;
		e.language = Language.Italian;
		e.SetKidSafeStatus (true);
		e.SetKidSafeMenu (true);
		e.AddVoice ();
		e.AddBlow ();
		e.AddBlow ();
		// Instructions for "Bubbles" are shown once and not after the restart, while "Moogy" is
		// still pending.
		Assert.True (e.ShowInstructions ("Bubbles"));
		e.Save ();
		Restart ();
		Make<Run> ();
		cam = Make<Camera> ();
		KidSafeButton b = Button ();
		KidSafe k = Lock ();
		AllowMenu a = Allow ();
		Play (0.05f);
		e = Env.Instance;
		Assert.True (e.language == Language.Italian && e.IsKidSafeEnabled () && e.IsMenuAllowed ());
		Assert.True (e.GetVoice () == 1 && e.GetBlow () == 2);
		Assert.True (!e.ShowInstructions ("Bubbles") && e.ShowInstructions ("Moogy"));
		// The kid-safe button label is drawn in Italian as "Sblocca".
		Assert.True (Shown ("Sblocca") && a.allowOn.activeSelf);
		Assert.Same (k.on, k.GetComponent<MeshRenderer> ().material);
	}

	static Env Reload ()
	{
		Restart ();
		Env.Instance.Analize ();
		return Env.Instance;
	}

	static bool Shown (string text)
	{
		return GUI.drawn.Exists (d => d.text == text);
	}

	static string Lit (BlowMeter m)
	{
		return string.Concat (m.values.Select (v => v.activeSelf ? 1 : 0));
	}

	static Vector2 P (float deg, float r)
	{
		double a = deg * Math.PI / 180;
		// Degrees grow from the +x axis; P(90, 100) is 100 pixels above the screen centre.
		return new Vector2 (Screen.width / 2 + r * (float)Math.Cos (a), Screen.height / 2 + r * (float)Math.Sin (a));
	}

	static void Arc (TapGesture g, int from, int to)
	{
		// Moves in 20-degree steps from just past from up to to; Arc(g, 0, -60) moves to -20, -40
		// and -60, and from itself is not revisited.
		int s = to > from ? 20 : -20;
		for (int d = from + s; d != to + s; d += s)
			g.Move (P (d, 100));
	}

	TextLabel Label (string key, Transform parent = null)
	{
		TextLabel t = Make<TextLabel> ();
		t.Text = key;
		t.GuiCamera = cam;
		t.transform.parent = parent;
		return t;
	}

	LanguageShowHide Lang (Language l)
	{
		LanguageShowHide s = Make<LanguageShowHide> ();
		s.lang = l;
		s.target = new GameObject ();
		return s;
	}

	KidSafe Lock ()
	{
		KidSafe k = Make<KidSafe> ();
		k.gameObject.AddComponent<MeshRenderer> ();
		k.guiCamera = cam;
		k.display = Label ("").gameObject;
		k.on = new Material ();
		k.off = new Material ();
		return k;
	}

	KidSafeButton Button ()
	{
		KidSafeButton b = Make<KidSafeButton> ();
		b.gameObject.AddComponent<MeshRenderer> ();
		b.text = Label ("");
		b.on = new Material ();
		b.off = new Material ();
		return b;
	}

	static AllowMenu Allow ()
	{
		AllowMenu a = Make<AllowMenu> ();
		a.allowOn = new GameObject ();
		a.allowOff = new GameObject ();
		return a;
	}

	static AdjustMicro Micro (bool voice, bool sub)
	{
		AdjustMicro m = Make<AdjustMicro> ();
		m.voice = voice;
		m.sub = sub;
		return m;
	}

	ParentalGate Gate ()
	{
		ParentalGate g = Make<ParentalGate> ();
		g.firstColor = Label ("", g.transform);
		g.secondColor = Label ("", g.transform);
		g.colorNames = new[] { "Red", "Green", "Blue", "Yellow", "Orange", "Purple" };
		g.colors = new Color[6];
		for (int i = 0; i < 6; i++) {
			// The six colours differ only in red, from 0 to 1 in steps of 0.2.
			g.colors[i] = new Color (i / 5f, 0f, 0f);
			opts[i] = Make<ParentalGateOption> ();
			opts[i].gate = g;
			opts[i].color = i;
			opts[i].transform.parent = g.transform;
		}
		// The gate starts hidden until a link tap opens it.
		g.gameObject.SetActive (false);
		return g;
	}

	UrlTap Link (ParentalGate g)
	{
		UrlTap u = Label ("More").gameObject.AddComponent<UrlTap> ();
		u.url = "http://a";
		// Unity's bool test on the gate keeps a missing gate as null, which gives a link with no
		// gate.
		u.parentalGate = g ? g.gameObject : null;
		u.hide = new[] { new GameObject () };
		return u;
	}

	static void Painted (ParentalGate g, out int a, out int b)
	{
		// Takes the asked colour indices from the texts of the two labels; both must be distinct
		// and drawn, and each label must be coloured differently from the colour it names.
		a = Array.IndexOf (g.colorNames, g.firstColor.Text);
		b = Array.IndexOf (g.colorNames, g.secondColor.Text);
		Assert.True (a >= 0 && b >= 0 && a != b && Shown (g.colorNames[a]) && Shown (g.colorNames[b]));
		Assert.NotEqual (g.colors[a], g.firstColor.TextColor);
		Assert.NotEqual (g.colors[b], g.secondColor.TextColor);
	}
}
