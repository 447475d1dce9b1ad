/*
 * Runs the garage screen: it maps each equipment slot to its on-screen widgets, fills them from
 * the player's saved loadout, and routes button messages to the slot picker, the help overlay, the
 * store and scene loads. Awake registers in m_GarageButtons only the slots enabled by the
 * inspector flags and hides the rest. Start then clears saved slots that fail ValidGameSlot before
 * RefreshAvatar draws every registered slot and the credits. Opening the slot picker or the info
 * box records the selected UI object in m_LastActive, and OnMessageEnableButtons(true) restores it
 * when input comes back. In this class, saved data is written only by Update's first help display,
 * OnMessageBack and a successful OnMessagePlay.
 */
using UnityEngine;
using System.Collections.Generic;

public class GarageScreenScript : MonoBehaviour
{
    //---------------------------------------------------------------------
    // Prefabs
    //---------------------------------------------------------------------

    #region Prefabs

    public bool m_HasShieldSlot = false;
    /// <summary>
    /// m_HasPrimarySlot3 enables secondary slots 02 and 04, not a primary slot, since
    /// Weapon_Primary_03 is always registered. m_HasSecondarySlot2Each enables secondary slots 01
    /// and 03. These flags and m_HasShieldSlot are read in Awake and again on every redraw, so
    /// changing one after Awake leaves the dictionary out of step and a redraw can throw.
    /// </summary>
    public bool m_HasPrimarySlot3 = false;
    public bool m_HasSecondarySlot2Each = false;
    /// <summary>
    /// These four fixed buttons have their colliders switched by OnMessageEnableButtons, along with
    /// every registered slot button.
    /// </summary>
    public GameObject m_ButtonGarageSelectWeapon1;
    public GameObject m_ButtonGarageSelectWeapon2;
    public GameObject m_ButtonGarageSelectRightAuxWeapon1;
    public GameObject m_ButtonGarageSelectRightAuxWeapon2;
    /// <summary>
    /// OnMessageBackFromInfo gives this object focus so gamepad navigation starts inside the info
    /// overlay.
    /// </summary>
    public GameObject m_ButtonGarageSelectStore;
    public InfoBoxScript m_InfoBox;
    /// <summary>
    /// This may be left unset: SetSlotSelection then opens no picker but still disables the buttons
    /// and moves focus.
    /// </summary>
    public GarageSlotSelectorScript m_GarageSlotSelector;
    public GameObject m_Info;
    /// <summary>
    /// While m_Info is shown, only the entries that are currently active get hidden and recorded.
    /// Null entries are skipped.
    /// </summary>
    public GameObject[] m_WindowsToHideWhenInfoShown;

    /// <summary>
    /// Awake finds this by name. RefreshCredits writes to it, so it must be found before any slot
    /// is drawn.
    /// </summary>
    private UILabel m_CreditsLabel;

    #endregion //Prefabs

    //---------------------------------------------------------------------
    // Components
    //---------------------------------------------------------------------

    #region Components

    private Dictionary<GarageButtonType, GarageButton> m_GarageButtons = new Dictionary<GarageButtonType, GarageButton>();

    /// <summary>
    /// These are the windows hidden by OnMessageBackFromInfo. OnMessageBackFromHelp shows them
    /// again and then empties the list, so windows that were already hidden stay hidden.
    /// </summary>
    private List<GameObject> m_MovedWindows = new List<GameObject>();

    /// <summary>
    /// This is the UI selection restored by OnMessageEnableButtons(true). It is set in Start,
    /// OnMessageInfo and SetSlotSelection before focus moves elsewhere.
    /// </summary>
    private GameObject m_LastActive;

    #endregion //Components

    //---------------------------------------------------------------------
    // Messages
    //---------------------------------------------------------------------

    #region Messages

