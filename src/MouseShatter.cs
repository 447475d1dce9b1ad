/*
 * Shatters whatever a left click hits, at the hit point, through the scheduler's queue when one is
 * set and otherwise by an immediate message.
 */
using UnityEngine;

public class MouseShatter : MonoBehaviour {
  public ShatterScheduler scheduler;
  public void Update() {
    if (Input.GetMouseButtonDown(0)) {
      RaycastHit hit;
      if (Physics.Raycast(Camera.mainCamera.ScreenPointToRay(Input.mousePosition), out hit)) {
        if (scheduler != null) {
          scheduler.AddTask(new ShatterTask(hit.collider.gameObject, hit.point));
        }
        else {
          hit.collider.SendMessage("ShatterWorld", hit.point, SendMessageOptions.DontRequireReceiver);
        }
      }
    }
  }
}
