// Stand-in for the Unity engine (not the engine itself): objects, components and behaviours, with the
// members that the game's scripts call. Host.cs plays the frames that call their messages.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		public string name;
		internal bool destroyed;

		public static implicit operator bool (Object o)
		{
			return o != null && !o.destroyed;
		}

		public static void Destroy (Object obj)
		{
			Destroy (obj, 0f);
		}

		public static void Destroy (Object obj, float t)
		{
			Host.destroys.Add (new KeyValuePair<Object, float> (obj, Time.time + t));
		}

		public static void DontDestroyOnLoad (Object target)
		{
			// Unlike Unity, which keeps only a root object (or a component on one) and warns for a
			// child, this stub marks the whole root hierarchy above a child as kept.
			GameObject go = target as GameObject ?? ((Component)target).gameObject;
			go.transform.root.gameObject.kept = true;
		}

		/// <summary>The components of that very type on the active objects of the scene, as an array of the type.</summary>
		public static Object[] FindObjectsOfType (Type type)
		{
			// Only components are searched here. Asking for GameObject therefore gives an empty
			// array, unlike Unity, which returns the active GameObjects.
			List<Component> found = new List<Component> ();
			foreach (GameObject go in Host.scene)
				if (go.activeInHierarchy)
					found.AddRange (go.components.FindAll (c => type.IsInstanceOfType (c)));
			Array array = Array.CreateInstance (type, found.Count);
			for (int i = 0; i < found.Count; i++)
				array.SetValue (found[i], i);
			return (Object[])array;
		}

		/// <summary>A copy of the object and its children in the scene; for a component, the copy's component.</summary>
		public static Object Instantiate (Object original, Vector3 position, Quaternion rotation)
		{
			Component component = original as Component;
			GameObject source = component != null ? component.gameObject : (GameObject)original;
			GameObject copy = Copy (source, null);
			copy.name = source.name + "(Clone)";
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			if (component == null)
				return copy;
			return copy.components[source.components.IndexOf (component)];
		}

		static GameObject Copy (GameObject source, Transform parent)
		{
			GameObject copy = new GameObject (source.name);
			copy.activeSelf = source.activeSelf;
			copy.transform.parent = parent;
			copy.transform.localPosition = source.transform.localPosition;
			copy.transform.localRotation = source.transform.localRotation;
			copy.transform.localScale = source.transform.localScale;
			foreach (Component c in source.components)
				if (c != source.transform)
					copy.components.Add (c.CloneFor (copy));
			foreach (Transform child in source.transform.children)
				Copy (child.gameObject, copy.transform);
			return copy;
		}
	}

	public sealed class GameObject : Object
	{
		public bool activeSelf = true;
		internal bool kept;
		internal readonly List<Component> components = new List<Component> ();
		public readonly Transform transform;

		public GameObject () : this ("New Game Object")
		{
		}

		public GameObject (string name, params Type[] components)
		{
			this.name = name;
			transform = new Transform ();
			transform.gameObject = this;
			this.components.Add (transform);
			Host.scene.Add (this);
			foreach (Type type in components)
				AddComponent (type);
		}

		public bool activeInHierarchy {
			get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive (bool value)
		{
			activeSelf = value;
		}

		public Component AddComponent (Type type)
		{
			foreach (RequireComponent required in type.GetCustomAttributes (typeof (RequireComponent), true))
				if (GetComponent (required.type) == null)
					AddComponent (required.type);
			Component component = (Component)Activator.CreateInstance (type);
			component.gameObject = this;
			components.Add (component);
			return component;
		}

		public T AddComponent<T> () where T : Component
		{
			return (T)AddComponent (typeof (T));
		}

		public Component GetComponent (Type type)
		{
			return components.Find (c => type.IsInstanceOfType (c));
		}

		public T GetComponent<T> ()
		{
			return (T)(object)GetComponent (typeof (T));
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }

		public Transform transform {
			get { return gameObject.transform; }
		}

		public Component GetComponent (Type type)
		{
			return gameObject.GetComponent (type);
		}

		public T GetComponent<T> ()
		{
			return gameObject.GetComponent<T> ();
		}

		internal virtual Component CloneFor (GameObject owner)
		{
			// MemberwiseClone copies fields shallowly, so references to objects inside the copied
			// hierarchy still point at the originals. Unity's Instantiate remaps such references
			// to the copies.
			Component copy = (Component)MemberwiseClone ();
			copy.gameObject = owner;
			return copy;
		}
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
		internal bool awoken;
		internal bool started;

		internal override Component CloneFor (GameObject owner)
		{
			Behaviour copy = (Behaviour)base.CloneFor (owner);
			copy.awoken = copy.started = false;
			return copy;
		}
	}

	public class MonoBehaviour : Behaviour
	{
		public void Invoke (string methodName, float time)
		{
			Host.invokes.Add (new Host.Timer { owner = this, method = methodName, due = Time.time + time });
		}

		public bool IsInvoking (string methodName)
		{
			return Host.invokes.Exists (i => i.owner == this && i.method == methodName);
		}

		public Coroutine StartCoroutine (IEnumerator routine)
		{
			Coroutine coroutine = new Coroutine { owner = this, routine = routine };
			Host.routines.Add (coroutine);
			coroutine.Step ();
			return coroutine;
		}
	}

	public sealed class Coroutine
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal bool done;
		internal float wakeTime;
		internal int steppedFrame;

		internal void Step ()
		{
			steppedFrame = Host.frameCount;
			done = !routine.MoveNext ();
			WaitForSeconds wait = done ? null : routine.Current as WaitForSeconds;
			wakeTime = wait != null ? Time.time + wait.seconds : 0f;
		}
	}

	public sealed class WaitForSeconds
	{
		internal readonly float seconds;

		public WaitForSeconds (float seconds)
		{
			this.seconds = seconds;
		}
	}

	[AttributeUsage (AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		internal readonly Type type;

		public RequireComponent (Type requiredComponent)
		{
			type = requiredComponent;
		}
	}

	[AttributeUsage (AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute
	{
	}
}
