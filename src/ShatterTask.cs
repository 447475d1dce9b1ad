/*
 * Holds a ShatterWorld message for later; the point is stored in the object's local space so it
 * follows the object, and Run skips destroyed objects.
 */
using UnityEngine;

public class ShatterTask : IShatterTask {

  GameObject gameObject;
  Vector3 relativePosition;

  public ShatterTask(GameObject gameObject, Vector3 point) {
    this.gameObject = gameObject;
    relativePosition = gameObject.transform.InverseTransformPoint(point);
  }

  public void Run() {
    if (gameObject) {
      Vector3 point = gameObject.transform.TransformPoint(relativePosition);
      gameObject.SendMessage("ShatterWorld", point, SendMessageOptions.DontRequireReceiver);
    }
  }

}
