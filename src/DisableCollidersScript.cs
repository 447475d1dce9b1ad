using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// There seems to be a bug in UICamera where if you have multiple cameras, objects are 
/// not removed for highlight status in the active camera when a colliders is enabled/disabled. 
/// 
/// This script collects all colliders in the scene, disables them while it is enabled
/// and enables them again when it is disabled.
/// 
/// When colliders are disabled, the colliders do not re-initialize until OnMouseOut recurs.
/// </summary>
public sealed class DisableCollidersScript : MonoBehaviour
{
	/* PUBLIC VARIABLES */
	
	public Collider[] gameObjectsToIgnore;
	/// <summary>
	/// When set, colliders are disabled while this object is enabled and restored when it is disabled.
	/// </summary>
	public bool kUseHelperScript;

	/// <summary>
	/// Mark this true to be extra safe about indirectly disabled colliders:
	/// colliders that were disabled when found stay disabled on restore.
	/// </summary>
	public bool kDisableCollidersOnEnabled;
	public bool kOnlyCareAboutPredefinedLayersForHelperScript;
	public LayerMask kOnlyCareAboutPredefinedLayersForHelperScriptOnlyMask;

	/* PROTECTED VARIABLES */

	private Dictionary<Collider, bool> _allCollidersBackupEnabledSaving = new Dictionary<Collider, bool>();
	private HashSet<Collider> _ignoreColliders = new HashSet<Collider>();
	/// <summary>
	/// Slow, so delay it until needed.
	/// </summary>
	private bool _initializeColliders = false;

	/* PUBLIC METHODS */
	
	/// <summary>
	/// Turns on collider disabling for every DisableCollidersScript in the scene.
	/// </summary>
	public static void ActivateColliderDisablers()
	{
		DisableCollidersScript[] uColliders = (DisableCollidersScript[])FindSceneObjectsOfType(typeof(DisableCollidersScript));
		foreach (DisableCollidersScript uCollider in uColliders)
		{			
			uCollider.kUseHelperScript = true;
		}
	}
	
	public static void ReInitialize()
	{
		DisableCollidersScript[] uColliders = (DisableCollidersScript[])FindSceneObjectsOfType(typeof(DisableCollidersScript));
		foreach (DisableCollidersScript uCollider in uColliders)
		{
			uCollider._initializeColliders = true;
		}		
	}
	
	/* PRIVATE METHODS */

	private void Awake()
	{
		foreach (Collider aCollider in gameObjectsToIgnore)
		{
			_ignoreColliders.Add(aCollider);
		}
		
		// The collider snapshot and its enabled states are taken here; ReInitialize marks it for a
		// rescan on the next change.
		FindColliders();
	}
	
	private void OnEnable()
	{
		// The flag is read at the moment of enabling: if it is set later, colliders stay on until
		// the next disable, which then switches them on.
		if (kUseHelperScript)
		{
			DoChangeColliders(false);
		}
	}
	
	private void OnDisable()
	{
		if (kUseHelperScript)
		{
			DoChangeColliders(true);
		}
	}
	
	private void FindColliders()
	{
		// Cleared first, since Dictionary.Add throws on a key already present.
		_allCollidersBackupEnabledSaving.Clear();
		Collider[] sceneColliders = (Collider[])FindSceneObjectsOfType(typeof(Collider));
		foreach (Collider sceneCollider in sceneColliders)
		{
			if (!_ignoreColliders.Contains(sceneCollider))
			{
				// E.g. a collider on layer 8 gives 1 << 8 = 256 and is kept only if that bit is
				// set in the mask.
				if (!kOnlyCareAboutPredefinedLayersForHelperScript || 
					((1 << sceneCollider.gameObject.layer) & kOnlyCareAboutPredefinedLayersForHelperScriptOnlyMask) != 0)
				{
					_allCollidersBackupEnabledSaving.Add(sceneCollider, sceneCollider.enabled);
				}
			}
		}
		
		_initializeColliders = false;
	}
	
	private void DoChangeColliders(bool enable)
	{		
		if (_initializeColliders) 
		{
			FindColliders();
		}
		
		foreach (KeyValuePair<Collider, bool> aCollider in _allCollidersBackupEnabledSaving)
		{
			// Unity's bool conversion is false for destroyed colliders, which are skipped.
			if (!(bool)aCollider.Key)
			{
				continue;
			}
			
			// Disabling turns every recorded collider off; restoring turns them on, or with
			// kDisableCollidersOnEnabled back to the state saved at the last scan.
			aCollider.Key.enabled = enable && (!kDisableCollidersOnEnabled || aCollider.Value);
		}
	}
}
