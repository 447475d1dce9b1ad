/*
 * Steers a rigidbody toward a damage taker. Update finds the nearest one within
 * maxTargetSearchDistance when none is set and caches its position. FixedUpdate turns that cached
 * point into a wanted velocity and a heading about the z axis, then moves velocity and rotation
 * toward them at limited rates scaled by game delta time.
 */
using UnityEngine;

public class MovementSeekScript : MonoBehaviour
{
	public float movementForce;
	public float pursueForce;
	public float rotationForce;
	public DamageTakerScript target;
	public float maxTargetSearchDistance;
	public bool stopWhenNoTarget;
	public Vector3 rotationLock;
	// Set by the mine launcher to half its seek radius.
	public float wanderingRadius;

	public class Steering {
		public Vector3 movement;
		public Quaternion rotation;
	}

	[HideInInspector]
	Vector3 currentTarget;
	Quaternion rotationLockQuaternion;

	void Start()
	{
		rotationLockQuaternion = Quaternion.Euler(rotationLock);
		// Runs Update once here so currentTarget is filled before the first FixedUpdate reads it.
		Update();
	}

	void Update()
	{
		if (target == null)
		{
			target = LevelScript.Instance.FindClosestDamageTaker(transform.position, maxTargetSearchDistance);
		}
		if (target)
		{
			currentTarget = target.transform.position;
		}
		else
		{
			// With no target, the aim point is 100 units along the object's own up axis, so it
			// keeps going the way it faces.
			currentTarget = transform.position + transform.rotation * (100.0f * Vector3.up);
		}
	}

	void FixedUpdate()
	{
		Steering steering = GetSteering();
		// Only movement is zeroed, so the object still turns toward the aim point while it stops.
		if (target == null && stopWhenNoTarget)
		{
			steering.movement = Vector3.zero;
		}
	
		// MoveTowards caps the velocity change per step at movementForce times delta time, so
		// velocity eases toward the wanted value instead of jumping.
		rigidbody.velocity = Vector3.MoveTowards(rigidbody.velocity, steering.movement, movementForce * GameStateScript.Instance.DeltaTime());

		gameObject.transform.localRotation = Quaternion.RotateTowards(gameObject.transform.localRotation, steering.rotation * rotationLockQuaternion, rotationForce * GameStateScript.Instance.DeltaTime());
	}

	Steering GetSteering()
	{
		Steering result = new Steering();

		Vector3 movementDirection = currentTarget - transform.position;
		movementDirection.Normalize();

		result.movement = pursueForce * movementDirection;

		// Using world forward as the up hint makes the look rotation turn about z.
		Quaternion angleToTarget = Quaternion.LookRotation(movementDirection, Vector3.forward);
		// Dropping x and y keeps only the spin about z.
		angleToTarget.x = 0.0f;
		angleToTarget.y = 0.0f;
		// z and w are scaled back to a unit quaternion, so the turn goes by the right angle.
		float length = Mathf.Sqrt(angleToTarget.z * angleToTarget.z + angleToTarget.w * angleToTarget.w);
		angleToTarget.z /= length;
		angleToTarget.w /= length;
		result.rotation = angleToTarget;

		return result;
	}
}
