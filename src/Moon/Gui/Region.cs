/*
 * Lays out a GameObject inside its parent Region by rewriting its local position and scale every
 * frame, in the editor too. Coordinates are in the parent's local space, one unit across. A Region
 * with no parent Region is scaled to the screen's aspect. A child is sized either freely by
 * percentages or so that its mesh keeps its own aspect inside the parent. It is then aligned,
 * shifted by page counts and optionally mirrored.
 */
namespace Moon.Gui
{
	using UnityEngine;

	[ExecuteInEditMode]
	public class Region : MonoBehaviour
	{
		public bool invertX;
		public bool invertY;
		public RegionMode Mode;
		public float WidthPercentage = 1f;
		public float HeightPercentage = 1f;
		public float aspect = 1f;
		public float parentAspect = 1f;
		public float relativeScale = 1f;
		public float relativeHAlign = 0.5f;
		public float relativeVAlign = 0.5f;
		public int hPage = 1;
		public int vPage = 1;
		public HAlign HoritzontalAlign = HAlign.Center;
		public VAlign VerticalAlign = VAlign.Middle;
		protected Vector3 position = Vector3.zero;
		protected Vector3 size = Vector3.one;
		protected Region parent;
		protected Vector3 newPosition = Vector3.zero;
		private float invertXFactor = 1f;
		private float invertYFactor = 1f;
		private Mesh mesh;
		private float wf;
		private float hf;

		private void Awake ()
		{
			Relate ();
			Frame ();
		}

		private void Start ()
		{
			Frame ();
		}

		private void Update ()
		{
			Frame ();
		}

		public void Frame ()
		{
			if (parent != null) {
				invertXFactor = invertX ? -1f : 1f;
				invertYFactor = invertY ? -1f : 1f;
				// The parent's aspect comes from its world scale, so it includes every ancestor's
				// stretch.
				parentAspect = parent.GetGlobalSize ().x / parent.GetGlobalSize ().y;
				if (mesh != null) {
					wf = mesh.bounds.size.x;
					hf = mesh.bounds.size.y;
					aspect = wf / hf;
				} else {
					wf = 1f;
					hf = 1f;
					aspect = 1f;
				}
				if (Mode == RegionMode.FreeAspect) {
					size.Set (WidthPercentage * relativeScale, HeightPercentage * relativeScale, transform.localScale.z);
				} else {
					// A parent wider than the mesh fits the child's height. With parentAspect 2
					// and a 1x1 mesh, size becomes (0.5, 1), which the parent's 2:1 stretch turns
					// back into a square.
					if (parentAspect >= aspect) {
						size.Set ((1f / (parentAspect * hf)), 1f / hf, transform.localScale.z);
					} else {
						size.Set (1f / wf, parentAspect / wf, transform.localScale.z);
					}
					size.Set (size.x * relativeScale, size.y * relativeScale, size.z);
				}
				newPosition.z = transform.localPosition.z;
				switch (HoritzontalAlign) {
				case HAlign.Left:
					newPosition.x = -(1f - size.x) * 0.5f;
					break;
				case HAlign.Center:
					newPosition.x = 0f;
					break;
				case HAlign.Right:
					newPosition.x = (1f - size.x) * 0.5f;
					break;
				case HAlign.Relative:
					// Moves linearly from the left edge (0) to the right edge (1). With size.x 0.5
					// and relativeHAlign 0.25, x = -0.25 * 0.75 + 0.25 * 0.25 = -0.125.
					newPosition.x = -(1f - size.x) * 0.5f * (1f - relativeHAlign) + (1f - size.x) * 0.5f * (relativeHAlign);
					break;
				}
				switch (VerticalAlign) {
				case VAlign.Top:
					if (Mode == RegionMode.FreeAspect) {
						newPosition.y = (1f - size.y) * 0.5f;
					} else {
						// In fit mode, a wide mesh's height is measured as size.y / aspect for top
						// and bottom alignment.
						if (aspect > 1f) {
							newPosition.y = (1f - size.y / aspect) * 0.5f;
						} else {
							newPosition.y = (1f - size.y) * 0.5f;
						}
					}
					break;
				case VAlign.Middle:
					newPosition.y = 0f;
					break;
				case VAlign.Bottom:
					if (Mode == RegionMode.FreeAspect) {
						newPosition.y = -(1f - size.y) * 0.5f;
					} else {
						if (aspect > 1f) {
							newPosition.y = -(1f - size.y / aspect) * 0.5f;
						} else {
							newPosition.y = -(1f - size.y) * 0.5f;
						}
					}
					break;
				case VAlign.Relative:
					if (aspect > 1f) {
						newPosition.y = (1f - size.y / aspect) * 0.5f * (1f - relativeVAlign) + (-(1f - size.y / aspect) * 0.5f) * (relativeVAlign);
					} else {
						newPosition.y = (1f - size.y) * 0.5f * (1f - relativeVAlign) + (-(1f - size.y) * 0.5f) * (relativeVAlign);
					}
					break;
				}
				// hPage moves the region right by whole widths and vPage moves it down by whole
				// heights, so page 1 stays in place.
				newPosition.Set (newPosition.x + size.x * (hPage - 1), newPosition.y - size.y * (vPage - 1), newPosition.z);
				// Inverting mirrors the region in place, after it is aligned and paged.
				size.Set (size.x * invertXFactor, size.y * invertYFactor, size.z);
				position = newPosition;
				transform.localPosition = position;
				transform.localScale = size;
			} else {
				// Root case: the width equals the screen aspect and the height is 1, so children
				// see the whole screen as their unit space.
				aspect = (float)Screen.width / (float)Screen.height;
				size.Set (aspect, 1f, 1f);
				position = transform.localPosition;
				transform.localScale = size;
			}
		}

		/// <summary>
		/// Runs only in Awake, so parent and mesh are cached once; reparenting or swapping the mesh
		/// later needs another call.
		/// </summary>
		public void Relate ()
		{
			if (transform.parent != null) {
				parent = transform.parent.GetComponent<Region> ();
			}
			if (GetComponent<MeshFilter> () != null) {
				mesh = GetComponent<MeshFilter> ().sharedMesh;
			}
		}

		/// <summary>
		/// Returns the scale last written by Frame, which is negative on an inverted axis.
		/// </summary>
		public Vector3 GetSize ()
		{
			return size;
		}

		public Vector3 GetGlobalSize ()
		{
			return transform.lossyScale;
		}

		public Vector3 GetPosition ()
		{
			return transform.position;
		}

		public bool HasParent ()
		{
			if (parent != null) {
				return true;
			}
			return false;
		}
	}
}
