/*
 * Keeps the player's progress and settings in a persistent singleton component. On the first
 * instance, Awake loads the XML save file from the persistent data path; if that fails, it builds
 * a new game from a bundled template and writes it to disk. The deserialized config sits in a
 * static field that the lookups and mutators edit in place, and nothing reaches disk until Save is
 * called. World and level queries combine the player's records with GameData's level tables,
 * matched by world id and level index. Start, which runs after Awake has filled the config, builds
 * a shared resolution table once and applies resolution, selected world and language.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using System.Collections;
using System.IO;
using UnityEngine;

public class SaveData : MonoBehaviour {
	private const string SaveFilename = "save_game.xml";
	private static SaveData _instance = null;

	public bool useAlternateNewGame;
	public TextAsset saveSchema;
	public TextAsset newGameFile;
	public TextAsset alternateNewGameFile;
	/// <summary>
	/// newGameFirstLevels and newGameLevelCounts must each have at least as many entries as this
	/// array, or SetupNewGame throws IndexOutOfRangeException.
	/// </summary>
	public string[] newGameWorlds;
	public int[] newGameFirstLevels;
	public int[] newGameLevelCounts;
	/// <summary>
	/// Set in Initialize. Load, Save, HasSaveFile and StartNewGame all use this path.
	/// </summary>
	private string _savePath;
	/// <summary>
	/// Written when LoadImageFromFile's request completes. GetLevelTexture returns whatever this
	/// field currently holds.
	/// </summary>
	private Texture2D _texture;

	private Type _configType = typeof(xsd_EDF_Config);
	
	/// <summary>
	/// Static player config, edited in place by most methods without a null check. PlayerData
	/// exposes it.
	/// </summary>
	private static xsd_EDF_Config _edf = null;
	/// <summary>
	/// A zero value means the resolution table has not been built yet. Because the field is static,
	/// only the first Start in a run fills Resolutions, which avoids duplicate-key exceptions from
	/// Dictionary.Add.
	/// </summary>
	private static int _resHeight = 0;
	private static int _resWidth = 0;
	public static Dictionary<string, string> Resolutions = new Dictionary<string, string> ();

	[HideInInspector]
	public static bool HasInstance { get {return _instance != null;} }
	
	[HideInInspector]
	public xsd_EDF_Config PlayerData { get {return _edf; } }
	
	[HideInInspector]
	public static SaveData Instance {
		get {
			if (_instance == null)
			{
				_instance = FindObjectOfType(typeof(SaveData)) as SaveData;
			}				
			return _instance;
		}
	}

	void Awake () {
		if (_instance == null) {
			_instance = this;
			DontDestroyOnLoad (gameObject);
			// Loads or creates the config before any Start runs, so ApplyOptions in Start finds
			// _edf filled.
			_instance.Initialize ();
		} else {
			Destroy (gameObject);
		}
	}
	
	void OnEnable() {
		if (_instance == null)
			_instance = this;
	}

	/// <summary>
	/// Example: a 1920x1080 screen adds 1920x1080, 1536x864, 1280x720 and 960x540. The casts
	/// truncate, so a width of 1366 divided by 1.5 gives 910.
	/// </summary>
	void Start () {
		if (_resHeight == 0) {
			_resHeight = Screen.currentResolution.height;
			_resWidth = Screen.currentResolution.width;

			string r = string.Format (LanguageSupport.esk (), _resWidth, _resHeight);
			Resolutions.Add (LanguageSupport.esl (), r);
			
			r = string.Format (LanguageSupport.esk (), (int)(_resWidth / 1.25f), (int)(_resHeight / 1.25f));
			Resolutions.Add (LanguageSupport.esm (), r);
			
			r = string.Format (LanguageSupport.esk (), (int)(_resWidth / 1.5f), (int)(_resHeight / 1.5f));
			Resolutions.Add (LanguageSupport.esn (), r);
			
			r = string.Format (LanguageSupport.esk (), (int)(_resWidth / 2f), _resHeight / 2);
			Resolutions.Add (LanguageSupport.eso (), r);
		}
		ApplyOptions ();
	}

	void OnDestroy() {
		if (_instance == this)
			_instance = null;
	}

	/// <summary>
	/// Only a strictly greater score counts, so equalling the highscore returns false. A null info
	/// also returns false.
	/// </summary>
	public bool IsNewHighscore (xsd_ct_LevelInfo info, int score) {
		if (info == null)
			return false;
		return score > info.Highscore;
	}

	/// <summary>
	/// Keeps the old best in HighscorePrevious before overwriting it. When no current level
	/// resolves, IsNewHighscore returns false and nothing is touched.
	/// </summary>
	public bool UpdateHighscore(int score) {
		xsd_ct_LevelInfo currentLevel = GetCurrentLevel ();
		bool newHighscore = IsNewHighscore (currentLevel, score);
		if (newHighscore) {
			currentLevel.HighscorePrevious = currentLevel.Highscore;
			currentLevel.Highscore = score;
			currentLevel.HighscoreDate = DateTime.Now;
		}
		return newHighscore;
	}

	/// <summary>
	/// Rank of a level result: the star count the selected level's score limits give the credits;
	/// -1 when no world is selected.
	/// </summary>
	public int GetRankFromCredits (int credits) {
		xsd_ct_WorldInfo info = GetWorld (PlayerData.SelectedWorld);
		return info == null ? -1 : GameData.Instance.GetStarCount (info.ReferencesTo, info.SelectedLevel, credits);
	}

	/// <summary>
	/// Returns false when no file exists at _savePath or when LoadConfig fails.
	/// </summary>
	public bool Load() {
		if (HasSaveFile ())
			return LoadConfig (_savePath);
		return false;
	}
	
	public void Save () {
		SaveConfig (_savePath);
	}
	
	/// <summary>
	/// Returns the first world record whose ReferencesTo equals id. It returns null for a null or
	/// empty id or when no records exist.
	/// </summary>
	public xsd_ct_WorldInfo GetWorld (string id) {
		if (!string.IsNullOrEmpty (id) && PlayerData.WorldInfo != null) {
			foreach (xsd_ct_WorldInfo wi in PlayerData.WorldInfo) {
				if (wi.ReferencesTo.Equals (id)) {
					return wi;
				}
			}
		}
		return null;
	}
	
	/// <summary>
	/// The four Find methods share one pattern: return the first entry in the given list whose Id
	/// equals id, otherwise null.
	/// </summary>
	public xsd_ct_Equipment FindWeaponPrimarySlot (string id) {
		if (!string.IsNullOrEmpty (id) && PlayerData.WeaponPrimary != null) {
			foreach (xsd_ct_Equipment eq in PlayerData.WeaponPrimary) {
				if (eq.Id.Equals (id)) {
					return eq;
				}
			}
		}
		return null;
	}
	
	public xsd_ct_Equipment FindWeaponSecondarySlot (string id) {
		if (!string.IsNullOrEmpty (id) && PlayerData.WeaponSecondary != null) {
			foreach (xsd_ct_Equipment eq in PlayerData.WeaponSecondary) {
				if (eq.Id.Equals (id)) {
					return eq;
				}
			}
		}
		return null;
	}
	
	public xsd_ct_Equipment FindItemSlot (string id) {
		if (!string.IsNullOrEmpty (id) && PlayerData.Item != null) {
			foreach (xsd_ct_Equipment eq in PlayerData.Item) {
				if (eq.Id.Equals (id)) {
					return eq;
				}
			}
		}
		return null;
	}
	
	public xsd_ct_Equipment FindShieldSlot (string id) {
		if (!string.IsNullOrEmpty (id) && PlayerData.Shield != null) {
			foreach (xsd_ct_Equipment eq in PlayerData.Shield) {
				if (eq.Id.Equals (id)) {
					return eq;
				}
			}
		}
		return null;
	}
	
	public string GetSelectedSceneName () {
		if (string.IsNullOrEmpty (PlayerData.SelectedWorld))
			return null;
		
		string currentWorld = PlayerData.SelectedWorld;
		xsd_ct_WorldInfo info = GetWorld (currentWorld);
		
		if (info == null)
			return null;
		// Passes the player's selected level index into GameData's table for the same world id. An
		// index beyond that table yields null.
		return GameData.Instance.GetSceneName (currentWorld, info.SelectedLevel);
	}
	
	/// <summary>
	/// When the running scene differs from the selected one, it scans every world and level for a
	/// matching scene name. The first match becomes the selection; with no match, the selection
	/// stays as it was.
	/// </summary>
	public void SelectLoadedLevel () {
		string current = Application.loadedLevelName;
		if (GetSelectedSceneName () != current) {
			foreach (xsd_ct_WorldInfo info in PlayerData.WorldInfo) {
				int numLevels = GameData.Instance.GetLevelCount (info.ReferencesTo);
				for (int i = 0; i < numLevels; ++i) {
					string level = GameData.Instance.GetSceneName (info.ReferencesTo, i);
					if (level == current) {
						PlayerData.SelectedWorld = info.ReferencesTo;
						info.SelectedLevel = i;
						return;
					}
				}
			}
		}
		return;
	}
	
	/// <summary>
	/// v is an offset from the selected world's position. Example: with 3 worlds, the third
	/// selected and v = 1, the index becomes 3, which is out of range and gives null. If the
	/// selected world is not found, the index stays -1 and the result is null.
	/// </summary>
	public string GetNextWorld (int v) {
		int index = -1;
		for (int i = 0; i != PlayerData.WorldInfo.Length; ++i) {
			if (PlayerData.WorldInfo [i].ReferencesTo == PlayerData.SelectedWorld) {
				index = i + v;
				break;
			}
		}
		return index > -1 && index < PlayerData.WorldInfo.Length ? PlayerData.WorldInfo [index].ReferencesTo : null;
	}
	
	public void IncrementLevel () {
		string currentWorld = PlayerData.SelectedWorld;
		xsd_ct_WorldInfo info = GetWorld (currentWorld);
		if (info == null || info.SelectedLevel < 0)
			return;
		// Never passes LastOpenLevel. Example: selected 2 with LastOpenLevel 2 stays at 2.
		info.SelectedLevel = Mathf.Min (info.SelectedLevel + 1, info.LastOpenLevel);
	}
	
	public bool IsLastLevel () {
		string currentWorld = PlayerData.SelectedWorld;
		xsd_ct_WorldInfo info = GetWorld (currentWorld);
		// Compares against the player's own level list, not GameData's level count.
		return info.SelectedLevel == info.LevelInfo.Length - 1;
	}

	/// <summary>
	/// Updates progress in memory only; Save writes it to disk. Example: with 5 levels and level 4
	/// selected, the level to open is min(5, 4) = 4, so finishing the last level opens nothing new.
	/// </summary>
	public void SaveUpdatedProgress () {
		string currentWorld = PlayerData.SelectedWorld;
		xsd_ct_WorldInfo info = GetWorld (currentWorld);
		
		if (info == null || info.SelectedLevel < 0)
			return;
		
		int levelToBeOpen = Mathf.Min (info.SelectedLevel + 1, info.LevelInfo.Length - 1);
		info.LastOpenLevel = Mathf.Max (levelToBeOpen, info.LastOpenLevel);
		if (info.LastOpenLevel < info.LevelInfo.Length)
			info.LevelInfo [info.LastOpenLevel].Open = true;
	}
	
	public xsd_ct_LevelInfo GetCurrentLevel () {
		xsd_ct_WorldInfo info = GetWorld (PlayerData.SelectedWorld);
		if (info == null)
			return null;
		
		// An index past the player's level list gives null instead of throwing.
		if (info.SelectedLevel >= info.LevelInfo.Length)
			return null;
		
		return info.LevelInfo [info.SelectedLevel];
	}
	
	public void SaveScreenshot () {
		string path = Path.Combine (LanguageSupport.esq (), LanguageSupport.esr ()) + LanguageSupport.ess ();
		// A screenshot is captured only if none exists at the path, so the first capture is kept.
		if (!File.Exists (path)) {
			Application.CaptureScreenshot (path);
		}
	}
	
	public Texture2D GetLevelTexture(string levelName) {
		string imageURL = LanguageSupport.est() + levelName + LanguageSupport.ess();
		if (File.Exists(imageURL)) {
			string fileURL = LanguageSupport.esu() + Application.dataPath + LanguageSupport.esv() + imageURL;
			Debug.Log (string.Format(LanguageSupport.esw(), fileURL));
			// Starts an asynchronous load, so the value returned below does not wait for this
			// request.
			StartCoroutine(LoadImageFromFile (fileURL));
			Debug.Log (string.Format(LanguageSupport.esx()));
			if (_texture != null) {
				Debug.Log (string.Format(LanguageSupport.esy()));
			}
			return _texture;
		}
		return null;
	}
	
	IEnumerator LoadImageFromFile (string url)
    {
        WWW www = new WWW(url);
        yield return www;

        _texture = www.texture;
    }	

	public void AddLevel (string levelID, int levelIndex, int numLevels) {
		// Returns early when the world already holds more than levelIndex levels, so levels
		// already played are not overwritten.
		xsd_ct_WorldInfo worldInfo = GetWorld (levelID);
		if (worldInfo != null && worldInfo.LevelInfo.Length > levelIndex)
			return;
		
		xsd_ct_LevelData[] levelData = GameData.Instance.GetLevelData (levelID);
		
		if (levelData != null) {
			// We should ensure that levels already played are not overwritten
			int newNumLevels = levelIndex + numLevels;
			// Ensure newNumLevels is within bounds
			newNumLevels = Mathf.Min (levelData.Length, newNumLevels);
			
			bool createNewWorldInfo = false;
			bool levelsAdded = false;
			if (worldInfo == null) {
				worldInfo = new xsd_ct_WorldInfo ();
				worldInfo.ReferencesTo = levelID;
				worldInfo.LastOpenLevel = 0;
				worldInfo.SelectedLevel = 0;
				worldInfo.LevelInfo = new xsd_ct_LevelInfo[newNumLevels];
				createNewWorldInfo = true;
			}
			else {
				// level data array already exist, we need to expand it
				worldInfo.LevelInfo = Utility.Resize (worldInfo.LevelInfo, numLevels);
				// The first new level is unlocked only when the player's last open level is the
				// one just before levelIndex and it has a score above 0.
				levelsAdded = 
					worldInfo.LastOpenLevel == levelIndex - 1 &&
					worldInfo.LevelInfo [worldInfo.LastOpenLevel].Highscore > 0;
			}
			// Add new levels
			for (int index = levelIndex; index < newNumLevels; index++) {
				worldInfo.LevelInfo [index] = new xsd_ct_LevelInfo ();
				worldInfo.LevelInfo [index].ReferencesTo = levelData [index].SceneName;
				worldInfo.LevelInfo [index].Open = levelData [index].InitiallyOpen;
			}
			
			if (levelsAdded) {
				worldInfo.LevelInfo [levelIndex].Open = true;
				worldInfo.LastOpenLevel = levelIndex;
			}
			
			// A new world record is appended only after its level entries are filled.
			if (createNewWorldInfo) {
				AddWorld (worldInfo);
			}
		}
	}
	
	public void AddLevel (xsd_ct_WorldInfo worldInfo, int levelIndex, int numRemaining) {
		int index = Array.IndexOf (_edf.WorldInfo, worldInfo);
		if (index > -1 && worldInfo.LevelInfo.Length > levelIndex)
		{
			int remaining = levelIndex;
			if (remaining == 0) {
				// remove the world
				_edf.WorldInfo = Utility.RemoveAt (_edf.WorldInfo, index);
			}
			else {
				// remove the levels
				_edf.WorldInfo [index].LevelInfo = Utility.Resize (worldInfo.LevelInfo, remaining - worldInfo.LevelInfo.Length);
			}
		}
	}
	
	/// <summary>
	/// A primary weapon may be assigned while it occupies at most one of the three weapon slots. An
	/// item may be assigned while it occupies at most one of the two item slots. Secondary weapons
	/// and shields are always allowed, and unknown ids are refused. Example: an id in primary slots
	/// 1 and 3 gives c = 2, which returns false. Lists are checked in this order, so an id present
	/// in several lists follows the first rule that finds it.
	/// </summary>
	public bool CanAssignEquipment (string id) {
		xsd_ct_Equipment p = FindWeaponPrimarySlot (id);
		if (p != null) {
			int c = 0;
			if (_edf.WeaponPrimarySlot_1 == p.Id)
				++c;
			if (_edf.WeaponPrimarySlot_2 == p.Id)
				++c;
			if (_edf.WeaponPrimarySlot_3 == p.Id)
				++c;
			return c <= 1;
		}
		
		p = FindItemSlot (id);
		if (p != null) {
			int c = 0;
			if (_edf.ItemSlot_1 == p.Id)
				++c;
			if (_edf.ItemSlot_2 == p.Id)
				++c;
			return c <= 1;
		}
		 
		p = FindWeaponSecondarySlot (id);
		if (p != null) {
			return true;
		}
		
		p = FindShieldSlot (id);
		if (p != null) {
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Each Add and Remove method replaces the stored array with a new one, so references to the
	/// old array no longer reflect changes.
	/// </summary>
	public void AddWeapon (xsd_ct_Equipment p) {
		_edf.WeaponPrimary = AddEquipmentTo (_edf.WeaponPrimary, p);
	}
	
	public void AddSkill (xsd_ct_Equipment p) {
		_edf.WeaponSecondary = AddEquipmentTo (_edf.WeaponSecondary, p);
	}
	
	public void AddItem (xsd_ct_Equipment p) {
		_edf.Item = AddEquipmentTo (_edf.Item, p);
	}
	
	public void AddArmor (xsd_ct_Equipment p) {
		_edf.Shield = AddEquipmentTo (_edf.Shield, p);
	}

	public void RemoveWeapon (xsd_ct_Equipment p) {
		_edf.WeaponPrimary = RemoveEquipmentFrom (_edf.WeaponPrimary, p);
	}

	public void RemoveSkill (xsd_ct_Equipment p) {
		_edf.WeaponSecondary = RemoveEquipmentFrom (_edf.WeaponSecondary, p);
	}

	public void RemoveItem (xsd_ct_Equipment p) {
		_edf.Item = RemoveEquipmentFrom (_edf.Item, p);
	}

	public void RemoveArmor (xsd_ct_Equipment p) {
		_edf.Shield = RemoveEquipmentFrom (_edf.Shield, p);
	}

	/// <summary>
	/// Grows the world array by one; a null array becomes a one-element array.
	/// </summary>
	private void AddWorld (xsd_ct_WorldInfo elem) {
		int size = (_edf.WorldInfo != null) ? _edf.WorldInfo.Length + 1 : 1;
		xsd_ct_WorldInfo[] newArray = new xsd_ct_WorldInfo[size];
		if (size > 1)
			Array.Copy (_edf.WorldInfo, newArray, _edf.WorldInfo.Length);
		newArray [size - 1] = elem;
		_edf.WorldInfo = newArray;
	}
	
	private xsd_ct_Equipment[] AddEquipmentTo (xsd_ct_Equipment[] arr, xsd_ct_Equipment elem) {
		int size = (arr != null) ? arr.Length + 1 : 1;
		xsd_ct_Equipment[] newArray = new xsd_ct_Equipment[size];
		if (size > 1)
			Array.Copy (arr, newArray, arr.Length);
		newArray [size - 1] = elem;
		return newArray;
	}
	
	/// <summary>
	/// Finds elem with Array.IndexOf and returns arr unchanged when it is absent. arr must not be
	/// null.
	/// </summary>
	private xsd_ct_Equipment[] RemoveEquipmentFrom (xsd_ct_Equipment[] arr, xsd_ct_Equipment elem) {
		int index = Array.IndexOf (arr, elem);
		return index > -1 ? Utility.RemoveAt (arr, index) : arr;
	}

	private void ApplyOptions () {
		SettingsScript.SetResolution (_edf.Resolution);
		
		string currentWorld = _edf.SelectedWorld;
		xsd_ct_WorldInfo wi = GetWorld (currentWorld);
		// If the saved selected world has no record, the first world record becomes the selection.
		if (wi == null && _edf.WorldInfo != null) _edf.SelectedWorld = _edf.WorldInfo [0].ReferencesTo;

		Localization.instance.currentLanguage = _edf.Language;
	}

	private void Initialize () {
		// Reading Instance resolves the GameData singleton before SetupNewGame's AddLevel calls
		// query its tables.
		GameData gameData = GameData.Instance;
		_savePath = Path.Combine (Application.persistentDataPath, LanguageSupport.esz ());
		if (!Load ()) {
			StartNewGame ();
		}
	}
	
	private bool HasSaveFile () {
		return File.Exists (_savePath);
	}
	
	/// <summary>
	/// Each world listed in newGameWorlds is set up starting at the level in newGameFirstLevels with
	/// the count in newGameLevelCounts; the three arrays are read by the same index.
	/// </summary>
	void SetupNewGame () {
		// Must run first, because AddLevel writes its world records into the freshly read _edf.
		NewConfig ();
		for (int i = 0; i != newGameWorlds.Length; ++i) {
			AddLevel (newGameWorlds [i], newGameFirstLevels [i], newGameLevelCounts [i]);
		}
	}
	
	void NewConfig () {
		// Create a reader.
		TextAsset t = useAlternateNewGame ? alternateNewGameFile : newGameFile;
		
		// The template is chosen by useAlternateNewGame. If no reader is obtained, the application
		// is asked to quit.
		XmlReader r = XmlTools.LoadFromTextAsset (t, null, _configType);
		if (r != null) {
			
			// Deserialize the file, get settings.
			_edf = (xsd_EDF_Config)XmlTools.Serializer.Deserialize (r);
			XmlTools.ReleaseReader ();
		} else {
			Application.Quit ();
		}
	}
	
	private void ResetConfig () {
		_edf = new xsd_EDF_Config ();
	}
	
	string PlayerLabel (int world, int level) {
		return string.Format (LanguageSupport.eta (), LanguageSupport.etb (), world, level);
	}

	/// <summary>
	/// Deletes any existing save before rebuilding, so earlier progress is lost once Save writes
	/// the new config.
	/// </summary>
	public void StartNewGame () {
		if (HasSaveFile ()) {
			File.Delete (_savePath);
		}
		SetupNewGame ();
		Save ();
	}

	bool LoadConfig (string path) {
		// saveSchema is passed to the reader together with the schema type used when reading the
		// save file.
		XmlReader r = XmlTools.LoadFromFile (path, false, saveSchema, _configType);
		if (r == null)
			return false;

		_edf = (xsd_EDF_Config)XmlTools.Serializer.Deserialize (r);
		XmlTools.ReleaseReader ();

		// A deserialization that yields null also counts as a failed load.
		return _edf != null;
	}

	/// <summary>
	/// Writes the current config as-is; nothing is written to disk except through this call.
	/// </summary>
	void SaveConfig (string path) {
		XmlTools.Save (path, _configType, _edf);
	}
}
