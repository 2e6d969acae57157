// Stand-in for the Unity player's loop (not the engine itself): the host builds objects as a scene
// would hold them and calls Frame, which plays one frame of the scripts as Unity does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Host
	{
		internal class Timer
		{
			internal MonoBehaviour owner;
			internal string method;
			internal float due;
		}

		internal static readonly List<GameObject> scene = new List<GameObject> ();
		internal static readonly List<Timer> invokes = new List<Timer> ();
		internal static readonly List<Coroutine> routines = new List<Coroutine> ();
		internal static readonly List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>> ();
		internal static int frameCount;
		static readonly Dictionary<string, MethodInfo> messages = new Dictionary<string, MethodInfo> ();

		/// <summary>Plays one frame of the given length: Awake, Start, Update, due Invokes and coroutines,
		/// LateUpdate, OnWillRenderObject for each camera, OnGUI, then the destroys that are due.</summary>
		public static void Frame (float seconds)
		{
			frameCount++;
			Time.deltaTime = seconds;
			Time.time += seconds;
			Microphone.Record ();
			foreach (Behaviour b in Live ())
				if (!b.awoken) {
					b.awoken = true;
					Send (b, "Awake");
				}
			foreach (Behaviour b in Live ())
				if (b.awoken && !b.started && b.enabled) {
					b.started = true;
					Send (b, "Start");
				}
			Broadcast ("Update");
			foreach (Timer timer in invokes.FindAll (i => i.due <= Time.time)) {
				invokes.Remove (timer);
				if (timer.owner)
					Send (timer.owner, timer.method);
			}
			routines.RemoveAll (r => r.done || !r.owner || !r.owner.gameObject.activeInHierarchy);
			foreach (Coroutine routine in routines.ToArray ())
				if (!routine.done && routine.steppedFrame < frameCount && routine.wakeTime <= Time.time && routine.owner)
					routine.Step ();
			Broadcast ("LateUpdate");
			foreach (Behaviour b in Live ()) {
				Camera camera = b as Camera;
				if (camera != null && b.enabled) {
					Camera.current = camera;
					Broadcast ("OnWillRenderObject");
				}
			}
			Camera.current = null;
			GUI.drawn.Clear ();
			Broadcast ("OnGUI");
			foreach (KeyValuePair<Object, float> due in destroys.FindAll (d => d.Value <= Time.time)) {
				destroys.Remove (due);
				Remove (due.Key);
			}
			ClearInput ();
		}

		/// <summary>A new run of the program: the scene, time, input and the loaded settings go.</summary>
		public static void Reset ()
		{
			foreach (GameObject go in scene.ToArray ())
				Remove (go);
			invokes.Clear ();
			routines.Clear ();
			destroys.Clear ();
			Time.time = Time.deltaTime = 0f;
			ClearInput ();
			PlayerPrefs.values = null;
			Application.loadedLevelName = "";
			Application.platform = RuntimePlatform.LinuxPlayer;
			Application.quitRequested = false;
			Application.openedUrls.Clear ();
			Microphone.End (null);
			Microphone.input = null;
			Debug.errors.Clear ();
		}

		/// <summary>Holds the object outside the scene, as a prefab: its scripts run only in its copies.</summary>
		public static void MakePrefab (GameObject go)
		{
			scene.Remove (go);
			foreach (Transform child in go.transform.children)
				MakePrefab (child.gameObject);
		}

		/// <summary>Unity's level load: every object not kept by DontDestroyOnLoad goes.</summary>
		internal static void Unload ()
		{
			foreach (GameObject go in scene.ToArray ())
				if (!go.transform.root.gameObject.kept)
					Remove (go);
		}

		static void ClearInput ()
		{
			Input.touchCount = 0;
			Input.keysDown.Clear ();
			Input.mouseButtonsDown.Clear ();
		}

		static List<Behaviour> Live ()
		{
			List<Behaviour> live = new List<Behaviour> ();
			foreach (GameObject go in scene.ToArray ())
				if (go.activeInHierarchy)
					foreach (Component c in go.components)
						if (c is Behaviour)
							live.Add ((Behaviour)c);
			return live;
		}

		static void Broadcast (string message)
		{
			foreach (Behaviour b in Live ())
				if (b.started && b.enabled && b)
					Send (b, message);
		}

		static void Remove (Object obj)
		{
			if (!obj)
				return;
			GameObject go = obj as GameObject;
			if (go == null) {
				Component component = (Component)obj;
				component.destroyed = true;
				component.gameObject.components.Remove (component);
				return;
			}
			foreach (Transform child in go.transform.children.ToArray ())
				Remove (child.gameObject);
			go.destroyed = true;
			scene.Remove (go);
			foreach (Component c in go.components) {
				c.destroyed = true;
				if (c is Behaviour && ((Behaviour)c).awoken)
					Send ((Behaviour)c, "OnDestroy");
			}
		}

		/// <summary>Calls the message by name, public or private, on the most derived type that declares it;
		/// one that returns an IEnumerator runs on as a coroutine.</summary>
		static void Send (Behaviour target, string message)
		{
			MethodInfo method;
			string key = target.GetType ().FullName + "." + message;
			if (!messages.TryGetValue (key, out method)) {
				for (Type type = target.GetType (); method == null && type != null; type = type.BaseType)
					method = type.GetMethod (message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				messages[key] = method;
			}
			IEnumerator routine = method != null ? method.Invoke (target, BindingFlags.DoNotWrapExceptions, null, null, null) as IEnumerator : null;
			if (routine != null)
				((MonoBehaviour)target).StartCoroutine (routine);
		}
	}
}
