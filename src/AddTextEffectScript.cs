/*
 * Applies one inspector-set NGUI label effect (style, distance, color) to the UILabels found in
 * the scene, skipping blacklisted labels. Awake copies the blacklist into a hash set before the
 * first OnEnable, and each OnEnable rescans the scene.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public sealed class AddTextEffectScript : MonoBehaviour
{
	/* PUBLIC VARIABLES */
	public UILabel[] kBlackListedUiLabels;

	public UILabel.Effect uiLabelEffectStyle;
	public Vector2 uiLabelEffectDistance;
	public Color uiLabelEffectColor;

	private HashSet<UILabel> _uiLabelsHash = new HashSet<UILabel>();
	private HashSet<UILabel> _blackListedUiLabelsHash = new HashSet<UILabel>();
	
	/* PRIVATE METHODS */

	private void Awake()
	{
		foreach (UILabel uiLabel in kBlackListedUiLabels)
		{
			_blackListedUiLabelsHash.Add(uiLabel);
		}
	}

	private void OnEnable()
	{
		AddTextEffects();
	}

	/// <summary>
	/// Applies the text effect to all NGUI UILabels in the scene.
	/// </summary>
	private void AddTextEffects()
	{
		UILabel[] uiLabels = (UILabel[])FindSceneObjectsOfType(typeof(UILabel));
		foreach (UILabel uiTempLabel in uiLabels)
		{
			if (_uiLabelsHash.Contains(uiTempLabel) || _blackListedUiLabelsHash.Contains(uiTempLabel))
			{ 
				continue;
			}
			
			uiTempLabel.effectStyle = uiLabelEffectStyle;
			uiTempLabel.effectDistance = uiLabelEffectDistance;
			uiTempLabel.effectColor = uiLabelEffectColor;

			// Recorded so a later OnEnable skips this label, leaving any effect changed elsewhere
			// since then untouched.
			_uiLabelsHash.Add(uiTempLabel);
		}
  	}
}
