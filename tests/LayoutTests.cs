using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Moon.Core;
using Moon.Gui;
using Moon.Effects;
using Game;
using Xunit;

public class LayoutTests : Scene
{
	/// <summary>
	/// The screen aspect, about 1.778, from the stub Screen's 1280 by 720. A root region is
	/// expected to take local scale (A, 1, 1).
	/// </summary>
	const float A = 1280f / 720f;

	/// <summary>
	/// The stub parent setter keeps the world pose, so the child's local values start out relative
	/// to the parent until a layout script overwrites them.
	/// </summary>
	static T Kid<T> (Component parent) where T : Component
	{
		T kid = Make<T> ();
		kid.transform.parent = parent.transform;
		return kid;
	}

	/// <summary>
	/// Width and height are fractions of the parent: 0.5 means half of it.
	/// </summary>
	static Region R (Component parent, float w, float h, HAlign ha, VAlign va)
	{
		Region r = Kid<Region> (parent);
		r.WidthPercentage = w;
		r.HeightPercentage = h;
		r.HoritzontalAlign = ha;
		r.VerticalAlign = va;
		return r;
	}

	/// <summary>
	/// The mesh bounds give the aspect that LockAspect keeps. The region then gets the largest such
	/// box that fits its parent; a 1 by 1 mesh under a root A wide and 1 high ends up 1/A of the
	/// parent wide and fully high.
	/// </summary>
	static Region Locked (Component parent, float w, float h, HAlign ha, VAlign va)
	{
		Region r = R (parent, 1, 1, ha, va);
		r.Mode = RegionMode.LockAspect;
		r.gameObject.AddComponent<MeshFilter> ().sharedMesh = new Mesh { bounds = new Bounds { size = new Vector3 (w, h, 0) } };
		return r;
	}

	/// <summary>
	/// Compares by distance with a tolerance of 0.01, so small float drift from rotations and
	/// divisions does not fail a test.
	/// </summary>
	static void Near (Vector3 e, Vector3 a)
	{
		Assert.True ((e - a).magnitude < .01f, e + " != " + a);
	}

	/// <summary>
	/// A laid-out region keeps a z scale of 1; only x and y carry the layout.
	/// </summary>
	static void Laid (Region r, float x, float y, float w, float h)
	{
		Near (new Vector3 (x, y, 0), r.transform.localPosition);
		Near (new Vector3 (w, h, 1), r.transform.localScale);
	}

	/// <summary>
	/// Rotations are compared by what they do to two vectors rather than by quaternion or Euler
	/// components, since different triples and q versus -q can mean the same turn. Forward and (1,
	/// 1, 1) are not parallel, so matching images of both pin the rotation down.
	/// </summary>
	static void Turned (Vector3 euler, Transform t)
	{
		foreach (Vector3 v in new[] { Vector3.forward, Vector3.one })
			Near (Quaternion.Euler (euler) * v, t.rotation * v);
	}

	[Fact]
	public void RegionLaysOutInParentUnits ()
	{
		Region root = Make<Region> ();
		Region a = R (root, .5f, .25f, HAlign.Left, VAlign.Top);
		Region b = Locked (root, 1, 1, HAlign.Right, VAlign.Bottom);
		Play (.05f);
		Near (new Vector3 (A, 1, 1), root.transform.localScale);
		// Half the width, left aligned, gives x = -0.5 + 0.25 = -0.25; a quarter of the height,
		// top aligned, gives y = 0.5 - 0.125 = 0.375.
		Laid (a, -.25f, .375f, .5f, .25f);
		// A square in an A by 1 parent is 1/A ≈ 0.5625 wide. Right aligned, its centre is 0.5 -
		// 0.5625 / 2 = (1 - 1/A) / 2 ≈ 0.219.
		Laid (b, (1 - 1 / A) / 2, 0, 1 / A, 1);
	}

