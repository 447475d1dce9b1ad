/*
 * Applies a projectile's damage to whatever it touches and removes it when spent. Collision and
 * trigger entry call HandleDamageTaker. That method either deals _CurDamage at once or, for
 * FractionalDamage, stamps the game time per target so OnTriggerStay can deal damage in proportion
 * to time in contact. Exits clear that stamp and the HasCollision flag. Update destroys the
 * projectile when it is off camera, or when it is far from the home planet and heading away, and
 * DepleteMyself raises Depleted before destroying the object.
 */
using UnityEngine;
using System.Collections.Generic;

public class ProjectileScript : MonoBehaviour
{
	public delegate void ProjectileDepleted(ProjectileScript sender);

	public enum OwnerType
	{
		Unknown,
		Player,
		Ally,
		Enemy
	}

	/// <summary>
	/// Only consulted for non-fractional hits; fractional projectiles persist through contact.
	/// </summary>
	public bool DestroyOnCollision;
	public bool DestroyOnOffCamera;

	// damage per weaponUpgrade level:
	public float[] WeaponDamages;
	/// <summary>
	/// Awake reads only element 0 of the damages, speeds and lifetimes; an empty array leaves the
	/// matching _Cur field as it was.
	/// </summary>
	public float[] WeaponSpeeds;
	public float[] WeaponLifetimes;
	public float[] WeaponSizes;

	public SoundManagerScript.SoundType WeaponSound;
	public bool FractionalDamage;
	public OwnerType OwningType;
	// How far a beam reaches from its weapon: the laser's length, the electrifier's arc.
	public float maxDistance;

	[HideInInspector]
	public float _CurDamage;
	[HideInInspector]
	public float _CurSpeed;
	[HideInInspector]
	public float _CurLifetime;
	[HideInInspector]
	public float _CurSize;
	[HideInInspector]
	public WeaponBaseScript OriginalWeapon;

	private bool _hasCollision;

	/// <summary>
	/// Makes each player projectile add to MissileHits at most once, however many targets it hits.
	/// </summary>
	private bool _needsToCountHit = true;

	/// <summary>
	/// Maps each target in trigger contact to the game time its damage was last charged; used only
	/// with FractionalDamage.
	/// </summary>
	private Dictionary<DamageTakerScript, float> onTriggerStayUpdate = new Dictionary<DamageTakerScript, float>();

	[HideInInspector]
	public bool HasCollision
	{
		get { return _hasCollision; }
	}

	private void Awake()
	{
		if (WeaponDamages.Length > 0)
		{
			_CurDamage = WeaponDamages[0];
		}
		
		if (WeaponSpeeds.Length > 0)
		{
			_CurSpeed = WeaponSpeeds[0];
		}
		
		if (WeaponLifetimes.Length > 0)
		{
			_CurLifetime = WeaponLifetimes[0];
		}
		
		_needsToCountHit = true;
	}

	private void Update()
	{
		// if we've passed the distance threshold from the home planet
		// then destroy the projectile if it's moving away from it
		bool isLost = false;
		if (CheckForAutoKillRange && PlayerHomePlanetScript.Instance != null)
		{
			bool isAway = MathHelpers.IsOutsideAngle(transform.position, 
														  PlayerHomePlanetScript.Instance.transform.position, 
				                                          rigidbody.velocity);
			float sqrDistance = (transform.position - PlayerHomePlanetScript.Instance.transform.position).sqrMagnitude;

			// Comparing the squared distance against 600 squared avoids a square root; both
			// conditions must hold.
			isLost = sqrDistance > 600 * 600 && isAway;
		}

		// if it's off screen vertically stop tracking it
		if (DestroyOnOffCamera && !GamePlayCamera.Instance.IsVisible(collider) ||
				CheckForAutoKillRange && isLost)
		{
			// && binds tighter than ||, so either the off-camera check or the range check alone
			// reaches this.
			DepleteMyself();
		}
	}

	private void OnCollisionEnter(Collision hit)
	{
		DamageTakerScript hitScript = Utility.FindDamageTaker(hit.gameObject);
		if (hitScript != null && ValidateDamageTaker(hitScript.gameObject))
		{
			HandleDamageTaker(hitScript, transform.position);
			_hasCollision = true;
		}
	}

	private void OnCollisionStay(Collision hit)
	{
		DamageTakerScript hitScript = Utility.FindDamageTaker(hit.gameObject);
		if (hitScript != null && ValidateDamageTaker(hitScript.gameObject))
		{
			// no damage here because presumably you were damaged before
			// since it can't be immediate every frame you're touching it
			_hasCollision = true;
		}
	}

	private void OnCollisionExit(Collision hit)
	{
		DamageTakerScript hitScript = Utility.FindDamageTaker(hit.gameObject);
		if (hitScript != null && ValidateDamageTaker(hitScript.gameObject))
		{
			_hasCollision = false;
		}
	}

	private void OnTriggerEnter(Collider hit)
	{
		DamageTakerScript hitScript = Utility.FindDamageTaker(hit.gameObject);
		if (hitScript != null && ValidateDamageTaker(hitScript.gameObject))
		{
			HandleDamageTaker(hitScript, transform.position);
			_hasCollision = true;
		}
	}

