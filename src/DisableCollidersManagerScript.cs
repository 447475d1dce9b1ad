using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// There seems to be a bug in UICamera where if you have multiple cameras, objects are 
/// not removed for highlight status in the active camera when a colliders is enabled/disabled. 
/// 
/// This script, when enabled, turns on the collider disabling of every DisableCollidersScript found in the scene.
/// </summary>
public class DisableCollidersManagerScript : MonoBehaviour
{
	private List<DisableCollidersScript> _disableCollidersList = new List<DisableCollidersScript>();

	public DisableCollidersManagerScript()
	{}
	
	private void Awake()
	{
		// Only scripts present at Awake are collected; ones spawned later are not switched on.
		DisableCollidersScript[] ourColliders = (DisableCollidersScript[])FindSceneObjectsOfType(typeof(DisableCollidersScript));
		_disableCollidersList.AddRange(ourColliders);
	}
	
	private void OnEnable()
	{
		foreach (DisableCollidersScript ourCollider in _disableCollidersList)
		{			
			// Only sets the flag; colliders change on each script's next OnEnable or OnDisable.
			ourCollider.kUseHelperScript = true;
		}
	}
}
