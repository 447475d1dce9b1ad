/*
 * Spins the Rigidbody about axis each physics step through MoveRotation.
 */
using UnityEngine;

[RequireComponent(typeof (Rigidbody))]
public class RotateRigidbody : MonoBehaviour {
  public Vector3 axis = Vector3.up;
  public float speed = 7.0f;

  public void FixedUpdate() {
    // AngleAxis takes degrees, so speed 7 turns the body 7 degrees per second.
    Quaternion deltaRotation = Quaternion.AngleAxis(speed * Time.fixedDeltaTime, axis);
    rigidbody.MoveRotation( rigidbody.rotation * deltaRotation );
  }
}
