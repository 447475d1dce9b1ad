using UnityEngine;

/// <summary>
/// World script.
/// </summary>
public class WorldScript : MonoBehaviour
{
    #region Public members

    /// <summary>
    /// Reference to the world in the database.
    /// </summary>
    public string referencesTo;

    /// <summary>
    /// Levels for this world.
    /// </summary>
    public LevelScript[] Levels;

    /// <summary>
    /// The map selected level index.
    /// </summary>
    [HideInInspector]
    public int mapSelectedLevel;

    #endregion

    /// <summary>
    /// Start this instance.
    /// </summary>
    private void Start()
    {
        // -1 marks that no level is selected on the map yet. It is not a valid index into Levels.
        this.mapSelectedLevel = -1;
    }

    /// <summary>
    /// Update this instance.
    /// </summary>
    private void Update()
    {
    }
}
