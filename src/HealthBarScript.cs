/*
 * Keeps a health bar whose fill and color follow a progress value. With a prefab set, it spawns a
 * separate bar that follows this object and is destroyed with it; otherwise it uses a slider and
 * sliced sprite on this object.
 */
using UnityEngine;

public class HealthBarScript : MonoBehaviour
{
    public GameObject  BarPrefab;
    public Color       HealthyColor;
    public Color       DangerousColor;

    private GameObject healthBarInstance;
    private UISlider   Slider;
    private UIFollowTarget Follower;
    private UISlicedSprite Fill;

    void Awake()
    {
        if (BarPrefab != null) {
            // The spawned bar belongs to this component and is destroyed in OnDestroy.
            healthBarInstance = (GameObject)Instantiate (BarPrefab);
            Follower = healthBarInstance.GetComponent<UIFollowTarget>();
            if (Follower != null) {
                Follower.target = gameObject.transform;                
            }                
            
            Slider = healthBarInstance.GetComponent<UISlider>();
            Fill = healthBarInstance.GetComponentInChildren<UISlicedSprite>();
        } else {
            Slider = GetComponent<UISlider>();
            Fill = GetComponentInChildren<UISlicedSprite>();
        }        
    }

    void OnDestroy()
    {
        // Only a bar spawned from the prefab is destroyed; components found on this object are
        // left alone.
        if (healthBarInstance != null) {
            Destroy (healthBarInstance);
        }        
    }

    public void Show(bool visible)
    {
        Utility.SetVisible (Slider.gameObject, visible, true);
        Utility.SetVisible (Fill.gameObject, visible, true);
    }

    public void Set(float progress)
    {
        // With no slider nothing changes, and the fill color is only updated alongside the slider.
        if (Slider != null) {
            Slider.sliderValue = progress;
            if (Fill != null) {
                // Progress 0 gives DangerousColor, 1 gives HealthyColor, and 0.5 a midway blend.
                Fill.color = MathHelpers.Lerp (DangerousColor, HealthyColor, progress);
            }
        }        
    }    
}