	[Fact]
	public void RegionAlignsPagesInvertsAndFits ()
	{
		Region root = Make<Region> ();
		Region rel = R (root, .5f, .5f, HAlign.Relative, VAlign.Relative);
		rel.relativeHAlign = .25f;
		rel.relativeVAlign = 1;
		Region paged = R (root, .5f, .5f, HAlign.Left, VAlign.Top);
		paged.hPage = 3;
		paged.vPage = 2;
		Region inv = R (root, .5f, .5f, HAlign.Left, VAlign.Bottom);
		inv.invertX = inv.invertY = true;
		Region narrow = R (root, .25f, 1, HAlign.Center, VAlign.Middle);
		Region fit = Locked (narrow, 1, 1, HAlign.Center, VAlign.Top);
		Region wide = Locked (root, 1, .5f, HAlign.Center, VAlign.Top);
		Play (.1f);
		// By the expected values, a relative 0.25 puts the centre a quarter of the free span from
		// the left: -0.25 + 0.25 × 0.5 = -0.125. A relative 1 puts it at the bottom, -0.25.
		Laid (rel, -.125f, -.25f, .5f, .5f);
		Laid (paged, .75f, -.25f, .5f, .5f);
		// Inverting negates the scale while the position stays where left and bottom alignment put
		// it.
		Laid (inv, -.25f, -.25f, -.5f, -.5f);
		// The narrow region is 0.25 × A ≈ 0.444 wide in the world and 1 high. A square filling its
		// width is A/4 of its height, and top aligned it sits at 0.5 - A/8.
		Laid (fit, 0, (1 - A / 4) / 2, 1, A / 4);
		// The box is A/2 high, hence y = 0.5 - A/4. The y scale is A rather than A/2 because the
		// mesh is only 0.5 high: 0.5 × A gives the A/2 box.
		Laid (wide, 0, (1 - A / 2) / 2, 1, A);
	}

	[Fact]
	public void UpdateRegionChildsFramesInLateUpdate ()
	{
		Region r = R (Make<Region> (), .5f, 1, HAlign.Center, VAlign.Middle);
		// Disabled, the region does not lay itself out, so its scale changes only through
		// UpdateRegionChilds. It is expected at 0.45 after one frame and at its 0.5 width after
		// the next.
		r.enabled = false;
		Make<UpdateRegionChilds> ().updateObjects = new[] { r };
		RegionScale.Instance.Do (r.gameObject);
		Play (.05f);
		Assert.Equal (.45f, r.transform.localScale.x, 3);
		Play (.05f);
		Assert.Equal (.5f, r.transform.localScale.x, 3);
	}

	/// <summary>
	/// Half the width and a quarter of the height of a 1280 by 720 screen give the 640 by 180 pixel
	/// rectangle that the text test expects.
	/// </summary>
	static TextLabel Label (string key)
	{
		LanguageManager.Load (Language.French);
		Camera cam = Make<Camera> ();
		cam.orthographicSize = .5f;
		TextLabel t = Kid<TextLabel> (Make<Region> ());
		t.GuiCamera = cam;
		t.Text = key;
		t.WidthPercentage = .5f;
		t.HeightPercentage = .25f;
		t.HoritzontalAlign = HAlign.Left;
		t.VerticalAlign = VAlign.Top;
		return t;
	}

	[Fact]
	public void TextLabelShowsTextInRegion ()
	{
		TextLabel t = Label ("Block");
		t.TextLines = 4;
		t.TextColor = Color.white;
		Play (.05f);
		GUI.Drawing d = Assert.Single (GUI.drawn);
		Assert.Equal ("Bloquer", d.text);
		Near (new Vector3 (0, 0, 640), new Vector3 (d.position.x, d.position.y, d.position.width));
		Assert.Equal (180, d.position.height);
		Assert.Equal (180, d.style.fontSize);
		Assert.Equal (TextAnchor.UpperLeft, d.style.alignment);
		Assert.Equal (Color.white, d.style.normal.textColor);
	}

	[Fact]
	public void TextLabelShrinksAndAligns ()
	{
		// For 300 characters in 640 pixels, the stub estimate at size 25 gives 51 characters a
		// line and 6 lines, or 6 × 25 × 1.2 = 180 pixels, which just fits. Size 26 needs 7 lines
		// and would not fit.
		TextLabel t = Label (new string ('x', 300));
		Play (.05f);
		GUIStyle s = GUI.drawn[0].style;
		Assert.InRange (s.fontSize, 1, 35);
		Assert.True (s.CalcHeight (new GUIContent { text = t.Text }, 640) <= 180);
		t.HoritzontalAlign = HAlign.Right;
		t.VerticalAlign = VAlign.Bottom;
		Play (.05f);
		Assert.Equal (TextAnchor.LowerRight, s.alignment);
		// Relative has no anchor of its own; the test expects the previous LowerRight to stay.
		t.HoritzontalAlign = HAlign.Relative;
		Play (.05f);
		Assert.Equal (TextAnchor.LowerRight, s.alignment);
		t.HeightPercentage = 0;
		// With no height nothing fits. The frame runs on a task with a 5 second limit so that a
		// shrink loop that never ends fails the test instead of hanging it, and the size is
		// expected to stop at 1.
		Assert.True (System.Threading.Tasks.Task.Run (() => Host.Frame (.05f)).Wait (5000));
		Assert.Equal (1, s.fontSize);
	}

