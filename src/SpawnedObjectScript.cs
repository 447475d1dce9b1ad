using UnityEngine;

/// <summary>
/// Spawned object script associated to spawner script.
/// </summary>
public class SpawnedObjectScript : MonoBehaviour
{
    /// <summary>
    /// Destroyed event.
    /// </summary>
    public delegate void SpawnedObjectDestroyed(SpawnedObjectScript sender);

    #region Events

    /// <summary>
    /// The event to notify the object has been destroyed.
    /// </summary>
    public event SpawnedObjectDestroyed Destroyed;

    #endregion

    /// <summary>
    /// Handles the destroy event.
    /// </summary>
    private void OnDestroy()
    {
        // This is raised from OnDestroy, so it fires on any destruction, including scene unload.
        // The spawner uses it to free a slot.
        if (this.Destroyed != null)
        {
            this.Destroyed(this);
        }
    }
}