    private void Awake()
    {
        // Primary and item slots are always registered. ToggleMainSlots and ToggleExtraSlots rely
        // on that, because they index the dictionary without checking any flag.
        SetGarageButton(GarageButtonType.Weapon_Primary_01, Localize.Keys.Garage_Slots_Primary_1, true);
        SetGarageButton(GarageButtonType.Weapon_Primary_02, Localize.Keys.Garage_Slots_Primary_2, true);
        SetGarageButton(GarageButtonType.Weapon_Primary_03, Localize.Keys.Garage_Slots_Primary_3, true);
        // Secondary slots 01 and 03 depend on m_HasSecondarySlot2Each, and 02 and 04 on m_HasPrimarySlot3.
        // ToggleAuxSlots checks the same flags per slot, and the two must stay in step, because a
        // disabled slot never gets a dictionary entry and indexing it would throw
        // KeyNotFoundException.
        SetGarageButton(GarageButtonType.Weapon_Secondary_01, Localize.Keys.Garage_Slots_Secondary_1, m_HasSecondarySlot2Each);
        SetGarageButton(GarageButtonType.Weapon_Secondary_02, Localize.Keys.Garage_Slots_Secondary_2, m_HasPrimarySlot3);
        SetGarageButton(GarageButtonType.Weapon_Secondary_03, Localize.Keys.Garage_Slots_Secondary_3, m_HasSecondarySlot2Each);
        SetGarageButton(GarageButtonType.Weapon_Secondary_04, Localize.Keys.Garage_Slots_Secondary_4, m_HasPrimarySlot3);
        SetGarageButton(GarageButtonType.Item_01, Localize.Keys.Garage_Slots_Item_1, true);
        SetGarageButton(GarageButtonType.Item_02, Localize.Keys.Garage_Slots_Item_2, true);
        // The shield slot is registered only when m_HasShieldSlot is set. ToggleShieldSlot returns
        // early on the same flag, so it never indexes a missing entry.
        SetGarageButton(GarageButtonType.Shield, Localize.Keys.Garage_Slots_Armor, m_HasShieldSlot);

        // Unity runs Awake before Start on the same object. That ordering guarantees this label
        // exists when Start's RefreshAvatar calls RefreshCredits.
        m_CreditsLabel = Utility.FindGameObject(Localize.Keys.Garage_Credits).GetComponent<UILabel>();
        Utility.SetVisible(m_Info, false, false);

        MusicManagerScript.Instance.PlayClip(Localize.Keys.JakePlaneFast_Land_Music, MusicManagerScript.SwitchMode.Immediate, true);
    }

    private void Start()
    {
        // Invalid saved slots are blanked first, so the redraw that follows shows them as empty.
        // The blanked values are not saved here.
        ResetInvalidSlots();
        RefreshAvatar();

        // The colliders and gamepad neighbours are rebuilt after Awake has hidden the disabled
        // slots, so navigation skips them.
        DisableCollidersScript.ReInitialize();
        if (AssignGamepadButtonsScript.Instance != null)
            AssignGamepadButtonsScript.Instance.ReinitializeNeighbors(true);

        m_LastActive = UICamera.selectedObject;
    }

    private void Update()
    {
        // This runs on the first frame the saved flag is true. OnMessageInfo must run before the
        // flag is cleared, because it reads the flag to pass 1.0f. Clearing and saving the flag
        // stops the help from appearing on later frames or visits.
        if (SaveData.Instance.PlayerData.ShowGarageHelp)
        {
            OnMessageInfo();
            SaveData.Instance.PlayerData.ShowGarageHelp = false;
            SaveData.Instance.Save();
        }
    }

    //-------------------------------------
    // Messages: UGUI Buttons
    //-------------------------------------

    public void OnMessageEnableButtons(bool enable)
    {
        // Disable base items colliders
        m_ButtonGarageSelectWeapon1.collider.enabled = enable;
        m_ButtonGarageSelectWeapon2.collider.enabled = enable;
        m_ButtonGarageSelectRightAuxWeapon1.collider.enabled = enable;
        m_ButtonGarageSelectRightAuxWeapon2.collider.enabled = enable;

        // Disable extra items colliders
        foreach (var button in m_GarageButtons)
        {
            // Only registered slots are in the dictionary, so the colliders of disabled, hidden
            // slots are left as they were.
            button.Value.Button.collider.enabled = enable;
        }

        // Re-initialize collider script
        DisableCollidersScript.ReInitialize();
        // Navigation is rebuilt after the colliders change so gamepad neighbours match the new
        // enabled state. When enabling, focus then returns to m_LastActive if one was recorded.
        if (AssignGamepadButtonsScript.Instance != null)
            AssignGamepadButtonsScript.Instance.ReinitializeNeighbors(true);

        // Restore selected button
        if (enable && m_LastActive != null)
            UICamera.selectedObject = m_LastActive;
    }


