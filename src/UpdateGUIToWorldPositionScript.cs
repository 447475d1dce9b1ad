/*
 * Keeps this GUI object over a fixed world point each frame by mapping the point through the world
 * camera's viewport into the GUI camera's space, flattened to z 0.
 */
using UnityEngine;

public class UpdateGUIToWorldPositionScript : MonoBehaviour {

    public Camera WorldCamera;
    public Camera GUICamera;
    public Vector3 WorldPosition;
    TweenPosition tween;
    
    // Use this for initialization
    void Start () {
        tween = gameObject.GetComponentInChildren<TweenPosition>();
    }
    
    // Update is called once per frame
    void Update () {
        Vector3 screenPosition = WorldCamera.WorldToViewportPoint(WorldPosition);
        screenPosition = GUICamera.ViewportToWorldPoint(screenPosition);
        screenPosition.z = 0;
        gameObject.transform.position = screenPosition;
        // Any child position tween is re-aimed from the new spot to 0.25 units above it.
        if (tween != null) {
            tween.from = screenPosition;
            tween.to = new Vector3(screenPosition.x, screenPosition.y + 0.25f, screenPosition.z);
        }
    }
}