	[Fact]
	public void ScreenFocusPins ()
	{
		Camera cam = Make<Camera> ();
		cam.transform.position = new Vector3 (0, 0, -10);
		ScreenFocus f = Make<ScreenFocus> ();
		f.guiCam = cam;
		f.screenPosition = new Vector3 (1, 0, 10);
		Play (.05f);
		// Moving the camera by (2, 1) is expected to move the pinned point by the same amount.
		Near (new Vector3 (5 * A, -5, 0), f.transform.position);
		cam.transform.position = new Vector3 (2, 1, -10);
		Play (.05f);
		Near (new Vector3 (5 * A + 2, -4, 0), f.transform.position);
	}

	[Fact]
	public void FloatFakeLapsFacingItsWay ()
	{
		FloatFake f = Make<FloatFake> ();
		f.transform.position = new Vector3 (5, 2, 7);
		f.rotationEntrophy = new Vector3 (20, 20, 20);
		f.positionPoints = new[] { Vector3.zero, new Vector3 (1, 0, 0), new Vector3 (2, 0, 0), new Vector3 (3, 0, 0), new Vector3 (2, 0, 0), new Vector3 (1, 0, 0), Vector3.zero };
		Play (2.5f);
		Near (new Vector3 (6.53f, 2, 7), f.transform.position);
		Turned (new Vector3 (-95, 175, -95), f.transform);
		Play (15);
		Near (new Vector3 (6.47f, 2, 7), f.transform.position);
		Turned (new Vector3 (-95, 175, -275), f.transform);
	}

	[Fact]
	public void PingPongCameraDriftsAndSwaps ()
	{
		PingPongCamera c = Make<PingPongCamera> ();
		c.distance = 2;
		c.back1 = new GameObject ("Back1");
		c.back2 = new GameObject ("Back2");
		Play (5);
		Assert.Equal (0, c.transform.position.x, 2);
		Play (5);
		Assert.Equal (1, c.transform.position.x, 2);
		Assert.True (c.back1.activeSelf && !c.back2.activeSelf);
		c.special = true;
		Play (10);
		Assert.Equal (-1, c.transform.position.x, 2);
		Assert.True (!c.back1.activeSelf && c.back2.activeSelf);
	}

	[Fact]
	public void TakeScreenshotShootsAndResumes ()
	{
		FrontalCamera cam = Make<FrontalCamera> ();
		cam.gameObject.AddComponent<MeshRenderer> ().material = new Material ();
		Animator shutter = Make<Animator> (), pet = Make<Animator> ();
		GameObject off = new GameObject ("Frame"), on = new GameObject ("Photo");
		on.SetActive (false);
		TakeScreenshot t = Make<TakeScreenshot> ();
		Renderer button = t.gameObject.AddComponent<MeshRenderer> ();
		t.folder = "Album";
		t.screenshotName = "photo";
		t.cameraImage = cam.gameObject;
		t.cameraShutter = shutter.gameObject;
		t.dissableObjects = new[] { off };
		t.enableObjects = new[] { on };
		t.pauseAnimations = new[] { pet.gameObject };
		Play (.1f);
		WebCamTexture image = (WebCamTexture)cam.GetComponent<Renderer> ().material.mainTexture;
		Tap (t);
		Assert.Equal (1, Played ("camera-shutter"));
		Assert.False (image.isPlaying || button.enabled || t.GetComponent<Collider> ().enabled || shutter.GetBool ("Open"));
		Assert.Equal (0, pet.speed);
		shutter.Play ("Shutter_Close");
		// The stub input lasts one frame, so a touch is set again before each Play that should see
		// it.
		Input.touchCount = 1;
		Play (.5f);
		Assert.True (off.activeSelf && !image.isPlaying);
		Play (.6f);
		Assert.True (!off.activeSelf && on.activeSelf && shutter.GetBool ("Open"));
		shutter.Play ("Shutter_Open");
		Play (1.2f);
		// The stub CaptureScreenshot writes one blank PNG. Exactly one file named photo_ and
		// ending in .png must appear in the Album folder under persistentDataPath.
		Assert.Single (Directory.GetFiles (Path.Combine (Application.persistentDataPath, "Album"), "photo_*.png"));
		Play (.5f);
		Assert.False (image.isPlaying);
		Input.touchCount = 1;
		Play (.25f);
		Assert.True (image.isPlaying && button.enabled && off.activeSelf && !on.activeSelf);
		Assert.Equal (1, pet.speed);
		// After resuming, a half-transparent drawing is expected, and one second later none.
		Assert.InRange (GUI.drawn[0].color.a, .4f, .6f);
		Play (1);
		Assert.Empty (GUI.drawn);
	}

