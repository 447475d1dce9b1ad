/*
 * Slows enemies, asteroids and unowned projectiles that enter the item's trigger, scaling them by
 * the base item's customCostMultiplier. Each target is recorded so it is slowed only once. Damage
 * takers get their original speed back when they leave the trigger, and again for every recorded
 * one when the base item raises Depleted, which Awake subscribes to.
 */
using UnityEngine;
using System.Collections.Generic;

public class ItemFreezeWaveScript : MonoBehaviour
{
    private List<DamageTakerScript> _frozenItems = new List<DamageTakerScript>();
    private List<ProjectileScript> _slowedProjectiles = new List<ProjectileScript>();
    private ItemBaseScript _baseScript;

    void Awake()
    {
        _baseScript = GetComponent<ItemBaseScript>();
        _baseScript.Depleted += ItemDepleted;
    }

    void OnTriggerEnter(Collider hit)
    {
        DamageTakerScript damageTaker = hit.gameObject.GetComponent<DamageTakerScript>();
        if (damageTaker && (damageTaker.IsEnemy() || damageTaker.IsAsteroid()))
        {
            if (_frozenItems.Contains(damageTaker))
                return;

            _frozenItems.Add(damageTaker);
            // Computed from originalMaxSpeed, not the current maxSpeed; for example a multiplier
            // of 0.25 on an original speed of 8 gives a cap of 2.
            damageTaker.maxSpeed = _baseScript.customCostMultiplier * damageTaker.originalMaxSpeed;
        }
        else
        {
            ProjectileScript projectile = hit.gameObject.GetComponent<ProjectileScript>();
            if (projectile && (projectile.OwningType == ProjectileScript.OwnerType.Unknown))
            {
                if (_slowedProjectiles.Contains(projectile))
                    return;

                _slowedProjectiles.Add(projectile);
                // Projectiles get their current velocity scaled once instead of a speed cap, and
                // the list keeps a projectile that re-enters from being slowed again.
                projectile.rigidbody.velocity = _baseScript.customCostMultiplier * projectile.rigidbody.velocity;
            }
        }
    }

    void OnTriggerExit(Collider hit)
    {
        DamageTakerScript damageTaker = hit.gameObject.GetComponent<DamageTakerScript>();
        if (damageTaker)
        {
            if (_frozenItems.Contains(damageTaker))
            {
                damageTaker.maxSpeed = damageTaker.originalMaxSpeed;
            }
        }
    }

    public void ItemDepleted(ItemBaseScript item)
    {
        foreach (DamageTakerScript frozenItem in _frozenItems)
        {
            // Targets destroyed since they were frozen compare equal to null in Unity and are
            // skipped.
            if (frozenItem == null)
                continue;

            frozenItem.maxSpeed = frozenItem.originalMaxSpeed;
        }
    }
}
