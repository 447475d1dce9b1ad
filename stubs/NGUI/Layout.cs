// Stand-in for the NGUI library's layout components (UIRoot, UIAnchor, UIPanel, UIGrid, UIDraggablePanel, UIFollowTarget), written for this project.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UIRoot : MonoBehaviour
{
    public int manualHeight = 720;
}

public class UIAnchor : MonoBehaviour
{
    public enum Side { BottomLeft, Left, TopLeft, Top, TopRight, Right, BottomRight, Bottom, Center }

    public Camera uiCamera;
    public Side side = Side.Center;
    public Vector2 relativeOffset = Vector2.zero;
}

public class UIPanel : MonoBehaviour
{
    public float alpha = 1f;
}

public class UIGrid : MonoBehaviour { }

public class UIDraggablePanel : MonoBehaviour
{
    /// <summary>Which axes the content may be dragged along.</summary>
    public Vector3 scale = Vector3.one;
    public Vector2 relativePositionOnReset = Vector2.zero;

    public UIPanel panel { get { return GetComponent<UIPanel>(); } }
    /// <summary>The stand-in does not measure the content, so this says whether horizontal dragging is allowed at all.</summary>
    public bool shouldMoveHorizontally { get { return scale.x != 0f; } }
    /// <summary>Nothing is drawn or clipped, so there is no content to move back.</summary>
    public void ResetPosition() { }
}

/// <summary>Each LateUpdate, puts its object where its target shows on screen, seen through gameCamera and placed through uiCamera.</summary>
public class UIFollowTarget : MonoBehaviour
{
    public Transform target;
    public Camera gameCamera;
    public Camera uiCamera;

    void LateUpdate()
    {
        if (target == null) return;
        if (gameCamera == null) gameCamera = Camera.main ?? CameraForLayer(target.gameObject.layer, false);
        if (uiCamera == null) uiCamera = CameraForLayer(gameObject.layer, true);
        if (gameCamera == null || uiCamera == null) return;
        Vector3 viewport = gameCamera.WorldToViewportPoint(target.position);
        if (viewport.z <= 0f) return;
        transform.position = uiCamera.ViewportToWorldPoint(viewport);
        Vector3 local = transform.localPosition;
        local.z = 0f;
        transform.localPosition = local;
    }

    // A camera that draws the layer; for the UI, one with a UICamera first.
    static Camera CameraForLayer(int layer, bool preferUI)
    {
        Camera[] cams = Camera.allCameras.Where(c => (c.cullingMask & (1 << layer)) != 0).ToArray();
        return (preferUI ? cams.FirstOrDefault(c => c.GetComponent<UICamera>() != null) : null) ?? cams.FirstOrDefault();
    }
}
