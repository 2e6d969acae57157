/*
 * Drives microphone-driven game components through simulated frames and checks their results: blow
 * counting, record-and-playback, bubbles, blow-driven switches, end-of-game navigation, a
 * touch-driven character and mode switches. Each test builds objects with Make and sets
 * Microphone.input to a function of time in seconds. It then advances time with Play, Until or
 * Host.Frame in 0.05-second frames and asserts on state. The stored "Interaction" flag and the
 * Environment levels are shared settings; Restart keeps them on disk between runs.
 */
using System;
using System.Reflection;
using UnityEngine;
using TouchScript.Gestures;
using Moon.Core;
using Environment = Moon.Core.Environment;
using Moon.Gui;
using Game;
using Obj = UnityEngine.Object;
using Xunit;

public class MicrophoneTests : Scene
{
	/// <summary>
	/// Returns +1 or -1 by the sign of a sine at 6000 radians per second, so every sample has full
	/// magnitude and the sign flips about every half millisecond.
	/// </summary>
	static float Loud (float t) { return Math.Sin (t * 6000) > 0 ? 1f : -1f; }

	/// <summary>
	/// The returned source gives level a strictly between from and to, and 0 elsewhere;
	/// Speech(0.5f, 1.5f, 1f) gives 1 at t = 1 and 0 at exactly t = 0.5.
	/// </summary>
	static Func<float, float> Speech (float from, float to, float a = 0.5f)
	{
		return t => t > from && t < to ? a : 0f;
	}

	static MicrophoneInput Mic (bool repeat = false, float pitch = 1f)
	{
		MicrophoneInput m = Make<MicrophoneInput> ();
		m.repeatMode = repeat;
		m.playbackPitch = pitch;
		return m;
	}

	/// <summary>
	/// With an argument, stores it under "Interaction" before reading it back; with no argument,
	/// only reads. The result is always the stored value.
	/// </summary>
	static bool Touch (bool? on = null)
	{
		if (on != null)
			PersistentData.Instance.SetBool ("Interaction", on.Value);
		return PersistentData.Instance.GetBool ("Interaction");
	}

	/// <summary>
	/// Steps 0.05-second frames until done holds, for at most 400 frames (20 simulated seconds),
	/// then asserts it, so a condition that is never reached fails instead of looping.
	/// </summary>
	static void Until (Func<bool> done)
	{
		for (int i = 0; i < 400 && !done (); i++)
			Host.Frame (0.05f);
		Assert.True (done ());
	}

	/// <summary>
	/// The PingPongCamera gets two fresh objects as back1 and back2 and is returned through bg; the
	/// Animator sits on a separate object.
	/// </summary>
	static Animator Anim (out PingPongCamera bg)
	{
		bg = Make<PingPongCamera> ();
		bg.back1 = new GameObject ("B1");
		bg.back2 = new GameObject ("B2");
		return Make<Animator> ();
	}

	static Bubble[] Bubbles ()
	{
		return (Bubble[])Obj.FindObjectsOfType (typeof (Bubble));
	}

	[Fact]
	public void BlowCountsLoudFramesInARow ()
	{
		MicrophoneInput m = Mic ();
		// Runs one frame on a worker thread with a five-second limit, so a frame that hangs fails
		// here and does not stall the run.
		Assert.True (System.Threading.Tasks.Task.Run (() => Host.Frame (0.05f)).Wait (5000));
		Assert.False (m.GetComponent<AudioSource> ().isPlaying);
		Play (3);
		Assert.True (m.GetComponent<AudioSource> ().isPlaying);
		Assert.Equal (0, m.GetBlow ());
		Microphone.input = Loud;
		Until (() => m.GetBlow () == 1);
		Play (0.5f);
		// Play(0.5f) is ten frames, so going from 1 to 11 means the count grows by one for each
		// loud frame in a row.
		Assert.Equal (11, m.GetBlow ());
		Microphone.input = null;
		Play (2);
		// Two seconds of silence bring the count back to zero.
		Assert.Equal (0, m.GetBlow ());
	}

	[Fact]
	public void BlowNeedsLongLoudSoundOrHigherLevel ()
	{
		Func<float, float> soft = t => 0.4f * (float)Math.Sin (t * 6000);
		MicrophoneInput m = Mic ();
		// A one-second burst at full level followed by a 0.4 sine is not enough for a blow at the
		// default level.
		Microphone.input = Speech (0.5f, 1.5f, 1f);
		Play (3);
		Assert.Equal (0, m.GetBlow ());
		Microphone.input = soft;
		Play (6);
		Assert.Equal (0, m.GetBlow ());
		// Restart keeps the stored files; two AddBlow calls raise the stored blow level, and a
		// fresh input then counts the same soft sine as blowing.
		Restart ();
		Environment.Instance.AddBlow ();
		Environment.Instance.AddBlow ();
		m = Mic ();
		Microphone.input = soft;
		Play (6);
		Assert.True (m.GetBlow () > 0);
	}

