using UnityEngine;

public class ChangeSceneScript : MonoBehaviour
{
	/* PUBLIC VARIABLES */
	
	public bool kUseExplicitPauseLength;
	public float kExplicitPauseLength;
	public string kTheSceneName;

	/* PRIVATE VARIABLES */
	
	private float _pauseStopTime;

	
	/* PRIVATE METHODS */

	private void Start()
	{
		// Fixed at Start, so kExplicitPauseLength counts seconds from Start; without
		// kUseExplicitPauseLength this script never loads a scene.
		_pauseStopTime = Time.time + kExplicitPauseLength;
	}
	
	private void Update()
	{
		if (kUseExplicitPauseLength)
		{
			if (Time.time > _pauseStopTime)
			{
				DoChangeScene();
			}
		}
	}
	
	/// <summary>
	/// Perform the actual loading of the level.
	/// </summary>
	private void DoChangeScene()
	{
		Application.LoadLevel(kTheSceneName);
	}
}
