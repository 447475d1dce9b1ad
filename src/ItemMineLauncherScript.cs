/*
 * Launches mines once and destroys itself at the end of Start, doing nothing at all if no home
 * planet instance exists. The launch point lies beyond the primary weapon, away from the planet.
 * Each mine is spread sideways from that point by offset, spawned with an optional particle, given
 * a seek range from the base item's customHealthMultiplier and sent outward from the planet at
 * velocity.
 */
using UnityEngine;

public class ItemMineLauncherScript : MonoBehaviour
{
    public ProjectileScript launchedPrefab;
    public GameObject beginParticlePrefab;
    public float offset;
    public float velocity;
    public float extraForward; // in times the distance from center

    private ItemBaseScript _baseScript;

    void Awake()
    {
        _baseScript = GetComponent<ItemBaseScript>();
    }

    void Start()
    {
        // Make sure all the mines start close to the center:
        if (PlayerHomePlanetScript.Instance == null)
            return;

        Vector3 middlePoint = (WeaponSystemScript.Instance.GetPrimaryWeaponPosition());
        Vector3 toMiddle = middlePoint - PlayerHomePlanetScript.Instance.transform.position;

        // extraForward scales the planet-to-weapon vector; with the weapon 4 units out and
        // extraForward 0.5, the launch point sits 6 units out.
        middlePoint = middlePoint + extraForward * toMiddle;

        // Crossing with Z gives the direction perpendicular to toMiddle within the XY plane, used
        // to line the mines up side by side.
        Vector3 right = Vector3.Cross(toMiddle, Vector3.forward);
        right.Normalize();

        const int howMany = 1;
        // Centres the row on the launch point: with howMany 3 and offset 2 the offsets are -2, 0
        // and 2; with one mine the offset is 0.
        float fromMiddleOffset = -0.5f * (howMany - 1) * offset;
        for (int i = 0; i < howMany; ++i)
        {
            Vector3 fromMiddle = fromMiddleOffset * right;
            fromMiddleOffset += offset;

            Vector3 position = middlePoint + fromMiddle;
            Vector3 directionFromCenter = position - PlayerHomePlanetScript.Instance.transform.position;
            directionFromCenter.Normalize();

            if (beginParticlePrefab)
            {
                GameObject particle = (GameObject) Instantiate(beginParticlePrefab, position, Quaternion.identity);
                particle.active = true;
            }

            ProjectileScript mine = (ProjectileScript)Instantiate(launchedPrefab, position, Quaternion.identity);
            MovementSeekScript seekInstance = mine.GetComponent<MovementSeekScript>();
            seekInstance.maxTargetSearchDistance = _baseScript.customHealthMultiplier;
            // Search distance and wandering radius both follow customHealthMultiplier, the radius
            // at half of it.
            seekInstance.wanderingRadius = 0.5f*_baseScript.customHealthMultiplier;
            mine.gameObject.rigidbody.velocity = directionFromCenter*velocity;
        }

        Destroy(gameObject);
    }
}