	[Fact]
	public void RepeatRecordsThenPlaysBackAtPitch ()
	{
		MicrophoneInput m = Mic (true, 2f);
		AudioSource src = m.GetComponent<AudioSource> ();
		// The speech starts at 2.5 s and never stops within the test.
		Microphone.input = Speech (2.5f, 99f);
		Until (() => m.isRecording);
		float start = Time.time;
		Play (1.4f);
		// Recording is still on 1.4 s after it starts and off by 1.6 s, although the speech goes
		// on.
		Assert.True (m.isRecording);
		Play (0.2f);
		Assert.False (m.isRecording || m.isPlaying);
		Until (() => m.isPlaying);
		// Playback begins about three seconds after recording started, at a clip position between
		// 2.4 and 2.5 s.
		Assert.InRange (Time.time - start, 2.95f, 3.05f);
		Assert.InRange (src.time, 2.4f, 2.5f);
		Assert.Equal (2f, src.pitch);
		float[] said = new float[10];
		// At 44100 samples per second, a clip time of 2.45 s gives sample 108045; the ten samples
		// read from 500 past that must all be non-zero.
		src.clip.GetData (said, (int)(src.time * 44100) + 500);
		Assert.DoesNotContain (0f, said);
		Play (1.4f);
		Assert.True (m.isPlaying && src.isPlaying);
		Play (0.1f);
		Assert.False (m.isPlaying || src.isPlaying);
		// Reads the private audioClip field by reflection; no sample in it may equal the 0.5 input
		// level.
		AudioClip c = (AudioClip)typeof (MicrophoneInput).GetField ("audioClip", BindingFlags.NonPublic | BindingFlags.Instance).GetValue (m);
		float[] all = new float[c.samples];
		c.GetData (all, 0);
		Assert.DoesNotContain (0.5f, all);
	}

	[Fact]
	public void RepeatNeedsLoudSpeechOrLevelAndStopsInTouchMode ()
	{
		MicrophoneInput m = Mic (true);
		// A 0.04 level at the default voice level must not start a recording.
		Microphone.input = Speech (0.5f, 1f, 0.04f);
		Play (2);
		Assert.False (m.isRecording);
		Microphone.input = Speech (2.5f, 3f);
		Play (1);
		Assert.True (m.isRecording);
		// Switching to touch mode stops the recording within two frames, and no playback follows.
		Touch (true);
		Play (0.1f);
		Assert.False (m.isRecording);
		Play (4);
		Assert.False (m.isPlaying);
		Touch (false);
		Microphone.input = Speech (8f, 9f);
		Play (1.5f);
		Assert.True (m.isRecording);
		// After Restart with one AddVoice, the same 0.04 level does start a recording.
		Restart ();
		Environment.Instance.AddVoice ();
		m = Mic (true);
		Microphone.input = Speech (0.5f, 1f, 0.04f);
		Play (1);
		Assert.True (m.isRecording);
	}

	/// <summary>
	/// Registers a Bubble and its pop object as prefabs and builds a BlowBubbles spawner fed by a
	/// fresh MicrophoneInput. The returned layer sits at (0, 0.2, 1), where the blow-made bubble is
	/// expected to appear.
	/// </summary>
	static GameObject Bubbling ()
	{
		Bubble pre = Make<Bubble> ();
		pre.explossion = new GameObject ("Pop", typeof (MeshRenderer));
		Host.MakePrefab (pre.explossion);
		Host.MakePrefab (pre.gameObject);
		BlowBubbles b = Make<BlowBubbles> ();
		b.input = Mic ().gameObject;
		b.target = pre;
		b.layer = new GameObject ("Layer");
		b.layer.transform.position = new Vector3 (0f, 0.2f, 1f);
		return b.layer;
	}

	[Fact]
	public void BubblesComeAndPop ()
	{
		GameObject layer = Bubbling ();
		Play (0.1f);
		// Without input there are 4 bubbles after 0.1 s and 8 after another 15 s; loud input then
		// adds a ninth at the layer position.
		Assert.Equal (4, Bubbles ().Length);
		Play (15);
		Assert.Equal (8, Bubbles ().Length);
		Microphone.input = Loud;
		Until (() => Bubbles ().Length == 9);
		Bubble b = Bubbles ()[8];
		Assert.Equal (layer.transform.position, b.transform.position);
		Play (0.1f);
		Tap (b);
		Play (0.05f);
		Assert.False (b);
		// After the tap only the pop object's MeshRenderer is left and "explotarBurbuja" has
		// played once; it is gone two seconds later.
		Assert.Single (Obj.FindObjectsOfType (typeof (MeshRenderer)));
		Assert.Equal (1, Played ("explotarBurbuja"));
		Play (2);
		Assert.Empty (Obj.FindObjectsOfType (typeof (MeshRenderer)));
	}

