/*
 * Aims the lamp transform at the target every frame, or on demand from the inspector's context
 * menu.
 */
using UnityEngine;

public class SpotLamp : MonoBehaviour {
	public Transform lamp;
	public Light light;
	public Transform target;
	
	
	void Update () {
		UpdateLookAtTarget();
	}
	
	[ContextMenu ("Look At Target")]
    public void UpdateLookAtTarget()
    {	
		lamp.LookAt(target.position);		
	}
}
