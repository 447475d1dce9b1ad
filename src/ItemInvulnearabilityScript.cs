/*
 * While it exists, turns the player's shield generator off, and turns it back on when destroyed.
 * Any non-player damage taker entering the trigger takes its current health plus one, enough to
 * remove it. Projectiles instead play a deflect sound and an optional effect, and only those owned
 * by neither the player nor an ally are depleted.
 */
using UnityEngine;

public class ItemInvulnearabilityScript : MonoBehaviour
{
    public GameObject _onDestroyAttachedObj;

	void Start ()
	{
        PlayerShieldGeneratorScript.Instance.SetShieldActive(false);
	}

    void OnDestroy()
    {
        PlayerShieldGeneratorScript.Instance.SetShieldActive(true);
    }

    void OnTriggerEnter(Collider hit)
    {
        DamageTakerScript damageTaker = hit.gameObject.GetComponent<DamageTakerScript>();
        // The player and colliders without a damage taker fall through to the projectile check,
        // which does nothing when no ProjectileScript is found.
        if (damageTaker && !damageTaker.IsPlayer())
        {
            damageTaker.DoDamage(damageTaker.currentHealth + 1, DamageTakerScript.DamageType.DespawnedByWorld, hit.transform.position);
        }
        else
        {
            HandleProjectile(hit.gameObject.GetComponent<ProjectileScript>(), hit.transform.position);
        }
    }


    private void HandleProjectile(ProjectileScript projectile, Vector3 pos)
    {
        if (projectile != null)
        {
            // play a sound:
            SoundManagerScript.PlaySound(gameObject, SoundManagerScript.SoundType.DeflectorShieldHit, 0);

            if (_onDestroyAttachedObj)
            {
                GameObject particle = (GameObject)Instantiate(_onDestroyAttachedObj, pos, transform.rotation);
                particle.active = true;
            }

            if (projectile.OwningType != ProjectileScript.OwnerType.Ally && projectile.OwningType != ProjectileScript.OwnerType.Player)
                projectile.DepleteMyself();
        }
    }
}
