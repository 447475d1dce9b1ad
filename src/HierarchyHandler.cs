/*
 * Keeps a split object's parent and children attached to its pieces. PreSplit must run first: it
 * stores the parent and the child transforms and detaches the children, and PostSplit reads that
 * stored state. PostSplit may give the old parent the nearest piece and add Rigidbodies to the
 * other pieces, then moves each child that has a ShatterTool under its nearest piece or gives it a
 * Rigidbody. FindClosestPiece does the distance matching for both steps.
 */
using UnityEngine;

[RequireComponent (typeof (ShatterTool))]
public class HierarchyHandler : MonoBehaviour {
  private Transform parent;
  private Transform[] children;
  public bool forceNewParent = true;
  public float newParentRadius = 1.0f;
  public bool childOldParent = true;
  public bool forceNewChildren = true;
  public float newChildRadius = 1.0f;
  public bool childOldChildren = true;

  /// <summary>
  /// Records the parent and the children before the split. The children are detached, so the
  /// pieces do not copy them and they outlive the split object.
  /// </summary>
  public void PreSplit(Plane[] planes) {
    parent = transform.parent;
    children = new Transform[transform.childCount];
    for (int i = 0; i < children.Length; i++) {
      children[i] = transform.GetChild(i);
    }
    transform.DetachChildren();
  }

  public void PostSplit(GameObject[] newGameObjects) {
    // Pieces without a ShatterTool leave a null entry, which every later loop skips.
    var newShatterTool = new ShatterTool[newGameObjects.Length];
    for (int i = 0; i < newGameObjects.Length; i++) {
      newShatterTool[i] = newGameObjects[i].GetComponent<ShatterTool>();
    }

    if (parent != null) {
      var oldShatterTool = parent.GetComponent<ShatterTool>();
      if (oldShatterTool != null) {
        ShatterTool newParent = null;
        if (forceNewParent) {
          newParent = FindClosestPiece(oldShatterTool, newShatterTool, newParentRadius);
          if (newParent != null) {
            newParent.transform.parent = parent;
          }
        }

        if (childOldParent) {
          foreach (var piece in newShatterTool) {
            // Every non-null piece except the one handed to the parent gets its own Rigidbody.
            if (piece != null && piece != newParent) {
              piece.gameObject.AddComponent<Rigidbody>();
            }
          }
        }
      }
    }

    // Children without a ShatterTool stay detached after PreSplit; if no piece is in range or
    // forceNewChildren is off, the child is not reparented.
    foreach (Transform child in children) {
      var oldShatterTool = child.GetComponent<ShatterTool>();
      if (oldShatterTool != null) {
        var newParent = FindClosestPiece(oldShatterTool, newShatterTool, newChildRadius);
        if (forceNewChildren && newParent != null) {
          child.parent = newParent.transform;

        } else if (childOldChildren) {
          child.gameObject.AddComponent<Rigidbody>();
        }

      }
    }

  }

  ShatterTool FindClosestPiece(ShatterTool reference, ShatterTool[] pieces, float maxDistance) {
    var position = reference.Center;
    // Squared distances avoid square roots: with maxDistance 1, a piece 0.5 away (0.25) is taken
    // and one 1.2 away (1.44) is not.
    float maxDistance2 = maxDistance * maxDistance;

    ShatterTool closestPiece = null;
    // Starts at zero, so the null test accepts the first piece in range; later pieces replace it
    // only if strictly nearer.
    float closestDistance2 = 0;

    for (int i = 0; i < pieces.Length; i++) {
      var piece = pieces[i];
      if (piece != null) {
        var distance2 = (position - piece.Center).sqrMagnitude;
        if (distance2 < maxDistance2) {
          if (distance2 < closestDistance2 || closestPiece == null) {
            closestPiece = piece;
            closestDistance2 = distance2;
          }
        }
      }
    }

    return closestPiece;
  }

}
