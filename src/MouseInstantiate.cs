/*
 * On each left click, spawns the prefab at the mouse ray's origin and, if it has a Rigidbody,
 * launches it along the ray at projectileSpeed.
 */
using UnityEngine;

public class MouseInstantiate : MonoBehaviour {
  public GameObject prefab;
  public float projectileSpeed = 7.0f;

  public void Update() {
    if (Input.GetMouseButtonDown(0) && prefab != null) {
      Ray ray = Camera.mainCamera.ScreenPointToRay(Input.mousePosition);
      GameObject instance = (GameObject)Instantiate(prefab, ray.origin, Quaternion.identity);
      if (instance.rigidbody != null) {
        instance.rigidbody.velocity = ray.direction * projectileSpeed;
      }
    }
  }
}
