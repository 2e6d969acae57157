// Stand-in for the Unity engine's built-in components (cameras, renderers, colliders, meshes, the animator)
// and what they hold. Nothing is drawn: what only draws keeps its state.
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>An orthographic camera: the screen spans orthographicSize * 2 world units in height.</summary>
	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;
		float aspectSet = -1f;

		public static Camera current;

		public static Camera main {
			get {
				// Unlike Unity, which gives the first enabled camera tagged MainCamera, this stub
				// gives the first active object in the scene list that has any Camera, whatever
				// its tag or enabled flag.
				foreach (GameObject go in Host.scene)
					if (go.activeInHierarchy && go.GetComponent<Camera> () != null)
						return go.GetComponent<Camera> ();
				return null;
			}
		}

		/// <summary>The screen's width over height, unless set.</summary>
		public float aspect {
			get { return aspectSet > 0f ? aspectSet : (float)Screen.width / Screen.height; }
			set { aspectSet = value; }
		}

		public Vector3 WorldToScreenPoint (Vector3 position)
		{
			Vector3 local = Quaternion.Inverse (transform.rotation) * (position - transform.position);
			return new Vector3 ((local.x / (orthographicSize * aspect) + 1f) * 0.5f * Screen.width,
				(local.y / orthographicSize + 1f) * 0.5f * Screen.height, local.z);
		}

		public Vector3 ViewportToWorldPoint (Vector3 position)
		{
			Vector3 local = new Vector3 ((position.x * 2f - 1f) * orthographicSize * aspect, (position.y * 2f - 1f) * orthographicSize, position.z);
			return transform.position + transform.rotation * local;
		}

		public Vector3 ScreenToWorldPoint (Vector3 position)
		{
			return ViewportToWorldPoint (new Vector3 (position.x / Screen.width, position.y / Screen.height, position.z));
		}
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material material;
	}

	public class MeshRenderer : Renderer
	{
	}

	public class Collider : Component
	{
		public bool enabled = true;
	}

	public class BoxCollider : Collider
	{
	}

	public class MeshCollider : Collider
	{
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh;
	}

	public class Mesh : Object
	{
		public Bounds bounds;
	}

	public struct Bounds
	{
		public Vector3 size;
	}

	public class Material : Object
	{
		public Texture mainTexture;
		readonly Dictionary<string, Vector4> vectors = new Dictionary<string, Vector4> ();

		public void SetVector (string propertyName, Vector4 vector)
		{
			vectors[propertyName] = vector;
		}

		public Vector4 GetVector (string propertyName)
		{
			Vector4 vector;
			vectors.TryGetValue (propertyName, out vector);
			return vector;
		}
	}

	public class Texture : Object
	{
	}

	public class Texture2D : Texture
	{
		public static readonly Texture2D whiteTexture = new Texture2D ();
	}

	public struct WebCamDevice
	{
		public string name;
		public bool isFrontFacing;
	}

	/// <summary>A device camera (not rebuilt): it only plays and pauses.</summary>
	public class WebCamTexture : Texture
	{
		/// <summary>
		/// A fixed list of one front-facing device in this stub, where Unity lists the devices
		/// actually present.
		/// </summary>
		public static WebCamDevice[] devices = { new WebCamDevice { name = "Front", isFrontFacing = true } };
		public bool isPlaying;
		public readonly string deviceName;

		public WebCamTexture (string deviceName)
		{
			this.deviceName = deviceName;
		}

		public void Play ()
		{
			isPlaying = true;
		}

		public void Pause ()
		{
			isPlaying = false;
		}
	}

	public struct AnimatorStateInfo
	{
		internal string name;
		public int tagHash;
		public float normalizedTime;

		public bool IsName (string name)
		{
			return this.name == name;
		}
	}

	/// <summary>Parameters and the current state. A controller asset would move it between states; here the
	/// run does, with Play. normalizedTime counts lengths of one second, scaled by speed.</summary>
	public class Animator : Behaviour
	{
		public float speed = 1f;
		readonly Dictionary<int, int> parameters = new Dictionary<int, int> ();
		AnimatorStateInfo state;

		public static int StringToHash (string name)
		{
			// This hash is not Unity's, so ids taken from Unity do not match the ones made here.
			int hash = 17;
			foreach (char c in name)
				hash = hash * 31 + c;
			return hash;
		}

		public void SetBool (string name, bool value) { SetBool (StringToHash (name), value); }
		public void SetBool (int id, bool value) { parameters[id] = value ? 1 : 0; }
		public bool GetBool (string name) { return GetBool (StringToHash (name)); }
		public bool GetBool (int id) { return GetInteger (id) != 0; }
		public void SetInteger (int id, int value) { parameters[id] = value; }

		public int GetInteger (int id)
		{
			int value;
			parameters.TryGetValue (id, out value);
			return value;
		}

		/// <summary>
		/// Unity's Play takes a layer and a normalized time, not a tag; this stub takes the tag
		/// directly and restarts normalizedTime at 0.
		/// </summary>
		public void Play (string stateName, string tag = "")
		{
			state = new AnimatorStateInfo { name = stateName, tagHash = StringToHash (tag) };
		}

		/// <summary>
		/// layerIndex is ignored in this stub: every layer reports the one state, where Unity keeps
		/// a state per layer.
		/// </summary>
		public AnimatorStateInfo GetCurrentAnimatorStateInfo (int layerIndex)
		{
			return state;
		}

		void Update ()
		{
			state.normalizedTime += Time.deltaTime * speed;
		}
	}
}
