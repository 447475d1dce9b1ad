/*
 * Drags a clicked Rigidbody toward the mouse: Update grabs it on press and drops it on release,
 * while FixedUpdate pushes the held body every physics step.
 */
using UnityEngine;

public class MouseForce : MonoBehaviour {
  public float force = 25f;
  private Rigidbody activeBody = null;
  private Vector3 sticky;
  private float grabDistance;

  public void Update() {
    GrabBody();
    ReleaseBody();
  }

  public void FixedUpdate() {
    MoveBody();
  }

  private void GrabBody() {
    if (activeBody == null && Input.GetMouseButtonDown(0)) {
      var camera = Camera.mainCamera;

      Ray mouseRay = camera.ScreenPointToRay(Input.mousePosition);

      RaycastHit hit;
      if (Physics.Raycast(mouseRay, out hit)) {
        if (hit.rigidbody != null) {
          activeBody = hit.rigidbody;

          // The hit point is kept in the body's local space and the hit distance as depth, so the
          // grab point follows the body as it turns.
          sticky = activeBody.transform.InverseTransformPoint(hit.point);
          grabDistance = hit.distance;
        }
      }
    }
  }

  private void ReleaseBody() {
    if (activeBody != null && Input.GetMouseButtonUp(0)) {
      activeBody = null;
    }
  }

  private void MoveBody() {
    if (activeBody != null) {
      var screenPoint = new Vector3(Input.mousePosition.x, Input.mousePosition.y, grabDistance);
      var mousePoint = Camera.mainCamera.ScreenToWorldPoint(screenPoint);
      var grabPoint = activeBody.transform.TransformPoint(sticky);
      Debug.DrawLine(mousePoint, grabPoint, Color.red);
      // The impulse grows with the gap: force 25 and a 0.02 s step give a factor of 0.5, so a
      // 2-unit gap yields an impulse of 1.
      var mouseForce = (mousePoint - grabPoint) * (force * Time.fixedDeltaTime);
      activeBody.AddForceAtPosition(mouseForce, grabPoint, ForceMode.Impulse);
    }
  }
}