    /// <summary>
    /// This reverses OnMessageBackFromInfo: it re-shows the windows it hid, hides m_Info and
    /// empties the list so the next round starts fresh. It then redraws every slot and the credits
    /// from saved data and re-enables input.
    /// </summary>
    public void OnMessageBackFromHelp()
    {
        foreach (var movedWindow in m_MovedWindows)
            Utility.SetVisible(movedWindow, true, false);

        Utility.SetVisible(m_Info, false, false);
        m_MovedWindows.Clear();

        RefreshAvatar();
        OnMessageEnableButtons(true);
    }

    /// <summary>
    /// Shows the info overlay m_Info after hiding the listed windows that are active. It does not
    /// disable slot colliders or record m_LastActive.
    /// </summary>
    public void OnMessageBackFromInfo()
    {
        foreach (var window in m_WindowsToHideWhenInfoShown)
        {
            if (window != null && window.active)
            {
                Utility.SetVisible(window, false, false);
                m_MovedWindows.Add(window);
            }
        }

        Utility.SetVisible(m_Info, true, false);

        // The store button takes focus, and the neighbours are rebuilt so the gamepad can move
        // away from it.
        UICamera.selectedObject = m_ButtonGarageSelectStore;

        if (AssignGamepadButtonsScript.Instance != null)
            AssignGamepadButtonsScript.Instance.ReinitializeNeighbors(true);
    }

    //-------------------------------------
    // Messages: UGUI Navigation
    //-------------------------------------

    public void OnMessageInfo()
    {
        // The selection is saved before the info box takes focus, so OnMessageEnableButtons(true)
        // can restore it later.
        m_LastActive = UICamera.selectedObject;
        // The last argument is 1.0f only when this is called while ShowGarageHelp is still true,
        // which is Update's first-time display. It is 0.0f for any later call.
        m_InfoBox.Show(new string[] { Localize.Text.Garage_Base_Help_Title }, 
                       new string[] { Localize.Text.Garage_Base_Tip_Message }, 
                       SaveData.Instance.PlayerData.ShowGarageHelp ? 1.0f : 0.0f);
    }

    public void OnMessageBack()
    {
        // Saving before the scene change keeps slots blanked by ResetInvalidSlots during this
        // visit.
        SaveData.Instance.Save();
        Application.LoadLevel(Localize.Keys.StartScreen_Scene);
    }

    public void OnMessagePlay()
    {
        ResetInvalidSlots();

        // Nothing else happens when no scene is selected. In that case the slots blanked just
        // above stay in memory and are not saved.
        string nextSceneName = SaveData.Instance.GetSelectedSceneName();
        if (!string.IsNullOrEmpty(nextSceneName))
        {
            SaveData.Instance.Save();
            MusicManagerScript.Instance.StopMusic();

            Application.LoadLevel(nextSceneName);
        }
    }

    public void OnMessageStore()
    {
        // The store reads this static field after the scene change to know where to return, so it
        // must be set before LoadLevel.
        OnlineStoreSelectorScript.m_ReturnScene = Localize.Keys.Garage_Scene;
        Application.LoadLevel(Localize.Keys.OnlineStore_Scene);
    }

    //-------------------------------------
    // Messages: Exchange
    //-------------------------------------

    public void OnMessageInitItems()
    {
        // This only blanks invalid saved slots. It redraws nothing, so the widgets keep their
        // previous contents until the next RefreshAvatar.
        ResetInvalidSlots();
    }

    //-------------------------------------
    // Messages: UGUI Selections
    //-------------------------------------

    public void OnMessageGarageSelectWeapon1()
    {
        // Each selection handler passes one fixed slot type. For example, LeftAuxWeapon2 maps to
        // Weapon_Secondary_02 and RightAuxWeapon1 to Weapon_Secondary_03.
        SetSlotSelection(GarageButtonType.Weapon_Primary_01);
    }

    public void OnMessageGarageSelectWeapon2()
    {
        SetSlotSelection(GarageButtonType.Weapon_Primary_02);
    }

    public void OnMessageGarageSelectWeapon3()
    {
        SetSlotSelection(GarageButtonType.Weapon_Primary_03);
    }

    public void OnMessageGarageSelectLeftAuxWeapon1()
    {
        SetSlotSelection(GarageButtonType.Weapon_Secondary_01);
    }

