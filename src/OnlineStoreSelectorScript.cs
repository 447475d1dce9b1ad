/*
 * Runs the in-app store screen. Start fills slots by calling UpdateItem for consecutive indices
 * until IAPManagerScript returns no data, and queries inventory if none are found. While the
 * script is enabled, IAPStateChanged maps purchase states to localization keys for the status box
 * and refreshes the slot being bought. m_ReturnScene is static, so menus set it before loading
 * this scene and Back reads it.
 */
using UnityEngine;
using System;

public class OnlineStoreSelectorScript : MonoBehaviour 
{
	public static String m_ReturnScene;

	public SlotSelectorScript m_SlotSelector;
	public GameObject m_NoItemsLeft;
	public StatusBoxScript m_StatusBox;

	int m_Items;
	/// <summary>
	/// Index of the most recent Buy, refreshed whenever a state change or transaction callback
	/// arrives.
	/// </summary>
	int m_ItemToConfirm;

	IAPManagerScript.StateChanged m_OnStateChanged;

	void IAPStateChanged(IAPManagerScript.RequestState state)
	{
		// fetch_data states are ignored entirely.
		if(state != IAPManagerScript.RequestState.fetch_data)
		{
			String message = String.Empty;
	
			switch (state)
			{
				case IAPManagerScript.RequestState.requested_data:
				{
					message = "studsPleaseWait";
					break;
				}
				case IAPManagerScript.RequestState.error_purchase:
				{
					message = "studsCancelled";
					break;
				}
				case IAPManagerScript.RequestState.AlreadyPurchased:
				{
					message = "studsAlreadyPurchased";
					break;
				}
				case IAPManagerScript.RequestState.Restored:
				{
					message = "studsRestored";
					break;
				}
				case IAPManagerScript.RequestState.IAPNotEnabled:
				{
					message = "studsNotEnabled";
					break;
				}
				case IAPManagerScript.RequestState.requested:
				{
					message = "studsConnecting";
					break;
				}
				case IAPManagerScript.RequestState.error_generic:
				{
					message = "studsNotFoundInAppStore";
					break;
				}
				case IAPManagerScript.RequestState.Validating:
				{
					message = "studsValidating";
					break;
				}
			}

			// States not listed leave message empty. No status box appears, but the item is still
			// refreshed.
			if(!String.IsNullOrEmpty(message))
			{		
				m_StatusBox.Show(Localization.Localize("netPurchase"), Localization.Localize(message), -1f);
			}

			UpdateItem(m_ItemToConfirm);
		}
	}

	void Awake()
	{
		m_OnStateChanged = IAPStateChanged;
	}
	
	void Start()
	{		
		m_Items = 0;
		// Counting stops at the first index without data, so m_Items counts contiguous entries
		// from 0. For example, data at 0, 1 and 2 gives 3.
		while(UpdateItem(m_Items))
		{
			m_Items += 1;
		}

		// Inventory is queried only when no items were listed.
		if(m_Items == 0 && IAPManagerScript.Instance != null)
		{
			IAPManagerScript.Instance.QueryInventory();
		}

		Utility.SetVisible(m_NoItemsLeft, m_Items == 0);
		m_SlotSelector.FinalizeSlots();
	}

	void OnEnable()
	{
		// Awake runs before OnEnable, so the delegate already exists. This subscription is paired
		// with the removal in OnDisable.
		if(IAPManagerScript.Instance != null && m_OnStateChanged != null)
		{
			IAPManagerScript.Instance.Changed += m_OnStateChanged;
		}
	}

	void OnDisable()
	{
		if(IAPManagerScript.Instance != null && m_OnStateChanged != null)
		{
			IAPManagerScript.Instance.Changed -= m_OnStateChanged;
		}
	}

	void OnMessageBuy(int index)
	{
		// An index with no data is ignored before any status is shown.
		IAPData item = IAPManagerScript.Instance.GetData(index);
		if(item == null)
		{
			return;
		}

		m_StatusBox.Show(Localization.Localize("netPurchase"), Localization.Localize("studsPleaseWait") ,20f);

		// The index is recorded before Buy, so later state callbacks refresh the correct slot.
		m_ItemToConfirm = index;
		IAPManagerScript.Instance.Buy(item.ProductId, 1);
	}

	void OnMessageRestore()
	{
	}

	public void OnMessageBack()
	{
		// Falls back to level selection when no scene set a return target.
		if (string.IsNullOrEmpty(m_ReturnScene)) {
				m_ReturnScene = "LevelSelectionScene";
		}
		Application.LoadLevel (m_ReturnScene);
	}

	private bool UpdateItem(int index)
	{
		IAPData data = IAPManagerScript.Instance.GetData(index);
		if(data == null)
		{	
			return false;
		}

		// An item is available when its family is unlocked or it is not family-locked. Unavailable
		// items get the "studsNoStock" label and an empty description.
		bool isAvailable = data.IsFamilyUnlocked || !data.LockedByFamily;
		String stockKey = isAvailable ? "studsPurchase" : "studsNoStock";
	
		// A localized name key is preferred when present. Otherwise the raw Title is used.
		String localizedName = !String.IsNullOrEmpty(data.ProductNameLoc) ? Localization.Localize(data.ProductNameLoc) : data.Title;
		m_SlotSelector.UpdateSelectorItem(index, data.ProductId, localizedName, Localization.Localize(stockKey), isAvailable ? data.Description : String.Empty, data.PriceLoc, data.Texture, false, isAvailable);

		return true;
	}

	void TransactionConsumed(String id, String transactionIdentifier)
	{
		UpdateItem(m_ItemToConfirm);
	}
}
