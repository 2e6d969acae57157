/*
 * Each frame, in the editor as well, copies the forward direction of specularLight into the
 * _WorldLightDir vector of the WaterBase shared material.
 */
using UnityEngine;

[RequireComponent(typeof(WaterBase))]
[ExecuteInEditMode]

public class SpecularLighting : MonoBehaviour {
	public Transform specularLight;	
	private WaterBase waterBase;
	
	public SpecularLighting() {
	}
	
	public void Start () {
		waterBase = (WaterBase)gameObject.GetComponent(typeof(WaterBase));		
	}
	
	public void Update() {
		// The reference is fetched again whenever it is missing or destroyed.
		if (!waterBase) {
			waterBase = (WaterBase)gameObject.GetComponent(typeof(WaterBase));
		}		
		if (specularLight && waterBase.sharedMaterial)
		{
			waterBase.sharedMaterial.SetVector("_WorldLightDir", specularLight.transform.forward);
		}
	}
}
