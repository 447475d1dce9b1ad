using UnityEngine;
using System.Xml.Serialization;
using Tactile;
using System.Collections.Generic;

/*
 * 	Class: WeaponBaseScript
 * 	Description: 	Base class for all player weapons 
*/
public class WeaponBaseScript : MonoBehaviour
{
#region PUBLIC MEMBERS
    public float[] rates;
    public bool enemyWeapon;
    public float muzzleOffset;
    public float yawAdjustment;
    public float pitchAdjustment;
    public bool isCapital;
    public ProjectileScript projectilePrefab;
    public GameObject muzzleEffect;
    public float muzzleEffectOffset;
    public float energyCost;
    public float bfgThreshold;
    public float autoFireThreshold;
    public float energyRegen;
    [HideInInspector] public xsd_ct_Equipment equipment;
#endregion
#region PROTECTED MEMBERS
	private bool _firing;
    private float _energyRemaining = 1f;
	private float _firingRate;
	private float _lastFireTime;
	private Vector3 _heading;
	private Vector3 _testmodePos;
	private int _powerupCount;
	private int _powerupSpeed;
	private int _powerupSize;
	private float _requiredEnergy = 0.0f;
    private List<ProjectileScript> _projectiles = new List<ProjectileScript>();
#endregion

#region PROPERTIES
    [HideInInspector]
	public bool IsFiring
	{
		get{ return _firing; }
	}

	[HideInInspector]
	public float WeaponHealth 
	{ 
		get
		{
            return _energyRemaining;
		}
	}
#endregion

	// Use this for initialization
	private void Start () 
	{
		_firing = false;
		// Starting far in the past lets the first shot pass the rate check as soon as firing
		// begins, provided _firingRate is under 100 and game time starts near zero.
		_lastFireTime = -100;
		GameData gameData = GameData.Instance;

		// get firing rate from the game data
		if(rates.Length > 0)
		{
			int weaponSpeedLevel = gameData.GetUpgradeLevel(equipment, LookupTables.Attribute.RequiresWeaponSpeedLevel_Index);
			// The speed upgrade level indexes rates, so it must be below rates.Length. With no
			// rates, _firingRate stays 0 and only energy limits firing.
			_firingRate = rates[weaponSpeedLevel];
		}
		// get projectile upgrade levels from the game data
        _powerupSpeed = gameData.GetUpgradeLevel(equipment, LookupTables.Attribute.ProjectileSpeed_Index);
        _powerupSize = gameData.GetUpgradeLevel(equipment, LookupTables.Attribute.ProjectileSize_Index);
        _powerupCount = gameData.GetUpgradeLevel(equipment, LookupTables.Attribute.ProjectileLifeTime_Index);
	}

#region ENERGY
    public void UpdateEnergy()
    {
        // Energy is a 0 to 1 fraction. energyRegen is per second, so 0.25 refills an empty weapon
        // in 4 seconds.
        _energyRemaining += energyRegen * GameStateScript.Instance.DeltaTime();
        _energyRemaining = Mathf.Min(1f, _energyRemaining);
    }
#endregion

    // Update is called once per frame
	private void Update()
	{
		//Firing
		if(_firing)
		{
			if(GameStateScript.Instance.GameTime() - _lastFireTime >= _firingRate)
			{
                float t = GameStateScript.Instance.DeltaTime();
                // The shot cost grows with frame time. With energyCost 0.1, autoFireThreshold 5
                // and a 0.02 s frame, it costs 0.1 + 0.1 = 0.2.
                float cost = energyCost + t * autoFireThreshold;
                // After running dry, the weapon must regain bfgThreshold energy before it fires
                // again. Clearing the flag alone is not enough, because the caller may set firing
                // again on the next frame.
                if (_energyRemaining >= _requiredEnergy
                    && _energyRemaining >= cost)
                {
                    FireProjectile();

                    _requiredEnergy = 0f;
                    _energyRemaining -= cost;
                    // Keeps energy in the 0 to 1 range.
                    _energyRemaining = Mathf.Max(0, _energyRemaining);

                    if(_energyRemaining < cost)
                    {
                        FireWeapon(false);
                        _requiredEnergy = bfgThreshold;
                    }
                }
			}
		}
	}

	public void FireWeapon(bool fire)
	{
        _firing = fire;
	}

    public void ProjectileDepleted(ProjectileScript sender)
    {
        _projectiles.Remove(sender);
    }

	private void FireProjectile() 
	{ 
        // Without a prefab nothing fires. A non-capital weapon keeps only one live projectile and
        // waits until ProjectileDepleted removes it.
        if (projectilePrefab == null)
        {
            // Incomplete projectile prefab?
            return;
        }
        else if (!isCapital && _projectiles.Count > 0)
        {
            // Rapid-Fire turret firing again before one of the projectiles even died-out?
            return;
        }

        // Fire a new projectile along the weapon's forward direction.
        Vector3 direction = transform.rotation * Vector3.forward;
        direction.Normalize();

        // Composing with the prefab's local rotation keeps the prefab's authored orientation
        // relative to the weapon.
        ProjectileScript newprojectile = (ProjectileScript)Instantiate(projectilePrefab,
            transform.position + muzzleOffset * direction,
            transform.rotation * projectilePrefab.transform.localRotation);

        newprojectile.OwningType = enemyWeapon ? ProjectileScript.OwnerType.Enemy : ProjectileScript.OwnerType.Player;
        // Each upgrade level indexes its table, so it must be below that table's length. An empty
        // table leaves the prefab's value.
        if (newprojectile.WeaponSpeeds.Length > 0)
        {
            // Speed upgrade data relevant to this player ship is considered here before the projectile fires.
            newprojectile._CurSpeed = newprojectile.WeaponSpeeds[_powerupSpeed];
        }
        if (newprojectile.WeaponSizes.Length > 0)
        {
            // Size upgrade data relevant to this player ship is considered here before the projectile fires.
            newprojectile._CurSize = newprojectile.WeaponSizes[_powerupSize];
        }
        if (newprojectile.WeaponLifetimes.Length > 0)
        {
            // Lifetime is chosen by the projectiles-fired upgrade level.
            newprojectile._CurLifetime = newprojectile.WeaponLifetimes[_powerupCount];
        }

        // This runs after the speed upgrade is applied, so the velocity uses the upgraded speed.
        newprojectile.gameObject.rigidbody.velocity = direction * newprojectile._CurSpeed;
        newprojectile.OriginalWeapon = this;
        // Without this handler, a non-capital weapon would never fire a second projectile.
        newprojectile.Depleted += ProjectileDepleted;
        _projectiles.Add(newprojectile);

        // Fire particle effect for placement on muzzle.
        if (muzzleEffect)
        {
            GameObject effect = (GameObject)Instantiate(muzzleEffect,
                transform.position + muzzleEffectOffset * direction,
                transform.rotation * muzzleEffect.transform.localRotation);

            effect.active = true;
        }

        // update when we last fired
        _lastFireTime = GameStateScript.Instance.GameTime();

        // Only the player's weapons count as shots fired.
        if (!enemyWeapon)
        {
            PlayerHomePlanetScript.Instance.ShotsFired += 1;
        }
    }
}
