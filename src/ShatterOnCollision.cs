/*
 * Shatters this object where a strong enough collision touches it, at most once per delay seconds;
 * Update advances the timer that OnCollisionEnter checks and resets.
 */
using UnityEngine;

public class ShatterOnCollision : MonoBehaviour {
  public ShatterScheduler scheduler;

  /// threshold in newtons for shattering
  public float impactThreshold = 1;

  /// seconds to wait before shattering again
  public float delay = 0.5f;

  float lastShatter;

  public void Update() {
    lastShatter += Time.deltaTime;
  }

  public void OnCollisionEnter(Collision collision) {
    if (lastShatter >= delay) {
      if (collision.impactForceSum.magnitude >= impactThreshold) {
        // Uses the first contact against the colliding object and shatters the touched collider's
        // object at that point; the break keeps it to one shatter per collision.
        foreach (var contact in collision.contacts) {
          if (contact.otherCollider == collision.collider) {
            if (scheduler != null) {
              scheduler.AddTask(new ShatterTask(contact.thisCollider.gameObject, contact.point));
            } else {
              contact.thisCollider.SendMessage("ShatterWorld", contact.point, SendMessageOptions.DontRequireReceiver);
            }
            lastShatter = 0;
            break;
          }
        }
      }
    }
  }
}
