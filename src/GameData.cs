/*
 * Loads the game's fixed design data once from an XML text asset and answers lookups on it through
 * a singleton component that persists across scenes. The first instance's Awake keeps itself
 * across scene loads, destroys any later copy, and deserializes dataFile into a static object.
 * Every query then walks that object's world or equipment arrays with a linear scan by id. Missing
 * data, ids or indices give -1 or null rather than an exception, so callers must check for these
 * values. Upgrade queries pair an equipment record with the garage slot of the same id, whose two
 * property names decide which of the record's two level counters is read or written.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;

public class GameData : MonoBehaviour {
	/// <summary>
	/// Used both to open the XML reader and as the cast target of the deserialized result in
	/// LoadData.
	/// </summary>
	private Type _dataType = typeof(xsd_EDF_Data);

	/// <summary>
	/// Assigned by Awake, OnEnable or the Instance getter. OnDestroy clears it only if it still
	/// points at the component being destroyed.
	/// </summary>
	private static GameData _instance = null;
	
	public TextAsset dataFile;
	public TextAsset cbu;
	[HideInInspector]
	public bool useAlternateCoreLoss;
	public SlotTemplateDataSource m_templateDataSource = new SlotTemplateDataSource();
	/// <summary>
	/// Static, so all GameData components share the loaded data. It stays null until LoadData
	/// succeeds, and until then every lookup returns its not-found value.
	/// </summary>
	private static xsd_EDF_Data _edf = null;
	/// <summary>
	/// LoadData resets this to false before reading. Apart from that, only the public DataIsLoaded
	/// setter changes it.
	/// </summary>
	private bool _dataIsLoaded = false;

	[HideInInspector]
	public static bool HasInstance { get	{ return _instance != null;} }
	[HideInInspector]
	public static GameData Instance {
		get {
			// Covers access before any Awake has run by searching the loaded scenes. If no
			// component exists it logs an error and returns null.
			if (_instance == null)
			{
				_instance = FindObjectOfType(typeof(GameData)) as GameData;
				if (_instance == null) {
					Debug.LogError(string.Format(LanguageSupport.erf()));
				}
			}				
			return _instance;
		}
	}
	
	[HideInInspector]
	public xsd_EDF_Data Data { get	{ return _edf;} }

	[HideInInspector]
	public bool DataIsLoaded { get	{ return _dataIsLoaded;} set	{ _dataIsLoaded = value;} }

	void Awake () {
		if (_instance == null) {
			_instance = this;
			// Keeps the data holder alive across scene changes. Copies placed in later scenes take
			// the else branch and destroy themselves.
			DontDestroyOnLoad (gameObject);
			_instance.LoadData ();
		} else {
			Destroy (gameObject);
		}
	}
	
	/// <summary>
	/// Reclaims the singleton slot if it was cleared, for example after the previous holder was
	/// destroyed.
	/// </summary>
	void OnEnable() {
		if (_instance == null)
			_instance = this;
	}

	void OnDestroy() {
		if (_instance == this)
			_instance = null;
	}
	
	/// <summary>
	/// Reads and deserializes dataFile. If no reader is obtained, it logs the asset and asks the
	/// application to quit, and _edf keeps its previous value.
	/// </summary>
	void LoadData () {
		_dataIsLoaded = false;
		// Create a reader.
		XmlReader r = XmlTools.LoadFromTextAsset (dataFile, null, _dataType);
		if (r != null) {			
			// Deserialize the file, get settings.
			_edf = (xsd_EDF_Data)XmlTools.Serializer.Deserialize (r);
			// Reached only after deserialization has consumed the reader.
			XmlTools.ReleaseReader ();
		} else {
			Debug.LogError(string.Format(LanguageSupport.erg(), dataFile));
			Application.Quit ();
		}
	}
	
	/// <summary>
	/// Returns the record's Property1 when the slot's first property name equals s, otherwise
	/// Property2 when the second name matches, otherwise 0. It returns -1 when there is no slot or
	/// the slot has no Property list. Example: slot names "A" and "B" with s = "B" return
	/// p.Property2.
	/// </summary>
	public int GetUpgradeLevel (xsd_ct_Equipment p, string s) {
		xsd_ct_GarageSlot slot = GetGarageEntry (p.Id);
		if (slot == null || slot.Property == null)
			return -1;
		
		if (slot.Property1 == s)
			return p.Property1;
		
		if (slot.Property2 == s)
			return p.Property2;
		
		return 0;
	}
	
	/// <summary>
	/// Counts the level entries defined for the first property named s. It returns -1 when the
	/// slot, the property or its Level array is missing.
	/// </summary>
	public int GetUpgradeLevelCount (xsd_ct_Equipment p, string s) {
		xsd_ct_GarageSlot slot = GetGarageEntry (p.Id);
		if (slot == null || slot.Property == null)
			return -1;
		foreach (xsd_ct_PropertyInfo pi in slot.Property) {
			if (pi.Name == s && pi.Level != null)
				return pi.Level.Length;
		}
		
		return -1;
	}
	
	/// <summary>
	/// If both slot property names equal s, both counters receive i. If neither matches, nothing
	/// changes.
	/// </summary>
	public void SetUpgradeLevel (xsd_ct_Equipment p, string s, int i) {
		xsd_ct_GarageSlot slot = GetGarageEntry (p.Id);
		if (slot == null || slot.Property == null)
			return;
		
		if (slot.Property1 == s)
			p.Property1 = i;
		
		if (slot.Property2 == s)
			p.Property2 = i;
	}
	
	/// <summary>
	/// Returns the Cost of the first level entry whose Value equals v under the property named s.
	/// It returns -1 when nothing matches.
	/// </summary>
	public int GetUpgradeCost (xsd_ct_Equipment p, string s, int v) {
		xsd_ct_GarageSlot slot = GetGarageEntry (p.Id);
		if (slot == null || slot.Property == null)
			return -1;
		
		foreach (xsd_ct_PropertyInfo pi in slot.Property) {
			if (pi.Name == s && pi.Level != null)
			foreach (xsd_ct_LevelUpInfo lui in pi.Level)
						if (lui.Value == v)
							return lui.Cost;
				}
		
		return -1;
	}
	
	public xsd_ct_LevelData[] GetLevelData (string worldID) {
		xsd_ct_WorldData worldData = FindWorldData (worldID);
		if (worldData == null)
			return null;
		
		return worldData.LevelData;
	}
	
	public xsd_ct_LevelData GetLevelData (string worldID, int levelIndex) {
		xsd_ct_WorldData worldData = FindWorldData (worldID);
		if (worldData == null)
			return null;
		
		// Out-of-range indices give null instead of an IndexOutOfRangeException, so GetSceneName
		// and GetStarCount also return their not-found values.
		if ((levelIndex < 0) || (levelIndex >= worldData.LevelData.Length))
			return null;
		
		return worldData.LevelData [levelIndex];
	}
	
	public string GetSceneName (string worldID, int levelIndex) {
		xsd_ct_LevelData d = GetLevelData (worldID, levelIndex);
		
		if (d == null)
			return null;
		
		return d.SceneName;
	}
	
	/// <summary>
	/// Returns -1 for an unknown world, so callers that loop to this count run zero times.
	/// </summary>
	public int GetLevelCount (string worldID) {
		xsd_ct_WorldData d = FindWorldData (worldID);
		
		if (d == null)
			return -1;
		
		return d.LevelData.Length;
	}
	
	/// <summary>
	/// Star rating for a score: the highest threshold reached wins. With limits 15000/30000/50000,
	/// a score of 30000 gives 2 and 14999 gives 0. Unknown level gives -1.
	/// </summary>
	public int GetStarCount (string worldID, int levelIndex, int score) {
		xsd_ct_LevelData d = GetLevelData (worldID, levelIndex);
		
		if (d == null)
			return -1;
		
		if (score >= d.ScoreLimitStar_3)
			return 3;
		if (score >= d.ScoreLimitStar_2)
			return 2;
		if (score >= d.ScoreLimitStar_1)
			return 1;
		
		return 0;
	}
	
	/// <summary>
	/// Returns the first garage slot whose Id equals id, or null.
	/// </summary>
	public xsd_ct_GarageSlot GetGarageEntry (string id) {
		if (_edf == null || _edf.Equipment == null)
			return null;
		
		foreach (xsd_ct_GarageSlot s in Data.Equipment)
			if (s.Id == id)
				return s;
		return null;
	}
	
	/// <summary>
	/// Returns the first world entry whose Id equals worldID, or null when the data or the array is
	/// absent.
	/// </summary>
	private xsd_ct_WorldData FindWorldData (string worldID) {
		if (_edf == null || _edf.WorldData == null)
			return null;
		
		foreach (xsd_ct_WorldData wd in Data.WorldData)
			if (wd.Id == worldID)
				return wd;
		return null;
	}

	private void SetGarageSlot (int i, string id, string n, string ld, string sk, string p1, string p2) {
	}

	private void CreateDefaultData () {
		_edf = new xsd_EDF_Data ();
		_edf.InitialCredits = 1000;
		_edf.Equipment = new xsd_ct_GarageSlot[7];
		
		SetGarageSlot (0,
			id: LanguageSupport.erh(),
			n: string.Empty,
			ld: string.Empty,
			sk: string.Empty,
			p1: string.Empty,
			p2: string.Empty);
		
		SetGarageSlot (1,
			id: LanguageSupport.eri(),
			n: LanguageSupport.erj(),
			ld: LanguageSupport.erk(),
			sk: LanguageSupport.erl(),
			p1: LanguageSupport.erm(),
			p2: LanguageSupport.ern());
		
		SetGarageSlot (2,
			id: LanguageSupport.ero(),
			n: LanguageSupport.erp(),
			ld: LanguageSupport.erq(),
			sk: LanguageSupport.err(),
			p1: LanguageSupport.erm(),
			p2: LanguageSupport.ers());
		
		SetGarageSlot (3,
			id: LanguageSupport.ert(),
			n: LanguageSupport.eru(),
			ld: string.Empty,
			sk: LanguageSupport.erv(),
			p1: LanguageSupport.erm(),
			p2: LanguageSupport.ern());
		
		SetGarageSlot (4,
			id: LanguageSupport.erw(),
			n: LanguageSupport.erx(),
			ld: string.Empty,
			sk: LanguageSupport.ery(),
			p1: LanguageSupport.erm(),
			p2: LanguageSupport.ern());
		
		SetGarageSlot (5,
			id: LanguageSupport.erz(),
			n: LanguageSupport.esa(),
			ld: LanguageSupport.esb(),
			sk: LanguageSupport.esc(),
			p1: LanguageSupport.erm(),
			p2: LanguageSupport.esd());
		
		SetGarageSlot (6,
			id: LanguageSupport.ese(),
			n: LanguageSupport.esf(),
			ld: LanguageSupport.esg(),
			sk: LanguageSupport.esh(),
			p1: LanguageSupport.erm(),
			p2: LanguageSupport.esd());
		
		_edf.WorldData = new xsd_ct_WorldData[1];
		_edf.WorldData [0] = new xsd_ct_WorldData ();
		_edf.WorldData [0].Id = LanguageSupport.esi();
		// level data
		_edf.WorldData [0].LevelData = new xsd_ct_LevelData[3];
		int num_levels = _edf.WorldData [0].LevelData.Length;
		for (int i = 0; i != num_levels; ++i) {
			_edf.WorldData [0].LevelData [i] = new xsd_ct_LevelData ();
			_edf.WorldData [0].LevelData [i].SceneName = string.Format(LanguageSupport.esj(), i);
			_edf.WorldData [0].LevelData [i].InitiallyOpen = false;
			_edf.WorldData [0].LevelData [i].ScoreLimitStar_1 = 15000;
			_edf.WorldData [0].LevelData [i].ScoreLimitStar_2 = 30000;
			_edf.WorldData [0].LevelData [i].ScoreLimitStar_3 = 50000;
		}
		// open the first
		_edf.WorldData [0].LevelData [0].InitiallyOpen = true;
	}
}
