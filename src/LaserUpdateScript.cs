/*
 * Each frame after updates, this stretches and places a beam object from the firing weapon along
 * its rolled forward direction, ending at the closest touched collider's bounds center or at the
 * projectile's max distance. When the weapon stops firing, the projectile is depleted instead. A
 * short hold keeps the beam from growing right after a hit. Both end visualizers get offsets
 * derived from the half length.
 */
using UnityEngine;

public class LaserUpdateScript : MonoBehaviour
{
    public VisualizerScript startVisualizer;
    public VisualizerScript endVisualizer;

    private ProjectileScript projectile;

    /// <summary>
    /// Game time and beam length of the last frame with collision. Both start at -1, so the hold
    /// below acts only after a first recorded hit.
    /// </summary>
    private float lastHitTime = -1f;
    private float lastHitDistance = -1f;

    void Start()
    {
        projectile = GetComponent<ProjectileScript>();
        transform.localScale = new Vector3(transform.localScale.x, transform.localScale.y, projectile.maxDistance);

        // Places the beam at once, so it is positioned before its first rendered frame.
        LateUpdate();
    }

    void LateUpdate ()
    {
        if (!projectile.OriginalWeapon.IsFiring)
        {
            projectile.DepleteMyself();
            return;
        }

        Transform sourceTransform = projectile.OriginalWeapon.transform;

        Vector3 sourceForward = sourceTransform.rotation * Vector3.forward;

        // Rolls the weapon's forward about world z by yawAdjustment degrees.
        Vector3 shootingDirection = Quaternion.AngleAxis(projectile.OriginalWeapon.yawAdjustment, Vector3.forward) * sourceForward;

        shootingDirection.Normalize();

        float laserDistance = projectile.maxDistance;

        if (projectile.HasCollision)
        {
            var target = projectile.GetOnTriggerStayClosest(sourceTransform.position);

            if (target != null)
            {
                Vector3 offset = target.collider.bounds.center;
                laserDistance = (offset - sourceTransform.position).magnitude;
            }
        }

        float currentTime = GameStateScript.Instance.GameTime();

        // For 0.15 game seconds after a hit the beam may shorten but not grow. Example: a hit at
        // length 40, then 0.1 s later no target (max 100), keeps it at 40.
        if (laserDistance > lastHitDistance && currentTime < lastHitTime + 0.15f)
        {
            laserDistance = lastHitDistance;
        }

        if (projectile.HasCollision)
        {
            lastHitTime = currentTime;
            lastHitDistance = laserDistance;
        }

        // The object sits at the midpoint, half the length out, and its z scale becomes the full
        // length.
        float newDistance = laserDistance * 0.5f;

        transform.position = sourceTransform.position + newDistance * shootingDirection;

        // Rolled as the shooting direction is, so the beam is stretched along it.
        transform.rotation = Quaternion.AngleAxis(projectile.OriginalWeapon.yawAdjustment, Vector3.forward) * sourceTransform.rotation;

        if (endVisualizer != null)
        {
            endVisualizer.m_distanceFromVisualizer = newDistance;
        }
        if (startVisualizer != null)
        {
            startVisualizer.m_distanceFromVisualizer = -newDistance + 20;
        }

        transform.localScale = new Vector3(transform.localScale.x, transform.localScale.y, 2 * newDistance);
    }
}