    public void OnMessageGarageSelectLeftAuxWeapon2()
    {
        SetSlotSelection(GarageButtonType.Weapon_Secondary_02);
    }

    public void OnMessageGarageSelectRightAuxWeapon1()
    {
        SetSlotSelection(GarageButtonType.Weapon_Secondary_03);
    }

    public void OnMessageGarageSelectRightAuxWeapon2()
    {
        SetSlotSelection(GarageButtonType.Weapon_Secondary_04);
    }

    public void OnMessageGarageSelectItem1()
    {
        SetSlotSelection(GarageButtonType.Item_01);
    }

    public void OnMessageGarageSelectItem2()
    {
        SetSlotSelection(GarageButtonType.Item_02);
    }

    public void OnMessageGarageSelectShield()
    {
        SetSlotSelection(GarageButtonType.Shield);
    }

    #endregion // Messages

    //---------------------------------------------------------------------
    // Load
    //---------------------------------------------------------------------

    #region Avatar Loading

    private void RefreshAvatar()
    {
        RefreshCredits();

        ToggleMainSlots(new bool[] { true, true, true });
        ToggleExtraSlots(new bool[] { true, true });
        ToggleAuxSlots(new bool[] { true, true, true, true });
        ToggleShieldSlot();
    }

    #endregion // Avatar Loading

    //---------------------------------------------------------------------
    // Slot Selection
    //---------------------------------------------------------------------

    #region Slot Selection

    private void SetSlotSelection(GarageButtonType garageSlotType)
    {
        // The selection is recorded and invalid slots are blanked before the picker opens, so the
        // picker works from cleaned save data.
        m_LastActive = UICamera.selectedObject;
        ResetInvalidSlots();

        if (m_GarageSlotSelector != null)
        {
            m_GarageSlotSelector.ShowSlots(garageSlotType);
        }

        // The garage buttons stop taking clicks while the picker is open. Focus then moves to the
        // slots camera object found by name.
        OnMessageEnableButtons(false);

        UICamera.selectedObject = Utility.FindGameObject(Localize.Keys.Garage_Slots_Camera);
    }

    #endregion //Slot Selection

    //---------------------------------------------------------------------
    // Helper Methods
    //---------------------------------------------------------------------

    #region Helper Methods

    private void SetGarageButton(GarageButtonType garageSlotType, string slotName, bool enable=true)
    {
        if (enable)
        {
            // Registering the same type twice replaces the earlier entry rather than throwing.
            m_GarageButtons[garageSlotType] = new GarageButton();

            // Every path is built from the Garage_Slots root and slotName. Name, Icon and
            // NotAvailableIcon come from the child keys Garage_Slots_Empty, Garage_Slots_Icon and
            // Garage_Slots_Lock under the slot.
            m_GarageButtons[garageSlotType].Button           = Utility.FindGameObject(string.Format(Localize.Keys.Garage_Slots_Format_Base, Localize.Keys.Garage_Slots, slotName));
            m_GarageButtons[garageSlotType].Name             = Utility.FindGameObject(string.Format(Localize.Keys.Garage_Slots_Format_Path, Localize.Keys.Garage_Slots, slotName, Localize.Keys.Garage_Slots_Empty)).GetComponent<UILabel>();
            m_GarageButtons[garageSlotType].Icon             = Utility.FindGameObject(string.Format(Localize.Keys.Garage_Slots_Format_Path, Localize.Keys.Garage_Slots, slotName, Localize.Keys.Garage_Slots_Icon  )).GetComponent<UISprite>();
            m_GarageButtons[garageSlotType].NotAvailableIcon = Utility.FindGameObject(string.Format(Localize.Keys.Garage_Slots_Format_Path, Localize.Keys.Garage_Slots, slotName, Localize.Keys.Garage_Slots_Lock )).GetComponent<UISprite>();

            m_GarageButtons[garageSlotType].AmmoLevels = new ItemLevels();
            m_GarageButtons[garageSlotType].StrengthLevels   = new ItemLevels();

            // Both level displays are rooted at the slot object but bound to different property
            // keys, one for each bar.
            m_GarageButtons[garageSlotType].AmmoLevels.Initialize(string.Format(Localize.Keys.Garage_Slots_Format_Base, Localize.Keys.Garage_Slots, slotName), Localize.Keys.Garage_Slots_Property_Properties_GradientFrontUp, true);
            m_GarageButtons[garageSlotType].StrengthLevels.Initialize(string.Format(Localize.Keys.Garage_Slots_Format_Base, Localize.Keys.Garage_Slots, slotName), Localize.Keys.Garage_Slots_Property_Number_GradientFrontUp, true);
        }
        else
        {
            // A disabled slot gets no dictionary entry and is only hidden. If its object is not
            // found, nothing happens.
            var slotObject = Utility.FindGameObject(string.Format(Localize.Keys.Garage_Slots_Format_Base, Localize.Keys.Garage_Slots, slotName));
            if (slotObject != null)
                Utility.SetVisible(slotObject, false, true);
        }
    }

