/*
 * Lets the player use the items in the two equipment slots stored in the save data. Start resolves
 * each slot's id to a prefab and marks the items as loaded. ActivateItem then spends one unit of a
 * slot and instantiates its prefab at the item spot, scaled by the slot's upgrade levels. The
 * planet's death clears the loaded flag, so no item can be used after it.
 */
using UnityEngine;
using System.Collections.Generic;

public class ItemSystemScript : MonoBehaviour 
{
	public GameObject spotForItem;
	public string[] itemIdSequence;
	public ItemBaseScript[] itemSequence;
		
	[HideInInspector]
	public xsd_ct_Equipment[] equipmentSlots;
		
	private static ItemSystemScript instance;
	[HideInInspector]
	public static ItemSystemScript Instance {
		get { return instance; }
	}
	
	private Transform actualSpotForItem;
	private List<ItemBaseScript> createdItems = new List<ItemBaseScript>();
	private bool itemsLoaded = false;
	private ItemBaseScript[] itemStore;
	
	#region MonoBehaviour methods
	void Awake()
	{
		instance = this;
		// Looks up the spot by name among the children of spotForItem.
		actualSpotForItem = Utility.FindChildByName(spotForItem, Schema.entityContainerForGame, true).transform;
	}
	
	void Start()
	{		
		// Moves the system to the planet before any item is created.
		transform.position = PlayerHomePlanetScript.Instance.transform.position;
		PlayerHomePlanetScript.Instance.Died += new PlayerHomePlanetScript.PlayerDied(PlayerDied);
		xsd_ct_Equipment item1 = SaveData.Instance.FindItemSlot(SaveData.Instance.PlayerData.ItemSlot_1);
		xsd_ct_Equipment item2 = SaveData.Instance.FindItemSlot(SaveData.Instance.PlayerData.ItemSlot_2);
		equipmentSlots = new xsd_ct_Equipment[] {item1, item2};
			
		// A slot without equipment, or whose id has no prefab, holds null here.
		itemStore = new ItemBaseScript[]
		{
			item1 != null ? GetItemPrefabById(item1.Id) : null,
			item2 != null ? GetItemPrefabById(item2.Id) : null
		};
		
		itemsLoaded = true;
	}
	#endregion
	
	public void ActivateItem(int slotIndex)
	{
		if (itemsLoaded == false) {
			return;
		}

		// Only slots 0 and 1 exist; any other index does nothing.
		if (slotIndex > -1 && slotIndex < 2)
		{
			ItemBaseScript itemTemplate = itemStore[slotIndex];
			// An empty slot stops here, before its equipment entry is read.
			if (itemTemplate == null) {
				return;
			}
			xsd_ct_Equipment item = equipmentSlots[slotIndex];
			// The count drops before the item appears; at zero the slot does nothing.
			if (item.Number > 0) {
				item.Number--;
				InstantiateItem(itemTemplate, item);
			}
		}
	}	
	
	public void PlayerDied(PlayerHomePlanetScript player)
	{
		itemsLoaded = false;
	}
	
	public void ItemDepleted(ItemBaseScript item)
	{
		createdItems.Remove(item);
	}
	
	#region Item manipulation methods
	private ItemBaseScript GetItemPrefabById(string itemId)
	{
		if (string.IsNullOrEmpty(itemId)) {
			return null;
		}

		int index = 0;

		// itemIdSequence and itemSequence are parallel arrays, so an id found at index 1 returns
		// itemSequence[1]. With no match, index ends at the id array's length and null is
		// returned.
		for (; index < itemIdSequence.Length; index++)
		{
			if (itemIdSequence[index].Equals(itemId)) {
				break;
			}
		}

		if (index < itemIdSequence.Length && index < itemSequence.Length)
		{
			return itemSequence[index];
		} else {
			return null;
		}
	}
	
	private void InstantiateItem(ItemBaseScript itemTemplate, xsd_ct_Equipment item)
	{
		GameData gameData = GameData.Instance;
		ItemBaseScript actualItem = null;
		if(itemTemplate != null)
		{
			actualItem = (ItemBaseScript)Instantiate(itemTemplate, actualSpotForItem.position, actualSpotForItem.rotation);	
			// Each table is indexed by the equipment's progress level for that stat. An empty
			// table leaves the recorded value unset. Example: templateTimeFactor {5, 8, 12} with progress 1
			// gives 8.
			if(actualItem.templateTimeFactor.Length > 0) {
				actualItem.customTimeMultiplier = actualItem.templateTimeFactor[gameData.GetUpgradeLevel(item, Schema.progressIdLifeTime)];
			}
			if(actualItem.templateHealthFactor.Length > 0) {
				actualItem.customHealthMultiplier = actualItem.templateHealthFactor[gameData.GetUpgradeLevel(item, Schema.progressIdEffectiveness)];
			}
			if(actualItem.templateCostFactor.Length > 0) {
				actualItem.customCostMultiplier = actualItem.templateCostFactor[gameData.GetUpgradeLevel(item, Schema.progressIdDamage)];
			}
			// When the item runs out, ItemDepleted drops it from createdItems.
			actualItem.Depleted += new ItemBaseScript.ItemDepleted(ItemDepleted);
			createdItems.Add(actualItem);
		}
	}
	#endregion;
}
