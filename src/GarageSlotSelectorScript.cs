/*
 * Drives a garage list where the player picks, buys or upgrades the equipment for one loadout
 * slot. Awake maps each GarageButtonType to the matching equipment array in the save data, finds
 * up to ten row widgets in the scene and closes the list. ShowSlots fills rows from that array,
 * marks the equipped entry and opens the list. Each row click equips its entry in the save data at
 * once through ApplySlotSelection, so Cancel writes back the row recorded at open time and Select
 * keeps the latest one. RefreshView redraws buttons, cost, unit counts and property levels from
 * currentEquipment and currentSlotDetails, and buying deducts credits and saves.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GarageSlotSelectorScript : MonoBehaviour {
   /// <summary>
   /// Label and background colors for the buy and select buttons while they are disabled; the
   /// enabled colors are read from the scene in Awake instead.
   /// </summary>
   public Color disabledLabelColor;
   public Color disabledSpriteColor;
   /// <summary>
   /// Icon and name colors for the row whose equipment is currentEquipment versus every other
   /// filled row; applied in UpdateSlotStates.
   /// </summary>
   public Color selectedIconColor;
   public Color unselectedIconColor;
   public Color selectedNameColor;
   public Color unselectedNameColor;
   /// <summary>
   /// Optional: when null, ShowSlotList skips its scroll reset and ScrollToSlot returns without
   /// scrolling.
   /// </summary>
   public UIDraggablePanel draggablePanel;
   public UIGrid slotGrid;
   public UILabel creditsLabel;
   /// <summary>
   /// Told to re-enable its buttons when the list closes, and after each selection which groups of
   /// loadout slots to redraw.
   /// </summary>
   public GarageScreenScript garageScreen;
   public GameObject slotSelectorRoot;
   /// <summary>
   /// Put on the buy button's UIButtonSound when it buys or upgrades; the clip is set to null when
   /// the button offers nothing.
   /// </summary>
   public AudioClip buySound;
   public AudioClip upgradeSound;
   private GameObject buyButton;
   private GameObject selectButton;
   private UILabel buyButtonLabel;
   private UILabel selectButtonLabel;
   private UILabel costLabel;
   private UILabel itemCountTitleLabel;
   private UILabel itemCountLabel;
   private UISlicedSprite buyButtonBackground;
   private UISlicedSprite selectButtonBackground;
   private UILocalize itemCountTitleLocalize;
   private UILocalize spareLocalize;
   private UILocalize buyButtonLocalize;
   private UILocalize infoLocalize;
   private UILocalize emptySlotLocalize;
   /// <summary>
   /// Scene colors captured in Awake, the label color from the select button and the sprite color
   /// from the buy button, then used as the enabled colors for both buttons.
   /// </summary>
   private Color normalLabelColor;
   private Color normalSpriteColor;
   /// <summary>
   /// Row index into both slotItems and slotEquipmentIds; initialIndex holds the row equipped when
   /// ShowSlots ran and is written back on cancel.
   /// </summary>
   private int selectedIndex;
   private int initialIndex;
   /// <summary>
   /// UI focus stored when the list opens and given back when ShowSlotList closes it.
   /// </summary>
   private GameObject previousSelectedObject;
   /// <summary>
   /// Row widgets in scene order from CollectSlotItems; their count caps how many entries ShowSlots
   /// can place.
   /// </summary>
   private List<SlotChangeItem> slotItems = new List<SlotChangeItem>();
   /// <summary>
   /// Save-data equipment array per loadout button. None maps to null so ShowSlots ignores it; both
   /// item buttons share one array, as do the three primary and the four secondary buttons.
   /// </summary>
   private Dictionary<GarageButtonType, xsd_ct_Equipment[]> equipmentByButton = new Dictionary<GarageButtonType, xsd_ct_Equipment[]>();
   /// <summary>
   /// Ids placed by ShowSlots, index-aligned with slotItems; its count is the number of open rows,
   /// and ApplySlotSelection ignores any index outside it.
   /// </summary>
   private List<string> slotEquipmentIds = new List<string>();
   /// <summary>
   /// Entry being shown and its garage data; if either is null, RefreshView draws the empty-slot
   /// view.
   /// </summary>
   private xsd_ct_Equipment currentEquipment;
   private xsd_ct_GarageSlot currentSlotDetails;
   /// <summary>
   /// Button the list was opened for; picks the save field ApplySlotSelection writes.
   /// </summary>
   private GarageButtonType currentButtonType;
   /// <summary>
   /// Level displays for Property1 and Property2 of currentSlotDetails.
   /// </summary>
   private ItemLevels property1Levels = new ItemLevels();
   private ItemLevels property2Levels = new ItemLevels();
   /// <summary>
   /// Row count given to the last ShowSlotList call; ScrollToSlot derives scroll positions from it.
   /// </summary>
   private int visibleSlotCount;
   /// <summary>
   /// Property chosen for upgrading, compared by value with Property1 and Property2; empty means
   /// none is chosen, and SelectSlot and locked entries reset it to empty.
   /// </summary>
   private string selectedProperty;
   private float spareValue;
   /// <summary>
   /// Order matters here: the rows must be collected before ShowSlotList walks them, and the
   /// enabled button colors are read before anything recolors the buttons.
   /// </summary>
   private void Awake() {
      equipmentByButton[GarageButtonType.None] = null;
      equipmentByButton[GarageButtonType.Item_01] = SaveData.Instance.PlayerData.Item;
      equipmentByButton[GarageButtonType.Item_02] = SaveData.Instance.PlayerData.Item;
      equipmentByButton[GarageButtonType.Shield] = SaveData.Instance.PlayerData.Shield;
      equipmentByButton[GarageButtonType.Weapon_Primary_01] = SaveData.Instance.PlayerData.WeaponPrimary;
      equipmentByButton[GarageButtonType.Weapon_Primary_02] = SaveData.Instance.PlayerData.WeaponPrimary;
      equipmentByButton[GarageButtonType.Weapon_Primary_03] = SaveData.Instance.PlayerData.WeaponPrimary;
      equipmentByButton[GarageButtonType.Weapon_Secondary_01] = SaveData.Instance.PlayerData.WeaponSecondary;
      equipmentByButton[GarageButtonType.Weapon_Secondary_02] = SaveData.Instance.PlayerData.WeaponSecondary;
      equipmentByButton[GarageButtonType.Weapon_Secondary_03] = SaveData.Instance.PlayerData.WeaponSecondary;
      equipmentByButton[GarageButtonType.Weapon_Secondary_04] = SaveData.Instance.PlayerData.WeaponSecondary;
      CollectSlotItems();
      this.selectButton = Utility.FindGameObject(LanguageSupport.eun());
      this.buyButton = Utility.FindGameObject(LanguageSupport.eux());
      this.buyButtonLabel = Utility.FindGameObject(LanguageSupport.euy()).GetComponent<UILabel>();
      this.selectButtonLabel = Utility.FindGameObject(LanguageSupport.euz()).GetComponent<UILabel>();
      this.buyButtonBackground = Utility.FindGameObject(LanguageSupport.eva()).GetComponent<UISlicedSprite>();
      this.selectButtonBackground = Utility.FindGameObject(LanguageSupport.evb()).GetComponent<UISlicedSprite>();
      // Captured here only, so later state calls can restore them after showing the disabled
      // colors.
      this.normalLabelColor = selectButtonLabel.color;
      this.normalSpriteColor = buyButtonBackground.color;
      this.costLabel = Utility.FindGameObject(LanguageSupport.evc()).GetComponent<UILabel>();
      this.buyButtonLocalize = Utility.FindGameObject(LanguageSupport.euy()).GetComponent<UILocalize>();
      this.infoLocalize = Utility.FindGameObject(LanguageSupport.evd()).GetComponent<UILocalize>();
      this.emptySlotLocalize = Utility.FindGameObject(LanguageSupport.eve()).GetComponent<UILocalize>();
      this.itemCountTitleLabel = Utility.FindGameObject(LanguageSupport.evf()).GetComponent<UILabel>();
      this.itemCountLabel = Utility.FindGameObject(LanguageSupport.evg()).GetComponent<UILabel>();
      this.itemCountTitleLocalize = this.itemCountTitleLabel.GetComponent<UILocalize>();
      this.selectButton = Utility.FindGameObject(LanguageSupport.eun());
      this.buyButton = Utility.FindGameObject(LanguageSupport.eux());
      this.property1Levels.Initialize(LanguageSupport.evh(), LanguageSupport.evi(), true);
      this.property2Levels.Initialize(LanguageSupport.evj(), LanguageSupport.evi(), true);
      // Starts closed; since no focus has been stored yet, closing also sets
      // UICamera.selectedObject to null.
      ShowSlotList(0);
   }

   /************************************************************************/
   /* PUBLIC                                                               */
   /************************************************************************/
   public void ShowSlots(GarageButtonType buttonType) {
      // Returns at once for a button mapped to null, such as None. Otherwise it clears the shown
      // entry, row and ids before refilling rows from the shared array, so leftovers from the
      // previous button cannot remain selected.
      xsd_ct_Equipment[] equipmentList = this.equipmentByButton[buttonType];
      if (equipmentList == null) {
         return;
      }

      // Cleared first so that, when no equipped entry is found, the view opens in the empty-slot
      // state with row 0 selected.
      this.currentEquipment = null;
      this.currentSlotDetails = null;
      this.selectedIndex = 0;
      this.currentButtonType = buttonType;
      this.slotEquipmentIds.Clear();

      int i;
      // Each accepted entry fills the next slot, so slot and id indexes line up; the array may
      // hold at most as many accepted entries as slotItems. An entry that is null or has no garage
      // slot details is skipped.
      for (i = 0; i < equipmentList.Length; i++) {
         xsd_ct_Equipment equipment = equipmentList[i];
         if (equipment == null) {
            continue;
         }
         xsd_ct_GarageSlot garageSlotDetails = GameData.Instance.GetGarageEntry(equipment.Id);
         if (garageSlotDetails == null) {
            continue;
         }

         this.slotEquipmentIds.Add(equipment.Id);
         // Count - 1 is the index of the id just added, so rows stay packed: if the array holds
         // null, A, null, B, then A lands in row 0 and B in row 1.
         SlotChangeItem slot = this.slotItems[this.slotEquipmentIds.Count - 1];
         slot.equipment = equipment;
         slot.nameLocalize.key = garageSlotDetails.LocalizationKey;
         slot.nameLocalize.Localize();
         slot.icon.spriteName = garageSlotDetails.IconId;
         // With no icon id the sprite is hidden; otherwise it is shown and Utility.ScaleSprite
         // runs on it.
         if (string.IsNullOrEmpty(garageSlotDetails.IconId)) {
            slot.icon.enabled = false;
         }
         else {
            slot.icon.enabled = true;
            Utility.ScaleSprite(ref slot.icon, true);
         }
      }

      // The list shows only the accepted entries.
      ShowSlotList(this.slotEquipmentIds.Count);
      // Gets the save data's equipped entry for this button and loads its garage data so the view
      // can draw it.
      TryGetEquippedItem(buttonType, out this.currentEquipment);
      if (this.currentEquipment != null) {
         this.currentSlotDetails = GameData.Instance.GetGarageEntry(this.currentEquipment.Id);
         for (i = 0; i < this.slotEquipmentIds.Count; i++) {
            // The object casts make this a reference test, so only the very object held in the
            // array matches; if none does, selectedIndex stays 0 while currentEquipment still
            // holds the equipped entry.
            if ((object)this.slotItems[i].equipment == (object)this.currentEquipment) {
               this.selectedIndex = i;
               break;
            }
         }
      }
      // Stored before any click so OnMessageSlotSelectorCancel can write this row back.
      this.initialIndex = this.selectedIndex;
      // True moves focus and scroll to the selected row as the list opens.
      RefreshView(true);
   }

   /// <summary>
   /// Colors every filled slot as selected or not and, when asked, moves gamepad focus and scrolls
   /// to the selected one. filledIndex counts only filled slots, so it is the scroll index only while the
   /// filled slots come first.
   /// </summary>
   public void UpdateSlotStates(bool focusSelected) {
      int filledIndex = 0;
      foreach (SlotChangeItem slotChangeItem in this.slotItems) {
         if (slotChangeItem.equipment != null) {
            if (slotChangeItem.equipment.Available) {
               if (slotChangeItem.availableLabel != null) {
                  slotChangeItem.availableLabel.enabled = true;
               }
               if (slotChangeItem.extraLabel != null) {
                  slotChangeItem.extraLabel.enabled = true;
               }
            }
            else {
               if (slotChangeItem.availableLabel != null) {
                  slotChangeItem.availableLabel.enabled = false;
               }
               if (slotChangeItem.extraLabel != null) {
                  slotChangeItem.extraLabel.enabled = false;
               }
            }
            if (slotChangeItem.lockedLabel != null) {
               // The locked label shows for entries that are not available, except the one whose
               // id equals LanguageSupport.erh(), the id RefreshView draws as an empty slot.
               slotChangeItem.lockedLabel.enabled = !slotChangeItem.equipment.Available && slotChangeItem.equipment.Id != LanguageSupport.erh();
            }
            // Reference test, so a different object with the same id is not colored as selected.
            bool isSelected = (object)this.currentEquipment == (object)slotChangeItem.equipment;
            if (slotChangeItem.icon) {
               slotChangeItem.icon.color = isSelected ? this.selectedIconColor : this.unselectedIconColor;
            }
            if (slotChangeItem.nameLabel) {
               slotChangeItem.nameLabel.color = isSelected ? this.selectedNameColor : this.unselectedNameColor;
            }
            if (focusSelected && isSelected) {
               // Focus and scroll move only when the caller asked for it, which RefreshView(false)
               // from the property handlers avoids.
               UICamera.selectedObject = slotChangeItem.root;
               ScrollToSlot(filledIndex, slotChangeItem.root.name);
            }
            filledIndex++;
         }
      }
      // Rebuilds gamepad navigation after rows change, when that helper exists in the scene.
      if (AssignGamepadButtonsScript.Instance != null) {
         AssignGamepadButtonsScript.Instance.ReinitializeNeighbors(true);
      }
   }

   /// <summary>
   /// Chooses the first property for upgrading; with no slot data the earlier choice stays. Its
   /// icons go to full alpha, the other set is reset, and the view redraws without moving focus.
   /// </summary>
   public void OnMessageProperty1() {
      if (this.currentSlotDetails != null) {
         this.selectedProperty = this.currentSlotDetails.Property1;
      }
      this.property1Levels.SetIconAlpha(1f);
      this.property2Levels.ResetIconAlpha();
      RefreshView(false);
   }

   /// <summary>
   /// Mirror of OnMessageProperty1 for the second property.
   /// </summary>
   public void OnMessageProperty2() {
      if (this.currentSlotDetails != null) {
         this.selectedProperty = this.currentSlotDetails.Property2;
      }
      this.property2Levels.SetIconAlpha(1f);
      this.property1Levels.ResetIconAlpha();
      RefreshView(false);
   }
   
   public void OnMessageSlotSelectorCancel() {
      // Writes back the row equipped when the list opened. The ids are then cleared before
      // closing, so any later ApplySlotSelection does nothing until ShowSlots refills them.
      ApplySlotSelection(this.initialIndex);
      this.slotEquipmentIds.Clear();
      ShowSlotList(0);
      this.garageScreen.OnMessageEnableButtons(true);
   }

   public void OnMessageSlotSelectorSelect() {
      // Same as cancel but keeps the last clicked row; the click already wrote it, so this writes
      // it again and closes.
      ApplySlotSelection(this.selectedIndex);
      this.slotEquipmentIds.Clear();
      ShowSlotList(0);
      this.garageScreen.OnMessageEnableButtons(true);
   }

   /// <summary>
   /// Needs both the entry and its garage data, or nothing happens.
   /// </summary>
   public void OnMessageSlotSelectorBuy() {
      if (this.currentEquipment == null) {
         return;
      }
      if (this.currentSlotDetails == null) {
         return;
      }
      GameData gameData = GameData.Instance;
      int credits = SaveData.Instance.PlayerData.Credits;
      int cost = 0;

      // Three kinds of purchase: count-based entries gain one unit at Cost, available entries
      // raise selectedProperty by one level, and locked entries are unlocked at Cost. Each returns
      // unchanged when the price exceeds credits, e.g. price 500 with 400 credits.
      if (this.currentSlotDetails.CountBased) {
         cost = currentSlotDetails.Cost;
         if (cost > credits) {
            return;
         }
         this.currentEquipment.Number++;
      }
      else if (this.currentEquipment.Available) {
         // A level of -1 is kept as -1 for the cost lookup and store; any other level is raised,
         // e.g. level 2 prices and stores level 3.
         int level = gameData.GetUpgradeLevel(this.currentEquipment, this.selectedProperty);
         if (level > -1) {
            level++;
         }
         cost = gameData.GetUpgradeCost(this.currentEquipment, this.selectedProperty, level);
         if (cost > credits) {
            return;
         }
         gameData.SetUpgradeLevel(this.currentEquipment, this.selectedProperty, level);
      }
      else {
         cost = this.currentSlotDetails.Cost;
         if (cost > credits) {
            return;
         }
         // Unlocking sets the level of each property the slot data names to 0.
         if (!string.IsNullOrEmpty(this.currentSlotDetails.Property1)) {
            this.currentEquipment.Property1 = 0;
         }
         if (!string.IsNullOrEmpty(this.currentSlotDetails.Property2)) {
            this.currentEquipment.Property2 = 0;
         }
      }
      // Set in every branch, so buying a unit also marks a count-based entry available.
      this.currentEquipment.Available = true;
      // The earlier check keeps cost at or below credits, e.g. 400 credits and price 150 leave
      // 250.
      SaveData.Instance.PlayerData.Credits = credits - cost;
      // Re-applies the row so the save field, currentEquipment and currentSlotDetails are current
      // and the garage screen redraws before the save is written.
      ApplySlotSelection(this.selectedIndex);
      SaveData.Instance.Save();
      RefreshView(true);
   }

   /// <summary>
   /// Row handlers 00 to 09 each pass a fixed index, matching the ten rows CollectSlotItems can
   /// find.
   /// </summary>
   public void OnMessageSlotSelectorItem_00() {
      SelectSlot(0);
   }

   public void OnMessageSlotSelectorItem_01() {
      SelectSlot(1);
   }

   public void OnMessageSlotSelectorItem_02() {
      SelectSlot(2);
   }

   public void OnMessageSlotSelectorItem_03() {
      SelectSlot(3);
   }

   public void OnMessageSlotSelectorItem_04() {
      SelectSlot(4);
   }

   public void OnMessageSlotSelectorItem_05() {
      SelectSlot(5);
   }

   public void OnMessageSlotSelectorItem_06() {
      SelectSlot(6);
   }

   public void OnMessageSlotSelectorItem_07() {
      SelectSlot(7);
   }

   public void OnMessageSlotSelectorItem_08() {
      SelectSlot(8);
   }

   public void OnMessageSlotSelectorItem_09() {
      SelectSlot(9);
   }

   /************************************************************************/
   /* PRIVATE                                                              */
   /************************************************************************/
   private void SelectSlot(int index) {
      // Handles a row click: clears the property choice, equips the row at once through
      // ApplySlotSelection and redraws with focus. An index past the open rows changes
      // selectedIndex but leaves the save data and shown entry as they were.
      this.selectedProperty = string.Empty;
      this.selectedIndex = index;
      ApplySlotSelection(this.selectedIndex);
      RefreshView(true);
      // Both icon sets are reset after the redraw, since no property is chosen now.
      this.property1Levels.ResetIconAlpha();
      this.property2Levels.ResetIconAlpha();
      if (AssignGamepadButtonsScript.Instance != null) {
         AssignGamepadButtonsScript.Instance.ReinitializeNeighbors(false);
      }
   }

   private void ShowSlotList(int count) {
      this.visibleSlotCount = count;
      // Any count above 0 opens the panel; 0 closes the panel and every row.
      bool visible = count > 0;
      if (visible) {
         // Focus is stored and cleared on open, so no control outside the list keeps it while rows
         // are active.
         this.previousSelectedObject = UICamera.selectedObject;
         UICamera.selectedObject = null;
      }
      
      NGUITools.SetActiveChildren(slotSelectorRoot, visible);
      NGUITools.SetActive(slotSelectorRoot, visible);

      UIButtonKeys previousButtonKeys = null;
      // Chains each visible row to the one before it: down on a row moves to the row before, up to
      // the row after. A hidden row unlinks both ways, e.g. with count 3, rows 0 to 2 are chained
      // and row 3 drops its links with row 2.
      for (int i = 0; i < this.slotItems.Count; i++) {
         SlotChangeItem changeItem = this.slotItems[i];
         visible = (i < count);
         if (previousButtonKeys) {
            changeItem.buttonKeys.selectOnDown = (visible ? previousButtonKeys : null);
            previousButtonKeys.selectOnUp = (visible ? changeItem.buttonKeys : null);
         }
         NGUITools.SetActiveChildren(changeItem.root, visible);
         NGUITools.SetActive(changeItem.root, visible);
         previousButtonKeys = changeItem.buttonKeys;
      }
      if (draggablePanel) {
         // Puts the scroll back to its reset position each time the list opens or closes.
         draggablePanel.ResetPosition();
      }
      // Focus is restored only when the list closes (count 0), not while it is open.
      if (count <= 0) {
         UICamera.selectedObject = this.previousSelectedObject;
      }
   }

   private void CollectSlotItems() {
      // Looks up to ten rows by names built from a root name and the index, stopping at the first
      // missing one, so rows must be numbered from 0 without gaps.
      string slotRootName = LanguageSupport.evk();
      for (int i = 0; i < 10; i++) {
         string slotName = string.Format(LanguageSupport.evl(), slotRootName, i);
         GameObject slotRoot = Utility.FindGameObject(slotName);
         if (slotRoot == null) {
            break;
         }
         GameObject nameObject = Utility.FindGameObject(string.Format(LanguageSupport.evm(), slotName));
         GameObject lockedObject = Utility.FindGameObject(string.Format(LanguageSupport.evn(), slotName));
         GameObject availableObject = Utility.FindGameObject(string.Format(LanguageSupport.evo(), slotName));
         GameObject extraObject = Utility.FindGameObject(string.Format(LanguageSupport.evp(), slotName));
         GameObject iconObject = Utility.FindGameObject(string.Format(LanguageSupport.evq(), slotName));
         GameObject backgroundObject = Utility.FindGameObject(string.Format(LanguageSupport.evr(), slotName));
         // Each sub-widget is optional and stored as null when its object is missing; buttonKeys
         // is read from the row root itself.
         this.slotItems.Add(new SlotChangeItem {
            root = slotRoot,
            buttonKeys = slotRoot.GetComponent<UIButtonKeys>(),
            lockedLabel = (lockedObject ? lockedObject.GetComponent<UILabel>() : null),
            nameLabel = (nameObject ? nameObject.GetComponent<UILabel>() : null),
            availableLabel = (availableObject ? availableObject.GetComponent<UILabel>() : null),
            extraLabel = (extraObject ? extraObject.GetComponent<UILabel>() : null),
            lockedLocalize = (lockedObject ? lockedObject.GetComponent<UILocalize>() : null),
            nameLocalize = (nameObject ? nameObject.GetComponent<UILocalize>() : null),
            availableLocalize = (availableObject ? availableObject.GetComponent<UILocalize>() : null),
            icon = (iconObject ? iconObject.GetComponent<UISprite>() : null),
            background = (backgroundObject ? backgroundObject.GetComponent<UISlicedSprite>() : null)
         });
      }
      // Runs after the rows are collected, so the default sounds also reach the row buttons.
      if (AddButtonSoundsScript.Instance != null) {
         AddButtonSoundsScript.Instance.AddDefaultSoundsToButtons(true);
      }
   }

   private void UpdatePropertyView() {
      // Assumes currentEquipment and currentSlotDetails are not null, which RefreshView checks
      // before calling. Locked entries drop any chosen property, since they can only be bought.
      bool isLocked = !this.currentEquipment.Available;
      if (isLocked) {
         this.selectedProperty = string.Empty;
      }
      // Upgrading needs an available entry whose slot data has a non-null Property.
      bool isUpgradable = !isLocked && this.currentSlotDetails.Property != null;
      GameData gameData = GameData.Instance;
      int level = gameData.GetUpgradeLevel(this.currentEquipment, this.selectedProperty);
      int levelCount = gameData.GetUpgradeLevelCount(this.currentEquipment, this.selectedProperty);
      // The top level is levelCount - 1, e.g. with 4 levels, level 3 counts as max.
      bool isMaxLevel = isUpgradable && level >= levelCount - 1;
      // Select is enabled only for upgradeable, therefore available, entries that
      // SaveData.CanAssignEquipment allows.
      bool canSelect = isUpgradable && SaveData.Instance.CanAssignEquipment(this.currentEquipment.Id);
      bool canAfford = false;
      int cost = 0;
      int credits = SaveData.Instance.PlayerData.Credits;
      // Locked entries are priced at Cost; upgradeable ones below max at the next level, e.g.
      // level 1 prices level 2.
      if (isLocked) {
         cost = this.currentSlotDetails.Cost;
      }
      else if (isUpgradable && !isMaxLevel) {
         cost = gameData.GetUpgradeCost(this.currentEquipment, this.selectedProperty, level + 1);
      }
      // With no price, cost stays 0, so this check passes even when no purchase is possible.
      canAfford = (cost <= credits);
      SetSelectButtonState(canSelect);

      if (isUpgradable) {
         if (isMaxLevel) {
            this.buyButtonLocalize.key = LanguageSupport.evs();
            this.infoLocalize.key = LanguageSupport.evt();
            this.buyButton.GetComponent<UIButtonSound>().audioClip = null;
         }
         else {
            this.buyButtonLocalize.key = LanguageSupport.evu();
            this.infoLocalize.key = LanguageSupport.evv();
            this.buyButton.GetComponent<UIButtonSound>().audioClip = this.upgradeSound;
         }
      }
      else if (isLocked) {
         this.buyButtonLocalize.key = LanguageSupport.evw();
         this.infoLocalize.key = LanguageSupport.evx();
         this.buyButton.GetComponent<UIButtonSound>().audioClip = this.buySound;
      }
      else {
         this.buyButtonLocalize.key = LanguageSupport.evs();
         this.infoLocalize.key = LanguageSupport.evy();
         this.buyButton.GetComponent<UIButtonSound>().audioClip = null;
      }
      // An available entry with no chosen property overrides the info key set above.
      if (!isLocked && string.IsNullOrEmpty(this.selectedProperty)) {
         this.infoLocalize.key = LanguageSupport.evz();
      }
      this.property1Levels.SetOwner(isUpgradable);
      this.property2Levels.SetOwner(isUpgradable);
      // At max level the cost label is hidden and its text uses LanguageSupport.ewa() instead of a
      // number.
      this.costLabel.enabled = !isMaxLevel;
      this.costLabel.text = string.Format(LanguageSupport.esw(), isMaxLevel ? LanguageSupport.ewa() : cost.ToString());
      // Localized before SetBuyButtonState, which reads the label text to decide whether to show
      // the background.
      this.buyButtonLocalize.Localize();
      this.infoLocalize.Localize();
      // Buy works only when there is something to buy, credits cover it and the top level is not
      // reached.
      SetBuyButtonState((isUpgradable || isLocked) && canAfford && !isMaxLevel);

      // -1 is passed for any property the slot data does not name; otherwise the entry's stored
      // level is used.
      int matchingPropertyLevel1 = -1;
      int matchingPropertyLevel2 = -1;
      if (!string.IsNullOrEmpty(this.currentSlotDetails.Property1)) {
         matchingPropertyLevel1 = this.currentEquipment.Property1;
      }
      if (!string.IsNullOrEmpty(this.currentSlotDetails.Property2)) {
         matchingPropertyLevel2 = this.currentEquipment.Property2;
      }
      // The label key is emptied for locked entries; the last argument is true when the property
      // is not named or is not the chosen one.
      this.property1Levels.Reset(matchingPropertyLevel1, isLocked ? string.Empty : this.currentSlotDetails.LocalizationKeyProperty1, string.IsNullOrEmpty(this.currentSlotDetails.Property1) || this.selectedProperty != this.currentSlotDetails.Property1);
      this.property2Levels.Reset(matchingPropertyLevel2, isLocked ? string.Empty : this.currentSlotDetails.LocalizationKeyProperty2, string.IsNullOrEmpty(this.currentSlotDetails.Property2) || this.selectedProperty != this.currentSlotDetails.Property2);
      if (this.selectedProperty == this.currentSlotDetails.Property1) {
         this.property1Levels.SetLabelColor(Color.white);
      }
      else {
         this.property1Levels.ResetLabelColor();
      }
      if (this.selectedProperty == this.currentSlotDetails.Property2) {
         this.property2Levels.SetLabelColor(Color.white);
      }
      else {
         this.property2Levels.ResetLabelColor();
      }
      // The chosen property's hints show at full alpha and the other's at half.
      float alpha = (this.selectedProperty == this.currentSlotDetails.Property1) ? 1f : 0.5f;
      float alpha2 = (this.selectedProperty == this.currentSlotDetails.Property2) ? 1f : 0.5f;
      this.property1Levels.SetHints(alpha, 0, matchingPropertyLevel1, false);
      this.property2Levels.SetHints(alpha2, 0, matchingPropertyLevel2, false);
   }

   private void HidePropertyLevels() {
      // Clears both level displays with empty labels and hides the cost label; used by the
      // empty-slot and count-based views.
      this.property1Levels.Reset(-2, string.Empty, true);
      this.property2Levels.Reset(-2, string.Empty, true);
      this.property1Levels.SetOwner(false);
      this.property2Levels.SetOwner(false);
      this.costLabel.enabled = false;
   }

   private void UpdateCountBasedView() {
      // View for entries with a unit count. Select needs at least one unit and permission from
      // SaveData.CanAssignEquipment; buying is offered unless the id equals LanguageSupport.erh().
      bool canSelect = this.currentEquipment.Number > 0 && SaveData.Instance.CanAssignEquipment(this.currentEquipment.Id);
      bool isBuyable = this.currentEquipment.Id != LanguageSupport.erh();
      bool canAfford = false;
      int cost = 0;
      int credits = SaveData.Instance.PlayerData.Credits;
      if (isBuyable) {
         cost = this.currentSlotDetails.Cost;
         canAfford = (cost <= credits);
         this.buyButtonLocalize.key = LanguageSupport.evw();
         this.infoLocalize.key = LanguageSupport.evx();
         this.buyButton.GetComponent<UIButtonSound>().audioClip = this.buySound;
      }
      else {
         this.buyButtonLocalize.key = LanguageSupport.evs();
         this.infoLocalize.key = LanguageSupport.evs();
         this.buyButton.GetComponent<UIButtonSound>().audioClip = null;
      }
      // The cost label shows the price only for buyable ids; the unit count always shows here.
      this.costLabel.enabled = isBuyable;
      this.costLabel.text = string.Format(LanguageSupport.esw(), isBuyable ? cost.ToString() : LanguageSupport.ewa());
      this.itemCountTitleLocalize.key = LanguageSupport.ewb();
      this.itemCountTitleLocalize.Localize();
      this.itemCountTitleLabel.enabled = true;
      this.itemCountLabel.enabled = true;
      this.itemCountLabel.text = string.Format(LanguageSupport.esw(), this.currentEquipment.Number);
      this.buyButtonLocalize.Localize();
      this.infoLocalize.Localize();
      // For the id that cannot be bought, canAfford stays false, so buy remains disabled.
      SetBuyButtonState(canAfford);
      SetSelectButtonState(canSelect);
   }

   private void SetBuyButtonState(bool isEnabled) {
      // Clicks are turned off through the collider. The background hides whenever the label text
      // is empty, whatever isEnabled is, so callers localize the label first.
      this.buyButton.collider.enabled = isEnabled;
      this.buyButtonLabel.color = (isEnabled ? this.normalLabelColor : this.disabledLabelColor);
      this.buyButtonBackground.color = (isEnabled ? this.normalSpriteColor : this.disabledSpriteColor);
      this.buyButtonBackground.enabled = !string.IsNullOrEmpty(this.buyButtonLabel.text);
   }

   private void SetSelectButtonState(bool isEnabled) {
      // Same as SetBuyButtonState for the select button.
      this.selectButton.collider.enabled = isEnabled;
      this.selectButtonLabel.color = (isEnabled ? this.normalLabelColor : this.disabledLabelColor);
      this.selectButtonBackground.color = (isEnabled ? this.normalSpriteColor : this.disabledSpriteColor);
      this.selectButtonBackground.enabled = !string.IsNullOrEmpty(this.selectButtonLabel.text);
   }

   private void HideItemCount() {
      // Hides the cost and unit-count labels and gives buy and info the same LanguageSupport.evs()
      // key.
      this.costLabel.enabled = false;
      this.itemCountTitleLabel.enabled = false;
      this.itemCountLabel.enabled = false;
      this.buyButtonLocalize.key = LanguageSupport.evs();
      this.infoLocalize.key = LanguageSupport.evs();
      this.buyButtonLocalize.Localize();
      this.infoLocalize.Localize();
   }

   private void RefreshView(bool focusSelected) {
      // Redraws everything after a change: credits first, then one of three views, and always the
      // row colors last.
      this.creditsLabel.text = string.Format(LanguageSupport.esw(), SaveData.Instance.PlayerData.Credits);
      // Empty means no entry, no garage data, or the LanguageSupport.erh() id; that view allows
      // select and blocks buy.
      bool isEmptySlot = this.currentEquipment == null || this.currentSlotDetails == null || this.currentEquipment.Id == LanguageSupport.erh();
      // The empty-slot text is hidden first and shown again only in the empty branch.
      Utility.SetVisible(this.emptySlotLocalize.gameObject, false, false);
      if (isEmptySlot) {
         HidePropertyLevels();
         HideItemCount();
         this.infoLocalize.key = LanguageSupport.evy();
         this.infoLocalize.Localize();
         this.infoLocalize.enabled = true;
         Utility.SetVisible(this.emptySlotLocalize.gameObject, true, false);
         this.emptySlotLocalize.key = LanguageSupport.ewc();
         this.emptySlotLocalize.Localize();
         SetSelectButtonState(true);
         SetBuyButtonState(false);
      }
      else if (this.currentEquipment.Number > -1) {
         HidePropertyLevels();
         UpdateCountBasedView();
      }
      else {
         HideItemCount();
         UpdatePropertyView();
      }
      UpdateSlotStates(focusSelected);
   }

   private void ScrollToObject(GameObject target) {
      // Finds target's position among slotGrid's direct children and scrolls there; a target that
      // is not a direct child leaves the scroll as it was.
      int i;
      for (i = 0; i < this.slotGrid.transform.GetChildCount(); i++) {
         GameObject child = this.slotGrid.transform.GetChild(i).gameObject;
         if (target == child) {
            break;
         }
      }
      if (i < this.slotGrid.transform.GetChildCount()) {
         ScrollToSlot(i, target.name);
      }
   }

   private void ScrollToSlot(int index, string slotName) {
      // Returns without scrolling unless both panel and grid exist, a gamepad is in use without
      // mouse input, and the panel has its panel and scrolls horizontally.
      if (this.draggablePanel == null || this.slotGrid == null) {
         return;
      }
      if (!OuyaInputWrapper.UseGamepad || UICamera.MouseUsed) {
         return;
      }
      if (!this.draggablePanel.panel || !this.draggablePanel.shouldMoveHorizontally) {
         return;
      }
      // The divisor is at least 1, so one row does not divide by zero.
      float lastIndex = (float)((this.visibleSlotCount > 1) ? (this.visibleSlotCount - 1) : 1);
      // Inner rows get half a row more: with 5 rows, index 2 gives 2/4 + 0.5/5 = 0.6, index 0
      // gives 0 and index 4 gives 1.
      float position = (float)index / lastIndex;
      if (index > 0 && index < this.visibleSlotCount - 1) {
         position += 0.5f / (float)this.visibleSlotCount;
      }
      this.draggablePanel.relativePositionOnReset = new Vector2(position, 0f);
      this.draggablePanel.ResetPosition();
   }

   private bool TryGetEquippedItem(GarageButtonType buttonType, out xsd_ct_Equipment equipment) {
      // Reads the id stored in the button's save field and finds that entry with the matching Find
      // method. Secondary buttons 01 and 02 use the left fields, 03 and 04 the right ones; false
      // and null come only from unlisted buttons such as None.
      bool result = true;
      switch (buttonType) {
         case GarageButtonType.Weapon_Primary_01:
            equipment = SaveData.Instance.FindWeaponPrimarySlot(SaveData.Instance.PlayerData.WeaponPrimarySlot_1);
            break;
         case GarageButtonType.Weapon_Primary_02:
            equipment = SaveData.Instance.FindWeaponPrimarySlot(SaveData.Instance.PlayerData.WeaponPrimarySlot_2);
            break;
         case GarageButtonType.Weapon_Primary_03:
            equipment = SaveData.Instance.FindWeaponPrimarySlot(SaveData.Instance.PlayerData.WeaponPrimarySlot_3);
            break;
         case GarageButtonType.Item_01:
            equipment = SaveData.Instance.FindItemSlot(SaveData.Instance.PlayerData.ItemSlot_1);
            break;
         case GarageButtonType.Item_02:
            equipment = SaveData.Instance.FindItemSlot(SaveData.Instance.PlayerData.ItemSlot_2);
            break;
         case GarageButtonType.Shield:
            equipment = SaveData.Instance.FindShieldSlot(SaveData.Instance.PlayerData.ShieldSlot);
            break;
         case GarageButtonType.Weapon_Secondary_01:
            equipment = SaveData.Instance.FindWeaponSecondarySlot(SaveData.Instance.PlayerData.WeaponSecondarySlotLeft_1);
            break;
         case GarageButtonType.Weapon_Secondary_02:
            equipment = SaveData.Instance.FindWeaponSecondarySlot(SaveData.Instance.PlayerData.WeaponSecondarySlotLeft_2);
            break;
         case GarageButtonType.Weapon_Secondary_03:
            equipment = SaveData.Instance.FindWeaponSecondarySlot(SaveData.Instance.PlayerData.WeaponSecondarySlotRight_1);
            break;
         case GarageButtonType.Weapon_Secondary_04:
            equipment = SaveData.Instance.FindWeaponSecondarySlot(SaveData.Instance.PlayerData.WeaponSecondarySlotRight_2);
            break;
         default:
            equipment = null;
            result = false;
            break;
      }
      return result;

   }

   private void ApplySlotSelection(int index) {
      // Any index outside the current ids returns unchanged, including every call made after
      // cancel or select cleared them.
      if (index < 0 || index >= this.slotEquipmentIds.Count) {
         return;
      }
      // A change to any slot flags every slot in its group, e.g. Item_02 flags both item slots.
      bool refreshPrimary1 = false;
      bool refreshPrimary2 = false;
      bool refreshPrimary3 = false;
      bool refreshItem1 = false;
      bool refreshItem2 = false;
      bool refreshSecondary1 = false;
      bool refreshSecondary2 = false;
      bool refreshSecondary3 = false;
      bool refreshSecondary4 = false;
      bool refreshShield = false;
      switch (this.currentButtonType) {
         case GarageButtonType.Weapon_Primary_01:
            refreshPrimary1 = true;
            refreshPrimary2 = true;
            refreshPrimary3 = true;
            SaveData.Instance.PlayerData.WeaponPrimarySlot_1 = this.slotEquipmentIds[index];
            this.currentEquipment = SaveData.Instance.FindWeaponPrimarySlot(this.slotEquipmentIds[index]);
            break;
         case GarageButtonType.Weapon_Primary_02:
            refreshPrimary1 = true;
            refreshPrimary2 = true;
            refreshPrimary3 = true;
            SaveData.Instance.PlayerData.WeaponPrimarySlot_2 = this.slotEquipmentIds[index];
            this.currentEquipment = SaveData.Instance.FindWeaponPrimarySlot(this.slotEquipmentIds[index]);
            break;
         case GarageButtonType.Weapon_Primary_03:
            refreshPrimary1 = true;
            refreshPrimary2 = true;
            refreshPrimary3 = true;
            SaveData.Instance.PlayerData.WeaponPrimarySlot_3 = this.slotEquipmentIds[index];
            this.currentEquipment = SaveData.Instance.FindWeaponPrimarySlot(this.slotEquipmentIds[index]);
            break;
         case GarageButtonType.Item_01:
            refreshItem1 = true;
            refreshItem2 = true;
            SaveData.Instance.PlayerData.ItemSlot_1 = this.slotEquipmentIds[index];
            this.currentEquipment = SaveData.Instance.FindItemSlot(this.slotEquipmentIds[index]);
            break;
         case GarageButtonType.Item_02:
            refreshItem1 = true;
            refreshItem2 = true;
            SaveData.Instance.PlayerData.ItemSlot_2 = this.slotEquipmentIds[index];
            this.currentEquipment = SaveData.Instance.FindItemSlot(this.slotEquipmentIds[index]);
            break;
         case GarageButtonType.Shield:
            refreshShield = true;
            SaveData.Instance.PlayerData.ShieldSlot = this.slotEquipmentIds[index];
            this.currentEquipment = SaveData.Instance.FindShieldSlot(this.slotEquipmentIds[index]);
            break;
         case GarageButtonType.Weapon_Secondary_01:
            refreshSecondary1 = true;
            refreshSecondary2 = true;
            refreshSecondary3 = true;
            refreshSecondary4 = true;
            SaveData.Instance.PlayerData.WeaponSecondarySlotLeft_1 = this.slotEquipmentIds[index];
            this.currentEquipment = SaveData.Instance.FindWeaponSecondarySlot(this.slotEquipmentIds[index]);
            break;
         case GarageButtonType.Weapon_Secondary_02:
            refreshSecondary1 = true;
            refreshSecondary2 = true;
            refreshSecondary3 = true;
            refreshSecondary4 = true;
            SaveData.Instance.PlayerData.WeaponSecondarySlotLeft_2 = this.slotEquipmentIds[index];
            this.currentEquipment = SaveData.Instance.FindWeaponSecondarySlot(this.slotEquipmentIds[index]);
            break;
         case GarageButtonType.Weapon_Secondary_03:
            refreshSecondary1 = true;
            refreshSecondary2 = true;
            refreshSecondary3 = true;
            refreshSecondary4 = true;
            SaveData.Instance.PlayerData.WeaponSecondarySlotRight_1 = this.slotEquipmentIds[index];
            this.currentEquipment = SaveData.Instance.FindWeaponSecondarySlot(this.slotEquipmentIds[index]);
            break;
         case GarageButtonType.Weapon_Secondary_04:
            refreshSecondary1 = true;
            refreshSecondary2 = true;
            refreshSecondary3 = true;
            refreshSecondary4 = true;
            SaveData.Instance.PlayerData.WeaponSecondarySlotRight_2 = this.slotEquipmentIds[index];
            this.currentEquipment = SaveData.Instance.FindWeaponSecondarySlot(this.slotEquipmentIds[index]);
            break;
         default:
            // Unlisted buttons clear currentEquipment but keep the earlier slot details.
            this.currentEquipment = null;
            break;
      }
      // Slot data is reloaded only when an entry was found.
      if (this.currentEquipment != null) {
         this.currentSlotDetails = GameData.Instance.GetGarageEntry(this.slotEquipmentIds[index]);
      }
      // The three group calls run on every selection, with all-false arrays for groups not
      // touched; the shield call runs only for the shield button.
      this.garageScreen.ToggleMainSlots(new bool[] {
         refreshPrimary1,
         refreshPrimary2,
         refreshPrimary3
      });
      this.garageScreen.ToggleExtraSlots(new bool[] {
         refreshItem1,
         refreshItem2
      });
      this.garageScreen.ToggleAuxSlots(new bool[] {
         refreshSecondary1,
         refreshSecondary2,
         refreshSecondary3,
         refreshSecondary4
      });
      if (refreshShield) {
         this.garageScreen.ToggleShieldSlot();
      }
   }
   
   /// <summary>
   /// One row's widgets from CollectSlotItems plus the equipment ShowSlots last placed in it.
   /// Nothing clears equipment, so a hidden row may keep an earlier entry, which UpdateSlotStates
   /// still counts as filled.
   /// </summary>
   private class SlotChangeItem {
      public GameObject root;
      public UIButtonKeys buttonKeys;
      public UILabel lockedLabel;
      public UILabel nameLabel;
      public UILabel availableLabel;
      public UILabel extraLabel;
      public UILocalize lockedLocalize;
      public UILocalize nameLocalize;
      public UILocalize availableLocalize;
      public UISprite icon;
      public UISlicedSprite background;
      public xsd_ct_Equipment equipment;
   }
}