	[Fact]
	public void WaterTileTellsItsWater ()
	{
		Camera cam = Make<Camera> ();
		WaterBase w = Make<WaterBase> ();
		PlanarReflection p = w.gameObject.AddComponent<PlanarReflection> ();
		WaterTile kid = Kid<WaterTile> (w), root = Make<WaterTile> ();
		WaterBase rw = root.gameObject.AddComponent<WaterBase> ();
		Play (.05f);
		// A tile under a WaterBase reports to that object's WaterBase and PlanarReflection; a tile
		// on its own root reports to the WaterBase beside it.
		Assert.True (p.lastTile == kid.transform && w.lastTile == kid.transform && rw.lastTile == root.transform);
		Assert.True (p.lastCamera == cam && w.lastCamera == cam && rw.lastCamera == cam);
	}

	[Fact]
	public void SpecularLightingSendsLight ()
	{
		SpecularLighting s = Make<SpecularLighting> ();
		Material m = s.GetComponent<WaterBase> ().sharedMaterial = new Material ();
		s.specularLight = new GameObject ("Sun").transform;
		s.specularLight.rotation = Quaternion.Euler (new Vector3 (50, 30, 0));
		Play (.05f);
		Vector4 v = m.GetVector ("_WorldLightDir");
		Near (s.specularLight.forward, new Vector3 (v.x, v.y, v.z));
	}

	[Fact]
	public void SingletonUsesPlacedOne ()
	{
		RegionScale s = Make<RegionScale> ("Fx");
		s.pressScale = .5f;
		GameObject b = new GameObject ();
		RegionScale.Instance.Press (b);
		Assert.Equal (.5f, b.transform.localScale.x);
		// The placed instance is used as the singleton and its object is renamed to the type name.
		Assert.Equal ("RegionScale", s.gameObject.name);
	}

	[Fact]
	public void SingletonMakesKeepsAndReplaces ()
	{
		RegionScale made = RegionScale.Instance;
		Application.LoadLevel ("B");
		// An instance made on demand must survive a level load, which keeps only objects marked as
		// kept.
		Assert.Same (made, RegionScale.Instance);
		CameraFade a = Make<CameraFade> (), b = Make<CameraFade> (), c = CameraFade.Instance;
		Play (.05f);
		// Two placed CameraFades plus Instance are expected to leave only Instance alive after a
		// frame, with one error logged.
		Assert.True (!a && !b && c && c != a && c != b);
		Assert.Single (Debug.errors);
		Application.LoadLevel ("C");
		Assert.True (made && c);
	}

	[Fact]
	public void SoundManagerToolsShuffleAndBlend ()
	{
		List<int> l = new List<int> ();
		for (int i = 0; i < 20; i++)
			l.Add (i);
		List<int> o = new List<int> (l);
		SoundManagerTools.Shuffle (ref l);
		// A shuffle of 20 items returns the same order with chance 1 in 20!, so NotEqual is
		// practically certain. Sorting back to the original then shows the result is a
		// permutation.
		Assert.NotEqual (o, l);
		l.Sort ();
		Assert.Equal (o, l);
		AudioSource a = Make<AudioSource> ();
		SoundManagerTools.make3D (ref a);
		Assert.Equal (1, a.spatialBlend);
		SoundManagerTools.make2D (ref a);
		Assert.Equal (0, a.spatialBlend);
	}
}