	[Fact]
	public void BubblesInflateBounceAndSpeedUpWhenBlown ()
	{
		Bubbling ();
		Play (0.35f);
		Bubble[] bs = Bubbles ();
		// The scale at 0.35 s must be half the scale at 0.85 s; y is x stretched by 1280/720, so x
		// 0.3 gives y about 0.533.
		float half = bs[0].transform.localScale.x;
		Play (0.5f);
		Vector3 s = bs[0].transform.localScale;
		Assert.InRange (s.x, 0.125f, 0.5f);
		Assert.Equal (s.x * 1280 / 720, s.y, 4);
		Assert.Equal (s.x / 2, half, 2);
		float fast = 0;
		// Over 600 frames this keeps the largest single-frame move of any bubble and requires
		// every bubble to stay within x ±0.89 and y from -0.3 to 0.45. Loud input starts at frame
		// 300.
		for (int i = 0; i < 600; i++) {
			if (i == 300)
				Microphone.input = Loud;
			bs = Bubbles ();
			Vector3[] p = Array.ConvertAll (bs, b => b.transform.position);
			Host.Frame (0.05f);
			for (int k = 0; k < bs.Length; k++) {
				Vector3 q = bs[k].transform.position;
				fast = Math.Max (fast, (q - p[k]).magnitude);
				Assert.InRange (q.x, -0.89f, 0.89f);
				Assert.InRange (q.y, -0.3f, 0.45f);
			}
			if (i == 299)
				Assert.Equal (0.0025f, fast, 4);
		}
		Assert.Equal (0.0075f, fast, 4);
		int n = Bubbles ().Length;
		Play (1);
		// One more second of blowing adds three to five bubbles.
		Assert.InRange (Bubbles ().Length - n, 3, 5);
	}

	[Fact]
	public void BlowOffOnAndVarFollowBlowing ()
	{
		MicrophoneInput m = Mic ();
		BlowOff off = Make<BlowOff> ();
		BlowOn on = Make<BlowOn> ();
		BlowVar v = Make<BlowVar> ();
		Animator a = Make<Animator> ();
		// All three reactors read the same MicrophoneInput object.
		off.input = on.input = v.input = m.gameObject;
		off.target = new GameObject ("Candle");
		on.target = new GameObject ("Wind");
		v.target = a.gameObject;
		v.varName = "Blow";
		Play (1);
		Microphone.input = Loud;
		Until (() => m.GetBlow () > 5);
		Assert.True (on.target.activeSelf && a.GetBool ("Blow"));
		Microphone.input = null;
		// Wind and the "Blow" bool drop within 2.9 s of silence, but the candle stays active until
		// 3 s.
		Play (2.9f);
		Assert.False (on.target.activeSelf || a.GetBool ("Blow"));
		Assert.True (off.target.activeSelf);
		Play (0.1f);
		Assert.False (off.target.activeSelf);
	}

	[Fact]
	public void EndGame01PopsAfterTheEndState ()
	{
		Application.LoadLevel ("Menu");
		NavigationController.Instance.Push ("Game01");
		Animator a = Make<Animator> ();
		a.gameObject.AddComponent<EndGame01> ();
		a.Play ("Idle");
		Play (4);
		// Entering the state with "End" pops back to Menu between 3 and 3.1 seconds later; Game01
		// was pushed first so that a pop is possible.
		a.Play ("Bye", "End");
		Play (3);
		Assert.Equal ("Game01", Application.loadedLevelName);
		Play (0.1f);
		Assert.Equal ("Menu", Application.loadedLevelName);
	}

