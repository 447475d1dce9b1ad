using UnityEngine;

/// <summary>
/// Holds the game state and maps it to Time.timeScale. Quit acts as the pause.
/// </summary>
public class GameStateScript : MonoBehaviour 
{
	public enum GameState
	{
		Regular,
		Quit,
		Dead,
		EndAnimation,
	}
	
	public InfoBoxScript youDiedInfo;
	// The in-game help box and the localization keys of its pages, as the scene assigns them.
	public InfoBoxScript helpInfo;
	public string[] helpTitleIds;
	public string[] helpTextIds;
	
	private GameState currentState;
	[HideInInspector]
	public GameState CurrentState {
		get { return currentState; }
	}
	
	[HideInInspector]
	public float initialTime;
	// Set by the defeat screen when the level is lost: no more tooltips.
	[HideInInspector]
	public bool stopTooltipDisplay;
	
	private static GameStateScript instance;
	
	[HideInInspector]
	public static GameStateScript Instance {
		get { return instance; }
	}
	
	[HideInInspector]
	public bool FireWeapons {
		set {
			if (WeaponSystemScript.Instance != null) {
				WeaponSystemScript.Instance.FireWeapons(value);
			}
		}
	}

	// Set when the level is won.
	[HideInInspector]
	public bool Victory;

	// Cleared when the level has ended: the game is no longer being played.
	bool isPlaying;
	[HideInInspector]
	public bool IsPlaying {
		get { return isPlaying; }
		set { isPlaying = value; }
	}

	bool pauseGame;
	[HideInInspector]
	public bool PauseGame {
		get { return pauseGame; }
		set { pauseGame = value; }
	}

	#region MonoBehaviour methods
	void Awake()
	{
		// this way we trigger the Save Data load
		SaveData save = SaveData.Instance;
		GameData.Instance.useAlternateCoreLoss = true;
		instance = this;
	}
	
	// Use this for initialization
	void Start() 
	{
		currentState = GameState.Regular;
		initialTime = GameTime();
		pauseGame = false;
		isPlaying = true;
		PlayerHomePlanetScript.Instance.Died += new PlayerHomePlanetScript.PlayerDied(PlayerDied);
	}
	
	void ModifySystems()
	{
		// Quit freezes time. Regular and Dead run at normal speed. This is reapplied every frame
		// from Update, so the state always decides the time scale.
		switch (currentState) {
		case GameState.Regular:
		case GameState.Dead:
			Time.timeScale = 1;
			break;
		case GameState.Quit:
			Time.timeScale = 0;
			break;
		}
	}
	
	// Update is called once per frame
	void Update() 
	{
		ModifySystems();
	}
	#endregion
	
	private float pausedUntil = -1f;

	#region GameStateScript methods
	public void TriggerDamage()
	{
		// Shows the message, pauses input handling and enables gamepad button assignment.
		youDiedInfo.Show(new string[]{"You need to go back home to pick up a new shield!"}, new string[]{"(Double click to continue)"}, 1);
		PrepareToShow();
		pauseGame = true;
		if (AssignGamepadButtonsScript.Instance != null) {
			AssignGamepadButtonsScript.Instance.ReinitializeNeighbors(true);
		}
	}

	public bool GetSystemIsPausedUntil()
	{
		// True while a timed pause from SetPauseWeaponSystem is running or while pauseGame is set.
		return GameTime() < pausedUntil || pauseGame;
	}
	
	public void SetPauseWeaponSystem(float time)
	{
		pausedUntil = GameTime() + time;
		FireWeapons = false;	
	}
	
	public void PrepareToHide()
	{
		currentState = GameState.Regular;
        MusicManagerScript.Instance.PlayOrStop(false);
		ModifySystems();
	}
	
	public void PrepareToShow()
	{
		// The state is set before ModifySystems, so the time scale changes at once instead of on
		// the next Update.
		currentState = GameState.Quit;
		FireWeapons = false;
		ModifySystems();
		MusicManagerScript.Instance.PlayOrStop(true);
	}
	

	public void PlayerDied(PlayerHomePlanetScript player)
	{
		currentState = GameState.Dead;
	}

	public void ToggleHelp()
	{
		// Opens the help box on its first page; a scene without one shows nothing.
		if (helpInfo != null) {
			helpInfo.Show(helpTitleIds, helpTextIds, 0f);
		}
	}
	#endregion
	
	/// <summary>
	/// Time.time follows timeScale, so timers built on it stop while the state is Quit.
	/// </summary>
	public float GameTime()
	{
		return Time.time;
	}
	
	public float DeltaTime()
	{
		return Time.deltaTime;
	}
}
