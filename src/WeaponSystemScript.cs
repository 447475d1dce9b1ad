/*
 * Builds and drives the player's weapon rig, and exposes itself as a static instance. Awake finds
 * the hardpoint transforms under _objectCreator. Start reads the equipped slots from save data,
 * matches each equipment Id to a prefab through parallel name and prefab arrays, and spawns the
 * weapons onto the hardpoints. Each frame, Update passes one shared trigger flag to the selected
 * primary and to every secondary, regenerates energy, and copies each weapon's energy into its
 * hardpoint's bar. When the player dies, firing is cleared and the weapons are pushed away with
 * random force.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/*
* 	Class: 	WeaponSystemScript
* 	Description: 	Handles the firing logic for all the weapons, as well as updating the cannon positions. 
*/
public class WeaponSystemScript : MonoBehaviour
{
	/// <summary>
	/// Root object under which Awake looks up every hardpoint by name.
	/// </summary>
	public GameObject _objectCreator;

    // All the names of the weapons in the game are added into these arrays.
    public string[] PrimaryWeaponNames;
    /// <summary>
    /// Matches PrimaryWeaponNames by index, because GetPrototypeFromName returns the prefab at the
    /// position of the matching name, so both arrays must keep the same order.
    /// </summary>
    public WeaponBaseScript[] PrimaryWeapons;
    public string[] SecondaryWeaponNames;
    public WeaponBaseScript[] SecondaryWeapons;

    #region PROTECTED MEMBERS

    /// <summary>
    /// Each instance's Awake overwrites this, so the last one awakened wins.
    /// </summary>
    private static WeaponSystemScript _instance;
	/// <summary>
	/// Shared trigger state, set by FireWeapons and cleared in PlayerDied; Update copies it to the
	/// selected primary and to every secondary each frame.
	/// </summary>
	private bool _firing = false;
	/// <summary>
	/// The selected primary, and the only primary whose firing flag Update drives.
	/// </summary>
	private WeaponBaseScript _defaultWeapon;

    /// <summary>
    /// Filled in slot order, but an empty or unmatched slot adds nothing, so an index here can
    /// differ from a save-data slot number.
    /// </summary>
    private List<WeaponBaseScript> _primaryWeapons = new List<WeaponBaseScript>();
    private List<WeaponBaseScript> _secondaryWeapons = new List<WeaponBaseScript>();
	private Transform _primaryHardpoint;
	private Transform _secondaryHardpoint;
	private Transform _secondaryHardpoint_left;
	private Transform _secondaryHardpoint_right;
	private Transform _secondaryHardpoint_centerTop;
	/// <summary>
	/// Position of _defaultWeapon in _primaryWeapons; stays 0 when no primary is selected.
	/// </summary>
	private int _defaultWeaponIndex = 0;
	
	#endregion

	#region PROPERTIES

    /// <summary>
    /// Gets the instance of the WeaponSystemScript that is currently running,
    /// so that it can be referenced by other scripts.
    /// </summary>
    [HideInInspector]
	public static WeaponSystemScript Instance
	{
		get{ return _instance; }
	}

	#endregion

	// Use this for initialization
	private void Awake()
	{
		// Set in Awake so that other scripts' Start methods can already read Instance.
		_instance = this;
        // Hardpoints are resolved in Awake because the CreateWeapon calls in Start parent weapons
        // to them.
        _primaryHardpoint = Utility.FindChildByName(_objectCreator, CodeRes.Palette_Name_Weapon, true).transform;
		_secondaryHardpoint = Utility.FindChildByName(_objectCreator, CodeRes.Palette_Name_Guard, true).transform;
		_secondaryHardpoint_left = Utility.FindChildByName(_objectCreator, CodeRes.Palette_Name_Guard_TransformLeftWing, true).transform; 
		_secondaryHardpoint_right = Utility.FindChildByName(_objectCreator, CodeRes.Palette_Name_Guard_TransformRightWing, true).transform;
        _secondaryHardpoint_centerTop = Utility.FindChildByName(_objectCreator, CodeRes.Palette_Name_Guard_TransformTop, true).transform;
	}

