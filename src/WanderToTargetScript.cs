/*
 * Moves an enemy's target position around a target, which is the home planet if none is set. At
 * most every minUpdateSpeed of game time, it adds a random step to a wander angle. It then sets
 * the target position to a point preferredDistance from the target, turned about z by that angle.
 */
using UnityEngine;

public class WanderToTargetScript : MonoBehaviour
{
	public Transform target;
	public float minTargetSearchDistance;
	public float maxTargetSearchDistance;
	public float closeRange;
	public float wanderUpdateSpeed;
	public float minUpdateSpeed;

	float currentWander;
	float nextWanderUpdateTime;
	EnemyBaseScript self;

	void Start () {
		self = GetComponent<EnemyBaseScript>();

		if (target == null && PlayerHomePlanetScript.Instance != null)
		{
			target = PlayerHomePlanetScript.Instance.transform;
		}

		nextWanderUpdateTime = GameStateScript.Instance.GameTime() + minUpdateSpeed;
	}
	
	void Update () {
		if (target == null || self == null)
		{
			return;
		}

		float currentTime = GameStateScript.Instance.GameTime();
		if (nextWanderUpdateTime > currentTime)
		{
			return;
		}

		// The step is at least minUpdateSpeed long because updates are spaced by that interval, so
		// wander builds up with elapsed time.
		float batchedDeltaTime = Mathf.Max(minUpdateSpeed, GameStateScript.Instance.DeltaTime());
		nextWanderUpdateTime = currentTime + minUpdateSpeed;

		currentWander += batchedDeltaTime * MathHelpers.Random() * wanderUpdateSpeed;
		currentWander = MathHelpers.ClampDegrees(currentWander);

		Vector3 direction = target.position - transform.position;
		float distance = direction.magnitude;
		direction.Normalize();

		float preferredDistance = maxTargetSearchDistance;

		if (distance < closeRange)
		{
			// Inside closeRange, the distance shrinks linearly toward minTargetSearchDistance. For
			// example, with max 10, min 4, closeRange 8 and distance 2, it is 10 − 6 × (6/8) =
			// 5.5.
			preferredDistance -= (maxTargetSearchDistance - minTargetSearchDistance) * ((closeRange - distance) / closeRange);
		}

		Quaternion rotation = Quaternion.AngleAxis(currentWander, Vector3.forward);
		Vector3 goal = rotation * (preferredDistance * direction);
		goal.z = 0.0f;

		// Subtracting the rotated offset keeps the chosen point on this object's side of the
		// target, turned by the wander angle.
		self.m_targetPosition = target.position - goal;
	}
}
