/*
 * Drives a menu of up to ten slot buttons found by name in the scene, plus a shared info area with
 * a continue button. A caller fills slots with one UpdateSelectorItem call each and then calls
 * FinalizeSlots, which shows that many slots, wires keyboard and gamepad navigation and selects
 * the first. Clicking a slot routes to SlotSelectionMade, which updates the highlight and the info
 * texts. The continue button's OnMessageSelect forwards the chosen index to m_messageReceiver.
 * m_selectedIndex is the state shared by the highlight, the info area and the forwarded message.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Holds references to one slot button's labels, sprites and navigation component, plus the data
/// last written to it by UpdateSelectorItem. An empty m_id marks a slot that UpdateSlots skips.
/// </summary>
public class SlotChangeItem
{
    public GameObject m_rootGameObject = null;
    public UIButtonKeys m_rootButtonKeys = null;
    public UILabel m_titleLabel = null;
    public UILabel m_nameLabel = null;
    public UILabel m_selected1Label = null;
    public UILabel m_selected2Label = null;
    public UILocalize m_titleLocalize = null;
    public UILocalize m_nameLocalize = null;
    public UILocalize m_selected1Localize = null;
    public UILocalize m_selected2Localize = null;
    public UISprite m_unitSprite = null;
    public UISlicedSprite m_infoIconSprite = null;
    /// <summary>
    /// Read by UpdateInfoTexts to enable or grey out the continue button for this slot.
    /// </summary>
    public bool m_canBeSelected;
    /// <summary>
    /// Controls whether the title label is shown; that label is taken from the slot's count-label
    /// object.
    /// </summary>
    public bool m_isNew = false;
    public string m_id;
    public string m_name;
    public string m_selectedTopic;
    public string m_selectedTopic2;
    public string m_descriptionText;
}

public class SlotSelectorScript : MonoBehaviour
{
    public GameObject m_buttonTemplateGameObject = null;
    public Color m_nameMessageColor;
    public Color m_nameInfoIconMessageColor;
    public Color m_countColorSelected;
    public Color m_countColorNormal;
    public Color m_nameColorSelected;
    public Color m_nameColorNormal;
    public UIDraggablePanel m_scrollDraggablePanel = null;
    public UIGrid m_uiGrid = null;
    /// <summary>
    /// m_sendMessage is the method name invoked on m_messageReceiver with the selected index.
    /// </summary>
    public GameObject m_messageReceiver = null;
    public string m_sendMessage = null;
    
    private List<SlotChangeItem> m_slotChangeItemList = new List<SlotChangeItem>();
    /// <summary>
    /// Collects the ids added since the last FinalizeSlots; only its count is used.
    /// </summary>
    private List<string> m_slotIdList = new List<string>();
    
    private GameObject m_countUnitRootGameObject = null;
    private UILabel m_countLabel = null;
    private UISlicedSprite m_countSprite = null;
    /// <summary>
    /// These original colors are captured in Awake so UpdateInfoTexts can restore them after
    /// showing the inactive colors.
    /// </summary>
    private Color m_countSpriteOriginalColor;
    private Color m_countLabelOriginalColor;
    private UILocalize m_countLocalize = null;
    private UILabel m_nameInfoLabel = null;
    private UILabel m_effectInfoLabel = null;
    private UILabel m_effectContinueInfoLabel = null;
    /// <summary>
    /// This is an index into m_slotChangeItemList, and UpdateSlots compares it with a slot's
    /// position among filled slots.
    /// </summary>
    private int m_selectedIndex;
    /// <summary>
    /// Holds the UICamera selection that is cleared while slots are rebuilt; it is restored only
    /// when no slot is shown.
    /// </summary>
    private GameObject m_selectedItemGameObject;
    /// <summary>
    /// Number of visible slots, used by ScrollTo to map an index to a scroll fraction.
    /// </summary>
    private int m_activeSlotCount;

    private void Awake()
    {
        // The template is made visible before any lookup, then hidden again by
        // SetSlotSelectorPlacesActive(0) at the end, which also hides every slot.
        Utility.SetVisible(m_buttonTemplateGameObject, true);
        // Slot references are collected first; the count and info lookups below search under the
        // same template root.
        InitSlotChangeItemReference();
        
        GameObject rootGameObject = m_buttonTemplateGameObject.gameObject;
        m_countUnitRootGameObject = Utility.FindChildByName(rootGameObject, GameConstants.NAME_COUNTUNIT, true);
        m_countLabel = Utility.FindChildByName(m_countUnitRootGameObject, GameConstants.NAME_COUNT_LABEL, true).GetComponent<UILabel>();
        m_countSprite = Utility.FindChildByName(m_countUnitRootGameObject, GameConstants.NAME_COUNT_SPRITE, true).GetComponent<UISlicedSprite>();
        m_countLocalize = m_countLabel.GetComponent<UILocalize>();

        m_countSpriteOriginalColor = m_countSprite.color;
        m_countLabelOriginalColor = m_countLabel.color;

        GameObject labelGameObject = Utility.FindChildByName(rootGameObject, GameConstants.NAME_EFFECT_INFO_NAME_LABEL, true);
        m_nameInfoLabel = labelGameObject.GetComponent<UILabel>();

        labelGameObject = Utility.FindChildByName(rootGameObject, GameConstants.NAME_EFFECT_INFO_TEXT_LABEL, true);
        m_effectInfoLabel = labelGameObject.GetComponent<UILabel>();

        labelGameObject = Utility.FindChildByName(rootGameObject, GameConstants.NAME_EFFECT_CONTINUE_INFO_TEXT_LABEL, true);
        m_effectContinueInfoLabel = labelGameObject.GetComponent<UILabel>();

        // Starts with no slots counted and none shown until the first FinalizeSlots.
        m_slotIdList.Clear();
        SetSlotSelectorPlacesActive(0);
    }
    
    private void SlotSelectionMade(int index)
    {
        // Info texts read m_selectedIndex directly as a list index, while UpdateSlots matches it
        // against filled positions. Both agree when filled slots run from 0 without gaps.
        m_selectedIndex = index;
        UpdateInfoTexts();
        UpdateSlots();
    }

    // Component events
    
    public void OnMessageSelect()
    {
        // DontRequireReceiver means a receiver without that method raises no error.
        if (m_messageReceiver != null)
        {
            m_messageReceiver.SendMessage(m_sendMessage, m_selectedIndex, SendMessageOptions.DontRequireReceiver);
        }
    }
    
    /// <summary>
    /// There is one handler per slot, matching the ten indices InitSlotChangeItemReference looks
    /// for, and each selects its own index.
    /// </summary>
    public void OnMessageSlotSelectorItem_00()
    {
        SlotSelectionMade(0);
    }
    
    public void OnMessageSlotSelectorItem_01()
    {
        SlotSelectionMade(1);
    }
    
    public void OnMessageSlotSelectorItem_02()
    {
        SlotSelectionMade(2);
    }
   
    public void OnMessageSlotSelectorItem_03()
    {
        SlotSelectionMade(3);
    }
    
    public void OnMessageSlotSelectorItem_04()
    {
        SlotSelectionMade(4);
    }
    
    public void OnMessageSlotSelectorItem_05()
    {
        SlotSelectionMade(5);
    }
    
    public void OnMessageSlotSelectorItem_06()
    {
        SlotSelectionMade(6);
    }
    
    public void OnMessageSlotSelectorItem_07()
    {
        SlotSelectionMade(7);
    }
    
    public void OnMessageSlotSelectorItem_08()
    {
        SlotSelectionMade(8);
    }

    public void OnMessageSlotSelectorItem_09()
    {
        SlotSelectionMade(9);
    }
    
    // Implementation
    
    private void SetSlotSelectorPlacesActive(int amount)
    {
        m_activeSlotCount = amount;
        
        // A zero amount hides the template and every slot.
        bool amountValid = (amount > 0);
        
        if (amountValid)
        {
            // store the object so that it can be restored to correct keyboard navigation index afterwards
            m_selectedItemGameObject = UICamera.selectedObject;
            UICamera.selectedObject = null;
        }
        
        Utility.SetVisible(m_buttonTemplateGameObject, amountValid, false);

        UIButtonKeys keysButtonOfPrevItem = null;
        for (int i = 0; i < m_slotChangeItemList.Count; ++i)
        {
            SlotChangeItem slotChangeItem = m_slotChangeItemList[i];
            
            // Slots at or past amount are hidden and cut out of the navigation chain.
            bool itemValid = (i < amount);

            // update keyboard navigation (the items are not in order on screen since they are spread out in different grid columns)
            if (keysButtonOfPrevItem)
            {
                // Down leads to the previous index and up to the next. With amount 3, slot 1 goes
                // down to 0 and up to 2. Slot 3 is invalid and clears slot 2's up link, so the
                // chain ends at the last shown slot.
                slotChangeItem.m_rootButtonKeys.selectOnDown = itemValid ? keysButtonOfPrevItem : null;
                keysButtonOfPrevItem.selectOnUp = itemValid ? slotChangeItem.m_rootButtonKeys : null;
            }
            keysButtonOfPrevItem = slotChangeItem.m_rootButtonKeys;
            
            Utility.SetVisible(slotChangeItem.m_rootGameObject, itemValid);
        }
        
        // reset, else the scroll panel might continue to drag in old contrained position bounds
        if (m_scrollDraggablePanel)
        {
            m_scrollDraggablePanel.ResetPosition();
        }
        
        // if no items were added, we need to restore object
        if (!amountValid)
        {
            UICamera.selectedObject = m_selectedItemGameObject;
        }
        
        if (AddButtonSoundsScript.Instance != null)
        {
              AddButtonSoundsScript.Instance.AddDefaultSoundsToButtons(true);
        }
      
        // Refreshes names, highlight and selection for filled slots after the visibility changes.
        UpdateSlots();
    }

    private void InitSlotChangeItemReference()
    {
        // Slot names come from format strings in GameData's template source: the slot root name
        // plus an index from 0 to 9.
        string buttonSlotRootGameObjectName = GameData.Instance.m_templateDataSource.m_slotChangeButtonRootGameObject;
        
        for (int i = 0; i < 10; ++i)
        {
            string slotName = string.Format(GameData.Instance.m_templateDataSource.m_propertyIndexFormat, buttonSlotRootGameObjectName, i);
            
            GameObject buttonSlotRootGameObject = Utility.FindGameObject(slotName);
            if (buttonSlotRootGameObject == null)
            {
                // Stops at the first missing index, so slots must be numbered from 0 without gaps;
                // later indices are never searched.
                return;
            }

            GameObject nameLabelRootGameObject = Utility.FindGameObject(string.Format(GameData.Instance.m_templateDataSource.m_nameLabel, slotName));
            GameObject countLabelRootGameObject = Utility.FindGameObject(string.Format(GameData.Instance.m_templateDataSource.m_countLabel, slotName));
            GameObject selected1LabelRootGameObject = Utility.FindGameObject(string.Format(GameData.Instance.m_templateDataSource.m_selected1Label, slotName));
            GameObject selected2LabelRootGameObject = Utility.FindGameObject(string.Format(GameData.Instance.m_templateDataSource.m_selected2Label, slotName));
            GameObject unitSpriteRootGameObject = Utility.FindGameObject(string.Format(GameData.Instance.m_templateDataSource.m_unitSprite, slotName));
            GameObject infoIconRootGameObject = Utility.FindGameObject(string.Format(GameData.Instance.m_templateDataSource.m_infoIconSprite, slotName));
            
            // Each child lookup is used without a null check, so every slot found must contain all
            // six child objects. The title label and its localizer come from the count-label
            // object.
            m_slotChangeItemList.Add(
                new SlotChangeItem 
                { 
                    m_rootGameObject = buttonSlotRootGameObject,
                    m_rootButtonKeys = buttonSlotRootGameObject.GetComponent<UIButtonKeys>(),
                    m_titleLabel = countLabelRootGameObject.GetComponent<UILabel>(),
                    m_nameLabel = nameLabelRootGameObject.GetComponent<UILabel>(),
                    m_selected1Label = selected1LabelRootGameObject.GetComponent<UILabel>(),
                    m_selected2Label = selected2LabelRootGameObject.GetComponent<UILabel>(),
                    m_titleLocalize = countLabelRootGameObject.GetComponent<UILocalize>(),
                    m_nameLocalize = nameLabelRootGameObject.GetComponent<UILocalize>(),                
                    m_selected1Localize = selected1LabelRootGameObject.GetComponent<UILocalize>(),
                    m_selected2Localize = selected2LabelRootGameObject.GetComponent<UILocalize>(),
                    m_unitSprite = unitSpriteRootGameObject.GetComponent<UISprite>(),
                    m_infoIconSprite = infoIconRootGameObject.GetComponent<UISlicedSprite>(),
                    m_canBeSelected = true
                }
            );
        }
    }

    private void ScrollTo(int index, string name)
    {
        if (m_scrollDraggablePanel == null
            || m_uiGrid == null)
        {
            return;
        }

        // Only scrolls for gamepad navigation; when the mouse is used, the panel is left as it is.
        if ((false == OuyaInputWrapper.UseGamepad) || UICamera.MouseUsed)
        {
            return;
        }
        
        if (m_scrollDraggablePanel.panel == null
            || (m_scrollDraggablePanel.shouldMoveHorizontally == false))
        {
            return;
        }
        
        {
            // scroll so buttons do not get clipped

            float buttonCountMinusOne = ((m_activeSlotCount > 1) ? (m_activeSlotCount - 1) : 1f);
            // With one slot or none the divisor is 1. With 5 slots, index 0 gives 0 and index 4
            // gives 1.
            float normalizedWidth = index / buttonCountMinusOne;
            
            // Middle slots get an extra half a slot, so index 2 of 5 gives 2/4 + 0.1 = 0.6.
            if ((index > 0) && (index < (m_activeSlotCount -  1)))
            {
                // add some margin if buttons are not placed in extreme border position, this is to ensure not clipped
                normalizedWidth += (0.5f / m_activeSlotCount);
            }
            
            // The panel is moved by setting its reset position and then resetting to it.
            m_scrollDraggablePanel.relativePositionOnReset = new Vector2(normalizedWidth, 0f);
            m_scrollDraggablePanel.ResetPosition();
        }
    }
    
    public void UpdateSlots()
    {
        // Counts only slots that have an id, so this is the slot's position among filled slots,
        // not its list index.
        int filledSlotIndex = 0;

        foreach (var slotChangeItem in m_slotChangeItemList)
        {
            if (string.IsNullOrEmpty(slotChangeItem.m_id))
            {
                continue;
            }
            
            slotChangeItem.m_nameLabel.text = slotChangeItem.m_name;
            
            // bonus might not have other texts, special items for instance might just contain a description
            if (string.IsNullOrEmpty(slotChangeItem.m_selectedTopic))
            {
                Utility.SetVisible(slotChangeItem.m_selected1Label.gameObject, false);                
                Utility.SetVisible(slotChangeItem.m_selected2Label.gameObject, false);
            }
            else
            {
                // Both detail labels follow m_selectedTopic alone; m_selectedTopic2 does not
                // affect their visibility.
                Utility.SetVisible(slotChangeItem.m_selected1Label.gameObject, true);
                Utility.SetVisible(slotChangeItem.m_selected2Label.gameObject, true);
            }
            
            // The title label is shown only for slots flagged as new.
            Utility.SetVisible(slotChangeItem.m_titleLabel.gameObject, slotChangeItem.m_isNew);
            
            bool isSelected = (m_selectedIndex == filledSlotIndex);
            
            slotChangeItem.m_unitSprite.color = ((isSelected) ? m_countColorSelected : m_countColorNormal);
            slotChangeItem.m_nameLabel.color = ((isSelected) ? m_nameColorSelected : m_nameColorNormal);

            if (isSelected)
            {
                // The selected slot also takes the UICamera selection and is scrolled into view.
                UICamera.selectedObject = slotChangeItem.m_rootGameObject;
                ScrollTo(filledSlotIndex, slotChangeItem.m_rootGameObject.name);
            }
            
            ++filledSlotIndex;
        }        
    }
    
    /// <summary>
    /// index must be below the number of slots found, or the list lookup throws. Each call also
    /// appends id to m_slotIdList, whose count FinalizeSlots uses as the number of visible slots
    /// and then clears. Call it once per slot.
    /// </summary>
    public void UpdateSelectorItem(int index, string id, string name, string selectedTopic, string selectedTopic2, string description, string iconId, bool isNew, bool canSelect)
    {
        m_slotIdList.Add(id);

        SlotChangeItem slotChangeItem = m_slotChangeItemList[index];
        
        slotChangeItem.m_id = id;
        slotChangeItem.m_name = name;
        slotChangeItem.m_selectedTopic = selectedTopic;
        slotChangeItem.m_selectedTopic2 = selectedTopic2;
        slotChangeItem.m_descriptionText = description;
        slotChangeItem.m_isNew = isNew;
        slotChangeItem.m_canBeSelected = canSelect;
        
        // Labels and the icon are written at once, while the highlight and selection wait for
        // UpdateSlots.
        slotChangeItem.m_unitSprite.spriteName = iconId;
            
        slotChangeItem.m_nameLabel.text = name;
        slotChangeItem.m_selected1Label.text = selectedTopic;
        slotChangeItem.m_selected2Label.text = selectedTopic2;
        
        Utility.SetVisible(slotChangeItem.m_titleLabel.gameObject, slotChangeItem.m_isNew);
        
        // An empty iconId disables the slot's sprite, and any other value enables it again; this
        // matters because slots are reused across fills.
        if (string.IsNullOrEmpty(slotChangeItem.m_unitSprite.spriteName))
        {
            slotChangeItem.m_unitSprite.enabled = false;
        }
        else
        {
            slotChangeItem.m_unitSprite.enabled = true;
        }            
    }
    
    public void FinalizeSlots()
    {
        // m_selectedIndex is set to 0 before UpdateSlots runs inside the next call, so the
        // highlight and the info texts below both use slot 0.
        m_selectedIndex = 0;
        
        // With no UpdateSelectorItem calls since the last finalize, every slot is hidden and the
        // stored UICamera selection is restored.
        SetSlotSelectorPlacesActive(m_slotIdList.Count);
        // The next fill counts its own slots.
        m_slotIdList.Clear();
        
        UpdateInfoTexts();
    }

    private void UpdateInfoTexts()
    {
        // Any index outside the list, such as -1, means no item. The continue key then reads
        // not-available, all info texts are emptied and the button's collider is disabled.
        SlotChangeItem slotChangeItem = ((m_selectedIndex > -1) && (m_selectedIndex < m_slotChangeItemList.Count)) ? m_slotChangeItemList[m_selectedIndex] : null;
        
        bool noItem = (slotChangeItem == null); 
        // A present item that cannot be selected keeps the continue text, but its button collider
        // is off and it shows the inactive colors.
        bool itemIsValid = (!noItem && slotChangeItem.m_canBeSelected);

        if (noItem)
        {
            m_countLocalize.key = GameConstants.STRING_NOT_AVAILABLE;
        }
        else
        {
            m_countLocalize.key = GameConstants.STRING_CONTINUE;
        }
        
        m_countUnitRootGameObject.collider.enabled = itemIsValid;   // collider is same as UIImageButton
        
        m_countLabel.color = (itemIsValid) ? m_countLabelOriginalColor : m_nameMessageColor; // show inactive state, but can't use enabled/disabled normal due to code that interpret that as the entire object should be disabled
        m_countSprite.color = (itemIsValid) ? m_countSpriteOriginalColor : m_nameInfoIconMessageColor; // -"-
        
        m_nameInfoLabel.text = (noItem ? string.Empty : slotChangeItem.m_selectedTopic);
        m_effectInfoLabel.text = (noItem ? string.Empty : slotChangeItem.m_selectedTopic2);
        m_effectContinueInfoLabel.text = (noItem ? string.Empty : slotChangeItem.m_descriptionText);

        // Localize applies the key just chosen to the label.
        m_countLocalize.Localize();
        
        if (AssignGamepadButtonsScript.Instance != null)
        {
            // Gamepad neighbors are rebuilt after the continue button's collider has been
            // switched.
            AssignGamepadButtonsScript.Instance.ReinitializeNeighbors(true);
        }
    }
}
