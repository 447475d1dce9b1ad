using UnityEngine;

/// <summary>
/// Class that makes the game object disappear when its lifetime has expired.
/// </summary>
public class LifeTimeScript : MonoBehaviour
{
    /// <summary>
    /// Amount of seconds before the game object disappears.
    /// </summary>
    public float amountOfSeconds;

    /// <summary>
    /// Prefab to use for the expiration.
    /// </summary>
    public GameObject ExpirationPrefab;

    /// <summary>
    /// Sound when the object expires.
    /// </summary>
    public AudioClip ExpirationSound;

    /// <summary>
    /// The time at which the object must disappear. Uses game time.
    /// </summary>
    private float expirationTimeInSeconds;

    /// <summary>
    /// Start this instance.
    /// </summary>
    private void Start()
    {
        // The expiry is measured on the GameStateScript clock, the same one Update compares
        // against.
        this.expirationTimeInSeconds =
            GameStateScript.Instance.GameTime() +
            this.amountOfSeconds;
    }

    /// <summary>
    /// Update this instance.
    /// </summary>
    private void Update()
    {
        float currentTime = GameStateScript.Instance.GameTime();

        // The check is strict, so an amountOfSeconds of 0 expires on the first frame in which the
        // clock has advanced.
        if (currentTime > this.expirationTimeInSeconds)
        {
            if (this.ExpirationPrefab)
            {
                // The expiration effect is spawned at the object's current position and rotation
                // before the object is removed.
                var expl = (GameObject)GameObject.Instantiate(this.ExpirationPrefab, this.transform.position, this.transform.rotation);
                expl.active = true;

                if (this.ExpirationSound)
                {
                    SoundManagerScript.PlaySound(expl.gameObject, this.ExpirationSound, 0f);
                }
            }

            var damageTaker = this.gameObject.GetComponent<DamageTakerScript>();
            // Damage takers are removed through MakeDisappear. Only objects without a
            // DamageTakerScript are destroyed directly.
            if (damageTaker)
            {
                damageTaker.MakeDisappear();
            }
            else
            {
                UnityEngine.Object.Destroy(this.gameObject);
            }
        }
    }
}
