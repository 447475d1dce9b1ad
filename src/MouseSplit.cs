using UnityEngine;
    
public class MouseSplit : MonoBehaviour {
  public ShatterScheduler scheduler;
  public int lineThickness = 5;
  bool _lineStarted;
  Vector3 _sp;

  public void Update () {
    if (Input.GetMouseButtonDown(0)) {
      _sp = Input.mousePosition;
      _lineStarted = true;
    }

    if (Input.GetMouseButtonUp (0) && _lineStarted) {
      var ep = Input.mousePosition;
      var cam = Camera.mainCamera;
      var near = cam.near;
      // The line's direction in world space on the near plane; crossed with each view ray, it
      // gives a plane through the line.
      var lineDirection = cam.ScreenToWorldPoint (new Vector3 (ep.x, ep.y, near)) - cam.ScreenToWorldPoint (new Vector3 (_sp.x, _sp.y, near));
 
      // Samples lineThickness rays along the line; t runs from 0 to (n-1)/n, so the end point
      // itself is not cast. A click without a line gives no plane and slices nothing.
      for (int i = 0; i < lineThickness && lineDirection != Vector3.zero; i++) {
        var ray = cam.ScreenPointToRay (Vector3.Lerp (_sp, ep, (float)i / (float)lineThickness));
        RaycastHit outHit;
        if (Physics.Raycast (ray, out outHit)) {
          var origin = outHit.point;
          var normal = Vector3.Normalize (Vector3.Cross (lineDirection, ray.direction));
          var planes = new Plane[]{ new Plane (normal, origin) };
          if (scheduler != null) {
            scheduler.AddTask(new SplitTask(outHit.collider.gameObject, planes));
          }
          else {
            outHit.collider.SendMessage("ShatterPlanar", planes, SendMessageOptions.DontRequireReceiver);
          }
        }
      }
 
      // Cleared so a release without a matching press never slices.
      _lineStarted = false;
    }
  }
}
