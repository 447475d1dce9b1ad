/*
 * Grows the item's area in X and Z by percentageGrowthPerSecond each second, up to
 * maximumScaleFactor times its starting size with Y kept fixed. Once the base item's remaining
 * time drops below the time needed to shrink, the growth turns negative and the area shrinks back,
 * never below its start size. The grown fraction, from 0 to 1, sets the sound volume and is
 * exposed as currentInfluenceScale, and the area also spins at rotationAngle degrees per second.
 */
using UnityEngine;

public class ItemInfluenceAreaScript : MonoBehaviour
{
    public float percentageGrowthPerSecond;
    public float maximumScaleFactor;
    public float rotationAngle;
    private Vector3 _originalScale;
    private Vector3 _maxScale;
    private ItemBaseScript _baseScript;
    private float _deltaInfluence;
    private float _shrinkDuration;
    private SoundScript _sound;

    [HideInInspector]
    public float currentInfluenceScale
    {
        get { return _deltaInfluence; }
    }

	void Awake ()
	{
	    _baseScript = GetComponent<ItemBaseScript>();
        _sound = GetComponent<SoundScript>();
	}

    void Start()
    {
        _originalScale = transform.localScale;
        _maxScale = maximumScaleFactor*_originalScale;
        // Only X and Z grow, so the maximum keeps the original height.
        _maxScale.y = _originalScale.y;
        _baseScript.Depleted += ItemDepleted;

        // For example, a factor of 3 and a growth of 0.5 give 6 seconds; once fewer than 6 seconds
        // remain, Update shrinks instead of growing.
        _shrinkDuration = maximumScaleFactor/percentageGrowthPerSecond;
    }

    void Update()
    {
        float delta = percentageGrowthPerSecond * GameStateScript.Instance.DeltaTime();

        if (_baseScript.TimeLeftSeconds < _shrinkDuration)
        {
            delta *= -1;
        }

        Vector3 newScale = new Vector3(transform.localScale.x + delta, _originalScale.y, transform.localScale.z + delta);

        newScale.x = Mathf.Min(newScale.x, _maxScale.x);
        newScale.z = Mathf.Min(newScale.z, _maxScale.z);

        newScale.x = Mathf.Max(_originalScale.x, newScale.x);
        newScale.z = Mathf.Max(_originalScale.z, newScale.z);

        // Example: original x of 1, maximum x of 3 and new x of 2 give 0.5.
        _deltaInfluence = (newScale.x - _originalScale.x)/(_maxScale.x - _originalScale.x);

        if (_sound)
            _sound.SetVolume(_deltaInfluence);

        transform.localScale = newScale;

        transform.RotateAround(Vector3.forward, Mathf.Deg2Rad * rotationAngle * GameStateScript.Instance.DeltaTime());
    }

    public void ItemDepleted(ItemBaseScript item)
    {
    }
}