	// Use this for initialization
	private void Start()
	{
        transform.position = PlayerHomePlanetScript.Instance.transform.position;
        // Subscribes PlayerDied to the player's Died event.
        PlayerHomePlanetScript.Instance.Died += PlayerDied;

        // A null result counts as an empty slot, and CreateWeapon then hides that hardpoint's
        // energy bar.
        xsd_ct_Equipment primary1 = SaveData.Instance.FindWeaponPrimarySlot(SaveData.Instance.PlayerData.WeaponPrimarySlot_1);
        xsd_ct_Equipment primary2 = SaveData.Instance.FindWeaponPrimarySlot(SaveData.Instance.PlayerData.WeaponPrimarySlot_2);
        xsd_ct_Equipment primary3 = SaveData.Instance.FindWeaponPrimarySlot(SaveData.Instance.PlayerData.WeaponPrimarySlot_3);

        xsd_ct_Equipment guardLeftForward = SaveData.Instance.FindWeaponSecondarySlot(SaveData.Instance.PlayerData.WeaponSecondarySlotLeft_1);
        xsd_ct_Equipment guardLeftBackward = SaveData.Instance.FindWeaponSecondarySlot(SaveData.Instance.PlayerData.WeaponSecondarySlotLeft_2);
        xsd_ct_Equipment guardRightForward = SaveData.Instance.FindWeaponSecondarySlot(SaveData.Instance.PlayerData.WeaponSecondarySlotRight_1);
        xsd_ct_Equipment guardRightBackward = SaveData.Instance.FindWeaponSecondarySlot(SaveData.Instance.PlayerData.WeaponSecondarySlotRight_2);

        // A primary is created active only when its slot id equals WeaponPrimarySelected, and that
        // weapon becomes _defaultWeapon; the others are detached and disabled.
        CreateWeapon(primary1, ref PrimaryWeaponNames, ref PrimaryWeapons, _primaryHardpoint, ref _primaryWeapons,
            SaveData.Instance.PlayerData.WeaponPrimarySlot_1 == SaveData.Instance.PlayerData.WeaponPrimarySelected);
        CreateWeapon(primary2, ref PrimaryWeaponNames, ref PrimaryWeapons, _primaryHardpoint, ref _primaryWeapons,
            SaveData.Instance.PlayerData.WeaponPrimarySlot_2 == SaveData.Instance.PlayerData.WeaponPrimarySelected);
        CreateWeapon(primary3, ref PrimaryWeaponNames, ref PrimaryWeapons, _primaryHardpoint, ref _primaryWeapons,
            SaveData.Instance.PlayerData.WeaponPrimarySlot_3 == SaveData.Instance.PlayerData.WeaponPrimarySelected);

        // Secondaries are always active, and the four go to the guard, left-wing, right-wing and
        // top hardpoints in that order.
        CreateWeapon(guardLeftForward, ref SecondaryWeaponNames, ref SecondaryWeapons, _secondaryHardpoint, ref _secondaryWeapons, true);
        CreateWeapon(guardLeftBackward, ref SecondaryWeaponNames, ref SecondaryWeapons, _secondaryHardpoint_left, ref _secondaryWeapons, true);
        CreateWeapon(guardRightForward, ref SecondaryWeaponNames, ref SecondaryWeapons, _secondaryHardpoint_right, ref _secondaryWeapons, true);
        CreateWeapon(guardRightBackward, ref SecondaryWeaponNames, ref SecondaryWeapons, _secondaryHardpoint_centerTop, ref _secondaryWeapons, true);

        // Does nothing when no primary matched the selection, because ToggleWeapon ignores null.
        ToggleWeapon(_defaultWeapon, true, _primaryHardpoint);
	}

	public void AlignWithPlayer()
    {
        if (PlayerHomePlanetScript.Instance == null)
            return;

        // The rig is moved onto the player and then turned along the camera's vectorToTarget, with
        // vectorToRotationAxis as up, so the child hardpoints turn with it.
        transform.position = PlayerHomePlanetScript.Instance.transform.position;

        // Assure the hardpoints are aligned with the player's ship.
        transform.LookAt(transform.position + GamePlayCamera.Instance.vectorToTarget, GamePlayCamera.Instance.vectorToRotationAxis);
    }