    /// <summary>
    /// Draws one registered slot from the given equipment. It throws KeyNotFoundException if the
    /// type was never registered by the other overload.
    /// </summary>
    private  void SetGarageButton(GarageButtonType garageSlotType, xsd_ct_Equipment equipment)
    {
        // Here valid means non-null and Available only. Unlike ValidGameSlot, Number is not
        // checked, so Number 0 still draws as equipped.
        bool validEquipment = equipment != null && equipment.Available;

        m_GarageButtons[garageSlotType].Name.text = validEquipment ? equipment.Id : Localize.Keys.Garage_Slots_Empty;
        // The name label is shown only for an empty slot, where it holds the empty key. The icon
        // is shown only for valid equipment.
        NGUITools.SetActiveSelf(m_GarageButtons[garageSlotType].Name.gameObject, !validEquipment);
        NGUITools.SetActiveSelf(m_GarageButtons[garageSlotType].Icon.gameObject, validEquipment);

        if (equipment != null && equipment.Available)
        {
            xsd_ct_GarageSlot slot = GameData.Instance.GetGarageEntry(equipment.Id);
            // If no garage entry exists for the id, the icon and level bars keep whatever the
            // previous draw left in them.
            if (slot != null)
            {
                GarageButton button = m_GarageButtons[garageSlotType];

                button.Icon.spriteName = slot.IconId;
                // The icon renders only when the entry has a non-empty IconId. Only then is it
                // tinted white and rescaled.
                button.Icon.enabled = !string.IsNullOrEmpty(slot.IconId);
                if (button.Icon.enabled)
                {
                    button.Icon.color = Color.white;
                    Utility.ScaleSprite(ref button.Icon, true);
                }

                // Count-based equipment shows its count as text on both bars, with level -1. For
                // example, Number 5 gives the text "5".
                if (slot.CountBased)
                {
                    m_GarageButtons[garageSlotType].AmmoLevels.Reset(-1, equipment.Number.ToString(), true);
                    m_GarageButtons[garageSlotType].StrengthLevels.Reset(-1, equipment.Number.ToString(), true);
                }
                else
                {
                    // Otherwise the bars show Property1 and Property2. The third argument is true
                    // when the entry names no property or when Number is above -1. For example,
                    // Number -1 with Property1 named gives false.
                    m_GarageButtons[garageSlotType].AmmoLevels.Reset(equipment.Property1, string.Empty, (string.IsNullOrEmpty(slot.Property1)) || (equipment.Number > -1));
                    m_GarageButtons[garageSlotType].StrengthLevels.Reset(equipment.Property2, string.Empty, (string.IsNullOrEmpty(slot.Property2)) || (equipment.Number > -1));
                }
            }
        }
        else
        {
            // An empty or unavailable slot resets both bars to -1 with no text.
            m_GarageButtons[garageSlotType].AmmoLevels.Reset(-1, string.Empty, true);
            m_GarageButtons[garageSlotType].StrengthLevels.Reset(-1, string.Empty, true);
        }

        // Credits are redrawn after every slot draw, so a full RefreshAvatar refreshes them
        // several times.
        RefreshCredits();
    }

    #endregion // Helper Methods

    //---------------------------------------------------------------------
    // Tools
    //---------------------------------------------------------------------

    #region Visibility

