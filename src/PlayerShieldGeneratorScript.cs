using UnityEngine;

/// <summary>
/// Holds the single player shield, built from the equipped item at start, and forwards state
/// changes to it.
/// </summary>
public class PlayerShieldGeneratorScript : MonoBehaviour
{
	// one of these shields will run, by specifc item type:
	public string [] WeaponShieldIds;
	public PlayerShieldScript [] ShieldPrefabList;

	public float RechargeTime;

	private PlayerShieldScript shield;

	private Vector3 myOriginalPosition;
	
		// static self-reference
	private static PlayerShieldGeneratorScript instance ;

	[HideInInspector]
	public static PlayerShieldGeneratorScript Instance
	{ 
		get
		{ 
			return instance ;
		}
	}
    
	void Awake()
	{
		// The last instance to wake becomes the global one.
		instance = this ;
	}
	
	// Use this for initialization
	void Start()
	{
		// Subscribed before the equipment checks so the generator is destroyed with the planet
		// even when no shield is equipped.
		PlayerHomePlanetScript.Instance.Died += PlayerDied;
		
		xsd_ct_Equipment currentShield = SaveData.Instance.FindShieldSlot(SaveData.Instance.PlayerData.ShieldSlot);
		if (currentShield == null)
		{
			return ;
		}
		
		PlayerShieldScript shieldProto = FindShieldPrototype(currentShield.Id);
		if (shieldProto == null) return ;
		
		Vector3 PlanetDefPos = PlayerHomePlanetScript.Instance.transform.position;
		float radarRadius = RadarControlScript.Instance.GetRadarRadius();
		// The radar radius is used both as the shield's maximum distance and as an x
		// offset from the planet.
		AssignShield(shieldProto, currentShield, radarRadius,	new Vector3(PlanetDefPos.x - radarRadius, PlanetDefPos.y, PlanetDefPos.z));
	}
    
	public void DoDie()
	{
		// kill off the shield actor objects
		if (shield != null)
		{
			Destroy(shield.gameObject);
		}
		
		// kill yourself, too
		Destroy(gameObject);
	}
	
	public float GetHealthFrac()
	{
		if (shield == null)
		{
			return 0.0f;
		}
		
		return shield.CurSizeFrac;
	}
	
	public Vector3 GetShieldPosition()
	{
		if (shield == null)
		{
			return Vector3.zero;
		}
		
		return shield.gameObject.transform.position;
	}
	
	public void SetShieldActive(bool active)
	{
		if (shield != null)
		{
			shield.SetActiveState(active);
		}
	}
	
	public void PlayerDied(PlayerHomePlanetScript player)
	{
		DoDie();
	}
	
	private void AssignShield(PlayerShieldScript protoShield,
	                          xsd_ct_Equipment equip,
	                          float maxDist,
	                          Vector3 position)
	{
		// Get shield prototype and status based on current shield id:
		shield = (PlayerShieldScript) Instantiate(protoShield,
		                                          position,
		                                          Quaternion.identity);

		GameData currentGameData = GameData.Instance ;

		// See if we have a valid size count:
		if (shield.BarrierScales.Length > 0)
		{
			// Get the shield max health value:
			int index = currentGameData.GetUpgradeLevel(equip, p31.Constant.STAT_SHIELDMAXHEALTH);
			
			// Clamp to index range for the passed in unique:
			index = Mathf.Min(index, shield.BarrierScales.Length - 1);
			
			// Assign the shield barrier size based off of shield id selection:
			shield.BarrierDamage = shield.BarrierScales[index];
		}
		
		// See if we have a valid speed values count:
		if (shield.TransitionSpeedChanges.Length > 0)
		{
			// Get the index for the shield speed values:
			int index = currentGameData.GetUpgradeLevel(equip, p31.Constant.STAT_SHIELDDAMAGE);
			
			// Clamp to index range for the passed in unique:
			index = Mathf.Min(index, shield.TransitionSpeedChanges.Length - 1);
			
			// Assign the shield speeds based off of shield id selection:
			shield.TransitionSpeed = shield.TransitionSpeedChanges[index];
			// Uses the same index as TransitionSpeedChanges, so both arrays need at least as many
			// entries.
			shield.RotationSpeed = shield.RotationSpeedChanges[index];
		}
		
		// See if we have a valid item count values count:
		if (shield.ShieldItemCounts.Length > 0)
		{
			// Get the index for the shield item count:
			int index = currentGameData.GetUpgradeLevel(equip, p31.Constant.STAT_SHIELDDELAY);
			
			// Clamp to index range for the passed in unique:
			index = Mathf.Min(index, shield.ShieldItemCounts.Length - 1);

			// Assign the shield item count and its spread based off of shield id selection:
			shield.CurShieldItemCount = shield.ShieldItemCounts[index];
			// Spread of the segments in degrees; for example 5 segments give 21.5.
			shield.CurrentRangeOfChange = shield.CurShieldItemCount * 4.3f;
			shield.MinRangeOfChange = shield.CurrentRangeOfChange;
		}
		
		// Set the shield info:
		shield.CurEquipment = equip;
		shield.MaxDistance = maxDist;
	}
	
	private PlayerShieldScript FindShieldPrototype(string itemBaseID)
	{
		// Check for valid search key:
		if (string.IsNullOrEmpty(itemBaseID))
		{
			return null;
		}
		
		// Go through the list of ID values, check for the id:
		int listIndex = 0;
		for (; listIndex < WeaponShieldIds.Length; ++listIndex)
		{
			// Check if this is the one we are looking for:
			if (WeaponShieldIds[listIndex].Equals(itemBaseID))
			{
				break;
			}
		}
		
		// See if the index is within range:
		if (listIndex < WeaponShieldIds.Length &&
		    listIndex < ShieldPrefabList.Length)
		{
			return ShieldPrefabList[listIndex];
		}
		
		return null;
	}

	public void RechargeShield()
	{
		if (shield != null)
		{
			shield.SetTargetPosition(shield.transform.position);
		}
	}
	
	public void ResetShieldPosition(Vector3 position)
	{
		if (shield != null)
		{
			shield.SetTargetPosition(position);
		}
	}
}
