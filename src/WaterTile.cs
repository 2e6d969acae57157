/*
 * Links a water tile to a PlanarReflection and a WaterBase, and tells both which tile and which
 * camera are being drawn on each render callback.
 */
using UnityEngine;

[ExecuteInEditMode]

public class WaterTile : MonoBehaviour {
	public PlanarReflection reflection;
	public WaterBase waterBase;

	public WaterTile() {
	}

	public void Start () {
		AcquireComponents();
	}

	private void AcquireComponents () {
		if (!reflection) {
			// A missing reference comes from the parent when there is one. The tile's own
			// components are used only when it has no parent.
			if (transform.parent) {
				reflection = transform.parent.GetComponent<PlanarReflection>();
			}
			else {
				reflection = transform.GetComponent<PlanarReflection>();
			}
		}
		
		if (!waterBase) {
			if (transform.parent) {
				waterBase = transform.parent.GetComponent<WaterBase>();
			}
			else {
				waterBase = transform.GetComponent<WaterBase>();
			}
		}
	}
	
	public void OnWillRenderObject() {
		if (reflection) {
			reflection.WaterTileBeingRendered (transform, Camera.current);
		}
		if (waterBase) {
			waterBase.WaterTileBeingRendered (transform, Camera.current);
		}
	}
}
