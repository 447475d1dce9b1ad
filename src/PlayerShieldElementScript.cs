using UnityEngine;

/// <summary>
/// One orbiting segment of the player shield; it damages enemies that touch it and handles incoming
/// projectiles while the shield is Active.
/// </summary>
public class PlayerShieldElementScript : MonoBehaviour
{
	public bool ReflectProjectile;
	public float DestroyProjectileDamageMult;
	public GameObject HitShield;

	private PlayerShieldScript shield;
	private Vector3 originalScale;

	void Start()
	{
		originalScale = transform.localScale;
	}

	// Update is called once per frame
	void Update()
	{
		// just also in case we go smaller, make sure don't go to zero.
		float scale = Mathf.Max(0.001f, shield.CurSizeFrac * shield.CurScaleFrac);
		transform.localScale = scale * originalScale;
	}

    void OnCollisionEnter(Collision hit)
    {
        if (gameObject == null || shield.CurShieldState != PlayerShieldScript.ShieldState.Active)
        {
            return;
        }

		// apply damage to whatever we hit:
		HandleDamageTaker(hit.gameObject.GetComponent<DamageTakerScript>(), hit.transform.position);
    }

	void OnTriggerEnter(Collider hit)
	{
		if (gameObject == null || shield.CurShieldState != PlayerShieldScript.ShieldState.Active)
		{
			return;
		}

		// apply regular damage:
		if (HandleDamageTaker(hit.gameObject.GetComponent<DamageTakerScript>(), hit.transform.position))
		{
			return;
		}

		// apply projectile damage:
		HandleProjectile(hit.gameObject.GetComponent<ProjectileScript>(), hit.transform.position);
	}

	public void SetShield(PlayerShieldScript newShield)
	{
		shield = newShield;
	}
	
	public PlayerShieldScript GetShield()
	{
		return shield;
	}

	private bool HandleDamageTaker(DamageTakerScript taker, Vector3 pos)
	{
		if (taker == null)
		{
			return false;
		}
		
		// disregard items that are protected by shield
		if (taker.IsPlayer())
		{
			return false;
		}
		
		SoundManagerScript.PlaySound(gameObject, SoundManagerScript.SoundType.InterceptAlert);
		// Touching an enemy starts the full recharge, while a destroyed projectile starts only
		// half.
		shield.ActivateHitState(false);
		// give the object shield damage
		taker.DoDamage(shield.BarrierDamage, DamageTakerScript.DamageType.DestroyedByPlayer, pos);
		return true;
	}
	
	private bool HandleProjectile(ProjectileScript projectile, Vector3 pos)
	{
		if (projectile == null)
		{
			return false;
		}
		
		SoundManagerScript.PlaySound(gameObject, SoundManagerScript.SoundType.InterceptAlert);
		
		if (HitShield)
		{
			GameObject go = (GameObject) Instantiate(HitShield, transform.position, transform.rotation);
			go.active = true;
		}
		
		// our own projectiles pass through the shield
		if (projectile.OwningType == ProjectileScript.OwnerType.Player ||
			projectile.OwningType == ProjectileScript.OwnerType.Ally)
		{
			return true;
		}
		
		// A reflecting shield removes the projectile without starting a recharge; otherwise the
		// shield drops and the projectile's damage is scaled by DestroyProjectileDamageMult.
		if (ReflectProjectile)
		{
			projectile.DepleteMyself();
		}
		else
		{
			shield.ActivateHitState(true);
			projectile._CurDamage = DestroyProjectileDamageMult * projectile._CurDamage;
		}

		return true;
	}
}
