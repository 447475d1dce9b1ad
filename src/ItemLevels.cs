/*
 * Drives a row of five star sprites, plus an optional icon button and label, all located in the
 * scene by name. Initialize finds the objects and records their starting colors and icon alpha.
 * The Reset*, SetHints and Reset methods later restore or tint from those recorded values, so
 * Initialize must run first. Reset lights stars up to a given index, sets the label, and enables
 * or disables the button through SetActive.
 */
using UnityEngine;
using System;

public class ItemLevels
{
	/// <summary>
	/// OutlineIconPath serves two purposes. It is a child path under m_Root for the button, and it
	/// is also a suffix of each star's full object name.
	/// </summary>
	const string OutlineIconPath = "outlineRoot/icon";
	const string ValueIconPath = "valueRoot/icon";
	const string LabelSuffix = "label";

	GameObject m_Root = null;
	UIButton m_Button = null;
	UISlicedSprite m_Icon = null;
	/// <summary>
	/// The icon's alpha at Initialize time, kept so ResetIconAlpha can undo SetIconAlpha.
	/// </summary>
	float m_IconAlpha;
	UILabel m_Label = null;
	UILocalize m_LabelLocalize = null;
	Color m_LabelColor;

	/// <summary>
	/// These four arrays are index-aligned per star. The two color arrays hold each sprite's color
	/// as captured in Initialize.
	/// </summary>
	UISlicedSprite[] m_Outlines = new UISlicedSprite[5];
	UISlicedSprite[] m_Values = new UISlicedSprite[5];
	Color[] m_OutlineColors = new Color[5];
	Color[] m_ValueColors = new Color[5];

	public void Initialize(String baseId, String id, bool useLabel)
	{
		m_Root = Utility.FindGameObject(baseId);
			
		if(useLabel)
		{
			GameObject labelObject = Utility.FindGameObject(String.Format("{0}{1}", baseId, LabelSuffix));
			if(labelObject != null)
			{
				m_Label = labelObject.GetComponent<UILabel>();
				m_LabelLocalize = labelObject.GetComponent<UILocalize>();
				// The label's starting color is recorded for ResetLabelColor.
				m_LabelColor = m_Label.color;
			}
		}

		GameObject buttonRoot = Utility.FindDirectChild(m_Root, OutlineIconPath);
		if(buttonRoot != null)
		{
			m_Button = buttonRoot.GetComponent<UIButton>();
			m_Icon = buttonRoot.GetComponentInChildren<UISlicedSprite>();
			m_IconAlpha = m_Icon.alpha;
		}

		// Star names are built by concatenation. For example, baseId "w", id "s" and i 3 give
		// "ws3outlineRoot/icon" and "ws3valueRoot/icon".
		for(int i = 0; i < 5; ++i)
		{
			GameObject outline = Utility.FindGameObject(String.Format("{0}{1}{2}{3}", baseId, id, i, OutlineIconPath));
			GameObject value = Utility.FindGameObject(String.Format("{0}{1}{2}{3}", baseId, id, i, ValueIconPath));
			m_Outlines[i] = outline.GetComponent<UISlicedSprite>();
			m_Values[i] = value.GetComponent<UISlicedSprite>();
			m_OutlineColors[i] = m_Outlines[i].color;
			m_ValueColors[i] = m_Values[i].color;
		}
	}




	public void SetOwner(bool isPurchased)
	{
		Utility.SetVisible(m_Root, isPurchased, false);
	}

	public void SetActive(bool isActive)
	{
		if(m_Button != null)
		{
			// Turning off the collider stops clicks. The icon is hidden along with it, but only
			// when a button was found.
			m_Button.collider.enabled = isActive;
			if(m_Icon!=null)
			{
				Utility.SetVisible(m_Icon.gameObject, isActive);
			}
		}

		// Deactivating also restores the label's starting color, so a highlight from SetLabelColor
		// does not persist.
		if(!isActive)
		{
			ResetLabelColor();
		}
	}

	public void SetIconAlpha(float alpha)
	{
		if(m_Icon != null)
		{
			m_Icon.alpha = alpha;
		}
	}

	public void ResetIconAlpha()
	{
		if(m_Icon!=null)
		{
			m_Icon.alpha = m_IconAlpha;
		}
	}

	public void SetLabelColor(Color color)
	{
		if(m_Label != null)
		{
			m_Label.color = color;
		}
	}

	public void ResetLabelColor()
	{
		if(m_Label != null)
		{
			m_Label.color = m_LabelColor;
		}
	}

	public void SetHints(float alpha, int start, int end, bool outline = false)
	{
		// The loop stops at the last array index even when end is larger, and does nothing when
		// start exceeds end. For example, start 1 and end 9 affect stars 1 to 4.
		for(int i=start; i<=end && i<m_Values.Length; i++)
		{
			// Only alpha changes. RGB is taken from the recorded originals, so repeated calls do
			// not compound.
			m_Values[i].color = new Color(m_ValueColors[i].r, m_ValueColors[i].g, m_ValueColors[i].b, alpha);

			if(outline)
			{
				m_Outlines[i].color = new Color(m_OutlineColors[i].r, m_OutlineColors[i].g, m_OutlineColors[i].b, alpha);				
			}
		}
	}

	/// <summary>
	/// stars is the index of the highest lit star: 0 lights one, 4 lights all five, and -1 lights
	/// none and disables the button. -2 or lower also hides the outlines, as does hideOutlines.
	/// </summary>
	public void Reset(int stars, string label ="", bool hideOutlines = false)
	{
		bool displayLabel = !String.IsNullOrEmpty(label);

		if(m_Label != null) 
		{
			NGUITools.SetActive(m_Label.gameObject, displayLabel);
		}
		else
		{
			displayLabel = false;
		}

		// Any stars value of -1 or lower deactivates the button and hides the icon.
		SetActive(stars > -1);

		// With a UILocalize component, label is treated as a localization key. Otherwise it is
		// written as literal text.
		if(m_LabelLocalize != null)
		{
			m_LabelLocalize.key = label;
			m_LabelLocalize.Localize();
		}
		else if(m_Label != null)
		{
			m_Label.text = label;
		}

		for(int i = 0; i < m_Values.Length; ++i)
		{
			// Colors go back to the originals first, which undoes any earlier SetHints tint.
			m_Values[i].color = m_ValueColors[i];
			m_Outlines[i].color = m_OutlineColors[i];

			GameObject starOn = m_Values[i].gameObject;
			// Star i is lit when i is at most stars. For example, stars 2 lights indices 0, 1 and
			// 2.
			NGUITools.SetActive(starOn, i <= stars);

			GameObject starOff = m_Outlines[i].gameObject;
			// Outlines stay visible for stars of -1 or higher, unless hideOutlines is set.
			NGUITools.SetActive(starOff, !hideOutlines && stars > -2);
		}
	}
}