    public void ToggleMainSlots(bool[] slotsToChange)
    {
        // The array needs at least three entries, or indexing throws IndexOutOfRangeException.
        // Each true entry re-reads its saved id and redraws that slot.
        if (slotsToChange[0])
        {
            xsd_ct_Equipment equipment = SaveData.Instance.FindWeaponPrimarySlot(SaveData.Instance.PlayerData.WeaponPrimarySlot_1);
            SetGarageButton(GarageButtonType.Weapon_Primary_01, equipment);
        }

        if (slotsToChange[1])
        {
            xsd_ct_Equipment equipment = SaveData.Instance.FindWeaponPrimarySlot(SaveData.Instance.PlayerData.WeaponPrimarySlot_2);
            SetGarageButton(GarageButtonType.Weapon_Primary_02, equipment);
        }

        if (slotsToChange[2])
        {
            xsd_ct_Equipment equipment = SaveData.Instance.FindWeaponPrimarySlot(SaveData.Instance.PlayerData.WeaponPrimarySlot_3);
            SetGarageButton(GarageButtonType.Weapon_Primary_03, equipment);
        }
    }

    public void ToggleAuxSlots(bool[] slotsToChange)
    {
        // Each index is gated by the same flag Awake used to register that slot. This keeps the
        // dictionary lookup in SetGarageButton from failing.
        if (slotsToChange[0] && m_HasSecondarySlot2Each)
        {
            xsd_ct_Equipment equipment = SaveData.Instance.FindWeaponSecondarySlot(SaveData.Instance.PlayerData.WeaponSecondarySlotLeft_1);
            SetGarageButton(GarageButtonType.Weapon_Secondary_01, equipment);
        }

        if (slotsToChange[1] && m_HasPrimarySlot3)
        {
            xsd_ct_Equipment equipment = SaveData.Instance.FindWeaponSecondarySlot(SaveData.Instance.PlayerData.WeaponSecondarySlotLeft_2);
            SetGarageButton(GarageButtonType.Weapon_Secondary_02, equipment);
        }

        if (slotsToChange[2] && m_HasSecondarySlot2Each)
        {
            xsd_ct_Equipment equipment = SaveData.Instance.FindWeaponSecondarySlot(SaveData.Instance.PlayerData.WeaponSecondarySlotRight_1);
            SetGarageButton(GarageButtonType.Weapon_Secondary_03, equipment);
        }

        if (slotsToChange[3] && m_HasPrimarySlot3)
        {
            xsd_ct_Equipment equipment = SaveData.Instance.FindWeaponSecondarySlot(SaveData.Instance.PlayerData.WeaponSecondarySlotRight_2);
            SetGarageButton(GarageButtonType.Weapon_Secondary_04, equipment);
        }
    }

    public void ToggleShieldSlot()
    {
        if (!m_HasShieldSlot)
            return;

        xsd_ct_Equipment equipment = SaveData.Instance.FindShieldSlot(SaveData.Instance.PlayerData.ShieldSlot);
        SetGarageButton(GarageButtonType.Shield, equipment);
    }

    public void ToggleExtraSlots(bool[] slotsToChange)
    {
        // The array needs at least two entries. Index 0 redraws Item_01 and index 1 redraws
        // Item_02.
        if (slotsToChange[0])
        {
            xsd_ct_Equipment equipment = SaveData.Instance.FindItemSlot(SaveData.Instance.PlayerData.ItemSlot_1);
            SetGarageButton(GarageButtonType.Item_01, equipment);
        }

        if (slotsToChange[1])
        {
            xsd_ct_Equipment equipment = SaveData.Instance.FindItemSlot(SaveData.Instance.PlayerData.ItemSlot_2);
            SetGarageButton(GarageButtonType.Item_02, equipment);
        }
    }

    #endregion //Visibility

    #region Invalid Slot Utilities

    private bool ValidGameSlot(xsd_ct_Equipment equipment)
    {
        // Number 0 fails this check and a missing or unavailable item fails it too. Number -1
        // passes, because only zero is rejected.
        return (equipment != null && equipment.Available && equipment.Number != 0);
    }