	private void OnTriggerStay(Collider hit)
	{
		DamageTakerScript hitScript = Utility.FindDamageTaker(hit.gameObject);
		if (hitScript != null && ValidateDamageTaker(hitScript.gameObject))
		{
			if (FractionalDamage)
			{
				float now = GameStateScript.Instance.GameTime();
				// For a target with no stamp, the first stay only starts its clock. Otherwise
				// damage is _CurDamage per second of game time: damage 20 with stamps 0.5 apart
				// deals 10.
				if (onTriggerStayUpdate.ContainsKey(hitScript))
				{
					DamageTakerScript.DamageType type = DamageTakerScript.DamageType.None;
					switch (OwningType)
					{
					case OwnerType.Player:
					case OwnerType.Ally:
						type = DamageTakerScript.DamageType.DestroyedByPlayerWeapons;
						break;
					case OwnerType.Enemy:
						type = DamageTakerScript.DamageType.DestroyedByEnemyWeapons;
						break;
					}

					float deltaTime = now - onTriggerStayUpdate[hitScript];
					hitScript.DoDamage(_CurDamage * deltaTime, type, hit.transform.position);
				}

				onTriggerStayUpdate[hitScript] = now;
			}

			_hasCollision = true;
		}
	}

	private void OnTriggerExit(Collider hit)
	{
		DamageTakerScript hitScript = Utility.FindDamageTaker(hit.gameObject);
		if (hitScript != null && ValidateDamageTaker(hitScript.gameObject))
		{
			if (FractionalDamage)
			{
				// Dropping the stamp means a later entry starts timing afresh instead of charging
				// for the gap.
				onTriggerStayUpdate.Remove(hitScript);
			}

			_hasCollision = false;
		}
	}

	/// <summary>
	/// Picks the nearest target currently in fractional contact, skipping destroyed ones; returns
	/// null when there are none.
	/// </summary>
	public DamageTakerScript GetOnTriggerStayClosest(Vector3 position)
	{
		DamageTakerScript closest = null;
		float minSqrDist = float.MaxValue;
		foreach (KeyValuePair<DamageTakerScript, float> kv in onTriggerStayUpdate)
		{
			if (kv.Key == null) continue;
			float sqrDist = (position - kv.Key.transform.position).sqrMagnitude;
			if (sqrDist < minSqrDist)
			{
				minSqrDist = sqrDist;
				closest = kv.Key;
			}
		}

		return closest;
	}

	/// <summary>
	/// Player and ally shots pass through the home planet, and enemy shots pass objects whose
	/// parent carries EnemyBaseScript. The parameter hides the component's own gameObject.
	/// </summary>
	private bool ValidateDamageTaker(GameObject gameObject)
	{
		// special exceptions for player projectiles:
		PlayerHomePlanetScript playerHomePlanet = gameObject.GetComponent<PlayerHomePlanetScript>();
		if (playerHomePlanet != null)
		{
			if (OwningType == OwnerType.Player ||
				OwningType == OwnerType.Ally)
			{
				return false;
			}
		}
		
		// special exceptions for enemy projectiles:
		if (gameObject.transform.parent != null &&
			gameObject.transform.parent.GetComponent<EnemyBaseScript>() != null &&
		    OwningType == OwnerType.Enemy)
		{
			return false;
		}

		return true;
	}

	private void HandleDamageTaker(DamageTakerScript taker, Vector3 pos)
	{
		if (WeaponSound != SoundManagerScript.SoundType.None)
		{
			SoundManagerScript.PlaySound(taker.gameObject, WeaponSound);
		}

		// Counts each player shot once toward the missile hits, on its first hit.
		if (OwningType == OwnerType.Player && _needsToCountHit)
		{
			_needsToCountHit = false;
			PlayerHomePlanetScript.Instance.MissileHits++;
		}

		// Fractional hits deal nothing here and ignore DestroyOnCollision; the stamp lets
		// OnTriggerStay charge for the time. An Unknown owner deals damage of type None.
		if (FractionalDamage)
		{
			onTriggerStayUpdate[taker] = GameStateScript.Instance.GameTime();
		}
		else
		{
			DamageTakerScript.DamageType type = DamageTakerScript.DamageType.None;
			switch (OwningType)
			{
			case OwnerType.Player:
			case OwnerType.Ally:
				type = DamageTakerScript.DamageType.DestroyedByPlayerWeapons;
				break;
			case OwnerType.Enemy:
				type = DamageTakerScript.DamageType.DestroyedByEnemyWeapons;
				break;
			}

			taker.DoDamage(_CurDamage, type, pos);
			if (DestroyOnCollision)
			{
				DepleteMyself();
			}
		}
	}

	public void DepleteMyself()
	{
		// Listeners are told while the object still exists; Destroy takes effect at the end of the
		// frame.
		if (Depleted != null)
		{
			Depleted(this);
		}

		Destroy(gameObject);
	}

	public event ProjectileDepleted Depleted;
	/// <summary>
	/// Defaults to true, so the range check in Update runs unless this is cleared.
	/// </summary>
	public bool CheckForAutoKillRange = true;
}