	// Update is called once per frame
	private void Update()
	{
        // Unity's bool conversion is also false for a destroyed weapon.
        if (_defaultWeapon)
        {
            _defaultWeapon.FireWeapon(_firing);
            if (_energyMap.ContainsKey(_defaultWeapon))
            {
                _energyMap[_defaultWeapon].Set(_defaultWeapon.WeaponHealth);
            }
        }
        // Every created primary regenerates, including disabled ones, so a swapped-in weapon can
        // come back partly or fully charged.
        foreach(WeaponBaseScript weapon in _primaryWeapons)
        {
            if(weapon != null)
            {
                weapon.UpdateEnergy();
            }
        }
        // Each secondary regenerates, takes the shared trigger state, and refreshes its bar every
        // frame.
        foreach(WeaponBaseScript weapon in _secondaryWeapons)
        {
            weapon.UpdateEnergy();
            weapon.FireWeapon(_firing);

            if (_energyMap.ContainsKey(weapon))
            {
                _energyMap[weapon].Set(weapon.WeaponHealth);
            }
        }
	}

    /// <summary>
    /// Sets a different weapon to be active in the primary slot.
    /// Ignores indices that are out of range.
    /// </summary>
    public void SetActivePrimaryWeapon(int index)
    {
        // Rejects out-of-range indices, a reselect of the current weapon, and null entries.
        if (index < 0 || index >= _primaryWeapons.Count || _primaryWeapons[index] == _defaultWeapon
            || _primaryWeapons[index] == null)
            return;

        // The old weapon is unparented and disabled, and then the new one is parented and enabled.
        _defaultWeaponIndex = index;

        // Toggle the old weapon away.
        ToggleWeapon(_defaultWeapon, false, _primaryHardpoint);

        // Toggle the new weapon on.
        _defaultWeapon = _primaryWeapons[index];
        ToggleWeapon(_defaultWeapon, true, _primaryHardpoint);
    }

    /// <summary>
    /// Returns the index to the currently selected weapon.
    /// </summary>
    public int GetDefaultWeaponIndex()
    {
        return _defaultWeaponIndex;
    }

	/// <summary>
	/// Sets whether the weapons are firing.
	/// </summary>
	public void FireWeapons(bool fire)
	{
        // The flag takes effect on the next Update, not immediately.
        _firing = fire;
	}

    public void PlayerDied(PlayerHomePlanetScript player)
    {
        // Clearing the flag stops firing from the next frame on, since KillWeapon only pushes
        // rigidbodies.
        _firing = false;

        // Make the weapons fly away from where the player died.
        foreach (WeaponBaseScript weapon in _secondaryWeapons)
        {
            KillWeapon(weapon);
        }
        // The selected primary is pushed away too, while the other primaries are left alone.
        KillWeapon(_defaultWeapon);
    }

    public Vector3 GetPrimaryWeaponPosition()
    {
        // Reads the hardpoint rather than a weapon, so it works even with no primary equipped.
        return _primaryHardpoint.transform.position;
    }

    private void KillWeapon(WeaponBaseScript weapon)
    {
        if (weapon != null && weapon.rigidbody)
        {
            // The force lies in the local XY plane at a random angle theta with magnitude 1000 to
            // 2500; for example, theta = π/2 gives a pure local-up push. The torque axis built
            // from phi has length between 1 and about 1.12, scaled by 50 to 400.
            float theta = UnityEngine.Random.Range(0.0f, 2*Mathf.PI);
            float phi = UnityEngine.Random.Range(0.0f, 2*Mathf.PI);
            weapon.rigidbody.AddRelativeForce(UnityEngine.Random.Range(1000f,2500f) * new Vector3(Mathf.Cos(theta),
                Mathf.Sin(theta), 0));
            weapon.rigidbody.AddRelativeTorque(UnityEngine.Random.Range(50f,400f) * new Vector3(Mathf.Cos(phi), 
                Mathf.Sin(phi), Mathf.Sin(phi)*Mathf.Cos(phi)));
        }
    }

