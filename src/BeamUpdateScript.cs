/*
 * Grows the object's local x and y scale together at scaleYPerSecond per second of game-state time
 * on each physics step, and leaves z untouched.
 */
using UnityEngine;

public class BeamUpdateScript : MonoBehaviour {
    public float scaleYPerSecond;

    private VisualizerScript _visScript;
    
    void Start() {
        _visScript = GetComponent<VisualizerScript>();
    }

    public void FixedUpdate() {
        // E.g. a rate of 2 with a 0.02 delta adds 0.04 to both x and y.
        float scaleDiff = scaleYPerSecond * GameStateScript.Instance.DeltaTime();
        transform.localScale = new Vector3(transform.localScale.x + scaleDiff, transform.localScale.y + scaleDiff, transform.localScale.z);
    }
    
    // Update is called once per frame
    void Update() {
    }
}
