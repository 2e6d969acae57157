// Stand-in for the Unity engine's Transform: a hierarchy of position, rotation and scale.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component
	{
		public Vector3 localPosition = Vector3.zero;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;
		internal readonly List<Transform> children = new List<Transform> ();
		Transform parentTransform;

		/// <summary>Setting the parent keeps the world position, rotation and scale, as in Unity.</summary>
		public Transform parent {
			get { return parentTransform; }
			set {
				Vector3 worldPosition = position;
				Quaternion worldRotation = rotation;
				Vector3 worldScale = lossyScale;
				if (parentTransform != null)
					parentTransform.children.Remove (this);
				parentTransform = value;
				if (value != null)
					value.children.Add (this);
				position = worldPosition;
				rotation = worldRotation;
				localScale = value == null ? worldScale : Divide (worldScale, value.lossyScale);
			}
		}

		public Transform root {
			get { return parentTransform == null ? this : parentTransform.root; }
		}

		public Vector3 position {
			get { return parentTransform == null ? localPosition : parentTransform.TransformPoint (localPosition); }
			set { localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint (value); }
		}

		public Quaternion rotation {
			get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
			set { localRotation = parentTransform == null ? value : Quaternion.Inverse (parentTransform.rotation) * value; }
		}

		public Vector3 eulerAngles {
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler (value); }
		}

		public Vector3 lossyScale {
			get { return parentTransform == null ? localScale : Vector3.Scale (parentTransform.lossyScale, localScale); }
		}

		public Vector3 forward {
			get { return rotation * Vector3.forward; }
		}

		public void Rotate (Vector3 eulerAngles)
		{
			localRotation = localRotation * Quaternion.Euler (eulerAngles);
		}

		public Vector3 TransformPoint (Vector3 point)
		{
			Vector3 local = localPosition + localRotation * Vector3.Scale (localScale, point);
			return parentTransform == null ? local : parentTransform.TransformPoint (local);
		}

		public Vector3 InverseTransformPoint (Vector3 point)
		{
			Vector3 local = parentTransform == null ? point : parentTransform.InverseTransformPoint (point);
			return Divide (Quaternion.Inverse (localRotation) * (local - localPosition), localScale);
		}

		static Vector3 Divide (Vector3 a, Vector3 b)
		{
			return new Vector3 (b.x == 0f ? 0f : a.x / b.x, b.y == 0f ? 0f : a.y / b.y, b.z == 0f ? 0f : a.z / b.z);
		}
	}
}