    /// <summary>
    /// Returns the prototype prefab which is associated to the provided name string for weapons.
    /// </summary>
    private WeaponBaseScript GetPrototypeFromName(string name, ref string[] names, ref WeaponBaseScript[] reference)
    {
        // A null or empty id maps to no prototype.
        if (string.IsNullOrEmpty(name))
            return null;

        // A linear search that stops at the first match; with no match, index ends at
        // names.Length, and the result is null only when reference has no entry at that position.
        int index = 0;
        for (; index < names.Length; index++)
        {
            if (names[index].Equals(name))
            {
                break;
            }
        }

        if (index < reference.Length)
        {
            return reference[index];
        }
        return null;
    }

    /// <summary>
    /// Constructs the weapon to be attached to the player in the appropriate position and marks it active or inactive.
    /// </summary>
    private void CreateWeapon(xsd_ct_Equipment data, ref string[] names,ref WeaponBaseScript[] reference,
        Transform hardpoint, ref List<WeaponBaseScript> spawnlist, bool isActive)
    {
        HealthBarScript energyBar = hardpoint.GetComponent<HealthBarScript>();
        if(data == null)
        {
            if (energyBar != null)
                energyBar.Show(false);
            return;
        }

        // An unknown Id leaves the slot empty, and unlike a null slot it does not hide the bar.
        WeaponBaseScript prototype = GetPrototypeFromName(data.Id, ref names, ref reference);

        if (prototype != null)
        {
            // Spawned at the origin; ToggleWeapon later zeroes its local position and rotation
            // under the hardpoint.
            WeaponBaseScript instantiation = (WeaponBaseScript)Instantiate(prototype, Vector3.zero, Quaternion.identity);
            if (energyBar != null)
            {
                // Registered before ToggleWeapon runs, so the toggle can show or hide this bar.
                _energyMap[instantiation] = energyBar;
            }
            instantiation.transform.parent = hardpoint;
            // Equipment is assigned before the weapon's Start, which reads it for upgrade levels.
            instantiation.equipment = data;

            ToggleWeapon(instantiation, isActive, hardpoint);

            if (isActive && spawnlist == _primaryWeapons)
            {
                _defaultWeapon = instantiation;
                // Count is read before Add, which gives the index this weapon is about to take;
                // for example, the second primary created gets 1.
                _defaultWeaponIndex = spawnlist.Count;
            }

            // Turn the guards slightly given their design is to point upward.
            if (spawnlist == _secondaryWeapons)
            {
                // With pitchAdjustment 10, a hardpoint at local y 0.5 turns -10 degrees about X,
                // and one at y 0 or below turns +10.
                float adjust = instantiation.pitchAdjustment;
                // Hardpoints above the center invert the sign.
                if (hardpoint.localPosition.y > 0)
                {
                    adjust *= -1;
                }
                hardpoint.Rotate(new Vector3(adjust, 0, 0));
            }

            // Added only when a prototype was found.
            spawnlist.Add(instantiation);
        }
    }

    private void ToggleWeapon(WeaponBaseScript instance, bool active, Transform hardpoint)
    {
        if(instance == null)
        {
            return;
        }

        // Activating sets firing true, but for the selected primary and the secondaries Update
        // overwrites it the next frame.
        instance.FireWeapon(active);

        // Deactivating unparents the weapon, so the zeroed local transform places it at the world
        // origin.
        instance.transform.parent = active ? hardpoint : null;
        instance.transform.localPosition = Vector3.zero;
        instance.transform.localRotation = Quaternion.identity;
        instance.gameObject.SetActiveRecursively(active);

        if (_energyMap.ContainsKey(instance))
        {
            _energyMap[instance].Show(active);
        }
    }

    /// <summary>
    /// Only weapons whose hardpoint carries a HealthBarScript get an entry; the field initializer
    /// runs at construction, before Awake.
    /// </summary>
    Dictionary<WeaponBaseScript, HealthBarScript> _energyMap = new Dictionary<WeaponBaseScript, HealthBarScript>();
}
