/*
 * Gives an item a lifetime: Start loads the countdown from customTimeMultiplier, Update subtracts
 * the game's frame time, and once it falls below zero Depleted fires before the object is
 * destroyed, so listeners can undo their effects first.
 */
using UnityEngine;

public class ItemBaseScript : MonoBehaviour
{
    public float []templateCostFactor;
    public float []templateHealthFactor;
    public float[] templateTimeFactor;
    [HideInInspector]
    public float customCostMultiplier;
    [HideInInspector]
    public float customHealthMultiplier;
    [HideInInspector]
    public float customTimeMultiplier;
    private float _timeLeftSeconds = 0.0f;

    public float TimeLeftSeconds
    {
        get { return _timeLeftSeconds; }
    }

    public delegate void ItemDepleted(ItemBaseScript sender);
    public event ItemDepleted Depleted;


	void Start ()
	{
	    _timeLeftSeconds = customTimeMultiplier;
	}

	void Update ()
	{
	    // With an empty templateTimeFactor array the item never counts down and never depletes on
	    // its own.
	    if (templateTimeFactor.Length > 0)
	    {
	        _timeLeftSeconds -= GameStateScript.Instance.DeltaTime();

	        if (_timeLeftSeconds < 0)
	        {
	            DoDepleteMyself();
	        }
	    }
	}

    private void DoDepleteMyself()
    {
        if (Depleted != null)
            Depleted(this);

        Destroy(gameObject);
    }
}
