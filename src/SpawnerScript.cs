using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// This element is automatically spawned at level start.
/// </summary>
public class SpawnerScript : MonoBehaviour
{
    /// <summary>
    /// The maximum number of objects spawned by this class.
    /// </summary>
    public int maximumNumberOfObjects;

    /// <summary>
    /// The maximum scale of a spawned object.
    /// </summary>
    public float maximumScale;

    /// <summary>
    /// The time before first spawning.
    /// </summary>
    public float initialTimeBeforeSpawning;

    /// <summary>
    /// The random range for regeneration time.
    /// </summary>
    public float randomRangeForRegeneration;

    /// <summary>
    /// Probability that a spawn happens when its time has come.
    /// </summary>
    public float spawnProbability;

    /// <summary>
    /// Minimum number of objects to spawn.
    /// </summary>
    public int minimumNumberToSpawn;

    /// <summary>
    /// Maximum number of objects to spawn.
    /// </summary>
    public int maximumNumberToSpawn;

    /// <summary>
    /// Distance to planet at which object should be spawned.
    /// </summary>
    public float distance;

    /// <summary>
    /// Spacing between spawned elements, across the spawn direction.
    /// </summary>
    public float spacing;

    /// <summary>
    /// The spawned object prefab.
    /// </summary>
    public SpawnedObjectScript spawnedObject;

    /// <summary>
    /// The game object that is instantiated when the spawned element is created.
    /// </summary>
    public GameObject instantiatedObject;

    /// <summary>
    /// Sound to play when the object appears.
    /// </summary>
    public AudioClip AppearanceSound;

    /// <summary>
    /// Next time for spawn.
    /// </summary>
    private float nextTimeForSpawn;

    /// <summary>
    /// List of elements spawned.
    /// </summary>
    private List<SpawnedObjectScript> objectsManaged = new List<SpawnedObjectScript>();

    /// <summary>
    /// The spawn number variation.
    /// </summary>
    private int spawnNumberVariation;

    /// <summary>
    /// Function to spawn object at this position.
    /// </summary>
    /// <param name="position">The position.</param>
    private void SpawnAtPosition(Vector3 position)
    {
        var spawned = (SpawnedObjectScript)GameObject.Instantiate(this.spawnedObject, position, this.transform.rotation);

        // The scale factor lies between 1 and 1 + maximumScale and multiplies the prefab's scale.
        // A maximumScale of 0.5 gives ×1 to ×1.5.
        float initialScale = 1f + this.maximumScale * UnityEngine.Random.Range(0f, 1f);
        spawned.transform.localScale = initialScale * spawned.transform.localScale;
        // Subscribing here lets a destroyed object free its slot in objectsManaged.
        spawned.Destroyed += this.ObjectDestroyed;

        // A spawned object inherits the spawner's velocity only when both have a rigidbody.
        if (spawned.rigidbody && this.gameObject.rigidbody)
        {
            // Gets the speed vector of the spawner.
            spawned.rigidbody.velocity = this.gameObject.rigidbody.velocity;
        }

        if (this.instantiatedObject)
        {
            var effect = (GameObject)GameObject.Instantiate(this.instantiatedObject, position, spawned.transform.rotation);
            effect.active = true;
        }

        if (this.AppearanceSound)
        {
            SoundManagerScript.PlaySound(spawned.gameObject, this.AppearanceSound, 0f);
        }

        this.objectsManaged.Add(spawned);
    }

    /// <summary>
    /// Function on start.
    /// </summary>
    private void Start()
    {
        // The count range is inclusive. With a minimum of 2 and a maximum of 4, the variation is
        // 3, and the exclusive upper bound of Random.Range gives 2 to 4.
        this.spawnNumberVariation = this.maximumNumberToSpawn - this.minimumNumberToSpawn + 1;

        this.setTimeOfNextSpawn();
    }

    /// <summary>
    /// Update this instance.
    /// </summary>
    private void Update()
    {
        // Without a home planet nothing spawns and the timer is not reset, so spawning resumes on
        // the first frame the planet exists.
        if (GameStateScript.Instance.GameTime() > this.nextTimeForSpawn && PlayerHomePlanetScript.Instance != null)
        {
            if (MathHelpers.Random(this.spawnProbability))
            {
                this.TriggerSpawn();
            }

            // The timer is reset whether or not the probability roll fired.
            this.setTimeOfNextSpawn();
        }
    }

    /// <summary>
    /// The object has been destroyed.
    /// </summary>
    /// <param name="sender">The sender.</param>
    public void ObjectDestroyed(SpawnedObjectScript sender)
    {
        this.objectsManaged.Remove(sender);
    }

    /// <summary>
    /// Sets the time of next spawn.
    /// </summary>
    private void setTimeOfNextSpawn()
    {
        // initialTimeBeforeSpawning is the base delay before every spawn, not only the first.
        this.nextTimeForSpawn = GameStateScript.Instance.GameTime() + this.initialTimeBeforeSpawning +
            Random.Range(0f, 1f) * this.randomRangeForRegeneration;
    }

    /// <summary>
    /// Called upon spawn.
    /// </summary>
    private void TriggerSpawn()
    {
        int number = this.minimumNumberToSpawn + Random.Range(0, this.spawnNumberVariation);
        // The count is capped by the free slots. When no slot is free, the loop below spawns
        // nothing.
        number = Mathf.Min(number, this.maximumNumberOfObjects - this.objectsManaged.Count);

        var orientation = this.transform.rotation * Vector3.down;
        var normalToOrientation = this.transform.rotation * Vector3.left;
        orientation.Normalize();
        normalToOrientation.Normalize();
        normalToOrientation *= this.spacing;

        // Objects are lined up across the spawn direction and centred on it. Three objects with an
        // spacing of 2 sit at offsets -2, 0 and +2.
        var firstPosition = this.transform.position + this.distance * orientation - 0.5f * (number - 1) * normalToOrientation;

        for (int i = 0; i < number; ++i)
        {
            // Z is forced to 0 so every spawned object lies on the play plane.
            this.SpawnAtPosition(new Vector3(firstPosition.x, firstPosition.y, 0f));
            firstPosition += normalToOrientation;
        }
    }
}