	[Fact]
	public void EndGame04PartiesWhenAllAreGone ()
	{
		Application.LoadLevel ("Menu");
		NavigationController.Instance.Push ("Game04");
		EndGame04 e = Make<EndGame04> ();
		e.monitorize = new GameObject[] { new GameObject ("A"), new GameObject ("B") };
		Animator a = Anim (out e.background);
		e.target = a.gameObject;
		e.activate = new GameObject ("Confetti");
		e.activate.SetActive (false);
		Play (1);
		e.monitorize[0].SetActive (false);
		Play (1);
		// With one of the two monitored objects still active, nothing happens.
		Assert.False (e.activate.activeSelf || e.background.special);
		e.monitorize[1].SetActive (false);
		Play (0.1f);
		// Once both are inactive, within 0.1 s the "Party" bool, the confetti and background back2
		// are all on; Menu returns between 4.9 and 5 s later.
		Assert.True (a.GetBool ("Party") && e.activate.activeSelf && e.background.back2.activeSelf);
		Play (4.9f);
		Assert.Equal ("Game04", Application.loadedLevelName);
		Play (0.1f);
		Assert.Equal ("Menu", Application.loadedLevelName);
	}

	static MoogyInteraction Moogy (out Animator a)
	{
		PingPongCamera bg;
		a = Anim (out bg);
		MoogyInteraction m = a.gameObject.AddComponent<MoogyInteraction> ();
		m.background = bg;
		return m;
	}

	/// <summary>
	/// Presses at (640, 360), moves to the (x, y) offset in two equal steps and releases, all
	/// within a single frame.
	/// </summary>
	static void Swipe (Component c, float x, float y)
	{
		PanGesture p = c.GetComponent<PanGesture> ();
		p.Press (new Vector2 (640, 360));
		p.Move (new Vector2 (640 + x / 2, 360 + y / 2));
		p.Move (new Vector2 (640 + x, 360 + y));
		p.Release ();
	}

	[Fact]
	public void MoogyReactsToTouches ()
	{
		Animator a;
		MoogyInteraction m = Moogy (out a);
		Touch (true);
		Play (1);
		Tap (m);
		Assert.True (a.GetBool ("Good"));
		Play (0.6f);
		Assert.False (a.GetBool ("Good"));
		// A mostly horizontal swipe sets "Celebrate"; a mostly vertical one sets "Good".
		Swipe (m, 200, 50);
		Assert.True (a.GetBool ("Celebrate"));
		Play (1);
		Swipe (m, 30, -200);
		Assert.True (a.GetBool ("Good"));
		Play (1);
		Tap (m);
		// About 3.1 s after a tap the background goes special, and it clears within 5 s.
		Play (3.1f);
		Assert.True (m.background.special);
		Play (5);
		Assert.False (m.background.special);
		// Six taps 0.1 s apart, then four taps 0.6 s apart; "Bad" is true only right after the
		// sixth quick tap (i = 5) and clears by the next one.
		for (int i = 0; i < 10; i++) {
			Play (i < 6 ? 0.1f : 0.6f);
			Tap (m);
			Assert.Equal (i == 5, a.GetBool ("Bad"));
		}
		Play (3.1f);
		Assert.True (m.background.special);
	}

	[Fact]
	public void MoogyListensAndTalksWithTheMicrophone ()
	{
		Animator a;
		MoogyInteraction m = Moogy (out a);
		m.micro = Mic (true);
		// "Waiting" is on during the 1 to 2 s speech, "Talking" comes about 2.5 s after it ends,
		// and both are off 3 s later.
		Microphone.input = Speech (1f, 2f);
		Play (1.2f);
		Assert.True (a.GetBool ("Waiting"));
		Play (2);
		Assert.False (a.GetBool ("Waiting") || a.GetBool ("Talking"));
		Play (1.5f);
		Assert.True (a.GetBool ("Talking"));
		Play (3);
		Assert.False (a.GetBool ("Talking"));
	}

	[Fact]
	public void HandMicSwapsTheMode ()
	{
		HandMic h = Make<HandMic> ();
		h.Mic = new GameObject ("Mic");
		h.Hand = new GameObject ("Hand");
		h.Hand.SetActive (false);
		Play (0.1f);
		Tap (h);
		// Each tap flips the stored flag and swaps which of Hand and Mic is active.
		Assert.True (Touch () && h.Hand.activeSelf && !h.Mic.activeSelf);
		Tap (h);
		Assert.True (!Touch () && !h.Hand.activeSelf && h.Mic.activeSelf);
	}

	[Fact]
	public void ProcessingSpinsAndShowsWhileRecording ()
	{
		Renderer r = Make<MeshRenderer> ();
		Processing p = r.gameObject.AddComponent<Processing> ();
		p.micro = Mic (true);
		Microphone.input = Speech (1f, 2f);
		Play (0.5f);
		Assert.False (r.enabled);
		// The renderer stays hidden before the speech, and the object has turned 30 degrees about
		// z after ten frames; it shows during the speech and hides again.
		Assert.Equal (30f, p.transform.eulerAngles.z, 1);
		Play (0.7f);
		Assert.True (r.enabled);
		Play (2);
		Assert.False (r.enabled);
	}
}
