using UnityEngine;

/// <summary>
/// Add this script to a game object in your initial scene to stop
/// the application from running in the background.
/// </summary>
public class ApplicationStartScript : MonoBehaviour
{
	/* PRIVATE METHODS */

	private void Start()
	{
		// Application-wide setting, so it stays in force after this scene is unloaded.
		Application.runInBackground = false;
	}
}
