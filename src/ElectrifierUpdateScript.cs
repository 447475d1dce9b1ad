/*
 * Draws an electric arc from the firing weapon toward the nearest damage taker in range,
 * stretching the object along its z axis. Start picks the target once. Each Update then rebuilds
 * the arc from the weapon's current position, clamped to the projectile's range. Once the arc
 * reaches its end, a fizzle timer shrinks its width, and the projectile depletes itself when the
 * timer runs out.
 */
using UnityEngine;

public class ElectrifierUpdateScript : MonoBehaviour {
    public float sensitivityConstant;
    public float electrifyTimeAfterZero;

    public GameObject sparkLayer1;
    public GameObject sparkTargetLayer;
    public GameObject sparkGunLayer;

    private ProjectileScript _projectileScript;
    private GameObject _sparkTarget = null;
    private Vector3 _sparkGoal;
    private Vector3 _origScale;
    private float _lastStartTime;
    private float _fizzleTime;
    private bool _fizzling = false;
    private int _fizzleCount;
    /// <summary>
    /// Both limits are fixed in Start. The arm tip limit is the projectile's range, and the
    /// electric limit is that range times sensitivityConstant; e.g. 10 and 0.5 give 5 as the target
    /// search radius.
    /// </summary>
    private float _armTipDistanceLimit;
    private float _electricDistanceLimit;
    private bool _shouldExist;

    void Start() {
        _projectileScript = GetComponent<ProjectileScript>();
        _lastStartTime = GameStateScript.Instance.GameTime();
        _fizzling = false;
        _armTipDistanceLimit = _projectileScript.maxDistance;
        _electricDistanceLimit = sensitivityConstant * _armTipDistanceLimit;

        _origScale = transform.localScale;
        // Z scale carries the arc length, so it starts near zero until Update sets it.
        transform.localScale = new Vector3(_origScale.x, _origScale.y, 0.001f);
        _fizzleCount = 0;
        _lastStartTime = GameStateScript.Instance.GameTime();
        _shouldExist = FindSparkTarget();
        GameObject sparkLayer = (_sparkTarget != null) ?
            sparkTargetLayer : sparkGunLayer;
        SparkTarget(sparkLayer, transform.position);
    }

    private void SparkTarget(GameObject go, Vector3 position) {
        if (go == null)      {
            return;
        }
        GameObject effect =
            (GameObject)Instantiate(go, position, transform.rotation *
            go.transform.localRotation);
        effect.active = true;
    }

    private bool FindSparkTarget() {
        DamageTakerScript dtScript = LevelScript.Instance.FindClosestDamageTaker(transform.position, _electricDistanceLimit);
        _sparkTarget = (dtScript != null) ? dtScript.gameObject : null;
        return _sparkTarget != null;
    }

    /// <summary>
    /// Clamps a target to the weapon's reach. rayOut becomes the unit direction from the weapon,
    /// and min is the distance capped at the arm tip limit. The result lies min along that
    /// direction; e.g. a limit of 10 and a target 25 away give a point 10 out.
    /// </summary>
    private Vector3 GetReachablePoint(out Vector3 rayOut, out float min, Vector3 targetPosition) {
        Transform gunTransform = _projectileScript.OriginalWeapon.transform;
        rayOut = targetPosition - gunTransform.position;
        min = Mathf.Min(_armTipDistanceLimit, rayOut.magnitude);
        rayOut.Normalize();
        return gunTransform.position + min * rayOut;
    }

    // Update is called once per frame
    void Update() {
        float thisTime = GameStateScript.Instance.GameTime();
        float elapsed = thisTime - _lastStartTime;
        
        // Without a target, the projectile is removed on its first Update; otherwise it is removed
        // on the first frame after the fizzle time.
        if (!_shouldExist || (_fizzling && _fizzleTime < thisTime)) {
            _projectileScript.DepleteMyself();
            return;
        }
        Vector3 direction;
        float targetDistance;
        _sparkGoal = GetReachablePoint(out direction, out targetDistance,
            (_sparkTarget != null) ? _sparkTarget.transform.position : _sparkGoal);
        Vector3 gunPosition = _projectileScript.OriginalWeapon.transform.position;

        // Arc length grows at the projectile speed; e.g. 8 units per second after 0.5 s gives 4.
        float between = _projectileScript._CurSpeed * elapsed;
        float scale = 1;
        // The arc counts as full within 1% of the arm limit or at the target distance. Its length
        // is then clamped to both, and the fizzle timer starts on the first such frame only.
        if (between >= _armTipDistanceLimit * 0.99f || between >= targetDistance) {
            between = Mathf.Min(targetDistance, between);
            between = Mathf.Min(_armTipDistanceLimit, between);
            if (!_fizzling) {
                _fizzling = true;
                _fizzleTime = thisTime + electrifyTimeAfterZero;
                if (sparkLayer1 && _fizzleCount < 1) {
                    SparkTarget(sparkLayer1, gunPosition + between * direction);
                    _fizzleCount++;
                }
            }
            // Width shrinks linearly to 0 over the fizzle period; e.g. 0.25 s left of 1 s gives
            // 0.25.
            scale = (_fizzleTime - thisTime) / electrifyTimeAfterZero;
        }

        // The object sits at the arc's midpoint, so its z scale of between reaches from the weapon
        // to the tip; LookAt then turns z toward the goal.
        transform.position = gunPosition + 0.5f * between * direction;
        transform.localScale = new Vector3(scale * _origScale.x, scale *
            _origScale.y, between);
        transform.LookAt(_sparkGoal, Vector3.left);
    }
}