    /// <summary>
    /// All nine saved slots are checked regardless of the inspector flags, so even slots this
    /// screen does not show can be blanked. The return value tells whether any slot was blanked,
    /// but no caller here uses it. Nothing is saved.
    /// </summary>
    private bool ResetInvalidSlots()
    {
        bool reset = false;

        xsd_ct_Equipment weaponPrimarySlot_1 = SaveData.Instance.FindWeaponPrimarySlot(SaveData.Instance.PlayerData.WeaponPrimarySlot_1);
        if (!ValidGameSlot(weaponPrimarySlot_1))
        {
            SaveData.Instance.PlayerData.WeaponPrimarySlot_1 = string.Empty;
            reset = true;
        }

        xsd_ct_Equipment weaponPrimarySlot_2 = SaveData.Instance.FindWeaponPrimarySlot(SaveData.Instance.PlayerData.WeaponPrimarySlot_2);
        if (!ValidGameSlot(weaponPrimarySlot_2))
        {
            SaveData.Instance.PlayerData.WeaponPrimarySlot_2 = string.Empty;
            reset = true;
        }

        xsd_ct_Equipment weaponPrimarySlot_3 = SaveData.Instance.FindWeaponPrimarySlot(SaveData.Instance.PlayerData.WeaponPrimarySlot_3);
        if (!ValidGameSlot(weaponPrimarySlot_3))
        {
            SaveData.Instance.PlayerData.WeaponPrimarySlot_3 = string.Empty;
            reset = true;
        }

        xsd_ct_Equipment weaponSecondaryLeftSlot_1 = SaveData.Instance.FindWeaponSecondarySlot(SaveData.Instance.PlayerData.WeaponSecondarySlotLeft_1);
        if (!ValidGameSlot(weaponSecondaryLeftSlot_1))
        {
            SaveData.Instance.PlayerData.WeaponSecondarySlotLeft_1 = string.Empty;
            reset = true;
        }

        xsd_ct_Equipment weaponSecondaryLeftSlot_2 = SaveData.Instance.FindWeaponSecondarySlot(SaveData.Instance.PlayerData.WeaponSecondarySlotLeft_2);
        if (!ValidGameSlot(weaponSecondaryLeftSlot_2))
        {
            SaveData.Instance.PlayerData.WeaponSecondarySlotLeft_2 = string.Empty;
            reset = true;
        }

        xsd_ct_Equipment weaponSecondaryRightSlot_1 = SaveData.Instance.FindWeaponSecondarySlot(SaveData.Instance.PlayerData.WeaponSecondarySlotRight_1);
        if (!ValidGameSlot(weaponSecondaryRightSlot_1))
        {
            SaveData.Instance.PlayerData.WeaponSecondarySlotRight_1 = string.Empty;
            reset = true;
        }

        xsd_ct_Equipment weaponSecondaryRightSlot_2 = SaveData.Instance.FindWeaponSecondarySlot(SaveData.Instance.PlayerData.WeaponSecondarySlotRight_2);
        if (!ValidGameSlot(weaponSecondaryRightSlot_2))
        {
            SaveData.Instance.PlayerData.WeaponSecondarySlotRight_2 = string.Empty;
            reset = true;
        }

        xsd_ct_Equipment itemSlot_1 = SaveData.Instance.FindItemSlot(SaveData.Instance.PlayerData.ItemSlot_1);
        if (!ValidGameSlot(itemSlot_1))
        {
            SaveData.Instance.PlayerData.ItemSlot_1 = string.Empty;
            reset = true;
        }

        xsd_ct_Equipment itemSlot_2 = SaveData.Instance.FindItemSlot(SaveData.Instance.PlayerData.ItemSlot_2);
        if (!ValidGameSlot(itemSlot_2))
        {
            SaveData.Instance.PlayerData.ItemSlot_2 = string.Empty;
            reset = true;
        }

        xsd_ct_Equipment shieldSlot = SaveData.Instance.FindShieldSlot(SaveData.Instance.PlayerData.ShieldSlot);
        if (!ValidGameSlot(shieldSlot))
        {
            SaveData.Instance.PlayerData.ShieldSlot = string.Empty;
            reset = true;
        }

        return reset;
    }

    private void RefreshCredits()
    {
        // Shows the player's saved credit total using the localized format string.
        m_CreditsLabel.text = string.Format(Localize.Text.Exchange_Credits_Format, SaveData.Instance.PlayerData.Credits);
    }

    #endregion // Invalid Slot Utilities

    //---------------------------------------------------------------------
    // Members
    //---------------------------------------------------------------------

    #region Members

    private class GarageButton
    {
        /// <summary>
        /// Each instance holds the widgets of one slot, looked up once in SetGarageButton and
        /// reused on every redraw.
        /// </summary>
        public GameObject Button;
        public UILabel Name;
        public UISprite Icon;
        public UISprite NotAvailableIcon;
        public ItemLevels AmmoLevels;
        public ItemLevels StrengthLevels;
    }

    #endregion //Members
}
